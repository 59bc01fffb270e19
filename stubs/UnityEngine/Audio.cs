// Stand-in for the Unity engine: sound (AudioClip, AudioSource, AudioListener); silent, but keeps play state and time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float clipLength;

		public AudioClip() { }
		// For the host: a placeholder clip of the given length in seconds.
		public AudioClip(string name, float length) { this.name = name; clipLength = length; }

		public float length { get { return clipLength; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public bool ignoreListenerVolume;
		private bool playing, awoken;
		private float position;

		public bool isPlaying { get { return playing; } }
		public float time { get { return position; } set { position = value; } }

		public void Play()
		{
			if (clip == null) return;
			position = 0f;
			playing = true;
			awoken = true;
		}

		public void Stop() { playing = false; position = 0f; awoken = true; }

		// Plays on its first step if playOnAwake (unless a script played or stopped it first); a clip that is not looped ends when its length has passed.
		internal override void EngineStep(float dt)
		{
			if (!enabled) return;
			if (!awoken)
			{
				awoken = true;
				if (playOnAwake) Play();
			}
			if (!isPlaying || AudioListener.pause || clip == null) return;
			position += dt * System.Math.Abs(pitch);
			if (position < clip.length) return;
			if (loop && clip.length > 0f) position %= clip.length;
			else Stop();
		}
	}
}
