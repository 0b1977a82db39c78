using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logged-in Facebook user: fetched from the graph ("me") whenever a session opens, and valid
/// from then on.
/// </summary>
public class FacebookMe : MonoBehaviour
{
	public static Action onBecameValid;

	private static FacebookMe _instance;

	public static FacebookMe instance
	{
		get
		{
			return _instance;
		}
	}

	public bool valid { get; private set; }

	public string meId { get; private set; }

	public string meName { get; private set; }

	private void Awake()
	{
		_instance = this;
	}

	private IEnumerator Start()
	{
		// The system is created in FBManager.Start.
		while( FBManager.system == null )
		{
			yield return null;
		}

		FBManager.system.onLoggedIn += OnLoggedIn;

		// A session kept from an earlier launch.
		if( FBManager.system.IsSessionValid() )
		{
			FetchMe();
		}
	}

	private void OnDestroy()
	{
		if( FBManager.system != null )
		{
			FBManager.system.onLoggedIn -= OnLoggedIn;
		}
	}

	private void OnLoggedIn( bool isLoggedIn )
	{
		if( isLoggedIn )
		{
			FetchMe();
		}
	}

	private void FetchMe()
	{
		Action<bool, string, object> onCompletion = ( success, s, o ) =>
		{
			IDictionary<string, object> dic = o as IDictionary<string, object>;
			if( success && dic != null )
			{
				FB.User me = new FB.User( dic );
				meId = me.id;
				meName = me.name;
				valid = true;

				if( onBecameValid != null )
				{
					onBecameValid();
				}
			}
		};
		FBManager.system.GraphRequest( "me", FB.RequestType.Get, null, onCompletion );
	}
}
