/*
 * Connection states that the manager's Step method switches on.
 */
namespace DORLABEX.ConnectionManager.CScreen.Entities
{
    public enum Status
    {
        Error = -1,
        Idle = 0,
        Initializing,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        Sleeping,
        SleptIn,
    }
}
