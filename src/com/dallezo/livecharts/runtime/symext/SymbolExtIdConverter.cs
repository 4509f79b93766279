/*
 * Looks up identifiers of nine or twelve word characters, optionally followed by "(S:suffix)",
 * with an HTTP service. Subclasses receive the outcome by implementing OnSearchFinished.
 * ConvertExtId trims and upper-cases the identifier and runs SearchForExtId. SearchForExtId first
 * checks a per-instance cache under a lock, then builds the request from the configured URL, POSTs
 * the query part, and parses the JSON reply into rows of eight strings. Non-empty results are
 * cached. Each outcome, whether cached, fresh or failed, is reported with the normalized
 * identifier as the first argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using CommonUtility;
using DalleZo.Utility;

using fastJSON;

namespace com.dallezo.livecharts.runtime.symext
{
    /// The class contains the implementation of http connection 
    /// to the identifier lookup service and JSON parsing
    /// the received information if any.
    ///
    /// The search runs on a separate thread (a new thread or the internal
    /// thread pool); results and errors are posted via the message queue
    /// to OnSearchFinished.
    public abstract class SymbolExtIdConverter
    {
        /// <summary>
        /// Either searchResult is non-null and error is null, or searchResult is null and error
        /// holds text. A successful reply can still give an empty array when the service reports
        /// size 0.
        /// </summary>
        public abstract void OnSearchFinished(string cusip, string[][] searchResult, string error);

        /// Constructor
        /// 
        /// <param name="initProps">connection related information
        /// look for the "id.convert.XXX" keys release specifics</param>
        protected SymbolExtIdConverter(Dictionary<string, string> initProps)
        {
            myInitProps = initProps;
            myUseThreadPool = false;
            myThreadPool = null;
            // The URL must contain a '?': SearchForExtId splits it at the first '?', sends the
            // part after it as the POST body, and appends the identifier at the end. Without a
            // '?', the Substring call throws and the failure is reported as an error.
            myUrlLink = myInitProps.SafeGetString("id.convert.url", "http://lookup.example/xref?s=");
            // The timeout is in milliseconds and is used both as the request timeout and as the
            // read/write timeout.
            myTimeout = myInitProps.SafeGetInt("id.convert.timeout", 5000);
            myResultCache = new System.Collections.Generic.Dictionary<string, string[][]>();
        }

        /// Constructor
        /// 
        /// <param name="initProps">connection related information
        /// look for the "id.convert.XXX" keys release specifics</param>
        /// <param name="useThreadPool">if true, multiple requests could be queued (and processed in parallel)</param>
        protected SymbolExtIdConverter(Dictionary<string, string> initProps, bool useThreadPool) : this(initProps)
        {
            myUseThreadPool = useThreadPool;
            if (myUseThreadPool)
            {
                int corePoolSize = myInitProps.SafeGetInt("id.convert.corepoolsize", 5);
                int maxPoolSize = myInitProps.SafeGetInt("id.convert.maxpoolsize", 10);
                long keepAliveSec = myInitProps.SafeGetLong("id.convert.keepalivesec", 30L);
                int queueSize = myInitProps.SafeGetInt("id.convert.queuesize", 100);

                // The pool caps concurrent lookups at maxPoolSize, which defaults to 10.
                myThreadPool = new ExtIdThreadPool(maxPoolSize);
            }
        }

        /// <summary>
        /// Checks if the string is suitable(!) for identifiers lookup
        /// </summary>		
        public static bool IsValidCandidate(string extId)
        {
            // The text must start with '?'. Because the regex is not anchored, any run of nine
            // word characters is enough, so "?ABC123456" passes and so does an 11-character body
            // such as "?ABC12345678".
            return (extId != null && extId.StartsWith("?") && Regex.Match(extId, "(\\??((\\w){9}|(\\w){12})\\(S:(\\w){1,4}\\))|\\??((\\w){9}|(\\w){12})").Success);
        }

        public static string GetExtIdName(string ExtId)
        {
            // The length is measured after trimming and includes any leading '?': "ABC123456"
            // gives "CUSIP", "ZZ1234567890" gives "ISIN", and "?ABC123456" (10 characters) gives
            // "".
            ExtId = ExtId.Trim().ToUpper();
            int length = ExtId.Length;
            if (length == 9)
                return "CUSIP";
            if (length == 12)
                return "ISIN";
            return "";
        }

        /// <summary>
        /// The method is called before the actual search, 
        /// no processing by default.
        /// </summary>
        public void OnBeforeSearch()
        {
        }

        /// <summary>
        /// Calls the lookup service to find the identifier on different exchanges.
        /// An optional exchange suffix is taken from the "(S:...)" part of the identifier.
        /// The search runs on a new thread, or on the internal thread pool when "myUseThreadPool" is set.
        /// </summary>
        /// <param name="extId">Identifier to be converted to symbol</param>
        public void ConvertExtId(string extId)
        {
            // Runs on the caller's thread before any search is started.
            OnBeforeSearch();
            if (!myUseThreadPool)
            {
                Thread searchThread = new Thread(() =>
                {
                    // The identifier is trimmed and upper-cased, so cache keys and the ID reported
                    // to OnSearchFinished always use that normalized form.
                    SearchForExtId(extId.Trim().ToUpper());
                });
                searchThread.Start();
            }
            else
            {
                // The normalized ID is both the pool's request ID and the state passed to
                // SearchForExtIdFromQ, so RemoveQueuedItemsByID can drop lookups for it that have
                // not started yet.
                myThreadPool.QueueUserWorkItem(extId.Trim().ToUpperInvariant(), SearchForExtIdFromQ);
            }
        }

        private void SearchForExtIdFromQ(object state)
        {
            // The state is the ID string that ExtIdThreadPool passes to its callback.
            SearchForExtId(state.ToString());
        }

        private void SearchForExtId(string extId)
        {
            // Only the cache check holds the lock; the network call runs outside it. Two
            // simultaneous misses for the same ID therefore both call the service, and the later
            // write wins.
            lock (myRCLocker)
            {
                string[][] resultsFromCache = myResultCache.ContainsKey(extId) ? myResultCache[extId] : null;
                if (resultsFromCache != null)
                {
                    MessageQueuePoster.Post(new Action<string, string[][], string>(OnSearchFinished),
                                                            new object[3]{extId, resultsFromCache, null});
                    return;
                }
            }
            string linkString = myUrlLink;
            // For "?ABC123456(S:NY)", the first replacement yields "ABC123456" and the second
            // yields "NY"; for "?ABC123456" the suffix comes out empty.
            string linkExtId = pattern.Replace(extId, "$1");
            string linkExtSuffix = pattern.Replace(extId, "$3");
            // The extracted identifier is empty when nothing precedes the '(', for example
            // "?(S:NY)".
            if (string.IsNullOrEmpty(linkExtId))
            {
                MessageQueuePoster.Post(new Action<string, string[][], string>(OnSearchFinished),
                                                           new object[3] { extId, null, "Identifier could not be extracted" });
                return;
            }

            // With the default URL and "?ABC123456(S:NY)", the link ends in
            // "s=ABC123456&filter.suffix=NY".
            linkString += linkExtId;
            if (!string.IsNullOrEmpty(linkExtSuffix))
            {
                linkString += "&filter.suffix=" + linkExtSuffix;
            }
            try
            {
                // Make a synchronous request 
                WebClientWTimeout client = new WebClientWTimeout();
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";
                client.Timeout = myTimeout;
                // The Authorization header is sent only when the key is not blank.
                if (!string.IsNullOrWhiteSpace(ourApiKey))
                {
                    client.Headers[HttpRequestHeader.Authorization] = "IDDS1 apikey=" + ourApiKey;
                }

                int separatorPos = linkString.IndexOf("?");
                string parameters = linkString.Substring(separatorPos + 1); // Remove the question mark
                byte[] x = client.UploadData(new Uri(linkString.Substring(0, separatorPos)),
                                                 "POST",
                                                 Encoding.UTF8.GetBytes(parameters));
                string responseString = Encoding.GetEncoding("utf-8").GetString(x);
                // A reply starting with "#ERROR:" is turned into an exception so that the catch
                // reports it. The catch posts e.ToString(), which includes the exception type and
                // stack trace, not just the service text.
                if (responseString.StartsWith("#ERROR:"))
                {
                    throw new Exception(responseString.Substring(7));   // remove #ERROR: prefix
                }

                string[][] resultsFromService = ParseJSONObject(responseString);
                // Only non-empty results are cached, so an identifier that returned nothing is
                // sent to the service again next time.
                if (resultsFromService.Length > 0)
                {
                    lock (myRCLocker)
                    {
                        myResultCache[extId] = resultsFromService;
                    }
                }
                MessageQueuePoster.Post(new Action<string, string[][], string>(OnSearchFinished),
                                                                new object[3] { extId, resultsFromService, null });
            }
            catch (Exception e)
            {
                MessageQueuePoster.Post(new Action<string, string[][], string>(OnSearchFinished),
                                                                new object[3] { extId, null, e.ToString()});
            }
        }

        protected string[][] ParseJSONObject(string jsonContent)
        {
            // The "size" field, not the length of "results", sets the row count, so "results" must
            // hold at least that many entries. When "size" is missing or 0, an empty array is
            // returned. Any missing key leaves its column null.
            Dictionary<string, object> jsonObject = JSON.Instance.Parse(jsonContent) as Dictionary<string, object>;
            int size = jsonObject.ContainsKey("size") ? Convert.ToInt32(jsonObject["size"]) : 0;
            string[][] result = new string[size][];
            ArrayList results = jsonObject.ContainsKey("results") ? jsonObject["results"] as ArrayList : new ArrayList();
            for (int i = 0; i < size; i++)
            {
                Dictionary<string, object> res = results[i] as Dictionary<string, object>;
                string realSymbol = null;
                if (res.ContainsKey("t")) realSymbol = res["t"] as string;
                string realName = null;
                if (res.ContainsKey("d")) realName = res["d"] as string;
                string realExchange = null;
                if (res.ContainsKey("e")) realExchange = res["e"] as string;
                string realType = null;
                if (res.ContainsKey("type")) realType = res["type"] as string;
                string realAllIdentifiers = null;
                if (res.ContainsKey("identifiers"))
                {
                    // A present but empty "identifiers" list gives "" rather than null. Entries
                    // are joined with '|', so ["A","B"] becomes "A|B".
                    realAllIdentifiers = "";
                    ArrayList identifiers = res.ContainsKey("identifiers") ? res["identifiers"] as ArrayList : new ArrayList();
                    int jsz = identifiers.Count;
                    for (int j = 0; j < jsz; j++)
                    {
                        realAllIdentifiers += identifiers[j] as string;
                        if (j < jsz - 1)
                        {
                            realAllIdentifiers += "|";
                        }
                    }
                }
                string realCurrency = null;
                if (res.ContainsKey("cur")) realCurrency = res["cur"] as string;
                string realMIC = null;
                if (res.ContainsKey("mic")) realMIC = res["mic"] as string;
                string realRefMarket = null;
                if (res.ContainsKey("mic_ref_market")) realRefMarket = res["mic_ref_market"] as string;

                // Column order: symbol "t", name "d", exchange "e", type, joined identifiers,
                // currency "cur", "mic", and "mic_ref_market".
                result[i] = new string[8] { realSymbol, realName, realExchange, realType, realAllIdentifiers, realCurrency, realMIC, realRefMarket };
            } // for
            return result;
        }

        private class WebClientWTimeout : WebClient
        {
            public int Timeout { get; set; }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest w = base.GetWebRequest(uri);
                // Applied to every request this client creates, so the configured milliseconds
                // limit both connecting and reading.
                w.Timeout = Timeout;
                if (w is HttpWebRequest)
                    ((HttpWebRequest)w).ReadWriteTimeout = Timeout;
                return w;
            }
        }
        // anything between '(' and ')' is "extension of exchange", "?" at the beginning is optional
        static Regex pattern = new Regex(@"^\??([^\(]*)(\(S:(.*)\))?");

        Dictionary<string, string> myInitProps;
        bool myUseThreadPool;
        ExtIdThreadPool myThreadPool;
        /// <summary>
        /// Keyed by the normalized identifier; it grows by one entry per identifier that returned
        /// results, and nothing in this class removes entries.
        /// </summary>
        Dictionary<string, string[][]> myResultCache;

        string myUrlLink;
        int myTimeout;

        static private string ourApiKey = "YOUR_API_KEY";
        /// <summary>
        /// Guards only myResultCache, whose reads and writes happen on several search threads.
        /// </summary>
        private readonly object myRCLocker = new object();
    }

}
