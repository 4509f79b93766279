/*
 * Binds the shared connection-status request to IELJConnector and forwards only the snapshot flag.
 * The base is namespace-qualified because this class reuses its simple name.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Interfaces;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class ConnectionStatusRequest : Common.Requests.ConnectionStatusRequest<IELJConnector> {
        public ConnectionStatusRequest(bool isSnapshot) : base(isSnapshot) {
        }
    }
}
