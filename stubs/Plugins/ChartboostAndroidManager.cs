// Stand-in for the Prime31 Chartboost Android plugin's event hub (ChartboostAndroidManager): ChartboostAndroid raises these on the frame after the call.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may also raise one itself (e.g. a failed cache).
/// </summary>
public static class ChartboostAndroidManager
{
	public static Action<string> didCacheInterstitialEvent;
	public static Action<string> didFailToCacheInterstitialEvent;
	public static Action<string> didCacheMoreAppsEvent;
	public static Action<string> didFailToCacheMoreAppsEvent;
	public static Action<string, string> didFinishInterstitialEvent;
	public static Action<string, string> didFinishMoreAppsEvent;
}
