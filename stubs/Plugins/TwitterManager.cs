// Stand-in for the Prime31 Twitter plugin's event hub (TwitterManager): TwitterAndroid raises these on the frame after the call.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may also raise one itself.
/// </summary>
public static class TwitterManager
{
	public static Action<string> loginSucceededEvent;
	public static Action<string> loginFailedEvent;
	public static Action<object> requestDidFinishEvent;
	public static Action<string> requestDidFailEvent;
}
