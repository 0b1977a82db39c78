// Stand-in for UnityEngine (Unity 4.6 API): script messages found by reflection, SendMessage, SendMessageOptions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	internal static class Messages
	{
		// The Unity messages of one script type (null when the type does not define one).
		internal sealed class Table
		{
			internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnGUI, OnDestroy;
		}

		static readonly ConcurrentDictionary<Type, Table> s_tables = new ConcurrentDictionary<Type, Table>();
		static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> s_methods = new ConcurrentDictionary<(Type, string), MethodInfo[]>();

		internal static Table For(Type type)
		{
			return s_tables.GetOrAdd(type, t => new Table
			{
				Awake = First(t, "Awake"), OnEnable = First(t, "OnEnable"), OnDisable = First(t, "OnDisable"),
				Start = First(t, "Start"), Update = First(t, "Update"), LateUpdate = First(t, "LateUpdate"),
				OnGUI = First(t, "OnGUI"), OnDestroy = First(t, "OnDestroy"),
			});
		}
		static MethodInfo First(Type t, string name)
		{
			foreach (var m in Find(t, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		// Instance methods with that name and at most one parameter, the most derived first (overridden ones once).
		internal static MethodInfo[] Find(Type type, string name)
		{
			return s_methods.GetOrAdd((type, name), key =>
			{
				var list = new List<MethodInfo>();
				for (var t = key.Item1; t != null && !IsEngineBase(t); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != key.Item2 || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
						var bd = m.GetBaseDefinition();
						if (list.Exists(x => x.GetBaseDefinition() == bd)) continue;
						list.Add(m);
					}
				return list.ToArray();
			});
		}

		// Picks the overload for a value: one taking it, else one without parameters, else a one-parameter one.
		internal static MethodInfo Pick(MethodInfo[] methods, object value)
		{
			MethodInfo none = null, one = null;
			foreach (var m in methods)
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				if (value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
				if (one == null && value == null) one = m;
			}
			return none ?? one;
		}

		// Calls a method the way the engine calls scripts: exceptions are logged (or rethrown for tests).
		internal static object Call(MethodInfo m, object target, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				StandIn.HandleException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				StandIn.HandleException(e);
			}
			return null;
		}

		internal static object Invoke(object target, string name, object value = null)
		{
			var m = Pick(Find(target.GetType(), name), value);
			return m != null ? Call(m, target, value) : null;
		}

		// SendMessage on one GameObject: every live script with a matching method, in component order.
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (var c in go.m_components.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour)) continue;
				var m = Pick(Find(c.GetType(), name), value);
				if (m == null) continue;
				any = true;
				Call(m, c, value);
			}
			return any;
		}

		internal static void CheckReceiver(bool any, string name, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
