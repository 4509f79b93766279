/*
 * Keeps one row, the recognition at the requested index among those matched by the filters, as a
 * variable record of the requested fields. Live requests attach an observer to the shared response
 * factory, and each received recognition triggers a full re-read of that row. Dispose detaches the
 * observer.
 */
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Core;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Core;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using Entities = DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionRowResponse : Response<RecognitionRowRequest, IRecognitionConnector, TVarRecord> {
        private volatile VallariaObserver _vallariaObserver;
        private volatile bool _disposedValue; // To detect redundant calls

        internal RecognitionRowResponse(RecognitionRowRequest request, IRecognitionConnector dp) : base(request, dp) { }
        protected override void Initialize(IRecognitionConnector dp, out TVarRecord value, out IDLStatus status) {
            // The record is created up front so that Update can always write into Value.
            value = SMValueFactory.Instance.ConstructVarRecord();
            if (!Request.IsSnapshot) {
                _vallariaObserver = new VallariaObserver(Request.Filters, Request.AllFields, Request.Count, OnQuotesReceived);
                VallariaResponseFactory.Instance.Attach(_vallariaObserver, dp);
            }
            Update(dp);
            status = OKStatus.Instance;
            // The status change is raised even when Update found no recognition and left the
            // record empty.
            OnStatusChanged();
        }

        /// <summary>
        /// Re-posts itself to the provider node's thread when called from another thread. The
        /// passed recognition is not used beyond that, since Update re-queries by index.
        /// </summary>
        private void OnQuotesReceived(Entities.Recognition vallaria) {
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke((() => OnQuotesReceived(vallaria)));
                return;
            }
            Update(Connector);
            OnStatusChanged();
        }
        private bool Update(IRecognitionConnector dp) {
            IEnumerable<string> filters = Request.Filters;
            IEnumerable<string> fields = Request.AllFields;
            int count = Request.Count;
            int index = Request.Index;
            Entities.Recognition vallaria = VallariaResponseFactory.Instance.GetRecognition(index, filters, fields, count, dp);
            // No recognition at the index leaves the previous field values untouched and returns
            // false.
            if(vallaria == null) {
                return false;
            }
            TVarRecord response = Value;
            foreach (string field in Request.RequestedFields) {
                // When Message is null, the null-conditional passes null to GetFlatHandle for
                // every field.
                response.Set(field, (vallaria.Message?.GetRecognitionValue(field)).GetFlatHandle());
            }
            return true;
        }

        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing) {
                    if (!Request.IsSnapshot && _vallariaObserver != null) {
                        VallariaResponseFactory.Instance.Detach(_vallariaObserver);
                    }
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
