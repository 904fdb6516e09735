/*
 * Plays background music, sound effects and voices for the game through one persistent manager
 * object, which creates a child GameObject with its own AudioSource for each track, effect or
 * voice. The children are tagged MusicEffect, SoundEffect or SoundEffectVoice, and the volume and
 * tempo setters find them again by those tags rather than by stored references. Only one music
 * object is tracked at a time, in mCurrentMusic. Starting music hands the previous object to a
 * fade-out coroutine and fades the new one in, so tracks cross-fade. Clips are cached by path in
 * mAudioData and are loaded either from Resources or through ResourceManager. SoundSFXPause blocks
 * the PlayMusic overloads and the PlaySFX-style methods, but not PlayMusicExist, PlayButton,
 * PlayVoice or PlayVoiceLobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class GameSoundManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance. Unity's overloaded bool test on it also treats a destroyed
	/// manager as missing.
	/// </summary>
	private static GameSoundManager _instance;
	
	/// <summary>
	/// The track id that PlayMusicExist compares against. StopMusic resets it to None, and the clip
	/// and name overloads of PlayMusic never set it.
	/// </summary>
	private GameMusic last_musicid = GameMusic.None;
	
	/// <summary>
	/// The single looping music object. It is cleared as soon as it is handed to the fade-out, so a
	/// fading track can no longer be reached through it.
	/// </summary>
	private GameObject mCurrentMusic = null;
	/// <summary>
	/// Clip cache keyed by load path, shared by LoadAudio and LoadAudioSFX whichever source the
	/// clip came from.
	/// </summary>
	private Dictionary<string, AudioClip> mAudioData = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Effects counted against the cap of 10 in the PlaySFX overloads. Entries leave this list only
	/// through RemoveSFX.
	/// </summary>
	private List<GameObject> _listPlayingSFX = new List<GameObject>();
	private float mEffectTempo = 1;

	/// <summary>
	/// Looks for an existing manager in the scene first. Only when none is found does it build one,
	/// adding an AudioListener, and only that created object is marked to survive scene loads.
	/// </summary>
	public static GameSoundManager Instance
	{
		get
		{
			if(!_instance)
			{
				_instance = FindObjectOfType(typeof(GameSoundManager)) as GameSoundManager;
				if(!_instance)
				{
					GameObject container = new GameObject();
					container.name = "_GameSoundManager";
					_instance = container.AddComponent<GameSoundManager>();
					container.AddComponent<AudioListener>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}   
	}

	/// <summary>
	/// None doubles as the "no music" marker in last_musicid, and passing it to PlayMusic stops the
	/// current track without starting another.
	/// </summary>
	public enum GameMusic
	{
		None,
		bgm_start,
		bgm_lobby,
		bgm_battle,
		bgm_battle_boss,
	}

	public enum GameSound
	{
		snd_click,
	}

	/// <summary>
	/// When true, the PlayMusic overloads still stop the current track but start nothing, and the
	/// SFX methods return 0 or null without playing.
	/// </summary>
	public bool SoundSFXPause {get; set;}
	public bool IsConnectVoice {get; set;}

	/// <summary>
	/// Forgets the last music id so the next PlayMusicExist call plays even the same track again.
	/// It does not stop the current music.
	/// </summary>
	public void Init()
	{
		last_musicid = GameMusic.None;
	}

	/// <summary>
	/// Applies the BGM option to every object tagged MusicEffect, including a track that is still
	/// fading out.
	/// </summary>
	public void ChangeMusicVolume()
	{
		var temp_object = GameObject.FindGameObjectsWithTag("MusicEffect");
		foreach( GameObject go in temp_object)
		{
			var source = go.GetComponent<AudioSource>();
			source.volume = GameOption.BgmVolume;
		}
	}

	/// <summary>
	/// Only objects tagged SoundEffect are reached, so voices from PlayVoiceSFX, which are tagged
	/// SoundEffectVoice, keep their volume here.
	/// </summary>
	public void ChangeEffectVolume()
	{
		var temp_object = GameObject.FindGameObjectsWithTag("SoundEffect");
		foreach( GameObject go in temp_object)
		{
			var source = go.GetComponent<AudioSource>();
			source.volume = GameOption.SfxVolume;
		}
	} 

	public void ChangeVoiceVolume()
	{
		var temp_object = GameObject.FindGameObjectsWithTag("SoundEffectVoice");
		foreach( GameObject go in temp_object)
		{
			var source = go.GetComponent<AudioSource>();
			source.volume = GameOption.VoiceVolume;
		}
	} 

	
	/// <summary>
	/// Pitch is set as an offset from normal speed: ratio 0.5 gives pitch 1.5 and ratio 0 restores
	/// 1.0. Music started later begins at the AudioSource default pitch.
	/// </summary>
	public void SetMusicTempo(float ratio)
	{
		var temp_object = GameObject.FindGameObjectsWithTag("MusicEffect");
		foreach( GameObject go in temp_object)
		{
			var source = go.GetComponent<AudioSource>();
			source.pitch = 1.0f + ratio;
		}	
	}

	/// <summary>
	/// Applies the same offset rule to existing SoundEffect objects only. Effects started
	/// afterwards take their pitch from their own argument, the battle speed table or
	/// Time.timeScale.
	/// </summary>
	public void SetEffectTempo(float ratio)
	{
		mEffectTempo = ratio;

		var temp_object = GameObject.FindGameObjectsWithTag("SoundEffect");
		foreach( GameObject go in temp_object)
		{
			var source = go.GetComponent<AudioSource>();
			source.pitch = 1.0f + ratio;
		}		
	}

	/// <summary>
	/// Reads the live volume of the current track, which during a fade-in is the partly raised
	/// value. Returns 0 when there is no track or no source.
	/// </summary>
	public float GetMusicVolume()
	{
		if (mCurrentMusic == null)
			return 0.0f;
		
		var source = mCurrentMusic.GetComponent<AudioSource>();
		if (source == null)
			return 0.0f;
		
		return source.volume;
	}
	
	/// <summary>
	/// A fade-in that is still running overrides this value. For example, with a fade target of
	/// 0.5, setting 0.8 is clamped back to 0.5 on the next frame.
	/// </summary>
	public void SetMusicVolume(float volume)
	{
		if (mCurrentMusic == null)
			return;
		
		var source = mCurrentMusic.GetComponent<AudioSource>();
		if (source == null)
			return;
		
		source.volume = volume;		
	}

	/// <summary>
	/// Lowers the volume by Time.deltaTime each frame, so a track at 1.0 goes silent in about one
	/// second and one at 0.5 in about half a second, and then destroys the object. The loop also
	/// ends if the object was destroyed elsewhere, since a destroyed GameObject tests false.
	/// </summary>
	IEnumerator CoFadeOut(GameObject music)
	{
		while(music)
		{
			AudioSource audio = music.GetComponent<AudioSource>();

			audio.volume -= Time.deltaTime;

			if(audio.volume <= 0.0f)
			{
				Destroy(music);
				music = null;
			}	

			yield return null;
		}
	}

	/// <summary>
	/// Raises the volume by a quarter of Time.deltaTime each frame, so going from 0 to 1.0 takes
	/// about four seconds and from 0 to 0.5 about two, with a clamp to the target on the last step.
	/// The coroutine ends early once the object or its source has been destroyed.
	/// </summary>
	IEnumerator CoFadeIn(GameObject music, float targetVolumn)
	{		
		AudioSource audio = music.GetComponent<AudioSource>();

		if(music == null)
			yield break;

		if(audio == null)
			yield break;

		while(audio && music)
		{			
			audio.volume += Time.deltaTime * 0.25f;

			if(audio.volume >= targetVolumn)
			{
				audio.volume = targetVolumn;
				
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Returns the cached clip when the path is known. Otherwise it loads from Resources when
	/// assetbundle is false, or through ResourceManager otherwise, and caches the result even when
	/// it is null, so a failed path keeps returning null without another load.
	/// </summary>
	private AudioClip LoadAudio(string source, bool assetbundle = true)
	{		
		if(mAudioData.ContainsKey(source) == true)
		{
			return mAudioData[source];
		}
		
		AudioClip clip = null;
		if(assetbundle == false)
		{			
			clip = Resources.Load(source) as AudioClip;
			mAudioData[source] = clip;
		}
		else
		{
			clip = SingleTon<ResourceManager>.Instance.LoadAudioClip(source);
			mAudioData[source] = clip;
		} 
		
		return clip;
	}

	/// <summary>
	/// Uses the same lookup as LoadAudio but stores only non-null clips, so a missing effect is
	/// tried again on the next call. Because the cache is shared, a null left by LoadAudio for the
	/// same path is returned here without a new load.
	/// </summary>
	private AudioClip LoadAudioSFX(string source, bool assetbundle = true)
	{		
		if(mAudioData.ContainsKey(source) == true)
		{
			return mAudioData[source];
		}
		
		AudioClip clip = null;
		if(assetbundle == false)
		{			
			clip = Resources.Load(source) as AudioClip;
			if(clip != null)
			{
				mAudioData[source] = clip;
			}
		}
		else
		{
			clip = SingleTon<ResourceManager>.Instance.LoadAudioClipSFX(source);
			if(clip != null)
			{
				mAudioData[source] = clip;
			}
		} 
		
		return clip;
	}

	/// <summary>
	/// Does nothing when no music is tracked. Clearing mCurrentMusic right after starting the fade
	/// lets the caller create the next track while the old one fades. Resetting last_musicid lets
	/// PlayMusicExist play any id afterwards.
	/// </summary>
	public void StopMusic()
	{	
		if(mCurrentMusic != null)
		{
			StartCoroutine(CoFadeOut(mCurrentMusic));
			mCurrentMusic = null;
			last_musicid = GameMusic.None;
		}
	}
	
	// 같은게 있으면 재생을 하지 않음.
	public void PlayMusicExist(GameMusic musicid, float volumeRate = 1.0f)
	{		
		try
		{
			// The repeat check comes first, so asking for the id already playing keeps that track
			// running without a restart or fade.
			if(last_musicid == musicid)
				return;
						
			if(musicid == GameMusic.None)
				return;
			
			StopMusic();
			
			mCurrentMusic = new GameObject("MusicEffect");
			mCurrentMusic.transform.SetParent(transform);
			mCurrentMusic.tag = "MusicEffect";
			
			AudioSource ac = mCurrentMusic.AddComponent<AudioSource>();
			ac.loop = true;
			
			LoadBGM(musicid, ac);
			
			last_musicid = musicid;

			// Starting silent and calling Play before the fade-in makes the track rise from 0
			// rather than jump to full volume.
			ac.volume = 0.0f;
			ac.Play();

			// Fades toward the option volume, not volumeRate.
			StartCoroutine(CoFadeIn(mCurrentMusic, GameOption.BgmVolume));
		}
		catch(UnityException)
		{			

		}
	}

	/// <summary>
	/// bgm_start is loaded from Resources and the other tracks go through ResourceManager. None
	/// matches no case, so the fresh source keeps no clip.
	/// </summary>
	void LoadBGM(GameMusic musicid, AudioSource ac)
	{
		switch(musicid)
		{
			case GameMusic.bgm_start:
				ac.clip = LoadAudio("BGM/bgm_start", false);
				break;
				
			case GameMusic.bgm_lobby:
				ac.clip = LoadAudio("02 BGM_Lobby");
				break;

			case GameMusic.bgm_battle:
				ac.clip = LoadAudio("03 BGM_Battle_01");
				break;
				
			case GameMusic.bgm_battle_boss:
				ac.clip = LoadAudio("04 BGM_Battle_Boss_01");
				break;
		}
		
		if(ac.clip == null)
		{
			
		}
		
	}

	/// <summary>
	/// Loads the name through ResourceManager and the shared cache. A failed name leaves the source
	/// without a clip, so Play produces no sound.
	/// </summary>
	void LoadBGM(string bgmName, AudioSource ac)
	{
		ac.clip = LoadAudio(bgmName);

		if(ac.clip == null)
		{
			
		}
		
	}

	/// <summary>
	/// Static shortcut that goes through Instance, so it creates the manager if none exists yet.
	/// </summary>
	public static void PlayButtonSound()
	{
		Instance.PlayButton(GameSound.snd_click);
	}

	/// <summary>
	/// Unlike PlaySFX, this ignores SoundSFXPause and is not counted in the effect cap. It returns
	/// the clip length in seconds, or 0 when the clip cannot be loaded.
	/// </summary>
	public float PlayButton(GameSound soundid, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			// 사운드는 Button은 UI_Click이 되는 거다.
			switch(soundid)
			{				
				case GameSound.snd_click:					
					ac.clip = LoadAudio("sounds/UI/UI_Click", false);
				break;

				default:
					ac.clip = LoadAudio("sounds/" + soundid.ToString(), false);
				break;
			}
			
			if(ac.clip == null)
			{
				Destroy(tempaudio);
				return 0;
			}
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = pitch; 
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>();
			}

			return ac.clip.length;
		}
		catch(UnityException)
		{		  
		}	
		
		return 0;            
	}

	
	
	/// <summary>
	/// StopMusic runs before the pause and None checks, so a paused manager or GameMusic.None still
	/// fades out the current track and leaves silence.
	/// </summary>
	public void PlayMusic(GameMusic musicid, float volumeRate = 1.0f)
	{		
		try
		{
			
			StopMusic();
			
			if(SoundSFXPause)
				return;
			
			if(musicid == GameMusic.None)
				return;
			
			mCurrentMusic = new GameObject("MusicEffect");
			mCurrentMusic.transform.SetParent(transform);
			mCurrentMusic.tag = "MusicEffect";
			
			AudioSource ac = mCurrentMusic.AddComponent<AudioSource>();
			ac.loop = true;
			
			LoadBGM(musicid, ac);
			
			last_musicid = musicid;

			ac.volume = 0.0f;
			ac.Play();

			StartCoroutine(CoFadeIn(mCurrentMusic, GameOption.BgmVolume));
		}
		catch(UnityException)
		{			
		 
		}
	}
	
	/// <summary>
	/// Plays the given clip directly, bypassing the cache, and records no id in last_musicid.
	/// </summary>
	public void PlayMusic(AudioClip audioClip, float volumeRate = 1.0f)
	{		
		try
		{
			
			StopMusic();
			
			if(SoundSFXPause)
				return;
						
			mCurrentMusic = new GameObject("MusicEffect");
			mCurrentMusic.transform.SetParent(transform);
			mCurrentMusic.tag = "MusicEffect";
			
			AudioSource ac = mCurrentMusic.AddComponent<AudioSource>();
			ac.loop = true;
			
			ac.clip = audioClip;
			
			ac.volume = 0.0f;
			ac.Play();
			
			StartCoroutine(CoFadeIn(mCurrentMusic, GameOption.BgmVolume));			
		}
		catch(UnityException)
		{			
			
		}
	}

	/// <summary>
	/// Loads the name through ResourceManager and the shared clip cache. Like the clip overload, it
	/// records no id.
	/// </summary>
	public void PlayMusic(string audioClip, float volumeRate = 1.0f)
	{		
		try
		{
			
			StopMusic();
			
			if(SoundSFXPause)
				return;
			
			mCurrentMusic = new GameObject("MusicEffect");
			mCurrentMusic.transform.SetParent(transform);
			mCurrentMusic.tag = "MusicEffect";
			
			AudioSource ac = mCurrentMusic.AddComponent<AudioSource>();
			ac.loop = true;

			LoadBGM(audioClip, ac);
			
			ac.volume = 0.0f;
			ac.Play();
			
			StartCoroutine(CoFadeIn(mCurrentMusic, GameOption.BgmVolume));			
		}
		catch(UnityException)
		{			
			
		}
	}

	/// <summary>
	/// Returns the clip length in seconds, or 0. Here the pitch comes from the argument, unlike the
	/// AudioClip overload.
	/// </summary>
	public float PlaySFX(GameSound soundid, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		if(SoundSFXPause)
			return 0.0f;
		
		// 일단 10개 이상이 재적정일때 젤 첫번째 것을 날려준다.
		if(_listPlayingSFX.Count >= 10)
		{
			// The oldest object is destroyed but stays in the list, so the count falls only when
			// RemoveSFX is called for it.
			Destroy(_listPlayingSFX[0]);
		}
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			// 사운드는 Button은 UI_Click이 되는 거다.
			switch(soundid)
			{				
				case GameSound.snd_click:					
					ac.clip = LoadAudio("sounds/UI/UI_Click", false);
				break;

				default:
					ac.clip = LoadAudio("sounds/" + soundid.ToString(), false);
				break;
			}
			
			if(ac.clip == null)
			{
				Destroy(tempaudio);
				
				return 0.0f;
			}
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = pitch; 
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			}
			
			
			
			// Only a successful start is tracked. A failed load returns above and is not counted.
			_listPlayingSFX.Add(tempaudio);
			
			return ac.clip.length;
		}
		catch(UnityException)
		{		  
		}	
		
		return 0.0f;            
	}

	/// <summary>
	/// The pitch argument is not applied here: pitch follows the battle speed table entry at
	/// GameOption.BattleSpeed.
	/// </summary>
	public float PlaySFX(AudioClip audioClip, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		if(SoundSFXPause)
			return 0.0f;
		
		// 일단 10개 이상이 재적정일때 젤 첫번째 것을 날려준다.
		if(_listPlayingSFX.Count >= 10)
		{
			Destroy(_listPlayingSFX[0]);
		}
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			ac.clip = audioClip;
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = Common.GameSpeedArray[GameOption.BattleSpeed];
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			}			
			
			
			_listPlayingSFX.Add(tempaudio);
			
			return ac.clip.length;
		}
		catch(UnityException)
		{		  
		}	
		
		return 0.0f;			
	}

	/// <summary>
	/// Plays the clip the same way as the AudioClip PlaySFX, but outside the effect cap, and
	/// returns the AudioSource so the caller can stop or query it.
	/// </summary>
	public AudioSource PlaySFXUI(AudioClip audioClip, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		if(SoundSFXPause)
			return null;
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			ac.clip = audioClip;
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = Common.GameSpeedArray[GameOption.BattleSpeed];
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			}			
			
			return ac;
		}
		catch(UnityException)
		{		  
		}	
		
		return null;			
	}

	/// <summary>
	/// Blank or whitespace names return null before anything is created. The clip comes from
	/// ResourceManager's effect loader through LoadAudioSFX, pitch follows Time.timeScale, and the
	/// object always gets AudioSelfDestory.
	/// </summary>
	public AudioSource PlaySFX(string source, float pitch = 1.0f, float add_volume_ratio = 0.0f)
	{
		if(SoundSFXPause)
			return null;
		
		if(source.Trim().Length == 0)
			return null;
		
		// 일단 10개 이상이 재적정일때 젤 첫번째 것을 날려준다.
		if(_listPlayingSFX.Count >= 10)
		{
			Destroy(_listPlayingSFX[0]);
		}
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			

			ac.clip = LoadAudioSFX(source, true);
			if(ac.clip == null)
			{
				Destroy(tempaudio);
				
				return null;
			}
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = Time.timeScale;
			ac.Play();

			tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			
			_listPlayingSFX.Add(tempaudio);
			
			return ac;
		}
		catch(UnityException)
		{		  
		}	
		
		return null;			
	}
	
	/// <summary>
	/// Uses the same pitch rule as the AudioClip PlaySFX but is not counted in the effect cap.
	/// </summary>
	public float PlaySFXAniamtor(AudioClip audioClip, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		if(SoundSFXPause)
			return 0.0f;
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			ac.clip = audioClip;
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = Common.GameSpeedArray[GameOption.BattleSpeed];
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			}
			
			return ac.clip.length;
		}
		catch(UnityException)
		{		  
		}	
		
		return 0.0f;			
	}
	
	/// <summary>
	/// Behaves like PlaySFX with a name, without the cap tracking.
	/// </summary>
	public AudioSource PlaySFXAniamtor(string source, float pitch = 1.0f, float add_volume_ratio = 0.0f)
	{
		if(SoundSFXPause)
			return null;
		
		if(source.Trim().Length == 0)
			return null;
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffect";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			
			ac.clip = LoadAudioSFX(source, true);
			if(ac.clip == null)
			{
				Destroy(tempaudio);
				
				return null;
			}
			
			ac.volume = GameOption.SfxVolume;
			ac.pitch = Time.timeScale;
			ac.Play();
			
			tempaudio.AddComponent<AudioSelfDestory>().OnEventTimeScale();
			
			return ac;
		}
		catch(UnityException)
		{		  
		}	
		
		return null;			
	}	
	
		
	/// <summary>
	/// Drops an effect from the cap list. Objects that are not in the list are ignored.
	/// </summary>
	public void RemoveSFX(GameObject go)
	{
		if(_listPlayingSFX.Contains(go) == true)
		{
			_listPlayingSFX.Remove(go);
		}
	}
		
	/// <summary>
	/// The object is named SoundEffect but tagged SoundEffectVoice, so ChangeVoiceVolume rather
	/// than ChangeEffectVolume updates it. Its AudioSelfDestory gets no OnEventTimeScale call.
	/// </summary>
	public float PlayVoiceSFX(AudioClip audioClip, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		if(SoundSFXPause)
			return 0.0f;
		
		try
		{
			GameObject tempaudio = new GameObject("SoundEffect");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffectVoice";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			ac.clip = audioClip;
			
			ac.volume = GameOption.VoiceVolume;
			ac.pitch = pitch; 
			ac.Play();
			
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>();
			}

			return ac.clip.length;
		}
		catch(UnityException)
		{		  
		}	
		
		return 0.0f;            
	}

	/// <summary>
	/// Appends _Voice to the index, so 12 becomes 12_Voice, loads that object through
	/// ResourceManager and asks its ActorVoice for the clip of voiceType. Returns null when no
	/// object or clip is found. Not blocked by SoundSFXPause.
	/// </summary>
	public AudioSource PlayVoice(string index, GlobalDefines.VOICETYPE voiceType, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		try
		{
			index += "_Voice";
			AudioClip playVoice = null;
			var voiceObject = SingleTon<ResourceManager>.Instance.LoadVoice(index);
			if(voiceObject != null)
			{
				var voiceClips = voiceObject.GetComponent<ActorVoice>();
				playVoice = voiceClips.GetVoiceClip(voiceType);
			}
			
			if(playVoice == null)
			{
				return null;
			}

			GameObject tempaudio = new GameObject("SoundEffectVoice");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffectVoice";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			ac.clip = playVoice;
			
			ac.volume = GameOption.VoiceVolume;
			ac.pitch = pitch; 
			ac.Play();
			// IsConnectVoice stays true for the clip's length in unscaled Invoke time. A second
			// connect voice cancels the first timer and restarts it.
			if(voiceType == GlobalDefines.VOICETYPE.CONNECT)
			{
				IsConnectVoice = true;
				CancelInvoke("InvokeConnectVoiceEnd");
				Invoke("InvokeConnectVoiceEnd", ac.clip.length);
			}
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>();
			}
			
			return ac;
		}
		catch(UnityException)
		{		  
		}	
		
		return null;            
	}

	/// <summary>
	/// Uses the same lookup as PlayVoice but picks the clip by name and never changes
	/// IsConnectVoice.
	/// </summary>
	public AudioSource PlayVoiceLobby(string index, string voiceName, float pitch = 1.0f, float add_volume_ratio = 0.0f, bool isAudioSelfDestory = true)
	{
		try
		{
			index += "_Voice";
			AudioClip playVoice = null;
			var voiceObject = SingleTon<ResourceManager>.Instance.LoadVoice(index);
			if(voiceObject != null)
			{
				var voiceClips = voiceObject.GetComponent<ActorVoice>();
				playVoice = voiceClips.GetVoiceLobby(voiceName);
			}
			if(playVoice == null)
			{
				return null;
			}

			GameObject tempaudio = new GameObject("SoundEffectVoice");
			tempaudio.transform.SetParent(transform);            
			tempaudio.tag = "SoundEffectVoice";
			
			AudioSource ac = tempaudio.AddComponent<AudioSource>();			
			ac.clip = playVoice;
			
			ac.volume = GameOption.VoiceVolume;
			ac.pitch = pitch; 
			ac.Play();
			if(isAudioSelfDestory)
			{
				tempaudio.AddComponent<AudioSelfDestory>();
			}
			
			return ac;
		}
		catch(UnityException)
		{		  
		}	
		
		return null;            
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it would stop IsConnectVoice from being reset.
	/// </summary>
	void InvokeConnectVoiceEnd()
	{
		IsConnectVoice = false;
	}
}
