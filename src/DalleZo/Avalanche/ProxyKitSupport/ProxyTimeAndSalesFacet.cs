/*
 * Wraps each time and sales or waterfall series from the base facet in a proxy series and keeps it
 * in a per-kind collection. After wrapping, each getter decrements the base series' ref count.
 * Proxies report their ref count changes back through RefCountChanged; at zero the facet removes
 * the proxy from its collection and disposes it. Deserialized proxies are added back through
 * JustDeserialized. Dispose disposes and clears the time and sales proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Utility.CommonCollections;
using DalleZo.Avalanche.MarketDepth;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.ProxyKitSupport {
    public class ProxyTimeAndSalesFacet : IDisposable, TimeAndSalesFacet {
        public ProxyTimeAndSalesFacet(TimeAndSalesFacet baseTimeAndSalesFacet) {
            myBaseTimeAndSalesFacet = baseTimeAndSalesFacet;
        }

        public ProxyTimeAndSalesFacet Clone() {
            return new ProxyTimeAndSalesFacet(myBaseTimeAndSalesFacet);
        }

        /// <summary>
        /// Every item is cast to ProxyTimeAndSalesSeries, which holds because only such proxies are
        /// added to this collection. Waterfall proxies are not touched here.
        /// </summary>
        public void Dispose() {
            foreach(object ts in myTimeAndSalesSeries) {
                ProxyTimeAndSalesSeries proxySeries = ts as ProxyTimeAndSalesSeries;
                proxySeries.Dispose();
            }
            myTimeAndSalesSeries.Clear();
        }

        /// <summary>
        /// The null is cast so that overload resolution picks the filter overload; the call then
        /// gets the same wrapping and registration.
        /// </summary>
        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars) {
            return GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, (TimeAndSalesFilter)null);
        }

    #region TaS & L2

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, int segmentSize, System.Action<string> debugCallback, string optionsString, bool littleEndian) {
            // The proxy is built and registered before the base series' ref count is decremented,
            // so the base series stays wrapped while the count drops.
            TimeAndSalesSeries baseSeries = myBaseTimeAndSalesFacet.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, segmentSize, debugCallback, optionsString, littleEndian);
            ProxyTimeAndSalesSeries proxySeries = new ProxyTimeAndSalesSeries(this, baseSeries);
            myTimeAndSalesSeries.Add(proxySeries);
            baseSeries.DecrementRefCount();
            return proxySeries;
        }

        /// <summary>
        /// Same wrap, register and decrement sequence as the overload above, but with a value
        /// filter.
        /// </summary>
        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter) {
            TimeAndSalesSeries baseSeries = myBaseTimeAndSalesFacet.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, valueFilter);
            ProxyTimeAndSalesSeries proxySeries = new ProxyTimeAndSalesSeries(this, baseSeries);
            myTimeAndSalesSeries.Add(proxySeries);
            baseSeries.DecrementRefCount();
            return proxySeries;
        }

        public LiveConditionFlags GetConditionFlags() {
            return myBaseTimeAndSalesFacet.GetConditionFlags();
        }

        /// <summary>
        /// Waterfall series follow the same pattern but are tracked in their own collection.
        /// </summary>
        public WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter) {
            WaterfallSeries baseSeries = myBaseTimeAndSalesFacet.GetWaterfallFor(symbols, nBars, valueFilter);
            ProxyWaterfallSeries proxySeries = new ProxyWaterfallSeries(this, baseSeries);
            myWaterfallSeries.Add(proxySeries);
            baseSeries.DecrementRefCount();
            return proxySeries;
        }

        /// <summary>
        /// Acts only when the count reaches zero. The Contains check means a repeated zero report
        /// finds nothing, so the proxy is not disposed twice.
        /// </summary>
        internal void RefCountChanged(ProxyTimeAndSalesSeries source, int prevRefCount, int nextRefCount) {
            if (nextRefCount == 0) {
                if (myTimeAndSalesSeries.Contains(source)) {
                    myTimeAndSalesSeries.Remove(source);
                    source.Dispose();
                }
            }
        }

        internal void RefCountChanged(ProxyWaterfallSeries source, int prevRefCount, int nextRefCount) {
            if (nextRefCount == 0) {
                if (myWaterfallSeries.Contains(source)) {
                    myWaterfallSeries.Remove(source);
                    source.Dispose();
                }
            }
        }

    #endregion

    #region serialization/deserialization

        /// <summary>
        /// Adds the proxy with no wrapping and no ref-count change, so a restored series can again
        /// be removed when its count reaches zero.
        /// </summary>
        internal void JustDeserialized(ProxyTimeAndSalesSeries source) {
            myTimeAndSalesSeries.Add(source);
        }

        internal void JustDeserialized(ProxyWaterfallSeries source) {
            myWaterfallSeries.Add(source);
        }

    #endregion /serialization/deserialization

        private TimeAndSalesFacet myBaseTimeAndSalesFacet;
        private ObjectCollection myTimeAndSalesSeries = new ObjectCollection();
        private ObjectCollection myWaterfallSeries = new ObjectCollection();
    }
}
