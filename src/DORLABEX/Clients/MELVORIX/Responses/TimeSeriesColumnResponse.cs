/*
 * Exposes a time series as a list of rows, one per bar, each holding a Timeline time and the
 * requested fields. Initialize fetches the series for the request's parameters and registers as
 * observer and status listener. The Value getter builds the rows on first read, and a field change
 * involving a requested name rebuilds them. Timeline and range changes only re-signal status.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Clients.MELVORIX.Statuses;
using DORLABEX.Common.DLValues;
using DORLABEX.Core;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public partial class TimeSeriesColumnResponse :
        MELVORIXResponse<TimeSeriesColumnRequest, TFlatList<CU.ShMem.TVarRecord, TVarRecordView>>,
        TimeSeriesObserver {
        private volatile HashSet<string> _fields = null;

        /// <summary>
        /// The key under which each bar's time is stored in a row, set before the requested fields.
        /// </summary>
        public const string HK_TIMELINE = "Timeline";
        private volatile TimeSeries _timeSeries;
        private volatile bool _disposedValue = false;

        /// <summary>
        /// Builds the rows on first read. SetValue assigns the list before filling it, so reading
        /// Value inside it does not recurse.
        /// </summary>
        public override TFlatList<CU.ShMem.TVarRecord, TVarRecordView> Value {
            get {
                if (base.Value == null)
                    SetValue();
                return base.Value;
            }

            protected set {
                base.Value = value;
            }
        }

        /// <summary>
        /// A case-insensitive set of the requested names, built on first use and consulted only to
        /// decide whether a field change matters.
        /// </summary>
        public HashSet<string> Fields {
            get {
                return _fields ??= new HashSet<string>(Request.Fields, System.StringComparer.OrdinalIgnoreCase);
            }
        }

        internal TimeSeriesColumnResponse(TimeSeriesColumnRequest request, IELJConnector dp)
            : base(request, dp) {
        }

        protected override void Initialize(IELJConnector dp, out TFlatList<TVarRecord, TVarRecordView> value, out IDLStatus status) {
            value = null;

            _timeSeries = dp.GetTimeSeriesFor(Request.Parameters);
            if (_timeSeries == null) {
                status = Status;
                return;
            }

            status = new TimeSeriesStatus(_timeSeries);
            _timeSeries.AddObserver(this);
            _timeSeries.AddStatusListener(this);

            // Request an update.
            var updater = dp.GetActiveRecordFor(Request.Parameters.Symbol, true);

            OnStatusChanged();
        }

        /// <summary>
        /// Clears the existing list or creates one, then walks backward from the last bar at or
        /// before EndTime, so rows run newest first. The loop stops on a null iterator, when AtHead
        /// is true before a row is built, or when Decrement fails. With no series, the list stays
        /// empty.
        /// </summary>
        private void SetValue() {
            if (base.Value == null) {
                Value = SMValueFactory.Instance.ConstructVarRecordSet();
            } else {
                Value.RemoveAll();
            }

            if (_timeSeries != null) {
                var iterator = _timeSeries.GetSmallerOrEqualIterator(Request.Parameters.EndTime);
                for (int index = 0; iterator != null; ++index) {
                    if (iterator.AtHead) break;

                    var varRecord = SMValueFactory.Instance.ConstructVarRecord();
                    varRecord.Set(HK_TIMELINE, FlatHandle.AllocScalar<DateTime>(iterator.GetTime()));
                    foreach (string requestField in Request.Fields) {
                        FlatHandle flatValue = GetValue(requestField, iterator);
                        varRecord.Set(requestField, flatValue);
                    }

                    Value.Append(varRecord);

                    if (!iterator.Decrement())
                        break;
                }
            }
        }

        /// <summary>
        /// Timeline and range changes only re-signal status; the rows are rebuilt only by a
        /// matching field change or by the first read of Value.
        /// </summary>
        void TimeSeriesObserver.OnTimelineChanged(TimeSeries source, DateTime before, DateTime after) {
            OnStatusChanged();
        }

        void TimeSeriesObserver.OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast) {
            OnStatusChanged();
        }

        /// <summary>
        /// Rebuilds when the series carries any requested name, checked across all of its fields.
        /// For a snapshot, the observer is then removed so the rows stay fixed, while the status
        /// listener remains until Dispose.
        /// </summary>
        void TimeSeriesObserver.OnFieldsChanged(TimeSeries source) {
            var fields = Fields;
            var anyFieldsChanged = source.TimeSeriesFields
                .Any(it => fields.Contains(it.Name));
            if (anyFieldsChanged) {
                SetValue();
                // It is a snapshot now.
                if (Request.IsSnapshot) {
                    _timeSeries.RemoveObserver(this);
                }
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Detaches the observer and the status listener before disposing the series; the flag
        /// skips this on repeat calls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing && _timeSeries != null) {
                    _timeSeries.RemoveObserver(this);
                    _timeSeries.RemoveStatusListener(this);
                    _timeSeries.Dispose();
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
