// Stand-in for the Prime31 Play Game Services plugin's leaderboard time span (GPGLeaderboardTimeScope).
public enum GPGLeaderboardTimeScope
{
	Unknown = -1,
	Today = 1,
	ThisWeek = 2,
	AllTime = 3
}
