using UnityEngine;

namespace Common.Support
{
	/// <summary>
	/// A component that draws one page of the control panel. The panel finds every active
	/// component implementing this and lists it as a page named after its type.
	/// </summary>
	public interface IControlPanelDrawer
	{
		/// <summary>
		/// Called from the panel's OnGUI while this page is shown; r is the page's screen area and
		/// the page draws itself with GUILayout inside it.
		/// </summary>
		void Draw(Rect r);
	}
}
