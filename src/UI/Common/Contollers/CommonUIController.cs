/*
 * Drives four UI features from one controller type: autosuggest, symbol descriptions, symbol
 * search, and a comma-separated symbols command line. Each constructor binds one view and
 * registers the controller with it, so an instance serves only the feature whose view it was
 * given. Command-line text is split into entries. ParseSymbolForForwardSpread expands each entry
 * into forward outright names ("ROOT n!") or spread names ("ROOT n!:m!"), using the contract count
 * from FutureslInfoProvider and the list from SpreadsListProvider. Asynchronous replies are
 * matched to the latest request: autosuggest by its search text, command-line parsing by a version
 * number, and descriptions by handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using UI.Common.Contollers.Implementations;
using UI.Common.Contollers.Interfaces;
using UI.Common.Data;
using UI.Common.Data.Interfaces;
using UI.Common.Providers;

namespace UI.Common.Contollers
{
    /// <summary>
    /// Callback shape for autosuggest results: the search text they answer and the matching symbol
    /// names.
    /// </summary>
    public delegate void CommonUIAutosuggestCallback(string search, List<string> values);

    /// <summary>
    /// this is a controller for the autosuggest box, the symbol info, the symbol search and the symbols command line.
    /// The symbols command line has the following states
    /// *ES      Displays the forward outrights of the root ES: ES 1!, ES 2!, etc.
    /// *ES 2-4  Displays the forward outrights 2 to 4 of the root ES.
    /// *ES 2    Displays the forward outrights 1 to 2 of the root ES.
    /// **ES     Displays the spreads of the root ES.
    /// </summary>
    public class CommonUIController : IAutoSuggestController, ISymbolInfoController, ISymbolSearchController, ISymbolsCommandLineController
    {
        private IAutoSuggestView myAutoSuggestView;
        private RtdAutoSuggest autosuggestAll;
        /// <summary>
        /// Latest filter passed to GetAutoSuggest; results for any other search text are ignored.
        /// </summary>
        private string myFilterAutoSuggest;

        private ISymbolsCommandLineView mySymbolsView;
        private FutureslInfoProvider myFutureslInfoProvider;
        private SpreadsListProvider mySpreadsListProvider;

        private List<string> mySymbolList;

        private volatile DispatcherTimer myDispatcherTimer;
        Dictionary<string, string> symbols;
        private IDisposable mySymbolDescriptions;
        private ISymbolInfoView mySymbolInfoView;
        private SymbolSearchProvider mySymbolSearchProvider;
        private ISymbolSearchView mySymbolSearchView;
        /// <summary>
        /// Handles of description searches still waiting for a reply; when the set empties, the
        /// handler is taken off the provider's event.
        /// </summary>
        private HashSet<long> myHandles = new HashSet<long>();
        /// <summary>
        /// Incremented by each GetSymbols call, so a call that finishes after a newer one has
        /// started discards its result.
        /// </summary>
        private int myGetSymbolsVersion;

        /// <summary>
        /// Each of the four constructors stores one view and hands this controller to it. The other
        /// view fields stay null, so only that view's feature can be used on the instance.
        /// </summary>
        public CommonUIController(IAutoSuggestView view)
        {
            myAutoSuggestView = view;
            view.SetController(this);
        }

        /// <summary>
        /// Requires LoadIAutoSuggestView first, since that method creates autosuggestAll. The
        /// filter is stored before fetching so autosuggest_Result can recognise the reply; the
        /// returned task is not awaited, and results are taken only from the Result event.
        /// </summary>
        public void GetAutoSuggest(string filter)
        {
            myFilterAutoSuggest = filter;
            autosuggestAll.Fetch(myFilterAutoSuggest, "ALL");
        }

        /// <summary>
        /// Creates the autosuggest source and subscribes to its results.
        /// </summary>
        public void LoadIAutoSuggestView()
        {
            autosuggestAll = new RtdAutoSuggest();
            autosuggestAll.Result += autosuggest_Result;
        }

        /// <summary>
        /// Only a reply whose search text equals the latest filter reaches the view, so a slower
        /// answer to an earlier keystroke cannot replace newer suggestions.
        /// </summary>
        private void autosuggest_Result(string search, List<RtdAutoSuggest.SAutoSuggestItem> value)
        {
            if (search == myFilterAutoSuggest)
            {
                myAutoSuggestView.SetAutoSuggestSymbols(value.Select(item => item.SymbolName).ToList());
            }
        }

        /// <summary>
        /// Command-line variant: GetSymbols and RunTestParseSymbolForForwardSpread report to this
        /// view.
        /// </summary>
        public CommonUIController(ISymbolsCommandLineView view)
        {
            mySymbolsView = view;
            view.SetController(this);
        }

        /// <summary>
        /// eSpread is set when a "**" entry carries a range and eSpreadAll when it does not;
        /// eNormal is also the fallback whenever parsing yields no names.
        /// </summary>
        internal enum EParsingForwardSpreadRes
        {
            eForwardAll, // Forward outrights *ticker
            eForward, // Forward outrights *ticker 1-9
            eSpreadAll, // Spreads **ticker
            eSpread, // Spreads **ticker 1-9
            eNormal, // No modifiers
        }

        /// <summary>
        /// Outcome of parsing one entry. It starts as eNormal with an empty list, and the parser
        /// sets the type and appends names.
        /// </summary>
        internal class ParseForwardSpreadResult
        {
            internal EParsingForwardSpreadRes myType;
            internal List<string> mySymbols;

            internal ParseForwardSpreadResult()
            {
                myType = EParsingForwardSpreadRes.eNormal;
                mySymbols = new List<string>();
            }
        }

        /// <summary>
        /// Self-check that parses fixed inputs and compares the type, count and names with expected
        /// values. It shows one line, "Test OK." or "Test Failed!", in the command-line view. The
        /// expected counts depend on what the providers return for the root.
        /// </summary>
        private async void RunTestParseSymbolForForwardSpread()
        {
            bool res = true;
            var resNormal = await ParseSymbolForForwardSpread("CL 1!");
            res &= resNormal.myType == EParsingForwardSpreadRes.eNormal && resNormal.mySymbols.Count == 1 && resNormal.mySymbols[0] == "CL 1!";
            var resForwardAll = await ParseSymbolForForwardSpread("*ES");
            res &= resForwardAll.myType == EParsingForwardSpreadRes.eForwardAll && resForwardAll.mySymbols.Count == 5 && resForwardAll.mySymbols[0] == "ES 1!" && resForwardAll.mySymbols[4] == "ES 5!";
            var resSpreadAll = await ParseSymbolForForwardSpread("**ES");
            res &= resSpreadAll.myType == EParsingForwardSpreadRes.eSpreadAll && resSpreadAll.mySymbols.Count == 5 && resSpreadAll.mySymbols[0] == "ES 1!:2!" && resSpreadAll.mySymbols[1] == "ES 2!:3!";
            var resForward = await ParseSymbolForForwardSpread("*ES 2-4");
            res &= resForward.myType == EParsingForwardSpreadRes.eForward && resForward.mySymbols.Count == 3 && resForward.mySymbols[0] == "ES 2!" && resForward.mySymbols[1] == "ES 3!" && resForward.mySymbols[2] == "ES 4!";
            resForward = await ParseSymbolForForwardSpread("*ES 2");
            res &= resForward.myType == EParsingForwardSpreadRes.eForward && resForward.mySymbols.Count == 2 && resForward.mySymbols[0] == "ES 1!" && resForward.mySymbols[1] == "ES 2!";
            resForward = await ParseSymbolForForwardSpread("*ES -8");
            res &= resForward.myType == EParsingForwardSpreadRes.eNormal && resForward.mySymbols.Count == 1 && resForward.mySymbols[0] == "*ES -8";
            resForward = await ParseSymbolForForwardSpread("*ES 3-13");
            res &= resForward.myType == EParsingForwardSpreadRes.eForward && resForward.mySymbols.Count == 3 && resForward.mySymbols[0] == "ES 3!" && resForward.mySymbols[1] == "ES 4!" && resForward.mySymbols[2] == "ES 5!";
            resForward = await ParseSymbolForForwardSpread("**ES 3-13");
            res &= resForward.myType == EParsingForwardSpreadRes.eSpread && resForward.mySymbols.Count == 3 && resForward.mySymbols[0] == "ES 3!:4!" && resForward.mySymbols[1] == "ES 4!:5!" && resForward.mySymbols[2] == "ES 5!:6!";
            resForward = await ParseSymbolForForwardSpread("**ES 3-a");
            res &= resForward.myType == EParsingForwardSpreadRes.eNormal && resForward.mySymbols.Count == 1 && resForward.mySymbols[0] == "**ES 3-a";
            var list = new List<string>();
            if (res)
            {
                list.Add("Test OK.");
            }
            else
            {
                list.Add("Test Failed!");
            }
            mySymbolsView.SetSymbols(list);
        }

        /// <summary>
        /// Example: " es, *cl " becomes ["ES", "*CL"] after trimming, upper-casing, splitting on
        /// commas and dropping empty entries. Entries are parsed one after another, and their names
        /// are concatenated in input order.
        /// </summary>
        public async void GetSymbols(string symbolsCommandLine, bool withoutDescription = false)
        {
            int version = ++myGetSymbolsVersion;
            mySymbolList = symbolsCommandLine.Trim().ToUpper().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(it => it.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList();

            List<string> parsedSymbols = new List<string>();

            foreach (var symbol in mySymbolList)
            {
                var res = await ParseSymbolForForwardSpread(symbol);
                parsedSymbols.AddRange(res.mySymbols);
            }

            // A newer GetSymbols call started during the awaits above, and its result takes
            // precedence, so this one is dropped.
            if (version != myGetSymbolsVersion)
                return;

            mySymbolsView.SetSymbols(parsedSymbols);
        }

        public static string WaitinForResponse
        {
            get
            {
                return "...";
            }
        }

        /// <summary>
        /// Expands one entry. "*ROOT" gives every forward outright, "*ROOT a-b" or "*ROOT b" gives
        /// a range, "**ROOT" gives the provider's spread list, and "**ROOT a-b" gives a range of
        /// consecutive spreads. Ranges are capped at the contract count from GetFutures.
        /// </summary>
        internal async Task<ParseForwardSpreadResult> ParseSymbolForForwardSpread(string symbolName)
        {
            ParseForwardSpreadResult ans = new ParseForwardSpreadResult();

            var name = symbolName.Trim();
            // The length checks need at least one character after the prefix. "**" is tested first
            // so that such entries are not also taken as single-star forwards.
            bool prefixForwardSpread = !string.IsNullOrWhiteSpace(name) && name.Length >= 3 && name.StartsWith("**");
            bool prefixForward = (!prefixForwardSpread && !string.IsNullOrWhiteSpace(name) && name.Length >= 2 && name.StartsWith("*"));

            // A "**" entry without a range returns here; one with a range goes on to the range
            // parsing below.
            if (prefixForwardSpread)
            {
                name = name.Substring(2).Trim();
                ans.myType = EParsingForwardSpreadRes.eSpreadAll;

                if (name.IndexOf(' ') < 0)
                {
                    // Without a range, the spread names come straight from SpreadsListProvider,
                    // and an empty list falls back to the original entry as eNormal.
                    mySpreadsListProvider = new SpreadsListProvider();
                    var spreads = await mySpreadsListProvider.GetSpreads(name);

                    ans.mySymbols = new List<string>(spreads);
                    if (ans.mySymbols.Count == 0)
                    {
                        ans.mySymbols.Add(symbolName);
                        ans.myType = EParsingForwardSpreadRes.eNormal;
                    }

                    return ans;
                }
                ans.myType = EParsingForwardSpreadRes.eSpread;
            }

            if (prefixForward)
            {
                name = name.Substring(1).Trim();
                ans.myType = EParsingForwardSpreadRes.eForward;
            }

            if (prefixForwardSpread || prefixForward)
            {
                bool bError = false;
                int start = -1;
                int end = -1;
                int hyphenIndex = -1;
                int spaceIndex = name.IndexOf(' ');
                myFutureslInfoProvider = new FutureslInfoProvider();

                {
                    var futuresRoots = new List<string>();
                    int countInRoot = -1;
                    // A space splits the root from its range text: "ES 2-4" gives root "ES" and
                    // range "2-4". The contract count is fetched for the root alone.
                    if (spaceIndex > -1 && spaceIndex < name.Length - 1)
                    {
                        string rangeText = name.Substring(spaceIndex + 1);
                        name = name.Substring(0, spaceIndex);
                        futuresRoots.Add(name);
                        countInRoot = await myFutureslInfoProvider.GetFutures(futuresRoots);


                        if (rangeText.Trim().Length < 1)
                        {
                            ans.myType = prefixForward ? EParsingForwardSpreadRes.eForwardAll : EParsingForwardSpreadRes.eSpreadAll;
                            ans.mySymbols.Add(name);
                            return ans;
                        }

                        // With a hyphen after at least one character, the text before it is the
                        // start and the text after it is the end. An empty end ("2-") runs to the
                        // last contract. The end is capped at countInRoot, and a start below 1 or
                        // any non-number sets bError.
                        hyphenIndex = rangeText.IndexOf('-');
                        if (hyphenIndex > 0 && hyphenIndex < rangeText.Length)
                        {
                            string boundText = rangeText.Substring(hyphenIndex + 1);
                            if (!string.IsNullOrEmpty(boundText))
                            {
                                if (!int.TryParse(boundText, out end))
                                    bError = true;
                                else
                                    end = Math.Min(countInRoot, end);
                            }
                            else
                                end = countInRoot;
                            boundText = rangeText.Substring(0, hyphenIndex);
                            if (!string.IsNullOrEmpty(boundText))
                            {
                                if (!int.TryParse(boundText, out start) || start < 1)
                                    bError = true;
                            }
                            else
                                start = 1;
                        }
                        else
                        {
                            // A lone number b means contracts 1 to b: start stays -1 and the loop
                            // lifts it to 1. "-8" lands here because its hyphen is at index 0, and
                            // it fails the end < 1 check.
                            if (!int.TryParse(rangeText, out end) || end < 1)
                                bError = true;
                            else if (end > countInRoot)
                                end = countInRoot;
                        }
                    }
                    else
                    {
                        // No range means every contract from 1 to countInRoot.
                        futuresRoots.Add(name);
                        countInRoot = await myFutureslInfoProvider.GetFutures(futuresRoots);
                        start = 1;
                        end = countInRoot;
                        if (prefixForward)
                        {
                            ans.myType = EParsingForwardSpreadRes.eForwardAll;
                        }
                        else
                        {
                            ans.myType = EParsingForwardSpreadRes.eSpreadAll;
                        }
                    }


                    if (!bError && end > -1)
                    {
                        // Spread i pairs contract i with contract i+1, so when the range reaches
                        // the last contract the end drops by one. Example with countInRoot 6:
                        // "**ES 3-13" caps end at 6, then 5, giving ES 3!:4!, ES 4!:5! and ES
                        // 5!:6!.
                        if (ans.myType == EParsingForwardSpreadRes.eSpreadAll || ans.myType == EParsingForwardSpreadRes.eSpread)
                        {
                            if (end == countInRoot)
                                end--;
                        }

                        // Math.Max lifts the unset start (-1) to 1. Example: "*ES 2" has start -1
                        // and end 2, giving ES 1! and ES 2!. A start above the end produces
                        // nothing.
                        for (int i = Math.Max(1, start); i <= end; ++i)
                        {
                            ans.mySymbols.Add(CreateSymbolNameForwardSpread(name, i, ans.myType));
                        }
                    }
                }
            } else
            {
                ans.mySymbols.Add(symbolName);
            }

            // Parse errors, empty ranges and a zero contract count all end here, with the original
            // entry as the only symbol.
            if (ans.mySymbols.Count == 0)
            {
                ans.mySymbols.Add(symbolName);
                ans.myType = EParsingForwardSpreadRes.eNormal;
            }

            return ans;
        }


        /// <summary>
        /// Builds one generated name. A hyphen after the first character splits the root, and the
        /// part from the hyphen on is placed after the contract marker. Root "AB-X" with index 2
        /// gives "AB 2!-X" as a forward and "AB 2!:3!-X" as a spread; for eNormal the root comes
        /// back unchanged.
        /// </summary>
        private string CreateSymbolNameForwardSpread(string root, int index, EParsingForwardSpreadRes symbolType)
        {
            string string_ref, string_rest;
            int hyphen = root.IndexOf('-');
            if (hyphen > 0)
            {
                string_ref = root.Substring(0, hyphen);
                string_rest = root.Substring(hyphen);
            }
            else
            {
                string_ref = root;
                string_rest = "";
            }
            string new_name = string_ref;
            if (symbolType == EParsingForwardSpreadRes.eForward || symbolType == EParsingForwardSpreadRes.eForwardAll)
                new_name += " " + index.ToString() + "!" + string_rest;
            else if (symbolType == EParsingForwardSpreadRes.eSpread || symbolType == EParsingForwardSpreadRes.eSpreadAll)
                new_name += " " + index.ToString() + "!:" + (index + 1).ToString() + "!" + string_rest;
            return new_name;
        }

        public CommonUIController(ISymbolInfoView view)
        {
            mySymbolInfoView = view;
            view.SetController(this);
        }

        /// <summary>
        /// Synchronous lookup through the shared SymbolInfoProvider instance.
        /// </summary>
        public string GetSymbolDescription(string symbol)
        {
            return UI.Common.Providers.SymbolInfoProvider.Instance.GetSymbolDescription(symbol);
        }

        /// <summary>
        /// Subscribes to SymbolInfoReady before starting the search, and records the returned
        /// handle so Instance_SymbolInfoReady knows when none are pending.
        /// </summary>
        public long SearchSymbolDescription(string symbol)
        {
            UI.Common.Providers.SymbolInfoProvider.Instance.SymbolInfoReady += Instance_SymbolInfoReady;
            var handle = UI.Common.Providers.SymbolInfoProvider.Instance.SearchSymbolDescription(symbol);
            myHandles.Add(handle);
            return handle;
        }

        /// <summary>
        /// Same bookkeeping as the single-symbol overload, with one handle returned for the whole
        /// list.
        /// </summary>
        public long SearchSymbolDescription(List<string> listOfSymbols)
        {
            UI.Common.Providers.SymbolInfoProvider.Instance.SymbolInfoReady += Instance_SymbolInfoReady;
            var handle = UI.Common.Providers.SymbolInfoProvider.Instance.SearchSymbolDescription(listOfSymbols);
            myHandles.Add(handle);
            return handle;
        }

        /// <summary>
        /// Forwards the descriptions to the view along with their handle, then stops tracking that
        /// handle. Once no handles remain, the handler is removed from the shared provider event.
        /// </summary>
        private void Instance_SymbolInfoReady(long handle, HashSet<string> obj)
        {
            mySymbolInfoView.SymbolDesciptionsReceived(handle, obj);
            myHandles.Remove(handle);
            if (myHandles.Count < 1)
            {
                UI.Common.Providers.SymbolInfoProvider.Instance.SymbolInfoReady -= Instance_SymbolInfoReady;
            }
        }

        public CommonUIController(ISymbolSearchView view)
        {
            mySymbolSearchView = view;
            view.SetController(this);
        }

        /// <summary>
        /// Clear runs first, so the previous provider is unsubscribed and disposed and its late
        /// result cannot reach the view. Each search gets a fresh provider.
        /// </summary>
        public void GetSymbolSearch(SearchDataRequest filterRequest)
        {
            Clear();
            mySymbolSearchProvider = new SymbolSearchProvider();
            mySymbolSearchProvider.Search(filterRequest);
            mySymbolSearchProvider.SymbolSearchReady += MySymbolSearchProvider_SymbolSearchReady;
        }

        private void MySymbolSearchProvider_SymbolSearchReady(object sender, EventArgs e)
        {
            mySymbolSearchView.SetSymbolSearchResult(mySymbolSearchProvider.SymbolSearchResult);
        }

        /// <summary>
        /// Does nothing when no search is active; otherwise it detaches, disposes and forgets the
        /// provider.
        /// </summary>
        public void Clear()
        {
            if (mySymbolSearchProvider != null)
            {
                mySymbolSearchProvider.SymbolSearchReady -= MySymbolSearchProvider_SymbolSearchReady;
                mySymbolSearchProvider.Dispose();
                mySymbolSearchProvider = null;
            }
        }

        /// <summary>
        /// Fixed step of 100.
        /// </summary>
        public int GetHitCountIncrement()
        {
            return 100;
        }
    }
}
