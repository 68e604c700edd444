// Stand-in for UnityEngine.Object: identity, Unity's "== null" once destroyed, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_InstanceID = ++s_nextId;
		string m_Name = "";
		internal bool m_Destroyed;
		internal static readonly List<Object> s_Loose = new List<Object>();

		public Object() { if (!(this is GameObject) && !(this is Component)) s_Loose.Add(this); }

		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}
		public override int GetHashCode() => m_InstanceID;
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null) return false;
			return Compare(this, o);
		}
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;
		static bool Compare(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if ((object)a == null && (object)b == null) return true;
			if ((object)b == null) return an;
			if ((object)a == null) return bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) => Compare(a, b);
		public static bool operator !=(Object a, Object b) => !Compare(a, b);
		public static implicit operator bool(Object o) => Alive(o);

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

		internal Object CloneLoose()
		{
			Object c = (Object)MemberwiseClone();
			c.m_InstanceID = ++s_nextId;
			c.m_Destroyed = false;
			c.m_Name = m_Name + "(Clone)";
			s_Loose.Add(c);
			return c;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineLoop.QueueDestroy(obj, t); }
		/// <summary>
		/// The flag is set on any GameObject, or on a component's GameObject, whether or not it has
		/// a parent, whereas Unity only keeps root GameObjects and warns for child objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (!Alive(target)) return;
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
			if ((object)go != null) go.m_DontDestroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => TypedArray(EngineLoop.FindObjects(type, false), type);
		// Unity hands back an array of the asked type, so callers may cast it to T[].
		internal static Object[] TypedArray(List<Object> found, Type type)
		{
			Object[] a = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < a.Length; i++) a[i] = found[i];
			return a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray();
	}
}
