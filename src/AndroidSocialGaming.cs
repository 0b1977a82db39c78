using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Android back end built on the Prime31 PlayGameServices/GPGManager plugin. Sign-in is started by
/// PlayGameServices.authenticate (GooglePlayHelper's popup); this back end follows its outcome.
/// </summary>
public class AndroidSocialGaming : SocialGamingSystem
{
	private bool _showAchievementBanner;

	public override void Init()
	{
		INIT();
		GPGManager.authenticationSucceededEvent += OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += OnAuthenticationFailed;
	}

	protected override void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= OnAuthenticationFailed;
		base.OnDestroy();
	}

	public override bool IsAvailable()
	{
		return true;
	}

	public override bool IsAuthenticated()
	{
		return PlayGameServices.isSignedIn();
	}

	/// <summary>
	/// Google Play achievements are unlocked, not set to a percentage: only 100 is sent, and
	/// partial progress is refused so it is offered again later.
	/// </summary>
	public override bool ReportAchievement( string id, float percent )
	{
		if( !IsAuthenticated() || percent < 100 )
		{
			return false;
		}
		PlayGameServices.unlockAchievement( id, _showAchievementBanner );
		return true;
	}

	public override void EnableAchievementBanner()
	{
		_showAchievementBanner = true;
	}

	public override void ShowAchievements()
	{
		PlayGameServices.showAchievements();
	}

	public override void ShowLeaderboard( string id, SocialGaming.LeaderboardTimeScope timeScope )
	{
		GPGLeaderboardTimeScope gpgTimeScope = GPGLeaderboardTimeScope.AllTime;
		if( timeScope == SocialGaming.LeaderboardTimeScope.Today )
		{
			gpgTimeScope = GPGLeaderboardTimeScope.Today;
		}
		else if( timeScope == SocialGaming.LeaderboardTimeScope.Week )
		{
			gpgTimeScope = GPGLeaderboardTimeScope.ThisWeek;
		}
		PlayGameServices.showLeaderboard( id, gpgTimeScope );
	}

	/// <summary>
	/// Only the signed-in player's photo can be loaded; any other player, or a load while one is
	/// in progress, fails at once.
	/// </summary>
	public override void GetPlayerPhoto( string playerId, Action<bool, string, Texture2D> onCompletionAction )
	{
		GPGPlayerInfo me = PlayGameServices.getLocalPlayerInfo();
		if( me == null || me.playerId != playerId || isAsyncOperationInProgress )
		{
			onCompletionAction( false, "No photo for " + playerId, null );
			return;
		}

		GET_PLAYER_PHOTO_BEGIN( playerId, onCompletionAction );

		Action<string> onProfileImageLoaded = null;
		onProfileImageLoaded = ( path ) =>
		{
			GPGManager.profileImageLoadedAtPathEvent -= onProfileImageLoaded;
			Texture2D photo = null;
			if( File.Exists( path ) )
			{
				photo = new Texture2D( 2, 2 );
				photo.LoadImage( File.ReadAllBytes( path ) );
			}
			GET_PLAYER_PHOTO_END( photo != null, path, photo );
		};
		GPGManager.profileImageLoadedAtPathEvent += onProfileImageLoaded;

		PlayGameServices.loadProfileImageForUri( me.avatarUriHiRes );
	}

	private void OnAuthenticationSucceeded( string playerName )
	{
		GooglePlayHelper.fromPopupSignIn = false;
		GooglePlayHelper.signInError = false;
		GooglePlayHelper.signInErrorStr = string.Empty;
		ON_AUTHENTICATED( true );
	}

	/// <summary>
	/// A failed sign-in from the Google Play popup leaves its error for the popup's next showing.
	/// </summary>
	private void OnAuthenticationFailed( string error )
	{
		if( GooglePlayHelper.fromPopupSignIn )
		{
			GooglePlayHelper.fromPopupSignIn = false;
			GooglePlayHelper.signInError = true;
			GooglePlayHelper.signInErrorStr = error;
		}
		ON_AUTHENTICATED( false );
	}
}
