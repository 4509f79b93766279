/*
 * Asks for a one-time reading of a connector's connection state. GetResponse builds a
 * ConnectionlessResponse, which reads the value at construction and does not follow later changes.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Requests
{
    public class ConnectionlessRequest<TConnector> : Request<TConnector>
        where TConnector : IConnector
    {
        public bool IsSnapshot { get; }
        public ConnectionlessRequest(bool isSnapshot) => IsSnapshot = isSnapshot;
        protected override IResponse GetResponse(TConnector dp) => new ConnectionlessResponse<TConnector>(this, dp);
    }
}
