using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.dallezo.util;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Resolves symbol and root aliases in batches, caches the answers, and answers each caller
    /// once every item it asked about is known.
    /// </summary>
    public class McAliasInfoManager : CommunicationEventsAdapter, SynchronizedTimerListener, IDisposable
    {
        private McSession mySession;
        /// <summary>
        /// symbol to alias map
        /// </summary>
        private Dictionary<string, string> mySymbols = new Dictionary<string, string>();
        /// <summary>
        /// root to alias map
        /// </summary>
        private Dictionary<string, string> myRoots = new Dictionary<string, string>();
        /// <summary>
        /// checks if some work is in progress for this symbol 
        /// </summary>
        private HashSet<string> myPendingSymbols = new HashSet<string>();
        /// <summary>
        /// checks if some work is in progress for this root 
        /// </summary>
        private HashSet<string> myPendingRoots = new HashSet<string>();
        /// <summary>
        /// requests backed out so far
        /// </summary>
        private Dictionary<AliasRequest, Action<Dictionary<string, string>>> myCallbacks
            = new Dictionary<AliasRequest, Action<Dictionary<string, string>>>();

        private SynchronizedTimer myTimer;
        private DateTime myLastClearTime = DateTime.UtcNow;

        private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(McAliasInfoManager));

        /// <summary>
        /// if no processing will be used, each requested symbol will be returned here
        /// </summary>
        private static bool ourAliasProcessing = true;

        private DateTime myLastRequestTime = DateTime.MinValue;
        private DateTime myLastReplyTime = DateTime.MinValue;

        public McAliasInfoManager(McSession session)
        {
            mySession = session;
            mySession.AddCommunicationEventsListener(this);

            // A 1 s timer with a 5 s listener interval drives the reply timeout check and the
            // two-hour cache flush.
            myTimer = new SynchronizedTimer(1000, ThreadPriority.Normal);
            myTimer.AddListener(this, 5000);
            myLastClearTime = DateTime.UtcNow;
        }

        public void Dispose()
        {
            lock (this)
            {
                if (myTimer != null)
                {
                    myTimer.RemoveListener(this);
                    myTimer = null;
                }

                mySession.RemoveCommunicationEventsListener(this);
            }
        }

        /// <summary>
        /// a callbac kwill be executed at the end when all symbols will be known or not
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="forRoots"></param>
        /// <param name="callback"></param>
        public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
        {
            if (!ourAliasProcessing)
            {
                // With processing off, every item maps to itself, untrimmed, and no lock or cache
                // is involved.
                MessageQueuePoster.Post(callback, generateNoProcessingReplyFor(symbols, forRoots));
                return;
            }

            lock (this)
            {
                /// we will get all the unhandled symbols
                var toRequest = new List<string>();
                /// items for which request was made but reply did not arrive so we assume that 
                //they are pending.
                var pendingAlias = new List<string>();

                // Roots and symbols are cached and tracked separately, so the same text can
                // resolve differently as a root and as a symbol.
                var cache = forRoots ? myRoots : mySymbols;
                var pending = forRoots ? myPendingRoots : myPendingSymbols;

                ///----------=====================fill fetch and find pending items
                foreach (string item in symbols)
                {
                    /// if nothing we return there
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }

                    // Keys are trimmed and upper-cased. Replies are stored under requestedSymbol
                    // as given, so cache hits rely on the server echoing the normalized form.
                    var cleanItem = item.Trim().ToUpperInvariant();
                    if (cache.ContainsKey(cleanItem))
                    {
                        continue;
                    }

                    /// if it is an agg, there is no reason converting
                    if (cleanItem.StartsWith("AGG@"))
                    {
                        // AGG@ items are cached as mapping to themselves and never sent to the
                        // server.
                        cache[cleanItem] = cleanItem;
                    }
                    else if (pending.Contains(cleanItem))
                    {
                        // Already requested by an earlier caller: this request waits on that reply
                        // instead of asking again.
                        pendingAlias.Add(cleanItem);
                    }
                    else
                    {
                        toRequest.Add(cleanItem);
                    }
                }

                /// if we have no pending, there no requests to send and answers are there, no need to wait
                /// so we can answer right away
                if (toRequest.Count == 0 && pendingAlias.Count == 0)
                {
                    // Everything is already cached, so the callback is answered at once.
                    // generateReplyFor expects every non-blank item to be present in the cache.
                    MessageQueuePoster.Post(callback, generateReplyFor(symbols, forRoots));
                    return;
                }

                /// else create the request object, it contains what we requested and what is pregnding at the moment 
                var ownItems = new HashSet<string>(toRequest);
                ownItems.UnionWith(pendingAlias);

                // The request waits on both items it sends now and items someone else already
                // sent, so it completes only when all of them arrive.
                var request = new AliasRequest(symbols, forRoots, ownItems);
                myCallbacks[request] = callback;

                /// accumulate what should be cleaned, ie what we fetched along with symbol was requested before
                pending.UnionWith(toRequest);

                if (toRequest.Count > 0)
                {
                    log.debug("Sending alias request for " + toRequest.Count + (forRoots ? " roots" : " symbols"));
                    // The request time starts the 5 s reply timeout checked in OnTimerTick.
                    myLastRequestTime = DateTime.UtcNow;
                    mySession.SendAliasRequests(toRequest, forRoots);
                }
            }
        }

        /// <summary>
        /// should be called under lock
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="forRoots"></param>
        /// <returns></returns>
        private Dictionary<string, string> generateReplyFor(IEnumerable<string> symbols, bool forRoots)
        {
            lock (this)
            {
                var reply = new Dictionary<string, string>();

                /// we expect everythinmg to be there
                foreach (var symbol in symbols)
                {
                    /// if nothing we return there
                    if (string.IsNullOrWhiteSpace(symbol))
                    {
                        continue;
                    }

                    var cleanItem = symbol.Trim().ToUpperInvariant();
                    // Throws KeyNotFoundException if an item was never cached, for example after
                    // clearCachedData emptied the maps.
                    reply[cleanItem] = forRoots ? myRoots[cleanItem] : mySymbols[cleanItem];
                }

                return reply;
            }
        }

        /// <summary>
        /// if alias processing is turned off, we can return proper values right away
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="forRoots"></param>
        /// <returns></returns>
        private Dictionary<string, string> generateNoProcessingReplyFor(IEnumerable<string> symbols, bool forRoots)
        {
            lock (this)
            {
                var reply = new Dictionary<string, string>();

                /// everything maps to itself
                foreach (var symbol in symbols)
                {
                    /// if nothing we return there
                    if (string.IsNullOrWhiteSpace(symbol))
                    {
                        continue;
                    }

                    reply[symbol] = symbol;
                }

                return reply;
            }
        }

        /// <summary>
        /// accumulate info as info is available
        /// </summary>
        /// <param name="requestedSymbol"></param>
        /// <param name="aliasSymbol"></param>
        /// <param name="timeStamp"></param>
        /// <param name="isRoot"></param>
        /// <param name="isMandatory"></param>
        public override void OnAliasInfoReceived(string requestedSymbol, string aliasSymbol, 
            DateTime timeStamp, bool isRoot, bool isMandatory)
        {
            lock (this)
            {
                myLastReplyTime = DateTime.UtcNow;
                if (isRoot)
                {
                    // Root aliases are stored as received; for symbols, a non-mandatory alias is
                    // stored as mapping to the symbol itself.
                    myRoots[requestedSymbol] = aliasSymbol;
                    myPendingRoots.Remove(requestedSymbol);
                    /// check if this item has completed request
                    foreach (var request in myCallbacks.Keys)
                    {
                        /// if root requested, remove it from to look after
                        if (request.Pending.Contains(requestedSymbol))
                        {
                            request.Pending.Remove(requestedSymbol);
                        
                            /// check if it was the last item
                            if (request.Pending.Count == 0)
                            {
                                // Completion is posted rather than run here, because
                                // processFinishedRequest removes from myCallbacks, which cannot
                                // change while it is being enumerated.
                                MessageQueuePoster.Post(new Action<AliasRequest>(processFinishedRequest), request);
                            }
                        }
                    }
                }
                else
                {
                    mySymbols[requestedSymbol] = isMandatory ? aliasSymbol : requestedSymbol;
                    myPendingSymbols.Remove(requestedSymbol);

                    /// check if this item has completed request
                    foreach (var request in myCallbacks.Keys)
                    {
                        /// if root requested, remove it from to look after
                        if (request.Pending.Contains(requestedSymbol))
                        {
                            request.Pending.Remove(requestedSymbol);

                            /// check if it was the last item
                            if (request.Pending.Count == 0)
                            {
                                MessageQueuePoster.Post(new Action<AliasRequest>(processFinishedRequest), request);
                            }

                        }
                    }
                }
            }
        }

        private void processFinishedRequest(AliasRequest rq)
        {
            lock (this)
            {
                /// if request was processed in the meanwhile, we are done here
                if (!myCallbacks.ContainsKey(rq))
                {
                    return;
                }

                MessageQueuePoster.Post(myCallbacks[rq], generateReplyFor(rq.Items, rq.ForRoots));
                myCallbacks.Remove(rq);
            }
        }

        /// <summary>
        /// called when processing has been exausted and we go manual here
        /// </summary>
        private void forceFinishAllRequests()
        {
            lock (this)
            {
                foreach(var rq in myCallbacks.Keys)
                {
                    MessageQueuePoster.Post(myCallbacks[rq], generateNoProcessingReplyFor(rq.Items, rq.ForRoots));
                }
                
                myCallbacks.Clear();
            }
        }

        public void OnTimerTick()
        {
            /// after way too long time, blow away all the cache 
            if ((DateTime.UtcNow - myLastClearTime).TotalMinutes > 120)
            {
                MessageQueuePoster.Post(new Action(clearCachedData));
            }

            if (ourAliasProcessing && myLastRequestTime != DateTime.MinValue)
            {
                if ((DateTime.UtcNow - myLastRequestTime).TotalSeconds > 5d)
                {
                    // Time out only if no reply has ever arrived or the last reply is older than
                    // the last request.
                    if (myLastReplyTime == DateTime.MinValue || myLastRequestTime > myLastReplyTime)
                    {
                        /// no reply in 5 seconds. We turn off processing and let it be
                        log.error("Turning off alias processing");
                        // The flag is static, so this turns off alias processing for every manager
                        // in the process, and nothing here turns it back on.
                        ourAliasProcessing = false;
                        forceFinishAllRequests();
                    }
                } 
            }
        }

        /// <summary>
        /// do a regular cleanup, that helps with mem
        /// </summary>
        private void clearCachedData()
        {
            lock (this)
            {
                /// if there are pending items, do nothing
                /// this is to avoid partial clear
                /// it could not be,but anyway
                if (myPendingRoots.Count > 0 || myPendingSymbols.Count > 0 || myCallbacks.Count > 0)
                {
                    return;
                }

                myLastClearTime = DateTime.UtcNow;
                mySymbols.Clear();
                myRoots.Clear();
            }
        }
    }
}
