// Stand-in for the engine's audio: sources keep what they play and for how long; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		bool playing;
		float playStart;
		float oneShotEnd = float.NegativeInfinity;

		public bool isPlaying {
			get {
				if (Time.time < oneShotEnd)
					return true;
				if (!playing || clip == null)
					return false;
				return loop || Time.time < playStart + clip.length / Mathf.Abs(pitch);
			}
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

		/// <summary>
		/// volumeScale is ignored here; Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
				oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length / Mathf.Abs(pitch));
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1;

		internal static void Reset()
		{
			pause = false;
			volume = 1;
		}
	}
}
