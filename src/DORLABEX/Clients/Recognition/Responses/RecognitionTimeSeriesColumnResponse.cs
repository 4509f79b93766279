/*
 * Turns a historical time series for one symbol into a flat list of records, one per bar. Each
 * record holds the bar time under the Timeline key plus the requested fields. Initialize fetches
 * the series from the connector's time-series facet and fills the list by walking back from the
 * end time. For non-snapshot requests, each bar-range change rebuilds the whole list. Dispose
 * undoes that subscription and releases the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.TimeSeries;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Core;

namespace DORLABEX.Clients.Recognition.Responses
{
    public class RecognitionTimeSeriesColumnResponse : Response<RecognitionTimeSeriesColumnRequest, IRecognitionConnector, TFlatList<TVarRecord, TVarRecordView>>
    {
        public const string HK_TIMELINE = "Timeline";

        private volatile HashSet<string> _fields;

        private volatile TimeSeries _timeSeries;

        /// <summary>
        /// Lazily builds a case-insensitive set of the requested names, so a request for "close"
        /// matches a series field named "Close".
        /// </summary>
        public HashSet<string> Fields => _fields ?? (_fields = new HashSet<string>(Request.Fields, System.StringComparer.OrdinalIgnoreCase));

        public TimeSeries TimeSeries => _timeSeries;

        internal RecognitionTimeSeriesColumnResponse(RecognitionTimeSeriesColumnRequest request, IRecognitionConnector dp) : base(request, dp)
        {
        }

        protected override void Initialize(IRecognitionConnector dp, out TFlatList<TVarRecord, TVarRecordView> value, out IDLStatus status)
        {
            var facet = dp.GetTimeSeriesFacet();
            _timeSeries = facet.GetHistoryTimeSeriesFor(Request.Symbol, Request.Aggregation, Request.StartTime, Request.EndTime, Request.NBars);

            value = SMValueFactory.Instance.ConstructVarRecordSet();

            if (!Request.IsSnapshot)
            {
                _timeSeries.BarsInRangeChanged += OnFieldsChangedEvent;
            }

            FillValues();

            status = OKStatus.Instance;

            OnStatusChanged();
        }

        /// <summary>
        /// Rebuilds from scratch: clears all records, then appends one record per bar as Decrement
        /// steps the iterator back from EndTime. It stops when IsAtHead is true or Decrement fails.
        /// A null iterator gives an empty list, because null?.IsAtHead() is not equal to false.
        /// </summary>
        private void FillValues()
        {
            var changed = false;
            Value.RemoveAll();

            var items = _timeSeries.Fields;
            var it = _timeSeries.GetSmallerOrEqualIterator(Request.EndTime);

            while (it?.IsAtHead() == false)
            {
                var record = SMValueFactory.Instance.ConstructVarRecord();

                record.Set(HK_TIMELINE, FlatHandle.AllocScalar(it.Time));

                foreach (var field in Request.Fields)
                {
                    // changed turns true once any bar gets at least one series field whose name is
                    // in Fields.
                    if (Update(record, it, items))
                    {
                        changed = true;
                    }
                }

                Value.Append(record);

                if (!it.Decrement())
                {
                    break;
                }
            }

            // Raises a status change only when some field was written; the Timeline value alone
            // does not count.
            if (changed)
            {
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Copies into the record each series field whose name is in the requested set, reading it
        /// at the iterator's current bar. It returns true if at least one was copied; with Open,
        /// High and Close and a request for close, only Close is set.
        /// </summary>
        private bool Update(TVarRecord record, TimeSeriesIterator iterator, IEnumerable<RecognitionTimeSeriesField> fields)
        {
            var changed = false;

            foreach (var field in fields.Where(it => Fields.Contains(it.Name)))
            {
                changed = true;

                var value = GetValue(field, iterator);

                record.Set(field.Name, value);
            }

            return changed;
        }

        /// <summary>
        /// Uses a typed reader for long, int and double fields to make scalar flat values, and
        /// sends any other type through ReadField and GetFlatHandle. The checks compare exact
        /// types, so a nullable long takes the generic path.
        /// </summary>
        public static FlatHandle GetValue(RecognitionTimeSeriesField field, TimeSeriesIterator iterator)
        {
            if (field.FieldType == typeof(long))
            {
                return FlatHandle.AllocScalar(iterator.ReadLongField(field));
            }

            if (field.FieldType == typeof(int))
            {
                return FlatHandle.AllocScalar(iterator.ReadIntField(field));
            }

            if (field.FieldType == typeof(double))
            {
                return FlatHandle.AllocScalar(iterator.ReadDoubleField(field));
            }

            return iterator.ReadField(field).GetFlatHandle();
        }

        /// <summary>
        /// Ignores the changed range and fields and rebuilds everything; off the provider node's
        /// thread, FillValues is handed to Invoke and this method returns.
        /// </summary>
        private void OnFieldsChangedEvent(TimeSeries timeSeries, DateTime from, DateTime to, IEnumerable<RecognitionTimeSeriesField> changedFields)
        {
            var status = Status;

            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke((TCallback0.DCallback) FillValues);
                return;
            }

            FillValues();
        }

        private volatile bool _disposedValue;

        /// <summary>
        /// Cleans up at most once: unsubscribes only for non-snapshot requests, which were the ones
        /// subscribed, disposes the series only when disposing is true, and always calls the base
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing && _timeSeries != null)
                {
                    if (!Request.IsSnapshot)
                    {
                        _timeSeries.BarsInRangeChanged -= OnFieldsChangedEvent;
                    }

                    _timeSeries.Dispose();
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
