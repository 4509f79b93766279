/*
 * Lists the connector lifecycle states, where Error is -1 and Idle, at zero, is the default.
 */
namespace DORLABEX.ConnectionManager.ESignal.Entities
{
    public enum Status
    {
        Error = -1,
        Idle = 0,
        Initializing,
        Connecting,
        Connected,
        Disconnected,
        Sleeping,
        SleptIn
    }
}
