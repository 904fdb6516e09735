using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit's voice set, on its voice prefab.
/// </summary>
public class ActorVoice : MonoBehaviour
{
	// Each clip is named after its VOICETYPE.
	public List<AudioClip> voiceClips = new List<AudioClip>();

	public List<AudioClip> lobbyClips = new List<AudioClip>();

	public AudioClip GetVoiceClip(GlobalDefines.VOICETYPE voiceType)
	{
		return voiceClips.Find((AudioClip c) => c.name == voiceType.ToString());
	}

	public AudioClip GetVoiceLobby(string voiceName)
	{
		return lobbyClips.Find((AudioClip c) => c.name == voiceName);
	}
}
