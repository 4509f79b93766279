using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    /// <summary>
    /// One-shot full quote record request, handled entirely by the snapshot base.
    /// </summary>
    internal class SnapshotQuoteRecordSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotQuoteRecordSvc(QuoteRecordRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
