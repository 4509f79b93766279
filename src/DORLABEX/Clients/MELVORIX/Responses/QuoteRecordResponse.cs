/*
 * Keeps a record of the requested quote fields for one symbol, filled from the connector's active
 * record. Initialize fetches the record, indexes the requested names and subscribes for field and
 * status changes. The Value getter builds the record on first read, and OnFieldsChanged writes
 * updates into it. For snapshots, each field stops being tracked once it is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Clients.MELVORIX.Statuses;
using DORLABEX.Common.DLValues;
using DORLABEX.Core;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public partial class QuoteRecordResponse :
        MELVORIXResponse<QuoteRecordRequest, TVarRecord>, ActiveRecordListener {
        private volatile ActiveRecord _activeRecord;
        private volatile Lazy<IDictionary<string, int>> _fieldToActiveRecordIndex;
        /// <summary>
        /// Holds the requested names still being tracked, compared case-insensitively; the set
        /// shrinks only for snapshot requests.
        /// </summary>
        private volatile HashSet<string> _pendingFields;
        private volatile bool _disposedValue = false;

        /// <summary>
        /// Built on first read from whatever the active record holds at that moment, so every
        /// requested name is present, with missing values set to FlatHandle.Null.
        /// </summary>
        public override TVarRecord Value {
            get {
                return base.Value ??= GetResponseValue();
            }

            protected set {
                base.Value = value;
            }
        }

        internal QuoteRecordResponse(QuoteRecordRequest request, IELJConnector dp)
            : base(request, dp) {
        }

        protected override void Initialize(IELJConnector dp, out TVarRecord value, out IDLStatus status) {
            value = null;
            _pendingFields = new HashSet<string>(Request.Fields, System.StringComparer.OrdinalIgnoreCase);

            _activeRecord = dp.GetActiveRecordFor(new RawSymbolName(Request.Symbol), Request.IsSnapshot);
            if (_activeRecord == null) {
                status = Status;
                return;
            }

            // Maps each requested name to its index in the active record's field array, filtered
            // by the pending set as it stands at first use. If two record fields share a name
            // ignoring case, the later index wins.
            _fieldToActiveRecordIndex = new Lazy<IDictionary<string, int>>(() => {
                var fields = _activeRecord.Fields
                    .Select((field, index) => new { Index = index, Field = field })
                    .Where(it => _pendingFields.Contains(it.Field.Name));

                var result = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);
                foreach (var pair in fields) {
                    result[pair.Field.Name] = pair.Index;
                }

                return result;
            });

            status = new ActiveRecordStatus(_activeRecord);
            _activeRecord.AddActiveRecordListener(this);
            _activeRecord.AddStatusListener(this);
            OnStatusChanged();
        }

        private TVarRecord GetResponseValue() {
            var record = SMValueFactory.Instance.ConstructVarRecord();

            foreach (var field in Request.Fields) {
                var flatValue = GetValue(field);
                record.Set(field, flatValue);
            }

            return record;
        }

        /// <summary>
        /// Blank names, names the record lacks, and any name when no active record was obtained
        /// (the index is still null) all give FlatHandle.Null. Otherwise the matching ActiveField
        /// goes to the overload that takes one.
        /// </summary>
        private FlatHandle GetValue(string field) {
            if (!string.IsNullOrWhiteSpace(field))
                if (_fieldToActiveRecordIndex?.Value.ContainsKey(field) ?? false) {
                    var activeField = _activeRecord.Fields[_fieldToActiveRecordIndex.Value[field]];
                    return GetValue(activeField);
                }
            return FlatHandle.Null;
        }

        /// <summary>
        /// Only changed fields that are still pending are written, keyed by the name as the active
        /// record spells it. Example for a snapshot of Bid and Ask: a Bid update leaves {Ask}
        /// pending, and a later Ask update empties the set and detaches the field listener. The
        /// status listener stays until Dispose.
        /// </summary>
        void ActiveRecordListener.OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields) {
            bool anyChanged = false;
            foreach (var field in changedFields.Where(it => _pendingFields.Contains(it.Name))) {
                anyChanged = true;
                FlatHandle newValue = GetValue(field);
                Value.Set(field.Name, newValue);

                // If it is a snapshot then remove since it's been filled out.  Otherwise
                // continue to track it.
                if (Request.IsSnapshot) {
                    _pendingFields.Remove(field.Name);
                }
            }
            // All fields have been fulfilled, stop listening.
            if (anyChanged) {
                if (_pendingFields.Count == 0)
                    _activeRecord.RemoveActiveRecordListener(this);
                OnStatusChanged();
            }
        }

        /// <summary>
        /// The flag skips cleanup on repeat calls; both listeners are removed before the record is
        /// disposed, and base.Dispose runs every time.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing && _activeRecord != null) {
                    _activeRecord.RemoveActiveRecordListener(this);
                    _activeRecord.RemoveStatusListener(this);
                    _activeRecord.Dispose();
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
