// Stand-in for the Prime31 Facebook Android plugin (FacebookAndroid): a session of a local user the host or a test names, answered through FacebookManager on the next frame; no network.
using System.Collections.Generic;
using Prime31;

public static class FacebookAndroid
{
	/// <summary>The local user a login signs in as (set by the host or a test).</summary>
	public static string userId = "local-user";
	public static string userName = "Local User";

	/// <summary>For tests only: null lets logins and reauthorizations succeed; otherwise they fail with this error text.</summary>
	public static string loginError;

	/// <summary>For tests only: null lets dialogs, Graph requests and posts succeed; otherwise they answer with this error text.</summary>
	public static string postError;

	// Record of calls, for tests.
	public static bool initialised;
	public static string lastDialog;
	public static Dictionary<string, string> lastDialogParameters;

	private static bool _sessionOpen;
	private static readonly List<string> _permissions = new List<string>();
	private static int _lastId;

	public static void init( bool printDebug )
	{
		initialised = true;
	}

	public static bool isSessionValid()
	{
		return _sessionOpen;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>( _permissions );
	}

	public static string getAccessToken()
	{
		return _sessionOpen ? "access-token-" + userId : string.Empty;
	}

	/// <summary>
	/// The session opens (with the basic permission) when the answer arrives on the next frame.
	/// </summary>
	public static void login()
	{
		string error = loginError;
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( FacebookManager.loginFailedEvent != null )
					FacebookManager.loginFailedEvent( new P31Error( error ) );
				return;
			}
			_sessionOpen = true;
			if( !_permissions.Contains( "public_profile" ) )
				_permissions.Add( "public_profile" );
			if( FacebookManager.sessionOpenedEvent != null )
				FacebookManager.sessionOpenedEvent();
		} );
	}

	/// <summary>
	/// Grants the permissions asked for, if a session is open.
	/// </summary>
	public static void reauthorizeWithPublishPermissions( string[] permissions, FacebookSessionDefaultAudience defaultAudience )
	{
		string error = loginError;
		UnityEngine.Debug.Log( "FacebookAndroid.reauthorizeWithPublishPermissions " + string.Join( ", ", permissions ) + " " + defaultAudience );
		PluginAnswers.Later( () =>
		{
			if( error == null && !_sessionOpen )
				error = "no open session";
			if( error != null )
			{
				if( FacebookManager.reauthorizationFailedEvent != null )
					FacebookManager.reauthorizationFailedEvent( new P31Error( error ) );
				return;
			}
			foreach( string permission in permissions )
			{
				if( !_permissions.Contains( permission ) )
					_permissions.Add( permission );
			}
			if( FacebookManager.reauthorizationSucceededEvent != null )
				FacebookManager.reauthorizationSucceededEvent();
		} );
	}

	public static void logout()
	{
		revoke( null );
	}

	/// <summary>
	/// A completed dialog answers with the URL of the post it made, "fbconnect://success?post_id=USERID_N",
	/// with or without an open session (the dialog signs the user in by itself).
	/// </summary>
	public static void showDialog( string dialogType, Dictionary<string, string> options )
	{
		lastDialog = dialogType;
		lastDialogParameters = options;
		UnityEngine.Debug.Log( "FacebookAndroid.showDialog " + dialogType + ( options == null ? "" : " " + string.Join( ", ", options ) ) );
		string error = postError;
		string postId = userId + "_" + newId();
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( FacebookManager.dialogFailedEvent != null )
					FacebookManager.dialogFailedEvent( new P31Error( error ) );
				return;
			}
			if( FacebookManager.dialogCompletedWithUrlEvent != null )
				FacebookManager.dialogCompletedWithUrlEvent( "fbconnect://success?post_id=" + postId );
		} );
	}

	// Shared with Prime31.Facebook (the Graph side of the same stand-in).

	internal static string newId()
	{
		_lastId++;
		return _lastId.ToString();
	}

	internal static List<string> permissions
	{
		get { return _permissions; }
	}

	/// <summary>
	/// Withdraws one permission, or with null all of them, which closes the session.
	/// </summary>
	internal static void revoke( string permission )
	{
		if( permission == null )
		{
			_permissions.Clear();
			_sessionOpen = false;
		}
		else
		{
			_permissions.Remove( permission );
		}
	}
}
