/*
 * Quote field tree service for the ELJ connector. It takes a complete field list request, and
 * through its GetValue override the value it returns is the category tree built by
 * QuoteFieldTreeCommonSvc, not the flat field list.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.DLValues;
using CommonUtility;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Core;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class QuoteFieldTreeSvc : Service
    {
        #region Constructors

        internal QuoteFieldTreeSvc(CompleteFieldListRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }
        #endregion // Constructors

        /// <summary>
        /// Shares tree construction with the snapshot form, so a change to the tree's shape belongs
        /// in QuoteFieldTreeCommonSvc.
        /// </summary>
        protected override IFlatObject GetValue(IResponse response)
        {
            return QuoteFieldTreeCommonSvc.ConstructRecordTreeValue(response);
        }
    }
}
