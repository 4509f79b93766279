/*
 * Adapts one symbol's market depth provider from a market center session to IMarketDepthData and
 * turns the provider's frequent change callbacks into at most one MarketDepthUpdatedEvent per
 * timer tick. The constructor registers this object as the provider's listener and starts a 500 ms
 * timer. Every item callback only sets myShoudUpdate, and the timer handler clears the flag and
 * raises the event. Ask and bid reads go straight to the provider. dispose releases the record,
 * the provider and the timer in that order, then raises MarketDepthDisposed.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.MarketDepth;
using LanriLia;
using com.dallezo.jmaf;
using jmaf = com.dallezo.jmaf;
using System.Timers;

namespace EvbeRix
{
    public class ELJMarketDepth : RefCountedStatusSource, IMarketDepthData, com.dallezo.jmaf.marketdepth.MarketDepthListener
    {
        private Timer myUpdateTimer;
        /// <summary>
        /// Written by the listener callbacks and read and cleared by the timer handler without a
        /// lock; volatile makes each write visible to the other side.
        /// </summary>
        private volatile bool myShoudUpdate;
        public string Key { get; set; } = "";
        private SymbolName mySymbol;
        private com.dallezo.jmaf.marketdepth.MarketDepthProvider myProvider;
        com.dallezo.jmaf.tuple.ActiveRecord myRecord;

        public event Action<IMarketDepthData> MarketDepthDisposed;

        public ELJMarketDepth(com.dallezo.jmafkit.marketcenter.McSession session, SymbolName symbol, int sourceId, int typeId, int filterId, int view, int grouping, bool isClientAggregate)
        {
            mySymbol = symbol;
            // The active record is kept until dispose, which disposes it.
            myRecord = session.GetActiveRecordFor(new RawSymbolName(symbol.Decoded));
            myProvider = session.GetMarketDepthFor(symbol.Decoded, sourceId, typeId, filterId, view, grouping);
            if (isClientAggregate)
            {
                // The wrapper replaces myProvider, so listener registration, counts and row reads
                // below all go through the aggregate view.
                myProvider = new jmaf.marketdepth.AggregateMarketDepthProvider(myProvider);
            }
            // The listener is registered before the timer starts, so a change arriving in between
            // still sets the flag and is reported on the first tick.
            myProvider.AddMarketDepthListener(this);
            myUpdateTimer = new Timer();
            myUpdateTimer.AutoReset = true;
            myUpdateTimer.Interval = 500;
            // With a SynchronizingObject set, System.Timers marshals Elapsed through it, so update
            // handlers run wherever that object dispatches calls.
            myUpdateTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
            myUpdateTimer.Elapsed += UpdateTimer_Elapsed;
            myUpdateTimer.Start();
        }

        void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (myShoudUpdate)
            {
                // The flag is cleared before the event is raised, so a change that arrives while
                // handlers run sets it again and is reported on the next tick. For example, five
                // item updates within one 500 ms window produce a single event.
                myShoudUpdate = false;
                if (MarketDepthUpdatedEvent != null)
                {
                    MarketDepthUpdatedEvent();
                }
            }
        }

        public SymbolName Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        protected override void dispose()
        {
            if (myRecord != null)
            {
                myRecord.Dispose();
                myRecord = null;
            }
            if (myProvider != null)
            {
                // The listener is removed before the provider is disposed, so no callback marks
                // the flag during or after disposal.
                myProvider.RemoveMarketDepthListener(this);
                myProvider.Dispose();
                myProvider = null;
            }
            if (myUpdateTimer != null)
            {
                myUpdateTimer.Stop();
                myUpdateTimer.Elapsed -= UpdateTimer_Elapsed;
                myUpdateTimer.Dispose();
                myUpdateTimer = null;
            }
            // Raised last, after every resource is released and nulled, and passes this instance
            // to the handlers.
            if (MarketDepthDisposed != null)
            {
                MarketDepthDisposed(this);
            }
        }

        public event MarketDepthUpdated MarketDepthUpdatedEvent;

        public int GetAskCount()
        {
            // The boolean selects the side: false is ask and true is bid.
            return myProvider.GetCount(false);
        }

        public IMarketDepthRecord GetAskData(int idx)
        {
            // idx goes to the provider unchecked, and each call wraps the row in a new record
            // object.
            return new ELJMarketDepthRecord(myProvider.GetMarketDepthData(idx, false));
        }

        public int GetBidCount()
        {
            return myProvider.GetCount(true);
        }

        public IMarketDepthRecord GetBidData(int idx)
        {
            return new ELJMarketDepthRecord(myProvider.GetMarketDepthData(idx, true));
        }

        public int GetTSCount()
        {
            // Time and sales is not supplied here: the count is always 0, GetTSData returns null
            // and OnMarketDepthTrade ignores trades.
            return 0;
        }

        public IMarketDepthTSData GetTSData(int idx)
        {
            return null;
        }

        /// <summary>
        /// Every add, close, delete and update callback funnels here, so they all have the same
        /// effect.
        /// </summary>
        public void OnMarketDepthContentChanged()
        {
            myShoudUpdate = true;
        }

        public void OnMarketDepthItemAdded(jmaf.marketdepth.MarketDepthData data)
        {
            OnMarketDepthContentChanged();
        }

        public void OnMarketDepthItemClosed(jmaf.marketdepth.MarketDepthData data)
        {
            OnMarketDepthContentChanged();
        }

        public void OnMarketDepthItemDeleted(jmaf.marketdepth.MarketDepthData data)
        {
            OnMarketDepthContentChanged();
        }

        public void OnMarketDepthItemUpdated(jmaf.marketdepth.MarketDepthData data)
        {
            OnMarketDepthContentChanged();
        }

        public void OnMarketDepthTrade(DateTime time, double price, int size, string timeStr, string priceStr, string sizeStr)
        {
        }
    }
}
