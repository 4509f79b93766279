/*
 * Decides whether a futures symbol can expire and rewrites its year part into a live or an expired
 * form by comparing its month and year with the front contract of its root. ResolvableRoot finds
 * the front contract by requesting the continuous record "root 1!" and parsing its FORWARD_SYMBOL
 * field. While that request runs, the root sits in myRootsToResolve and callers register an
 * IFuturesResolverListener for the answer. OnFuturesResolved notifies those listeners and moves
 * the root to myRoots, where later lookups are answered at once. Initialize starts a timer that
 * re-requests roots whose last update is more than four hours old. RootsToIgnore lists exchanges
 * and roots that are never treated as expiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace EvbeRix
{
    public class ELJFuturesResolver
    {
        /// <summary>
        /// Semicolon-separated text kept as given, and compared with the next value to skip a
        /// reparse.
        /// </summary>
        private string myRootsToIgnore = null;
        /// <summary>
        /// Both sets are rebuilt from RootsToIgnore on every change and hold upper-cased entries.
        /// </summary>
        SortedSet<string> myNotExpiringExchanges = new SortedSet<string>();
        SortedSet<string> myNotExpiringRoots = new SortedSet<string>();

        /// <summary>
        /// Roots whose front contract is known. Entries are added only by OnFuturesResolved.
        /// </summary>
        private Dictionary<string, ResolvableRoot> myRoots = new Dictionary<string, ResolvableRoot>();
        /// <summary>
        /// Roots that are registered but have no front contract yet.
        /// </summary>
        private Dictionary<string, ResolvableRoot> myRootsToResolve = new Dictionary<string, ResolvableRoot>();

        /// <summary>
        /// Maps each listener to one root. A listener must be removed before it is registered
        /// again, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<IFuturesResolverListener, ResolvableRoot> myListenersToRoots = new Dictionary<IFuturesResolverListener, ResolvableRoot>();

        private ELJKit myKit;

        System.Threading.Timer myTimer = null;

        public ELJFuturesResolver(ELJKit kit)
        {
            myKit = kit;
        }

        public void Initialize()
        {
            // Repeated calls keep the first timer. The first tick comes at once and later ticks
            // every 60000 ms.
            if (myTimer == null)
            {
                myTimer = new System.Threading.Timer(OnTimer);
                myTimer.Change(0, 60000);
            }
        }

        /// <summary>
        /// Stops the timer first so no new refresh is posted, then cancels every outstanding record
        /// request in both maps.
        /// </summary>
        public void Deinitialize()
        {
            if (myTimer != null)
            {
                myTimer.Dispose();
                myTimer = null;
            }

            lock (this)
            {
                foreach (ResolvableRoot rr in myRoots.Values)
                {
                    rr.AbortUpdate();
                }
                foreach (ResolvableRoot rr in myRootsToResolve.Values)
                {
                    rr.AbortUpdate();
                }
            }
        }

        public string RootsToIgnore
        {
            get
            {
                return myRootsToIgnore;
            }
            set
            {
                if (myRootsToIgnore == value)
                    return;

                lock (this)
                {
                    myRootsToIgnore = value;
                    myNotExpiringExchanges = new SortedSet<string>();
                    myNotExpiringRoots = new SortedSet<string>();

                    // A null or blank value leaves both sets empty.
                    if (String.IsNullOrWhiteSpace(myRootsToIgnore))
                        return;
                    // For example "CL;-CME;(^Z.*)" puts CME into myNotExpiringExchanges and both
                    // "CL" and "(^Z.*)" into myNotExpiringRoots.
                    string[] ids = myRootsToIgnore.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ids.Length == 0)
                        return;

                    foreach (string id in ids)
                    {
                        // A leading "-" marks an exchange code. A lone "-" is ignored.
                        if (id.StartsWith("-"))
                        {
                            if (id.Length > 1 && !myNotExpiringExchanges.Contains(id.Substring(1).ToUpperInvariant()))
                                myNotExpiringExchanges.Add(id.Substring(1).ToUpperInvariant());
                        }
                        else
                            myNotExpiringRoots.Add(id.ToUpperInvariant());
                    }
                }
            }
        }

        private void OnTimer(object state)
        {
            // The timer thread only posts. The refresh itself runs from the message queue.
            MessageQueuePoster.Post(new Action(RefreshRoots));
        }

        private void RefreshRoots()
        {
            List<ResolvableRoot> roots;
            lock (this)
            {
                // Copied under the lock so Refresh runs without holding it.
                roots = new List<ResolvableRoot>(myRoots.Values.ToList());
            }
            foreach (ResolvableRoot root in roots)
            {
                // Roots with a request in flight are skipped. The rest are refreshed once their
                // last update is more than four hours old.
                if (!root.IsResolving && DateTime.UtcNow - TimeSpan.FromHours(4) > root.LastUpdateTime)
                {
                    root.Refresh(this.Kit);
                }
            }
        }

        internal SymbolName MakeResolvedSymbolName(SymbolName s, bool isExpired)
        {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(s.Decoded, false);
            return MakeResolvedSymbolName(s, seg, isExpired);
        }

        /// <summary>
        /// The expired form writes the four digits of ExpYear over the year part. The live form
        /// keeps YearChar.Right(2) from 2018 on and YearChar.Right(1) before that, and leaves a
        /// two-character year from 2018 on unchanged. Text before YearPos and after the year part
        /// is kept.
        /// </summary>
        internal SymbolName MakeResolvedSymbolName(SymbolName s, ESignalSymbolNameSegmenter snseg, bool isExpired)
        {
            string orgName = s.Decoded;

            if (CanExpire(snseg) == false)
                return s;

            if (snseg.IsExpired || isExpired)
            {
                // A four-character year is already in the expired form.
                if (snseg.YearChar.Length == 4)
                    return s;

                // For example a two-character year at YearPos, with ExpYear 2025, is replaced by
                // "2025".
                return new SymbolName(orgName.Substring(0, snseg.YearPos) + snseg.ExpYear + orgName.Substring(snseg.YearPos + snseg.YearChar.Length));
            }

            // make live
            if (snseg.YearChar.Length < 2)
                return s;

            // make sure we fix up yearChar correctly
            if (snseg.YearChar.Length == 2 && snseg.ExpYear >= 2018)
                return s;

            string yearString = snseg.YearChar.Right(snseg.ExpYear >= 2018 ? 2 : 1);

            return new SymbolName(orgName.Substring(0, snseg.YearPos)
                + yearString
                + orgName.Substring(snseg.YearPos + snseg.YearChar.Length));
        }

        public bool CanExpire(SymbolName s)
        {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(s.Decoded, false);
            return CanExpire(seg);
        }

        public bool CanExpire(ESignalSymbolNameSegmenter snseg)
        {
            // Month, year and year position must all be parsed, and a symbol with a call/put
            // character never expires.
            if (snseg.ExpMonth == -1 || snseg.ExpYear == -1 || snseg.YearPos == -1 || snseg.CallPutChar != null)
                return false;

            if (!String.IsNullOrWhiteSpace(snseg.ExchangeCode) && myNotExpiringExchanges.Contains(snseg.ExchangeCode))
                return false;
            // An entry that starts with "(" is also used as a regular expression. IsMatch is
            // unanchored, so it matches anywhere in the root.
            if (myNotExpiringRoots.Contains(snseg.Root) ||
                myNotExpiringRoots.Any(r => r.StartsWith("(") && Regex.IsMatch(snseg.Root, r)))
                return false;

            return true;
        }

        /// <summary>
        /// True only for an expiring, non-S2F contract that expires in the current or the next
        /// month.
        /// </summary>
        public bool ShouldResolve(ESignalSymbolNameSegmenter snseg)
        {
            if (ELJS2F.IsS2FSymbol(new SymbolName(snseg.Symbol)))
                return false;

            if (CanExpire(snseg) == false)
                return false;

            DateTime now = DateTime.UtcNow.Date;

            // A past year is rejected here, before the month difference is taken.
            if (snseg.ExpYear < now.Year)
                return false;

            // For example with today in March 2025, March 2025 gives 0 and April 2025 gives 1, so
            // both resolve. May gives 2 and February gives -1, so neither does.
            int deltaMonths = snseg.ExpYear * 12 + snseg.ExpMonth - now.Year * 12 - now.Month;

            return deltaMonths == 0 || deltaMonths == 1;
        }

        public bool IsResolved(SymbolName s, IFuturesResolverListener l = null)
        {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(s.Decoded, false);
            return IsResolved(s, seg, l);
        }

        /// <summary>
        /// Returns true when the answer is known now, and then calls the listener synchronously.
        /// Returns false while the root's front contract is pending, and in that case the listener
        /// is queued on the root.
        /// </summary>
        public bool IsResolved(SymbolName s, ESignalSymbolNameSegmenter snseg, IFuturesResolverListener l = null)
        {
            if (CanExpire(snseg) == false)
            {
                if (l != null)
                {
                    l.FuturesResolved(s, s);
                }
                return true;
            }

            if (myRoots.ContainsKey(snseg.Root))
            {
                if (l != null)
                {
                    bool expired = myRoots[snseg.Root].IsExpired(snseg.ExpMonth, snseg.ExpYear);

                    l.FuturesResolved(s, MakeResolvedSymbolName(s, expired));
                }
                return true;
            }

            // The first request for a root creates it and starts its record request right away.
            if (!myRootsToResolve.ContainsKey(snseg.Root))
            {
                lock (this)
                {
                    ResolvableRoot rr = new ResolvableRoot(this, snseg.Root);
                    myRootsToResolve.Add(snseg.Root, rr);
                    rr.Resolve(this.Kit);

                    if (l != null)
                    {
                        // Both candidate names are computed now, so NotifyListeners only has to
                        // choose one of them.
                        rr.AddListener(l, s,
                            snseg.ExpMonth, snseg.ExpYear,
                            MakeResolvedSymbolName(s, snseg, false),
                            MakeResolvedSymbolName(s, snseg, true));

                        myListenersToRoots.Add(l, rr);
                    }
                }
            }
            else
            {
                if (l != null)
                {
                    ResolvableRoot rr = myRootsToResolve[snseg.Root];

                    rr.AddListener(l, s,
                        snseg.ExpMonth, snseg.ExpYear,
                        MakeResolvedSymbolName(s, snseg, false),
                        MakeResolvedSymbolName(s, snseg, true));

                    myListenersToRoots.Add(l, rr);
                }
            }

            // False: the listener, if one was given, hears later through NotifyListeners.
            return false;
        }

        /// <summary>
        /// Lookup only. Unknown or pending roots give back s unchanged, and no request is started.
        /// </summary>
        public SymbolName GetResolvedSymbolName(SymbolName s, ESignalSymbolNameSegmenter snseg)
        {
            if (CanExpire(snseg) == false)
                return s;

            if (myRoots.ContainsKey(snseg.Root))
            {
                bool expired = myRoots[snseg.Root].IsExpired(snseg.ExpMonth, snseg.ExpYear);
                return MakeResolvedSymbolName(s, snseg, expired);
            }

            return s;
        }

        public void AddResolverListener(SymbolName s, IFuturesResolverListener l)
        {
            ESignalSymbolNameSegmenter snseg = new ESignalSymbolNameSegmenter(s.Decoded, false);
            AddResolverListener(s, snseg, l);
        }

        /// <summary>
        /// Follows the same branches as IsResolved but returns nothing. l is called without a null
        /// check in the first two branches, and this method does not call Resolve on a root it
        /// creates.
        /// </summary>
        public void AddResolverListener(SymbolName s, ESignalSymbolNameSegmenter snseg, IFuturesResolverListener l)
        {
            if (CanExpire(snseg) == false)
            {
                l.FuturesResolved(s, s);
                return;
            }

            if (myRoots.ContainsKey(snseg.Root))
            {
                bool expired = myRoots[snseg.Root].IsExpired(snseg.ExpMonth, snseg.ExpYear);
                l.FuturesResolved(s, MakeResolvedSymbolName(s, expired));
                return;
            }

            if (!myRootsToResolve.ContainsKey(snseg.Root))
            {
                lock (this)
                {
                    ResolvableRoot rr = new ResolvableRoot(this, snseg.Root);
                    myRootsToResolve.Add(snseg.Root, rr);
                    if (l != null)
                    {
                        rr.AddListener(l, s,
                            snseg.ExpMonth, snseg.ExpYear,
                            MakeResolvedSymbolName(s, snseg, false),
                            MakeResolvedSymbolName(s, snseg, true));

                        myListenersToRoots.Add(l, rr);
                    }
                }
            }
            else
            {
                if (l != null)
                {
                    ResolvableRoot rr = myRootsToResolve[snseg.Root];

                    rr.AddListener(l, s,
                        snseg.ExpMonth, snseg.ExpYear,
                       MakeResolvedSymbolName(s, snseg, false),
                        MakeResolvedSymbolName(s, snseg, true));

                    myListenersToRoots.Add(l, rr);
                }
            }
        }

        /// <summary>
        /// A listener that was never registered is ignored. Otherwise it is removed from both this
        /// map and its root.
        /// </summary>
        public void RemoveResolverListener(IFuturesResolverListener l)
        {
            if (myListenersToRoots.ContainsKey(l))
            {
                ResolvableRoot rr = myListenersToRoots[l];
                myListenersToRoots.Remove(l);
                rr.RemoveListener(l);
            }
        }

        /// <summary>
        /// Posted by ResolvableRoot after its front contract is stored. Listeners are notified
        /// before the move. On a later refresh the root is already in myRoots, so only the
        /// notification happens.
        /// </summary>
        public void OnFuturesResolved(ResolvableRoot r)
        {
            r.NotifyListeners();
            lock (this)
            {
                if (myRootsToResolve.ContainsKey(r.Root))
                {
                    myRootsToResolve.Remove(r.Root);
                    myRoots.Add(r.Root, r);
                }
            }
        }

        public ELJKit Kit
        {
            get
            {
                return myKit;
            }
        }
    }

    /// <summary>
    /// Tracks the front contract month and year for one root, and the listeners waiting on it.
    /// </summary>
    public class ResolvableRoot
    {
        ELJFuturesResolver myParent;
        string myRoot;
        ELJRecord myRecord;
        /// <summary>
        /// Stays at MinValue until the first request completes.
        /// </summary>
        DateTime myLastUpdateTime = DateTime.MinValue;

        public ResolvableRoot(ELJFuturesResolver parent, string root)
        {
            myParent = parent;
            myRoot = root;
        }

        /// <summary>
        /// One entry per listener. AddListener ignores a second add for the same listener.
        /// </summary>
        Dictionary<IFuturesResolverListener, FRSymbolInfo> myListeners = new Dictionary<IFuturesResolverListener, FRSymbolInfo>();

        public string Root
        {
            get
            {
                return myRoot;
            }
        }

        public int FrontMonth
        { get; set; }

        public int FrontYear
        { get; set; }

        /// <summary>
        /// True only while a record request is outstanding. OnRecordStatusChanged and AbortUpdate
        /// clear it.
        /// </summary>
        public bool IsResolving
        {
            get
            {
                return myRecord != null;
            }
        }

        public DateTime LastUpdateTime
        {
            get
            {
                return myLastUpdateTime;
            }
        }

        /// <summary>
        /// For example with front June 2025, May 2025 is expired while June 2025 and January 2026
        /// are not. After a failed lookup the front is 1/1, so no contract from year 1 on counts as
        /// expired.
        /// </summary>
        public bool IsExpired(int month, int year)
        {
            return year < FrontYear || (year == FrontYear && month < FrontMonth);
        }

        /// <summary>
        /// Unsubscribes before releasing the reference, so no status event reaches a record that
        /// has been dropped.
        /// </summary>
        public void AbortUpdate()
        {
            if (myRecord != null)
            {
                myRecord.StatusChangedEvent -= OnRecordStatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        public void AddListener(IFuturesResolverListener l, SymbolName s, int expMonth, int expYear, SymbolName liveSymbolName, SymbolName expiredSymbolName)
        {
            lock (this)
            {
                if (!myListeners.ContainsKey(l))
                {
                    FRSymbolInfo si = new FRSymbolInfo(
                        s, expMonth, expYear, liveSymbolName, expiredSymbolName);
                    myListeners.Add(l, si);
                }
            }
        }

        public void RemoveListener(IFuturesResolverListener l)
        {
            lock (this)
            {
                if (myListeners.ContainsKey(l))
                {
                    myListeners.Remove(l);
                }
            }
        }

        public void NotifyListeners()
        {
            Dictionary<IFuturesResolverListener, FRSymbolInfo> listeners;

            lock (this)
            {
                // Copied so FuturesResolved runs outside the lock.
                listeners = new Dictionary<IFuturesResolverListener, FRSymbolInfo>(myListeners);
            }

            foreach (IFuturesResolverListener l in listeners.Keys)
            {
                FRSymbolInfo fri = listeners[l];
                l.FuturesResolved(fri.SymbolName, this.IsExpired(fri.ExpMonth, fri.ExpYear) ? fri.ExpiredSymbolName : fri.LiveSymbolName);
            }
        }

        public void Resolve(ELJKit kit)
        {
            // " 1!" goes in before the first '-' that is past the start, so "ES-X" becomes "ES
            // 1!-X" and "CL" becomes "CL 1!".
            int iStep = myRoot.IndexOf('-');
            string rootString;
            if (iStep > 0)
            {
                rootString = myRoot.Substring(0, iStep) + " 1!" + myRoot.Substring(iStep);
            }
            else
            {
                rootString = myRoot + " 1!";
            }

            myRecord = kit.GetRecordFor(new SymbolName(rootString), true) as ELJRecord;
            myRecord.ReadField(StandardRecordFields.LAST);
            // A record that is not Downloading may raise no further status change, so the handler
            // is posted once to read its current state.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new Action<StatusSource>(OnRecordStatusChanged), myRecord);
            }
            myRecord.StatusChangedEvent += OnRecordStatusChanged;
        }

        private void OnRecordStatusChanged(StatusSource source)
        {
            // Intermediate Downloading events are skipped until the record settles.
            if (myRecord != null && myRecord.StatusCode == StatusCode.Downloading)
                return; // we are still dealing with this record

            myLastUpdateTime = DateTime.UtcNow;

            // An error status, an empty short name or an unparsable forward symbol sets the front
            // to 1/1, so IsExpired reports nothing as expired.
            if (myRecord == null || myRecord.StatusCode == StatusCode.Error || String.IsNullOrEmpty(myRecord.ShortName))
            {
                FrontMonth = 1;
                FrontYear = 1;
            }
            else
            {
                // The forward symbol gives the front contract's month and year.
                string actualSymbol = myRecord.ReadField(StandardRecordFields.FORWARD_SYMBOL) as string;
                ESignalSymbolNameSegmenter snseg = new ESignalSymbolNameSegmenter(actualSymbol, false);

                if (snseg.ExpMonth == -1 || snseg.ExpYear == -1 || snseg.YearPos == -1)
                {
                    FrontMonth = 1;
                    FrontYear = 1;
                }
                else
                {
                    FrontMonth = snseg.ExpMonth;
                    FrontYear = snseg.ExpYear;
                }
            }

            // Releases the record, which makes IsResolving false again and lets RefreshRoots pick
            // this root later.
            if (myRecord != null)
            {
                myRecord.StatusChangedEvent -= OnRecordStatusChanged;

                myRecord.DecrementRefCount();
                myRecord = null;
            }

            // Posted rather than called, so the parent updates its maps from the message queue.
            MessageQueuePoster.Post(new Action<ResolvableRoot>(myParent.OnFuturesResolved), this);
        }

        /// <summary>
        /// Same request as Resolve, but does nothing while a request is already in flight.
        /// </summary>
        public void Refresh(ELJKit kit)
        {
            if (myRecord != null)
                return;
            int iStep = myRoot.IndexOf('-');
            string rootString;
            if (iStep > 0)
            {
                rootString = myRoot.Substring(0, iStep) + " 1!" + myRoot.Substring(iStep);
            }
            else
            {
                rootString = myRoot + " 1!";
            }

            myRecord = kit.GetRecordFor(new SymbolName(rootString), true) as ELJRecord;
            myRecord.ReadField(StandardRecordFields.LAST);
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new Action<StatusSource>(OnRecordStatusChanged), myRecord);
            }
            myRecord.StatusChangedEvent += OnRecordStatusChanged;
        }
    }

    /// <summary>
    /// Per-listener data: the original symbol, its expiry, and both precomputed names.
    /// </summary>
    class FRSymbolInfo
    {
        public readonly SymbolName SymbolName; // original symbolname;
        public readonly SymbolName LiveSymbolName;
        public readonly SymbolName ExpiredSymbolName;
        public readonly int ExpMonth;
        public readonly int ExpYear;

        public FRSymbolInfo(SymbolName s, int expMonth, int expYear, SymbolName liveSymbolName, SymbolName expiredSymbolName)
        {
            SymbolName = s;
            ExpMonth = expMonth;
            ExpYear = expYear;
            LiveSymbolName = liveSymbolName;
            ExpiredSymbolName = expiredSymbolName;
        }
    }

}
