/*
 * Debug panel page for TWManager.system: it can toggle debug logging, show the app key and login
 * state, log in or out, and post a status text. Draw returns early unless TWManager.system exists
 * and its GameObject has no DummyCB component. LogIn and Post get callbacks that overwrite the
 * shared info field, which is shown on the next Draw. GUI.enabled greys out controls based on
 * login state and is reset to true at the end.
 */
#define ENABLED
using UnityEngine;
using System;
using Common.Support;

namespace Common
{
    public class TWControlPanel : MonoBehaviour,
		IControlPanelDrawer, IControlPanelEventHandler
    {
        /// <summary>
        /// Every event falls through to the default case, so the panel ignores all control panel
        /// events.
        /// </summary>
        void IControlPanelEventHandler.OnEvent(ControlPanelEvent e)
		{
			switch (e)
			{
			default:
				break;
			}
		}

		/// <summary>
		/// Public text bound to the text field below. What it holds is posted, or a timestamp
		/// message when it is empty.
		/// </summary>
		public string status;
		/// <summary>
		/// Holds the last progress or result message. Both the button handlers and the asynchronous
		/// completion callbacks write it.
		/// </summary>
		string info;

		void IControlPanelDrawer.Draw(Rect r)
		{
            float width = 0.49f;
            float height = 0.05f;
            GUILayoutOption[] options = CP.LO(width, height);

			// This exit happens before any GUI.enabled change, so an early return leaves the
			// enabled state as the caller set it.
			if (!(TWManager.system && null == TWManager.system.gameObject.GetComponent<DummyCB>()))
				return;

			// apis
            width = 0.49f;
            options = CP.LO(width, height);
			GUILayout.BeginHorizontal();
            TWManager.system.settings.debugLogging =
				GUILayout.Toggle(TWManager.system.settings.debugLogging, "Debug Logging", options);
			string s = string.Format("App key=\"{0}\"",
				TWManager.system.settings.consumerKey);
            GUILayout.Label(s, options);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			s = string.Format("Logged in={0}",
				TWManager.system.IsLoggedIn());
            GUILayout.Label(s, options);
			s = string.Format("Info: {0}", info);
            GUILayout.Label(s, options);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			// Log in is clickable only while logged out, and Log out only while logged in.
			GUI.enabled = !TWManager.system.IsLoggedIn();
            if (GUILayout.Button("Log in", options))
			{
				Action<bool, string> action = (success, s2) =>
				{
					info = string.Format("{0} \"{1}\"", success ? "Logged in" : "Failed to login", s2);
				};
				bool begun = TWManager.system.LogIn(action);
				// This assignment runs after LogIn returns. If the back end calls the callback
				// before returning, this line overwrites the callback's "Logged in" or "Failed to
				// login" text.
				info = begun ? "Logging in" : "Failed";
			}
			GUI.enabled = TWManager.system.IsLoggedIn();
            if (GUILayout.Button("Log out", options))
			{
				bool begun = TWManager.system.LogOut();
				info = begun ? "Logged out" : "Failed";
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUI.enabled = TWManager.system.IsLoggedIn();
            status = GUILayout.TextField(status, options);
            s = string.Format("Post\n\"{0}\"", status);
            if (GUILayout.Button(s, options))
			{
				Action<bool, string> action = (success, s2) =>
				{
					info = string.Format("{0} \"{1}\"", success ? "Posted" : "Failed to post", s2);
				};
                // An empty or null status is never sent as is. It is replaced by "Tweeting at "
                // plus the current local time.
                if (string.IsNullOrEmpty(status))
                    s = "Tweeting at " + DateTime.Now.ToString();
                else
                    s = status; 
                bool begun = TWManager.system.Post(s, action);
				info = begun ? "Posting" : "Failed";
			}
			GUILayout.EndHorizontal();

			// Restores GUI.enabled so that controls drawn after this panel are not left disabled.
			GUI.enabled = true;
		}
	}
}
