// Stand-in for UnityEngine (Unity 4.6 API): GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;   // registered as a resource (prefab): outside the scene
		internal bool m_keptOnLoad; // DontDestroyOnLoad: a level load that is not additive keeps it

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform), true) { }
		public GameObject(string name, params Type[] components) : this(name, typeof(Transform), true)
		{
			if (components != null) foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, Type transformType, bool _)
		{
			m_name = name ?? "";
			Engine.gameObjects.Add(this);
			m_transform = (Transform)Engine.CreateComponent(this, transformType);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any int is kept here, while Unity only accepts layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag, and CompareTag only compares strings, unlike Unity,
		/// which throws when the tag set is not defined in the tag manager and logs an error when
		/// CompareTag is given one.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string tag) { return this.tag == tag; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				var p = m_transform != null ? m_transform.m_parent : null;
				return p != null ? p.m_gameObject.activeInHierarchy : !m_isAsset;
			}
		}

		/// <summary>
		/// On a destroyed object this call, like GetComponent below, returns quietly (GetComponent
		/// with null), where Unity throws a MissingReferenceException.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Engine.HierarchyActivityChanged(this, was);
		}

		// Unity 4 typed accessors.
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, 0); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			if (m_destroyed) return null;
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			if (m_destroyed) return null;
			foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, l, false, true); return l.ToArray(); }
		public Component[] GetComponents(Type type)
		{
			var l = new List<Component>();
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			var l = new List<T>(); Collect(this, l, true, false, 1); return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, true, includeInactive); return l.ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (var t = m_transform; t != null; t = t.m_parent)
				if (t.m_gameObject.activeInHierarchy) { var c = t.m_gameObject.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
			return default(T);
		}

		static void Collect<T>(GameObject go, List<T> into, bool children, bool includeInactive, int max = int.MaxValue)
		{
			if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (var c in go.m_components)
				if (!c.m_destroyed && c is T) { into.Add((T)(object)c); if (into.Count >= max) return; }
			if (!children) return;
			foreach (var child in go.m_transform.m_children.ToArray())
			{
				Collect(child.m_gameObject, into, true, includeInactive, max);
				if (into.Count >= max) return;
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = activeInHierarchy && Messages.Send(this, methodName, value);
			Messages.CheckReceiver(any, methodName, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.CheckReceiver(Broadcast(this, methodName, parameter), methodName, options);
		}
		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			if (!go.activeInHierarchy) return false;
			bool any = Messages.Send(go, methodName, parameter);
			foreach (var child in go.m_transform.m_children.ToArray()) any |= Broadcast(child.m_gameObject, methodName, parameter);
			return any;
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = m_transform; t != null; t = t.m_parent)
				if (t.m_gameObject.activeInHierarchy) any |= Messages.Send(t.m_gameObject, methodName, value);
			Messages.CheckReceiver(any, methodName, options);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var parts = name.Trim('/').Split('/');
			foreach (var go in Engine.gameObjects)
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.m_name != parts[parts.Length - 1]) continue;
				var t = go.m_transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_parent != null && t.m_parent.m_gameObject.m_name == parts[i - 1]) { t = t.m_parent; i--; }
				if (i == 0 && (!name.StartsWith("/") || t.m_parent == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Engine.gameObjects) if (!go.m_destroyed && go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in Engine.gameObjects) if (!go.m_destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
