// Engine stand-in: Unity's AudioSource, AudioClip and AudioListener -- silent, keeping only the playback state.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; the host may set it for a placeholder.
		public float length = 1f;
		public int samples;
		public int channels = 1;
		public int frequency = 44100;

		public AudioClip()
		{
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;
		public AudioClip lastOneShot;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			if(clip == null)
				return;
			playing = true;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			lastOneShot = clip;
		}

		// Playback runs on real time; a clip that does not loop ends after its length.
		internal override void EngineUpdate(float dt)
		{
			if(!playing || clip == null)
				return;
			time += Time.unscaledDeltaTime * System.Math.Abs(pitch);
			if(time < clip.length)
				return;
			if(loop && clip.length > 0f)
				time %= clip.length;
			else
				Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
