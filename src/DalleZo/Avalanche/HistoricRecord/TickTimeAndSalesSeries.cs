/*
 * Wraps a tick-aggregated history time series from a facet and exposes its ticks as a
 * time-and-sales list held oldest first. The constructor requests a capped tick count, unwraps
 * proxies to see whether the underlying series takes per-request field names, and subscribes to
 * the series events. When the series reports Ok, the status handler resolves the requested fields,
 * walks backward through the series and prepends each tick that keeps at least one value. Status
 * is mirrored from the series, and dispose unsubscribes and releases the series reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ProxyKitSupport;

namespace DalleZo.Avalanche.HistoricRecord
{
    public class TickTimeAndSalesSeries : RefCountedStatusSource, TimeAndSalesSeries
    {
        private TimeSeries mySeries;
        private List<GenericTimeAndSalesInfo> myData = new List<GenericTimeAndSalesInfo>();
        private List<String> myInputFields;
        private List<TimeSeriesField> myFields;
        private bool myIsDynamic;

        public TickTimeAndSalesSeries(TimeSeriesFacet kit, String symbol, List<String> fields, DateTime endTime, int requestedCount)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            TimeSeriesProperties properties = new SimpleTimeSeriesProperties(Aggregation.Tick);
            // The count defaults and is clamped: 0 or a negative value gives 10000, 80000 becomes
            // 50000, and 300 stays 300.
            int requestCount = requestedCount > 0 ? requestedCount : 10000;
            if (requestCount > 50000) requestCount = 50000;
            // The start is DateTime.MinValue, so only endTime and the count bound the request.
            mySeries = kit.GetHistoryTimeSeriesFor(new SymbolName(symbol.Trim()), properties, DateTime.MinValue, endTime, requestCount); 
            TimeSeries s = mySeries;
            // Only the type check uses the unwrapped object; events and iteration still go through
            // mySeries.
            while (s is ProxyTimeSeries)
                s = ((ProxyTimeSeries)s).BaseObject;
            myInputFields = new List<String>(fields);
            if (s is DynamicFieldsTimeSeries)
            {
                // For a dynamic series, fields are resolved later in Series_StatusChanged instead
                // of here.
                myIsDynamic = true;
                foreach (String fieldName in fields)
                    ((DynamicFieldsTimeSeries)s).AddFieldToRequest(fieldName);
            }
            if (!myIsDynamic)
                ResolveFields();
            mySeries.TimelineChanged += new TimelineChanged(Series_TimelineChanged);
            mySeries.StatusChangedEvent += new StatusChanged(Series_StatusChanged);
            mySeries.BarsInRangeChanged += new BarsInRangeChanged(Series_BarsInRangeChanged);
        }

        private void ResolveFields()
        {
            // This guard lets the method run on every Ok status while building the list only once.
            if (myFields != null)
                return;
            myFields = new List<TimeSeriesField>();
            var fields = mySeries.Fields; // resolves dynamic fields, and requests it
            // A field is kept only if its upper-cased name appears exactly in the caller's list,
            // so input names must be upper case to match.
            foreach (TimeSeriesField field in fields)
                if (myInputFields.Contains(field.Name.ToUpperInvariant()))
                    myFields.Add(field);
        }

        protected override void dispose()
        {
            // Because the series is cleared afterwards, a second dispose does nothing.
            if (mySeries != null)
            {
                mySeries.TimelineChanged -= new TimelineChanged(Series_TimelineChanged);
                mySeries.StatusChangedEvent -= new StatusChanged(Series_StatusChanged);
                mySeries.BarsInRangeChanged -= new BarsInRangeChanged(Series_BarsInRangeChanged);
                mySeries.DecrementRefCount();
                mySeries = null;
            }
        }

        private void Series_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
        }

        private void Series_StatusChanged(StatusSource source)
        {
            if (source.StatusCode == StatusCode.Ok)
            {
                ResolveFields();
                // The method returns early, so the Error status is not overwritten by the source's
                // Ok.
                if (myFields.Count == 0)
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields to read"));
                    return;
                }
                // myData[0] is the oldest tick held, so a later load starts there and steps one
                // tick back to skip it; the first load starts from the newest tick.
                var it = myData.Count > 0 ? mySeries.GetSmallerOrEqualIterator(myData[0].DateTime) : mySeries.GetSmallerOrEqualIterator(DateTime.MaxValue);
                if (myData.Count > 0)
                {
                    it.Decrement();
                }
                List<GenericTimeAndSalesInfo> newData = new List<GenericTimeAndSalesInfo>();
                while (!it.IsAtHead())
                {
                    var newTic = new TicTimeSalesInfo(it, myFields);
                    // A tick whose fields were all null or sentinel values has no entries and is
                    // dropped.
                    if (newTic.HasValue)
                        newData.Add(new TicTimeSalesInfo(it, myFields));
                    it.Decrement();
                }
                if (newData.Count > 0)
                {
                    // Ticks were collected newest first; reversing them before prepending keeps
                    // myData in ascending time order, which FindIndexOf relies on.
                    newData.Reverse();
                    myData.InsertRange(0, newData);
                }
            }
            // Any other status, such as an error or a new download, is passed through unchanged.
            SetStatus(source.StatusCode, source.StatusDescription);
        }

        private void Series_TimelineChanged(Timeline source, DateTime from, DateTime to)
        {
        }

        public event Action<TimeAndSalesSeries, int, int> TimeAndSalesContentChanged;
        public event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;

        public int Count
        {
            get { return myData.Count; }
        }

        public int UnfilteredCount
        {
            // This can exceed Count, because ticks without values are never added to myData.
            get { return mySeries.GetDataInfo().BarCount; }
        }

        /// <summary>
        /// A binary search for an exact tick time. With ticks at 10:00, 10:01 and 10:02, searching
        /// 10:01 hits mid 1 and returns 1. Searching 10:01:30 moves min to 2, then max to 1, and
        /// returns -1.
        /// </summary>
        public int FindIndexOf(DateTime t)
        {
            if (myData.Count == 0)
                return -1;
            int min = 0;
            int max = myData.Count - 1;
            while (min <= max)
            {
                // This form avoids overflowing min + max.
                int mid = min + ((max - min) >> 1);
                Int64 cmp = t.Ticks - myData[mid].DateTime.Ticks;
                if (cmp == 0)
                    return mid;
                if (cmp > 0)
                    min = mid + 1;
                else
                    max = mid - 1;
            }
            return -1;
        }

        public TimeAndSalesInfo FirstDownloadedTimeSalesData
        {
            get
            {
                // The last element is the newest tick, which came in the first load because later
                // loads are prepended.
                if (myData.Count > 0)
                    return myData[myData.Count - 1];
                return null;
            }
        }

        public TimeAndSalesInfo GetRealTimeData(int index)
        {
            throw new NotImplementedException();
        }

        public TimeAndSalesInfo GetHistoricalData(int index)
        {
            throw new NotImplementedException();
        }

        public int RealTimeCount
        {
            get { return 0; }
        }

        public int HistoricalCount
        {
            get { return 0; }
        }

        public bool HistoricalDataComplete
        {
            // Completeness means only that the mirrored status is Ok.
            get { return StatusCode == StatusCode.Ok; }
        }

        public int TimeDisplayType
        {
            set { throw new NotImplementedException(); }
        }

        public int TotalTicsLimit
        {
            set { throw new NotImplementedException(); }
        }

        public bool TotalTicsLimitReached
        {
            get { throw new NotImplementedException(); }
        }

        public double MinBlockTrade
        {
            get { throw new NotImplementedException(); }
        }

        public void RequestMoreData(int ticCount, bool cleanUpExistingData)
        {
            // Both arguments are ignored.
            RequestMoreData();
        }

        public void RequestMoreData()
        {
            var it = mySeries.GetSmallerOrEqualIterator(mySeries.FirstTime);
            while (!it.IsAtHead())
                it.Decrement();
            it.Decrement();
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }

        public bool UseCache()
        {
            return false;
        }

        public TimeAndSalesInfo this[int index]
        {
            get { return myData[index]; }
        }

        public List<object> Fields
        {
            // Before fields are resolved, as with a dynamic series that has not yet reported Ok,
            // this returns an empty list.
            get { if (myFields == null) return new List<object>(); return myFields.ToList<object>(); }
        }
    }
}
