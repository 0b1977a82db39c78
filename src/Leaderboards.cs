/// <summary>
/// Ids of the social gaming leaderboards.
/// </summary>
public static class Leaderboards
{
	/// <summary>
	/// The high score leaderboard (the one GooglePlayHelper shows).
	/// </summary>
	public const string id = "rts.gc.leaderboards.highscore";
}
