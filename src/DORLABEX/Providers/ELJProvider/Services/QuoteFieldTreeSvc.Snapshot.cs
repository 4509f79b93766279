/*
 * Snapshot form of the quote field tree service. It takes a complete field list request and
 * overrides GetValue so the reply is a category tree built from the response's flat field list
 * instead of that list itself.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Common.DLValues;
using CommonUtility;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class SnapshotQuoteFieldTreeSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotQuoteFieldTreeSvc(CompleteFieldListRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion

        
        /// <summary>
        /// Uses the same shared builder as QuoteFieldTreeSvc, so both forms turn a given response
        /// into the same tree.
        /// </summary>
        protected override IFlatObject GetValue(IResponse response)
        {
            return QuoteFieldTreeCommonSvc.ConstructRecordTreeValue(response);
        }
    }
}
