// Stand-in for UnityEngine AudioSource, AudioClip, AudioListener and AudioReverbZone: plain,
// values kept, nothing played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a stand-in clip has no samples, so whoever makes one sets it.</summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float time;

		private bool playing;

		/// <summary>True from Play until Stop or Pause.</summary>
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = false; time = 0f; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioReverbZone : Behaviour
	{
		public float minDistance = 10f;
		public float maxDistance = 15f;
	}
}
