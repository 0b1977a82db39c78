// Stand-in for the Prime31 Vungle Android plugin (VungleAndroid): a video is available once initialised, and each play pauses the application, starts, is watched and ends, reported through VungleAndroidManager on the next frame, then resumes it; no network.
public static class VungleAndroid
{
	/// <summary>Length of the video a play shows, and the seconds of it the viewer watches (set by the host or a test).</summary>
	public static double videoLength = 30;
	public static double videoWatched = 30;

	// Record of calls, for tests.
	public static string appId;
	public static VungleAdOrientation adOrientation;
	public static bool soundEnabled;
	public static bool paused;
	public static bool lastPlayIncentivized;
	public static string lastPlayUser;

	public static void init( string appId )
	{
		VungleAndroid.appId = appId;
	}

	public static bool isVideoAvailable()
	{
		return appId != null;
	}

	public static void playAd( bool incentivized, string user )
	{
		lastPlayIncentivized = incentivized;
		lastPlayUser = user;
		UnityEngine.Debug.Log( "VungleAndroid.playAd " + ( incentivized ? "incentivized " : "" ) + user );
		double watched = videoWatched;
		double length = videoLength;
		PluginAnswers.Later( () =>
		{
			// The video plays full screen: the device pauses the game while it plays and resumes it after.
			UnityEngine.StandIn.ApplicationPause( true );
			if( VungleAndroidManager.onAdStartEvent != null )
				VungleAndroidManager.onAdStartEvent();
			if( VungleAndroidManager.onVideoViewEvent != null )
				VungleAndroidManager.onVideoViewEvent( watched, length );
			if( VungleAndroidManager.onAdEndEvent != null )
				VungleAndroidManager.onAdEndEvent();
			UnityEngine.StandIn.ApplicationPause( false );
		} );
	}

	public static void setAdOrientation( VungleAdOrientation orientation )
	{
		adOrientation = orientation;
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
