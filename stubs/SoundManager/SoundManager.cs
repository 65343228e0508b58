// Stand-in for SoundManagerPro's static SoundManager: nothing is heard; it keeps what would play (music clip,
// volumes, last sound effect) so the state can be looked at. Clips come from Resources (blank placeholders).
using UnityEngine;

public static class SoundManager
{
	public delegate void SongCallBack();

	public static AudioClip Music { get; private set; }
	public static bool MusicLoop { get; private set; }
	public static float MusicVolume { get; private set; } = 1;
	public static float SFXVolume { get; private set; } = 1;
	public static string LastSFX { get; private set; }

	static bool hooked;

	static SoundManager() { Hook(); }

	static void Hook()
	{
		if (hooked) return;
		hooked = true;
		Host.OnReset += Reset;
	}

	static void Reset()
	{
		Music = null;
		MusicLoop = false;
		MusicVolume = SFXVolume = 1;
		LastSFX = null;
		hooked = false;
		Host.OnReset -= Reset;
	}

	public static AudioClip Load(string clipname, string customPath)
	{
		Hook();
		return Resources.Load<AudioClip>(customPath + "/" + clipname);
	}

	public static void Play(AudioClip clip, bool loop, SongCallBack runOnEndFunction)
	{
		Hook();
		Music = clip;
		MusicLoop = loop;
	}

	public static void StopMusic() { Music = null; }

	public static void PlaySFX(string clipName)
	{
		Hook();
		LastSFX = clipName;
	}

	// The cap only limits how many copies sound at once; here every request is kept as the last one.
	public static void PlayCappedSFX(string clipName, string cappedID) { PlaySFX(clipName); }

	public static void SetVolumeMusic(float volume)
	{
		Hook();
		MusicVolume = volume;
	}

	public static void SetVolumeSFX(float volume)
	{
		Hook();
		SFXVolume = volume;
	}
}
