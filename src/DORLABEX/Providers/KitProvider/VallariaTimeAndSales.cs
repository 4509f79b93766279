/*
 * Presents the recognition time-and-sales series for one symbol and time range as a
 * TimeAndSalesSeries. The constructor fetches the whole series in one call and subscribes to its
 * change and invalidation events, which are passed on with this object as the sender. Every tick
 * is treated as historical: the counts all read the underlying count and the real-time side is
 * empty. Disposal detaches the handlers and disposes the underlying series.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using DORLABEX.Recognition.Data;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.KitProvider
{
    public class VallariaTimeAndSales : RefCountedStatusSource, TimeAndSalesSeries
    {
        private DORLABEX.Recognition.TimeAndSales.TimeAndSalesSeries myTimeAndSales;
        internal Dictionary<string, RecognitionRecordField> Fields;
        private IRecognitionConnector myConnector;

        private string mySymbol;
        private DateTime myStartTime;
        private DateTime myEndTime;
        private int myRequestedCount;

        public VallariaTimeAndSales(IRecognitionConnector connector, string symbol, DateTime startTime, DateTime endTime, int tickCount)
        {
            myConnector = connector;
            mySymbol = symbol;
            myStartTime = startTime;
            myEndTime = endTime;
            myRequestedCount = tickCount;

            // Unlike VallariaRecord, the connector itself is not null-checked, so a null connector
            // throws here.
            myTimeAndSales = connector.GetTimeAndSalesFacet()?.GetTimeAndSalesFor(symbol, startTime, endTime, true, true, tickCount);
            if (myTimeAndSales == null)
            {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected")); // disconnected
                return;
            }

            // These subscriptions exist only when the series was fetched; dispose removes them.
            myTimeAndSales.TimeAndSalesContentChanged += onTimeAndSalesContentChanged;
            myTimeAndSales.TimeAndSalesContentInvalidated += onTimeAndSalesContentInvalidated;
        }
        private void onTimeAndSalesContentInvalidated()
        {
            if (TimeAndSalesContentInvalidated != null)
                TimeAndSalesContentInvalidated(this);
        }
        /// <summary>
        /// The complete flag is dropped and -1 is passed as the third argument every time.
        /// </summary>
        private void onTimeAndSalesContentChanged(int count, bool complete)
        {
            if (TimeAndSalesContentChanged != null)
                TimeAndSalesContentChanged(this, count, -1);
        }
        protected override void dispose()
        {
            if (myTimeAndSales != null)
            {
                // Handlers come off before Dispose, so no forwarded event follows disposal.
                myTimeAndSales.TimeAndSalesContentChanged -= onTimeAndSalesContentChanged;
                myTimeAndSales.TimeAndSalesContentInvalidated -= onTimeAndSalesContentInvalidated;
                myTimeAndSales.Dispose();
                myTimeAndSales = null;
            }
        }

        /// <summary>
        /// The indexer reads myTimeAndSales directly, which is null after a failed construction or
        /// disposal; the counts then read 0.
        /// </summary>
        public TimeAndSalesInfo this[int index]
        {
            get
            {
                // Each read wraps the tick in a new info object; nothing is cached.
                return new VallariaTimeAndSalesInfo(myTimeAndSales[index]);
            }
        }
        public int Count
        {
            get
            {
                return myTimeAndSales?.Count ?? 0;
            }
        }
        /// <summary>
        /// The same underlying count as Count and HistoricalCount.
        /// </summary>
        public int UnfilteredCount
        {
            get
            {
                return myTimeAndSales?.Count ?? 0;
            }
        }
        public int RealTimeCount
        {
            get
            {
                return 0;
            }
        }
        public int HistoricalCount
        {
            get
            {
                return myTimeAndSales?.Count ?? 0;
            }
        }
        public bool HistoricalDataComplete
        {
            get
            {
                return true;
            }
        }

        public event Action<TimeAndSalesSeries, int, int> TimeAndSalesContentChanged;
        public event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;
        
        public int FindIndexOf(DateTime t)
        {
            return 0;
        }

        /// <summary>
        /// All ticks come from the recognition history, so the historical data is the whole
        /// series and there is no real-time part.
        /// </summary>
        public TimeAndSalesInfo FirstDownloadedTimeSalesData => HistoricalCount > 0 ? GetHistoricalData(0) : null;

        /// <summary>
        /// Throws for any index, matching RealTimeCount of 0.
        /// </summary>
        public TimeAndSalesInfo GetRealTimeData(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public TimeAndSalesInfo GetHistoricalData(int index)
        {
            return this[index];
        }

        /// <summary>
        /// The recognition ticks carry one time each, so there is no display type to choose.
        /// </summary>
        public int TimeDisplayType { set { } }

        /// <summary>
        /// The series is fetched whole when it is built (HistoricalDataComplete), so there is
        /// nothing more to request.
        /// </summary>
        public void RequestMoreData(int ticCount, bool cleanUpExistingData)
        {
            RequestMoreData();
        }

        public void RequestMoreData()
        {
        }

        /// <summary>
        /// Stored only for TotalTicsLimitReached.
        /// </summary>
        public int TotalTicsLimit { set { myTotalTicsLimit = value; } }
        private int myTotalTicsLimit;

        /// <summary>
        /// A limit of 0 or less never counts as reached; with a limit of 500 and 500 ticks it is
        /// true, and it is false while the series is missing.
        /// </summary>
        public bool TotalTicsLimitReached => myTotalTicsLimit > 0 && myTimeAndSales != null && Count >= myTotalTicsLimit;

        public double MinBlockTrade => 0;

        public void Refresh()
        {
        }

        /// <summary>
        /// The series is always fetched live.
        /// </summary>
        public bool UseCache()
        {
            return false;
        }
    }
}
