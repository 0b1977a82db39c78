/*
 * Turns off this object's UGUI GraphicRaycaster while the ControlPanel is shown and back on when
 * it hides, so the canvas ignores input beneath it.
 */
using UnityEngine;

public class UI46 : MonoBehaviour
{
	private UnityEngine.UI.GraphicRaycaster graphicRaycaster;
	/// <summary>
	/// The delegates are kept so OnDestroy can remove the same instances.
	/// </summary>
	private System.Action onShow, onHide;

	private void Start()
	{
		graphicRaycaster = GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>();
		
		// The handlers, removed in OnDestroy, assume a GraphicRaycaster exists among the children.
		Common.Support.ControlPanel.onShow += onShow = () =>
		{
			graphicRaycaster.enabled = false;
		};
		
		Common.Support.ControlPanel.onHide += onHide = () =>
		{
			graphicRaycaster.enabled = true;
		};
	}

	private void OnDestroy()
	{
		Common.Support.ControlPanel.onShow -= onShow;
		Common.Support.ControlPanel.onHide -= onHide;
	}
}
