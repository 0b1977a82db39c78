using System;
using UnityEngine;

/// <summary>
/// Logs the player into Facebook through FBManager.system and tells the caller how it went.
/// </summary>
public class FacebookLogin : MonoBehaviour
{
	private const string PublishPermission = "publish_actions";

	private static FacebookLogin _instance;

	public static FacebookLogin instance
	{
		get
		{
			return _instance;
		}
	}

	public static bool hasInstance
	{
		get
		{
			return _instance != null;
		}
	}

	/// <summary>
	/// False while the Facebook system is not created yet.
	/// </summary>
	public bool hasPublishPermissions
	{
		get
		{
			return FBManager.system != null && Array.IndexOf( FBManager.system.GetSessionPermissions(), PublishPermission ) >= 0;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Logs in with the read permissions. An open session counts as a login at once; a login that
	/// cannot begin (no system yet, or the Dummy one) reports Failed at once.
	/// </summary>
	public void Login( Action<FacebookLoginResult> onResult )
	{
		FBSystem system = FBManager.system;
		if( system != null && system.IsSessionValid() )
		{
			onResult( FacebookLoginResult.DidLoginForReadOnly );
			return;
		}

		Action<bool, string> onLoggedIn = ( success, s ) =>
		{
			onResult( success ? FacebookLoginResult.DidLoginForReadOnly : FacebookLoginResult.Failed );
		};

		if( system == null || !system.LogIn( onLoggedIn ) )
		{
			onResult( FacebookLoginResult.Failed );
		}
	}
}
