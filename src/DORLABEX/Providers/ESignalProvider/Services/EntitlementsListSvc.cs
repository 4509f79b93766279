/*
 * Entitlements list service for the non-snapshot path; it adds nothing to Service and only hands
 * the request, node link and eSignal client to its base.
 */
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Providers.Common.Services;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Providers.ESignalProvider.Services
{
    internal class EntitlementsListSvc : Service
    {
        internal EntitlementsListSvc(EntitlementsListRequest request, NodeSvcLink service, IClient<IESignalConnector> provider)
            : base(request, service, provider) { }
    }
}
