/*
 * Draws a debug panel for the ad system in four rows of immediate-mode GUI. The rows hold a
 * logging toggle with cache state and app id, the last status text for interstitials and
 * more-apps, and buttons to cache and show each. Button callbacks write status strings into fields
 * that the next Draw shows. GUI.enabled gates each button on the current cache state. Nothing is
 * drawn while the system is missing or is a DummyCB.
 */
using UnityEngine;
using System;

using Common.Support;

namespace Common
{
	public class CBControlPanel : MonoBehaviour, IControlPanelDrawer
	{
		public string interstitialLocation = "ControlPanel";

		private bool moreAppsCached;

		private string interstitialInfo;
		private string moreAppsInfo;
		
		void IControlPanelDrawer.Draw(Rect r)
		{
			// Fractions of width and height used for each control's layout options.
			const float wf = 0.33f;
			const float hf = 0.05f;

			GUILayoutOption[] layoutOptions = CP.LO (wf, hf);

			string s;

			// This also guards the CBManager.config reads below, since config is null whenever
			// CBManager chose DummyCB.
			bool notEditor = CBManager.system && CBManager.system.gameObject.GetComponent<DummyCB>() == null;

			if( ! notEditor) {
				return;
			}
				
			// first row
			GUILayout.BeginHorizontal ();

			CBManager.config.debugLogging = GUILayout.Toggle (
				CBManager.config.debugLogging,
				"Debug Logging",
				layoutOptions);
			
			// With CommonCB back ends, each call counts down its start-up wait, so these per-frame
			// calls use that wait up.
			s = string.Format ("Interstitial cached={0}", CBManager.system.IsInterstitialCached (interstitialLocation));
			GUILayout.Label (s, layoutOptions);

			s = string.Format ("App id=\"{0}\"", CBManager.config.appId);
			GUILayout.Label (s, layoutOptions);

			GUILayout.EndHorizontal ();

			// second row
			GUILayout.BeginHorizontal ();

			s = string.Format ("Interstitial: {0}", interstitialInfo);
			GUILayout.Label (s, layoutOptions);
		
			s = string.Format ("More apps: {0}", moreAppsInfo);
			GUILayout.Label (s, layoutOptions);
			
			GUILayout.EndHorizontal ();
			
			// third row
			GUI.enabled = true;
			GUILayout.BeginHorizontal ();

			interstitialLocation = GUILayout.TextField (interstitialLocation, CP.LO (wf, hf));

			// Caching is offered only for a non-empty location not yet cached; the show button
			// below takes the opposite cache test.
			GUI.enabled = !String.IsNullOrEmpty (interstitialLocation) && !CBManager.system.IsInterstitialCached (interstitialLocation);
			if (GUILayout.Button ("Cache interstitial\n\"" + interstitialLocation + "\"", layoutOptions)) {
				Action<bool, string> onCached = (bool success, string loc) => {
					interstitialInfo = string.Format ("\"{0}\" {1}", loc, success ? "Cached" : "Failed to cache");
				};

				CBManager.system.CacheInterstitial (interstitialLocation, onCached);
				// Set after the call, so a callback that ran inside CacheInterstitial would have
				// its text overwritten by "Caching".
				interstitialInfo = "Caching";
			}

			GUI.enabled = !String.IsNullOrEmpty (interstitialLocation) && CBManager.system.IsInterstitialCached (interstitialLocation);
			if (GUILayout.Button ("Show interstitial\n\"" + interstitialLocation + "\"", layoutOptions)) {
				Action<CB.FinishType> onDismissed = (CB.FinishType type) => {
					interstitialInfo = string.Format ("Finished ({0})", type);
				};

				bool shown = CBManager.system.ShowInterstitial (interstitialLocation, onDismissed);

				// When ShowInterstitial returns false, as AndroidCB does without a cached ad,
				// onDismissed is never called.
				interstitialInfo = shown ? "Showing" : "Failed";
			}
			
			GUILayout.EndHorizontal ();
			
			// forth row
			GUILayout.BeginHorizontal ();

			// moreAppsCached is set by a cache callback and cleared by showing, which uses the cache up.
			GUI.enabled = !moreAppsCached;
			if (GUILayout.Button ("Cache More Apps", layoutOptions)) {
				Action<bool> onCached = (bool success) => {
					moreAppsCached = success;
					moreAppsInfo = success ? "Cached" : "Failed to cache";
				};
				
				CBManager.system.CacheMoreApps (onCached);
				moreAppsInfo = "Caching";
			}
			
			GUI.enabled = moreAppsCached;
			if (GUILayout.Button ("Show More Apps", layoutOptions)) {
				Action<CB.FinishType> onDismissed = (CB.FinishType type) => {
					moreAppsInfo = string.Format ("Finished ({0})", type);
				};
				
				CBManager.system.ShowMoreApps (onDismissed);
				moreAppsCached = false;
				moreAppsInfo = "Showing";
			}
			
			GUILayout.EndHorizontal ();

			// Restored so controls drawn after this panel are not left disabled.
			GUI.enabled = true;
		}
		
		void Start()
		{

		}
	}
}
