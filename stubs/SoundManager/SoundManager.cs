// Stand-in for SoundManagerPro's static SoundManager: nothing is heard; it keeps the music clip that would play
// so the state can be looked at. Clips come from Resources (blank placeholders).
using UnityEngine;

public static class SoundManager
{
	public delegate void SongCallBack();

	public static AudioClip Music { get; private set; }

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
	}

	public static void StopMusic() { Music = null; }

	public static void PlaySFX(string clipName) { }

	public static void PlayCappedSFX(string clipName, string cappedID) { }

	public static void SetVolumeMusic(float volume) { }

	public static void SetVolumeSFX(float volume) { }
}
