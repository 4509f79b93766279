/*
 * Table service over several quote record requests. Its rows are typed as TVarRecord viewed
 * through TVarRecordView, and all behaviour comes from the CompositeService base.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;

using System.Collections.Generic;
using DORLABEX.Providers.Common.Services;
using CU.ShMem;


namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class QuoteTableSvc : CompositeService<TVarRecord, TVarRecordView>
    {
        #region Constructors

        public QuoteTableSvc(IEnumerable<QuoteRecordRequest> request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion // Constructors
    }
}
