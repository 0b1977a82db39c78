// Stand-in for UnityEngine (Unity 4.6 API): Debug logging through Application's log callback.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		[ThreadStatic] static bool s_inCallback;

		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored here; Unity links the Console entry to it.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
		/// <summary>
		/// Break and the Draw calls do nothing here; Unity pauses the Editor or draws lines in the
		/// Scene view.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		// Errors carry the managed stack trace; plain logs and warnings an empty one.
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Emit(type, text, type == LogType.Error ? new System.Diagnostics.StackTrace(2, false).ToString() : "");
		}

		static void Emit(LogType type, string condition, string stackTrace)
		{
			if (StandIn.echoLog) Console.Error.WriteLine("[" + type + "] " + condition);
			var cb = Application.s_logCallback;
			if (cb == null || s_inCallback) return;
			s_inCallback = true;
			try { cb(condition, stackTrace, type); }
			catch (Exception) { }
			finally { s_inCallback = false; }
		}
	}
}
