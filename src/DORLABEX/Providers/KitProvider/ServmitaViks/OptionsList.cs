/*
 * Builds a list of option symbols for one root: it parses an expiry spec, asks the kit for an
 * option chain, filters the chain to that expiry and, when a range letter and count are given,
 * picks strikes around the underlier's recent price. The work finishes through events. The chain's
 * status event drives OnChainStatusChanged, which may subscribe to the underlier record, and that
 * record's RECENT updates drive OnUnderlierFieldsChanged, so every later price update recomputes
 * the selection. Most paths end by setting Items and IsReady or IsError and raising StatusChanged.
 * Dispose detaches both subscriptions and releases their reference counts, after which the
 * handlers return early.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    internal class OptionsList : ISymbolsList, IDisposable
    {
        public OptionsList(Kit kit, string root, string expMY, string expDate, char range, int numSymbols, char callorput)
        {
            // Strips proxy layers until one offers IOptionChainFacet or a non-proxy kit is
            // reached; the unwrapped kit is also the one later cast to RecordFacet for the
            // underlier record.
            while (kit is ProxyKit && !(kit is IOptionChainFacet))
                kit = ((ProxyKit)kit).BaseKit;
            IOptionChainFacet ocf = kit as IOptionChainFacet;
            myKit = kit;
            // Inputs are uppercased so the letter checks below ('Q', month codes, 'P', 'C') only
            // compare upper case; the range letter is lowered again in the strike switch.
            myRoot = root.ToUpperInvariant();
            myMY = expMY.ToUpperInvariant();
            myRange = range.ToString().ToUpperInvariant();
            myNumSymbols = numSymbols;
            myCallsOrPuts = callorput.ToString().ToUpperInvariant();

            // A valid yyMMdd date sets myExpDate. A non-empty date that fails to parse ends at
            // once, with the root itself as the only item. An empty date leaves myExpDate at
            // MinValue, which the rest of the class reads as no exact date.
            if (!string.IsNullOrEmpty(expDate) && !DateTime.TryParseExact(expDate, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out myExpDate))
            {
                myItems = new string[] { myRoot };
                myIsReady = true;
                if (StatusChanged != null)
                    StatusChanged(this, null);
                return;
            }

            int n = 0;
            string monthsChars = "1234";

            // Quarter form is 'Q', a digit 1 to 4, then a two- or four-digit year, length 4 or 6,
            // e.g. "Q324" gives Q3 with year 24. A string starting with Q that does not match,
            // such as "Q24", leaves myExpQuarter empty and falls to the month-code path, where Q
            // is the eighth month letter.
            if (myMY.StartsWith("Q", StringComparison.InvariantCultureIgnoreCase))
            {
                if ((myMY.Length == 4) || (myMY.Length == 6))
                {
                    n = monthsChars.IndexOf(myMY[1]) + 1;
                    if (n >= 1 && n <= 4)
                    {
                        myExpQuarter = "Q" + n.ToString();

                        int year = 0;
                        if (Int32.TryParse(myMY.Substring(2, myMY.Length - 2), out year))
                        {
                            DateTime date = DateTime.Now;

                            if (year < 10)
                            {
                                year = date.Year - (date.Year % 10) + year;

                                if ((year < date.Year) || ((year == date.Year) && (date.Month > myExpMonth)))
                                    year += 10;
                            }
                            else if (year < 100)
                            {
                                // Two-digit years go into the current century with no
                                // roll-forward; four-digit years pass through unchanged.
                                year = date.Year - (date.Year % 100) + year;
                            }

                            myExpYear = year;
                        }

                    }
                }
            }

            // With neither a quarter nor an exact date, the spec is either a forward count ending
            // in '!' or a month code plus year.
            if (string.IsNullOrEmpty(myExpQuarter) && myExpDate == DateTime.MinValue)
            {
                // "3!" sets myForward to 3, which is passed to the filter with month and year
                // still 0; a non-numeric prefix ends with a message item.
                if (myMY.Length > 0 && myMY.IndexOf('!') == (myMY.Length - 1))
                {
                    int forward = 0;
                    if (int.TryParse(myMY.Substring(0, myMY.Length - 1), out forward))
                        myForward = forward;
                    else
                    {
                        myIsReady = true;
                        myItems = new string[] { "Invalid Forward parameter" };
                        if (StatusChanged != null)
                            StatusChanged(this, null);
                        return;
                    }
                }
                else
                {
                    int year = 0;
                    char mch;
                    // The month letter must be the first or last character and the rest is the
                    // year, e.g. "Z5" or "5Z"; a letter in the middle is rejected. 'C' is in this
                    // search set but not in the twelve-letter table below, so it yields month 0.
                    int idx = myMY.IndexOfAny(("FGHJKMNQUVXZC".ToCharArray()));
                    if (idx < 0)
                    {
                        myIsReady = true;
                        myItems = new string[] { "Invalid MonthYear parameter" };
                        if (StatusChanged != null)
                            StatusChanged(this, null);
                        return;
                    }
                    mch = myMY[idx];
                    if (idx == 0)
                    {
                        if (!int.TryParse(myMY.Substring(1), out year))
                        {
                            myIsReady = true;
                            myItems = new string[] { "Invalid MonthYear parameter" };
                            if (StatusChanged != null)
                                StatusChanged(this, null);
                            return;
                        }
                    }
                    else if (idx == (myMY.Length - 1))
                    {
                        if (!int.TryParse(myMY.Substring(0, myMY.Length - 1), out year))
                        {
                            myIsReady = true;
                            myItems = new string[] { "Invalid MonthYear parameter" };
                            if (StatusChanged != null)
                                StatusChanged(this, null);
                            return;
                        }
                    }
                    else
                    {
                        myIsReady = true;
                        myItems = new string[] { "Invalid MonthYear parameter" };
                        if (StatusChanged != null)
                            StatusChanged(this, null);
                        return;
                    }

                    string monthsMatch = "FGHJKMNQUVXZ";
                    // The table position gives the month number: F is 1, H is 3, Z is 12.
                    myExpMonth = monthsMatch.IndexOf(mch) + 1;
                    DateTime date = DateTime.Now;

                    // With the current year Y ending in 6, "Z7" gives Y+1, while "Z5" gives Y-1,
                    // which is in the past, so it becomes Y+9. "F6" during any month after January
                    // also moves forward, to Y+10.
                    if (year < 10)
                    {
                        year = date.Year - (date.Year % 10) + year;

                        if ((year < date.Year) || ((year == date.Year) && (date.Month > myExpMonth)))
                            year += 10;
                    }
                    else if (year < 100)
                    {
                        year = date.Year - (date.Year % 100) + year;
                    }

                    myExpYear = year;
                }
            }

            // Only an exact date switches to the equity chain; month and year select a futures chain.
            myChainType = EOptionChainType.EOCFutures;
            if (myExpDate != DateTime.MinValue)
                myChainType = EOptionChainType.EOCEquity;

            // Without the facet, IsError and ErrorMessage are set, Items stays empty and
            // StatusChanged is not raised.
            if (ocf == null)
            {
                myIsError = true;
                myErrorMessage = "Option chains are not available for this kit.";
                return;
            }
            myChain = ocf.GetOptionChainFor(myRoot, myChainType);
            myChain.StatusChanged += OnChainStatusChanged;

            // A chain that is already ready is handled by posting the handler to the message queue
            // rather than calling it inside the constructor.
            if (myChain.IsReady)
                MessageQueuePoster.Post(new EventHandler(OnChainStatusChanged), myChain, null);
        }

        private void OnChainStatusChanged(object sender, EventArgs e)
        {
            // myChain is null after Dispose, so late events are ignored.
            if (myChain == null)
                return;

            if (myChain.IsError)
            {
                myIsError = true;
                // The chain's error text goes into Items; ErrorMessage keeps its earlier value.
                myItems = new string[] { myChain.ErrorMessage };
                if (StatusChanged != null)
                    StatusChanged(this, null);
                return;
            }
            // A chain that is not yet ready is left alone until its next status change.
            if (!myChain.IsReady)
                return;

            if (myChain.Count == 0)
            {
                myIsReady = true;
                myItems = new string[] { "No Options Found" };
                if (StatusChanged != null)
                    StatusChanged(this, null);
                return;
            }

            // Filter precedence is exact date, then quarter and year, then month, year and forward
            // count.
            if (myExpDate != DateTime.MinValue)
                myAllItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(myRoot, myChainType, myExpDate, myChain.Items);
            else if (!string.IsNullOrEmpty(myExpQuarter))
                myAllItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(myRoot, myChainType, myExpQuarter, myExpYear, myChain.Items);
            else
                myAllItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(myRoot, myChainType, myExpMonth, myExpYear, myForward, myChain.Items);

            if (myAllItems.Length == 0)
            {
                myIsReady = true;
                myItems = new string[0];
                if (StatusChanged != null)
                    StatusChanged(this, null);
                return;
            }

            // A blank range letter (a space) or a count of zero or less returns every filtered
            // option without looking at the underlier.
            if (string.IsNullOrWhiteSpace(myRange) || myNumSymbols <= 0)
            {
                ReturnAllOptions();
                return;
            }

            // Distinct keeps first-seen order from myAllItems; the binary search below relies on
            // this array being ascending.
            myAllStrikes = myAllItems.Select(item => item.StrikePrice).Distinct().ToArray();
            // Each side maps one symbol per strike; two calls, or two puts, at the same strike
            // make ToDictionary throw ArgumentException.
            myCallsByStrike = myAllItems.Where(x => x.IsCall).ToDictionary(x => x.StrikePrice, x => x.Symbol);
            myPutsByStrike = myAllItems.Where(x => x.IsPut).ToDictionary(x => x.StrikePrice, x => x.Symbol);

            // Equity chains price off the root symbol; futures chains use the underlying of the
            // first filtered item.
            myUnderlierRecord = (myKit as RecordFacet).GetRecordFor((myChainType == EOptionChainType.EOCEquity ? new SymbolName(myRoot) : new SymbolName(myAllItems[0].Underlying)), true);
            myUnderlierRecord.ReadField(StandardRecordFields.LAST);
            ((StatusSource)myUnderlierRecord).StatusChangedEvent += OnUnderlierStatusChanged;
            myUnderlierRecord.FieldsChangedEvent += OnUnderlierFieldsChanged;

            // As with the chain, an underlier already in Ok status is processed by posting the
            // handler instead of waiting for an event.
            if (((StatusSource)myUnderlierRecord).StatusCode == StatusCode.Ok)
                MessageQueuePoster.Post(new DalleZo.Avalanche.StatusChanged(OnUnderlierStatusChanged), myUnderlierRecord);
        }

        /// <summary>
        /// Nulling both references makes any handler still queued return early. The chain is
        /// released only if it is RefCounted, while the record is always cast to RefCounted.
        /// </summary>
        public void Dispose()
        {
            if (myChain != null)
            {
                myChain.StatusChanged -= OnChainStatusChanged;
                if (myChain is RefCounted)
                    (myChain as RefCounted).DecrementRefCount();
                myChain = null;
            }
            if (myUnderlierRecord != null)
            {
                ((StatusSource)myUnderlierRecord).StatusChangedEvent -= OnUnderlierStatusChanged;
                myUnderlierRecord.FieldsChangedEvent -= OnUnderlierFieldsChanged;
                ((RefCounted)myUnderlierRecord).DecrementRefCount();
                myUnderlierRecord = null;
            }
        }

        /// <summary>
        /// Puts are listed before calls. A blank selector yields both sides, while any letter other
        /// than P or C yields an empty list that is still marked ready.
        /// </summary>
        private void ReturnAllOptions()
        {
            List<string> symbols = new List<string>();

            if (string.IsNullOrWhiteSpace(myCallsOrPuts) || myCallsOrPuts[0] == 'P')
                symbols.AddRange(myAllItems.Where(x => x.IsPut).Select(x => x.Symbol));

            if (string.IsNullOrWhiteSpace(myCallsOrPuts) || myCallsOrPuts[0] == 'C')
                symbols.AddRange(myAllItems.Where(x => x.IsCall).Select(x => x.Symbol));

            myItems = symbols.ToArray();
            myIsReady = true;
            if (StatusChanged != null)
                StatusChanged(this, null);
        }

        /// <summary>
        /// An Ok status is turned into a synthetic RECENT change, so the first selection happens as
        /// soon as the record is usable.
        /// </summary>
        private void OnUnderlierStatusChanged(StatusSource source)
        {
            if (myUnderlierRecord == null)
                return;

            if (((StatusSource)myUnderlierRecord).StatusCode != StatusCode.Ok)
                return;

            OnUnderlierFieldsChanged(myUnderlierRecord, new RecordField[] { StandardRecordFields.RECENT });
        }

        private void OnUnderlierFieldsChanged(Record record, RecordField[] changedFields)
        {
            // Updates that do not include RECENT leave the selection unchanged.
            if (Array.IndexOf(changedFields, StandardRecordFields.RECENT) < 0)
                return;

            double uvalue = (double)(Price)myUnderlierRecord.ReadField(StandardRecordFields.RECENT);

            if (double.IsNaN(uvalue))
            {
                myItems = new string[] { "No Recent value for underlier symbol" };
                myIsReady = true;
                if (StatusChanged != null)
                    StatusChanged(this, null);
                return;
            }

            // This finds the first strike not below the price, or a strike within myEpsilon of it.
            // With strikes {90,95,100,105} and price 97: mid 2 (100) sets hi 2, then mid 1 (95)
            // sets lo 2, so index is 2. A price of 110 gives index 4, one past the end.
            int lo = 0;
            int hi = myAllStrikes.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                double midval = myAllStrikes[mid];
                if (uvalue < midval - myEpsilon)
                    hi = mid;
                else if (uvalue > midval + myEpsilon)
                    lo = mid + 1;
                else
                {
                    hi = mid;
                    break;
                }
            }

            // index ranges from 0 to myAllStrikes.Length inclusive, which is why the loops below
            // also guard u < Length.
            int index = hi;

            // Asking for at least as many strikes as exist returns every option, whatever the
            // range letter.
            if (myNumSymbols >= myAllStrikes.Length)
            {
                ReturnAllOptions();
                return;
            }

            bool hasPuts = string.IsNullOrWhiteSpace(myCallsOrPuts) || myCallsOrPuts[0] == 'P';
            bool hasCalls = string.IsNullOrWhiteSpace(myCallsOrPuts) || myCallsOrPuts[0] == 'C';
            List<string> symbols = new List<string>();
            int startIndex = 0;
            int endIndex = myAllStrikes.Length - 1;

            // myRange was uppercased, so it is lowered here to match 'o' and 'i'; any other letter
            // takes the centred default.
            switch (char.ToLowerInvariant(myRange[0]))
            {
                // Out-of-the-money: puts come from the count of strikes at or below index, calls
                // from the count at or above it, and the strike at index appears on both sides.
                // With strikes {90,95,100,105,110}, index 2 and count 2, the puts are 95 and 100
                // and the calls are 100 and 105.
                case 'o':
                    startIndex = index - myNumSymbols + 1;
                    endIndex = index + myNumSymbols;
                    if (startIndex < 0)
                        startIndex = 0;
                    if (endIndex >= myAllStrikes.Length)
                        endIndex = myAllStrikes.Length;
                    for (int u = startIndex; u <= index && u < myAllStrikes.Length; u++)
                        if (hasPuts && myPutsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myPutsByStrike[myAllStrikes[u]]);
                    for (int u = index; u < endIndex; u++)
                        if (hasCalls && myCallsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myCallsByStrike[myAllStrikes[u]]);
                    break;

                // In-the-money is the mirror of 'o': puts are taken at and above index, calls at
                // and below it.
                case 'i':
                    startIndex = index - myNumSymbols + 1;
                    endIndex = index + myNumSymbols;
                    if (startIndex < 0)
                        startIndex = 0;
                    if (endIndex >= myAllStrikes.Length)
                        endIndex = myAllStrikes.Length;
                    for (int u = index; u < endIndex; u++)
                        if (hasPuts && myPutsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myPutsByStrike[myAllStrikes[u]]);
                    for (int u = startIndex; u <= index && u < myAllStrikes.Length; u++)
                        if (hasCalls && myCallsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myCallsByStrike[myAllStrikes[u]]);
                    break;

                // The centred window of count strikes starts count/2 below index: with index 2 and
                // count 3 it covers strikes 1 to 3. Clamping at either edge shortens the window
                // rather than shifting it, so fewer strikes come back near the ends.
                default:
                    startIndex = index - myNumSymbols / 2;
                    endIndex = startIndex + myNumSymbols;
                    if (startIndex < 0)
                        startIndex = 0;
                    if (endIndex >= myAllStrikes.Length)
                        endIndex = myAllStrikes.Length;
                    for (int u = startIndex; u < endIndex; u++)
                    {
                        if (hasPuts && myPutsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myPutsByStrike[myAllStrikes[u]]);
                    }
                    for (int u = startIndex; u < endIndex; u++)
                    {
                        if (hasCalls && myCallsByStrike.ContainsKey(myAllStrikes[u]))
                            symbols.Add(myCallsByStrike[myAllStrikes[u]]);
                    }
                    break;

            }
            myItems = symbols.ToArray();
            myIsReady = true;
            if (StatusChanged != null)
                StatusChanged(this, null);
        }

        #region ISymbolsList Members

        public string Root { get { return myRoot; } }

        /// <summary>
        /// Items holds option symbols or a single message text. Message cases (bad spec, no
        /// options, no recent value) set IsReady, not IsError.
        /// </summary>
        public string[] Items { get { return myItems; } }

        public bool IsReady { get { return myIsReady; } }

        public bool IsError { get { return myIsError; } }

        public string ErrorMessage { get { return myErrorMessage; } }

        public event EventHandler StatusChanged;

        #endregion

        private Kit myKit;
        private string myCallsOrPuts;
        private Record myUnderlierRecord;
        private string myRoot;
        private string myMY;
        /// <summary>
        /// MinValue marks that no exact expiry date was given.
        /// </summary>
        private DateTime myExpDate = DateTime.MinValue;
        private string myRange;
        private int myNumSymbols;
        private int myExpMonth;
        private int myExpYear;
        /// <summary>
        /// Forward count parsed from an "N!" spec and passed to the month-based filter.
        /// </summary>
        private int myForward;
        private string myExpQuarter;
        private string[] myItems = new string[0];
        private bool myIsReady;
        private bool myIsError;
        private string myErrorMessage = "";
        /// <summary>
        /// Tolerance for treating the underlier price as equal to a strike in the binary search.
        /// </summary>
        private double myEpsilon = 1e-6;
        private IOptionChainItem[] myAllItems;
        private double[] myAllStrikes;
        private Dictionary<double, string> myCallsByStrike;
        private Dictionary<double, string> myPutsByStrike;
        private IOptionChain myChain;
        private EOptionChainType myChainType;
        private StatusCode myStatusCode;
        private StatusDescription myStatusDescription;
        private object myValue;
    }
}
