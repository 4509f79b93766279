/*
 * Futures chain service for the ELJ connector, built on SnapshotService. It passes the futures
 * chain request, node link and client to the base and adds no behaviour.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;

using DORLABEX.Providers.Common.Services;

using DORLABEX.Clients.MELVORIX.Requests;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class FuturesChainSvc : SnapshotService
    {
        #region Constructors

        internal FuturesChainSvc(FuturesChainRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion // Constructors
    }
}
