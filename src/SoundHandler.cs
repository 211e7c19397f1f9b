using UnityEngine;
using System.Collections.Generic;
using Utils;

/// <summary>
/// Sound effects by resource path, each clip loaded once. The mute choice is saved under
/// PlayerVariable.SFXMute, so it holds across runs.
/// </summary>
public class SoundHandler : MonoBehaviour
{
	public static SoundHandler _instance;

	public bool isMute;

	private AudioSource effectsSource;
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		// The first instance is kept; a later one removes itself.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		effectsSource = gameObject.AddComponent<AudioSource>();
		isMute = PlayerPrefManager.GetInt(PlayerVariable.SFXMute) == 1;
	}

	public void IsMuteEnabled(bool mute)
	{
		isMute = mute;
		PlayerPrefManager.SetInt(PlayerVariable.SFXMute, mute ? 1 : 0);
		if (mute)
			effectsSource.Stop();
	}

	/// <summary>
	/// Nothing plays while muted or when no clip is found at the path. A looping sound replaces the
	/// previous looping one.
	/// </summary>
	public void Play(string path, bool loop = false, float volume = 1.0f)
	{
		if (isMute)
			return;

		AudioClip clip;
		if (!clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load(path) as AudioClip;
			clips[path] = clip;
		}
		if (clip == null)
			return;

		if (loop)
		{
			effectsSource.clip = clip;
			effectsSource.loop = true;
			effectsSource.volume = volume;
			effectsSource.Play();
		}
		else
		{
			effectsSource.PlayOneShot(clip, volume);
		}
	}
}
