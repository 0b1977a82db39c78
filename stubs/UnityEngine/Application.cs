// Stand-in for UnityEngine (Unity 4.6 API): Application (paths, platform facts, recorded quit/URL/level requests, log callback).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_logCallback;

		internal static readonly string s_root = Path.Combine(Path.GetTempPath(), "unity-standin");
		internal static string s_persistentDataPath = Path.Combine(s_root, "persistent");

		static string Dir(string path) { Directory.CreateDirectory(path); return path; }
		public static string persistentDataPath { get { return Dir(s_persistentDataPath); } }
		public static string temporaryCachePath { get { return Dir(Path.Combine(s_root, "cache")); } }
		public static string dataPath { get { return Path.Combine(s_root, "data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		/// <summary>
		/// These are fixed answers (Android, a mobile device, not the editor, English, a
		/// local-network connection) whatever the host runs on, whereas Unity reports the real
		/// ones.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string unityVersion { get { return "4.6"; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static bool runInBackground { get; set; }
		public static bool isLoadingLevel { get { return false; } }
		public static int levelCount { get { return Math.Max(1, StandIn.levels.Count); } }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";

		public static void Quit() { StandIn.quitRequested = true; }
		public static void OpenURL(string url) { StandIn.openedUrls.Add(url); }
		/// <summary>
		/// Writes no file here, whereas Unity saves a PNG of the screen under that name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

		// Level loads are recorded ("LoadLevel 2", "LoadLevelAdditiveAsync Game" ...) and build the layout the host registered
		// for that level (StandIn.RegisterLevel) at once; a load that isn't additive first destroys the objects that
		// DontDestroyOnLoad didn't keep. A level with no layout is only recorded.
		static void Record(string call, object level)
		{
			StandIn.loadedLevelRequests.Add(call + " " + level);
			int index = level is int i ? i : StandIn.levels.FindIndex(l => l.Key == (string)level);
			if (level is int) loadedLevel = index; else loadedLevelName = (string)level;
			if (index < 0 || index >= StandIn.levels.Count)
				return;
			if (!call.Contains("Additive"))
				foreach (var root in StandIn.RootGameObjects)
					if (!root.m_keptOnLoad)
						Object.DestroyImmediate(root);
			loadedLevel = index;
			loadedLevelName = StandIn.levels[index].Key;
			StandIn.levels[index].Value();
		}
		public static void LoadLevel(int index) { Record("LoadLevel", index); }
		public static void LoadLevel(string name) { Record("LoadLevel", name); }
		public static void LoadLevelAdditive(int index) { Record("LoadLevelAdditive", index); }
		public static void LoadLevelAdditive(string levelName) { Record("LoadLevelAdditive", levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { Record("LoadLevelAsync", index); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(string levelName) { Record("LoadLevelAsync", levelName); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { Record("LoadLevelAdditiveAsync", index); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { Record("LoadLevelAdditiveAsync", levelName); return new AsyncOperation(); }

		internal static void Reset()
		{
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.Normal;
			runInBackground = false;
			loadedLevel = 0;
			loadedLevelName = "";
		}
	}
}
