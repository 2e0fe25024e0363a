/*
 * Plays sound effects and the background music by Resources name on a hidden audio object kept across
 * scene loads. The BGM and SFX switches are saved in PlayerPrefs on their own; a sound or BGM that is
 * switched off is not started.
 */
using System.Collections;
using UnityEngine;

public static class BMSoundHelper
{
	const string kEnableBGM = "BMSoundHelper.EnableBGM";
	const string kEnableSFX = "BMSoundHelper.EnableSFX";

	static GameObject root;
	static AudioSource sfx;
	static AudioSource bgm;
	static string bgmName;

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt(kEnableBGM, 1) == 1; }
		set { PlayerPrefs.SetInt(kEnableBGM, value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt(kEnableSFX, 1) == 1; }
		set { PlayerPrefs.SetInt(kEnableSFX, value ? 1 : 0); PlayerPrefs.Save(); }
	}

	static void Init()
	{
		if (root != null)
			return;
		root = new GameObject("BMSoundHelper");
		Object.DontDestroyOnLoad(root);
		sfx = root.AddComponent<AudioSource>();
		bgm = root.AddComponent<AudioSource>();
		bgmName = null;
	}

	public static void Play(string name, bool loop = false, float volume = 1f)
	{
		if (!EnableSFX)
			return;
		Init();
		var clip = Resources.Load<AudioClip>(name);
		if (!loop)
		{
			sfx.volume = volume;
			sfx.PlayOneShot(clip);
			return;
		}
		var source = root.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.volume = volume;
		source.Play();
	}

	public static void PlayBGM(string name)
	{
		if (!EnableBGM)
			return;
		Init();
		bgmName = name;
		bgm.clip = Resources.Load<AudioClip>(name);
		bgm.loop = true;
		bgm.volume = 1f;
		bgm.Play();
	}

	/// <summary>
	/// True while the BGM of that name plays.
	/// </summary>
	public static bool IsPlaying(string name)
	{
		return root != null && bgmName == name && bgm.isPlaying;
	}

	/// <summary>
	/// Stops the BGM now, or over fadeOutTime; without stopImmediately it stops at the end of the
	/// clip instead.
	/// </summary>
	public static void StopBGM(bool stopImmediately = true, float fadeOutTime = 0f)
	{
		if (root == null)
			return;
		bgmName = null;
		if (!stopImmediately)
			bgm.loop = false;
		else if (fadeOutTime > 0f)
			TaskManager.StartCoroutine(CoFadeOut(fadeOutTime));
		else
			bgm.Stop();
	}

	static IEnumerator CoFadeOut(float time)
	{
		var source = bgm;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			// A BGM started meanwhile keeps playing.
			if (bgmName != null || source == null)
				yield break;
			source.volume = 1f - t / time;
			yield return null;
		}
		if (bgmName == null && source != null)
		{
			source.Stop();
			source.volume = 1f;
		}
	}
}
