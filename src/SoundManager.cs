using UnityEngine;
using Utils;

/// <summary>
/// Background music: one looping track on its own AudioSource. The mute choice is saved under
/// PlayerVariable.MusicMute, so it holds across runs.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager _instance;

	public bool isMute;

	private AudioSource musicSource;

	void Awake()
	{
		_instance = this;
		musicSource = gameObject.AddComponent<AudioSource>();
		isMute = PlayerPrefManager.GetInt(PlayerVariable.MusicMute) == 1;
	}

	void Start()
	{
		musicSource.clip = Resources.Load("Sounds/music") as AudioClip;
		musicSource.loop = true;
		if (!isMute)
			musicSource.Play();
	}

	public void IsMuteEnabled(bool mute)
	{
		isMute = mute;
		PlayerPrefManager.SetInt(PlayerVariable.MusicMute, mute ? 1 : 0);
		if (mute)
			musicSource.Stop();
		else
			musicSource.Play();
	}

	public void SetMusicVolume(float volume)
	{
		musicSource.volume = volume;
	}
}
