using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.CScreen;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Providers.CScreenProvider.Services;
using DORLABEX.Providers.Common;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;

namespace DORLABEX.Providers.CScreenProvider
{
    /// <summary>
    /// The provider class for CScreen services
    /// </summary>
    public class Provider : Common.Provider
    {
        /// <summary>
        /// The client is built on first use of SMClient, not with the provider, so it asks the
        /// connection manager for its own connector when the first service needs it.
        /// </summary>
        private readonly Lazy<Client> smClient = new Lazy<Client>(
            () => new Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<ICScreenConnector>()));

        /// <summary>
        /// Construct a new provider object
        /// </summary>
        public Provider()
            : base((ConnectionManager.Factory.Common.IConnector)ConnectionManager.Factory.ConnectionManager.Instance.Get<ICScreenConnector>(), true)
        {
            // The base constructor has already been given the connector, so Initialize runs
            // against a provider that holds its connection.
            Initialize();
        }

        /// <summary>
        /// Create a new CScreenCategoryTree service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenCategoryTree service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenCategoryTree)]
        public ISMService ProvideCScreenCategoryTree(NodeSvcLink svc)
        {
            XLCScreenCategoryTreeParamsView xlParams = new XLCScreenCategoryTreeParamsView(svc.RqData);
            // The snapshot flag is passed into the request as well as used below to pick the
            // service type; both read the same parameter, so the request and the service always
            // agree.
            CScreenCategoryTreeRequest request = new CScreenCategoryTreeRequest(xlParams.IsSnapshot.Value);

            // A snapshot request gets a one-off service; any other gets a live service over the
            // same request and client.
            return xlParams.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenCategoryTreeSvc(request, svc, SMClient)
                : new CScreenCategoryTreeSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenCell service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenCell service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenCell)]
        public ISMService ProvideCScreenCell(NodeSvcLink svc)
        {
            XLCScreenCellParamsView xlParams = new XLCScreenCellParamsView(svc.RqData);
            // Handle, row and column are read from the parameter view as given; no range check is
            // made here.
            CScreenCellRequest request = new CScreenCellRequest(xlParams.Handle.Value, xlParams.Row.Value, xlParams.Column.Value, xlParams.IsSnapshot.Value);

            return xlParams.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenCellSvc(request, svc, SMClient)
                : new CScreenCellSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenDefaultFieldList service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenDefaultFieldList service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenDefaultFieldList)]
        public ISMService ProvideCScreenDefaultFieldList(NodeSvcLink svc)
        {
            XLCScreenDefaultFieldListParamsView xlParams = new XLCScreenDefaultFieldListParamsView(svc.RqData);
            CScreenDefaultFieldListRequest request = new CScreenDefaultFieldListRequest(xlParams.IsSnapshot.Value);

            return xlParams.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenDefaultFieldListSvc(request, svc, SMClient)
                : new CScreenDefaultFieldListSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenFieldAutoSuggest service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenFieldAutoSuggest service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenFieldAutoSuggest)]
        public ISMService ProvideCScreenFieldAutoSuggest(NodeSvcLink svc)
        {
            XLCScreenFieldAutoSuggestParamsView xlParams = new XLCScreenFieldAutoSuggestParamsView(svc.RqData);
            // Auto-suggest always builds a snapshot request, so it has no live variant and its
            // service derives from SnapshotService.
            CScreenFieldListRequest request = new CScreenFieldListRequest(xlParams.Keyword.Value, xlParams.MaxNumberOfSuggestions.Value, true);

            return new CScreenFieldAutoSuggestSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenFieldList service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenFieldList service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenFieldList)]
        public ISMService ProvideCScreenFieldList(NodeSvcLink svc)
        {
            XLCScreenFieldListParamsView xlParams = new XLCScreenFieldListParamsView(svc.RqData);
            // The full field list uses the same request type as auto-suggest, with no keyword and
            // -1 as the suggestion limit, and keeps the caller's snapshot flag.
            CScreenFieldListRequest request = new CScreenFieldListRequest(null, -1, xlParams.IsSnapshot.Value);

            return xlParams.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenFieldListSvc(request, svc, SMClient)
                : new CScreenFieldListSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenStrategyList service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenStrategyList service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenStrategyList)]
        public ISMService ProvideCScreenStrategyList(NodeSvcLink svc)
        {
            XLCScreenStrategyListParamsView xlParams = new XLCScreenStrategyListParamsView(svc.RqData);
            CScreenStrategyListRequest request = new CScreenStrategyListRequest(xlParams.IsSnapshot.Value);

            return xlParams.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenStrategyListSvc(request, svc, SMClient)
                : new CScreenStrategyListSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CScreenSubscription service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CScreenSubscription service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenSubscription)]
        public ISMService ProvideCScreenSubscription(NodeSvcLink svc)
        {
            XLCScreenSubscriptionParamsView xlParams = new XLCScreenSubscriptionParamsView(svc.RqData);
            // A subscription has no snapshot flag in its parameters and always gets a live
            // service; precision is read directly from its parameter view.
            CScreenSubscriptionRequest request = new CScreenSubscriptionRequest(
                xlParams.WorkbookName.Value,
                xlParams.Worksheet.Value,
                xlParams.CellAddress.Value,
                xlParams.UnderlyingFilterList.GetStringArray(),
                xlParams.StrategyFilterList.GetStringArray(),
                xlParams.FieldList.GetStringArray(),
                xlParams.SortOrderList.GetStringArray(),
                xlParams.Precision.Value);

            // Every subscription request is served by CScreenSubscriptionSvc; there is no snapshot
            // branch.
            return new CScreenSubscriptionSvc(request, svc, SMClient);
        }

        /// <summary>
        /// Create a new CscreenTable service based upon the assigned service link (client - provider - app - server - mdd)
        /// </summary>
        /// <param name="svc">The given service link</param>
        /// <returns>The new CscreenTable service instance</returns>
        [ServiceMethod(XLServiceMethods.CScreenTable)]
        public ISMService ProvideCScreenTable(NodeSvcLink svc)
        {
            XLCScreenTableParamsView xlParams = new XLCScreenTableParamsView(svc.RqData);
            // The snapshot flag and precision come from the nested Base view here, unlike the
            // subscription parameters, which carry precision at the top level.
            CScreenTableRequest request = new CScreenTableRequest(
                xlParams.WorkbookName.Value,
                xlParams.Worksheet.Value,
                xlParams.CellAddress.Value,
                xlParams.UnderlyingFilterList.GetStringArray(),
                xlParams.StrategyFilterList.GetStringArray(),
                xlParams.FieldList.GetStringArray(),
                xlParams.SortOrderList.GetStringArray(),
                xlParams.Base.IsSnapshot.Value,
                xlParams.Base.Precision.Value);

            // SnapshotCScreenTableSvc derives from Service rather than SnapshotService, unlike the
            // other snapshot classes.
            return xlParams.Base.IsSnapshot.Value
                ? (ISMService)new SnapshotCScreenTableSvc(request, svc, SMClient)
                : new CScreenTableSvc(request, svc, SMClient);
        }

        /// <summary>
        /// The clients reference object
        /// </summary>
        protected internal Client SMClient => smClient.Value;
    }

}
