// Engine stand-in: Unity's AudioSource and AudioClip -- silent, keeping only the playback state.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; every clip here is a one-second placeholder.
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float time;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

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

		// A one-shot sound leaves no state to keep.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		// Playback runs on real time; a clip that does not loop ends after its length.
		internal override void EngineUpdate(float dt)
		{
			if(!playing || clip == null)
				return;
			time += Time.unscaledDeltaTime;
			if(time < clip.length)
				return;
			if(loop && clip.length > 0f)
				time %= clip.length;
			else
				Stop();
		}
	}
}
