/*
 * Status values that the connection manager's Step state machine moves through.
 */
namespace DORLABEX.ConnectionManager.MELVORIX.Entities
{
    public enum Status
    {
        /// <summary>
        /// Error and Idle are set explicitly; the remaining values count up from 1.
        /// </summary>
        Error = -1,
        Idle = 0,
        Initializing,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        Sleeping,
        SleptIn
    }
}
