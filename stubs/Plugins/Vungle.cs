// Stand-in for the Vungle Unity SDK (Vungle): an advert is available once initialised, and each play starts and finishes, reported through its events on the next frame; no network.
using System;
using System.Collections.Generic;

public static class Vungle
{
	/// <summary>Length of the video a play shows, and the seconds of it the viewer watches (set by the host or a test).</summary>
	public static double videoLength = 30;
	public static double videoWatched = 30;

	/// <summary>Plain static delegate fields (the SDK has static events).</summary>
	public static Action onAdStartedEvent;
	public static Action<AdFinishedEventArgs> onAdFinishedEvent;

	// Record of calls, for tests.
	public static string androidAppId;
	public static string iosAppId;
	public static string winAppId;
	public static bool soundEnabled;
	public static bool paused;
	public static Dictionary<string, object> lastPlayOptions;

	private static bool _initialised;

	public static void init( string androidAppId, string iosAppId, string winAppId )
	{
		Vungle.androidAppId = androidAppId;
		Vungle.iosAppId = iosAppId;
		Vungle.winAppId = winAppId;
		_initialised = true;
	}

	public static bool isAdvertAvailable()
	{
		return _initialised;
	}

	public static void playAdWithOptions( Dictionary<string, object> options )
	{
		lastPlayOptions = options;
		UnityEngine.Debug.Log( "Vungle.playAdWithOptions" + ( options == null ? "" : " " + string.Join( ", ", options ) ) );
		AdFinishedEventArgs args = new AdFinishedEventArgs { TimeWatched = videoWatched, TotalDuration = videoLength };
		PluginAnswers.Later( () =>
		{
			if( onAdStartedEvent != null )
				onAdStartedEvent();
			if( onAdFinishedEvent != null )
				onAdFinishedEvent( args );
		} );
	}

	public static void setSoundEnabled( bool isEnabled )
	{
		soundEnabled = isEnabled;
	}

	public static void onPause()
	{
		paused = true;
	}

	public static void onResume()
	{
		paused = false;
	}
}
