/*
 * Placement values with fixed integers, passed as popup gravity through IClientImpl.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 0x30,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
