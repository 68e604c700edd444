// The engine's player loop for the stand-in (Unity lacks this class): object registry, message
// dispatch by name, frame stepping, destroy queue and scene loading. The host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static Action<string> SceneBuilder;
		public static float FixedStep = 1f / 60f;
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> s_AsyncLoads = new List<AsyncOperation>();
		internal static string s_PendingLevel;
		internal static bool s_InStep;
		static float s_FixedAccumulator;

		// ---- registry ----
		internal static void Register(GameObject go) { go.m_Registered = true; s_Objects.Add(go); }
		internal static void RegisterComponent(Component c) { MonoBehaviour mb = c as MonoBehaviour; if ((object)mb != null) s_Behaviours.Add(mb); }
		internal static List<GameObject> LiveObjects() => s_Objects; // destroyed objects leave the list at once
		internal static List<Transform> RootTransforms() => s_Objects.FindAll(g => !g.m_Destroyed && (object)g.m_Transform.m_Parent == null).ConvertAll(g => g.m_Transform);
		internal static void SetRootIndex(GameObject go, int index)
		{
			List<Transform> roots = RootTransforms();
			index = Mathf.Clamp(index, 0, roots.Count - 1);
			if (index < 0 || roots[index] == go.m_Transform) return;
			s_Objects.Remove(go);
			int at = s_Objects.IndexOf(roots[index].m_GameObject);
			s_Objects.Insert(index > roots.IndexOf(go.m_Transform) ? at + 1 : at, go);
		}
		internal static List<Object> FindObjects(Type type, bool includeInactive)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			foreach (Object o in Object.s_Loose) if (!o.m_Destroyed && type.IsInstanceOfType(o)) result.Add(o);
			return result;
		}
		static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (s_TypeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) break;
			}
			return s_TypeCache[name] = t;
		}

		// ---- messages by name ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (byName.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; if (mi.GetParameters().Length == 0) break; }
			return byName[name] = m;
		}

		// Calls the named method; an IEnumerator result is started as a coroutine unless asked for.
		internal static object Call(MonoBehaviour b, string name, object arg, bool returnEnumerator)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			object result;
			try { result = m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
			if (!returnEnumerator && result is IEnumerator) { b.StartCoroutine((IEnumerator)result); return null; }
			return result;
		}
		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || FindMethod(mb.GetType(), name) == null) continue;
				any = true;
				Call(mb, name, arg, false);
			}
			return any;
		}

		// ---- lifecycle ----
		internal static void AwakeAndEnable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b == null || b.m_Destroyed) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.m_Enabled && !b.m_OnEnabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
			{
				b.m_OnEnabled = true;
				Call(b, "OnEnable", null, false);
			}
		}
		static void Disable(MonoBehaviour b)
		{
			if (!b.m_OnEnabled) return;
			b.m_OnEnabled = false;
			Call(b, "OnDisable", null, false);
		}
		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) Subtree(t.m_GameObject, into);
		}
		internal static void ActivationChanged(GameObject root, bool active)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(root, all);
			foreach (GameObject go in all)
			{
				if (go.m_Destroyed || go.activeInHierarchy != active) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b == null || b.m_Destroyed) continue;
					if (active) AwakeAndEnable(b);
					else { Disable(b); Coroutines.StopAll(b); }
				}
			}
		}
		internal static void EnabledChanged(Behaviour beh)
		{
			MonoBehaviour b = beh as MonoBehaviour;
			if ((object)b == null || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) AwakeAndEnable(b); else Disable(b);
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour b = s_Behaviours[i];
				if (b.m_Started || b.m_Destroyed || !b.m_OnEnabled) continue;
				b.m_Started = true;
				Call(b, "Start", null, false);
			}
		}
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_OnEnabled && !b.m_Destroyed) Call(b, message, null, false);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}
		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed) return;
			GameObject go = o as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Component c = o as Component;
			if ((object)c == null) { o.m_Destroyed = true; Object.s_Loose.Remove(o); return; }
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null)
			{
				Disable(b);
				if (b.m_Awoken) Call(b, "OnDestroy", null, false);
				Coroutines.StopAll(b);
				Invoker.Cancel(b, null);
				s_Behaviours.Remove(b);
			}
			c.m_Destroyed = true;
			if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
		}
		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(root, all);
			List<MonoBehaviour> bs = new List<MonoBehaviour>();
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components) if (c is MonoBehaviour && !c.m_Destroyed) bs.Add((MonoBehaviour)c);
			foreach (MonoBehaviour b in bs) Disable(b);
			foreach (MonoBehaviour b in bs) if (b.m_Awoken && !b.m_Destroyed) Call(b, "OnDestroy", null, false);
			Transform p = root.m_Transform.m_Parent;
			if ((object)p != null) p.m_Children.Remove(root.m_Transform);
			foreach (GameObject go in all)
			{
				go.m_Destroyed = true;
				s_Objects.Remove(go);
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b != null) { Coroutines.StopAll(b); Invoker.Cancel(b, null); s_Behaviours.Remove(b); }
				}
			}
		}
		// What OnDestroy destroys goes in the same pass, as in Unity.
		static void RunDestroyQueue()
		{
			while (s_DestroyQueue.Exists(e => e.Value <= Time.time))
			{
				foreach (KeyValuePair<Object, float> e in s_DestroyQueue.ToArray())
				{
					if (e.Value > Time.time) continue;
					s_DestroyQueue.Remove(e);
					DestroyNow(e.Key);
				}
			}
		}

		// ---- scenes ----
		static readonly List<string> s_LevelNames = new List<string> { "" };
		/// <summary>
		/// Level indexes are handed out by first use of a name: index 0 is the empty name, so the
		/// first scene loaded gets 1, the next new name 2, and so on. In Unity, a level index is
		/// the scene's position in the build settings and does not depend on load order.
		/// </summary>
		internal static int LevelIndex(string name)
		{
			int i = s_LevelNames.IndexOf(name);
			if (i < 0) { s_LevelNames.Add(name); i = s_LevelNames.Count - 1; }
			return i;
		}
		internal static string LevelName(int index) => index >= 0 && index < s_LevelNames.Count ? s_LevelNames[index] : "Level" + index;

		internal static void RequestLoad(string name)
		{
			if (s_InStep) s_PendingLevel = name;
			else DoLoad(name);
		}
		internal static void DoLoad(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyGameObject(go);
			s_DestroyQueue.RemoveAll(e => e.Key.m_Destroyed);
			int index = LevelIndex(name);
			Application.s_LoadedLevelName = name;
			Time.s_LevelLoadTime = Time.time;
			if (SceneBuilder != null) SceneBuilder(name);
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_OnEnabled) Call(b, "OnLevelWasLoaded", index, false);
		}
		static void RunLoads()
		{
			if (s_PendingLevel != null)
			{
				string n = s_PendingLevel;
				s_PendingLevel = null;
				DoLoad(n);
			}
			foreach (AsyncOperation op in s_AsyncLoads.ToArray())
			{
				if (!op.allowSceneActivation) { op.m_Progress = 0.9f; continue; }
				s_AsyncLoads.Remove(op);
				DoLoad(op.m_Scene);
				op.Complete();
			}
		}

		// ---- the frame ----
		public static void Step()
		{
			s_InStep = true;
			try
			{
				RunStarts();
				// Each Step adds a fixed FixedStep times timeScale to the fixed-update budget,
				// however much wall-clock time has passed. Unity instead feeds the measured frame
				// time into the fixed loop, so here the number of FixedUpdate calls per frame
				// depends only on FixedStep, timeScale and fixedDeltaTime.
				s_FixedAccumulator += FixedStep * Time.timeScale;
				while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime * 0.999f)
				{
					s_FixedAccumulator -= Time.fixedDeltaTime;
					Time.s_InFixed = true;
					Broadcast("FixedUpdate");
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixed = false;
					Coroutines.Resume(1);
				}
				RunStarts();
				Broadcast("Update");
				Invoker.Run();
				Coroutines.Resume(0);
				Broadcast("LateUpdate");
				// OnGUI is sent once per frame here, with no event handling. Unity calls OnGUI
				// once for each GUI event, so it runs at least twice a frame (layout and repaint).
				Broadcast("OnGUI");
				Coroutines.Resume(2);
				Input.EndFrame();
				RunLoads();
				RunDestroyQueue();
			}
			finally
			{
				s_InStep = false;
				Time.Advance(FixedStep);
			}
		}
		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) DestroyGameObject(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			s_AsyncLoads.Clear();
			Object.s_Loose.Clear();
			s_PendingLevel = null;
			s_LevelNames.Clear();
			s_LevelNames.Add("");
			s_FixedAccumulator = 0f;
			Coroutines.Clear();
			Invoker.Clear();
			Time.ResetAll();
			Input.ResetAll();
			PlayerPrefs.DeleteAll();
			Application.s_LoadedLevelName = "";
			QuitRequested = false;
		}

		internal static void OnQuit()
		{
			QuitRequested = true;
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (!b.m_Destroyed) Call(b, "OnApplicationQuit", null, false);
		}
	}
}
