/*
 * Serves a quote table by fanning the request out into one QuoteRecordSvc per symbol, each given
 * the same fields, snapshot flag and client ID. Each service sends its updates back through
 * OnRecordSvcUpdate, which copies that symbol's values into its row. The first reply is held until
 * every service reports ready, and after that each update is flushed on its own. Release disposes
 * all services, and Refresh rebuilds them from the request.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;
using System.Linq;

using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using ShMem = CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public partial class QuoteTableSvcLink : DORLABEX.Base.Quotes.QuoteTableSvcLinkBase
    {
        /// <summary>
        /// Uppercased, de-duplicated field list that is sent to every service.
        /// </summary>
        private List<string> myFields;
        private List<QuoteRecordSvc> myServices = new List<QuoteRecordSvc>();

        /// <summary>
        /// Becomes true once all services have been ready at the same time; from then on each
        /// update is flushed at once.
        /// </summary>
        private bool myGotInitialUpdate;
        private int myReadyCount;

        public QuoteTableSvcLink(ShMem.NodeSvcLink link) : base(link)
        {
            InitRequests();
        }

        private void InitRequests()
        {
            List<string> symbols = RqView.SymbolList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
            var fields = RqView.FieldList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();

            // With no symbols or no fields, an empty reply is sent and no services are created.
            if (symbols.Count == 0 || fields.Count == 0)
            {
                FlushReply();
                return;
            }

            if (!EnablementsHandler.Instance.AllowQuoteTable)
            {
                SetError("Not entitled for Quotes" );
                return;
            }

            string clientID = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant();
            if( !string.IsNullOrWhiteSpace(clientID) )
            {
                // A blank client ID passes, any other client ID except python is rejected, and
                // python also needs Python use to be allowed.
                if ((clientID == "python" && !EnablementsHandler.Instance.AllowPython) ||
                    (clientID != "python"))
                {
                    SetError("Not entitled for " + clientID);
                    return;
                }
            }


            myFields = fields;
            foreach (var symbol in symbols)
            {
                var request_view = new DORLABEX.Base.XLQuoteRecordParams();
                request_view.Symbol.Value = symbol;
                request_view.IsSnapshot.Value = RqView.Base.IsSnapshot.Value;
                request_view.FieldList.AppendRange(fields);
                // A null client ID is passed on as empty.
                request_view.ClientID.Value = RqView.Base.ClientID.Value == null? "" : RqView.Base.ClientID.Value;

                // The service reports every update through OnRecordSvcUpdate; no third argument is
                // given.
                var service = new QuoteRecordSvc(request_view, OnRecordSvcUpdate, null);
                myServices.Add(service);
            }

        }

        private void DisposeRecords()
        {
            foreach (var svc in myServices)
            {
                svc.Dispose();
            }

            myServices.Clear();
        }

        /// <summary>
        /// Copies one symbol's record into its row. The first reply waits until every symbol's
        /// service has answered; later updates are sent as they come.
        /// </summary>
        private void OnRecordSvcUpdate(QuoteRecordSvc svc)
        {
            // A service in error leaves its row unchanged, but the ready check below still runs.
            if (!svc.IsError)
            {
                var names = svc.FieldNames;
                var values = svc.ObjValues;
                for (int i = 0; i < names.Length; i++)
                    MergeCell(svc.SymbolName, names[i], values[i]);
            }

            if (!myGotInitialUpdate)
            {
                // The ready count is recounted on every update before the first reply; with three
                // services of which two are ready, the update returns without a reply.
                myReadyCount = myServices.Count(it => it.IsReady);
                if (myReadyCount < myServices.Count)
                    return;
                myGotInitialUpdate = true;
            }
            FlushReply();
        }

        public override void Release()
        {
            DisposeRecords();
            base.Release();
        }

        public override void Refresh()
        {
            // The old services are disposed before the request is parsed again and new ones are
            // created.
            Release();
            InitRequests();
        }

    }
}
