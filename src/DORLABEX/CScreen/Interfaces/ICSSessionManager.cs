namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// The manager of the CScreen client sessions.
    /// </summary>
    public interface ICSSessionManager
    {
    }
}
