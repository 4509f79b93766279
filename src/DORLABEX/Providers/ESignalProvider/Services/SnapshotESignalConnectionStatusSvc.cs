/*
 * Ties a connection status request to the shared snapshot handling; the class adds nothing beyond
 * its constructor.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.ESignal;
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using CU.ShMem;
using DORLABEX.Providers.Common.Services;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Providers.ESignalProvider.Services
{
    /// <summary>
    /// One-shot reply to a connection status request.
    /// </summary>
    internal class SnapshotESignalConnectionStatusSvc : SnapshotService
    {
        /// <summary>
        /// The typed parameter keeps other request kinds out, and all three arguments are forwarded
        /// to SnapshotService as given.
        /// </summary>
        internal SnapshotESignalConnectionStatusSvc(ConnectionStatusRequest request, NodeSvcLink service, IClient<IESignalConnector> provider)
            : base(request, service, provider) { }
    }
}
