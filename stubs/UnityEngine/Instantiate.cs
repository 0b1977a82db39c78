// Stand-in for UnityEngine (Unity 4.6 API): Instantiate, a deep clone of a GameObject hierarchy with reference remapping.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();   // "not serialized: keep the clone's constructor value"
		static readonly ConcurrentDictionary<Type, FieldInfo[]> s_fields = new ConcurrentDictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original is Component c ? c.m_gameObject : null);
			if (srcGo == null)
			{
				var copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Messages.Invoke(copy, "Awake"); Messages.Invoke(copy, "OnEnable"); }
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, null, map);
			root.m_name = srcGo.m_name + "(Clone)";
			var t = root.m_transform;
			t.m_localPosition = position ?? srcGo.m_transform.position;
			t.m_localRotation = rotation ?? srcGo.m_transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component src) CopyFields(src, pair.Value, map);
			if (root.activeInHierarchy) Engine.HierarchyActivityChanged(root, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_name, src.m_transform.GetType(), true);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			var st = src.m_transform;
			var t = go.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (var c in src.m_components.ToArray())
			{
				if (c.m_destroyed || c is Transform) continue;
				var n = Engine.CreateComponent(go, c.GetType());
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				map[c] = n;
			}
			foreach (var child in st.m_children.ToArray())
				if (!child.m_destroyed) CloneTree(child.m_gameObject, t, map);
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);
		}
		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] Fields(Type t)
		{
			return s_fields.GetOrAdd(t, k => k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
		}

		// Stand-in types (renderers, animations ...) are copied field by field with references remapped;
		// script fields follow Unity's serialization: public or [SerializeField], not [NonSerialized], serializable types.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (var f in Fields(t))
				{
					if (engine) { f.SetValue(dst, RemapShallow(f.GetValue(src), map)); continue; }
					if (!IsSerialized(f)) continue;
					var v = CloneValue(f.GetValue(src), f.FieldType, map, 0);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
#pragma warning disable SYSLIB0050 // [NonSerialized] is how scripts opt out, as in Unity
			if (f.IsInitOnly || f.IsNotSerialized) return false;
#pragma warning restore SYSLIB0050
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object RemapShallow(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapShallow(copy.GetValue(i), map), i);
				return copy;
			}
			return v;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			// A generic [Serializable] class other than List counts as serializable here and is
			// copied, while Unity 4.6 does not serialize generic classes and leaves the clone's
			// own value.
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (!IsSerializableType(declared) || depth > 7) return Skip;
			// A null array, List or plain serializable object stays null in the clone, whereas in
			// Unity the clone gets an empty array or List or a new instance in its place.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (IsEngineType(t) && !t.IsArray)) return v;   // an array of engine types (Transform[]...) is copied below
			if (v is Array a)
			{
				var et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return a.Clone();
				var copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Element(a.GetValue(i), et, map, depth), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var e in list) copy.Add(Element(e, et, map, depth));
				return copy;
			}
			if (t.IsValueType)
			{
				object box = v;   // already a copy: only remap what it references
				foreach (var f in Fields(t))
				{
					var fv = CloneValue(f.GetValue(box), f.FieldType, map, depth + 1);
					if (fv != Skip) f.SetValue(box, fv);
				}
				return box;
			}
			// The clone takes the value's runtime type, so a subclass stays a subclass, unlike
			// Unity, which serializes plain classes by the field's declared type.
			var clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in Fields(bt))
				{
					if (!IsSerialized(f)) continue;
					var fv = CloneValue(f.GetValue(v), f.FieldType, map, depth + 1);
					if (fv != Skip) f.SetValue(clone, fv);
				}
			return clone;
		}

		static object Element(object e, Type et, Dictionary<Object, Object> map, int depth)
		{
			var r = CloneValue(e, e != null ? e.GetType() : et, map, depth + 1);
			return r == Skip ? e : r;
		}
	}
}
