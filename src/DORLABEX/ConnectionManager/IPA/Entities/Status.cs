/*
 * Error is -1, so Idle is 0 and the following states count up by one from there.
 */
namespace DORLABEX.ConnectionManager.IPA.Entities
{
    public enum Status
    {
        Error = -1,
        Idle,
        Initializing,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        Sleeping,
        SleptIn
    }
}
