// Stand-in for UnityEngine (Unity 4.6 API): registries, component lifecycle, destruction and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<Object> objects = new List<Object>();            // every Object, creation order
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		internal static bool resetting;

		// ---- creation ----

		internal static Component CreateComponent(GameObject go, Type type)
		{
			var saved = Component.s_owner;
			Component.s_owner = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { Component.s_owner = saved; }
			c.m_gameObject = go;
			go.m_components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null) { behaviours.Add(mb); FillSerialized(mb, 0); }
			return c;
		}

		// As Unity's serializer does for a script: empty serialized arrays and lists, and new instances of
		// [Serializable] classes, in the fields that the script's constructor left null.
		static void FillSerialized(object o, int depth)
		{
			if (depth > 7) return;
			for (var t = o.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (!Cloner.IsSerialized(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(ft) || ft == typeof(string) || typeof(Delegate).IsAssignableFrom(ft)) continue;
					if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						var v = Activator.CreateInstance(ft);
						f.SetValue(o, v);
						FillSerialized(v, depth + 1);
					}
				}
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (go.m_destroyed || type == null) return null;
			// As Unity, refuses the base MonoBehaviour class as well: a script is a class derived from it.
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(MonoBehaviour))
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.", go);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
			if (depth < 16)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (req != null && go.GetComponent(req) == null) AddComponent(go, req, depth + 1);
			var c = CreateComponent(go, type);
			var mb = c as MonoBehaviour;
			if (mb != null && go.activeInHierarchy) AwakeAndEnable(mb);
			return c;
		}

		// AddComponent<RectTransform>() swaps the plain Transform for the requested kind.
		static Component ReplaceTransform(GameObject go, Type type)
		{
			var old = go.m_transform;
			if (old != null && type.IsInstanceOfType(old)) return old;
			var saved = Component.s_owner;
			Component.s_owner = go;
			Transform t;
			try { t = (Transform)Activator.CreateInstance(type, true); }
			finally { Component.s_owner = saved; }
			t.m_gameObject = go;
			go.m_transform = t;
			if (old == null) { go.m_components.Insert(0, t); return t; }
			t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
			t.m_parent = old.m_parent;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
			t.m_children.AddRange(old.m_children);
			foreach (var ch in t.m_children) ch.m_parent = t;
			go.m_components[go.m_components.IndexOf(old)] = t;
			old.m_destroyed = true;
			return t;
		}

		// ---- activation ----

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_destroyed) return;
			if (!mb.m_awakeCalled)
			{
				mb.m_awakeCalled = true;
				if (mb.m_messages.Awake != null) Messages.Call(mb.m_messages.Awake, mb, null);
			}
			UpdateEnabledState(mb);
		}

		// Calls OnEnable/OnDisable when "enabled and active in the hierarchy" changes.
		internal static void UpdateEnabledState(MonoBehaviour mb)
		{
			if (!mb.m_awakeCalled || mb.m_destroyed) return;
			bool on = mb.m_enabled && mb.m_gameObject.activeInHierarchy;
			if (on == mb.m_enableCalled) return;
			mb.m_enableCalled = on;
			var m = on ? mb.m_messages.OnEnable : mb.m_messages.OnDisable;
			if (m != null) Messages.Call(m, mb, null);
		}

		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (var c in go.m_components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				var mb = c as MonoBehaviour;
				if (mb != null) AwakeAndEnable(mb);
			}
			foreach (var child in go.m_transform.m_children.ToArray())
				if (child.m_gameObject.activeInHierarchy) Activate(child.m_gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				Scheduler.Stop(mb, null, null);
				UpdateEnabledState(mb);
			}
			foreach (var child in go.m_transform.m_children.ToArray())
				if (!child.m_gameObject.activeInHierarchy) Deactivate(child.m_gameObject);
		}

		// ---- destruction ----

		internal static void Destroy(Object obj, bool immediate)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (obj is Transform && !resetting)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.", obj);
				return;
			}
			if (immediate) { DestroyNow(obj); return; }
			if (obj.m_destroyPending) return;
			obj.m_destroyPending = true;
			s_pendingDestroy.Add(obj);
		}

		internal static void ProcessPendingDestroys()
		{
			while (s_pendingDestroy.Count > 0)
			{
				var batch = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) { go.m_activeSelf = false; Deactivate(go); go.m_activeSelf = true; }
				DestroyTree(go);
				var p = go.m_transform.m_parent;
				if (p != null) p.m_children.Remove(go.m_transform);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				var mb = c as MonoBehaviour;
				if (mb != null)
				{
					Scheduler.Stop(mb, null, null);
					if (mb.m_enableCalled) { mb.m_enableCalled = false; if (mb.m_messages.OnDisable != null) Messages.Call(mb.m_messages.OnDisable, mb, null); }
					if (mb.m_awakeCalled && mb.m_messages.OnDestroy != null) Messages.Call(mb.m_messages.OnDestroy, mb, null);
				}
				c.m_destroyed = true;
				if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
				return;
			}
			if (obj is ScriptableObject)
			{
				Messages.Invoke(obj, "OnDisable");
				Messages.Invoke(obj, "OnDestroy");
			}
			obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null)
				{
					Scheduler.Stop(mb, null, null);
					if (mb.m_awakeCalled && !mb.m_destroyed && mb.m_messages.OnDestroy != null) Messages.Call(mb.m_messages.OnDestroy, mb, null);
				}
			}
			foreach (var child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
			foreach (var c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
		}

		// ---- queries ----

		// Scene objects count only when active (assets never); other Objects (materials, ScriptableObjects ...) always.
		internal static bool InScene(Object o, bool includeInactive)
		{
			var go = o as GameObject ?? (o is Component c ? c.m_gameObject : null);
			if (go == null) return !(o is Component);
			if (includeInactive) return true;
			return go.activeInHierarchy;
		}

		internal static Object[] FindAll(Type type, bool includeInactive)
		{
			var l = new List<Object>();
			foreach (var o in objects) if (!o.m_destroyed && type.IsInstanceOfType(o) && InScene(o, includeInactive)) l.Add(o);
			var arr = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(arr);
			return arr;
		}

		// ---- the frame ----

		static bool s_inFrame;

		internal static void Frame(float seconds)
		{
			if (s_inFrame) throw new InvalidOperationException("StandIn.Frame was called from inside a frame.");
			s_inFrame = true;
			try
			{
				WWW.WaitWhilePending(seconds);
				Time.Advance(seconds);
				Input.BeginFrame();
				RunPendingStarts();
				Scheduler.Resume(true);
				// No FixedUpdate is ever called in this frame loop, unlike Unity, which calls it
				// on each physics step; only the WaitForFixedUpdate coroutine point stands for
				// that step.
				foreach (var mb in behaviours.ToArray())
					if (mb.m_messages.Update != null && Runs(mb)) Messages.Call(mb.m_messages.Update, mb, null);
				Animation.SendEvents();
				Scheduler.Resume(false);
				foreach (var mb in behaviours.ToArray())
					if (mb.m_messages.LateUpdate != null && Runs(mb)) Messages.Call(mb.m_messages.LateUpdate, mb, null);
				StandIn.BeginGuiPass();
				try
				{
					// OnGUI runs once per frame here, while Unity calls it several times per
					// frame, once per GUI event such as layout, repaint and input.
					foreach (var mb in behaviours.ToArray())
						if (mb.m_messages.OnGUI != null && Runs(mb)) Messages.Call(mb.m_messages.OnGUI, mb, null);
				}
				finally { StandIn.EndGuiPass(); }
				ProcessPendingDestroys();
				Input.EndFrame();
				Compact();
			}
			finally { s_inFrame = false; }
		}

		static bool Runs(MonoBehaviour mb) { return mb.m_startCalled && !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy; }

		static void RunPendingStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				var mb = behaviours[i];
				if (mb.m_startCalled || !mb.m_awakeCalled || mb.m_destroyed || !mb.m_enabled || !mb.m_gameObject.activeInHierarchy) continue;
				mb.m_startCalled = true;
				if (mb.m_messages.Start == null) continue;
				var r = Messages.Call(mb.m_messages.Start, mb, null) as IEnumerator;
				if (r != null) Scheduler.Start(mb, r, "Start");
			}
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.m_destroyed);
			gameObjects.RemoveAll(o => o.m_destroyed);
			behaviours.RemoveAll(o => o.m_destroyed);
		}

		// Destroys everything at once (OnDisable/OnDestroy run, their exceptions are dropped) and empties the registries.
		internal static void Reset()
		{
			Animation.s_withEvents.Clear();
			bool savedThrow = StandIn.throwExceptions;
			StandIn.throwExceptions = false;
			resetting = true;
			try
			{
				Scheduler.Clear();
				foreach (var go in gameObjects.ToArray())
					if (!go.m_destroyed && go.m_transform.m_parent == null) DestroyNow(go);
				foreach (var o in objects.ToArray()) if (!o.m_destroyed) DestroyNow(o);
				ProcessPendingDestroys();
			}
			finally { resetting = false; StandIn.throwExceptions = savedThrow; }
			Scheduler.Clear();
			s_pendingDestroy.Clear();
			objects.Clear(); gameObjects.Clear(); behaviours.Clear();
		}
	}
}
