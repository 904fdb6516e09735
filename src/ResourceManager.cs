/*
 * Loads assets by name from fixed Resources subfolders: Music, sounds, Texture, UI and Voice. Each
 * as cast gives null both when no asset is found and when the asset is of another type.
 */
using UnityEngine;

/// <summary>
/// Loads the game's assets, one Resources folder per kind.
/// </summary>
public class ResourceManager : SingleTon<ResourceManager>
{
	public AudioClip LoadAudioClip(string name)
	{
		return Resources.Load("Music/" + name) as AudioClip;
	}

	public AudioClip LoadAudioClipSFX(string name)
	{
		return Resources.Load("sounds/" + name) as AudioClip;
	}

	public Texture LoadTexture(string name)
	{
		return Resources.Load("Texture/" + name) as Texture;
	}

	public GameObject LoadUIPrefabObejct(string name)
	{
		return Resources.Load("UI/" + name) as GameObject;
	}

	public GameObject LoadVoice(string name)
	{
		return Resources.Load("Voice/" + name) as GameObject;
	}
}
