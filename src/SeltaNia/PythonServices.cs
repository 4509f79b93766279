/*
 * Exposes market-data requests to a Python caller as blocking calls that return plain object
 * arrays. Each public method turns loosely typed arguments into text, checks them, logs a
 * usage-tracking entry and sends a request object to a per-thread executive along with a callback.
 * It then waits on a ManualResetEvent until the callback fills in the result or a time limit runs
 * out. Most results are two-dimensional tables with a header row, and most validation failures and
 * timeouts come back as a one-row {"Error", message} array rather than as exceptions. The waiting
 * thread and the callback share the result through lock(this), and the event is set to null after
 * the wait so that a reply arriving late is dropped. Quote subscriptions persist between calls in
 * a reference manager, and the quote and time-series field lists are cached on the one shared
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using CU.ShMem;

using DORLABEX.Base.Quotes;
using DORLABEX.Base.TimeSeries;
using static DORLABEX.Base.TSymbolSearch;
using DORLABEX.Base.TimeAndSales;
using static DORLABEX.Base.TSymbolSearchView;

namespace SeltaNia
{
    public class PythonServices
    {
        /// <summary>
        /// The single shared instance, reached through this field because the constructor is
        /// private. Every thread shares its caches and its subscription manager, while the
        /// executive below is separate for each thread.
        /// </summary>
        public static PythonServices Instance = new PythonServices();
        /// <summary>
        /// Sorted table of quote fields, filled by GetQuotesFields from the first reply that
        /// arrives in time. It is null until then, and nothing in this class clears it.
        /// </summary>
        private object[,] myQuotesFields = null;
        /// <summary>
        /// ThreadStatic gives each thread its own executive. CheckExecutive creates it on first
        /// use, and Deinit tears down only the calling thread's copy. QuotesReferenceManager also
        /// goes through this field, so it uses whichever executive belongs to the thread that calls
        /// it.
        /// </summary>
        [ThreadStatic] internal static PythonExecutive ourExecutive = null;
        private static void perf(String msg)
        {
        }
        /// <summary>
        /// Time-series field tables keyed by the uppercased symbol alone. The aggregation is not
        /// part of the key, so the first aggregation asked for a symbol decides what later calls
        /// for that symbol return.
        /// </summary>
        private Dictionary<string, object[,]> myTSFieldsCache = new Dictionary<string, object[,]>();

        /// <summary>
        /// Lowercased time-and-sales field names whose null cells are reported as empty strings.
        /// GetTimeSales lowercases each requested field before matching it against this list, so
        /// "Buyer ID" matches "buyer id".
        /// </summary>
        private static string[] ourTimeSalesNullAsStringFields = new string[] { "time", "exchange time", "type", "conditions", "size (b/a)", "buyer id", "seller id", "exchange", "ask exchange", "bid exchange" };

        /// <summary>
        /// Keeps quote cells open for subscribed symbols between GetQuotes calls.
        /// </summary>
        QuotesReferenceManager myQRManager = new QuotesReferenceManager();

        /// <summary>
        /// Wait limit in seconds for quotes, time series, time and sales, auto lists and alias
        /// replacement. It starts at 305, and SetTimeout can move it anywhere from 6 to 3600. The
        /// other calls use fixed limits of their own.
        /// </summary>
        static int ourTimeOut = ((5 * 60) + 5);


        /// <summary>
        /// Usage entry for simple Python commands. It tags the given parameter strings with the
        /// "PythonAPI" source and the Python request entry type.
        /// </summary>
        internal class PythonCommandUsageTrackingEntry : DradaVo.UsageTracking.Data.UsageTrackingEntry
        {
            public PythonCommandUsageTrackingEntry(IList<String> parameters)
                : base("PythonAPI", DradaVo.UsageTracking.Enum.UsageTrackingEntryType.PythonRequest, parameters)
            {
            }
        }


        /// <summary>
        /// Holds one open quote cell request per uppercased symbol, so subscribed symbols stay live
        /// after GetQuotes returns. It has no lock of its own and calls the thread-static
        /// executive, so callers run CheckExecutive on the current thread first.
        /// </summary>
        internal class QuotesReferenceManager
        {

            /// <summary>
            /// Maps each uppercased symbol to the request opened for it, so that the same object
            /// can later be handed to CancelQuoteCell.
            /// </summary>
            private Dictionary<String, PyQuoteCellRequest> myReferencedSymbols;

            public QuotesReferenceManager()
            {
                myReferencedSymbols = new Dictionary<string, PyQuoteCellRequest>();
            }

            /// <summary>
            /// Opens a quote cell for each symbol not yet held. Duplicates are dropped
            /// case-insensitively, both against the map and within the batch. Example: given
            /// ["ibm", "IBM", "MSFT"] with MSFT already held, one cell is opened, for IBM.
            /// </summary>
            public void AddSymbols(List<String> symbols)
            {
                List<String> newSymbols = new List<string>();

                foreach (String s in symbols)
                {
                    // Keys are always uppercased, so "ibm" and "IBM" share one entry.
                    String S = s.ToUpperInvariant();

                    if (!myReferencedSymbols.ContainsKey(S) && !newSymbols.Contains(S))
                        newSymbols.Add(S);
                }

                if (newSymbols.Count > 0)
                {
                    foreach (String s in newSymbols)
                    {
                        var pqc = new PyQuoteCellRequest(s);

                        // The cell is opened before the symbol is stored, so if GetQuoteCell
                        // throws, the symbol is not recorded as held.
                        PythonServices.ourExecutive.GetQuoteCell(pqc);

                        myReferencedSymbols.Add(s, pqc);
                    }
                }
            }

            /// <summary>
            /// Cancels and forgets held symbols, matching them case-insensitively. Symbols that are
            /// not held are ignored.
            /// </summary>
            public void RemoveSymbols(List<String> symbols)
            {
                foreach (String s in symbols)
                {
                    String S = s.ToUpperInvariant();

                    if (myReferencedSymbols.ContainsKey(S))
                    {
                        // The stored request object is the one passed back, so the executive can
                        // match it to the cell it opened.
                        PythonServices.ourExecutive.CancelQuoteCell(myReferencedSymbols[S]);
                        myReferencedSymbols.Remove(S);
                    }
                }
            }

            /// <summary>
            /// Cancels every held cell, then empties the map once the loop is done. Removing
            /// entries inside the foreach over Keys would break the enumeration.
            /// </summary>
            public void ClearSubscriptions()
            {
                if (myReferencedSymbols.Count > 0)
                {
                    foreach (var s in myReferencedSymbols.Keys)
                    {
                        PythonServices.ourExecutive.CancelQuoteCell(myReferencedSymbols[s]);
                    }

                    myReferencedSymbols.Clear();
                }
            }

            /// <summary>
            /// Returns a copy of the held uppercased symbols, so later changes to the map do not
            /// affect the list the caller holds.
            /// </summary>
            public List<String> GetSubscriptions()
            {
                return myReferencedSymbols.Keys.ToList();
            }
        }

        /// <summary>
        /// Private, so Instance is the only object of this class.
        /// </summary>
        PythonServices()
        {
        }

        /// <summary>
        /// True once the node singleton exists. No executive is needed to read it.
        /// </summary>
        public static bool IsNodeInitialized
        {
            get
            {
                return (CU.ShMem.Node.Instance != null);
            }
        }

        /// <summary>
        /// Passes through the node's last error text unchanged.
        /// </summary>
        public static String LastNodeError
        {
            get
            {
                return CU.ShMem.Node.LastError;
            }
        }


        /// <summary>
        /// Creates the executive for the calling thread on first use. Every request method that
        /// touches ourExecutive calls this first.
        /// </summary>
        void CheckExecutive()
        {
            if (ourExecutive == null)
                ourExecutive = new PythonExecutive();
        }

        /// <summary>
        /// Shuts down and drops the calling thread's executive; other threads keep theirs. The next
        /// request on this thread creates a fresh one through CheckExecutive.
        /// </summary>
        public void Deinit()
        {
            if (ourExecutive != null)
            {
                ourExecutive.Deinit();
                ourExecutive = null;
            }
        }

        /// <summary>
        /// Asks the executive to translate symbol aliases and blocks until the callback arrives or
        /// ourTimeOut runs out. The translation is used only when it has as many entries as the
        /// input, so positions still line up. Otherwise the copy made below is returned, and on
        /// timeout the caller's own list object is returned.
        /// </summary>
        List<String> replaceAliases(List<String> symbols, bool areRoots)
        {
            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);
            List<String> rv = new List<string>(symbols);

            // The callback may run on another thread. evDone is read under lock(this) because the
            // waiting thread sets it to null after a timeout, and a late reply must then do
            // nothing.
            ourExecutive.ReplaceAliases(symbols, areRoots, (translations) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                // A count mismatch keeps the copy of the input, so each entry always lines up with
                // the caller's symbol at the same index.
                if (symbols.Count == translations.Count)
                    rv = translations;

                // Checked a second time because the waiter may have timed out and disposed of the
                // event while the translation was being applied.
                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
            });

            if (!evDone.WaitOne(TimeSpan.FromSeconds(ourTimeOut)))
            {
                ourExecutive.CancelReplaceAliases(symbols);

                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return symbols;
            }

            lock (this)
            {
                evDone.Dispose();
                evDone = null;
            }
            // The request is cancelled after a normal reply as well, so it is released on the
            // executive side either way.
            ourExecutive.CancelReplaceAliases(symbols);

            return rv;
        }

        /// <summary>
        /// Returns a quote snapshot as a table. Row 0 holds an empty corner cell followed by the
        /// field names, column 0 holds the symbols, and each other cell holds the value for that
        /// symbol and field. For 2 symbols and 3 fields the result is 3 rows by 4 columns. Input
        /// errors, error replies and timeouts come back as a 1 by 2 {"Error", text} array.
        /// </summary>
        public object[,] GetQuotes(object[] pSymbols, object[] pFields, object subscribe)
        {
            CheckExecutive();

            // Each element is turned into text and blanks are dropped, so {"IBM", " ", "MSFT"}
            // gives two symbols. A null element throws at ToString.
            List<String> symbols = pSymbols.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            List<String> fields = pFields.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            // Only a real boolean true subscribes. Strings such as "true", or numbers, leave it
            // false.
            bool isSubscribe = (subscribe is bool) ? (bool)subscribe : false;

            if (symbols.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Symbols" } };
            if (fields.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Fields" } };
            // More than 500 symbols is refused before anything is tracked or sent.
            if (symbols.Count > 500)
                return new Object[1, 2] { { "Error", "Too many symbols" } };

            DoUsageTracking(CreateQuotesUsageTrackingEntry(symbols, fields, isSubscribe));

            // Subscribed symbols get a lasting quote cell before the snapshot is requested, so
            // they stay live after this call returns.
            if (isSubscribe) myQRManager.AddSymbols(symbols);

            var qrq = new PyQuoteRequest(symbols, fields);
            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            // Default result. It is returned unchanged if the callback never replaces it, and the
            // error branch writes its text into the second cell.
            Object[,] rv = new Object[1, 2] { { "Error", "No Data" } };
            int cnt = 0;

            ourExecutive.GetQuotes(qrq, (DORLABEX.Base.Quotes.TQuoteTableReplyView rpView) =>
            {
                lock (this)
                {
                    // A reply arriving after a timeout finds evDone null and returns without
                    // touching rv.
                    if (evDone == null)
                        return;
                }

                // An error reply keeps the 1 by 2 shape and puts the error text where "No Data"
                // was.
                if (rpView.FlatPtr.FlatType.IsError)
                {
                    TErrorView eo = new TErrorView(rpView.FlatPtr);
                    rv[0, 1] = eo.ToString();
                }
                else
                {
                    // One extra row and one extra column hold the headers. The size comes from the
                    // request's lists, while the loops below walk the local symbol and field
                    // lists.
                    rv = new object[qrq.Symbols.Count + 1, qrq.Fields.Count + 1];
                    rv[0, 0] = "";

                    int fidx = 1;
                    foreach (var f in fields)
                    {
                        rv[0, fidx++] = f;
                    }

                    var symnames = rpView.SymbolNames;
                    var colSet = rpView.Columns;
                    for (int i = 0; i < symbols.Count; i++)
                    {
                        // A symbol flagged NotEntitledForPython gets "<NotEnt> " in front of its
                        // row name, and all its value cells stay null.
                        bool swas = rpView.GetCellVarView(symbols[i], "NotEntitledForPython").ToBool();
                        rv[1 + i, 0] = (swas ? "<NotEnt> " : "") + symbols[i];
                        // Symbols missing from the reply's symbol names also keep null cells; only
                        // their row name is written.
                        if (symnames.IndexOfEQX(symbols[i]) >= 0 && !swas)
                        {
                            for (int j = 0; j < fields.Count; j++)
                            {
                                // A field missing from the reply's columns leaves that one cell
                                // null instead of failing the whole row.
                                int k = colSet.IndexOf(fields[j]);
                                if (k >= 0)
                                {
                                    Type cellValType = colSet.GetAt((uint)k).ValueSystemType;
                                    // In string and date columns a missing value becomes ""
                                    // instead of null. Numeric columns keep null.
                                    bool strOrDate = (cellValType == typeof(System.String) || cellValType == typeof(System.DateTime) || cellValType == typeof(CU.Date));

                                    var qc = rpView.GetCellVarView(symbols[i], fields[j]);
                                    var cellGenValue = qc.ToValueObject(false, true);

                                    // Dates are written as "yyyy-MM-dd" without any time-zone
                                    // change. Timestamps are first converted to local time and
                                    // then written as "yyyy-MM-ddTHH:mm:ss", so a UTC stamp shows
                                    // in the machine's time zone.
                                    if (cellGenValue is CU.Date)
                                    {
                                        var date = (CU.Date)cellGenValue;
                                        System.DateTime dateTime = date.ToDateTime();
                                        cellGenValue = dateTime.ToString("yyyy-MM-dd");
                                    }
                                    else if (cellGenValue is System.DateTime)
                                    {
                                        System.DateTime timestamp = (System.DateTime)cellGenValue;
                                        timestamp = timestamp.ToLocalTime();
                                        cellGenValue = timestamp.ToString("yyyy-MM-ddTHH:mm:ss");
                                    }

                                    if ((cellGenValue == null) && strOrDate)
                                        cellGenValue = "";

                                    rv[1 + i, 1 + j] = cellGenValue;
                                }
                            }
                        }
                    }
                }

                lock (this)
                {
                    cnt++;
                    if (evDone != null)
                        evDone.Set();
                }
            });

            bool result = evDone.WaitOne(TimeSpan.FromSeconds(ourTimeOut));

            // This runs whether or not the wait succeeded. For a one-off request it cancels any
            // held quote cells for these symbols, so a non-subscribing call for a symbol also ends
            // an earlier subscription to it.
            if (!isSubscribe) myQRManager.RemoveSymbols(symbols);
            
            if (!result)
            {
                ourExecutive.CancelQuotes(qrq);

                // Disposing of the event and setting it to null under the lock is what makes a
                // late callback return early instead of touching a disposed event.
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new object[1, 2] { { "Error", "Timeout" } };
            }
            lock (this)
            {
                evDone.Dispose();
                evDone = null;
            }

            // The request is cancelled after a successful reply too; the table already holds the
            // values.
            ourExecutive.CancelQuotes(qrq);

            return rv;
        }

        bool CheckAggregation(string agg)
        {
            if (agg.Length < 1)
                return false;

            if (agg.StartsWith("I") && agg.Length > 1)
            {
                if (agg.EndsWith("F") || agg.EndsWith("B") || agg.EndsWith("E") || agg.EndsWith("I"))
                {
                    int val;
                    if (!int.TryParse(agg.Substring(1, agg.Length - 2), out val))
                        return false;
                    if (val <= 0)
                        return false;

                    return true;
                }
            }

            // sep counts the leading letters. A code that starts with a digit gives sep 0 and is
            // rejected.
            int sep = 0;
            while (sep < agg.Length && Char.IsLetter(agg[sep])) sep++;

            if (sep == 0)
                return false;

            string ag = agg.Substring(0, sep);

            bool hasInteger = false;
            if (sep < agg.Length)
            {
                int val;
                // A tail that is zero, negative or not a number leaves hasInteger false, the same
                // as having no tail at all.
                if (int.TryParse(agg.Substring(sep), out val) && val > 0)
                    hasInteger = true;
            }

            switch (ag)
            {
                case "DF":
                case "DB":
                case "DE":
                case "DI":
                case "WF":
                case "WB":
                case "WE":
                case "WI":
                case "WA":
                case "MF":
                case "MB":
                case "ME":
                case "MI":
                case "MA":
                case "YF":
                case "YB":
                case "YE":
                case "YI":
                case "SF":
                case "SB":
                case "SE":
                case "SI":
                case "WAF":
                case "MAF":
                case "WAB":
                case "MAB":
                case "WAE":
                case "MAE":
                case "WAI":
                case "MAI":
                case "D":
                case "M":
                case "S":
                case "W":
                case "Y":
                    return !hasInteger;
                case "IF":
                case "IB":
                case "IE":
                case "II":
                case "I":
                    return hasInteger;
            }

            return false;
        }

        /// <summary>
        /// Accepts text of the form hour, colon, minute. The hour may be 0 to 24 and the minute 0
        /// to 60, both limits included, and 24 is allowed only with minute 0, so "24:00" passes and
        /// "24:30" fails. A missing number or colon, reported by the Parser as null or false,
        /// rejects the string.
        /// </summary>
        bool checkTimeOfDayString(String s)
        {
            CommonUtility.Parser p = new CommonUtility.Parser(s);

            var strHr = p.GetInt(true);
            if (strHr == null)
                return false;

            int hr;
            if (!int.TryParse(strHr, out hr))
                return false;

            if (hr < 0 || hr > 24)
                return false;

            if (!p.SkipChar(':', false, true))
                return false;

            var strMin = p.GetInt(true);
            if (strMin == null)
                return false;

            int min;
            if (!int.TryParse(strMin, out min))
                return false;

            if (min < 0 || min > 60)
                return false;

            if (hr == 24)
            {
                if (min == 0)
                    hr = 0;
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks "hh:mm-hh:mm" by splitting at the first '-' and testing each side with
        /// checkTimeOfDayString, so "09:30-16:00" passes. A null input, or a null start part from
        /// the parser, fails.
        /// </summary>
        bool checkTimeRangeString(String s)
        {
            if (s == null)
                return false;

            CommonUtility.Parser p = new CommonUtility.Parser(s);

            var startTime = p.GetUpToDelimiter('-', true);
            if (startTime == null)
                return false;

            if (!checkTimeOfDayString(startTime))
                return false;

            var endTime = p.GetRemainingContent(true);

            return checkTimeOfDayString(endTime);
        }

        /// <summary>
        /// Returns a time-series table. Column 0 holds the bar times under a "Time" header, and
        /// each further column holds one symbol.field pair, grouped by symbol. For symbols A, B and
        /// fields X, Y the headers are Time, A.X, A.Y, B.X, B.Y. Input errors and timeouts come
        /// back as a 1 by 2 {"Error", text} array.
        /// </summary>
        public object[,] GetTimeSeries(object[] pSymbols, object[] pFields, object pAggregation, object pStartDate, object pEndDate, object pTimeline, object pTimeReference, object pIntradayFilter)
        {
            perf("GetTimeSeries");
            CheckExecutive();

            List<String> symbols = pSymbols.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            List<String> fields = pFields.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            // Text parameters are trimmed and uppercased, so granularity and option names match
            // whatever case the caller uses. A null granularity or date throws here, while a null
            // timeline, time reference or filter falls back to its default.
            String Aggregation = pAggregation.ToString().Trim().ToUpperInvariant();
            String startDateStr = pStartDate.ToString().Trim().ToUpperInvariant();
            String endDateStr = pEndDate.ToString().Trim().ToUpperInvariant();
            String Timeline = pTimeline == null || string.IsNullOrWhiteSpace(pTimeline.ToString()) ? "UNION" : pTimeline.ToString().Trim().ToUpperInvariant();
            String TimeReference = pTimeReference == null || string.IsNullOrWhiteSpace(pTimeReference.ToString()) ? "DEFAULT" : pTimeReference.ToString().Trim().ToUpperInvariant();
            String IntradayFilter = pIntradayFilter == null || string.IsNullOrWhiteSpace(pIntradayFilter.ToString()) ? "" : pIntradayFilter.ToString().Trim().ToUpperInvariant();

            if (symbols.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Symbols" } };
            if (fields.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Fields" } };

            if (Aggregation == "")
                return new Object[1, 2] { { "Error", "Missing granularity" } };

            if (!CheckAggregation(Aggregation))
                return new Object[1, 2] { { "Error", "Unsupported granularity" } };

            // The timeline must be one of four names. The time reference accepts each long name or
            // its two- or three-letter short form.
            if (Timeline != "UNION" && Timeline != "LEFTMOST" && Timeline != "CALENDAR" && Timeline != "INTERSECTION")
                return new Object[1, 2] { { "Error", "Unsupported timeline parameter" } };

            if (TimeReference != "DEFAULT" && TimeReference != "EXCHANGE" && TimeReference != "INTERVAL START" && TimeReference != "INTERVAL END" && TimeReference != "INTERVAL START END" &&
                 TimeReference != "DF" && TimeReference != "EX" && TimeReference != "IS" && TimeReference != "IE" && TimeReference != "ISE"
               )
                return new Object[1, 2] { { "Error", "Unsupported timeline parameter" } };

            // An intraday filter is optional; when given, it must pass checkTimeRangeString.
            if (!string.IsNullOrEmpty(IntradayFilter))
                if (!checkTimeRangeString(IntradayFilter))
                    return new Object[1, 2] { { "Error", "Invalid intraday filter, it should be 'hh:mm-hh:mm'" } };

            DateTime startDate = DateTime.MinValue;
            DateTime endDate;
            int nbars = 0;

            // The start may be a date or, failing that, an integer. The integer goes into the
            // request as nbars, with startDate left at MinValue. Text that parses as neither is
            // rejected.
            if (startDateStr == "" || (!DateTime.TryParse(startDateStr, out startDate) && !int.TryParse(startDateStr, out nbars)))
                return new Object[1, 2] { { "Error", "Invalid start date" } };

            // A blank end date means the series runs up to the current local time.
            if (endDateStr == "")
                endDate = DateTime.Now;
            else if (!DateTime.TryParse(endDateStr, out endDate))
                return new Object[1, 2] { { "Error", "Invalid end date" } };

            // The tracking entry records an empty start when a bar count was given instead of a
            // date.
            DoUsageTracking(CreateTimeSeriesUsageTrackingEntry(symbols, fields, Aggregation, startDate == DateTime.MinValue ? "" : startDate.ToString(), endDate.ToString(), nbars.ToString(), Timeline, TimeReference));

            bool useTimeOfDay = Aggregation.StartsWith("S") || Aggregation.StartsWith("I");

            // Turns the time reference into the number sent with the request: -1 for DEFAULT or
            // DF, 0 for exchange, 1 for interval start, 2 for interval end and 3 for start and
            // end.
            var TimeReferenceValue = -1;

            if (TimeReference == "EXCHANGE" || TimeReference == "EX")
                TimeReferenceValue = 0;
            else if (TimeReference == "INTERVAL START" || TimeReference == "IS")
                TimeReferenceValue = 1;
            else if (TimeReference == "INTERVAL END" || TimeReference == "IE")
                TimeReferenceValue = 2;
            else if (TimeReference == "INTERVAL START END" || TimeReference == "ISE")
                TimeReferenceValue = 3;

            Object[,] rv = new Object[1, 2] { { "Error", "No Data" } };
            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            // Used only to size the table. It is built in the same symbol-then-field order as the
            // column loops in the callback.
            var symbolsAndFields = new List<String>();
            foreach (var symbol in symbols)
            {
                foreach (var field in fields)
                {
                    symbolsAndFields.Add(symbol + "." + field);
                }
            }

            var pyTSReq = new PyTimeSeriesRequest(symbols, fields, Aggregation, startDate, endDate, nbars, Timeline, TimeReferenceValue, IntradayFilter);

            perf("exec.GetTimeSeries");
            ourExecutive.GetTimeSeries(pyTSReq, (TTimeSeriesReplyView rpView) =>
            {
                perf("GetTimeSeries callback");

                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                if (rpView.FlatPtr.IsError)
                {
                    // An error reply keeps the default shape and puts the error text where "No
                    // Data" was.
                    rv[0, 1] = rpView.FlatPtr.GetErrorString();
                }
                else if (rpView.Data.Keys.Count == 0)
                {
                    var notEnt = new List<string>();
                    // The reply property holds a comma-separated list of symbols that are not
                    // entitled. Empty pieces are dropped, and each entry is compared with the
                    // uppercased symbol.
                    var nePropStr = rpView.Properties.GetValue("NotEntitledForPython").GetString();
                    if (!string.IsNullOrWhiteSpace(nePropStr))
                        notEnt = nePropStr.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();

                    // An empty reply still returns the header row, with not-entitled symbols
                    // flagged, so the caller sees the columns it asked for but no rows.
                    rv = new Object[1, symbolsAndFields.Count + 1];
                    rv[0, 0] = "Time";
                    int offset = 1;
                    foreach (String s in symbols)
                    {
                        foreach (String f in fields)
                        {
                            String xx = notEnt.Contains(s.ToUpperInvariant()) ? "<NotEnt> " : "";
                            rv[0, offset++] = xx + s + "." + f;
                        }
                    }
                }
                else
                {
                    // One row per time key plus the header row, and one column per symbol.field
                    // pair plus the time column.
                    rv = new Object[rpView.Data.Keys.Count + 1, symbolsAndFields.Count + 1];
                    rv[0, 0] = "Time";

                    var notEnt = new List<string>();
                    var nePropStr = rpView.Properties.GetValue("NotEntitledForPython").GetString();
                    if (!string.IsNullOrWhiteSpace(nePropStr))
                        notEnt = nePropStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    for (UInt32 i = 0; i < rpView.Data.Keys.Count; i++)
                    {
                        DateTime dtim = rpView.Data.Keys.GetAt(i);
                        // Bars that are not intraday print the key's date exactly as stored,
                        // without a local-time conversion.
                        rv[i + 1, 0] = (!useTimeOfDay) ? dtim.ToString("yyyy-MM-dd") : dtim.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss");
                    }


                    int offset = 1;
                    foreach (String s in symbols)
                    {
                        // Not-entitled symbols get prefixed headers and no values. offset still
                        // moves on once per field, so the symbols after them keep their columns.
                        if (notEnt.Contains(s.ToUpperInvariant()) == true)
                        {
                            foreach (var f in fields)
                            {
                                rv[0, offset++] = "<NotEnt> " + s + "." + f;
                            }
                        }
                        else
                        {
                            foreach (String f in fields)
                            {
                                rv[0, offset] = s + "." + f;
                                var cs = rpView.Data.GetColumn(s, f);
                                // If the column is null the type stays string, so its missing
                                // cells are written as "" rather than null.
                                Type cellValType = typeof(System.String);
                                if (cs.IsNull == false)
                                    cellValType = cs.ValueSystemType;

                                bool strOrDate = (cellValType == typeof(System.String) || cellValType == typeof(System.DateTime) || cellValType == typeof(CU.Date));

                                for (UInt32 i = 0; i < rpView.Data.Keys.Count; i++)
                                {
                                    var qc = rpView.Data.GetCellVarViewAt(i, s, f);
                                    var cellGenValue = qc.ToValueObject(false, true);

                                    if (cellGenValue is CU.Date)
                                    {
                                        var date = (CU.Date)cellGenValue;
                                        DateTime dateTime = date.ToDateTime();
                                        cellGenValue = dateTime.ToString("yyyy-MM-dd");
                                    }
                                    else if (cellGenValue is System.DateTime)
                                    {
                                        DateTime timestamp = (DateTime)cellGenValue;
                                        timestamp = timestamp.ToLocalTime();
                                        cellGenValue = timestamp.ToString("yyyy-MM-ddTHH:mm:ss");
                                    }

                                    if ((cellGenValue == null) && strOrDate)
                                        cellGenValue = "";

                                    // Row i + 1 lines up with the time key written in row i + 1
                                    // above.
                                    rv[1 + i, offset] = cellGenValue;
                                }
                                offset++;
                            }
                        }
                    }
                }

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetTimeSeries done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(ourTimeOut));

            // The request is cancelled whether or not the reply came.
            ourExecutive.CancelTimeSeries(pyTSReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1, 2] { { "Error", "Timeout" } };
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }

        /// <summary>
        /// Returns tick-level time and sales as a table laid out like the one from GetTimeSeries: a
        /// "Time" column, then symbol.field columns grouped by symbol, with one row per tick key.
        /// It always asks for the "long" view. A start date or a tick count is required, a blank
        /// end leaves the range open, and the optional type filter and conditions narrow which
        /// ticks come back.
        /// </summary>
        public object[,] GetTimeSales(object[] pSymbols, object[] pFields, object pStartDate, object pEndDate, object pTypeFilter, object[] pConditions, object pConditionsLogic)
        {
            CheckExecutive();

            List<String> symbols = pSymbols.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            List<String> fields = pFields.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            String startDateStr = pStartDate.ToString().Trim().ToUpperInvariant();
            String endDateStr = pEndDate.ToString().Trim().ToUpperInvariant();
            // A null type filter means no filter, and a null conditions logic defaults to "OR".
            String TypeFilter = pTypeFilter != null ? pTypeFilter.ToString() : "";
            List<String> Conditions = pConditions == null ? new List<String>() :
                pConditions.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            String ConditionsLogic = pConditionsLogic != null ? pConditionsLogic.ToString() : "OR";

            if (symbols.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Symbols" } };
            if (fields.Count == 0)
                return new Object[1, 2] { { "Error", "Missing Fields" } };

            // Zero means no type filter. Names are matched in lowercase, so "Trades" and "TRADES"
            // both select trades, and any other name that is not blank is refused.
            CommonUtility.ETimeAndSalesTickTypeFilter TypeFilterValue = 0;
            if (!string.IsNullOrWhiteSpace(TypeFilter))
                switch (TypeFilter.ToLowerInvariant())
                {
                    case "trades": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFTrades; break;
                    case "quotes": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFQuotes; break;
                    case "asks": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFAsks; break;
                    case "bids": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFBids; break;
                    case "blocks": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFBlocks; break;
                    case "tradesnosettles": TypeFilterValue = CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles; break;

                    default:
                        return new Object[1, 2] { { "Error", "Unrecognized filter type" } };
                }

            // The conditions logic is checked only when conditions are given. Blank becomes "OR",
            // and AND, OR or NOT are accepted in any case.
            if (Conditions.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(ConditionsLogic))
                    ConditionsLogic = "OR";
                else if (ConditionsLogic.ToUpperInvariant() != "AND" && ConditionsLogic.ToUpperInvariant() != "OR" && ConditionsLogic.ToUpperInvariant() != "NOT")
                    return new Object[1, 2] { { "Error", "Conditions logic can be AND, OR or NOT" } };
            }

            DateTime startDate = DateTime.MinValue;
            DateTime endDate;
            int nbars = 0;

            // Same start rule as in GetTimeSeries: a date, or an integer count sent as nbars.
            if (startDateStr == "" || (!DateTime.TryParse(startDateStr, out startDate) && !int.TryParse(startDateStr, out nbars)))
                return new Object[1, 2] { { "Error", "Invalid start date" } };

            // MaxValue marks an open end. Both the request and the tracking entry get an empty
            // string in its place, not a date.
            if (endDateStr == "")
                endDate = DateTime.MaxValue;
            else if (!DateTime.TryParse(endDateStr, out endDate))
                return new Object[1, 2] { { "Error", "Invalid end date" } };

            DoUsageTracking(CreateTimeAndSalesUsageTrackingEntry(symbols, fields, startDate == DateTime.MinValue ? "" : startDate.ToString(), endDate == DateTime.MaxValue ? "" : endDate.ToString(), nbars.ToString(), TypeFilterValue.ToString(), String.Join(",", Conditions), ConditionsLogic));

            Object[,] rv = new Object[1, 2] { { "Error", "No Data" } };
            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            // Dates are sent as OLE Automation date numbers formatted with the invariant culture,
            // so the decimal point is always '.', and a midday time ends in ".5". A missing start
            // or end is sent as "".
            var pyTSReq = new PyTimeAndSalesRequest("long", symbols, fields,
                startDate != DateTime.MinValue ? startDate.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture) : "",
                endDate != DateTime.MaxValue ? endDate.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture) : "",
                nbars, "", "", "", "", (int)TypeFilterValue, String.Join(",", Conditions), ConditionsLogic.ToUpperInvariant());

            ourExecutive.GetTimeAndSales(pyTSReq, (TTimeAndSalesReplyView rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                if (rpView.FlatPtr.IsError)
                {
                    rv[0, 1] = rpView.FlatPtr.GetErrorString();
                }
                else if (rpView.Data.Keys.Count == 0)
                {
                    var notEnt = new List<string>();
                    var nePropStr = rpView.Properties.GetValue("NotEntitledForPython").GetString();
                    if (!string.IsNullOrWhiteSpace(nePropStr))
                        notEnt = nePropStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    // An empty reply returns only the header row, sized from the symbol and field
                    // counts.
                    rv = new Object[1, symbols.Count * fields.Count + 1];
                    rv[0, 0] = "Time";
                    int offset = 1;
                    foreach (String s in symbols)
                    {
                        foreach (String f in fields)
                        {
                            String xx = notEnt.Contains(s.ToUpperInvariant()) ? "<NotEnt> " : "";
                            rv[0, offset++] = xx + s + "." + f;
                        }
                    }
                }
                else
                {
                    rv = new Object[rpView.Data.Keys.Count + 1, symbols.Count * fields.Count + 1];
                    rv[0, 0] = "Time";

                    var notEnt = new List<string>();
                    var nePropStr = rpView.Properties.GetValue("NotEntitledForPython").GetString();
                    if (!string.IsNullOrWhiteSpace(nePropStr))
                        notEnt = nePropStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    // Tick times are always converted to local time and printed with seconds.
                    for (UInt32 i = 0; i < rpView.Data.Keys.Count; i++)
                        rv[i + 1, 0] = rpView.Data.Keys.GetAt(i).ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss");

                    int offset = 1;
                    foreach (String s in symbols)
                    {
                        if (notEnt.Contains(s.ToUpperInvariant()) == true)
                        {
                            foreach (var f in fields)
                            {
                                rv[0, offset++] = "<NotEnt> " + s + "." + f;
                            }
                        }
                        else
                        {
                            foreach (String f in fields)
                            {
                                rv[0, offset] = s + "." + f;
                                // Null handling here follows the fixed field list, not the column
                                // type: "Price" nulls stay null, while "Exchange" nulls become "".
                                bool strOrDate = ourTimeSalesNullAsStringFields.Contains(f.ToLowerInvariant());

                                for (UInt32 i = 0; i < rpView.Data.Keys.Count; i++)
                                {
                                    var qc = rpView.Data.GetCellVarViewAt(i, s, f);
                                    var cellGenValue = qc.ToValueObject(false, true);

                                    if (cellGenValue is CU.Date)
                                    {
                                        var date = (CU.Date)cellGenValue;
                                        DateTime dateTime = date.ToDateTime();
                                        cellGenValue = dateTime.ToString("yyyy-MM-dd");
                                    }
                                    else if (cellGenValue is System.DateTime)
                                    {
                                        DateTime timestamp = (DateTime)cellGenValue;
                                        timestamp = timestamp.ToLocalTime();
                                        cellGenValue = timestamp.ToString("yyyy-MM-ddTHH:mm:ss");
                                    }

                                    if ((cellGenValue == null) && strOrDate)
                                        cellGenValue = "";

                                    rv[1 + i, offset] = cellGenValue;
                                }
                                offset++;
                            }
                        }
                    }
                }

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetTimeSeries done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(ourTimeOut));

            ourExecutive.CancelTimeAndSales(pyTSReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1, 2] { { "Error", "Timeout" } };
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }

        /// <summary>
        /// Returns the condition strings reported by the executive as a flat array. It waits up to
        /// 60 seconds and, on timeout, returns an empty array rather than an error.
        /// </summary>
        public Object[] GetConditions()
        {
            CheckExecutive();

            DoUsageTracking(CreateGetConditionsUsageTrackingEntry());

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            var rv = new object[0];

            PyConditionsRequest atRequest = new PyConditionsRequest(true);

            ourExecutive.GetConditions(atRequest, (CU.ShMem.TStringArrayView rp) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

               // Each string from the reply becomes one element of the result.
               rv = new List<Object>(rp.GetStringArray()).ToArray();

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetConditions done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(60));

            ourExecutive.CancelConditions(atRequest);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[0];
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }


        /// <summary>
        /// Returns the symbol list for one root, or for several roots joined with commas when an
        /// array is passed. For example, {"es", null, "nq"} becomes "ES,NQ". A blank root returns a
        /// single "" without sending anything, and a timeout returns the root text itself.
        /// </summary>
        public Object[] GetAutoList(Object aRoot)
        {
            CheckExecutive();

            String Root = "";

            // Null elements are dropped before the join, so they leave no empty entries between
            // commas.
            if (aRoot is Object[])
                Root = String.Join(",", ((Object[])aRoot).Select(x => x?.ToString()?.ToUpperInvariant()).Where(x => x != null));
            else
                Root = aRoot.ToString().Trim().ToUpperInvariant();

            if (Root == "")
                return new Object[1] { "" };

            DoUsageTracking(CreateAutoListUsageTrackingEntry(Root));

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            var rv = new object[0];

            PySymbolListRequest atRequest = new PySymbolListRequest(Root);

            ourExecutive.GetSymbolList(atRequest, (CU.ShMem.TStringArrayView rp) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                rv = new List<String>(rp.GetStringArray()).Select(x => (Object)x).ToArray();

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetSymbolList done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(ourTimeOut));

            ourExecutive.CancelSymbolList(atRequest);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1] { Root };
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }

        /// <summary>
        /// Reads the manager's held symbols. No executive is needed, so CheckExecutive is not
        /// called.
        /// </summary>
        public Object[] GetSubscriptions()
        {
            DoUsageTracking(CreateSubscribedSymbolsTrackingEntry("Get"));
            return myQRManager.GetSubscriptions().ToArray<Object>();
        }

        /// <summary>
        /// Cancels every held quote cell through this thread's executive.
        /// </summary>
        public void ClearSubscriptions()
        {
            CheckExecutive();
            DoUsageTracking(CreateSubscribedSymbolsTrackingEntry("Clear"));
            myQRManager.ClearSubscriptions();
        }

        /// <summary>
        /// Sets hibernation from the text of val. Only "true", in any case, turns it on; anything
        /// else, including "1" or "yes", turns it off. It returns the flag the executive reports,
        /// or false if no reply arrives within 5 seconds. A null val throws at ToString.
        /// </summary>
        public Object SetHibernation(Object val)
        {
            CheckExecutive();

            var bval = String.Compare("true", val.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0;

            DoUsageTracking(CreateHibernationTrackingEntry(true, bval));

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            var rv = (Object)false;

            PyHibernationRequest atRequest = new PyHibernationRequest(bval);

            ourExecutive.SetHibernation(atRequest, (bool rp) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                rv = rp;

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("SetHibernation done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(5));

            ourExecutive.CancelHibernation(atRequest);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                // A timeout gives false, the same as a reply that reports hibernation off.
                return false;
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }

        /// <summary>
        /// Sends a hibernation request carrying null instead of a flag, through the same
        /// SetHibernation call, and returns the boolean the executive reports. It returns false
        /// after 5 seconds with no reply. The tracking entry reads "GetHibernation".
        /// </summary>
        public Object GetHibernation()
        {
            CheckExecutive();

            DoUsageTracking(CreateHibernationTrackingEntry(false, false));

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            var rv = (Object)false;

            PyHibernationRequest atRequest = new PyHibernationRequest(null);

            ourExecutive.SetHibernation(atRequest, (bool rp) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                rv = rp;

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("SetHibernation done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(5));

            ourExecutive.CancelHibernation(atRequest);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return false;
            }

            evDone.Dispose();
            evDone = null;

            return rv;
        }

        /// <summary>
        /// Returns quote field names and captions as an n by 2 table, sorted by name. The first
        /// reply that arrives in time is kept in myQuotesFields, so later calls skip the request. A
        /// timeout leaves the cache empty and returns whatever rv holds, usually the empty 0 by 0
        /// table.
        /// </summary>
        public Object[,] GetQuotesFields()
        {
            CheckExecutive();

            DoUsageTracking(CreateQuotesFieldsUsageTrackingEntry());

            if (myQuotesFields == null)
            {
                System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

                Object[,] rv = new Object[0, 0];

                PyQuoteFieldListRequest atRequest = new PyQuoteFieldListRequest(true);

                ourExecutive.GetQuoteFields(atRequest, (TQuoteFieldListView rp) =>
                {
                    lock (this)
                    {
                        if (evDone == null)
                            return;
                    }

                    var ff = new List<Object[]>();

                    foreach (IQuoteFieldInfo i in rp)
                    {
                        ff.Add(new Object[2] { i.RtdName, i.Caption });
                    }

                    // Sorting on the name column gives callers the same order whatever order the
                    // reply used.
                    ff = ff.OrderBy(x => x[0]).ToList();

                    rv = new Object[ff.Count, 2];

                    int r = 0;
                    foreach (var f in ff)
                    {
                        rv[r, 0] = f[0];
                        rv[r, 1] = f[1];
                        r++;
                    }

                    // The cache is stored before the event is set, so it is already filled when
                    // the waiting thread goes on.
                    myQuotesFields = rv;

                    lock (this)
                    {
                        if (evDone != null)
                            evDone.Set();
                    }
                    perf("GetQuotesFields done");
                });

                bool completed = evDone.WaitOne(TimeSpan.FromSeconds(5));

                ourExecutive.CancelQuoteFields(atRequest);

                if (!completed)
                {
                    lock (this)
                    {
                        evDone.Dispose();
                        evDone = null;
                    }
                    return rv;
                }

                evDone.Dispose();
                evDone = null;
            }

            // Covers a completed wait whose reply did not fill the cache; the caller gets an empty
            // table instead of null.
            return myQuotesFields ?? new object[0, 0];
        }

        /// <summary>
        /// Returns name and caption rows of time-series fields for one symbol. A blank symbol gives
        /// an empty table, and a blank aggregation becomes "DAILY". Tracking runs before the cache
        /// lookup, so cached answers are tracked too, with the raw aggregation or "None".
        /// </summary>
        public Object[,] GetTimeSeriesFields(Object osymbol, Object oaggregation)
        {
            CheckExecutive();

            string symbol = osymbol?.ToString().Trim().ToUpperInvariant();
            if (String.IsNullOrWhiteSpace(symbol))
                return new object[0, 0];

            string aggregation = oaggregation?.ToString().Trim().ToUpperInvariant();
            if (String.IsNullOrEmpty(aggregation))
                aggregation = "DAILY";

            DoUsageTracking(CreateTimeSeriesFieldsUsageTrackingEntry(symbol, oaggregation?.ToString() ?? "None"));

            // A cached table is returned whatever aggregation was asked for.
            if (myTSFieldsCache.ContainsKey(symbol))
                return myTSFieldsCache[symbol];

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            Object[,] result = new Object[0, 0];

            PyTimeSeriesFieldsRequest tsfReq = new PyTimeSeriesFieldsRequest(symbol, aggregation);

            ourExecutive.GetTimeSeriesFieldList(tsfReq, (TTimeSeriesFieldListView rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                // One row per field in the reply, with the name in column 0 and the caption in
                // column 1.
                result = new object[rpView.Count, 2];

                int row = 0;
                foreach (ITimeSeriesFieldInfo tsfi in rpView)
                {
                    result[row, 0] = tsfi.Name;
                    result[row, 1] = tsfi.Caption;
                    row++;
                }

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetTimeSeriesFields done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(10));

            ourExecutive.CancelTimeSeriesFieldList(tsfReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1, 2] { { "Error", "Timeout" } };
            }

            evDone.Dispose();
            evDone = null;

            // Only completed replies are cached; a timeout returns an error and stores nothing.
            myTSFieldsCache[symbol] = result;

            return result;
        }

        /// <summary>
        /// Returns a fixed field list for the "short" or "long" view without contacting the
        /// executive. Each name fills both columns, and any other view type gives an empty 0 by 0
        /// table. The symbol is used only for tracking.
        /// </summary>
        public Object[,] GetTimeSalesFields(Object osymbol, Object oviewType)
        {
            var srtFields = new List<String>()
                { "Time", "Exchange Time", "Type", "Conditions", "Price", "Size", "Seq Num", "Exchange", "Buyer ID", "Seller ID", "Value", "IM Bid", "IM Bid Size", "IM Ask", "IM Ask Size", "IM Trade", "IM Trade Size" };

            var lngFields = new List<String>()
                { "Time", "Exchange Time", "Type", "Conditions", "Bid", "Ask", "Size (B/A)", "Price", "Size", "Seq Num", "Buyer ID", "Seller ID", "Value", "Exchange", "Ask Exchange", "Bid Exchange", "IM Bid", "IM Bid Size", "IM Ask", "IM Ask Size", "IM Trade", "IM Trade Size" };

            // Lowercased before the switch, so "Long" and "LONG" both select the long list.
            string viewType = oviewType.ToString().Trim().ToLowerInvariant();

            DoUsageTracking(CreateTimeAndSalesFieldsUsageTrackingEntry(osymbol.ToString(), viewType));

            object[,] rv = new Object[0, 0];

            switch (viewType)
            {
                case "long":

                    rv = new Object[lngFields.Count, 2];
                    for (int i = 0; i < lngFields.Count; i++)
                    {
                        rv[i, 0] = lngFields[i];
                        rv[i, 1] = lngFields[i];
                    }

                    break;
                case "short":
                    rv = new Object[srtFields.Count, 2];
                    for (int i = 0; i < srtFields.Count; i++)
                    {
                        rv[i, 0] = srtFields[i];
                        rv[i, 1] = srtFields[i];
                    }

                    break;
            }

            return rv;
        }

        /// <summary>
        /// Makes sure the publisher process is running. If a process with that name exists and
        /// restart is false, it returns true at once. With restart, it first calls Stop(5000, true)
        /// and then starts the publisher again. If no such process exists, the publisher is started
        /// directly, and the start call's result is returned.
        /// </summary>
        public bool StartPublisher(bool restart = false)
        {
            DoUsageTracking(CreateStartPublisherFieldsUsageTrackingEntry(restart));
            if (Process.GetProcessesByName("BrariVan").Length > 0)
                if (!restart)
                    return true;
                else
                    CUPublisher.CUPublisherCommon.Stop(5000, true);

            return CommonUtility.FPRestarter.StartPublisher();

        }
        /// <summary>
        /// Reads a new wait limit from the text of oTout. Values from 6 to 3600 are stored; others
        /// are ignored but still tracked when they parse. For example, "2" leaves the limit as it
        /// was, and the reply still names the current value, such as "Timeout set to 305 seconds".
        /// </summary>
        public String SetTimeout(Object oTout)
        {
            int TOut;
            if (int.TryParse((oTout != null) ? oTout.ToString() : "", out TOut))
            {
                DoUsageTracking(CreateTimeoutTrackingEntry(TOut));

                if ((TOut > 5) && (TOut <= 3600))
                    ourTimeOut = TOut;
            }
            return String.Format("Timeout set to {0} seconds", ourTimeOut);
        }
        /// <summary>
        /// Returns the facet names as a flat array, waiting up to 15 seconds. A timeout returns the
        /// single string "Error: Timeout".
        /// </summary>
        public object[] GetSymbolSearchFacets()
        {
            CheckExecutive();
            DoUsageTracking(CreateSymbolSearchFacetsUsageTrackingEntry());

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            Object[] result = new Object[0];

            PySymbolSearchFacetsRequest ecsfReq = new PySymbolSearchFacetsRequest();

            ourExecutive.GetSymbolSearchFacets(ecsfReq, (TStringArrayView rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                // The array is sized from the reply's count and filled by index, so its order
                // follows the reply.
                result = new Object[rpView.Count];
                for (UInt32 i = 0; i < rpView.Count; i++)
                {
                    result[i] = rpView.GetStringAt(i);
                }
                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetSymbolSearchFacets done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(15));

            ourExecutive.CancelSymbolSearchFacets(ecsfReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1] { "Error: Timeout" };
            }

            evDone.Dispose();
            evDone = null;

            return result;
        }

        /// <summary>
        /// Returns the filters for the given facets as rows of key, display name and level. Facet
        /// names are lowercased and blanks dropped first. A timeout returns {"Error", "Timeout"}.
        /// </summary>
        public object[,] GetSymbolSearchFilters(object[] pFacets)
        {
            CheckExecutive();

            List<String> facets = pFacets.Select(x => x.ToString().ToLowerInvariant()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            DoUsageTracking(CreateSymbolSearchFiltersUsageTrackingEntry(String.Join(",", facets)));

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            Object[,] result = new Object[0, 0];

            PySymbolSearchFiltersRequest roadsSFReq = new PySymbolSearchFiltersRequest(facets);

            ourExecutive.GetSymbolSearchFilters(roadsSFReq, (TFlatListView<TFilter, TFilterView> rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                result = new Object[rpView.Count, 3];
                for (UInt32 i = 0; i < rpView.Count; i++)
                {
                    var f = rpView.GetViewAt(i);
                    result[i, 0] = f.Key.Value;
                    result[i, 1] = f.DisplayName.Value;
                    result[i, 2] = f.Level.Value;
                }
                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetSymbolSearchFilters done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(15));

            ourExecutive.CancelSymbolSearchFilters(roadsSFReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1, 2] { { "Error", "Timeout" } };
            }

            evDone.Dispose();
            evDone = null;

            return result;
        }

        /// <summary>
        /// Runs a symbol search and returns one row per hit. Each row holds only the symbol when
        /// symbolsOnly is true, and otherwise the symbol, name, exchange and type. Waits up to 60
        /// seconds; a timeout returns {"Error", "Timeout"}.
        /// </summary>
        public object[,] GetSymbolSearch(object pQuery, object pStart, object pRows, object[] pFilters, object pSymbolsOnly)
        {
            CheckExecutive();

            String query = pQuery.ToString();

            // Offset of the first row returned in a range of a result
            int start = 0;
            if (pStart is int)
            {
                start = (int)pStart;
            }
            else
            {
                // int.TryParse writes 0 to start when the text is not a number.
                int.TryParse(pStart.ToString(), out start);
            }

            int rows = 100;
            if (pRows is int)
            {
                rows = (int)pRows;
            }
            else
            {
                // int.TryParse likewise overwrites rows, with 0, when the text is not a number.
                int.TryParse(pRows.ToString(), out rows);
            }

            bool symbolsOnly = (pSymbolsOnly is bool) ? (bool)pSymbolsOnly : false;

            // Filters are uppercased and blanks dropped. The request joins them with '|', while
            // the tracking entry joins them with ','.
            List<String> filters = pFilters.Select(x => x.ToString().ToUpperInvariant()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            DoUsageTracking(CreateSymbolSearchUsageTrackingEntry(query, start, rows, String.Join(",", filters), symbolsOnly));

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            Object[,] result = new Object[0, 0];

            PySymbolSearchRequest ecssReq = new PySymbolSearchRequest(query, start, rows, String.Join("|", filters), symbolsOnly);

            ourExecutive.GetSymbolSearch(ecssReq, (TFlatListView<TSymbol, TSymbolView> rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                // One column in symbols-only mode, four otherwise; the loop below fills exactly
                // those columns.
                result = new Object[rpView.Count, symbolsOnly ? 1 : 4];
                for (UInt32 i = 0; i < rpView.Count; i++)
                {
                    var f = rpView.GetViewAt(i);
                    result[i, 0] = f.Symbol.Value;
                    if (!symbolsOnly)
                    {
                        result[i, 1] = f.Name.Value;
                        result[i, 2] = f.Exchange.Value;
                        result[i, 3] = f.Type.Value;
                    }
                }

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetSymbolSearch done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(60));

            ourExecutive.CancelSymbolSearch(ecssReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1, 2] { { "Error", "Timeout" } };
            }

            evDone.Dispose();
            evDone = null;

            return result;
        }

        /// <summary>
        /// Returns delta strings for the given fields. It asks for a reset only when pReset is a
        /// real boolean true, and waits up to 30 seconds. A missing or empty field array returns a
        /// one-element message array, and a timeout returns "Error: Timeout".
        /// </summary>
        public object[] GetDeltas(object[] pFields, object pReset)
        {
            CheckExecutive();

            if ((pFields == null) || (pFields.Length == 0))
            {
                return new Object[1] { "No fields specified" };
            }

            List<String> fields = pFields.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            bool doReset = (pReset is bool) ? (bool)pReset : false;

            System.Threading.ManualResetEvent evDone = new ManualResetEvent(false);

            Object[] result = new Object[0];

            var atReq = new PyDeltasRequest(fields, doReset);

            ourExecutive.GetDeltas(atReq, (CU.ShMem.TStringArrayView rpView) =>
            {
                lock (this)
                {
                    if (evDone == null)
                        return;
                }

                result = new List<Object>(rpView.GetStringArray()).ToArray();

                // A reply holding a single empty string is reported as an empty array, meaning no
                // deltas.
                if ((result.Length == 1) && (result[0].ToString() == ""))
                {
                    result = new Object[0];
                }

                lock (this)
                {
                    if (evDone != null)
                        evDone.Set();
                }
                perf("GetDeltas done");
            });

            bool completed = evDone.WaitOne(TimeSpan.FromSeconds(30));

            ourExecutive.CancelDeltas(atReq);

            if (!completed)
            {
                lock (this)
                {
                    evDone.Dispose();
                    evDone = null;
                }
                return new Object[1] { "Error: Timeout" };
            }

            evDone.Dispose();
            evDone = null;

            return result;
        }

        /// <summary>
        /// Builds the quote usage entry inside a try block and returns null on any exception.
        /// DoUsageTracking skips null, so a tracking failure never stops the request. The factories
        /// below follow the same pattern.
        /// </summary>
        DradaVo.UsageTracking.Data.UsageTrackingEntry CreateQuotesUsageTrackingEntry(IEnumerable<String> symbols, IEnumerable<String> fields, bool subscribe)
        {
            try
            {
                return new DradaVo.UsageTracking.Data.QuoteTableUsageTrackingEntry(symbols.ToList(), fields.ToList(), DradaVo.UsageTracking.Enum.UsageTrackingEntryType.PythonRequest,
                    new List<String> { "Subscribe = " + subscribe });
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// One symbol-to-fields pair per symbol, each with its own copy of the field list.
        /// </summary>
        DradaVo.UsageTracking.Data.UsageTrackingEntry CreateTimeSeriesUsageTrackingEntry(IEnumerable<String> symbols, IEnumerable<String> fields, string granularity, string startDate, string endDate, string nBars, string timeline, string timeReference)
        {
            try
            {
                var symbolFields = new List<KeyValuePair<String, List<String>>>();
                foreach (String symbol in symbols)
                    symbolFields.Add(new KeyValuePair<String, List<String>>(symbol, fields.ToList()));

                return new DradaVo.UsageTracking.Data.TimeSeriesUsageTrackingEntry(symbolFields, DradaVo.UsageTracking.Enum.UsageTrackingEntryType.PythonRequest,
                    new List<string> { "Granularity=" + granularity, "StartDate=" + startDate, "EndDate=" + endDate, "nBars=" + nBars + "timeline=" + timeline + "timeReference=" + timeReference });
            }
            catch (Exception) { return null; }
        }

        DradaVo.UsageTracking.Data.UsageTrackingEntry CreateTimeAndSalesUsageTrackingEntry(IEnumerable<String> symbols, IEnumerable<String> fields, string startDate, string endDate, string nTicks, string typeFilter, string conditions, string conditionsLogic)
        {
            try
            {
                var symbolFields = new List<KeyValuePair<String, List<String>>>();
                foreach (String symbol in symbols)
                    symbolFields.Add(new KeyValuePair<String, List<String>>(symbol, fields.ToList()));

                return new DradaVo.UsageTracking.Data.TimeAndSalesUsageTrackingEntry(symbolFields, DradaVo.UsageTracking.Enum.UsageTrackingEntryType.PythonRequest,
                    new List<String> { "StartDate=" + startDate, "EndDate=" + endDate, "nTicks=" + nTicks, "typeFilter=" + typeFilter, "conditions=" + conditions, "conditionsLogic", conditionsLogic });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateAutoListUsageTrackingEntry(String symbol)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "AutoList=" + symbol });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateGetConditionsUsageTrackingEntry()
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "GetConditions" });
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Produces "SetHibernation=True", "SetHibernation=False" or "GetHibernation", depending on
        /// the two flags.
        /// </summary>
        PythonCommandUsageTrackingEntry CreateHibernationTrackingEntry(bool set, bool val)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { (set ? "Set" : "Get") + "Hibernation" + (set ? "=" + val.ToString() : "") });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateTimeoutTrackingEntry(int val)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "Set Timeout=" + val.ToString() });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateStartPublisherFieldsUsageTrackingEntry(bool restart)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                new List<String> { (restart ? "RestartPublisher" : "StartPublisher") });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateQuotesFieldsUsageTrackingEntry()
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                new List<String> { "GetQuotesFields" });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateTimeAndSalesFieldsUsageTrackingEntry(string symbol, string viewType)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "GetTimeAndSalesFields=" + symbol, "ViewType=" + viewType });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateTimeSeriesFieldsUsageTrackingEntry(string symbol, string aggregation)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "GetTimeSeriesFields=" + symbol, "Aggregation=" + aggregation });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateSubscribedSymbolsTrackingEntry(string operation)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "SubscribedSymbols=" + operation });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateSymbolSearchFacetsUsageTrackingEntry()
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                new List<String> { "GetSymbolSearchFacets" });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateSymbolSearchFiltersUsageTrackingEntry(String facets)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                new List<String> { "GetSymbolSearchFilters=" + facets });
            }
            catch (Exception) { return null; }
        }

        PythonCommandUsageTrackingEntry CreateSymbolSearchUsageTrackingEntry(string query, int start, int rows, string filters, bool symbolsOnly)
        {
            try
            {
                return new PythonCommandUsageTrackingEntry(
                    new List<String> { "GetSymbolSearch=" + query, "Start=" + start.ToString(), "Rows=" + rows.ToString(), "Filters=" + filters, "SymbolsOnly=" + symbolsOnly.ToString() });
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Hands the entry to the shared data collector. Returns false for null, or when adding it
        /// throws, and true otherwise; none of the callers in this class use the result.
        /// </summary>
        bool DoUsageTracking(DradaVo.UsageTracking.Data.UsageTrackingData usageTrackingData)
        {
            try
            {
                if (usageTrackingData == null) return false;

                DradaVo.UsageTracking.DataCollector.Instance.AddLogEntry(usageTrackingData);

                return true;

            }
            catch (Exception) { return false; }
        }
    }
}
