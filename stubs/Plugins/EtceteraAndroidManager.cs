// Stand-in for the Prime31 Etcetera Android plugin's event hub (EtceteraAndroidManager): EtceteraAndroid raises these on the frame after the call.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds handlers, and a test
/// may also raise one itself.
/// </summary>
public static class EtceteraAndroidManager
{
	public static Action<string> alertButtonClickedEvent;
	public static Action<string> promptFinishedWithTextEvent;
	public static Action promptCancelledEvent;
	public static Action askForReviewWillOpenMarketEvent;
}
