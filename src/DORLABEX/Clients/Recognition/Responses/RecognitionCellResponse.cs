/*
 * Keeps a single scalar value, one field at one index of the recognitions matched by the request's
 * filters, and refreshes it on live updates. Initialize attaches an observer to the shared
 * response factory unless the request is a snapshot, then reads the value once. Each received
 * recognition triggers a full re-read through Update, and a status change is raised only when the
 * value is created or changed. Dispose detaches the observer.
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
using Entities = DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionCellResponse: Response<RecognitionCellRequest, IRecognitionConnector, IFlatObject> {
        /// <summary>
        /// Set only for live requests and left null for snapshots, which Dispose checks before
        /// detaching.
        /// </summary>
        private volatile VallariaObserver _vallariaObserver;
        private volatile bool _disposedValue; // To detect redundant calls

        internal RecognitionCellResponse(RecognitionCellRequest request, IRecognitionConnector dp) : base(request, dp) {
        }
        protected override void Initialize(IRecognitionConnector dp, out IFlatObject value, out IDLStatus status) {
            value = null;
            if (!Request.IsSnapshot) {
                _vallariaObserver = new VallariaObserver(Request.Filters, Request.AllFields, Request.Count, OnQuotesReceived);
                VallariaResponseFactory.Instance.Attach(_vallariaObserver, dp);
            }
            bool updated = Update(dp);
            status = OKStatus.Instance;
            if (updated) {
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Runs on the provider node's thread: when called from elsewhere it re-posts itself there
        /// and returns. The received recognition is not read here, because Update queries the
        /// factory again.
        /// </summary>
        private void OnQuotesReceived(Entities.Recognition vallaria) {
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke((() => OnQuotesReceived(vallaria)));
                return;
            }
            if (Update(Connector)) {
                OnStatusChanged();
            }
        }
        private bool Update(IRecognitionConnector dp) {
            IEnumerable<string> filters = Request.Filters;
            IEnumerable<string> fields = Request.AllFields;
            int count = Request.Count;
            string field = Request.RequestedField;
            int index = Request.Index;
            object updatedValue = VallariaResponseFactory.Instance.GetValue(field, index, filters, fields, count, dp);
            // The first non-null result creates the scalar; until then a null result leaves Value
            // null and reports no change.
            if (Value == null) {
                if(updatedValue != null) {
                    Value = SMValueFactory.Instance.ConstructScalar(updatedValue);
                    return true;
                }
            } else {
                // The result of Set decides whether the caller raises a status change.
                return Value.Set(updatedValue);
            }
            return false;
        }
        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing) {
                    if(!Request.IsSnapshot && _vallariaObserver != null) {
                        VallariaResponseFactory.Instance.Detach(_vallariaObserver);
                    }
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }

    }
}
