namespace Common.Support
{
	/// <summary>
	/// Events sent to IControlPanelEventHandler components. A handler found when the panel is
	/// created gets Register and Initialise then, and Start on the panel's first frame; one found
	/// later gets all three before its first Show.
	/// </summary>
	public enum ControlPanelEvent
	{
		Register,
		Initialise,
		Start,
		Show,
		Hide,
		ChangePage,
		CachedMoreAds,
	}
}
