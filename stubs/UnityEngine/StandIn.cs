// Stand-in for UnityEngine (Unity 4.6 API): StandIn, the stand-in-only controls for the host and the tests (not Unity API).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class StandIn
	{
		/// <summary>Set by Application.Quit().</summary>
		public static bool quitRequested;
		/// <summary>Every URL passed to Application.OpenURL, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>Every Application.LoadLevel* call, as "MethodName level" (e.g. "LoadLevelAdditiveAsync Game").</summary>
		public static readonly List<string> loadedLevelRequests = new List<string>();
		/// <summary>The levels' layouts in build order (index 0 first): what Application.LoadLevel* builds for each name.</summary>
		public static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		/// <summary>Application.LoadLevel*(name) (or the level's index) runs build, which makes the level's objects.</summary>
		public static void RegisterLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
		/// <summary>Exceptions thrown by scripts (messages, coroutines, SendMessage) that the engine caught and logged.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>When true, such exceptions are rethrown out of the engine call (e.g. out of Frame) after being recorded.</summary>
		public static bool throwExceptions;
		/// <summary>When true, every Debug.Log* message is also written to Console.Error.</summary>
		public static bool echoLog;

		/// <summary>Destroys every object (OnDisable/OnDestroy run), clears resources, coroutines, input, GUI requests,
		/// time (0, frame 0, timeScale 1), the recorded requests and exceptions; PlayerPrefs are re-read from the file on next use.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Resources.s_assets.Clear();
			Application.Reset();
			Input.Reset();
			Time.Reset();
			PlayerPrefs.Unload();
			s_guiClick = s_guiText = null; s_activeClick = s_activeText = null;
			guiLabelsDrawn.Clear();
			quitRequested = false;
			openedUrls.Clear();
			loadedLevelRequests.Clear();
			levels.Clear();
			exceptions.Clear();
		}

		/// <summary>Sets Application.persistentDataPath (created if missing); PlayerPrefs are re-read from there on next use.</summary>
		public static void SetPersistentDataPath(string path)
		{
			Application.s_persistentDataPath = Path.GetFullPath(path);
			PlayerPrefs.Unload();
		}

		/// <summary>Runs one frame of the given length: Start, WaitForFixedUpdate, Update, coroutines, LateUpdate, OnGUI, Destroy, input advance.</summary>
		public static void Frame(float seconds = 1f / 30f) { Engine.Frame(seconds); }
		/// <summary>Runs n frames.</summary>
		public static void Frames(int n, float seconds = 1f / 30f) { for (int i = 0; i < n; i++) Engine.Frame(seconds); }
		/// <summary>Runs frames until cond() is true (checked before each frame and after the last); false if maxFrames ran out.</summary>
		public static bool RunUntil(Func<bool> cond, int maxFrames, float seconds = 1f / 30f)
		{
			for (int i = 0; i < maxFrames; i++) { if (cond()) return true; Engine.Frame(seconds); }
			return cond();
		}

		/// <summary>Live scene GameObjects in creation order (registered resource prefabs excluded).</summary>
		public static List<GameObject> AllGameObjects
		{
			get { return Engine.gameObjects.FindAll(g => !g.m_destroyed && !g.transform.root.m_gameObject.m_isAsset); }
		}
		/// <summary>Live scene GameObjects without a parent.</summary>
		public static List<GameObject> RootGameObjects
		{
			get { return Engine.gameObjects.FindAll(g => !g.m_destroyed && g.transform.m_parent == null && !g.m_isAsset); }
		}

		/// <summary>Finger 0 goes down at a screen point: phase Began on the next frame (also mouse button 0).</summary>
		public static void TouchDown(Vector2 screenPoint) { Input.s_touchEvents.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Began, screenPoint)); }
		/// <summary>Finger 0 moves: phase Moved on the next free frame (each queued touch event takes one frame).</summary>
		public static void TouchMove(Vector2 screenPoint) { Input.s_touchEvents.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Moved, screenPoint)); }
		/// <summary>Finger 0 lifts: phase Ended on the next free frame, gone after it.</summary>
		public static void TouchUp(Vector2 screenPoint) { Input.s_touchEvents.Enqueue(new KeyValuePair<TouchPhase, Vector2>(TouchPhase.Ended, screenPoint)); }
		/// <summary>Input.GetKeyDown(key) is true during the next frame only (KeyCode.Escape is Android's back key).</summary>
		public static void PressKey(KeyCode key) { Input.s_pendingKeys.Add(key); }

		static string s_guiClick, s_guiText, s_activeClick, s_activeText;
		static int s_guiField, s_activeField;
		internal static readonly List<string> guiLabelsDrawn = new List<string>();
		/// <summary>During the next OnGUI pass the button/toggle drawn with exactly this label is clicked once.</summary>
		public static void ClickGUI(string label) { s_guiClick = label; }
		/// <summary>During the next OnGUI pass the TextField/TextArea drawn in that place (0 = first) returns this text.</summary>
		public static void TypeGUI(string text, int field = 0) { s_guiText = text; s_guiField = field; }
		/// <summary>The labels drawn in the last OnGUI pass, in drawing order.</summary>
		public static IReadOnlyList<string> GuiLabels { get { return guiLabelsDrawn; } }

		internal static bool ConsumeGuiClick(string label)
		{
			if (s_activeClick == null || s_activeClick != label) return false;
			s_activeClick = null;
			return true;
		}
		internal static string ConsumeGuiText(string current)
		{
			if (s_activeText == null || s_activeField-- > 0) return current;
			var t = s_activeText;
			s_activeText = null;
			return t;
		}
		internal static void RecordGuiLabel(string label) { guiLabelsDrawn.Add(label); }
		internal static void BeginGuiPass()
		{
			guiLabelsDrawn.Clear();
			s_activeClick = s_guiClick; s_activeText = s_guiText; s_activeField = s_guiField;
			s_guiClick = s_guiText = null;
		}
		internal static void EndGuiPass() { s_activeClick = s_activeText = null; }

		/// <summary>Calls message(other) (e.g. OnTriggerEnter/Stay/Exit) on every script of target.</summary>
		public static void DeliverTrigger(GameObject target, Collider other, string message = "OnTriggerEnter") { Messages.Send(target, message, other); }
		/// <summary>Calls message(collision) (e.g. OnCollisionEnter/Stay/Exit) on every script of target.</summary>
		public static void DeliverCollision(GameObject target, Collision collision, string message = "OnCollisionEnter") { Messages.Send(target, message, collision); }

		/// <summary>Calls OnApplicationPause(paused) on every script of every active GameObject.</summary>
		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		/// <summary>Calls OnApplicationQuit() on every script of every active GameObject.</summary>
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); }
		static void Broadcast(string message, object value)
		{
			foreach (var mb in Engine.behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awakeCalled && mb.m_gameObject.activeInHierarchy)
				{
					var m = Messages.Pick(Messages.Find(mb.GetType(), message), value);
					if (m != null) Messages.Call(m, mb, value);
				}
		}

		/// <summary>Makes Resources.Load(path) return asset. A GameObject (or a component's GameObject) becomes a prefab:
		/// taken out of the scene (no messages, not found by Find*), while Instantiate gives live copies.
		/// Build a prefab inactive and call SetActive(true) after registering to have its Awake run only in copies.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			var go = asset as GameObject ?? (asset is Component c ? c.gameObject : null);
			if (go != null)
			{
				var root = go.transform.root.m_gameObject;
				bool was = root.activeInHierarchy;
				root.m_isAsset = true;
				Engine.HierarchyActivityChanged(root, was);
			}
			Resources.s_assets[path] = asset;
		}

		// Records a script exception caught by the engine, logs it, and rethrows it when throwExceptions is set.
		internal static void HandleException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
			if (throwExceptions) ExceptionDispatchInfo.Capture(e).Throw();
		}
	}
}
