// Stand-in for the Prime31 Flurry Analytics Android plugin's event hub (FlurryAndroidManager): FlurryAndroid raises these on the frame after the call.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may also raise one itself. Each carries the ad space.
/// </summary>
public static class FlurryAndroidManager
{
	public static Action<string> spaceDidReceiveAdEvent;
	public static Action<string> spaceDidFailToReceiveAdEvent;
	public static Action<string> onVideoCompletedEvent;
	public static Action<string> onAdClosedEvent;
	public static Action<string> onRenderFailedEvent;
}
