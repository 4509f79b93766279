namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// The CScreen data source as the connection managers see it.
    /// </summary>
    public interface ICScreenDataSource
    {
    }
}
