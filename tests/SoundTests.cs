/*
 * Drives GameSoundManager through its public calls, steps the scene with Program.Frames, and
 * inspects the AudioSources tagged MusicEffect, SoundEffect and SoundEffectVoice. Each test starts
 * from the state TestBase sets up, so option volumes begin at 1 and battle speed at 0 unless a
 * test changes them first. The tests cover music fading and replacement, the cap on effects, which
 * calls stay outside that cap, the pause flag, voice lookup by id and type, and volume and tempo
 * changes that reach only sources of their own tag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : TestBase
{
	/// <summary>
	/// Read on every use, so each access goes to the current singleton instance.
	/// </summary>
	private GameSoundManager sound
	{
		get { return GameSoundManager.Instance; }
	}

	/// <summary>
	/// Field initializers run before the TestBase constructor, so this clip is loaded before the
	/// scene is cleared; tests play it both as music and as an effect.
	/// </summary>
	private readonly AudioClip click = (AudioClip)Resources.Load("sounds/UI/UI_Click");

	[Fact]
	public void PlayMusic_FadesInToTheOptionVolumeAndStops()
	{
		// The requested 0.9 is not the final level: after 30 frames the music sits at the 0.5
		// option value.
		GameOption.BgmVolume = 0.5f;
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_start, 0.9f);
		Program.Frames(30);
		Assert.Equal(0.5f, sound.GetMusicVolume());
		// SetMusicVolume overrides the option level, and five frames are enough for the source to
		// report it.
		sound.SetMusicVolume(0.2f);
		Program.Frames(5);
		Assert.Equal(0.2f, sound.GetMusicVolume());
		Assert.True(Sources("MusicEffect").Single().loop);
	}

	[Fact]
	public void PlayMusic_TheNextTrackFadesTheFirstOut()
	{
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_lobby);
		Program.Frames(50);
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_battle);
		// Right after the switch the outgoing and incoming tracks both exist; 12 frames later only
		// the battle track is left.
		Assert.Equal(2, Sources("MusicEffect").Length);
		Program.Frames(12);
		Assert.Equal("03 BGM_Battle_01", Sources("MusicEffect").Single().clip.name);
		sound.StopMusic();
		// StopMusic brings the reported volume to 0 at once, with no frames stepped.
		Assert.Equal(0f, sound.GetMusicVolume());
	}

	[Fact]
	public void PlayMusic_ByNameAndByClip()
	{
		// A string is matched against clip names, while a clip is played as given; after the fade
		// only the new clip's source remains.
		sound.PlayMusic("04 BGM_Battle_Boss_01");
		Assert.Equal("04 BGM_Battle_Boss_01", Sources("MusicEffect").Single().clip.name);
		sound.PlayMusic(click);
		Program.Frames(12);
		Assert.Same(click, Sources("MusicEffect").Single().clip);
	}

	[Fact]
	public void PlayMusicExist_KeepsTheSameTrackUntilInit()
	{
		sound.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby);
		AudioSource first = Sources("MusicEffect").Single();
		// A second call for the track already playing keeps the same source, but after Init the
		// same call starts a new source beside the old one, giving two.
		sound.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby);
		Program.Frames(10);
		Assert.Same(first, Sources("MusicEffect").Single());
		sound.Init();
		sound.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby);
		Assert.Equal(2, Sources("MusicEffect").Length);
	}

	[Fact]
	public void Effects_EndAfterTheirLengthAtTheirPitch_ScaledOnlyAfterOnEventTimeScale()
	{
		// Three effects start at the 0.7 option volume; two remain after 2 frames, both at pitch
		// 1, then one after 4 and none after 6.
		Time.timeScale = 0.5f;
		GameOption.SfxVolume = 0.7f;
		Assert.Equal(0.25f, sound.PlaySFX(GameSoundManager.GameSound.snd_click));
		GameSoundManager.PlayButtonSound();
		sound.PlayButton(GameSoundManager.GameSound.snd_click, 2f);
		Assert.All(Sources("SoundEffect"), s => Assert.Equal(0.7f, s.volume));
		Program.Frames(2);
		Assert.Equal(new[] { 1f, 1f }, Sources("SoundEffect").Select(s => s.pitch));
		Program.Frames(2);
		Assert.Single(Sources("SoundEffect"));
		Program.Frames(2);
		Assert.Empty(Sources("SoundEffect"));
	}

	[Fact]
	public void PlaySFX_CapOfTenEvictsTheOldest_AndEndedEffectsLeaveTheList()
	{
		// All ten clicks have ended three frames later and the list is empty again, so ended
		// effects no longer count towards the cap.
		for (int i = 0; i < 10; i++)
		{
			sound.PlaySFX(GameSoundManager.GameSound.snd_click);
		}
		Program.Frames(3);
		Assert.Empty(Sources("SoundEffect"));
		// This one effect becomes the oldest; ten more by path push the count past ten, so it is
		// destroyed and the count stays at ten.
		sound.PlaySFX(click);
		GameObject oldest = Sources("SoundEffect").Single().gameObject;
		for (int i = 0; i < 10; i++)
		{
			sound.PlaySFX("UI/UI_Click");
		}
		// Unity's bool conversion is false for a destroyed object.
		Assert.False(oldest);
		Assert.Equal(10, Sources("SoundEffect").Length);
	}

	[Fact]
	public void PlaySFXUIAndAniamtor_TakeTheBattleSpeedAndStayOutOfTheCap()
	{
		GameOption.BattleSpeed = 2;
		AudioSource ui = sound.PlaySFXUI(click);
		Assert.Equal(0.25f, sound.PlaySFXAniamtor(click));
		AudioSource animator = sound.PlaySFXAniamtor("UI/UI_Click");
		// The UI and animator effects started above survive eleven capped calls: three uncapped
		// sources plus the ten the cap keeps give 13.
		for (int i = 0; i < 11; i++)
		{
			sound.PlaySFX(click);
		}
		Assert.True(ui && animator);
		Assert.Equal(13, Sources("SoundEffect").Length);
		// The UI effect takes battle speed 2 as its pitch, while the animator effect stays at 1.
		Assert.Equal(2f, ui.pitch);
		Assert.Equal(1f, animator.pitch);
		// An unknown path gives null from both string overloads.
		Assert.Null(sound.PlaySFXAniamtor("missing"));
		Assert.Null(sound.PlaySFX("missing"));
	}

	[Fact]
	public void SoundSFXPause_StopsMusicAndBlocksEffectsButNotButtons()
	{
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_lobby);
		// With the flag set, a new track leaves the music volume at 0 and effects return 0 or null
		// without creating a source, yet PlayButton still returns the clip length.
		sound.SoundSFXPause = true;
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_battle);
		Assert.Equal(0f, sound.GetMusicVolume());
		Assert.Equal(0f, sound.PlaySFX(GameSoundManager.GameSound.snd_click));
		Assert.Null(sound.PlaySFX("UI/UI_Click"));
		Assert.Null(sound.PlaySFXUI(click));
		Assert.Equal(0f, sound.PlayVoiceSFX(click));
		Assert.Empty(Sources("SoundEffect"));
		Assert.Equal(0.25f, sound.PlayButton(GameSoundManager.GameSound.snd_click));
	}

	[Fact]
	public void PlayVoice_ConnectHoldsIsConnectVoiceForTheClipLength()
	{
		GameOption.VoiceVolume = 0.8f;
		// The id and voice type pick the clip; the source is tagged SoundEffectVoice and takes the
		// 0.8 voice option volume.
		AudioSource voice = sound.PlayVoice("12", GlobalDefines.VOICETYPE.CONNECT);
		Assert.Equal(("CONNECT", "SoundEffectVoice", 0.8f), (voice.clip.name, voice.gameObject.tag, voice.volume));
		Assert.True(sound.IsConnectVoice);
		// IsConnectVoice stays set through 9 frames and is cleared by 11.
		Program.Frames(9);
		Assert.True(sound.IsConnectVoice);
		Program.Frames(2);
		Assert.False(sound.IsConnectVoice);
		// An id with no ATTACK voice, or an unknown id, gives null.
		Assert.Null(sound.PlayVoice("12", GlobalDefines.VOICETYPE.ATTACK));
		Assert.Null(sound.PlayVoice("99", GlobalDefines.VOICETYPE.CONNECT));
		Assert.Equal("Lobby_01", sound.PlayVoiceLobby("12", "Lobby_01").clip.name);
		// PlayVoiceSFX plays on the voice path without setting IsConnectVoice.
		Assert.Equal(0.25f, sound.PlayVoiceSFX(click));
		Assert.False(sound.IsConnectVoice);
	}

	[Fact]
	public void VolumeAndTempo_ReachOnlyTheirOwnTag()
	{
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_lobby);
		sound.PlayButton(GameSoundManager.GameSound.snd_click);
		sound.PlayVoiceSFX(click);
		AudioSource music = Sources("MusicEffect").Single();
		AudioSource effect = Sources("SoundEffect").Single();
		AudioSource voice = Sources("SoundEffectVoice").Single();
		GameOption.BgmVolume = 0.3f;
		GameOption.SfxVolume = 0.4f;
		GameOption.VoiceVolume = 0.6f;
		// Each Change call applies only its own option to sources of its own tag; the others keep
		// volume 1 until their own call.
		sound.ChangeMusicVolume();
		Assert.Equal((0.3f, 1f, 1f), (music.volume, effect.volume, voice.volume));
		sound.ChangeEffectVolume();
		Assert.Equal((0.3f, 0.4f, 1f), (music.volume, effect.volume, voice.volume));
		sound.ChangeVoiceVolume();
		Assert.Equal(0.6f, voice.volume);
		// Tempo values are offsets from pitch 1: 0.5 gives music 1.5 and -0.5 gives effects 0.5,
		// while the voice source stays at 1.
		sound.SetMusicTempo(0.5f);
		sound.SetEffectTempo(-0.5f);
		Assert.Equal((1.5f, 0.5f, 1f), (music.pitch, effect.pitch, voice.pitch));
	}
}
