// Stand-in for the Prime31 Twitter Android plugin (TwitterAndroid): a login as a local user the host or a test names and status updates, answered through TwitterManager on the next frame; no network.
using System.Collections.Generic;

public static class TwitterAndroid
{
	/// <summary>The screen name a login signs in as (set by the host or a test).</summary>
	public static string userName = "local_user";

	/// <summary>For tests only: null lets logins succeed; otherwise they fail with this error text.</summary>
	public static string loginError;

	/// <summary>For tests only: null lets status updates succeed; otherwise they fail with this error text.</summary>
	public static string postError;

	// Record of calls, for tests.
	public static string consumerKey;
	public static string consumerSecret;
	public static string lastStatusUpdate;

	private static bool _loggedIn;
	private static int _lastId;

	public static void init( string consumerKey, string consumerSecret )
	{
		TwitterAndroid.consumerKey = consumerKey;
		TwitterAndroid.consumerSecret = consumerSecret;
	}

	public static bool isLoggedIn()
	{
		return _loggedIn;
	}

	/// <summary>
	/// The user is logged in when the answer (the screen name) arrives on the next frame.
	/// </summary>
	public static void showLoginDialog()
	{
		string error = loginError;
		string user = userName;
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( TwitterManager.loginFailedEvent != null )
					TwitterManager.loginFailedEvent( error );
				return;
			}
			_loggedIn = true;
			if( TwitterManager.loginSucceededEvent != null )
				TwitterManager.loginSucceededEvent( user );
		} );
	}

	public static void logout()
	{
		_loggedIn = false;
	}

	/// <summary>
	/// A successful update answers with the status it created: {id_str, text, user {screen_name}}.
	/// </summary>
	public static void postStatusUpdate( string status )
	{
		lastStatusUpdate = status;
		UnityEngine.Debug.Log( "TwitterAndroid.postStatusUpdate " + status );
		string error = _loggedIn ? postError : "not logged in";
		_lastId++;
		Dictionary<string, object> tweet = new Dictionary<string, object>
		{
			{ "id_str", _lastId.ToString() },
			{ "text", status },
			{ "user", new Dictionary<string, object> { { "screen_name", userName } } }
		};
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( TwitterManager.requestDidFailEvent != null )
					TwitterManager.requestDidFailEvent( error );
			}
			else if( TwitterManager.requestDidFinishEvent != null )
			{
				TwitterManager.requestDidFinishEvent( tweet );
			}
		} );
	}
}
