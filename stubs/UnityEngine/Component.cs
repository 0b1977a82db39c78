// Stand-in for UnityEngine (Unity 4.6 API): Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_owner;   // the GameObject a component under construction belongs to
		internal GameObject m_gameObject;

		public Component() { m_gameObject = s_owner; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.m_transform : null; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		// Unity 4 typed accessors.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			// On a Behaviour that is not a MonoBehaviour only the flag changes here, while in
			// Unity disabling a Camera, Light or similar stops what it does.
			set { if (m_enabled == value) return; m_enabled = value; var mb = this as MonoBehaviour; if (mb != null) Engine.UpdateEnabledState(mb); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly Messages.Table m_messages;
		internal bool m_awakeCalled, m_enableCalled, m_startCalled;

		/// <summary>
		/// A script created with new gets no warning here, unlike Unity, which warns that a
		/// MonoBehaviour can't be made with new; its gameObject is then whatever Component.s_owner
		/// holds, which is null unless Engine is building a component at that moment.
		/// </summary>
		public MonoBehaviour() { m_messages = Messages.For(GetType()); }

		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Pick(Messages.Find(GetType(), methodName), value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			if (!Scheduler.CanStart(this)) return null;
			var routine = Messages.Call(m, this, value) as IEnumerator;
			return routine != null ? Scheduler.Start(this, routine, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, null, routine); }
		public void StopAllCoroutines() { Scheduler.Stop(this, null, null); }
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Invoke(so, "Awake");
			Messages.Invoke(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
