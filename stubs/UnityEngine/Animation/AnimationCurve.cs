// Stand-in for UnityEngine AnimationCurve, Keyframe and WrapMode: a real curve, Hermite
// interpolation between keyframes with their tangents.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keys are kept sorted by time, and Evaluate blends neighbouring keys by cubic Hermite
	/// interpolation using their tangents. Keyframes here carry no tangent weights, so every
	/// segment is an unweighted Hermite curve, unlike Unity, whose keyframes can also be weighted.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		private List<Keyframe> m_Keys = new List<Keyframe>();

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value);
				m_Keys.Sort(delegate(Keyframe a, Keyframe b) { return a.time.CompareTo(b.time); });
			}
		}

		public int length { get { return m_Keys.Count; } }
		public Keyframe this[int index] { get { return m_Keys[index]; } }

		/// <summary>Adds the key in time order; -1 if a key already sits at that time.</summary>
		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time < key.time)
				index++;
			if (index < m_Keys.Count && m_Keys[index].time == key.time)
				return -1;
			m_Keys.Insert(index, key);
			return index;
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			int newIndex = AddKey(key);
			return newIndex < 0 ? index : newIndex;
		}

		/// <summary>Sets both tangents of a key to its neighbours' slopes blended by weight (-1..1).</summary>
		public void SmoothTangents(int index, float weight)
		{
			Keyframe key = m_Keys[index];
			bool hasPrev = index > 0;
			bool hasNext = index < m_Keys.Count - 1;
			float before = hasPrev ? (key.value - m_Keys[index - 1].value) / (key.time - m_Keys[index - 1].time) : 0f;
			float after = hasNext ? (m_Keys[index + 1].value - key.value) / (m_Keys[index + 1].time - key.time) : 0f;
			float slope = hasPrev && hasNext ? 0.5f * (1f + weight) * before + 0.5f * (1f - weight) * after : (hasPrev ? before : after);
			key.inTangent = slope;
			key.outTangent = slope;
			m_Keys[index] = key;
		}

		private static float wrap(float t, float start, float end, WrapMode mode)
		{
			float span = end - start;
			if (span <= 0f)
				return start;
			if (mode == WrapMode.Loop)
				return start + Mathf.Repeat(t - start, span);
			if (mode == WrapMode.PingPong)
				return start + Mathf.PingPong(t - start, span);
			return Mathf.Clamp(t, start, end);
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
				return 0f;
			Keyframe first = m_Keys[0];
			Keyframe last = m_Keys[m_Keys.Count - 1];
			if (time < first.time)
				time = wrap(time, first.time, last.time, preWrapMode);
			else if (time > last.time)
				time = wrap(time, first.time, last.time, postWrapMode);
			if (time <= first.time)
				return first.value;
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
