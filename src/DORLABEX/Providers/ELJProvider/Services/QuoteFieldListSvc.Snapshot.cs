/*
 * Snapshot form of the quote field list service. It passes the complete field list request, node
 * link and ELJ client to SnapshotService and adds nothing.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class SnapshotQuoteFieldListSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotQuoteFieldListSvc(CompleteFieldListRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
