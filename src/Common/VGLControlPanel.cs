/*
 * Draws an on-device debug panel for the current VGL system inside a host control panel that calls
 * Draw on each GUI pass. The panel shows the initialisation state, lets the debug logging setting
 * be toggled, reports ad availability and the app id, and offers one button per ad type. Show
 * subscribes a temporary listener to the static played notification, so the status line records
 * the percentage reported for that ad, and then removes it.
 */
using Common;
using Common.Support;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Helps to visually, interactively test VGL on-device.
    /// </summary>
    public class VGLControlPanel : MonoBehaviour, IControlPanelDrawer
    {
        #region Private instance data

        /// <summary>
        /// The latest status, if any.
        /// </summary>
        private string info;
        
        #endregion

        #region "IControlPanelDrawer"

        void IControlPanelDrawer.Draw(Rect r)
        {
            float w = 0.33f;
            float h = 0.05f;
            GUILayoutOption[] opts = CP.LO(w, h);
            string s;
            // Nothing is drawn when no system exists or when its GameObject carries a DummyCB
            // component.
            bool show = VGLManager.system && VGLManager.system.gameObject.GetComponent<DummyCB>() == null;
            if (!show)
            {
                return;
            }
            GUILayout.BeginHorizontal();
            s = string.Format("Initialised={0}", VGLManager.system.isInitialised);
            GUILayout.Label(s, opts);
            GUILayout.EndHorizontal();
            // The settings and ad controls appear only after Init has run on the system.
            if (!VGLManager.system.isInitialised)
            {
                return;
            }
            GUILayout.BeginHorizontal();
            VGLManager.system.settings.debugLogging = GUILayout.Toggle(VGLManager.system.settings.debugLogging, "Debug Logging", opts);
            s = string.Format("Ad available={0}", VGLManager.system.IsAdAvailable());
            GUILayout.Label(s, opts);
            s = string.Format("App id=\"{0}\"", VGLManager.system.settings.appId);
            GUILayout.Label(s, opts);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            s = string.Format("Status: {0}", info);
            GUILayout.Label(s, opts);
            GUILayout.EndHorizontal();
            // The ad buttons are greyed out while no ad is available. GUI.enabled is reset to true
            // at the end so later panel drawing is not left disabled.
            GUI.enabled = VGLManager.system.IsAdAvailable();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Show normal", opts))
            {
                Show(VGL.AdType.Normal);
            }
            if (GUILayout.Button("Show incentivised", opts))
            {
                Show(VGL.AdType.Incentivised);
            }
            if (GUILayout.Button("Show incentivised with close", opts))
            {
                Show(VGL.AdType.IncentivisedWithCloseButton);
            }
            GUILayout.EndHorizontal();
            GUI.enabled = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Show the chosen ad type, wait for it to report a result, then update the status line.
        /// </summary>
        /// <param name="adType">The type of ad to show.</param>
        private void Show(VGL.AdType adType)
        {
            // onDone is declared first so the played lambda can refer to it. onDone unsubscribes
            // that lambda, so each listener handles one played report only.
            System.Action onDone = null;
            System.Action<int> onAdPlayed = (percentage) =>
            {
                info = string.Format("{0}%", percentage);
                onDone();
            };
            onDone = () =>
            {
                VGLSystem.onAdPlayed -= onAdPlayed;
            };
            VGLSystem.onAdPlayed += onAdPlayed;
            bool succeeded = VGLManager.system.ShowAd(adType);
            // A refused ShowAd never produces a played report, so the listener is removed at once.
            if (!succeeded) onDone();
            // After a successful call the status reads Showing until the played report replaces
            // it, for example with 25%.
            info = succeeded ? "Showing" : "Failed";
        }

        #endregion
    }
}
