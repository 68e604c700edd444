// Stand-in for Unity's Instantiate: copies an object, its children and its components' serialized
// fields, pointing references inside the copied hierarchy at the copies.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component) srcGo = ((Component)original).m_GameObject;
			if ((object)srcGo == null) return original.CloneLoose();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			// An inactive root original is a template (a prefab): its copies are live.
			root.m_ActiveSelf = srcGo.m_ActiveSelf || (object)srcGo.m_Transform.m_Parent == null;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
				else if (kv.Key is Transform) CopyFields(kv.Key, kv.Value, map, typeof(Transform));

			Transform rt = root.m_Transform;
			if ((object)parent != null) rt.SetParent(parent, false);
			if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
			else if ((object)parent == null || worldStays) { rt.position = srcGo.m_Transform.position; rt.rotation = srcGo.m_Transform.rotation; }
			List<GameObject> all = new List<GameObject>();
			Collect(root, all);
			foreach (GameObject go in all) EngineLoop.Register(go);
			foreach (GameObject go in all)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray()) if (!go.m_Destroyed) EngineLoop.AwakeAndEnable(c);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.m_Transform.m_Children) Collect(t.m_GameObject, into);
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Transform)
				{
					Transform st = (Transform)c, nt = (Transform)n;
					nt.m_LocalPosition = st.m_LocalPosition; nt.m_LocalRotation = st.m_LocalRotation; nt.m_LocalScale = st.m_LocalScale;
					go.m_Transform = nt;
				}
				Behaviour sb = c as Behaviour;
				if ((object)sb != null) ((Behaviour)n).m_Enabled = sb.m_Enabled;
				map[c] = n;
				go.AttachComponent(n);
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject cg = CopyTree(child.m_GameObject, map);
				cg.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cg.m_Transform);
			}
			return go;
		}

		// Copies the fields of src's classes below `stop` (exclusive) and above the engine's own bases.
		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map, Type stop = null)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!engineType && !Serialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, engineType, 0));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			// Any struct counts as serializable here, whereas Unity serializes a custom struct
			// only when it is marked Serializable.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			// Nested collections, such as an array or List of arrays or Lists, pass this check
			// here, although Unity's serializer skips them.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.FullName.StartsWith("System.");
		}

		static object Copy(object v, Dictionary<Object, Object> map, bool engineType, int depth)
		{
			// A null field of a serializable class type stays null in the copy here, while Unity's
			// serializer, which keeps no null for custom classes, gives such a field a new
			// instance.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, engineType, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(Copy(e, map, engineType, depth + 1));
				return n;
			}
			if (t.Assembly == typeof(object).Assembly || t.FullName.StartsWith("System.")) return v;
			if (!t.IsValueType && (t.Attributes & TypeAttributes.Serializable) == 0) return v;
			// a serializable class or struct: copied by value
			object copy = t.IsValueType ? v : (t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (!engineType && !t.IsValueType && !Serialized(f)) continue;
					f.SetValue(copy, Copy(f.GetValue(v), map, engineType, depth + 1));
				}
			return copy;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
			public int GetHashCode(Object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
		}
	}
}
