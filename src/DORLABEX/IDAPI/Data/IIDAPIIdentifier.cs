namespace DORLABEX.IDAPI.Data
{
    /// <summary>
    /// One entry of a request body's input list.
    /// </summary>
    public interface IIDAPIIdentifier
    {
    }
}
