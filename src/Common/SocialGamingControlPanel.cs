using System;
using Common.Support;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Debug panel for the social gaming system: sign-in state, sign in, achievements and leaderboard
	/// screens, and a button per achievement id (handed over by Achievements in test builds) that
	/// reports it complete.
	/// </summary>
	public class SocialGamingControlPanel : MonoBehaviour, IControlPanelDrawer
	{
		public string[] achievementIds;

		private string info;

		void IControlPanelDrawer.Draw(Rect r)
		{
			const float wf = 0.33f;
			const float hf = 0.05f;

			GUILayoutOption[] layoutOptions = CP.LO(wf, hf);

			string s;

			// Draws nothing while no system exists or the disabled (Dummy) one is in use.
			SocialGamingSystem system = SocialGamingManager.system;
			if (!(system && system.IsAvailable()))
			{
				return;
			}

			// first row
			GUILayout.BeginHorizontal();

			system.settings.debugLogging = GUILayout.Toggle(system.settings.debugLogging, "Debug Logging", layoutOptions);

			s = string.Format("Authenticated={0}", system.IsAuthenticated());
			GUILayout.Label(s, layoutOptions);

			s = string.Format("Busy={0}", system.isAsyncOperationInProgress);
			GUILayout.Label(s, layoutOptions);

			GUILayout.EndHorizontal();

			// second row
			GUILayout.BeginHorizontal();

			s = string.Format("Info: {0}", info);
			GUILayout.Label(s, layoutOptions);

			GUILayout.EndHorizontal();

			// third row
			GUILayout.BeginHorizontal();

			GUI.enabled = !system.IsAuthenticated();
			if (GUILayout.Button("Sign in", layoutOptions))
			{
				// As the Google Play popup does; the result arrives through onAuthenticated.
				Action<bool> onAuthenticated = null;
				onAuthenticated = (success) =>
				{
					system.onAuthenticated -= onAuthenticated;
					info = success ? "Signed in" : "Failed to sign in";
				};
				system.onAuthenticated += onAuthenticated;
				PlayGameServices.authenticate();
				info = "Signing in";
			}

			GUI.enabled = system.IsAuthenticated();
			if (GUILayout.Button("Show achievements", layoutOptions))
			{
				system.ShowAchievements();
				info = "Showing achievements";
			}
			if (GUILayout.Button("Show leaderboard\n\"" + Leaderboards.id + "\"", layoutOptions))
			{
				system.ShowLeaderboard(Leaderboards.id, SocialGaming.LeaderboardTimeScope.AllTime);
				info = "Showing leaderboard";
			}

			GUILayout.EndHorizontal();

			// achievement rows, three to a row
			if (achievementIds != null)
			{
				for (int i = 0; i < achievementIds.Length; i += 3)
				{
					GUILayout.BeginHorizontal();
					for (int j = i; j < i + 3 && j < achievementIds.Length; j++)
					{
						string id = achievementIds[j];
						if (GUILayout.Button("Report 100%\n\"" + id + "\"", layoutOptions))
						{
							bool sent = system.ReportAchievement(id, 100);
							info = string.Format("\"{0}\" {1}", id, sent ? "Reported" : "Failed to report");
						}
					}
					GUILayout.EndHorizontal();
				}
			}

			// Restores GUI.enabled so later panels are not left disabled.
			GUI.enabled = true;
		}
	}
}
