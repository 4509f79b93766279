/*
 * Auto-suggest service for quote fields. It is a snapshot service driven by a complete field list
 * request, with node link and client passed to SnapshotService, and it adds no behaviour.
 */
using DORLABEX.Providers.Common.Services;

using CU.ShMem;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class QuoteFieldAutoSuggestSvc : SnapshotService
    {
        #region Constructors

        internal QuoteFieldAutoSuggestSvc(CompleteFieldListRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }
        
        #endregion // Constructors
    }
}
