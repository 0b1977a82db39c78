/*
 * After a configurable delay, creates the shared ControlPanel once and relays its static show,
 * hide, page-change and initialise events to inspector-assigned UnityEvents; if a panel already
 * exists, it only logs a warning.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Common.Support
{
	public class ControlPanelCreator : MonoBehaviour
	{
		public float delay = 1f;
		public UnityEvent OnInitialised;
		public UnityEvent OnShow;
		public UnityEvent OnHide;
		public UnityEvent OnChangePage;

		void Awake()
		{

		}

		IEnumerator Start()
		{
			yield return new WaitForSeconds (delay);

			if (!ControlPanel.instance) {
				// Handlers are attached before Create, so any event that Create raises itself is
				// also relayed.
				ControlPanel.onInitialised += () => OnInitialised.Invoke();
				ControlPanel.onShow += () => OnShow.Invoke ();
				ControlPanel.onHide += () => OnHide.Invoke ();
				ControlPanel.onChangePage += () => OnChangePage.Invoke ();
				ControlPanel.Create ();
			} else {
				Debug.LogWarning ("[ControlPanelCreator] A ControlPanel instance already exists", ControlPanel.instance);
			}
		}
	}
}
