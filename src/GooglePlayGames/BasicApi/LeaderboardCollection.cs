/*
 * Selects the Public (1) or Social (2) leaderboard collection.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
