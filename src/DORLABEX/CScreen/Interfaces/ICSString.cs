namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// A text value.
    /// </summary>
    public interface ICSString
    {
        string Value { get; }
    }
}
