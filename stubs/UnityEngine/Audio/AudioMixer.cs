// Stand-in for UnityEngine.Audio AudioMixer and AudioMixerSnapshot: exposed parameters kept,
// snapshots found by name (made on first request), nothing mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>
		/// Any name is accepted and gives true; Unity returns false for a name the mixer does not
		/// expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			AudioMixerSnapshot snapshot;
			if (!snapshots.TryGetValue(name, out snapshot))
			{
				snapshot = new AudioMixerSnapshot();
				snapshot.name = name;
				snapshots[name] = snapshot;
			}
			return snapshot;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) { }
	}
}
