/*
 * Asks for a connector's connection state. IsSnapshot decides whether the ConnectionStatusResponse
 * that GetResponse builds keeps tracking the connector after construction.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Requests
{
    public class ConnectionStatusRequest<TConnector> : Request<TConnector>
        where TConnector : IConnector
    {
        public bool IsSnapshot { get; }
        public ConnectionStatusRequest(bool isSnapshot) => IsSnapshot = isSnapshot;
        protected override IResponse GetResponse(TConnector dp) => new ConnectionStatusResponse<TConnector>(this, dp);
    }
}
