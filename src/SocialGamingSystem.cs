using System;
using UnityEngine;

/// <summary>
/// Base for a social gaming back end (sign-in, achievements, leaderboards, player photos);
/// subclasses override the virtuals and call the protected helpers so the asynchronous operation
/// is tracked and callbacks fire.
/// </summary>
public abstract class SocialGamingSystem : MonoBehaviour
{
	/// <summary>
	/// Raised with the outcome of every sign-in, whoever started it.
	/// </summary>
	public Action<bool> onAuthenticated;

	/// <summary>
	/// One photo load at a time: the service's answer does not say whose photo it is.
	/// </summary>
	public bool isAsyncOperationInProgress { get; private set; }

	public SocialGamingManager.Settings settings { get; set; }

	private Action<bool, string, Texture2D> _getPlayerPhotoAction;

	protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual void Init()
	{
	}

	/// <summary>
	/// Whether the service exists on this device at all.
	/// </summary>
	public virtual bool IsAvailable()
	{
		return false;
	}

	public virtual bool IsAuthenticated()
	{
		return false;
	}

	/// <summary>
	/// Returns true when the report was sent; percent runs from 0 to 100.
	/// </summary>
	public virtual bool ReportAchievement( string id, float percent )
	{
		return false;
	}

	/// <summary>
	/// From now on the service shows its own banner when an achievement is unlocked.
	/// </summary>
	public virtual void EnableAchievementBanner()
	{
	}

	public virtual void ShowAchievements()
	{
	}

	public virtual void ShowLeaderboard( string id, SocialGaming.LeaderboardTimeScope timeScope )
	{
	}

	/// <summary>
	/// The callback gets success, a message (the file the photo came from, or why it failed) and the
	/// photo.
	/// </summary>
	public virtual void GetPlayerPhoto( string playerId, Action<bool, string, Texture2D> onCompletionAction )
	{
		onCompletionAction( false, "Not available", null );
	}

	protected void INIT()
	{
		if( settings.debugLogging )
		{
			D.Log( "SocialGaming Init " + settings );
		}
	}

	protected void ON_AUTHENTICATED( bool isAuthenticated )
	{
		if( settings.debugLogging )
		{
			D.Log( "SocialGaming authenticated=" + isAuthenticated );
		}
		if( onAuthenticated != null )
		{
			onAuthenticated( isAuthenticated );
		}
	}

	protected void GET_PLAYER_PHOTO_BEGIN( string playerId, Action<bool, string, Texture2D> action )
	{
		if( settings.debugLogging )
		{
			D.Log( "SocialGaming GetPlayerPhoto " + playerId );
		}
		isAsyncOperationInProgress = true;
		_getPlayerPhotoAction = action;
	}

	protected void GET_PLAYER_PHOTO_END( bool success, string s, Texture2D photo )
	{
		if( settings.debugLogging )
		{
			D.Log( "SocialGaming GetPlayerPhoto " + success + " \"" + s + "\"" );
		}
		// Cleared before the callback, so the callback may start the next load.
		isAsyncOperationInProgress = false;
		Action<bool, string, Texture2D> action = _getPlayerPhotoAction;
		_getPlayerPhotoAction = null;
		if( action != null )
		{
			action( success, s, photo );
		}
	}
}
