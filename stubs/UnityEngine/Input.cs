// Stand-in for UnityEngine (Unity 4.6 API): Input, Touch, TouchPhase, KeyCode, fed only by StandIn's touch and key calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323,
	}

	public static class Input
	{
		// Queued host input, applied one event per frame at the frame's start.
		internal static readonly Queue<KeyValuePair<TouchPhase, Vector2>> s_touchEvents = new Queue<KeyValuePair<TouchPhase, Vector2>>();
		internal static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static Touch? s_touch;
		static Vector2 s_mouse;

		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Always zero here, where Unity reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static int touchCount { get { return s_touch.HasValue ? 1 : 0; } }
		public static Touch[] touches { get { return s_touch.HasValue ? new[] { s_touch.Value } : new Touch[0]; } }
		public static Touch GetTouch(int index)
		{
			if (index != 0 || !s_touch.HasValue) throw new ArgumentException("Index out of bounds.");
			return s_touch.Value;
		}

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		/// <summary>
		/// GetKey answers the same as GetKeyDown, so a key counts as held only on the frame it was
		/// pressed, unlike Unity, where GetKey stays true on every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
		static KeyCode Parse(string name)
		{
			switch (name)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
			}
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			KeyCode k;
			if (Enum.TryParse(name, true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetMouseButton(int button) { return button == 0 && s_touch.HasValue && s_touch.Value.phase != TouchPhase.Ended; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_touch.HasValue && s_touch.Value.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_touch.HasValue && s_touch.Value.phase == TouchPhase.Ended; }

		internal static void BeginFrame()
		{
			s_up.Clear();
			s_up.UnionWith(s_down);
			s_down.Clear();
			s_down.UnionWith(s_pendingKeys);
			s_pendingKeys.Clear();
			s_up.ExceptWith(s_down);

			if (s_touchEvents.Count == 0) return;
			var e = s_touchEvents.Dequeue();
			var pos = e.Value;
			// Each new touch starts with tapCount 1 here, while Unity counts quick repeated taps
			// on the same spot.
			if (e.Key == TouchPhase.Began)
				s_touch = new Touch { fingerId = 0, position = pos, deltaPosition = Vector2.zero, deltaTime = 0f, tapCount = 1, phase = TouchPhase.Began };
			else if (s_touch.HasValue)
			{
				var t = s_touch.Value;
				t.deltaPosition = pos - t.position;
				t.deltaTime = Time.unscaledDeltaTime;
				t.position = pos;
				t.phase = e.Key;
				s_touch = t;
			}
			else return;
			s_mouse = pos;
		}

		internal static void EndFrame()
		{
			if (!s_touch.HasValue) return;
			var t = s_touch.Value;
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_touch = null; return; }
			t.phase = TouchPhase.Stationary;
			t.deltaPosition = Vector2.zero;
			s_touch = t;
		}

		internal static void Reset()
		{
			s_touchEvents.Clear(); s_pendingKeys.Clear(); s_down.Clear(); s_up.Clear();
			s_touch = null;
			s_mouse = Vector2.zero;
		}
	}
}
