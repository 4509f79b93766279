/*
 * Maps eSignal handler IDs, through ServiceMethod attributes, to factory methods that each read
 * request parameters from svc.RqData via a typed params view, build a request and return a service
 * bound to the node link and one shared client. That client is created on the first use of
 * SMClient from the connection manager's eSignal connector, and the base constructor receives a
 * connector taken from the same manager. Entitlements and connection status choose a snapshot or a
 * non-snapshot service from the IsSnapshot flag, while every other handler has a single service
 * type.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Providers.ESignalProvider.Services;
using CL = DORLABEX.Clients.ESignal;
using System;

namespace DORLABEX.Providers.ESignalProvider
{
    public class Provider : DORLABEX.Providers.Common.Provider
    {
        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory defaults to thread-safe execution-and-publication
        /// mode, so concurrent first uses of SMClient still create only one client.
        /// </summary>
        private readonly Lazy<CL.Client> smClient = new Lazy<CL.Client>(() => new CL.Client(DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IESignalConnector>()));

        public Provider()
            : base(DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IESignalConnector>(), true)
        {
            Initialize();
        }

        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_ENTITLEMENTS_LIST)]
        public ISMService ProvideEntitlementsList(NodeSvcLink svc)
        {
            var paramsView = new XLEntitlementsListParamsView(svc.RqData);
            var request = new EntitlementsListRequest(paramsView.IsSnapshot.Value);
            // The same flag sets the request's snapshot mode and chooses the service class, so the
            // two always agree.
            if (paramsView.IsSnapshot.Value)
            {
                return new SnapshotEntitlementsListSvc(request, svc, this.SMClient);
            }
            return new EntitlementsListSvc(request, svc, this.SMClient);
        }

        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_CONNECTION_STATUS)]
        public ISMService ProvideESignalConnectionStatus(NodeSvcLink svc)
        {
            var paramsView = new XLESignalConnectionStatusParamsView(svc.RqData);
            var request = new ConnectionStatusRequest(paramsView.IsSnapshot.Value);
            if (paramsView.IsSnapshot.Value)
            {
                return new SnapshotESignalConnectionStatusSvc(request, svc, this.SMClient);
            }
            return new ESignalConnectionStatusSvc(request, svc, this.SMClient);
        }

        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_EXCHANGE_GROUP_LIST)]
        public ISMService ProvideExchangeGroupList(NodeSvcLink svc)
        {
            var paramsView = new XLExchangeGroupListParamsView(svc.RqData);
            var hitsByPath = paramsView.HitsByPath;
            // Each hit name is paired with its value as a string; when Names yields a null array,
            // the ?. and ?? give an empty sequence, and because Select is deferred the value
            // lookups run only when the request enumerates the pairs.
            var request = new ExchangeGroupListRequest(paramsView.Codes.GetStringArray(), paramsView.Counts.GetStringArray(), hitsByPath.Names.GetStringArray()?.Select(it => new KeyValuePair<string, string>(it, hitsByPath.GetValue(it).GetString())) ?? Enumerable.Empty<KeyValuePair<string, string>>());
            return new ExchangeGroupListSvc(request, svc, this.SMClient);
        }
        
        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_SYMBOL_AUTOSUGGEST)]
        public ISMService ProvideSymbolAutoSuggest(NodeSvcLink svc)
        {
            var paramsView = new XLSymbolAutoSuggestParamsView(svc.RqData);
            // Unlike the other handlers, auto-suggest passes raw parameters and the concrete
            // client rather than a request, because the service issues its own series of requests.
            return new SymbolAutoSuggestSvc(paramsView.Keyword.Value, paramsView.SearchType.Value, paramsView.MaxNumberOfSuggestions.Value, svc, SMClient);
        }

        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_SYMBOL_SEARCH)]
        public ISMService ProvideSymbolSearch(NodeSvcLink svc)
        {
            var paramsView = new XLSymbolSearchParamsView(svc.RqData);
            return new SymbolSearchSvc(new SymbolSearchRequest(paramsView.Query.Value, paramsView.Filter.Value, paramsView.Start.Value, paramsView.Rows.Value), svc, SMClient);
        }

        [ServiceMethod(DLHandlerID.DL_HANDLER_ESIGNAL_SYMBOL_TAXONOMY)]
        public ISMService ProvideSymbolTaxonomy(NodeSvcLink svc)
        {
            var paramsView = new XLSymbolTaxonomyParamsView(svc.RqData);
            return new SymbolTaxonomySvc(new SymbolTaxonomyRequest(paramsView.Path.Value), svc, SMClient);
        }

        /// <summary>
        /// Every service created by this provider shares this one client instance.
        /// </summary>
        protected internal CL.Client SMClient => this.smClient.Value;

    }
}
