using UnityEngine;

/// <summary>
/// Blocks UGUI input while the support control panel is open.
/// </summary>
public class UI46 : MonoBehaviour
{
	private UnityEngine.UI.GraphicRaycaster graphicRaycaster;

	private void Start()
	{
		graphicRaycaster = GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>();
		
		// The handlers are never removed and assume a GraphicRaycaster exists among the children.
		Common.Support.ControlPanel.onShow += () =>
		{
			graphicRaycaster.enabled = false;
		};
		
		Common.Support.ControlPanel.onHide += () =>
		{
			graphicRaycaster.enabled = true;
		};
	}
}
