/*
 * Event visibility values, numbered from 1: Hidden is 1 and Revealed is 2.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}
