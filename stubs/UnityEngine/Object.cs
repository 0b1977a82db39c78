// Stand-in for UnityEngine (Unity 4.6 API): Object (identity, fake null, Destroy, Instantiate, FindObjectsOfType).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_instanceID;
		internal string m_name = "";
		internal bool m_destroyed;       // destruction done: the object now equals null
		internal bool m_destroyPending;  // Destroy called, processed at the end of the frame

		public Object()
		{
			// Instance IDs here count up from 1 for every object. Unity gives objects created at
			// run time negative IDs.
			m_instanceID = ++s_nextId;
			Engine.objects.Add(this);
		}

		public string name
		{
			get { var c = this as Component; return c != null && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
			set { var c = this as Component; if (c != null && c.m_gameObject != null) c.m_gameObject.m_name = value ?? ""; else m_name = value ?? ""; }
		}

		public int GetInstanceID() { return m_instanceID; }
		public override int GetHashCode() { return m_instanceID; }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return Same(this, (Object)other);
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		static bool Same(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object x, Object y) { return Same(x, y); }
		public static bool operator !=(Object x, Object y) { return !Same(x, y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null) go.transform.root.m_gameObject.m_keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		// Shallow copy for assets (Material, ScriptableObject, TextAsset ...): a fresh identity, same field values.
		internal Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_instanceID = ++s_nextId;
			copy.m_destroyed = copy.m_destroyPending = false;
			Engine.objects.Add(copy);
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Engine.objects) if (!o.m_destroyed && type.IsInstanceOfType(o) && Engine.InScene(o, false)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false); }
	}
}
