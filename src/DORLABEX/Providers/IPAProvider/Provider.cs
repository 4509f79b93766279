/*
 * Maps numbered service requests for the IPA connector to service objects. The base class receives
 * a connector from the shared connection manager. Each method tagged with a ServiceMethod number
 * decodes the request data of its NodeSvcLink into a params view, builds an IPA request from the
 * view's values, and wraps that request, the link and the shared client in a service. Where the
 * request carries a snapshot flag, that flag selects a SnapshotService subclass or a Service
 * subclass.
 */
using System;

using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.IPA;
using DORLABEX.Clients.IPA.Requests;
using DORLABEX.Common.Attributes;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.IPAProvider.Services;

namespace DORLABEX.Providers.IPAProvider
{
    public class Provider : Common.Provider
    {
        /// <summary>
        /// Initialize is called only after the base constructor has received the connector and the
        /// true flag.
        /// </summary>
        public Provider()
            : base(ConnectionManager.Factory.ConnectionManager.Instance.Get<ConnectionManager.Factory.IPA.IIPAConnector>(), true)
        {
            Initialize();
        }

        [ServiceMethod(113)]
        public DORLABEX.Common.Services.ISMService ProvideIPACell(NodeSvcLink svc) {
            XLIPACellParamsView args= new XLIPACellParamsView(svc.RqData);
            IPACellRequest req = new IPACellRequest(args.Symbol.Value, args.Field.Value, args.IsSnapshot.Value);
            // The same IsSnapshot value is stored in the request and picks the service type: true
            // gives SnapshotIPACellSvc, false gives IPACellSvc.
            if (args.IsSnapshot.Value)
            {
             return new SnapshotIPACellSvc(req, svc, SMClient);   
            }
            return new IPACellSvc(req, svc, SMClient);
        }

        [ServiceMethod(114)]
        public DORLABEX.Common.Services.ISMService ProvideIPAFieldAutoSuggest(NodeSvcLink svc) {
            XLIPAFieldAutoSuggestParamsView args= new XLIPAFieldAutoSuggestParamsView(svc.RqData);
            // The snapshot flag is fixed to true here, which matches IPAFieldAutoSuggestSvc
            // deriving from SnapshotService. Keyword and MaxNumberOfSuggestions become the
            // request's first two arguments.
            IPAFieldListRequest req = new IPAFieldListRequest(args.Keyword.Value, args.MaxNumberOfSuggestions.Value, true);
            return new IPAFieldAutoSuggestSvc(req, svc, SMClient);
        }

        [ServiceMethod(116)]
        public DORLABEX.Common.Services.ISMService ProvideIPAFieldList(NodeSvcLink svc) {
            XLIPAFieldListParamsView args= new XLIPAFieldListParamsView(svc.RqData);
            // No keyword and a count of -1 are passed. This request differs from the auto-suggest
            // one only in those first two arguments and in the snapshot flag, which here comes
            // from the caller.
            IPAFieldListRequest req = new IPAFieldListRequest(null,-1, args.IsSnapshot.Value);
            if (args.IsSnapshot.Value)
            {
             return new SnapshotIPAFieldListSvc(req, svc, SMClient);   
            }
            return new IPAFieldListSvc(req, svc, SMClient);
        }
        
        [ServiceMethod(118)]
        public DORLABEX.Common.Services.ISMService ProvideIPAMinDate(NodeSvcLink svc) {
            XLIPAMinDateParamsView args= new XLIPAMinDateParamsView(svc.RqData);
            IPAMinDateRequest req = new IPAMinDateRequest();
            return new IPAMinDateSvc(req, svc, SMClient);
        }

        [ServiceMethod(117)]
        public DORLABEX.Common.Services.ISMService ProvideIPATable(NodeSvcLink svc) {
            XLIPATableParamsView args= new XLIPATableParamsView(svc.RqData);
            // The symbol and field lists are read from the view as string arrays before the
            // request is built.
            IPATableRequest req = new IPATableRequest(args.SymbolList.GetStringArray(), args.FieldList.GetStringArray(), args.IsSnapshot.Value);
            if (args.IsSnapshot.Value)
            {
                return new SnapshotIPATableSvc(req, svc, SMClient);
            }

            return new IPATableSvc(req, svc, SMClient);
        }

        /// <summary>
        /// The client is created on first use of SMClient rather than in the constructor. In its
        /// default mode, Lazy runs the factory at most once even when accessed concurrently, so
        /// every service this provider builds shares one client.
        /// </summary>
        private readonly Lazy<Client> smClient = new Lazy<Client>(() => new Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<ConnectionManager.Factory.IPA.IIPAConnector>()));

        protected internal Client SMClient => smClient.Value;
    }
}
