namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// A strategy of the CScreen service.
    /// </summary>
    public interface ICSStrategy
    {
        string DisplayName { get; }
        string ID { get; }
    }
}
