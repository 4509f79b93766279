/*
 * Keeps a table of recognitions, newest first, capped at the requested count. The first Update
 * loads the current matching recognitions from the shared response factory. Later live
 * recognitions are inserted at the top and the oldest are trimmed. Until the first new recognition
 * arrives, incoming ones are checked against the loaded set so that an item from the initial load
 * is not added twice.
 */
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
using System.Collections.Generic;
using Entities = DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionTableResponse : Response<RecognitionTableRequest, IRecognitionConnector, TFlatList<TVarRecord, TVarRecordView>> {
        private VallariaObserver _vallariaObserver;
        /// <summary>
        /// Recognitions from the initial load; set to null once a new one has been appended.
        /// </summary>
        private HashSet<Entities.Recognition> _rcgs;
        /// <summary>
        /// Set after the first live recognition that is not in the initial load; from then on
        /// Update only appends.
        /// </summary>
        private bool _isInitialized;
        private volatile bool _disposedValue; // To detect redundant calls

        internal RecognitionTableResponse(RecognitionTableRequest request, IRecognitionConnector dp) : base(request, dp) {
        }
        protected override void Initialize(IRecognitionConnector dp, out TFlatList<TVarRecord, TVarRecordView> value, out IDLStatus status) {
            value = null;
            if (!Request.IsSnapshot) {
                _vallariaObserver = new VallariaObserver(Request.Filters, Request.AllFields, Request.Count, OnQuotesReceived);
                VallariaResponseFactory.Instance.Attach(_vallariaObserver, dp);
            }
            // Passing null loads the initial table without appending anything.
            Update(dp, null);
            status = OKStatus.Instance;
            OnStatusChanged();
        }
        private void OnQuotesReceived(Entities.Recognition vallaria) {
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke((() => OnQuotesReceived(vallaria)));
                return;
            }
            Update(Connector, vallaria);
            OnStatusChanged();
        }
        private void Update(IRecognitionConnector dp, Entities.Recognition vallaria) {
            if (_isInitialized) {
                if (vallaria != null) {
                    Append(vallaria);
                }
                return;
            }

            // The table is loaded only once, even though this branch runs again for each live
            // recognition until initialization completes.
            if (Value == null) {
                Value = SMValueFactory.Instance.ConstructVarRecordSet();
                IEnumerable<string> filters = Request.Filters;
                IEnumerable<string> fields = Request.AllFields;
                int count = Request.Count;
                IEnumerable<Entities.Recognition> vallariaLst = VallariaResponseFactory.Instance.GetRecognitions(filters, fields, count, dp);
                _rcgs = new HashSet<Entities.Recognition>();
                foreach (Entities.Recognition r in vallariaLst) {
                    _rcgs.Add(r);
                    Value.Append(CreateRecord(r));
                }
            }

            if (vallaria != null) {
                // A recognition already in the initial load is skipped and initialization stays
                // pending, so the next one is checked as well.
                if (_rcgs.Contains(vallaria)) {
                    return;
                }
                Append(vallaria);
                _isInitialized = true;
                _rcgs = null;
            }
        }
        private void Append(Entities.Recognition vallaria) {
            TVarRecord newRecord = CreateRecord(vallaria);
            int vallariaRequestedCount = Request.Count;
            // New records go to the front. With Count 3 and three rows, the insert makes four and
            // RemoveBack(1) drops the oldest, leaving three.
            Value.Insert(0, newRecord);
            if (Value.Count > vallariaRequestedCount) {
                Value.RemoveBack(Value.Count - (uint)vallariaRequestedCount);
            }
        }

        private TVarRecord CreateRecord(Entities.Recognition vallaria) {
            TVarRecord record = SMValueFactory.Instance.ConstructVarRecord();
            // Each row holds only the requested fields, and a null Message gives null to
            // GetFlatHandle for every field.
            foreach (string field in Request.RequestedFields) {
                record.Set(field, (vallaria.Message?.GetRecognitionValue(field)).GetFlatHandle());
            }
            return record;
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
