// Stand-in for the Prime31 Play Game Services plugin (PlayGameServices): sign-in as a local player the host or a test names, achievements, leaderboards and profile images, answered through GPGManager on the next frame; no network.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PlayGameServices
{
	/// <summary>The local player a sign-in signs in as (set by the host or a test).</summary>
	public static string playerId = "local-player";
	public static string playerName = "Local Player";

	/// <summary>For tests only: null lets sign-ins succeed; otherwise they fail with this error text.</summary>
	public static string authenticationError;

	// Record of calls, for tests: set by authenticate().
	public static bool authenticated;

	// Record of calls, for tests.
	public static bool achievementsShown;
	public static string lastLeaderboardShown;
	public static GPGLeaderboardTimeScope lastLeaderboardTimeScope;
	public static readonly List<string> unlockedAchievements = new List<string>();

	private static bool _signedIn;
	private static int _lastImage;

	/// <summary>
	/// The player is signed in when the answer (the player's name) arrives on the next frame.
	/// </summary>
	public static void authenticate()
	{
		authenticated = true;
		string error = authenticationError;
		string name = playerName;
		PluginAnswers.Later( () =>
		{
			if( error != null )
			{
				if( GPGManager.authenticationFailedEvent != null )
					GPGManager.authenticationFailedEvent( error );
				return;
			}
			_signedIn = true;
			if( GPGManager.authenticationSucceededEvent != null )
				GPGManager.authenticationSucceededEvent( name );
		} );
	}

	public static bool isSignedIn()
	{
		return _signedIn;
	}

	/// <summary>
	/// The signed-in player, or null when nobody is signed in.
	/// </summary>
	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		if( !_signedIn )
			return null;
		GPGPlayerInfo info = new GPGPlayerInfo();
		info.playerId = playerId;
		info.name = playerName;
		info.avatarUri = "content://com.google.android.gms.games/images/" + playerId;
		info.avatarUriHiRes = info.avatarUri + "/hires";
		return info;
	}

	public static void showAchievements()
	{
		achievementsShown = true;
	}

	public static void showLeaderboard( string leaderboardId, GPGLeaderboardTimeScope timeScope )
	{
		lastLeaderboardShown = leaderboardId;
		lastLeaderboardTimeScope = timeScope;
		Debug.Log( "PlayGameServices.showLeaderboard " + leaderboardId + " " + timeScope );
	}

	/// <summary>
	/// Unlocks for the signed-in player; the answer says whether it was newly unlocked.
	/// </summary>
	public static void unlockAchievement( string achievementId, bool showsCompletionNotification )
	{
		Debug.Log( "PlayGameServices.unlockAchievement " + achievementId + ( _signedIn ? "" : " (not signed in)" ) );
		PluginAnswers.Later( () =>
		{
			if( !_signedIn )
			{
				if( GPGManager.unlockAchievementFailedEvent != null )
					GPGManager.unlockAchievementFailedEvent( achievementId, "not signed in" );
				return;
			}
			bool newlyUnlocked = !unlockedAchievements.Contains( achievementId );
			if( newlyUnlocked )
				unlockedAchievements.Add( achievementId );
			if( GPGManager.unlockAchievementSucceededEvent != null )
				GPGManager.unlockAchievementSucceededEvent( achievementId, newlyUnlocked );
		} );
	}

	/// <summary>
	/// The image is written to a file (a blank 96x96 PNG) whose path is the answer.
	/// </summary>
	public static void loadProfileImageForUri( string uri )
	{
		_lastImage++;
		Debug.Log( "PlayGameServices.loadProfileImageForUri " + uri );
		string path = Path.Combine( Application.temporaryCachePath, "profile-image-" + _lastImage + ".png" );
		PluginAnswers.Later( () =>
		{
			File.WriteAllBytes( path, new byte[]
			{
				0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A,
				0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
				0, 0, 0, 96, 0, 0, 0, 96, 8, 6, 0, 0, 0
			} );
			if( GPGManager.profileImageLoadedAtPathEvent != null )
				GPGManager.profileImageLoadedAtPathEvent( path );
		} );
	}
}
