// Stand-in for the legacy UnityEngine Animation, AnimationState and AnimationClip: states are
// found by name (made on first request), and a played state counts as playing for its clip's
// length in game time (a state without a clip ends at once); nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		internal float startTime;

		public float length { get { return clip == null ? 0f : clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal bool playing
		{
			get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (Time.time - startTime) * speed < length); }
		}
	}

	public class Animation : Behaviour, IEnumerable<AnimationState>
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			// A name with no state gets a new state with no clip here, unlike Unity, which returns
			// null.
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState();
					state.name = name;
					state.wrapMode = wrapMode;
					states[name] = state;
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			state.clip = clip;
			state.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in states.Values)
				{
					if (state.playing)
						return true;
				}
				return false;
			}
		}

		/// <summary>Stops the others and starts the named state from its beginning.</summary>
		public bool Play(string animation)
		{
			// This returns true even for an unknown name, where Unity returns false.
			AnimationState target = this[animation];
			foreach (AnimationState state in states.Values)
				state.enabled = false;
			target.enabled = true;
			target.weight = 1f;
			target.time = 0f;
			target.startTime = Time.time;
			return true;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			if (!states.ContainsKey(clip.name))
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public void Stop()
		{
			foreach (AnimationState state in states.Values)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state;
			if (states.TryGetValue(name, out state))
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in states.Values)
			{
				state.time = 0f;
				state.startTime = Time.time;
			}
		}

		/// <summary>
		/// This does nothing here; Unity samples the animation at the states' current time.
		/// </summary>
		public void Sample() { }

		public IEnumerator<AnimationState> GetEnumerator() { return states.Values.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
