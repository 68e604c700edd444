// Stand-in for UnityEngine Animator and AnimatorStateInfo: parameters, layer weights and the played
// state are kept; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public int nameHash { get { return fullPathHash; } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		private readonly Dictionary<int, AnimatorStateInfo> currentStates = new Dictionary<int, AnimatorStateInfo>();

		public float speed = 1f;

		/// <summary>Only the base layer is known without a controller's data.</summary>
		public int layerCount { get { return 1; } }

		/// <summary>The CRC-32 of the name, as Unity hashes state and parameter names.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		private T get<T>(int id)
		{
			object value;
			return parameters.TryGetValue(id, out value) ? (T)value : default(T);
		}

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return get<bool>(id); }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return get<float>(id); }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return get<int>(id); }
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { parameters[id] = false; }

		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		/// <summary>Makes the named state (short name or "Layer.State" path) the layer's current one.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			int index = layer < 0 ? 0 : layer;
			string path = stateName.Contains(".") ? stateName : (index == 0 ? "Base Layer" : "Layer " + index) + "." + stateName;
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.fullPathHash = StringToHash(path);
			info.normalizedTime = normalizedTime;
			currentStates[index] = info;
		}

		/// <summary>Plays the state with the given full path hash (as a state's fullPathHash).</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int index = layer < 0 ? 0 : layer;
			AnimatorStateInfo info = GetCurrentAnimatorStateInfo(index);
			info.fullPathHash = stateNameHash;
			info.normalizedTime = normalizedTime;
			currentStates[index] = info;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			currentStates.TryGetValue(layerIndex, out info);
			return info;
		}

		/// <summary>Evaluates the animator by deltaTime: nothing to pose here.</summary>
		public void Update(float deltaTime) { }

		/// <summary>No transition is ever under way, so there is no next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}
}
