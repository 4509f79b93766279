/*
 * Builds and serves one futures chain, a list of live contracts and a list of all contracts, and
 * exposes a status that listeners can watch. The constructor splits the root at a backslash into a
 * root and a period filter. It then either starts one of three downloaders or, for a filtered web
 * chain, subscribes to the session's "*" chain for the same root and filters that chain's lists.
 * Downloaders fill myLiveContracts and myAllContracts in place on a worker thread or a posted
 * message, then call SetStatus and NotifyListeners, which post listener callbacks through
 * MessageQueuePoster. Clone and Dispose share a reference count, and the last Dispose detaches and
 * unregisters the chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DalleZo.Avalanche;
using RenviRio;
using DalleZo.Utility;
using CommonUtility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.util;
using System.Net;
using System.Text;
using System.Web;
using LanriLia.CommonUtils;
using System.Xml.Linq;
using StatusSource = com.dallezo.jmaf.StatusSource;
using StatusDescription = com.dallezo.jmaf.StatusDescription;

namespace com.dallezo.jmafkit.marketcenter
{
    public class FuturesChainProvider : FuturesChain, StatusSource, IDisposable, FuturesChainListener
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FuturesChainProvider));
        /// <summary>
        /// Used only to read the session time beacon as a UTC date when PostprocessItems decides
        /// which live contracts have already expired.
        /// </summary>
        private static readonly TimeZoneInfo ourUTCTimeZone = TimeZoneInfo.Utc;

        /// <summary>
        /// These status codes are compared directly with the Status values of source chains and
        /// symbol list providers, so they must keep matching those sources' codes.
        /// </summary>
        private const int STATUS_OK = 0;
        private const int STATUS_DOWNLOADING = 1;
        private const int STATUS_ERROR = 2;

        McSession mySession;
        string myRoot;
        string myCategories;
        bool myIsRevMY;
        /// <summary>
        /// Template for the IDC downloader. MakeUrl fills the placeholders, and {lrange} and
        /// {erange} are absent here, so those replacements have no effect.
        /// </summary>
        const string ourURL = "futureschain?symbol={symbol}&username={username}&key={key}&cbid={cbid}";
        /// <summary>
        /// Set only by Initialize. MakeUrl calls Replace on it, so Initialize must run before any
        /// NewFutureChainDownloader downloads.
        /// </summary>
        static string newURL;
        internal static int StartingIDFXYear;

        /// <summary>
        /// Loads process-wide settings shared by every provider. Each GetProperty and SafeGetInt
        /// call supplies a value to use when its key is absent.
        /// </summary>
        public static void Initialize(CommonUtility.JavaProperties props)
        {
            newURL = props.GetProperty("tcwebchains.fsml.url", "fsml?requestType=content&username={username}&key={key}&cbid={cbid}&dataset=expchains&symbols={symbol}&criteria.lrange={lrange}&criteria.erange={erange}&criteria.periods=*");
            StartingIDFXYear = props.SafeGetInt("idfx.startingyear", 2020);
        }

        /// <summary>
        /// A root such as "ES\MQ" gives myRoot "ES" and myCategories "MQ", while "ES" gives an
        /// empty category string. IDFX roots are tested first, whatever the flags say. Only the
        /// derived-chain branch returns early without SendRequest, because its data comes from the
        /// "*" chain rather than from a download.
        /// </summary>
        public FuturesChainProvider(McSession session, string root, bool preferingSymbolListProviderForLiveContracts, bool useTcWebChains, string ltdExchanges)
        {
            this.mySession = session;
            this.myPreferingSymbolListProviderForLiveContracts = preferingSymbolListProviderForLiveContracts;

            int a = root.IndexOf('\\');
            if (a >= 0)
            {
                myRoot = root.Substring(0, a);
                myCategories = root.Substring(a + 1);
            }
            else
            {
                myRoot = root;
                myCategories = "";
            }

            // The check uses the full root argument, including any category suffix, not just
            // myRoot.
            myIsRevMY = ESignalSymbolNameSegmenter.IsRevMYSymbol(root, false);

            if (IDFXParser.IsValidIdfxRoot(myRoot))
            {
                myFutureChainDownloader = new IDFXFutureChainDownloader(this);
            }
            else if (!useTcWebChains)
            {
                myFutureChainDownloader = new IDCFutureChainDownloader(this);
            }
            else if (myCategories.Equals("*"))
            {
                myFutureChainDownloader = new NewFutureChainDownloader(this, ltdExchanges);
            }
            else
            {
                // Gets the unfiltered chain for the same root. This provider listens to it, and
                // Dispose later detaches from it and disposes it.
                myProviderForAllPeriods = session.GetFuturesChainFor(myRoot + "\\*");
                myProviderForAllPeriods.AddFuturesChainListener(this);
                // Called once right away so that a source chain whose status is already OK fills
                // the lists without waiting for a change notification.
                OnFuturesChainChanged();
                return;
            }

            SendRequest();
        }

        /// <summary>
        /// Starts at 1 for the creator. Clone adds one and Dispose subtracts one, and cleanup
        /// happens only when the count reaches zero.
        /// </summary>
        int myRefCount = 1;
        List<FuturesChainItem> myAllContracts = new List<FuturesChainItem>();
        List<FuturesChainItem> myLiveContracts = new List<FuturesChainItem>();
        List<FuturesChainItem> myBackupLiveContracts = new List<FuturesChainItem>();   //used when AP-provided List does not have Live contracts
        List<FuturesChainListener> myListeners = new List<FuturesChainListener>();
        FuturesChainProvider.FutureChainDownloader myFutureChainDownloader;
        FuturesChain myProviderForAllPeriods;
        bool myPreferingSymbolListProviderForLiveContracts;

        /// <summary>
        /// Returns this same instance rather than a copy, so each Clone must be paired with its own
        /// Dispose.
        /// </summary>
        public virtual System.Object Clone()
        {
            myRefCount++;
            return this;
        }

        /// <summary>
        /// Starts as downloading, so a listener added before any result arrives receives
        /// OnConnectedToSource with status 1.
        /// </summary>
        int myStatus = STATUS_DOWNLOADING;
        StatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");
        List<StatusListener> myStatusListeners = new List<StatusListener>();

        /// <summary>
        /// Rebuilds both lists from the "*" source chain, keeping only the periods that Filter
        /// accepts. When the source reports an error, the current lists are kept and the status
        /// becomes error. Any other source status, such as downloading, changes nothing. Listeners
        /// are re-notified on every OK, even if the status was already OK.
        /// </summary>
        public virtual void OnFuturesChainChanged()
        {
            int statusOfSource = myProviderForAllPeriods.Status;
            if (statusOfSource == STATUS_OK)
            {
                myLiveContracts.Clear();
                foreach (FuturesChainItem a in myProviderForAllPeriods.GetContracts(true))
                {
                    if (Filter(a.Period))
                    {
                        myLiveContracts.Add(a);
                    }
                }
                myAllContracts.Clear();
                foreach (FuturesChainItem a in myProviderForAllPeriods.GetContracts(false))
                {
                    if (Filter(a.Period))
                    {
                        myAllContracts.Add(a);
                    }
                }
                SetStatus(STATUS_OK, "OK");
                NotifyListeners();
            }
            else if (statusOfSource == STATUS_ERROR)
            {
                SetStatus(STATUS_ERROR, "Error");
            }
        }

        /// <summary>
        /// Traced cases: with empty categories, period "M" reaches the else branch and passes, but
        /// "Q" fails because "".Contains("Q") is false. With "*", every period passes. With "MQ",
        /// the check is a substring test, so "M" and "Q" pass and "Y" fails.
        /// </summary>
        private bool Filter(String period)
        {
            if (!myCategories.Equals("") || !period.Equals("M"))
            {
                return myCategories.Contains(period) || myCategories.Equals("*");
            }
            else
            {
                return true;
            }
        }

        private void SendRequest()
        {
            myFutureChainDownloader.StartDownloading();
        }

        /// <summary>
        /// Marks the chain OK only when postprocessing leaves at least one live contract, and
        /// otherwise error "No data". Listeners are not notified here, so each caller follows it
        /// with NotifyListeners.
        /// </summary>
        private void PostprocessItemsAndSetStatus()
        {
            PostprocessItems();
            if (myLiveContracts.Count > 0)
            {
                SetStatus(STATUS_OK, "OK");
            }
            else
            {
                SetStatus(STATUS_ERROR, "No data");
            }
        }

        /// <summary>
        /// Brings the two lists into line with each other. It trims live contracts that have no
        /// date or have expired, aligns dates in the all list to matching live contracts, and moves
        /// live contracts that are missing from the all list into it.
        /// </summary>
        private void PostprocessItems()
        {
            //remove contracts without Symbol (not active)
            while (myLiveContracts.Count > 0)
            {
                // Looks only at the front of the list, before sorting. It stops at the first item
                // whose Expiration is not DateTime.MinValue, so only a leading run of undated
                // items is removed.
                if (myLiveContracts[0].Expiration == DateTime.MinValue)
                {
                    myLiveContracts.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }

            // Both lists must be sorted by FuturesChainItem's own ordering, because the
            // BinarySearch calls below give undefined results on unsorted lists.
            myAllContracts.Sort();
            myLiveContracts.Sort();

            //now remove contracts from myLiveContracts
            //that expired at the time, different than today
            DateTime today = (mySession.TimeBeacon.TimeBeaconValid) ?
                mySession.TimeBeacon.GetTime(ourUTCTimeZone).Date : DateTime.Now.Date;

            // Removes live contracts from the front while their expiration is before today. It
            // stops at the first contract that expires today or later.
            while (myLiveContracts.Count > 0)
            {
                DateTime expiration = myLiveContracts[0].Expiration;

                if (expiration < today)
                    myLiveContracts.RemoveAt(0);
                else
                    break;
            }

            //try to match expired contracts with live contracts, and adjust expiration date of
            //some expired contracts based on the delta

            int minOffset = int.MaxValue;

            foreach (FuturesChainItem a in myAllContracts)
            {
                // A non-negative index means that the item compares equal to a live contract.
                // AdjustAccordingTo then aligns it to that live contract and returns an offset.
                int index = myLiveContracts.BinarySearch(a);
                if (index >= 0)
                {
                    int offset = a.AdjustAccordingTo(myLiveContracts[index]);
                    if (minOffset == int.MaxValue)
                    {
                        minOffset = offset;
                    }
                }
            }

            // For RevMY roots, unmatched items take their expiration from the symbol name.
            // Otherwise, unmatched items are shifted by minOffset, but only when a match produced
            // a real non-zero offset that is neither sentinel value.
            if (myIsRevMY)
            {
                foreach (FuturesChainItem a in myAllContracts)
                {
                    if (myLiveContracts.BinarySearch(a) < 0)
                    {
                        a.AdjustExpirationAccordingToSymbolName();
                    }
                }
            }
            else if (minOffset != int.MaxValue && minOffset != int.MinValue && minOffset != 0)
            {
                foreach (FuturesChainItem a in myAllContracts)
                {
                    if (myLiveContracts.BinarySearch(a) < 0)
                    {
                        a.AdjustExpirationAccordingToOffset(minOffset);
                    }
                }
            }

            //go through live contracts, and replace their symbols with
            //non-live symbols, if that can be done, i.e. replace sh8 with sh8m
            foreach (FuturesChainItem a in myLiveContracts)
            {
                // A live contract with no equal entry in the all list is added to it. Any existing
                // item with the same DeliveryDate and Period is removed first, so the live version
                // replaces it rather than sitting beside it.
                if (myAllContracts.BinarySearch(a) < 0)
                {
                    //create non-expired alternative symbol from previous expired symbol
                    a.AdjustAlternateSymbolNameAccordingToNothing();

                    //if this contract is already in the list (was added automatically)
                    //then remove it to keep the newly added
                    int removeAt = -1;
                    for (int i = 0; i < myAllContracts.Count; i++)
                    {
                        var item = myAllContracts[i];
                        if (item.DeliveryDate == a.DeliveryDate && item.Period == a.Period)
                        {
                            removeAt = i;
                            break;
                        }
                    }

                    if (removeAt != -1)
                    {
                        myAllContracts.RemoveAt(removeAt);
                    }

                    myAllContracts.Add(a);
                }
            }

            // Sorted again because the Add calls above appended items at the end.
            myAllContracts.Sort();
        }

        /// <summary>
        /// Posted by SetStatus and run later on the message queue. It loops over a copy of each
        /// listener list, so listeners may add or remove themselves during the callback. The new
        /// status it passes is read from myStatus at run time, so it can differ from newStatus if
        /// the status changed again before this message ran.
        /// </summary>
        class RunnableAnonymousInnerClassHelper : LanriLia.Runnnable.Runnable
        {
            public RunnableAnonymousInnerClassHelper(FuturesChainProvider outerInstance, int newStatus, int oldStatus)
            {
                this.outerInstance = outerInstance;
                this.newStatus = newStatus;
                this.oldStatus = oldStatus;
            }

            private readonly FuturesChainProvider outerInstance;

            private int newStatus;
            private int oldStatus;


            public virtual void Run()
            {
                foreach (StatusListener a in new List<StatusListener>(outerInstance.myStatusListeners))
                {
                    a.OnStatusChanged(outerInstance, oldStatus, outerInstance.myStatus);
                }
                // On error, chain listeners are called as well as status listeners, so callers
                // that wait for OnFuturesChainChanged also learn about the failure.
                if (newStatus == 2 /*StatusSource.ERROR*/)
                {
                    foreach (FuturesChainListener a in new List<FuturesChainListener>(outerInstance.myListeners))
                    {
                        a.OnFuturesChainChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the status is unchanged. For example, calling OK after OK with a
        /// different text keeps the old description and posts no callback.
        /// </summary>
        void SetStatus(int newStatus, String newStatusDescription)
        {
            if (newStatus != myStatus)
            {
                int oldStatus = myStatus;
                myStatus = newStatus;
                this.myStatusDescription = new SimpleStatusDescription(newStatusDescription);

                MessageQueuePoster.Post(new Action(new RunnableAnonymousInnerClassHelper(this, newStatus, oldStatus).Run));
            }
        }

        /// <summary>
        /// Posted by NotifyListeners. It calls OnFuturesChainChanged on a copy of the chain
        /// listener list, for the same reason as the status helper above.
        /// </summary>
        class RunnableAnonymousInnerClassHelper2 : LanriLia.Runnnable.Runnable
        {
            public RunnableAnonymousInnerClassHelper2(FuturesChainProvider outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            private readonly FuturesChainProvider outerInstance;

            public virtual void Run()
            {
                foreach (FuturesChainListener a in new List<FuturesChainListener>(outerInstance.myListeners))
                {
                    a.OnFuturesChainChanged();
                }
            }
        }

        /// <summary>
        /// Posts on every call, whether or not the status changed. The callbacks run later on the
        /// message queue, not before this method returns.
        /// </summary>
        void NotifyListeners()
        {
            MessageQueuePoster.Post(new Action(new RunnableAnonymousInnerClassHelper2(this).Run));

        }

        #region FuturesChain Members

        public virtual String Root
        {
            get
            {
                return myRoot;
            }
        }

        /// <summary>
        /// Returns the internal lists themselves, not copies, so callers see any later in-place
        /// changes made by a download.
        /// </summary>
        public virtual List<FuturesChainItem> GetContracts(bool onlyLiveContracts)
        {
            if (onlyLiveContracts)
            {
                return myLiveContracts;
            }
            else
            {
                return myAllContracts;
            }
        }

        /// <summary>
        /// Searches only live contracts, using a case-insensitive current-culture match. It returns
        /// null when no live contract matches, even if an expired one has that symbol.
        /// </summary>
        public virtual FuturesChainItem GetContract(String symbol)
        {
            foreach (FuturesChainItem a in myLiveContracts)
            {
                if (a.Symbol.Equals(symbol, StringComparison.CurrentCultureIgnoreCase))
                    return a;
            }
            return null;
        }

        /// <summary>
        /// A duplicate registration is ignored, so each listener is notified at most once per
        /// event.
        /// </summary>
        public virtual void AddFuturesChainListener(FuturesChainListener futuresChainListener)
        {
            if (!myListeners.Contains(futuresChainListener))
                myListeners.Add(futuresChainListener);
        }

        public virtual void RemoveFuturesChainListener(FuturesChainListener futuresChainListener)
        {

            myListeners.Remove(futuresChainListener);
        }

        /// <summary>
        /// Cleanup runs only when the last reference is released. Any later Dispose call moves the
        /// count below zero and does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            myRefCount--;

            if (myRefCount == 0)
            {
                myAllContracts.Clear();
                myLiveContracts.Clear();

                if (myProviderForAllPeriods != null)
                {
                    myProviderForAllPeriods.RemoveFuturesChainListener(this);
                    myProviderForAllPeriods.Dispose();
                    myProviderForAllPeriods = null;
                }

                // Rebuilds the name from its parts, for example "ES" or "ES\MQ", and passes it to
                // RemoveFuturesChainFromRegistry.
                String chainName = (myCategories.Equals("")) ? myRoot : myRoot + "\\" + myCategories;
                mySession.RemoveFuturesChainFromRegistry(chainName);

                if (myFutureChainDownloader != null)
                {
                    myFutureChainDownloader.Dispose();
                    myFutureChainDownloader = null;
                }
            }
        }

        #endregion

        #region StatusSource Members

        public virtual int Status
        {
            get
            {
                return myStatus;
            }
        }

        public virtual StatusDescription StatusDescription
        {
            get
            {
                return myStatusDescription;
            }
        }

        /// <summary>
        /// Calls OnConnectedToSource right away with the current status, even when the listener was
        /// already registered.
        /// </summary>
        public virtual void AddStatusListener(StatusListener statusListener)
        {
            if (!myStatusListeners.Contains(statusListener))
                myStatusListeners.Add(statusListener);

            statusListener.OnConnectedToSource(this, Status);
        }

        /// <summary>
        /// Calls OnDisconnectedFromSource even when the listener was not registered.
        /// </summary>
        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            myStatusListeners.Remove(statusListener);

            statusListener.OnDisconnectedFromSource(this, Status);
        }

        #endregion

        /// <summary>
        /// The Replace chain applies to the template only, and the webserver base is then placed in
        /// front. Only the key is URL-escaped, while the symbol, ranges and other values go in as
        /// given. For example, {symbol} with "ES" becomes "symbols=ES" in the FSML template.
        /// </summary>
        internal string MakeUrl(string url, string symbol, string lrange, string erange)
        {
            return McSession.LoginProperties["webserver"] + url
                .Replace("{username}", McSession.SessionProperties["auth.username"])
                .Replace("{key}", Uri.EscapeDataString(McSession.SessionProperties["auth.key"]))
                .Replace("{cbid}", McSession.LoginProperties["cbid"])
                .Replace("{symbol}", symbol)
                .Replace("{lrange}", lrange)
                .Replace("{erange}", erange);
        }

        /// <summary>
        /// Waits for a symbol list provider that was not yet OK or in error. The first OK or error
        /// result fills the live list and then detaches from and disposes the provider, so it acts
        /// only once. Any other status changes are ignored while it keeps waiting.
        /// </summary>
        class SymbolListProviderStatusListener : StatusListener
        {
            private readonly FuturesChainProvider outerInstance;

            internal SymbolListProvider mySymbolListProvider;

            internal SymbolListProviderStatusListener(FuturesChainProvider outerInstance, SymbolListProvider symbolListProvider)
            {
                this.outerInstance = outerInstance;
                mySymbolListProvider = symbolListProvider;
            }

            public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
            {
                if (newStatus == STATUS_OK)
                {
                    outerInstance.myLiveContracts.Clear();

                    if (outerInstance.myCategories.Equals(""))
                    {
                        outerInstance.myLiveContracts.AddRange(mySymbolListProvider.GetFutures());
                    }
                    else
                    {
                        outerInstance.myLiveContracts.AddRange(mySymbolListProvider.GetFutures(outerInstance.myCategories));
                    }

                    // When the provider returns no futures, the live contracts parsed from the IDC
                    // response, kept in the backup list, are used instead.
                    if (outerInstance.myLiveContracts.Count == 0 && outerInstance.myBackupLiveContracts.Count > 0)
                    {
                        outerInstance.myLiveContracts.AddRange(outerInstance.myBackupLiveContracts);
                        outerInstance.myBackupLiveContracts.Clear();
                    }

                    outerInstance.PostprocessItemsAndSetStatus();
                    outerInstance.NotifyListeners();

                    mySymbolListProvider.RemoveStatusListener(this);
                    mySymbolListProvider.Dispose();
                }
                else if (newStatus == STATUS_ERROR)
                {
                    // On provider error, the chain can still succeed from the backup list. With no
                    // backup, the provider's own error description becomes this chain's
                    // description.
                    if (outerInstance.myBackupLiveContracts.Count > 0)
                    {
                        outerInstance.myLiveContracts.Clear();
                        outerInstance.myLiveContracts.AddRange(outerInstance.myBackupLiveContracts);
                        outerInstance.myBackupLiveContracts.Clear();

                        outerInstance.PostprocessItemsAndSetStatus();
                    }
                    else
                    {
                        outerInstance.SetStatus(STATUS_ERROR, mySymbolListProvider.StatusDescription
                            .ToString());
                    }

                    outerInstance.NotifyListeners();

                    mySymbolListProvider.RemoveStatusListener(this);
                    mySymbolListProvider.Dispose();
                }
            }

            public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
            {
            }

            public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
            {
            }
        }

        //gets live contracts from currently available
        void GetLiveContractsFromSymbolListProvider()
        {
            var symbolListProvider = ((SymbolListSession)mySession).GetSymbolListsProvider(myRoot, /*SymbolListRequest.CURRENT*/3);

            if (symbolListProvider.Status == STATUS_OK)
            {
                myLiveContracts.Clear();
                if (myCategories.Equals(""))
                {
                    myLiveContracts.AddRange(symbolListProvider.GetFutures());
                }
                else
                {
                    myLiveContracts.AddRange(symbolListProvider.GetFutures(myCategories));
                }
                if (myLiveContracts.Count == 0 && myBackupLiveContracts.Count > 0)
                {
                    myLiveContracts.AddRange(myBackupLiveContracts);
                    myBackupLiveContracts.Clear();
                }

                PostprocessItemsAndSetStatus();
                NotifyListeners();

                symbolListProvider.Dispose();
            }
            else if (symbolListProvider.Status == STATUS_ERROR)
            {
                if (myBackupLiveContracts.Count > 0)
                {
                    myLiveContracts.Clear();
                    myLiveContracts.AddRange(myBackupLiveContracts);
                    myBackupLiveContracts.Clear();
                    PostprocessItemsAndSetStatus();
                }
                else
                {
                    SetStatus(STATUS_ERROR, symbolListProvider.StatusDescription
                        .ToString());
                }

                NotifyListeners();

                symbolListProvider.Dispose();
            }
            else
            {
                // AddStatusListener calls OnConnectedToSource right away, which is empty in this
                // listener, so nothing happens until the provider's status changes.
                symbolListProvider.AddStatusListener(new SymbolListProviderStatusListener(this, symbolListProvider));
            }
        }

        private interface FutureChainDownloader : IDisposable
        {
            void StartDownloading();
        }

        /// <summary>
        /// Web-chains downloader that POSTs the FSML request and reads the answer as XML. The root
        /// is treated as last-trading-date based when it ends with any entry in the comma-separated
        /// ltdExchanges. For example, "A,B" with root "XYZB" sets isLtd.
        /// </summary>
        private class NewFutureChainDownloader : FutureChainDownloader
        {
            private readonly FuturesChainProvider myProvider;
            private bool isLtd;

            public NewFutureChainDownloader(FuturesChainProvider provider, string ltdExchanges)
            {
                {
                    this.myProvider = provider;

                    isLtd = false;
                    foreach (var ltdExchange in ltdExchanges.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (myProvider.myRoot.EndsWith(ltdExchange))
                        {
                            isLtd = true;
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Counts ExpChains entries by status attribute value. An "error" key, set after a
            /// parse failure or sent by the server as a status, makes Run report an error. When the
            /// XML has no content element, the dictionary is not rebuilt and stays null on a first
            /// run, so Run's ContainsKey throws into Run's catch.
            /// </summary>
            internal Dictionary<String, int> myStatuses;
            internal DateTime myToday;

            /// <summary>
            /// Runs on a background thread so the constructor returns at once. A background thread
            /// does not keep the process alive.
            /// </summary>
            public virtual void StartDownloading()
            {
                Thread thread = new Thread(new ThreadStart(this.Run))
                {
                    Name = "FuturesChainDownloader",
                    IsBackground = true
                };

                thread.Start();
            }

            /// <summary>
            /// Splits the full URL at the first '?', sends the query part as a form-encoded POST
            /// body and sends to the part before it. For example, "h/fsml?a=1&amp;b=2" posts
            /// "a=1&amp;b=2" to "h/fsml".
            /// </summary>
            internal virtual void Download(String erange, String lrange)
            {
                logger.info("NewFutureChainDownloader Download erange: [" + erange + "] lrange: [" + lrange + "]");

                String sym = myProvider.myRoot;
                String URL = myProvider.MakeUrl(newURL, sym, lrange, erange);
                String postData = "";
                String postBaseUrl = "";


                if (URL.IndexOf('?') > 0)
                {
                    int a;
                    a = URL.IndexOf('?');

                    postData = URL.Substring(a + 1);
                    postBaseUrl = URL.Substring(0, a);
                }

                byte[] data = Encoding.UTF8.GetBytes(postData);

                String strContent = "";
                String strRes = "";
                Stream stream = null;
                HttpWebResponse httpWebResponse = null;

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postBaseUrl);

                req.Method = "POST";
                req.Timeout = 5000;
                req.ContentLength = data.Length;
                req.ContentType = "application/x-www-form-urlencoded";

                try
                {
                    using (Stream stm = req.GetRequestStream())
                    {
                        stm.Write(data, 0, data.Length);
                        stm.Flush();
                    }

                    httpWebResponse = (HttpWebResponse)req.GetResponse();
                    stream = httpWebResponse.GetResponseStream();
                    Encoding endcode = Encoding.GetEncoding("utf-8");
                    strContent = new StreamReader(stream, endcode).ReadToEnd();
                    stream.Close();
                    stream = null;

                    // The body is read either by decrypting it with a key from session properties
                    // or by base64-decoding it, depending on a property that defaults to
                    // decryption. Both paths then decompress it and read the bytes as ASCII.
                    if (CommonUtility.SessionProperties.InitialProperties.SafeGetBool("fsml_rsp_encryption", true))
                    {
                        byte[] input = CommonUtils.Decrypt(strContent, CommonUtility.SessionProperties.InitialProperties.GetProperty("EKNECY", ""));
                        strRes = Encoding.ASCII.GetString(CommonUtility.ZipUtils.decompress(input));
                    }
                    else
                    {
                        byte[] input = Convert.FromBase64String(strContent);
                        strRes = Encoding.ASCII.GetString(CommonUtility.ZipUtils.decompress(input));
                    }

                    logger.debug("NewFutureChainDownloader Download content [" + strRes + "]");
                }
                catch (Exception e)
                {
                    logger.warn("NewFutureChainDownloader Error getting data: " + e.ToString());
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    if (e is WebException)
                    {
                        WebExceptionStatus status = ((WebException)e).Status;
                        logger.warn("NewFutureChainDownloader WebException, status = " + status.ToString());
                        if (status == WebExceptionStatus.ProtocolError)
                        {
                            if (httpWebResponse != null)
                            {
                                logger.warn("NewFutureChainDownloader ProtocolError code = " + httpWebResponse.StatusCode.ToString());
                            }
                        }
                    }
                }

                // A parse failure, including on the empty string from a failed request, records an
                // "error" count and skips ProcessXML.
                XDocument doc = null;
                try
                {
                    doc = XDocument.Parse(strRes);
                }
                catch (Exception e)
                {
                    logger.error("XDocument parsing exception: " + e.Message);
                    if (!string.IsNullOrWhiteSpace(strRes))
                        logger.error("Content: " + strRes.Substring(0, Math.Min(100, strRes.Length)) + "...");
                    else
                    {
                        logger.error("Empty content.");
                    }

                    myStatuses = new Dictionary<String, int>();
                    myStatuses["error"] = 1;
                    return;
                }

                // Local date. A contract that expires today still counts as live.
                myToday = DateTime.Now.Date;
                ProcessXML(doc);
            }

            /// <summary>
            /// Each ExpChains element becomes a live item when its expiration is today or later,
            /// and otherwise an expired item in the all list, after the period Filter. Live items
            /// keep symbol and long_symbol, while expired items use long_symbol as their symbol and
            /// an empty long name.
            /// </summary>
            private void ProcessXML(XDocument doc)
            {
                XElement contentEl = doc.Element("content");
                if (null != contentEl)
                {
                    myStatuses = new Dictionary<String, int>();

                    foreach (XElement expChainsEl in contentEl.Elements("ExpChains"))
                    {
                        String status = "";

                        //read values from attributes. If attributes are missing NullReferenceException will be raised.
                        try
                        {
                            status = expChainsEl.Attribute("status").Value;

                            // A missing delivery_date, or a missing last_trading_date on an ltd
                            // root, is not checked here. Its .Value throws, and the catch below
                            // counts that entry as "missing".
                            if (expChainsEl.Element("symbol") == null || expChainsEl.Element("long_symbol") == null
                                || expChainsEl.Element("period") == null)
                            {
                                status = "missing";
                            }
                            else
                            {
                                String symbol = expChainsEl.Element("symbol").Value;
                                String longSymbol = expChainsEl.Element("long_symbol").Value;
                                String period = expChainsEl.Element("period").Value;
                                DateTime deliveryDate = DateTime.ParseExact(expChainsEl.Element("delivery_date").Value, "yyyy-MM-dd", null).Date;

                                DateTime expirationDate;
                                // Uses last_trading_date only on ltd roots when it is non-blank,
                                // and otherwise expiration_date. Both must be in yyyy-MM-dd form.
                                if (!DateTime.TryParseExact(expChainsEl.Element(isLtd && !string.IsNullOrWhiteSpace(expChainsEl.Element("last_trading_date").Value) ? "last_trading_date" : "expiration_date").Value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out expirationDate))
                                {
                                    status = "missing";
                                    // The continue skips the per-status count below, so entries
                                    // with an unparseable expiration are not counted under any
                                    // status.
                                    continue;
                                }

                                String delivery = GetDelivery(deliveryDate);

                                if (myProvider.Filter(period))
                                {
                                    bool active = expirationDate >= myToday;

                                    if (active)
                                    {
                                        myProvider.myLiveContracts.Add(new FuturesChainItem(symbol, longSymbol, deliveryDate, expirationDate, delivery, true, period));
                                    }
                                    else
                                    {
                                        myProvider.myAllContracts.Add(new FuturesChainItem(longSymbol, "", deliveryDate, expirationDate, delivery, false, period));
                                    }
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                            status = "missing";
                        }
                        catch (Exception)
                        {
                            status = "missing";
                        }
                        //count the returned results per status
                        if (!myStatuses.ContainsKey(status))
                        {
                            myStatuses[status] = 0;
                        }
                        myStatuses[status] = myStatuses[status] + 1;
                    }
                }
            }

            internal String[] monthNames = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

            /// <summary>
            /// Month 3 selects monthNames[2], "Mar". A four-digit year keeps its last two digits,
            /// so 2031 gives "31" and the result is "Mar'31".
            /// </summary>
            internal virtual String GetDelivery(DateTime deliveryDate)
            {
                String year = deliveryDate.Year.ToString();
                return monthNames[deliveryDate.Month - 1] + "'" + year.Substring(year.Length - 2);
            }

            /// <summary>
            /// Clears both lists before downloading and passes "-1" for both ranges. On success,
            /// the all list also receives every live item and both lists are sorted. Unlike the IDC
            /// path, PostprocessItems is not run.
            /// </summary>
            public virtual void Run()
            {
                myProvider.myAllContracts.Clear();
                myProvider.myLiveContracts.Clear();

                try
                {
                    this.Download("-1", "-1");

                    if (myStatuses.ContainsKey("error"))
                    {
                        myProvider.SetStatus(STATUS_ERROR, "");
                        myProvider.NotifyListeners();
                    }
                    else
                    {
                        myProvider.myAllContracts.AddRange(myProvider.myLiveContracts);
                        myProvider.myAllContracts.Sort();
                        myProvider.myLiveContracts.Sort();

                        myProvider.SetStatus(STATUS_OK, "OK");
                        myProvider.NotifyListeners();
                    }
                }
                catch (Exception e)
                {
                    logger.error(e.ToString());
                    // No NotifyListeners call follows here, but SetStatus's posted callback
                    // notifies chain listeners on error, provided the status was not already
                    // error.
                    myProvider.SetStatus(STATUS_ERROR, "Error");
                }
            }

            public virtual void Dispose()
            {
            }
        }

        /// <summary>
        /// GETs a plain-text chain. A reply starting with "ok:" holds an "e:" section, whose
        /// entries go to the all list, and an "l:" section, whose entries become live items. Any
        /// other reply makes the symbol list provider the source of live contracts.
        /// </summary>
        private class IDCFutureChainDownloader : FutureChainDownloader
        {
            private readonly FuturesChainProvider outerInstance;

            public IDCFutureChainDownloader(FuturesChainProvider outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void StartDownloading()
            {
                Thread thread = new Thread(new ThreadStart(this.Run))
                {
                    Name = "IDCFuturesChainDownloader",
                    IsBackground = true
                };

                thread.Start();
            }

            public virtual void Run()
            {
                try
                {
                    WebRequest request = HttpWebRequest.Create(outerInstance.MakeUrl(ourURL, "", "", "") + "&symbol=" + outerInstance.myRoot);
                    request.Timeout = 5000;
                    Stream stream = request.GetResponse().GetResponseStream();
                    Encoding endcode = Encoding.GetEncoding("utf-8");
                    string text = new StreamReader(stream, endcode).ReadToEnd();
                    stream.Close();

                    if (text.IndexOf("ok:") == 0)
                    {
                        String contractsStr = text.Substring(3);

                        String activeStr = "";
                        String nonActiveStr = "";

                        // For "ok:e:A,x,1 2;l:B,y,3 4", contractsStr has expiredPos 0 and limgPos
                        // 10. activeStr is then "A,x,1 2;", the text between the two markers, and
                        // nonActiveStr is "B,y,3 4".
                        int limgPos = contractsStr.IndexOf("l:");
                        int expiredPos = contractsStr.IndexOf("e:");

                        if (limgPos >= 0)
                        {
                            nonActiveStr = contractsStr.Substring(limgPos + 2);
                        }

                        if (expiredPos >= 0)
                        {
                            activeStr = (limgPos > 0) ? contractsStr.Substring(expiredPos + 2,
                                                                         limgPos - (expiredPos + 2))
                                                  : contractsStr.Substring(expiredPos + 2);
                        }

                        outerInstance.myAllContracts.Clear();
                        outerInstance.myLiveContracts.Clear();

                        foreach (string futureStr in activeStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!String.IsNullOrEmpty(futureStr))
                            {
                                // Each entry must be "symbol,date,offset offset". Any other token
                                // count is skipped, and parsing exceptions skip the entry through
                                // continue.
                                String[] itemTokens = StringHelperClass.Split(futureStr, ",", true);
                                if (itemTokens.Length == 3)
                                {
                                    try
                                    {
                                        String[] offsets = StringHelperClass.Split(itemTokens[2], " ", true);

                                        DateTime expirationDate =
                                            CommonUtils.ProcessDateTime(FuturesChainItem.CorrectExpDate(
                                                itemTokens[0], itemTokens[1].Replace(" ", "")));

                                        FuturesChainItem chainItem =
                                            new FuturesChainItem(itemTokens[0],
                                                                 Convert.ToInt32(offsets[0]),
                                                                 Convert.ToInt32(offsets[1]),
                                                                 expirationDate);

                                        //remove wrong expiration dates, that contain years below 1970
                                        if (chainItem.ExpirationYear > 1970)
                                        {
                                            String period = SymbolUtil.GetFutureCategory(chainItem.Symbol);

                                            // The period comes from the symbol name. With empty
                                            // categories, both "M" and "D" are accepted here,
                                            // while Filter accepts only "M".
                                            if ((outerInstance.myCategories.Equals("") && (period.Equals("M") || period.Equals("D"))) ||
                                                    outerInstance.myCategories.Contains(period) || outerInstance.myCategories.Equals("*"))
                                            {
                                                outerInstance.myAllContracts.Add(chainItem);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        if (nonActiveStr.Length > 0)
                        {
                            foreach (string futureStr in nonActiveStr.Split(new char[] { ';' }))
                            {
                                if (!String.IsNullOrEmpty(futureStr))
                                {
                                    String[] itemTokens = StringHelperClass.Split(futureStr, ",", true);

                                    if (itemTokens.Length == 3)
                                    {
                                        try
                                        {
                                            String[] offsets = StringHelperClass.Split(itemTokens[2], " ", true);

                                            if (offsets.Length > 1 &&
                                                !string.IsNullOrWhiteSpace(offsets[0]) &&
                                                !string.IsNullOrWhiteSpace(offsets[1]))
                                            {
                                                DateTime expirationDate = CommonUtils.ProcessDateTime(itemTokens[1]);

                                                var chainItem =
                                                    new FuturesChainItem(itemTokens[0], //symbol
                                                                         1 + Convert.ToInt32(offsets[0]), //deliveryDateOffset
                                                                         Convert.ToInt32(offsets[1]), //expirationDateOffset
                                                                         expirationDate)
                                                    { Active = true };

                                                outerInstance.myLiveContracts.Add(chainItem);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }

                            // When no live entries were parsed, or when the flag prefers the
                            // symbol list provider, the parsed live items move to the backup list.
                            // They are used only if the provider returns nothing or fails.
                            if ((outerInstance.myLiveContracts.Count == 0) || outerInstance.myPreferingSymbolListProviderForLiveContracts)
                            {
                                this.outerInstance.myBackupLiveContracts.Clear();

                                //move contents of myLiveContracts to myBackupLiveContracts
                                if (this.outerInstance.myLiveContracts.Count > 0)
                                {
                                    this.outerInstance.myBackupLiveContracts.AddRange(this.outerInstance.myLiveContracts);
                                    this.outerInstance.myLiveContracts.Clear();
                                }

                                outerInstance.GetLiveContractsFromSymbolListProvider();
                            }
                            else
                            {
                                this.outerInstance.PostprocessItemsAndSetStatus();
                                this.outerInstance.NotifyListeners();
                            }
                        }
                        else
                        {
                            this.outerInstance.GetLiveContractsFromSymbolListProvider();
                        }
                    }
                    else if (text.IndexOf("error:") == 0)
                    {
                        this.outerInstance.GetLiveContractsFromSymbolListProvider();
                    }
                    else
                    {
                        this.outerInstance.GetLiveContractsFromSymbolListProvider();
                    }
                }
                catch (Exception)
                {
                    // Covers network, parse and cast failures. Chain listeners still hear of the
                    // error through SetStatus's posted callback.
                    this.outerInstance.SetStatus(STATUS_ERROR, "Error");
                }
            }

            public virtual void Dispose()
            {
            }
        }

        /// <summary>
        /// Builds daily contracts locally from IDFXParser, with no network request. The lists are
        /// cleared synchronously, and filling them runs on the message queue.
        /// </summary>
        private class IDFXFutureChainDownloader : FutureChainDownloader
        {
            private readonly FuturesChainProvider outerInstance;

            public IDFXFutureChainDownloader(FuturesChainProvider outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public void StartDownloading()
            {
                // On a first call this does nothing, because the provider's initial status is
                // already downloading.
                this.outerInstance.SetStatus(STATUS_DOWNLOADING, "Downloading");

                outerInstance.myAllContracts.Clear();
                outerInstance.myLiveContracts.Clear();

                DalleZo.Utility.MessageQueuePoster.Post(new Action(new RunnableAnonymousInnerClassHelper(this).Run));

            }

            public void Dispose()
            {
            }

            private class RunnableAnonymousInnerClassHelper : LanriLia.Runnnable.Runnable
            {
                private readonly FuturesChainProvider.IDFXFutureChainDownloader outerInstance;

                public RunnableAnonymousInnerClassHelper(FuturesChainProvider.IDFXFutureChainDownloader outerInstance)
                {
                    this.outerInstance = outerInstance;
                }

                /// <summary>
                /// Each (symbol, date) tuple becomes one live daily item, with the same date used
                /// for delivery and expiration. The same instance goes into both lists. The status
                /// is set to OK even when the parser returns no contracts.
                /// </summary>
                public virtual void Run()
                {
                    foreach (var productContract in IDFXParser.GetDailyLiveContracts(outerInstance.outerInstance.myRoot))
                    {
                        FuturesChainItem chainItem =
                            new FuturesChainItem(productContract.Item1, //symbol
                                                productContract.Item1, //longSymbol
                                                productContract.Item2, //deliveryDate
                                                productContract.Item2, //expDate
                                                "", //delivery
                                                true,
                                                 "D"
                                                 );
                        outerInstance.outerInstance.myAllContracts.Add(chainItem);
                        outerInstance.outerInstance.myLiveContracts.Add(chainItem);
                    }

                    IComparer<FuturesChainItem> comparator = new ComparatorAnonymousInnerClassHelper(this);

                    outerInstance.outerInstance.myAllContracts.Sort(comparator);
                    outerInstance.outerInstance.myLiveContracts.Sort(comparator);

                    outerInstance.outerInstance.SetStatus(STATUS_OK, "OK");
                    outerInstance.outerInstance.NotifyListeners();
                }

                /// <summary>
                /// Builds one "M" item for a contract. A month divisible by 3 (3, 6, 9 or 12) also
                /// gets a "Q" item, and December also gets a "Y" item, so December produces three
                /// items.
                /// </summary>
                private List<FuturesChainItem> GetAllItemsFor(Tuple<String,DateTime> contract, bool active)
                {
                    List<FuturesChainItem> retVal = new List<FuturesChainItem>();

                    retVal.Add(new FuturesChainItem(
                                                contract.Item1, //symbol
                                                contract.Item1, //longSymbol
                                                contract.Item2, //deliveryDate
                                                contract.Item2, //expDate
                                                "", //delivery
                                                active,
                                                "M"));

                    int month = contract.Item2.Month;
                    if (month % 3 == 0)
                    {
                        retVal.Add(new FuturesChainItem(contract.Item1, contract.Item1, contract.Item2, contract.Item2, "", active, "Q"));
                    }
                    if (month == 12)
                    {
                        retVal.Add(new FuturesChainItem(contract.Item1, contract.Item1, contract.Item2, contract.Item2, "", active, "Y"));
                    }

                    return retVal;
                }

                private class ComparatorAnonymousInnerClassHelper : IComparer<FuturesChainItem>
                {
                    private readonly RunnableAnonymousInnerClassHelper outerInstance;

                    public ComparatorAnonymousInnerClassHelper(RunnableAnonymousInnerClassHelper outerInstance)
                    {
                        this.outerInstance = outerInstance;
                    }

                    /// <summary>
                    /// Orders by Expiration only. List.Sort is not stable, so items with equal
                    /// expirations keep no guaranteed relative order.
                    /// </summary>
                    public virtual int Compare(FuturesChainItem o1, FuturesChainItem o2)
                    {
                        return o1.Expiration.CompareTo(o2.Expiration);
                    }
                }
            }
        }
    }
}
