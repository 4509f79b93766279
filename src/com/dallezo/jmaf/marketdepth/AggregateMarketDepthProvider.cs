/*
 * Presents a merged view of another market depth provider's book. It listens to the wrapped
 * provider and, on each content or item event, rebuilds its bid and ask lists by folding runs of
 * consecutive rows with equal MMID and price into one row with the summed size. It then forwards
 * the event to its own listeners. Status, status listeners and the time display setting pass
 * straight through, and Dispose also disposes the wrapped provider, which this wrapper therefore
 * owns.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{
    public class AggregateMarketDepthProvider : MarketDepthProvider, StatusSource, IDisposable, MarketDepthListener
    {
        /// <summary>
        /// Source of the rows being merged; all status calls and Dispose are forwarded to it.
        /// </summary>
        private  MarketDepthProvider marketDepthProvider;
        private IList<MarketDepthListener> marketDepthListeners = new List<MarketDepthListener>();

        /// <summary>
        /// Merged bid rows, replaced wholesale by AggregateContent(true); they are new objects, so
        /// summing their Size never changes the wrapped provider's rows.
        /// </summary>
        private List<MarketDepthData> bids = new List<MarketDepthData>();
        private List<MarketDepthData> asks = new List<MarketDepthData>();


        public AggregateMarketDepthProvider(MarketDepthProvider marketDepthProvider)
        {
            this.marketDepthProvider = marketDepthProvider;
            // Subscribing happens before the first rebuild; if Status is not 0 the lists stay
            // empty until the first event arrives.
            this.marketDepthProvider.AddMarketDepthListener(this);

            if (this.marketDepthProvider.Status == 0)
            {
                AggregateContent();
            }
        }

        public virtual int GetCount(bool bidQuotes)
        {
            return bidQuotes ? bids.Count : asks.Count;
        }

        public virtual MarketDepthData GetMarketDepthData(int index, bool bidQuote)
        {
            List<MarketDepthData> list = bidQuote ? bids : asks;
            if (index < 0 || index >= list.Count) return null;
            return list[index];
        }

        public virtual MarketDepthData[] GetMarketDepthData(bool bidQuotes)
        {
            // ToArray hands out a copy, so callers can keep the result while later events rebuild
            // the lists.
            return bidQuotes ? bids.ToArray() : asks.ToArray();
        }

        public virtual int TimeDisplayType
        {
            set { marketDepthProvider.TimeDisplayType = value; }
        }

        public virtual void AddMarketDepthListener(MarketDepthListener marketDepthListener)
        {
            if (!marketDepthListeners.Contains(marketDepthListener))
            {
                marketDepthListeners.Add(marketDepthListener);
                if (marketDepthProvider.Status == 0)
                {
                    // When the wrapped provider's Status is 0, a newly added listener gets an
                    // immediate content-changed call so it can read the current merged lists
                    // without waiting for an event.
                    marketDepthListener.OnMarketDepthContentChanged();
                }
            }
        }

        public virtual void RemoveMarketDepthListener(MarketDepthListener marketDepthListener)
        {
            marketDepthListeners.Remove(marketDepthListener);
        }

        public virtual void Dispose()
        {
            marketDepthProvider.RemoveMarketDepthListener(this);
            marketDepthListeners.Clear();

            marketDepthProvider.Dispose();
        }

        public virtual int Status
        {
            get { return marketDepthProvider.Status; }
        }

        public virtual StatusDescription StatusDescription
        {
            get { return marketDepthProvider.StatusDescription; }
        }

        public virtual void AddStatusListener(StatusListener statusListener)
        {
            marketDepthProvider.AddStatusListener(statusListener);
        }

        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            marketDepthProvider.RemoveStatusListener(statusListener);
        }

        private void AggregateContent(bool isBid)
        {
            MarketDepthData[] data = marketDepthProvider.GetMarketDepthData(isBid);
            var dataList = isBid ? bids : asks;

            dataList.Clear();
            MarketDepthData previous = null;

            foreach (var datum in data)
            {
                // Merging only compares with the previous row, so equal MMID and price must be
                // adjacent: rows A@10x100, A@10x50, B@10x20, A@10x30 become A@10x150, B@10x20,
                // A@10x30.
                if (previous==null || !previous.MMID.Equals(datum.MMID) || previous.Price!=datum.Price)
                {
                    if (previous != null) dataList.Add(previous);
                    previous = new MarketDepthData(datum.MMID, "", "", datum.Time, datum.Bid, datum.Size, datum.Price,
                        datum.ExchangeId, datum.TimeDisplayType, datum.TimeZoneOffset);
                    previous.SortType = datum.SortType;
                }
                else
                {
                    previous.Size = previous.Size + datum.Size;
                }
            }

            // The last run is still held in previous when the loop ends, so it is added here; an
            // empty source leaves the list empty.
            if (previous != null)
                dataList.Add(previous);
        }

        private void AggregateContent()
        {
            AggregateContent(true);
            AggregateContent(false);
        }

        public virtual void OnMarketDepthContentChanged()
        {
            AggregateContent();
            // The lists are rebuilt before listeners run, so listeners read merged data; they must
            // not add or remove listeners from inside the callback, because this list is
            // enumerated directly.
            foreach (var listener in marketDepthListeners)
            {
                listener.OnMarketDepthContentChanged();
            }
        }

        public virtual void OnMarketDepthItemAdded(MarketDepthData data)
        {
            AggregateContent();
            foreach (var listener in marketDepthListeners)
            {
                // Listeners receive the wrapped provider's original row, not the merged row that
                // now includes it.
                listener.OnMarketDepthItemAdded(data);
            }
        }

        public virtual void OnMarketDepthItemUpdated(MarketDepthData data)
        {
            AggregateContent();
            foreach (var listener in marketDepthListeners)
            {
                listener.OnMarketDepthItemUpdated(data);
            }
        }

        public virtual void OnMarketDepthItemDeleted(MarketDepthData data)
        {
            AggregateContent();
            foreach (var listener in marketDepthListeners)
            {
                listener.OnMarketDepthItemDeleted(data);
            }
        }

        public virtual void OnMarketDepthItemClosed(MarketDepthData data)
        {
            AggregateContent();
            foreach (var listener in marketDepthListeners)
            {
                listener.OnMarketDepthItemClosed(data);
            }
        }

        public virtual void OnMarketDepthTrade(DateTime time, double price, int size, String timeStr, string priceStr,
            string sizeStr)
        {
            // Unlike the item events, a trade is forwarded without rebuilding the merged lists.
            foreach (var listener in marketDepthListeners)
            {
                listener.OnMarketDepthTrade(time, price, size, timeStr, priceStr, sizeStr);
            }
        }
    }
}
