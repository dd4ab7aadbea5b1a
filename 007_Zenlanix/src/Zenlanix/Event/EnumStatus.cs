/*
 * Names connection states and ball states in one enum.
 */
namespace Zenlanix.Event
{
    public enum EnumStatus
    {
        /// <summary>
        /// Being first (value 0), Unknown is the default.
        /// </summary>
        Unknown,
        Connect,
        Disconnect,
        BallSearch,
        BallLocked,
        BallLost,
        BallLaunched
    }
}
