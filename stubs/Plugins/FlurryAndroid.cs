// Stand-in for the Prime31 Flurry Analytics Android plugin (FlurryAndroid): the session, user info and events are recorded; every ad space fetched has an ad, shown, played and closed, answered through FlurryAndroidManager on the next frame; no network.
using System.Collections.Generic;

public static class FlurryAndroid
{
	/// <summary>For tests only: null lets ad fetches succeed; otherwise they fail.</summary>
	public static string fetchError;

	// Record of calls, for tests.
	public static string apiKey;
	public static string userId;
	public static int age;
	public static string gender;
	public static readonly List<string> loggedEvents = new List<string>();
	public static Dictionary<string, string> lastEventParameters;
	public static string lastShownSpace;

	private static readonly List<string> _fetchedSpaces = new List<string>();

	public static void onStartSession( string apiKey, bool initializeAds, bool enableTestAds )
	{
		FlurryAndroid.apiKey = apiKey;
	}

	public static void setUserID( string userId )
	{
		FlurryAndroid.userId = userId;
		UnityEngine.Debug.Log( "FlurryAndroid.setUserID " + userId );
	}

	public static void setAge( int age )
	{
		FlurryAndroid.age = age;
		UnityEngine.Debug.Log( "FlurryAndroid.setAge " + age );
	}

	public static void setGender( string gender )
	{
		FlurryAndroid.gender = gender;
		UnityEngine.Debug.Log( "FlurryAndroid.setGender " + gender );
	}

	/// <summary>
	/// The parameters are copied, as the plugin sends them over to the native side.
	/// </summary>
	public static void logEvent( string eventName, Dictionary<string, string> parameters, bool isTimed )
	{
		loggedEvents.Add( eventName );
		UnityEngine.Debug.Log( "FlurryAndroid.logEvent " + eventName + ( parameters == null ? "" : " " + string.Join( ", ", parameters ) ) + ( isTimed ? " (timed)" : "" ) );
		lastEventParameters = parameters == null ? null : new Dictionary<string, string>( parameters );
	}

	public static void fetchAdsForSpace( string adSpace, FlurryAdPlacement adSize )
	{
		string error = fetchError;
		UnityEngine.Debug.Log( "FlurryAndroid.fetchAdsForSpace " + adSpace + " " + adSize );
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( FlurryAndroidManager.spaceDidFailToReceiveAdEvent != null )
					FlurryAndroidManager.spaceDidFailToReceiveAdEvent( adSpace );
				return;
			}
			if( !_fetchedSpaces.Contains( adSpace ) )
				_fetchedSpaces.Add( adSpace );
			if( FlurryAndroidManager.spaceDidReceiveAdEvent != null )
				FlurryAndroidManager.spaceDidReceiveAdEvent( adSpace );
		} );
	}

	public static bool isAdAvailable( string adSpace, FlurryAdPlacement adSize, long timeout )
	{
		return _fetchedSpaces.Contains( adSpace );
	}

	/// <summary>
	/// Showing uses up the space's ad: on the next frame its video completes and it closes. A space
	/// with no ad fails to render.
	/// </summary>
	public static void displayAd( string adSpace, FlurryAdPlacement adSize, long timeout )
	{
		bool available = _fetchedSpaces.Remove( adSpace );
		UnityEngine.Debug.Log( "FlurryAndroid.displayAd " + adSpace + " " + adSize + ( available ? "" : " (no ad)" ) );
		if( available )
			lastShownSpace = adSpace;
		PluginAnswers.Later( () =>
		{
			if( !available )
			{
				if( FlurryAndroidManager.onRenderFailedEvent != null )
					FlurryAndroidManager.onRenderFailedEvent( adSpace );
				return;
			}
			if( FlurryAndroidManager.onVideoCompletedEvent != null )
				FlurryAndroidManager.onVideoCompletedEvent( adSpace );
			if( FlurryAndroidManager.onAdClosedEvent != null )
				FlurryAndroidManager.onAdClosedEvent( adSpace );
		} );
	}
}
