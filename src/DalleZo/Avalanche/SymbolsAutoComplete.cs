/*
 * Suggests trading symbols for a typed keyword by posting form-encoded requests to a lookup server
 * and raising AutoCompleteSearchDone with the parsed matches, and also reports which suggestion a
 * user picked. AddQuery and AddFeedback queue work under one lock and start it only when nothing
 * is executing. The single WebClient's completion handler then parses or retries the current head
 * item, removes it from its queue and starts the next one. Successful replies go into a bounded
 * cache keyed by search type and keyword, which later queries and feedback checks both consult. A
 * nested helper reads settings from an ini file through a Windows API call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using fastJSON;
using DalleZo.Utility;
using System.Net;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace DalleZo.Avalanche
{
    /// <summary>
    /// Only one operation, a query or a feedback, is in flight at a time; pending feedbacks are
    /// sent before pending queries.
    /// </summary>
    public class SymbolsAutoComplete
    {
        private static SymbolsAutoComplete ourInstance;

        public static SymbolsAutoComplete Instance
        {
            get
            {
                // This lazy creation has no lock, so it assumes a single calling thread.
                if (ourInstance == null)
                {
                    ourInstance = new SymbolsAutoComplete();
                }
                return ourInstance;
            }
        }


        /// <summary>
        /// The keyword passed to handlers is the trimmed, upper-cased form that was searched, not
        /// the caller's original text, and it is empty for the empty-input reply.
        /// </summary>
        public delegate void AutoCompleteSearchDoneDelegate(string keyword, int searchType, AutoCompleteSymbol[] symbols);
        public event AutoCompleteSearchDoneDelegate AutoCompleteSearchDone;

        /// <summary>
        /// Upper bound on cached replies; the insertion that makes the count 51 evicts the oldest.
        /// </summary>
        private const int MAX_AC_CACHE = 50;
        /// <summary>
        /// Attempts per queued item, counting the first: with 3, a query fails, is retried, fails,
        /// is retried, fails, and is then dropped.
        /// </summary>
        private const int MAX_ATTEMPS = 3;

        private AutoCompleteDefaults AutoCompleteDefaults { get; set; }

        /// <summary>
        /// Holds the same ACQuery objects as myCachedQueries, so an entry added to or evicted from
        /// one must also be added to or removed from the other.
        /// </summary>
        private Dictionary<string, ACQuery> myQueriesMap = new Dictionary<string, ACQuery>();
        /// <summary>
        /// FIFO of unanswered queries; while a query is in flight it is the head, which is why the
        /// completion handler removes index 0.
        /// </summary>
        private List<ACQuery> myPendingQueries = new List<ACQuery>();
        /// <summary>
        /// Insertion order of cached replies, used only to pick the oldest entry to evict.
        /// </summary>
        private List<ACQuery> myCachedQueries = new List<ACQuery>();
        /// <summary>
        /// FIFO of feedback reports; as with queries, the head is the one in flight.
        /// </summary>
        private List<ACFeedback> myPendingFeedbacks = new List<ACFeedback>();

        /// <summary>
        /// A public field rather than an event, so any holder can replace the handler outright;
        /// FireSearchTypeChanged calls it only when non-null.
        /// </summary>
        public VoidFunction SearchTypeChanged;

        private static string ourSearchServer = "http://lookup.esignal.com";
        private static string ourApiKey = "YOUR_API_KEY";

        /// <summary>
        /// Shared by every instance and read on each attempt, so a change applies to the next
        /// request, retries included.
        /// </summary>
        public static string SearchServer
        {
            get
            {
                return ourSearchServer;
            }
            set
            {
                ourSearchServer = value;
            }
        }

        /// <summary>
        /// When blank or whitespace, requests are sent with no Authorization header.
        /// </summary>
        public static string APIKey
        {
            get
            {
                return ourApiKey;
            }
            set
            {
                ourApiKey = value;
            }
        }


        /// <summary>
        /// The same default type is used by the one-argument AddQuery, by AddFeedback and by the
        /// empty-input reply.
        /// </summary>
        public int CurrentSearchMode
        {
            get
            {
                return AutoCompleteDefaults.SearchType;
            }
        }

        /// <summary>
        /// Private, so the only instance comes from Instance.
        /// </summary>
        private SymbolsAutoComplete()
        {
            AutoCompleteDefaults = new AutoCompleteDefaults();
        }

        internal void FireSearchTypeChanged()
        {
            if (SearchTypeChanged != null)
            {
                SearchTypeChanged();
            }
        }

        public void AddQuery(string keyword)
        {
            AddQuery(keyword, AutoCompleteDefaults.SearchType);
        }

        /// <summary>
        /// Returns at once; the answer arrives later through AutoCompleteSearchDone. For example, "
        /// es " with type 4 becomes "ES" and then either replays a cached reply, is ignored as a
        /// duplicate still pending, or is queued as a new request.
        /// </summary>
        public void AddQuery(string keyword, int searchType)
        {
            lock (mySyncRoot)
            {
            if (keyword == null || keyword.Trim() == "")
            {
                // An empty keyword is answered asynchronously with an empty result instead of a
                // request.
                MessageQueuePoster.Post(new VoidFunction(OnReturnEmptyResult));
                return;
            }

            keyword = keyword.Trim().ToUpperInvariant();

            // Cache keys join the search type and the upper-case keyword, e.g. "2:ES".
            string key = searchType.ToString() + ":" + keyword;

            if (myQueriesMap.ContainsKey(key))
            {
                // A cached hit is still delivered through the message queue, so callers always get
                // the answer asynchronously.
                MessageQueuePoster.Post(new ReturnResultDelegate(OnReturnResult), myQueriesMap[key]);
                return;
            }

            // A keyword already waiting in the queue is dropped; the earlier request will raise
            // the event.
            foreach (ACQuery aacq in myPendingQueries)
            {
                if (aacq.Key == key)
                {
                    return;
                }
            }

            ACQuery query = new ACQuery(keyword, searchType);
            myPendingQueries.Add(query);
            // If an operation is running, the completion handler starts the next one.
            if (myExecutingOperation == null)
            {
                // Index 0 is sent rather than the local query because the completion handler
                // assumes the in-flight item is the head of its queue.
                PostNewQuery(myPendingQueries[0]);
            }
            }
        }

        /// <summary>
        /// Reports that the user picked chosen from the suggestions shown for keyword; the match
        /// against SymbolName is exact and case-sensitive.
        /// </summary>
        public void AddFeedback(string keyword, string chosen)
        {
            lock (mySyncRoot)
            {
            keyword = keyword.Trim().ToUpperInvariant();
            // Feedback uses the current search type, so it is only sent if the keyword was
            // searched with that same type and is still cached.
            int searchType = AutoCompleteDefaults.SearchType;

            string key = searchType + ":" + keyword;

            if (!myQueriesMap.ContainsKey(key))
            {
                return;
            }

            ACQuery query = myQueriesMap[key];

            bool found = false;
            // Only a symbol that was among the cached suggestions is reported.
            foreach (AutoCompleteSymbol asym in query.Symbols)
            {
                if (asym.SymbolName == chosen)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return;
            }

            // The stored keyword is the trimmed, upper-cased form, so the server receives it in
            // that form.
            ACFeedback feedback = new ACFeedback(keyword, chosen);
            myPendingFeedbacks.Add(feedback);
            // When another operation is running, the feedback stays queued until a completion
            // handler starts it.
            if (myExecutingOperation == null)
            {
                PostNewFeedback(myPendingFeedbacks[0]);
            }
            }
        }

        #region Download stuff

        /// <summary>
        /// Used for the first attempt at a queue head.
        /// </summary>
        private void PostNewQuery(ACQuery query)
        {
            // The retry count is reset only for a new item; PostQuery alone is used for retries so
            // the count keeps going.
            myRetries = 0;
            PostQuery(query);
        }

        /// <summary>
        /// Builds the form body, replaces the WebClient and starts the asynchronous POST. For
        /// keyword "ES" with type 2 the body is "s=ES&amp;t=future"; with type 1 or 8 it is just
        /// "s=ES". It also sets myExecutingOperation, which the completion handler uses to tell
        /// query replies from feedback replies.
        /// </summary>
        private void PostQuery(ACQuery query)
        {
            string searchArg = "";
            // Types 2 to 7 add a type filter; any other value searches all types.
            if (query.SearchType > 1 && query.SearchType < 8)
            {
                switch (query.SearchType)
                {
                    case 2:
                        searchArg = "future";
                        break;
                    case 3:
                        searchArg = "index";
                        break;
                    case 4:
                        searchArg = "stock";
                        break;
                    case 5:
                        searchArg = "fund";
                        break;
                    case 6:
                        searchArg = "forex";
                        break;
                    case 7:
                        searchArg = "etf";
                        break;
                }
            }

            // Relative resolution against the base: a base made of scheme and host resolves to its
            // "/suggest" path.
            Uri uri = new Uri(new Uri(ourSearchServer), "suggest");
            // EscapeDataString encodes "&", "=" and spaces, so a keyword cannot add or split form
            // fields.
            string args = "s=" + Uri.EscapeDataString(query.Keyword);
            if (searchArg != "")
            {
                args = args + "&" + "t" + "=" + searchArg;
            }

            Trace.WriteLine("Posting AC query for " + query.Keyword + " [" + searchArg + "]");
            if (myWebClient != null)
            {
                // The old client is unsubscribed before disposal so it cannot fire another
                // completion.
                myWebClient.UploadDataCompleted -= OnDownloadDataCompleted;
                myWebClient.Dispose();
            }

            myWebClient = new WebClient();
            myWebClient.UploadDataCompleted += OnDownloadDataCompleted;
            myExecutingOperation = query;

            myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";

            if (ourApiKey.Trim() != "")
            {
                myWebClient.Headers[HttpRequestHeader.Authorization] = "IDDS1 apikey=" + ourApiKey;
            }

            // With no synchronization context the completion runs on a pool thread, not the
            // caller's thread.
            AsyncOperationManager.SynchronizationContext = null;
            // The query is passed as user state and comes back as e.UserState in the completion
            // handler.
            myWebClient.UploadDataAsync(uri, "POST", Encoding.UTF8.GetBytes(args), query);
        }

        private void PostNewFeedback(ACFeedback feedback)
        {
            myRetries = 0;
            PostFeedback(feedback);
        }

        /// <summary>
        /// Posts the chosen symbol to the "feedback" path; for keyword "ES" and choice "ESH" the
        /// body is "keyword=ES&amp;selected=ESH".
        /// </summary>
        private void PostFeedback(ACFeedback feedback)
        {
            Uri uri = new Uri(new Uri(ourSearchServer), "feedback");
            string args = "keyword=" + Uri.EscapeDataString(feedback.Searched)
                + "&" + "selected=" + Uri.EscapeDataString(feedback.Chosen);

            Trace.WriteLine("Posting AC feedback for " + feedback.Searched + ": " + feedback.Chosen);
            if (myWebClient != null)
            {
                myWebClient.UploadDataCompleted -= OnDownloadDataCompleted;
                myWebClient.Dispose();
            }

            // The retry count is reset only in PostNewFeedback, so retries keep counting.
            myWebClient = new WebClient();
            myWebClient.UploadDataCompleted += OnDownloadDataCompleted;
            myExecutingOperation = feedback;

            myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";

            if (ourApiKey.Trim() != "")
            {
                // The client was just created, so Add cannot collide with an existing
                // Authorization header.
                myWebClient.Headers.Add(HttpRequestHeader.Authorization, "IDDS1 apikey=" + ourApiKey);
            }

            AsyncOperationManager.SynchronizationContext = null;
            myWebClient.UploadDataAsync(uri, "POST", Encoding.UTF8.GetBytes(args), feedback);
        }

        /// <summary>
        /// Null when idle; otherwise the ACQuery or ACFeedback being sent. AddQuery and AddFeedback
        /// start work only when it is null.
        /// </summary>
        object myExecutingOperation;

        /// <summary>
        /// Shared by the public adders and the completion handler, which runs on a pool thread, so
        /// the queues, cache and retry count are touched under one lock.
        /// </summary>
        private readonly object mySyncRoot = new object();

        /// <summary>
        /// Handles both kinds of reply, chosen by the type of myExecutingOperation. Each failure
        /// either retries the head through PostQuery or PostFeedback, which keeps the count, or
        /// removes the head and starts the next item, with feedback taking priority over queries.
        /// </summary>
        private void OnDownloadDataCompleted(object sender, UploadDataCompletedEventArgs e)
        {
            lock (mySyncRoot)
            {
            if (e.Cancelled)
            {
                return;
            }

            if (myExecutingOperation is ACFeedback)
            {
                // An empty reply body counts as a failed attempt just like a transport error.
                if (e.Error != null || e.Result.Length == 0)
                {
                    Trace.WriteLine("SAC: Error sending feedback");

                    if (e.Error != null && e.Error is WebException)
                    {

                        WebExceptionStatus status = ((WebException)e.Error).Status;
                        Trace.WriteLine("SAC: WebException, status = " + status.ToString());
                        if (status == WebExceptionStatus.ProtocolError || status == WebExceptionStatus.ServerProtocolViolation)
                        {
                            // Protocol errors are not retried: the count is set to the limit and
                            // the increment below goes past it.
                            myRetries = MAX_ATTEMPS;
                        }
                    }

                    myRetries++;
                    if (myRetries >= MAX_ATTEMPS)
                    {
                        Trace.WriteLine("SAC: Giving up sending feedback");
                        // Only the head is removed because it is the item that was sent.
                        myPendingFeedbacks.RemoveAt(0);
                        myExecutingOperation = null;
                        if (myPendingFeedbacks.Count > 0)
                        {
                            PostNewFeedback(myPendingFeedbacks[0]);
                        }
                        else if (myPendingQueries.Count > 0)
                        {
                            PostNewQuery(myPendingQueries[0]);
                        }
                    }
                    else
                    {
                        PostFeedback(myPendingFeedbacks[0]);
                    }
                    return;
                }
                // On success the body of a feedback reply is not read.
                myExecutingOperation = null;
                myPendingFeedbacks.RemoveAt(0);
                if (myPendingFeedbacks.Count > 0)
                {
                    PostNewFeedback(myPendingFeedbacks[0]);
                }
                else if (myPendingQueries.Count > 0)
                {
                    PostNewQuery(myPendingQueries[0]);
                }
                return;

            }

            // Got a complete reply
            if (e.Error != null || e.Result.Length == 0)
            {
                Trace.WriteLine("SAC: Error getting data");

                if (e.Error != null && e.Error is WebException)
                {

                    WebExceptionStatus status = ((WebException)e.Error).Status;
                    Trace.WriteLine("SAC: WebException, status = " + status.ToString());
                    if (status == WebExceptionStatus.ProtocolError || status == WebExceptionStatus.ServerProtocolViolation)
                    {
                        myRetries = MAX_ATTEMPS;
                    }
                }

                myRetries++;
                if (myRetries >= MAX_ATTEMPS)
                {
                    Trace.WriteLine("SAC: Giving up getting data");
                    myPendingQueries.RemoveAt(0);
                    myExecutingOperation = null;
                    if (myPendingFeedbacks.Count > 0)
                    {
                        PostNewFeedback(myPendingFeedbacks[0]);
                    }
                    else if (myPendingQueries.Count > 0)
                    {
                        PostNewQuery(myPendingQueries[0]);
                    }
                }
                else
                {
                    PostQuery(myPendingQueries[0]);
                }
                return;
            }


            // This is the same object as the pending head, so it can be cached once its symbols
            // are filled in.
            ACQuery query = e.UserState as ACQuery;

            // The reply is read as ASCII, so non-ASCII characters are not kept.
            string data = Encoding.ASCII.GetString(e.Result);

            try
            {
                // The expected shape is an object whose "results" array holds objects with "t",
                // "d" and "e". Any parse error or shape mismatch is thrown into the catch below
                // and counted as a failed attempt, so a malformed reply is requested again up to
                // the limit.
                object json = fastJSON.JSON.Instance.Parse(data);
                Dictionary<string, object> results = json as Dictionary<string, object>;

                if (results == null)
                {
                    throw new Exception();
                }

                if (!results.ContainsKey("results"))
                {
                    throw new Exception();
                }

                ArrayList symbolsList = results["results"] as ArrayList;
                if (symbolsList == null)
                {
                    throw new Exception();
                }

                List<AutoCompleteSymbol> symbols = new List<AutoCompleteSymbol>();
                // Entries missing "t", "d" or "e" are skipped.
                foreach (Dictionary<string, object> sym in symbolsList)
                {
                    if (sym != null && sym.ContainsKey("t") && sym.ContainsKey("d") && sym.ContainsKey("e"))
                    {
                        // A field that is present but not a string is passed as null because of
                        // the "as" casts.
                        AutoCompleteSymbol asym = new AutoCompleteSymbol(sym["t"] as string, sym["d"] as string, sym["e"] as string);
                        symbols.Add(asym);
                    }
                }

                // A reply with no usable entries yields an empty array, which is still cached and
                // reported.
                query.Symbols = symbols.ToArray();

            }
            catch
            {
                Trace.WriteLine("SAC: Error parsing reply");

                myRetries++;
                if (myRetries >= MAX_ATTEMPS)
                {
                    Trace.WriteLine("SAC: Giving up getting data");
                    myPendingQueries.RemoveAt(0);
                    myExecutingOperation = null;
                    if (myPendingFeedbacks.Count > 0)
                    {
                        PostNewFeedback(myPendingFeedbacks[0]);
                    }
                    else if (myPendingQueries.Count > 0)
                    {
                        {
                            PostNewQuery(myPendingQueries[0]);
                        }
                    }
                }
                else
                {
                    PostQuery(myPendingQueries[0]);
                }
                return;

            }

            myExecutingOperation = null;
            myPendingQueries.RemoveAt(0);
            myCachedQueries.Add(query);
            // The indexer overwrites any entry already stored under the same key instead of
            // throwing.
            myQueriesMap[query.Key] = query;
            MessageQueuePoster.Post(new ReturnResultDelegate(OnReturnResult), query);

            // The cache drops the oldest entry once it holds more than 50 queries.
            if (myCachedQueries.Count > MAX_AC_CACHE)
            {
                // After the 51st reply is added, the count 51 exceeds 50, so the first entry
                // leaves both the map and the list and 50 remain.
                myQueriesMap.Remove(myCachedQueries[0].Key);
                myCachedQueries.RemoveAt(0);
            }

            // Queued feedback is not started here, only the next query.
            if (myPendingQueries.Count > 0)
            {
                PostNewQuery(myPendingQueries[0]);
            }
            }
        }

        /// <summary>
        /// Reached only through the message queue from AddQuery when the keyword is empty or
        /// whitespace.
        /// </summary>
        private void OnReturnEmptyResult()
        {
            // The empty-result event carries the current search type and an empty keyword.
            OnReturnResult(new ACQuery("", AutoCompleteDefaults.SearchType));
        }

        private delegate void ReturnResultDelegate(ACQuery query);
        /// <summary>
        /// Runs when MessageQueuePoster delivers the call; handlers receive the query's stored
        /// Symbols as they are.
        /// </summary>
        private void OnReturnResult(ACQuery query)
        {
            if (AutoCompleteSearchDone != null)
            {
                AutoCompleteSearchDone(query.Keyword, query.SearchType, query.Symbols);
            }
        }

        /// <summary>
        /// Attempt count for the head item; a single counter serves queries and feedback because
        /// only one operation runs at a time.
        /// </summary>
        private int myRetries = 0;
        /// <summary>
        /// Replaced on every attempt, including retries, by PostQuery and PostFeedback.
        /// </summary>
        private WebClient myWebClient;

        #endregion


        #region Valsanix.ini related methods

        /// <summary>
        /// Reads values from the "valsanix" section of valsanix.ini; because the file name has no
        /// path, the Windows API looks for the file in the Windows directory.
        /// </summary>
        internal class ValsanixIniReader
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
            private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, byte[] returnedString, int nSize, string lpFileName);


            public static string FilePath
            {
                get
                {
                    // Read from the file on every access; nothing is cached.
                    return Read("FilePath");
                }
            }


            /// <summary>
            /// A missing key or file gives the empty default, so the method returns an empty string
            /// rather than null.
            /// </summary>
            public static string Read(string key)
            {
                // Values longer than the 256 byte buffer are cut off; NUL padding is removed
                // below.
                byte[] buffer = new byte[256];
                GetPrivateProfileString("valsanix", key, "", buffer, buffer.Length, "valsanix.ini");
                string str = Encoding.UTF8.GetString(buffer);
                return str.Replace("\0", "").Trim();
            }
        }

        #endregion

    }

}
