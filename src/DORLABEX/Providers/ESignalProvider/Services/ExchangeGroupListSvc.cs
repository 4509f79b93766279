/*
 * Binds an exchange group list request to the shared snapshot handling and adds no behaviour
 * beyond construction.
 */
using DORLABEX.Clients.ESignal;
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Providers.Common.Services;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Providers.ESignalProvider.Services
{
    /// <summary>
    /// Exchange group lists are always answered as a snapshot.
    /// </summary>
    internal class ExchangeGroupListSvc : SnapshotService
    {
        /// <summary>
        /// Only an ExchangeGroupListRequest is accepted here; it, the node link and the client are
        /// passed to the base unchanged.
        /// </summary>
        internal ExchangeGroupListSvc(ExchangeGroupListRequest request, NodeSvcLink service, IClient<IESignalConnector> provider)
            : base(request, service, provider) { }
    }
}
