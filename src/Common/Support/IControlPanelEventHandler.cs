namespace Common.Support
{
	/// <summary>
	/// A component told of the control panel's life: Register, Initialise and Start once, then Show,
	/// Hide and ChangePage as they happen.
	/// </summary>
	public interface IControlPanelEventHandler
	{
		void OnEvent(ControlPanelEvent e);
	}
}
