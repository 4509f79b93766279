/*
 * Quote cell service for the ELJ connector. It takes a quote record request, the same request type
 * the quote record services use, and all of its behaviour comes from the Service base.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;

using DORLABEX.Providers.Common.Services;

using DORLABEX.Base;
using CU.ShMem;
using com.dallezo.jmaf.charts;
using DORLABEX.Clients.MELVORIX.Requests;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class QuoteCellSvc : Service
    {
        #region Constructors

        internal QuoteCellSvc(QuoteRecordRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion // Constructors
    }
}
