namespace DORLABEX.Clients.Common.Interfaces
{
    /// <summary>
    /// Marks a response that needs no live connection: it answers from the connector's state
    /// without waking the connection up.
    /// </summary>
    public interface IConnectionlessResponse : IResponse
    {
    }
}
