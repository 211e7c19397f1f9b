using UnityEngine;
using Utils;

/// <summary>
/// Sound effects by resource path. The mute choice is saved under PlayerVariable.SFXMute, so it
/// holds across runs.
/// </summary>
public class SoundHandler : MonoBehaviour
{
	public static SoundHandler _instance;

	public bool isMute;

	private AudioSource effectsSource;

	void Awake()
	{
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
	/// Nothing plays while muted or when no clip is found at the path.
	/// </summary>
	public void Play(string path, bool loop = false, float volume = 1.0f)
	{
		if (isMute)
			return;

		AudioClip clip = Resources.Load(path) as AudioClip;
		if (clip == null)
			return;

		effectsSource.PlayOneShot(clip, volume);
	}
}
