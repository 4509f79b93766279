namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// Something the data source pushes rows to.
    /// </summary>
    public interface IListener
    {
    }
}
