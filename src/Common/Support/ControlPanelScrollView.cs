/*
 * Keeps a growing, timestamped text log for one tagged source. Each entry is echoed to the Unity
 * console at a matching severity, and Draw shows the whole log in a scrollable IMGUI box.
 */
using System;
using UnityEngine;
using System.Text;

namespace Common.Support
{
	public class ControlPanelScrollView
	{
		#region initialise

		string tag;

		StringBuilder builder;

		/// <summary>
		/// Private, so every instance is built with a tag and a builder.
		/// </summary>
		ControlPanelScrollView()
		{
		
		}

		public ControlPanelScrollView(string tag)
		{
			builder = new StringBuilder ();

			this.tag = tag;
		}

		#endregion
    
		#region log / draw

		public void Log(string s, LogType logType = LogType.Log)
		{
			string t = DateTime.Now.ToString("HH:mm:ss.fff");

			builder.AppendFormat ("[{0}] {1}\n", t, s);

			// Cached so that Draw, which runs every GUI pass, does not rebuild the string; the
			// buffer is never cleared.
			builderString = builder.ToString ();

			// The console line includes the tag but the panel text does not; Exception and Assert
			// types fall through to Debug.Log.
			s = string.Format ("[{0}] {1}: {2}", t, tag, s);

			if (logType == LogType.Error) {
				Debug.LogError (s);
			} else if (logType == LogType.Warning) {
				Debug.LogWarning (s);
			} else {
				Debug.Log (s);
			}
		}

		Vector2 scroll = Vector2.zero;

		string builderString = string.Empty;

		public void Draw()
		{
			scroll = GUILayout.BeginScrollView (scroll, "box", CP.LO (1f, 0f));

			GUILayout.Label (builderString, CP.LO (1f, 0f));

			GUILayout.EndScrollView ();
		}

		#endregion
	}
}
