/*
 * Snapshot table service built from a sequence of quote record requests. GetValue receives the
 * list of responses and stacks their values into one variable-record set, with one row per
 * response.
 */
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Common.DLValues;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class SnapshotQuoteTableSvc : SnapshotCompositeService
    {
        #region Constructors
        
        public SnapshotQuoteTableSvc(IEnumerable<QuoteRecordRequest> request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }
        #endregion

        /// <summary>
        /// Each response value is cast to TVarRecord, and a value of any other type throws
        /// InvalidCastException. Rows keep the order of the response list.
        /// </summary>
        protected override IFlatObject GetValue(IList<IResponse> response)
        {
            return SMValueFactory.Instance.ConstructVarRecordSet(response.Select(p => (TVarRecord)p.Value));
        }
    }
}
