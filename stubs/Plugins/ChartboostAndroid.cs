// Stand-in for the Prime31 Chartboost Android plugin (ChartboostAndroid): every cache request is cached (unless a test sets noAds) and every show is shown and finished, answered through ChartboostAndroidManager on the next frame; no network.
using System.Collections.Generic;

public static class ChartboostAndroid
{
	/// <summary>
	/// How the next shows finish, as the plugin reports it: "close" (default), "click" or "dismiss".
	/// </summary>
	public static string finishReason = "close";

	/// <summary>For tests only: true makes the next interstitial cache requests fail.</summary>
	public static bool noAds;

	// Record of calls, for tests.
	public static string appId;
	public static string appSignature;
	public static string lastShownLocation;

	private static readonly List<string> _cachedInterstitials = new List<string>();

	public static void init( string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession )
	{
		ChartboostAndroid.appId = appId;
		ChartboostAndroid.appSignature = appSignature;
	}

	public static void cacheInterstitial( string location )
	{
		UnityEngine.Debug.Log( "ChartboostAndroid.cacheInterstitial " + location );
		bool available = !noAds;
		PluginAnswers.Later( () =>
		{
			if( !available )
			{
				if( ChartboostAndroidManager.didFailToCacheInterstitialEvent != null )
					ChartboostAndroidManager.didFailToCacheInterstitialEvent( location );
				return;
			}
			if( !_cachedInterstitials.Contains( location ) )
				_cachedInterstitials.Add( location );
			if( ChartboostAndroidManager.didCacheInterstitialEvent != null )
				ChartboostAndroidManager.didCacheInterstitialEvent( location );
		} );
	}

	public static bool hasCachedInterstitial( string location )
	{
		return _cachedInterstitials.Contains( location );
	}

	/// <summary>
	/// Showing uses up the cached interstitial of that location.
	/// </summary>
	public static void showInterstitial( string location )
	{
		lastShownLocation = location;
		bool cached = _cachedInterstitials.Remove( location );
		UnityEngine.Debug.Log( "ChartboostAndroid.showInterstitial " + location + ( cached ? "" : " (not cached)" ) );
		string reason = finishReason;
		PluginAnswers.Later( () =>
		{
			if( ChartboostAndroidManager.didFinishInterstitialEvent != null )
				ChartboostAndroidManager.didFinishInterstitialEvent( location, reason );
		} );
	}

	public static void cacheMoreApps( string location )
	{
		UnityEngine.Debug.Log( "ChartboostAndroid.cacheMoreApps " + location );
		PluginAnswers.Later( () =>
		{
			if( ChartboostAndroidManager.didCacheMoreAppsEvent != null )
				ChartboostAndroidManager.didCacheMoreAppsEvent( location );
		} );
	}

	public static void showMoreApps( string location )
	{
		lastShownLocation = location;
		UnityEngine.Debug.Log( "ChartboostAndroid.showMoreApps " + location );
		string reason = finishReason;
		PluginAnswers.Later( () =>
		{
			if( ChartboostAndroidManager.didFinishMoreAppsEvent != null )
				ChartboostAndroidManager.didFinishMoreAppsEvent( location, reason );
		} );
	}
}
