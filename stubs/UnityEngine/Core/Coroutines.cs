// Stand-in for Unity's coroutine scheduler and yield instructions, and MonoBehaviour.Invoke timing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal float m_ResumeAt;
		internal int m_YieldFrame;
		internal bool m_Done;
		internal List<Coroutine> m_Waiters;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForFixedUpdate { }

	public class AsyncOperation
	{
		internal string m_Scene;
		internal bool m_Done;
		internal float m_Progress;
		public bool isDone => m_Done;
		public float progress => m_Progress;
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Complete() { m_Done = true; m_Progress = 1f; if (completed != null) completed(this); }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_All.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine to its next yield and records what it waits for.
		internal static void Advance(Coroutine c)
		{
			if (c.m_Done) return;
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.m_Done) return;
			if (!more) { Finish(c); return; }
			object y = c.m_Routine.Current;
			if (y is IEnumerator)
			{
				Coroutine child = new Coroutine { m_Owner = c.m_Owner, m_Routine = (IEnumerator)y };
				s_All.Add(child);
				c.m_Wait = child;
				c.m_YieldFrame = EngineLoop.s_InStep ? Time.frameCount : Time.frameCount - 1;
				(child.m_Waiters = new List<Coroutine>()).Add(c);
				Advance(child);
				return;
			}
			c.m_Wait = y;
			c.m_YieldFrame = EngineLoop.s_InStep ? Time.frameCount : Time.frameCount - 1;
			if (y is WaitForSeconds) c.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
			Coroutine other = y as Coroutine;
			if (other != null && !other.m_Done)
			{
				if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
				other.m_Waiters.Add(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_All.Remove(c);
			if (c.m_Waiters == null) return;
			foreach (Coroutine w in c.m_Waiters.ToArray()) if (!w.m_Done && w.m_Wait == c) Advance(w);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_All.Remove(c); }
		}
		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		// phase: 0 = after Update, 1 = after FixedUpdate, 2 = end of frame
		internal static void Resume(int phase)
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done) continue;
				if (Ready(c, phase)) Advance(c);
			}
		}

		static bool Ready(Coroutine c, int phase)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return phase == 2;
			if (w is WaitForFixedUpdate) return phase == 1;
			if (phase != 0) return false;
			if (w is Coroutine) return ((Coroutine)w).m_Done && c.m_YieldFrame < Time.frameCount;
			if (c.m_YieldFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_ResumeAt;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		internal static void Clear() { s_All.Clear(); }
	}

	internal static class Invoker
	{
		class Entry { public MonoBehaviour owner; public string method; public float due; }
		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float time)
		{
			s_Entries.Add(new Entry { owner = owner, method = method, due = Time.time + time });
		}
		internal static void Cancel(MonoBehaviour owner, string method)
		{
			s_Entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}
		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (!s_Entries.Contains(e)) continue;
				if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
				if (Time.time < e.due) continue;
				s_Entries.Remove(e);
				EngineLoop.Call(e.owner, e.method, null, false);
			}
		}
		internal static void Clear() { s_Entries.Clear(); }
	}
}
