// Stand-in for the Prime31 Facebook plugin's event hub (FacebookManager): FacebookAndroid raises these on the frame after the call.
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may also raise one itself.
/// </summary>
public static class FacebookManager
{
	public static Action sessionOpenedEvent;
	public static Action<P31Error> loginFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<P31Error> reauthorizationFailedEvent;
	public static Action<string> dialogCompletedWithUrlEvent;
	public static Action<P31Error> dialogFailedEvent;
	// Raised by the plugin's share dialog, which the game never opens; the stand-in never raises these.
	public static Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static Action<P31Error> shareDialogFailedEvent;
}
