// Stand-in for UnityEngine.ParticleSystem (the Unity 5.0 property API the code uses): plain,
// settings and play state kept, no particle is ever emitted or simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float startRotation;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float time;

		private bool playing;
		private bool paused;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }
		/// <summary>No particle is ever alive here.</summary>
		public int particleCount { get { return 0; } }

		/// <summary>
		/// The withChildren argument is ignored, so only this system's own state changes, where
		/// Unity also plays, stops or pauses the child systems.
		/// </summary>
		public void Play(bool withChildren = true) { playing = true; paused = false; }
		public void Stop(bool withChildren = true) { playing = false; paused = false; time = 0f; }
		public void Pause(bool withChildren = true) { if (playing) { playing = false; paused = true; } }
		public void Clear(bool withChildren = true) { }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			time = restart ? t : time + t;
			playing = false;
			paused = true;
		}

		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}
}
