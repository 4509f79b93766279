/*
 * Snapshot form of the quote cell service. It passes a quote record request, the node link and the
 * ELJ client to SnapshotService and adds nothing.
 */
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class SnapshotQuoteCellSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotQuoteCellSvc(QuoteRecordRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
