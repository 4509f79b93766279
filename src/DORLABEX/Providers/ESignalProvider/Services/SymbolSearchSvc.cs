/*
 * Symbol search service: a SnapshotService that adds no behaviour and only passes the search
 * request, node link and eSignal client to the base constructor.
 */
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Providers.Common.Services;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Providers.ESignalProvider.Services
{
    internal class SymbolSearchSvc : SnapshotService
    {
        internal SymbolSearchSvc(SymbolSearchRequest request, NodeSvcLink service, IClient<IESignalConnector> provider)
            : base(request, service, provider) { }
    }
}
