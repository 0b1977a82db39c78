// Stand-in for the Prime31 Vungle Android plugin's event hub (VungleAndroidManager): VungleAndroid raises these on the frame after playAd.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds handlers, and a test
/// may also raise one itself.
/// </summary>
public static class VungleAndroidManager
{
	public static Action onAdStartEvent;
	public static Action<double, double> onVideoViewEvent;
	public static Action onAdEndEvent;
}
