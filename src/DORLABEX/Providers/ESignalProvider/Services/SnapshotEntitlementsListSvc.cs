/*
 * Ties an entitlements list request to the shared snapshot handling, with no behaviour of its own.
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
    /// One-shot reply to an entitlements list request.
    /// </summary>
    internal class SnapshotEntitlementsListSvc : SnapshotService
    {
        /// <summary>
        /// Requiring an EntitlementsListRequest is the only difference from the sibling services,
        /// and the arguments reach the base unchanged.
        /// </summary>
        internal SnapshotEntitlementsListSvc(EntitlementsListRequest request, NodeSvcLink service, IClient<IESignalConnector> provider)
            : base(request, service, provider) { }
    }
}
