namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// A client session on the CScreen data.
    /// </summary>
    public interface ICSSession
    {
    }
}
