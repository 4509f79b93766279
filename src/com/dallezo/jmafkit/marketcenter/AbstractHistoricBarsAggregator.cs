/*
 * Groups historic bar requests so that requests for the same symbol, aggregation, intraday value
 * and additional settings share one BarsHandler, and requests whose dates lie close together share
 * one AggregatedBarsRequest, which is one outgoing download. AddBarRequestFor finds or creates the
 * handler under a composite key, and the handler places the BarRequest into the first idle
 * aggregate whose date window accepts it, or into a new aggregate. A timer is started when a
 * request is added and stopped when the dictionary empties; on each tick, OnTimerTick lets every
 * handler send its idle aggregates. Derived classes supply the handler and aggregate factories and
 * the real sending, and report results through OnDataDownloaded or OnDataError, which notify the
 * listeners and mark the aggregate finished. Every method that touches the handler dictionary
 * locks on that dictionary.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.util;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Abstract class for historic bars aggregator.
    /// </summary>
    public abstract class AbstractHistoricBarsAggregator : SynchronizedTimerListener
    {
        //Fields.
        protected internal readonly McSession mySession;
        /// <summary>
        /// Maps the key built by GenerateKey to its handler; the dictionary is also the lock object
        /// for every method that reads or changes the set of handlers.
        /// </summary>
        private readonly Dictionary<string, BarsHandler> myBarHandlers;
        private SynchronizedTimer myTimer;
        /// <summary>
        /// Records whether this instance is registered with myTimer, so StartTimer and StopTimer
        /// each add or remove the listener only once.
        /// </summary>
        private bool myIsTimerStarted;
        /// <summary>
        /// Filled and then processed under the lock during a tick.
        /// </summary>
        private HashSet<BarsHandler> myToRemove = new HashSet<BarsHandler>();

        //Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session"></param>
        protected internal AbstractHistoricBarsAggregator(McSession session)
        {
            mySession = session;
            myBarHandlers = new Dictionary<string, BarsHandler>();
            // The timer is only created here; this instance is registered with it later, in
            // StartTimer.
            myTimer = new SynchronizedTimer(50L, SynchronizedTimer.MIN_PRIORITY);
            myIsTimerStarted = false;
        }

        //Methods.
        protected internal abstract BarsHandler CreateBarsHandler(string symbolName,
            Aggregation agg, int intraday, IAdditionalSettings additionalSettings);

        /// <summary>
        /// Builds the short name, a slash, the intraday value, a dot and the symbol, then the
        /// settings key after " -&gt; " when settings are given; for short name S, intraday 5,
        /// symbol ABC and no settings the key is "S/5.ABC".
        /// </summary>
        private static string GenerateKey(Aggregation agg, int intraday, string symbolName, 
            IAdditionalSettings addSett)
        {
            return Aggregation.GetShortName(agg) + "/" + intraday + "." + symbolName + 
                (addSett != null ? " -> " + addSett.GenerateKey() : "");
        }

        /// <summary>
        /// Used to add bar request by symbol name, aggregation, intraday aggregation and additional settings.
        /// </summary>
        /// <param name="dateRequest"></param>
        /// <param name="symbol"></param>
        /// <param name="agg"></param>
        /// <param name="intraday"></param>
        /// <param name="additionalSettings"></param>
        /// <param name="listener"></param>
        public virtual void AddBarRequestFor(DateTime dateRequest, string symbol, Aggregation agg,
            int intraday, IAdditionalSettings additionalSettings, HistoricBarsAggregatorListener listener)
        {
            // The key depends only on the arguments, so it is computed before taking the lock.
            string key = GenerateKey(agg, intraday, symbol, additionalSettings);
            lock (myBarHandlers)
            {
                BarsHandler barsHandler = myBarHandlers.ContainsKey(key) ? myBarHandlers[key] : null;
                if (barsHandler == null)
                {
                    // A handler is created on the first request for a key and stays until
                    // RemoveHistoricBarListener finds it empty or ClearAll runs.
                    barsHandler = CreateBarsHandler(symbol, agg, intraday, additionalSettings);
                    myBarHandlers[key] = barsHandler;
                }
                // Each call wraps its single listener in a new BarRequest; if an idle aggregate
                // already holds a request for the same date, the listener is merged into that one
                // instead.
                BarRequest barRequest = new BarRequest(this, dateRequest, listener);
                barsHandler.AddBarRequest(barRequest);
                // StartTimer is called inside the lock, so myIsTimerStarted changes together with
                // the dictionary contents.
                if (myBarHandlers.Count > 0)
                    StartTimer();
            }
        }

        /// <summary>
        /// Used to add bar request by symbol name, aggregation and intraday data (and consequently additional
        /// settings set to null).
        /// </summary>
        /// <param name="dateRequest"></param>
        /// <param name="symbol"></param>
        /// <param name="agg"></param>
        /// <param name="intraday"></param>
        /// <param name="listener"></param>
        public virtual void AddBarRequestFor(DateTime dateRequest, string symbol, Aggregation agg, 
            int intraday, HistoricBarsAggregatorListener listener)
        {
            // Passing null settings gives a key with no " -> " suffix, so this overload matches
            // only requests that were made without settings.
            AddBarRequestFor(dateRequest, symbol, agg, intraday, null, listener);
        }

        /// <summary>
        /// Used to remove historic bar listener by symbol name, aggregation, intraday and additional settings.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="agg"></param>
        /// <param name="intraday"></param>
        /// <param name="additionalSettings"></param>
        /// <param name="listener"></param>
        public virtual void RemoveHistoricBarListener(string symbol, Aggregation agg, int intraday,
            IAdditionalSettings additionalSettings, HistoricBarsAggregatorListener listener)
        {
            lock (myBarHandlers)
            {
                // The key must equal the one used when the request was added, so the same
                // aggregation, intraday value, symbol and settings must be passed.
                string key = GenerateKey(agg, intraday, symbol, additionalSettings);
                BarsHandler barsHandler = myBarHandlers.ContainsKey(key) ? myBarHandlers[key] : null;
                if (barsHandler != null)
                {
                    // The handler is dropped only when it reports no aggregates left;
                    // RemoveHistoricListener removes only finished aggregates, so a handler whose
                    // downloads are still pending stays in the dictionary.
                    if (barsHandler.RemoveHistoricListener(listener))
                        myBarHandlers.Remove(key);
                }
                // This check also runs when the key was not found, so the timer stops whenever the
                // dictionary is empty.
                if (myBarHandlers.Count == 0)
                    StopTimer();
            }
        }

        /// <summary>
        /// Implementation of interface SynchronizedTimerListener.
        /// </summary>
        public virtual void OnTimerTick()
        {
            // First pass: each handler sends its idle aggregates, and each handler whose
            // aggregates are all finished is collected in myToRemove. A handler with no aggregates
            // also counts as finished.
            lock (myBarHandlers)
            {
                foreach (BarsHandler barsHandler in myBarHandlers.Values)
                {
                    barsHandler.SendRequests();
                    if (barsHandler.Finished)
                    {
                        myToRemove.Add(barsHandler);
                    }
                }
            }
            // Second pass: for each collected handler, every listener of every request is passed
            // to RemoveHistoricListener, which drops finished aggregates left without listeners.
            // AggregatorList, Requests and HistoricBarListeners all return copies, so these
            // removals can change the underlying collections during the loops.
            lock (myBarHandlers)
            if (myToRemove.Count > 0)
            {
                foreach (BarsHandler barsHandlerRemove in myToRemove)
                {
                    foreach (AggregatedBarsRequest aggregatedBarsRequest in barsHandlerRemove.AggregatorList)
                    {
                        foreach (BarRequest barRequest in aggregatedBarsRequest.Requests)
                        {
                            foreach (HistoricBarsAggregatorListener listener in barRequest.HistoricBarListeners)
                            {
                                barsHandlerRemove.RemoveHistoricListener(listener);
                            }
                        }
                    }
                }
                // The set is emptied after each tick, and a handler that is still finished is
                // collected again on the next tick.
                myToRemove.Clear();
            }
        }

        private void StartTimer()
        {
            if (!myIsTimerStarted)
            {
                // Registers with 1000 as the second argument; the flag prevents a second
                // registration while the timer is running.
                myTimer.AddListener(this, 1000);
                myIsTimerStarted = true;
            }
        }

        private void StopTimer()
        {
            if (myIsTimerStarted)
            {
                myTimer.RemoveListener(this);
                myIsTimerStarted = false;
            }
        }

        /// <summary>
        /// This method takes the lock on myBarHandlers, like the other methods that touch
        /// the dictionary.
        /// </summary>
        protected internal virtual void ClearAll()
        {
            // Removes every listener from every handler, then drops all handlers and stops the
            // timer, all under the lock that OnTimerTick also takes, so a tick cannot interleave
            // with the clearing.
            lock (myBarHandlers)
            {
                foreach (BarsHandler barsHandler in myBarHandlers.Values)
                {
                    foreach (AggregatedBarsRequest aggregatedBarsRequest in barsHandler.AggregatorList)
                    {
                        foreach (BarRequest barRequest in aggregatedBarsRequest.Requests)
                        {
                            foreach (HistoricBarsAggregatorListener listener in barRequest.HistoricBarListeners)
                            {
                                barsHandler.RemoveHistoricListener(listener);
                            }
                        }
                    }
                }
                myBarHandlers.Clear();
                StopTimer();
            }
        }

        //Interface.
        internal enum AggregatorState
        {
            /// <summary>
            /// Idle: the aggregate still accepts bar requests and will be sent on the next tick
            /// whose context is Ok.
            /// </summary>
            M_IDLE,
            /// <summary>
            /// Set just before SendRealRequest; from then on the aggregate refuses new requests and
            /// is not sent again.
            /// </summary>
            M_SENDING,
            /// <summary>
            /// Set by OnDataDownloaded and OnDataError; only aggregates in this state can be
            /// removed by RemoveHistoricListener.
            /// </summary>
            M_FINISHED,
            M_DISCONNECTED
        }

        /// <summary>
        /// GenerateKey gives the suffix that separates handler keys, so two settings objects with
        /// the same key share one handler.
        /// </summary>
        public interface IAdditionalSettings
        {
            string GenerateKey();
        }

        /// <summary>
        /// SendRequests sends only when Ok is true; otherwise idle aggregates stay idle and are
        /// tried again on a later tick.
        /// </summary>
        public interface IBarsAggregatorContext
        {
            bool Ok { get; }
        }

        //Abstract classes.

        public abstract class BarsHandler
        {
            private readonly AbstractHistoricBarsAggregator outerInstance;
            internal string mySymbol;
            internal Aggregation myAggregation;
            internal int myIntraday;
            internal IAdditionalSettings myAdditionalSettings;

            /// <summary>
            /// Kept in insertion order; AddBarRequest tries the aggregates in this order, so a
            /// request joins the earliest one that accepts it.
            /// </summary>
            internal readonly List<AggregatedBarsRequest> myAggregatorList;

            //Constructor.

            public BarsHandler(AbstractHistoricBarsAggregator outerInstance, Aggregation agg, int intraday,
                string symbolName, IAdditionalSettings additionalSettings)
            {
                this.outerInstance = outerInstance;
                myAggregatorList = new List<AggregatedBarsRequest>();
                myAggregation = agg;
                myIntraday = intraday;
                mySymbol = symbolName;
                myAdditionalSettings = additionalSettings;
            }

            public string Symbol => mySymbol;

            public Aggregation Aggregation => myAggregation;

            public int IntradayAggregation => myIntraday;

            public IAdditionalSettings AdditionalSettings => myAdditionalSettings;

            /// <summary>
            /// Returns a copy, so callers can iterate it while RemoveHistoricListener changes the
            /// list.
            /// </summary>
            public List<AggregatedBarsRequest> AggregatorList
                => new List<AggregatedBarsRequest>(myAggregatorList);

            /// <summary>
            /// True when every aggregate is finished, including when the list is empty.
            /// </summary>
            public bool Finished
            {
                get
                {
                    foreach (AggregatedBarsRequest aggregator in myAggregatorList)
                    {
                        if (!aggregator.Finished)
                            return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Seeds an empty list with one aggregate, offers the request to each aggregate, and
            /// creates a new aggregate only if all refuse. For daily bars covering 10 Jan to 12
            /// Jan, the window is 31 Dec to 22 Jan, so a request for 25 Jan starts a new aggregate.
            /// </summary>
            public void AddBarRequest(BarRequest barRequest)
            {
                if (myAggregatorList.Count == 0)
                    myAggregatorList.Add(CreateAggregatedBarsRequest());
                foreach (AggregatedBarsRequest aggregator in myAggregatorList)
                {
                    if (aggregator.AggregateBarRequest(barRequest))
                        return;
                }

                AggregatedBarsRequest newAggregator = CreateAggregatedBarsRequest();
                // A fresh aggregate is idle and empty, so it always accepts this first request.
                newAggregator.AggregateBarRequest(barRequest);
                myAggregatorList.Add(newAggregator);
            }

            /// <summary>
            /// Considers only finished aggregates, removes the listener from all their requests,
            /// and drops an aggregate once no request remains; unfinished aggregates keep the
            /// listener. Returns true when the handler has no aggregates left.
            /// </summary>
            public bool RemoveHistoricListener(HistoricBarsAggregatorListener listener)
            {
                List<AggregatedBarsRequest> removed = new List<AggregatedBarsRequest>();
                foreach (AggregatedBarsRequest aggregator in myAggregatorList)
                {
                    // The && short-circuits, so the listener is never removed from an aggregate
                    // that is not finished.
                    if (aggregator.Finished && aggregator.RemoveHistoricBarListener(listener))
                        removed.Add(aggregator);
                }
                if (removed.Count > 0)
                {
                    // Aggregates are removed after the scan, because the list cannot be changed
                    // while it is being enumerated.
                    foreach (AggregatedBarsRequest request in removed)
                    {
                        myAggregatorList.Remove(request);
                        OnRemovedAggregatedBarsRequest(request);
                    }
                }
                return myAggregatorList.Count == 0;
            }

            protected internal abstract AggregatedBarsRequest CreateAggregatedBarsRequest();

            protected internal abstract void OnRemovedAggregatedBarsRequest(
                AggregatedBarsRequest aggBarsRequestRemoved);

            public void SendRequests()
            {
                // The context is prepared once per call and shared by all aggregates.
                IBarsAggregatorContext context = PrepareBarsAggregatorContext();
                if (context.Ok)
                {
                    foreach (AggregatedBarsRequest aggregation in myAggregatorList)
                    {
                        // DoBeforeSendingRequest runs for every aggregate on each tick, while
                        // SendRequest does nothing unless the aggregate is idle.
                        DoBeforeSendingRequest(aggregation);
                        aggregation.SendRequest(context, myAggregation, myIntraday);
                    }
                }
            }

            protected internal abstract IBarsAggregatorContext PrepareBarsAggregatorContext();

            protected internal abstract void DoBeforeSendingRequest(AggregatedBarsRequest aggregator);
        }

        public class BarRequest
        {
            private readonly AbstractHistoricBarsAggregator outerInstance;
            internal readonly DateTime myDateRequest;
            /// <summary>
            /// A set, so the same listener added twice is held once.
            /// </summary>
            internal HashSet<HistoricBarsAggregatorListener> myHistoricBarListeners;

            //Constructor.

            public BarRequest(AbstractHistoricBarsAggregator outerInstance, DateTime dateRequest,
                HistoricBarsAggregatorListener listener)
            {
                this.outerInstance = outerInstance;
                myDateRequest = dateRequest;
                myHistoricBarListeners = new HashSet<HistoricBarsAggregatorListener>();
                myHistoricBarListeners.Add(listener);
            }

            public DateTime DateRequest => myDateRequest;

            public void AppendHistoricBarListeners(ICollection<HistoricBarsAggregatorListener> listeners)
            {
                myHistoricBarListeners.UnionWith(listeners);
            }

            /// <summary>
            /// Returns a copy, so callers can iterate it while listeners are removed.
            /// </summary>
            public HashSet<HistoricBarsAggregatorListener> HistoricBarListeners =>
                new HashSet<HistoricBarsAggregatorListener>(myHistoricBarListeners);

            /// <summary>
            /// Returns true when the set is empty afterwards, also when the listener was not
            /// present.
            /// </summary>
            public bool RemoveHistoricBarListener(HistoricBarsAggregatorListener listener)
            {
                if (myHistoricBarListeners.Count > 0 && myHistoricBarListeners.Contains(listener))
                    myHistoricBarListeners.Remove(listener);
                return myHistoricBarListeners.Count == 0;
            }

            public void NotifyHistoricBarListenersOnBarDownloaded(IAdditionalSettings settings,
                List<GenericBarData> bar)
            {
                // Iterates a copy, so a listener can remove itself during its own callback.
                foreach (HistoricBarsAggregatorListener listener in 
                    new HashSet<HistoricBarsAggregatorListener>(myHistoricBarListeners))
                {
                    listener.OnFlexBarData(myDateRequest, settings, bar);
                }
            }
        }

        public abstract class AggregatedBarsRequest
        {
            private readonly AbstractHistoricBarsAggregator outerInstance;
            internal string mySymbolName;
            /// <summary>
            /// Width of the date window around the current range; for any aggregation not listed it
            /// stays 0, so only dates between the current minimum and maximum are accepted.
            /// </summary>
            internal int myAllowableDays;
            /// <summary>
            /// Keyed by exact DateTime, so two requests that differ only in time of day are
            /// separate entries.
            /// </summary>
            internal Dictionary<DateTime, BarRequest> myBarRequests;
            internal DateTime myMinDate;
            internal DateTime myMaxDate;
            internal DateTime myLowerDate;
            internal DateTime myUpperDate;
            /// <summary>
            /// Stays -1 until sent, then holds the value returned by SendRealRequest, which is
            /// exposed as ClientData.
            /// </summary>
            internal int myRequestID;
            /// <summary>
            /// Volatile, so a state change written on one thread is seen by other threads reading
            /// Finished or calling SendRequest.
            /// </summary>
            internal volatile AggregatorState myState;
            internal IAdditionalSettings myAdditionalSettings;

            public AggregatedBarsRequest(AbstractHistoricBarsAggregator outerInstance, string symbolName,
                Aggregation agg, IAdditionalSettings settings)
            {
                this.outerInstance = outerInstance;
                mySymbolName = symbolName;
                if (agg == Aggregation.INTRADAY)
                    myAllowableDays = 2;
                else if (agg == Aggregation.DAILY)
                    myAllowableDays = 10;
                else if (agg == Aggregation.WEEKLY)
                    myAllowableDays = 70;
                else if (agg == Aggregation.MONTHLY)
                    myAllowableDays = 310;
                else if (agg == Aggregation.QUARTERLY)
                    myAllowableDays = 730;
                else if (agg == Aggregation.YEARLY)
                    myAllowableDays = 3650;
                myBarRequests = new Dictionary<DateTime, BarRequest>();
                myMinDate = new DateTime();
                myMaxDate = new DateTime();
                myLowerDate = new DateTime();
                myUpperDate = new DateTime();
                myAdditionalSettings = settings;
                myRequestID = -1;
                myState = AggregatorState.M_IDLE;
            }

            public virtual DateTime MinDate => myMinDate;

            public virtual DateTime MaxDate => myMaxDate;

            public virtual int ClientData => myRequestID;

            public virtual string Symbol => mySymbolName;

            public virtual HashSet<BarRequest> Requests => new HashSet<BarRequest>(myBarRequests.Values);

            public virtual bool Finished => myState == AggregatorState.M_FINISHED;

            /// <summary>
            /// Only idle aggregates accept requests. The first request sets the range; a request
            /// for a date already held merges its listeners; any other date is accepted if it lies
            /// within the range widened by myAllowableDays on both sides, and the range grows to
            /// include it. For weekly bars with range 1 Mar to 1 Apr, a date up to 70 days before
            /// or after is accepted.
            /// </summary>
            public bool AggregateBarRequest(BarRequest barRequest)
            {
                if (myState != AggregatorState.M_IDLE)
                    return false;
                DateTime qualifiedDateOfRequest = barRequest.DateRequest;
                if (myBarRequests.Count == 0)
                {
                    myBarRequests[qualifiedDateOfRequest] = barRequest;
                    myMinDate = qualifiedDateOfRequest;
                    myMaxDate = qualifiedDateOfRequest;
                    return true;
                }
                
                myBarRequests.TryGetValue(qualifiedDateOfRequest, out BarRequest existing);
                if (existing != null)
                {                    
                    // Merges into the existing request instead of replacing it, so the listeners
                    // already registered for that date keep receiving data.
                    existing.AppendHistoricBarListeners(barRequest.HistoricBarListeners);
                    return true;
                }
                
                myLowerDate = myMinDate;
                myLowerDate -= TimeSpan.FromDays(myAllowableDays);
                myUpperDate = myMaxDate;
                myUpperDate += TimeSpan.FromDays(myAllowableDays);
                // Both bounds are inclusive.
                if (qualifiedDateOfRequest >= myLowerDate && qualifiedDateOfRequest <= myUpperDate)
                {
                    myBarRequests[qualifiedDateOfRequest] = barRequest;
                    if (qualifiedDateOfRequest < myMinDate)
                        myMinDate = qualifiedDateOfRequest;
                    else if (qualifiedDateOfRequest > myMaxDate)
                        myMaxDate = qualifiedDateOfRequest;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Removes the listener from every request, then drops requests left with no listeners
            /// after the scan; returns true when no request remains.
            /// </summary>
            public bool RemoveHistoricBarListener(HistoricBarsAggregatorListener listener)
            {
                HashSet<DateTime> emptyRequests = new HashSet<DateTime>();
                foreach (DateTime dt in myBarRequests.Keys)
                {
                    if (myBarRequests[dt].RemoveHistoricBarListener(listener))
                        emptyRequests.Add(dt);
                }
                if (emptyRequests.Count > 0)
                {
                    foreach (DateTime dt in emptyRequests)
                        myBarRequests.Remove(dt);
                }
                return myBarRequests.Count == 0;
            }

            public void SendRequest(IBarsAggregatorContext context, Aggregation aggregation, int intraday)
            {
                if (myState == AggregatorState.M_IDLE)
                {
                    // The state moves before the real request is made, so a second call or a new
                    // request is refused even while SendRealRequest is still running; nothing in
                    // this class returns the state to idle.
                    myState = AggregatorState.M_SENDING;
                    myRequestID = SendRealRequest(context, aggregation, intraday);
                }
            }

            protected internal abstract int SendRealRequest(IBarsAggregatorContext context, 
                Aggregation aggregation, int intraday);

            /// <summary>
            /// Collects the distinct listeners across all requests so each is called once, with
            /// DateTime.MinValue instead of the individual request dates and with the aggregate's
            /// settings, then marks the aggregate finished so its handler can drop it on a later
            /// tick.
            /// </summary>
            protected internal void OnDataDownloaded(List<GenericBarData> barData)
            {
                HashSet<HistoricBarsAggregatorListener> allListeners = new HashSet<HistoricBarsAggregatorListener>();
                foreach (BarRequest request in myBarRequests.Values)
                {
                    allListeners.UnionWith(request.HistoricBarListeners);
                }
                foreach (HistoricBarsAggregatorListener listener in allListeners)
                {
                    listener.OnFlexBarData(DateTime.MinValue, myAdditionalSettings, barData);
                }
                myState = AggregatorState.M_FINISHED;
            }

            protected internal void OnDataError()
            {
                // An error reaches the same listeners as an empty bar list, so they see the same
                // callback as for a successful download.
                OnDataDownloaded(new List<GenericBarData>());
                myState = AggregatorState.M_FINISHED;
            }
        }
    }
}
