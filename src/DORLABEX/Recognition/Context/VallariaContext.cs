/*
 * Keeps one process-wide, in-memory set of ask, bid and trade recognition items for a single owner
 * and pushes each item to registered observers. Initialize(environment, user) saves and clears the
 * previous owner's items, loads the new owner's items from DBProvider and replays them to
 * observers. The Add methods append live items and notify observers at once. While an owner is
 * set, a shared-node timer saves every item every SAVE_TIMEOUT milliseconds, and disposal saves
 * one last time.
 */
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Recognition.Context
{
    /// <summary>
    /// The recognition items context.
    /// </summary>
    public class VallariaContext : IDisposable
    {
        /// <summary>
        /// Period of the auto-reset save timer, so a newly added item reaches the database about
        /// five seconds later at most.
        /// </summary>
        public const int SAVE_TIMEOUT = 5000;   // milliseconds

        public static VallariaContext Instance { get; } = new VallariaContext();

        private readonly VallariaSet<Ask> _asks = new VallariaSet<Ask>();
        private readonly VallariaSet<Bid> _bids = new VallariaSet<Bid>();
        private readonly VallariaSet<Trade> _trades = new VallariaSet<Trade>();
        private readonly ISet<IObserver> _observers = new HashSet<IObserver>();

        /// <summary>
        /// Null means no owner is loaded, and every save path then returns without writing.
        /// </summary>
        private volatile String _owner;
        private volatile SharedNodeTimer _vallariaSaverTimer;

        private volatile Boolean _isDisposed;

        public IList<Ask> Asks => _asks;
        public IList<Bid> Bids => _bids;
        public IList<Trade> Trades => _trades;

        /// <summary>
        /// Union also drops items equal to one already listed, and items with a null Value are
        /// never returned, so they are neither saved nor used for symbol resolution.
        /// </summary>
        public IEnumerable<Entities.Recognition> Recognitions =>
            Trades.OfType<Entities.Recognition>().Union(Asks).Union(Bids).Where(it => it.Value != null);

        public String Owner => _owner;

        private VallariaContext()
        {
            // If the node is not ready yet, the timer is built from the NodeChanged handler; that
            // handler stays subscribed, so each later node change builds a new timer.
            SharedNode node = SharedNode.Provider;
            if (!node.IsNull)
                initTimer(node);
            else
                node.NodeChanged += initTimer;
        }

        private void initTimer(SharedNode node)
        {
            // Disposing the previous timer first keeps two timers from saving side by side after a
            // node change.
            if (_vallariaSaverTimer != null) _vallariaSaverTimer.Dispose();
            _vallariaSaverTimer = node.StartAutoResetTimer(SaveAll, SAVE_TIMEOUT);
            // Kept stopped while no owner's data has been loaded;
            // Initialize starts it afterwards.
            if (Owner == null) _vallariaSaverTimer.Stop();
        }

        /// <summary>
        /// Reads the recognition items from the database and populates it.
        /// </summary>
        private void Initialize()
        {
            try
            {
                Int32 items = 0;

                // Each group is cast to its entity class, so an item whose runtime class does not
                // match its Type is silently dropped by OfType.
                foreach (var chunk in DBProvider.ReadAll(Owner).GroupBy(it => it.Type))
                {
                    switch(chunk.Key)
                    {
                        case RecognitionType.Ask: _asks.AddRange(chunk.OfType<Ask>()); items += _asks.Count; break;
                        case RecognitionType.Bid: _bids.AddRange(chunk.OfType<Bid>()); items += _bids.Count; break;
                        case RecognitionType.Trade: _trades.AddRange(chunk.OfType<Trade>()); items += _trades.Count; break;
                        // Groups added before this throw stay in the sets; the catch reports the
                        // error and the timer is still started.
                        default: throw new NotSupportedException($"Not Supported vallariaType: {chunk.Key}");
                    }
                }

                // Loaded items reach observers oldest first by SentDate.
                if (_observers?.FirstOrDefault() != null)
                    foreach (var it in Recognitions.OrderBy(it => it.SentDate))
                        Notify(it);
             }
            catch(Exception ex)
            {
                ex.AssertError("Unable to load recognition items from the database.", null);
            }

            _vallariaSaverTimer?.Start();
        }

        public void Initialize(String environment, String user)
        {
            // persist current data before changing context
            _vallariaSaverTimer?.Stop();
            // Owner still holds the previous value here, so the previous owner's items are saved
            // under that owner before being cleared.
            SaveAll(null);

            _asks.Clear();
            _bids.Clear();
            _trades.Clear();

            // A blank environment or user leaves the context empty with the timer stopped, which
            // is what Deinitialize relies on.
            if (String.IsNullOrWhiteSpace(environment) || String.IsNullOrWhiteSpace(user))
            {
                _owner = null;
                return;
            }

            // For example, "test" and "user1" give the owner key "test$user1", under which items
            // are read and saved.
            _owner = environment + '$' + user;
            Initialize();

            _vallariaSaverTimer?.Start();
        }

        public void Deinitialize() => Initialize(null, null);

        /// <summary>
        /// Observers live in a hash set, so registering the same observer twice returns false and
        /// it is still notified once.
        /// </summary>
        public Boolean Register(IObserver observer) => _observers.Add(observer);
        public Boolean Unregister(IObserver observer) => _observers.Remove(observer);

        private void Notify(Entities.Recognition vallaria)
        {
            foreach (IObserver it in _observers)
                it.Update(vallaria);
        }

        #region AddVallaria
        public void AddBid(QuoteMessage message)
        {
            Bid bid = new Bid(message);
            Bids.Add(bid);
            Notify(bid);
        }
        public void AddAsk(QuoteMessage message)
        {
            Ask ask = new Ask(message);
            Asks.Add(ask);
            Notify(ask);
        }
        public void AddTrade(QuoteMessage message)
        {
            Trade trade = new Trade(message);
            Trades.Add(trade);
            Notify(trade);
        }
        #endregion AddVallaria

        #region ResolveSymbols
        /// <summary>
        /// Each input symbol is matched by SymbolExpression against the distinct symbols of the
        /// current items, and all matches are flattened and deduplicated.
        /// </summary>
        public IEnumerable<String> ResolveSymbols(IEnumerable<String> symbols)
        {
            // filter unique context
            String[] context = Recognitions.Select(it => it.Symbol).Distinct().ToArray();

            // resolve symbols and return unique list of resolved symbols
            return symbols.Select(it => SymbolExpression.Match(context, it)).SelectMany(it => it).Distinct();
        }
        #endregion ResolveSymbols

        private void SaveAll(SharedNodeTimer timer)
        {
            if (Owner == null)
                return;

            SaveAll(this, null);
        }

        private void SaveAll(object sender, IElapsedEventArgs e)
        {
            if (Owner == null)
                return;

            // The whole current item set is written on every save, not only the items added since
            // the last save.
            DBProvider.SaveAll(Recognitions, Owner);
        }

        #region IDisposable
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_isDisposed)
            {
                if (_vallariaSaverTimer != null) _vallariaSaverTimer.Dispose();

                SaveAll(null);

                (Trades as IDisposable)?.Dispose();
                (Asks as IDisposable)?.Dispose();
                (Bids as IDisposable)?.Dispose();

                _isDisposed = true;
            }
        }

        ~VallariaContext() => Dispose(false);

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose, the finalizer is skipped, so Dispose(false) does not run
            // a second time.
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable
    }
}
