/*
 * Mirrors chosen fields of one symbol's quote record into a variable record keyed by the requested
 * field names. Initialize gets the record from the connector's facet, fills a field-definition
 * dictionary shared by all instances, subscribes to field changes for live requests and builds the
 * value. Change events rewrite only the changed fields the request asked for, and Dispose
 * unsubscribes and disposes the record.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Core;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionQuoteRecordResponse: Response<RecognitionQuoteRecordRequest, IRecognitionConnector, TVarRecord> {
        /// <summary>
        /// Built lazily from Request.Fields with case-insensitive matching and used to filter
        /// change events.
        /// </summary>
        private volatile HashSet<string> _fields;
        /// <summary>
        /// Static, so the first Initialize that finds it null fills it for every later response. It
        /// stays null if the connector returns no field list, and then every lookup returns
        /// FlatHandle.Null.
        /// </summary>
        private static volatile IDictionary<string, RecognitionRecordField> _recognitionFields;
        private volatile RecognitionRecord _activeRecord;
        private volatile bool _disposedValue; // To detect redundant calls

        public HashSet<string> Fields { get => _fields ?? (_fields = new HashSet<string>(Request.Fields, System.StringComparer.OrdinalIgnoreCase)); }

        internal RecognitionQuoteRecordResponse(RecognitionQuoteRecordRequest request, IRecognitionConnector dp) : base(request, dp) { }
        protected override void Initialize(IRecognitionConnector dp, out TVarRecord value, out IDLStatus status) {
            RecognitionRecordFacet facet = dp.GetVallariaFacet();
            _activeRecord = facet.GetRecordFor(Request.Symbol, Request.IsSnapshot);

            if (_recognitionFields == null) {
                // Names that differ only in case collide in this case-insensitive dictionary, and
                // ToDictionary throws on such duplicates.
                var dicFields = dp.GetQuoteFields()?.ToDictionary(it => it.Name, it => it, System.StringComparer.OrdinalIgnoreCase);
                _recognitionFields = dicFields;  
            }
            if (!Request.IsSnapshot) {
                _activeRecord.FieldsChangedEvent += OnFieldsChangedEvent;
            }
            value = GetResponseValue();
            status = OKStatus.Instance;
            // The status notification is handed to Node.Instance.Invoke rather than raised
            // directly.
            Node.Instance.Invoke(OnStatusChanged);
        }
        private TVarRecord GetResponseValue() {
            // Reuses the existing Value when there is one, so each requested field is overwritten
            // in place.
            TVarRecord response = Value ?? SMValueFactory.Instance.ConstructVarRecord();
            foreach (string fieldName in Request.Fields) {
                FlatHandle value = GetValue(fieldName);
                response.Set(fieldName, value);
            }
            return response;
        }
        private FlatHandle GetValue(string fld) {
            var recognitionFields = _recognitionFields;
            // A requested name with no definition, or a missing dictionary, yields
            // FlatHandle.Null.
            if (recognitionFields != null && recognitionFields.ContainsKey(fld)) {
                var recognitionField = recognitionFields[fld];
                return _activeRecord.ReadField(recognitionField).GetFlatHandle(recognitionField.FieldType);
            }

            return FlatHandle.Null;
        }
        private void OnFieldsChangedEvent(RecognitionRecord record, RecognitionRecordField[] changedFields) {
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke((() => OnFieldsChangedEvent(record, changedFields)));
                return;
            }
            if (Value == null) {
                Value = GetResponseValue();
            }

            bool hasChanges = false;
            HashSet<string> fields = Fields;
            // Only changed fields whose names are in the request count, ignoring case. With Bid
            // and Ask requested, a change to BID and Volume updates Bid alone and raises one
            // status change.
            foreach (var field in changedFields.Where(it => fields.Contains(it.Name))) {
                hasChanges = true;
                var fldName = field.Name;
                var fldValue = GetValue(fldName);
                Value.Set(fldName, fldValue);
            }
            if (hasChanges) {
                OnStatusChanged();
            }
        }

        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing) {
                    // Unsubscribes before disposing the record; snapshot responses never
                    // subscribed but still dispose the record.
                    if (_activeRecord != null) {
                        if (!Request.IsSnapshot) {
                            _activeRecord.FieldsChangedEvent -= OnFieldsChangedEvent;
                        }
                        _activeRecord.Dispose();
                    }
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
