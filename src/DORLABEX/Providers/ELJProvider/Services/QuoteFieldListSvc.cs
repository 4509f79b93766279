/*
 * Quote field list service for the ELJ connector. It takes a complete field list request, and all
 * of its behaviour comes from the Service base, with no override of its own.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Providers.Common.Services;

using CU.ShMem;
using com.dallezo.jmaf.charts;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class QuoteFieldListSvc : Service
    {
        #region Constructors

        internal QuoteFieldListSvc(CompleteFieldListRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion // Constructors
    }
}
