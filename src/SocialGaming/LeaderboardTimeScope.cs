/*
 * Lists three leaderboard time scopes, valued zero through two in declaration order.
 */
namespace SocialGaming
{
    public enum LeaderboardTimeScope
    {
        Today,
        Week,
        AllTime
    }
}
