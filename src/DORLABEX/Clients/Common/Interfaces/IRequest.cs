/*
 * Declares a request as something that builds its own response from a connector.
 */
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Interfaces
{
    public interface IRequest<out TConnector> where TConnector : IConnector
    {
        IResponse GetResponse(IConnector connector);
    }
}
