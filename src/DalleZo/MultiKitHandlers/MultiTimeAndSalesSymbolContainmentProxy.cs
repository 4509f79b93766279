/*
 * Wraps the time-and-sales series of whichever kit the shared multi-kit resolver assigns a symbol
 * to, so callers get one series object across several kits. The constructor builds the inner
 * series at once if the resolver already has an answer. Otherwise it reports a Downloading status
 * and waits for the resolver's event, and OnSymbolResolved builds the series then. Until an inner
 * series exists, queries return empty defaults and setters and requests are dropped. After that,
 * its events are relayed with the proxy as sender, and dispose unhooks them and releases both the
 * series and the resolver.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;

namespace DalleZo.MultiKitHandlers
{
    class MultiTimeAndSalesSymbolContainmentProxy : RefCountedStatusSource, TimeAndSalesSeries
    {
        /// <summary>
        /// The request arguments are kept so that a series created after a delayed resolution uses
        /// the same symbol, range, flags, bar count and filter.
        /// </summary>
        SymbolName mySymbolName;
        SymbolResolver mySymbolResolver;
        /// <summary>
        /// Null until the symbol resolves to a kit; every member below tests it before forwarding,
        /// and dispose releases it only when set.
        /// </summary>
        TimeAndSalesSeries myInnerObject;
        DateTime myStartTime;
        DateTime myEndTime;
        bool mySnapshot;
        bool myCombineTicks;
        int myNBars;
        TimeAndSalesFilter myFilter;

        public MultiTimeAndSalesSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter filter = null)
        {
            // The resolver is a shared singleton: the first proxy initializes it with its kit
            // list, and later proxies reuse it as it is.
            if (!MultiSymbolResolver.Instance.IsInitialized)
            {
                MultiSymbolResolver.Instance.Init(kits);
            }
            mySymbolName = symbolName;
            myStartTime = startTime;
            myEndTime = endTime;
            mySnapshot = snapshot;
            myCombineTicks = combineTicks;
            myNBars = nBars;
            myFilter = filter;
            // This resolver reference is held for the proxy's lifetime and released in dispose
            // through DecrementRefCount.
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
            // Three outcomes: resolved to a kit creates the series now; resolved to no kit leaves
            // the proxy with no inner series and its status unchanged; unresolved defers to
            // OnSymbolResolved.
            if (mySymbolResolver.Resolved)
            {
                if (mySymbolResolver.ResolvedToKit != null)
                {
                    myInnerObject = ((TimeAndSalesFacet)mySymbolResolver.ResolvedToKit).GetTimeAndSalesFor(mySymbolName, myStartTime, myEndTime, mySnapshot, myCombineTicks, myNBars,myFilter);
                    // The inner status is copied once here because the status event reports only
                    // later changes.
                    OnInnerObjectStatusChanged(null);
                    ConnectEvents();
                }
            }
            else
            {
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            }
        }

        public event Action<TimeAndSalesSeries, int, int> TimeAndSalesContentChanged;
        public event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;

        /// <summary>
        /// While unresolved, reads return 0 for counts, -1 from FindIndexOf, null for items, false
        /// for flags and NaN for MinBlockTrade.
        /// </summary>
        public int Count => myInnerObject != null ? myInnerObject.Count : 0 ;

        public int UnfilteredCount => myInnerObject != null ? myInnerObject.UnfilteredCount : 0;

        public int FindIndexOf(DateTime t) => myInnerObject !=null ? myInnerObject.FindIndexOf(t) : -1;

        public TimeAndSalesInfo this[int index] => myInnerObject != null ? myInnerObject[index] : null;

        public TimeAndSalesInfo FirstDownloadedTimeSalesData => myInnerObject != null ? myInnerObject.FirstDownloadedTimeSalesData : null;

        public int RealTimeCount => myInnerObject != null ? myInnerObject.RealTimeCount : 0;

        public TimeAndSalesInfo GetRealTimeData(int index)=>myInnerObject != null ? myInnerObject.GetRealTimeData(index) : null;

        public int HistoricalCount => myInnerObject != null ? myInnerObject.HistoricalCount : 0;

        public TimeAndSalesInfo GetHistoricalData(int index) => myInnerObject != null ? myInnerObject.GetHistoricalData(index) : null;

        public bool HistoricalDataComplete => myInnerObject != null ? myInnerObject.HistoricalDataComplete : false;

        /// <summary>
        /// A value set while unresolved is discarded, not stored and applied once the inner series
        /// exists.
        /// </summary>
        public int TimeDisplayType { set { if (myInnerObject != null) myInnerObject.TimeDisplayType = value; } }

        public void RequestMoreData(int ticCount, bool cleanUpExistingData)
        {
            myInnerObject?.RequestMoreData(ticCount, cleanUpExistingData);
        }

        public void RequestMoreData()
        {
            myInnerObject?.RequestMoreData();
        }

        public int TotalTicsLimit { set { if (myInnerObject != null) myInnerObject.TotalTicsLimit = value; } }
        public bool TotalTicsLimitReached => myInnerObject != null ? myInnerObject.TotalTicsLimitReached : false;

        public double MinBlockTrade => myInnerObject != null ? myInnerObject.MinBlockTrade : double.NaN;

        public void Refresh()
        {
            myInnerObject?.Refresh();
        }

        public bool UseCache()
        {
            return myInnerObject != null? myInnerObject.UseCache() : false;
        }

        #region Private Methods

        /// <summary>
        /// Copies the inner series' status onto the proxy; the source argument is ignored, so
        /// callers may pass null.
        /// </summary>
        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(((StatusSource)myInnerObject).StatusCode, ((StatusSource)myInnerObject).StatusDescription);
        }

        private void OnInnerObjectTimeAndSalesContentInvalidated(TimeAndSalesSeries source)
        {
            // Raised with this proxy as sender so subscribers see the object they hold, not the
            // kit's series.
            TimeAndSalesContentInvalidated?.Invoke(this);
        }

        private void OnInnerObjectTimeAndSalesContentChanged(TimeAndSalesSeries source, int numberOfDynamicUpdates, int newPosition)
        {
            TimeAndSalesContentChanged?.Invoke(this, numberOfDynamicUpdates, newPosition);
        }

        /// <summary>
        /// Unhooks the inner events before dropping the inner reference, then the resolver.
        /// Removing the resolver handler does nothing if OnSymbolResolved already removed it.
        /// </summary>
        protected override void dispose()
        {
            if (myInnerObject != null)
            {
                DisconnectEvents();
                ((RefCounted)myInnerObject).DecrementRefCount();
            }
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            mySymbolResolver.DecrementRefCount();
        }

        private void OnSymbolResolved(SymbolName symbolName, Kit kit)
        {
            // Removed first so this handler runs at most once per proxy.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            // A resolved kit of null means no kit holds the symbol, which becomes an Error status
            // instead of a series.
            if (mySymbolResolver.ResolvedToKit != null)
            {
                myInnerObject = ((TimeAndSalesFacet)mySymbolResolver.ResolvedToKit).GetTimeAndSalesFor(mySymbolName, myStartTime, myEndTime, mySnapshot, myCombineTicks, myNBars, myFilter);
                OnInnerObjectStatusChanged(null);
                ConnectEvents();
            }
            else
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
        }

        /// <summary>
        /// Call only once myInnerObject is set; DisconnectEvents removes exactly these three
        /// handlers.
        /// </summary>
        private void ConnectEvents()
        {
            ((StatusSource)myInnerObject).StatusChangedEvent += OnInnerObjectStatusChanged;
            myInnerObject.TimeAndSalesContentChanged += OnInnerObjectTimeAndSalesContentChanged;
            myInnerObject.TimeAndSalesContentInvalidated += OnInnerObjectTimeAndSalesContentInvalidated;
        }

        private void DisconnectEvents()
        {
            ((StatusSource)myInnerObject).StatusChangedEvent -= OnInnerObjectStatusChanged;
            myInnerObject.TimeAndSalesContentChanged -= OnInnerObjectTimeAndSalesContentChanged;
            myInnerObject.TimeAndSalesContentInvalidated -= OnInnerObjectTimeAndSalesContentInvalidated;
        }

        #endregion
    }
}
