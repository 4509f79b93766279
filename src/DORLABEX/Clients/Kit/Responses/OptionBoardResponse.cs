/*
 * Turns an option-board request into a value that is delivered later by events. The request
 * parameters are parsed into a root symbol, an optional expiry (a date, a quarter, a month and
 * year, or a forward count) and either a strike index or call/put plus a strike price. The option
 * chain for the root is then fetched from the kit and its status events are awaited. When the
 * chain is ready, its items are narrowed by expiry through the shared FilteredOptionChainHandler
 * cache. The result is then published through ObjValue and OnStatusChanged, either at once or
 * after subscribing to the underlier record so the chosen strike follows its latest price.
 * Handlers move onto the ProviderNode thread before touching state, and Dispose detaches from the
 * chain and releases the underlier record.
 */
using System;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.KitSupport;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common.Processors;
using DORLABEX.Core;
using CU.ShMem;

namespace DORLABEX.Clients.Kit.Responses
{
    /// <summary>
    /// Subclasses choose which link type is resolved through Type and UnderlierType and hold the
    /// result through ObjValue; all parsing, chain lookup and price tracking happen here.
    /// </summary>
    public abstract class OptionBoardResponse<TValue> : Response<OptionBoardRequest, IKitConnector, TValue> where TValue : class, IFlatObject
    {
        internal OptionBoardResponse(OptionBoardRequest request, IKitConnector dp)
           : base(request, dp)
        {

        }
        #region Response Members

        /// <summary>
        /// Link type used when the request has exactly one parameter; when null, a one-parameter
        /// request does nothing and the status stays busy.
        /// </summary>
        protected abstract EOBLinkType? UnderlierType { get; }

        /// <summary>
        /// Link type used when the request has two or more parameters.
        /// </summary>
        protected abstract EOBLinkType Type { get; }

        /// <summary>
        /// The out value stays null and the status starts as a BusyStatus that later steps cast
        /// back and update; the kit handed on is the parent of the connector's kit, not dp.
        /// </summary>
        protected override void Initialize(IKitConnector dp, out TValue value, out IDLStatus status)
        {
            value = null;
            status = new BusyStatus();
            GetRtdOptionStrikeLink((BusyStatus)status, Request.GetFnParams().ToArray(), Connector.GetKit().ParentKit);
        }

        /// <summary>
        /// Result sink whose runtime type depends on the path: a symbol string, a sorted list of
        /// expiry strings, a double strike (NaN when none qualifies), or null when nothing matches.
        /// </summary>
        protected abstract object ObjValue { get; set; }

        /// <summary>
        /// Casts Status to BusyStatus, so it relies on Initialize having set that status first.
        /// </summary>
        protected void SetOKStatus()
        {
            ((BusyStatus)Status).SetOK();
        }

        /// <summary>
        /// Kit that supplies option chains and records, after proxy wrappers have been unwrapped.
        /// </summary>
        private DalleZo.Avalanche.KitSupport.Kit _kit;

        /// <summary>
        /// Normalized link type; the equity strike and symbol variants are folded into Strike and
        /// Symbol, with _isEquity recording the difference.
        /// </summary>
        private EOBLinkType _linkType;
        private bool _isEquity;
        private string[] _params;
        private string _root;
        /// <summary>
        /// Expiry text split off the futures root after the first space, for example "H5" from "ES
        /// H5".
        /// </summary>
        private string _MY;
        /// <summary>
        /// DateTime.MinValue means no explicit expiry date was given; OnChainStatusChanged uses it
        /// to choose the filter.
        /// </summary>
        private DateTime _expDate = DateTime.MinValue;

        private IOptionChain _chain;
        /// <summary>
        /// Read only by the chain-info handler, to choose the shape of each listed entry.
        /// </summary>
        EOptionChainType _chainType;

        /// <summary>
        /// Offset from the strike nearest the underlier price; it may be negative, for example -1
        /// picks one strike lower.
        /// </summary>
        private int _strikeIndex;
        private EOBOptionType _optionType;
        private double _strikePrice;

        /// <summary>
        /// One-based position of the month letter in the month string; zero when a quarter, forward
        /// or date form is used instead.
        /// </summary>
        private int _expMonth;
        private int myExpYear;
        private int myForward;
        /// <summary>
        /// Holds "Q1" to "Q4" when the quarter form parsed; once set, the month and forward parsing
        /// is skipped.
        /// </summary>
        private string _expQuarter;

        /// <summary>
        /// Chain items after expiry filtering; the symbol search and its range check assume they
        /// are ordered by ascending strike.
        /// </summary>
        private IOptionChainItem[] _allItems;

        private Record _underlierRecord;
        private string _symbolValue;
        /// <summary>
        /// Distinct strikes in the order of _allItems; the strike search over them assumes
        /// ascending order.
        /// </summary>
        private double[] _allStrikes;

        /// <summary>
        /// These three values choose how OnUnderlierFieldsChanged accepts a strike or symbol
        /// against the underlier price.
        /// </summary>
        private EOBFilterType _filterType;
        private EOBStrikeRange _strikeRange;

        private double _doubleParam;

        /// <summary>
        /// Tolerance for comparing strikes as doubles; two strikes within 0.000001 of each other
        /// count as equal.
        /// </summary>
        private double _epsilon = 0.000001;

        /// <summary>
        /// An empty parameter list returns at once and leaves the status busy, since nothing
        /// identifies a root.
        /// </summary>
        private void GetRtdOptionStrikeLink(BusyStatus status, string[] fnParams, DalleZo.Avalanche.KitSupport.Kit kit)
        {
            if (fnParams.Length == 0)
            {
                return;
            }
            _kit = kit;
            // Unwraps nested proxy kits until one exposes option chains or a non-proxy kit is
            // reached; the Check in the next method then rejects a kit that still lacks the facet.
            while (!(_kit is IOptionChainFacet)
                   && _kit is DalleZo.Avalanche.ProxyKitSupport.ProxyKit)
            {
                _kit = ((DalleZo.Avalanche.ProxyKitSupport.ProxyKit)_kit).BaseKit;
            }

            if (fnParams.Length == 1)
            {
                if (UnderlierType != null)
                {
                    GetOptionBoardValueLinkSource(status, UnderlierType.Value, fnParams);
                }
            }
            else
            {
                GetOptionBoardValueLinkSource(status, Type, fnParams);
            }

            return;
        }

        /// <summary>
        /// Validates entitlement and parameters, records the parsed state in fields, and subscribes
        /// to the chain. Each parse failure sets an error and raises OnStatusChanged, except a
        /// blank strike, which sets OK without raising it.
        /// </summary>
        private void GetOptionBoardValueLinkSource(BusyStatus status, EOBLinkType linkType, string[] pars)
        {
            CommonUtility.Param.Check(_kit != null && _kit is IOptionChainFacet);
            CommonUtility.Param.Check(pars.Length >= 1);
            CommonUtility.Param.Check(!String.IsNullOrEmpty(pars[0]));
            // Entitlement is checked before any parsing, so an unentitled user gets this error
            // whatever the parameters are.
            if (!EnablementsHandler.Instance.AllowOptions)
            {
                status.SetError("Not Entitled for Options");
                OnStatusChanged();
                return;
            }
            var ocFacet = _kit as IOptionChainFacet;

            _linkType = linkType;
            if (_linkType == EOBLinkType.EOBLTEquityStrike)
            {
                _isEquity = true;
                _linkType = EOBLinkType.EOBLTStrike;
            }
            else if (_linkType == EOBLinkType.EOBLTEquitySymbol)
            {
                _isEquity = true;
                _linkType = EOBLinkType.EOBLTSymbol;
            }

            // Works on a copy so trimming and uppercasing the root does not change the caller's
            // array.
            _params = new System.Collections.Generic.List<string>(pars).ToArray();
            _params[0] = _params[0].Trim().ToUpperInvariant();

            _chainType = EOptionChainType.EOCFutures;

            // Chain-info path: a second parameter of "E" in any case selects the equity chain, and
            // anything else selects futures. A futures root with '!' past its first character is
            // cut down to its root by the segmenter. No expiry is parsed on this path.
            if (_linkType == EOBLinkType.EOBLTChain)
            {
                bool equity = _params[1].ToUpper().Trim() == "E";
                _chainType = equity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures;
                string root = _params[0];
                if (!equity && root.IndexOf('!') > 0)
                {
                    root = new ESignalSymbolNameSegmenter(root, false).Root;
                }
                _chain = ocFacet.GetOptionChainFor(root, _chainType);
                _chain.StatusChanged += new EventHandler(OnInfoChainStatusChanged);
                // Posting the handler through the message queue makes a chain that is already
                // ready get processed, after this call returns instead of during it.
                if (_chain.IsReady)
                {
                    DalleZo.Utility.MessageQueuePoster.Post(new EventHandler(OnInfoChainStatusChanged), new object[] { _chain, null });
                }
                return;
            }

            if (_linkType != EOBLinkType.EOBLTChain)
            {
                if (_params.Length < 2)
                {
                    status.SetError("Insufficient parameters");
                    OnStatusChanged();
                    return;
                }
                if (_linkType == EOBLinkType.EOBLTStrike)
                {
                    // Accepts signed integers, so "-2" means two strikes below the strike nearest
                    // the price.
                    if (!int.TryParse(_params[1], out _strikeIndex))
                    {
                        status.SetError("Invalid Index parameter");
                        OnStatusChanged();
                        return;
                    }
                }

                else if (_linkType == EOBLinkType.EOBLTSymbol)
                {
                    if (_params.Length < 3)
                    {
                        status.SetError("Insufficient parameters");
                        OnStatusChanged();
                        return;
                    }
                    // Only the first letter after trimming counts, case-insensitively, so "Call",
                    // "c" and "PUT" are all accepted.
                    if (_params[1].Trim().ToLowerInvariant().StartsWith("c"))
                    {
                        _optionType = EOBOptionType.EOBOTCall;
                    }
                    else if (_params[1].Trim().ToLowerInvariant().StartsWith("p"))
                    {
                        _optionType = EOBOptionType.EOBOTPut;
                    }
                    else
                    {
                        status.SetError("Invalid Call or Put Option");
                        OnStatusChanged();
                        return;
                    }
                    // A blank strike sets OK without subscribing to any chain and without
                    // notifying, so no value ever arrives for it.
                    if (String.IsNullOrWhiteSpace(_params[2]))
                    {
                        status.SetOK();
                        return;
                    }
                    // Commas become dots before an invariant-culture parse, so "1234,5" reads as
                    // 1234.5, but "1,234.5" becomes "1.234.5" and fails.
                    if (!tryParseStrike(_params[2], out _strikePrice))
                    {
                        status.SetError("Invalid Strike Price");
                        OnStatusChanged();
                        return;
                    }
                }
            }
            _root = _params[0];
            // The root was trimmed earlier, so a space can only appear after its start; indx > 0
            // therefore means an expiry suffix follows.
            int indx = _root.IndexOf(' ');
            if (indx > 0)
            {
                if (!_isEquity)
                {
                    // Anything from the first '-' in the suffix goes back onto the root: for "ES
                    // H5-0", _MY becomes "H5-0", then _root becomes "ES-0" and _MY becomes "H5".
                    _MY = _root.Substring(indx).Trim();
                    _root = _root.Substring(0, indx);

                    //BA.1-00, BA.1-0-0, LO9+WA..m1806-0, LO9+WA..m1806-0+0, LO9+WA..m18-0+0
                    int ihdash = _MY.IndexOf('-');
                    if (ihdash >= 0)
                    {
                        _root += _MY.Substring(ihdash);
                        _MY = _MY.Substring(0, ihdash);
                    }
                    if(_MY.Length < 2)
                    {
                        status.SetError("Invalid MonthYear parameter");
                        OnStatusChanged();
                        return;
                    }
                    var quarters = "1234";
                    var months = "FGHJKMNQUVXZC";
                    DateTime dt;                    
                    // A full MM/dd/yyyy date sets _expDate, which outranks the quarter and month
                    // forms when the chain is filtered.
                    if (DateTime.TryParseExact(_MY, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out dt))
                    {
                        _expDate = dt;
                    }
                    else
                    {
                        int iMY = 0;
                        // Quarter form is Q, a digit from 1 to 4, then a two- or four-digit year,
                        // as in "Q325" or "Q32025". _expQuarter is set before the year parses, so
                        // a bad year leaves myExpYear at 0.
                        if (_MY.StartsWith("Q", StringComparison.InvariantCultureIgnoreCase) && (_MY.Length == 4 || _MY.Length == 6))
                        {
                            iMY = quarters.IndexOf(_MY[1]) + 1;
                            if (iMY >= 1 && iMY <= 4)
                            {
                                _expQuarter = "Q" + iMY.ToString();
                                int year = 0;
                                if (int.TryParse(_MY.Substring(2, _MY.Length - 2), out year))
                                {
                                    var now = DateTime.Now;
                                    // A year below 10 lands in the current decade and moves ten
                                    // years ahead when that year is past. It also moves when the
                                    // quarter's last month (iMY * 3) is already past. For example,
                                    // "Q305" gives 5 and keeps the decade's year 5 unless that has
                                    // gone.
                                    if (year < 10)
                                    {
                                        year = now.Year - now.Year % 10 + year;
                                        if (year < now.Year || (year == now.Year && now.Month > iMY * 3))
                                        {
                                            year += 10; // don't allow 2011 to be taken as 2001
                                        }
                                    }
                                    else if (year < 100)
                                    {
                                        year = now.Year - now.Year % 100 + year;
                                    }
                                    myExpYear = year;
                                }
                            }
                        }
                        // Without a quarter, the suffix is either a forward count ending in '!' or
                        // a month letter with a year.
                        if (string.IsNullOrEmpty(_expQuarter))
                        {
                            if (_MY.IndexOf('!') == _MY.Length - 1)
                            {
                                int forward;
                                // For example, "2!" sets myForward to 2 and leaves month and year
                                // at 0, so the filter selects by forward count.
                                if (int.TryParse(_MY.Substring(0, _MY.Length - 1), out forward))
                                {
                                    myForward = forward;
                                }
                                else
                                {
                                    status.SetError("Invalid Forward parameter");
                                    OnStatusChanged();
                                    return;
                                }
                            }
                            else
                            {
                                int year = 0;
                                char ms;
                                // The first month letter found must be the suffix's first or last
                                // character: "H25" and "25H" both give H with year 25, while "2H5"
                                // is rejected.
                                int indx0 = _MY.IndexOfAny(months.ToCharArray());
                                if (indx0 < 0)
                                {
                                    status.SetError("Invalid MonthYear parameter");
                                    OnStatusChanged();
                                    return;
                                }

                                ms = _MY[indx0];
                                if (indx0 == 0)
                                {
                                    if (!int.TryParse(_MY.Substring(1), out year))
                                    {
                                        status.SetError("Invalid MonthYear parameter");
                                        OnStatusChanged();
                                        return;
                                    }
                                }
                                else if (indx0 == _MY.Length - 1)
                                {
                                    if (!int.TryParse(_MY.Substring(0, _MY.Length - 1), out year))
                                    {
                                        status.SetError("Invalid MonthYear parameter");
                                        OnStatusChanged();
                                        return;
                                    }
                                }
                                else
                                {
                                    status.SetError("Invalid MonthYear parameter");
                                    OnStatusChanged();
                                    return;
                                }
                                // The month is the letter's one-based position in the month
                                // string, so F gives 1 and Z gives 12.
                                _expMonth = months.IndexOf(ms) + 1;

                                var now = DateTime.Now;
                                // Same year expansion as the quarter form, but the current month
                                // is compared with _expMonth: a digit already past this decade
                                // moves ten years ahead, two digits land in the current century,
                                // and four digits are kept.
                                if (year < 10)
                                {
                                    year = now.Year - now.Year % 10 + year;
                                    if (year < now.Year || (year == now.Year && now.Month > _expMonth))
                                    {
                                        year += 10; // don't allow 2011 to be taken as 2001
                                    }
                                }
                                else if (year < 100)
                                {
                                    year = now.Year - now.Year % 100 + year;
                                }
                                myExpYear = year;
                            }
                        }
                    }
                }
                else
                {
                    // The equity suffix must be yyyy-MM-dd; if it fails to parse it is ignored and
                    // _expDate stays MinValue, so filtering falls back to month 0, year 0 and
                    // forward 0.
                    string dayMY = _root.Substring(indx).Trim();
                    _root = _root.Substring(0, indx);

                    DateTime dt;
                    if (DateTime.TryParseExact(dayMY, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out dt))
                    {
                        _expDate = dt;
                    }
                }
            }
            // Equity and futures roots are fetched from separate chain types, and the same type is
            // passed to the filter cache later.
            _chain = ocFacet.GetOptionChainFor(_root, _isEquity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures);
            _chain.StatusChanged += new EventHandler(OnChainStatusChanged);
            if (_chain.IsReady)
            {
                DalleZo.Utility.MessageQueuePoster.Post(new EventHandler(OnChainStatusChanged), new object[] { _chain, null });
            }
        }


        private static string adjustStrikeString(string sStrike)
        {
            // Replaces every comma, not just the first.
            return sStrike.Replace(',', '.');
        }

        private static bool tryParseStrike(string sStrike, out double dStrike)
        {
            return Double.TryParse(adjustStrikeString(sStrike), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dStrike);
        }

        /// <summary>
        /// Runs on each chain status change. It moves onto the provider thread, then stops quietly
        /// until the chain is ready, unless the chain reports an error. An empty chain becomes a
        /// "No Options Found" error.
        /// </summary>
        private void OnChainStatusChanged(object sender, EventArgs e)
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new CU.ShMem.TCallback0.DCallback(() => { OnChainStatusChanged(sender, e); }));
                return;
            }

            if (_chain == null)
            {
                return;
            }
            if (_chain.IsError)
            {
                ((BusyStatus)Status).SetError(_chain.ErrorMessage);
                OnStatusChanged();
                return;
            }
            if (!_chain.IsReady)
            {
                return;
            }
            if (_chain.Count == 0)
            {
                ((BusyStatus)Status).SetError("No Options Found");
                OnStatusChanged();
                return;
            }

            // Filter precedence is an explicit date first, then a quarter, then the month, year
            // and forward key.
            if (_expDate != DateTime.MinValue)
            {
                _allItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(_root, _isEquity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures, _expDate, _chain.Items);
            }
            else if (!string.IsNullOrEmpty(_expQuarter))
            {
                _allItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(_root, _isEquity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures, _expQuarter, myExpYear, _chain.Items);
            }
            else
            {
                _allItems = FilteredOptionChainHandler.Instance.GetFilteredChainFor(_root, _isEquity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures, _expMonth, myExpYear, myForward, _chain.Items);
            }
            // No items for the chosen expiry publishes null but leaves the status as it is.
            if (_allItems.Length == 0)
            {
                ObjValue = null;
                OnStatusChanged();
                return;
            }

            if (_linkType == EOBLinkType.EOBLTChain)
            {
                ObjValue = _isEquity ? _root : _allItems[0].Underlying;
                OnStatusChanged();
                return;
            }
            else if (_linkType == EOBLinkType.EOBLTSymbol)
            {
                // A strike outside the span from the first to the last item, widened by epsilon,
                // cannot match, so null is published without searching.
                if (_strikePrice < _allItems[0].StrikePrice - _epsilon
                     || _strikePrice > _allItems[_allItems.Length - 1].StrikePrice + _epsilon)
                {
                    ObjValue = null;
                    OnStatusChanged();
                    return;
                }
                // Binary search for an item whose strike equals the target within epsilon. With
                // items 100C, 100P, 105C, 105P and strike 105, the search lands on index 2 (105C).
                // The next item 105P then fills the put slot.
                int lowIndx = 0;
                int highIndx = _allItems.Length;

                while (lowIndx < highIndx)
                {
                    int midIndx = (lowIndx + highIndx) / 2;
                    double midStrike = _allItems[midIndx].StrikePrice;
                    if (_strikePrice < midStrike - _epsilon)
                    {
                        highIndx = midIndx;
                    }
                    else if (_strikePrice > midStrike + _epsilon)
                    {
                        lowIndx = midIndx + 1;
                    }
                    else
                    {
                        IOptionChainItem callItem = _allItems[midIndx].IsCall ? _allItems[midIndx] : null;
                        IOptionChainItem putItem = _allItems[midIndx].IsPut ? _allItems[midIndx] : null;
                        // Only one neighbour is examined, and the previous one is tried first; its
                        // call/put flag decides which slot it fills.
                        if (midIndx > 0 && _allItems[midIndx - 1].StrikePrice - _epsilon < _strikePrice && _allItems[midIndx - 1].StrikePrice + _epsilon > _strikePrice)
                        {
                            if (_allItems[midIndx - 1].IsCall)
                            {
                                callItem = _allItems[midIndx - 1];
                            }
                            else
                            {
                                putItem = _allItems[midIndx - 1];
                            }
                        }
                        else if (midIndx < _allItems.Length - 1 && _allItems[midIndx + 1].StrikePrice - _epsilon < _strikePrice && _allItems[midIndx + 1].StrikePrice + _epsilon > _strikePrice)
                        {
                            if (_allItems[midIndx + 1].IsCall)
                            {
                                callItem = _allItems[midIndx + 1];
                            }
                            else
                            {
                                putItem = _allItems[midIndx + 1];
                            }
                        }
                        var item = (_optionType == EOBOptionType.EOBOTCall) ? callItem : putItem;
                        if (item == null)
                        {
                            ObjValue = null;
                            OnStatusChanged();
                            return;
                        }
                        _symbolValue = item.Symbol;
                        // With a strike-range filter the symbol is held back until the underlier
                        // price is known; otherwise it is published at once.
                        if (_filterType == EOBFilterType.EOBFTStrikeRange)
                        {
                            // Releases any record still held before subscribing to the underlier
                            // of the first filtered item.
                            ReleaseUnderlierRecord();
                            _underlierRecord = (_kit as RecordFacet).GetRecordFor(new SymbolName(_allItems[0].Underlying));
                            _underlierRecord.ReadField(StandardRecordFields.LAST);
                            _underlierRecord.StatusChangedEvent += new StatusChanged(OnUnderlierStatusChanged);
                            _underlierRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnUnderlierFieldsChanged);
                            if (_underlierRecord.StatusCode == 0)
                            {
                                DalleZo.Utility.MessageQueuePoster.Post(new StatusChanged(OnUnderlierStatusChanged), new object[] { _underlierRecord });
                            }
                        }
                        else
                        {
                            ObjValue = _symbolValue;
                            OnStatusChanged();
                        }
                        return;
                    }
                }
                ObjValue = null;
                OnStatusChanged();
                return;
            }

            // LinkType == EOBLTStrike
            _allStrikes = _allItems.Select(item => item.StrikePrice).Distinct().ToArray();

            ReleaseUnderlierRecord();
            _underlierRecord = (_kit as RecordFacet).GetRecordFor(_isEquity ? new SymbolName(_root) : new SymbolName(_allItems[0].Underlying));
            _underlierRecord.ReadField(StandardRecordFields.LAST);
            _underlierRecord.StatusChangedEvent += new StatusChanged(OnUnderlierStatusChanged);
            _underlierRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnUnderlierFieldsChanged);
            // A status code of 0 is treated as ready, and posting the handler makes an
            // already-ready record produce an initial value.
            if (_underlierRecord.StatusCode == 0)
            {
                DalleZo.Utility.MessageQueuePoster.Post(new StatusChanged(OnUnderlierStatusChanged), new object[] { _underlierRecord });
            }
        }

        /// <summary>
        /// Handles the chain-info path. After the same readiness checks, it publishes the chain's
        /// distinct expiries as a sorted list of strings.
        /// </summary>
        private void OnInfoChainStatusChanged(object sender, EventArgs e)
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new CU.ShMem.TCallback0.DCallback(() => { OnInfoChainStatusChanged(sender, e); }));
                return;
            }
            if (_chain == null)
            {
                return;
            }
            if (_chain.IsError)
            {
                ((BusyStatus)Status).SetError(_chain.ErrorMessage);
                OnStatusChanged();
                return;
            }
            if (!_chain.IsReady)
            {
                return;
            }
            if (_chain.Count == 0)
            {
                ((BusyStatus)Status).SetError("No Options Found");
                OnStatusChanged();
                return;
            }

            var chains = new System.Collections.Generic.HashSet<string>();
            foreach (var item in _chain.Items)
            {
                // Futures entries look like "yyyy-MM-dd,,MY,Underlying" and equity entries like
                // "yyyy-MM-dd,,"; the HashSet removes duplicates.
                if (_chainType == EOptionChainType.EOCFutures)
                {
                    chains.Add(item.ExpDate.ToString("yyyy-MM-dd") + ",," + item.MY + "," + item.Underlying);
                }
                else
                {
                    chains.Add(item.ExpDate.ToString("yyyy-MM-dd") + ",,");
                }
            }
            var chainList = chains.ToList();
            // The date comes first in each entry, so sorting puts earlier expiries first.
            chainList.Sort();
            ObjValue = chainList;
            OnStatusChanged();
        }

        /// <summary>
        /// Acts only when RECENT is among the changed fields and its value is not NaN, so nothing
        /// is published until the underlier trades or quotes.
        /// </summary>
        private void OnUnderlierFieldsChanged(Record record, DalleZo.Avalanche.RecordSuite.RecordField[] changedFields)
        {
            double _recentPrice = double.NaN;
            if (Array.IndexOf(changedFields, StandardRecordFields.RECENT) < 0)
            {
                return;
            }

            if (_underlierRecord == null)
            {
                return;
            }
            _recentPrice = (double)(Price)_underlierRecord.ReadField(StandardRecordFields.RECENT);

            //// Wait for the underlier quote for the option symbol chosen by index only
            if (double.IsNaN(_recentPrice))
            {
                return;
            }
            if (_linkType == EOBLinkType.EOBLTSymbol)
            {
                if (_filterType == EOBFilterType.EOBFTStrikeRange)
                {
                    string item = null;
                    // For "In", a strike below the price counts as in range; for "Out", a strike
                    // at or above it does. Calls take the symbol when in range and puts when not
                    // in range. For example, with strike 100, price 105 and "In", a call yields
                    // the symbol and a put yields null.
                    var inRange = (_strikeRange == EOBStrikeRange.EOBSRIn && _strikePrice < _recentPrice) || (_strikeRange == EOBStrikeRange.EOBSROut && _strikePrice >= _recentPrice);
                    item = ((_optionType == EOBOptionType.EOBOTCall && inRange) || ((_optionType == EOBOptionType.EOBOTPut && !inRange))) ? _symbolValue : null;
                    // Both sides are strings, so this compares values, and a notification is
                    // raised only when the published symbol changes.
                    if (item != (ObjValue as string))
                    {
                        ObjValue = item;
                        OnStatusChanged();
                    }
                }
            }

            else if (_linkType == EOBLinkType.EOBLTStrike)
            {
                // Lower-bound search over the strikes: it finds the first strike at or above the
                // price, or an exact match within epsilon. For strikes 95, 100, 105 at price 102,
                // it ends at index 2 (105); at price 100 it stops at index 1.
                int lowIndx = 0;
                int highIndx = _allStrikes.Length;
                while (lowIndx < highIndx)
                {
                    int midIndx = (lowIndx + highIndx) / 2;
                    double midStrike = _allStrikes[midIndx];
                    if (_recentPrice < midStrike - _epsilon)
                    {
                        highIndx = midIndx;
                    }
                    else if (_recentPrice > midStrike + _epsilon)
                    {
                        lowIndx = midIndx + 1;
                    }
                    else
                    {
                        highIndx = midIndx;
                        break;
                    }
                }
                int tmp = highIndx;
                if (_filterType == EOBFilterType.EOBFTPercentRangeLast)
                {
                    double value = Double.NaN;
                    // The offset is applied to the found position: at price 102 with index -1, the
                    // position moves from 2 to 1, giving 100. A price above every strike gives
                    // position 3, so index 0 falls outside the array and yields NaN.
                    int indx = tmp + _strikeIndex;
                    // Percent filter: with _doubleParam 0.05 at price 102, a strike within 5.1 of
                    // the price is accepted.
                    if (indx >= 0 && indx < _allStrikes.Length && Math.Abs(_allStrikes[indx] - _recentPrice) <= _doubleParam * _recentPrice)
                    {
                        value = _allStrikes[indx];
                    }
                    // Publishes only on change; NaN never equals itself, so a NaN result is
                    // published again on every price update.
                    if(ObjValue == null || ((double)ObjValue) != value)
                    {
                        ObjValue = value;
                        OnStatusChanged();
                    }
                }
                else if (_filterType == EOBFilterType.EOBFTStrikeRangeLast)
                {
                    double value = Double.NaN;
                    int indx = tmp + _strikeIndex;
                    // Same as the percent filter, except that _doubleParam is an absolute distance
                    // from the price.
                    if (indx >= 0 && indx < _allStrikes.Length && Math.Abs(_allStrikes[indx] - _recentPrice) <= _doubleParam)
                    {
                        value = _allStrikes[indx];
                    }
                    if (ObjValue == null || ((double)ObjValue) != value)
                    {
                        ObjValue = value;
                        OnStatusChanged();
                    }
                }
                else if (_filterType == EOBFilterType.EOBFTStrikes || _filterType == EOBFilterType.EOBFTNone || _filterType == EOBFilterType.EOBFTStrikeRange)
                {
                    double value = Double.NaN;
                    int indx = tmp + _strikeIndex;
                    // These filters only require the offset position to fall inside the strike
                    // array.
                    if (indx >= 0 && indx < _allStrikes.Length)
                    {
                        value = _allStrikes[indx];
                    }
                    if(ObjValue == null || ((double)ObjValue) != value)
                    {
                        ObjValue = value;
                        OnStatusChanged();
                    }
                }
                
                
                
            }
        }

        /// <summary>
        /// Once the record is ready, it is treated as if RECENT had changed, so an initial value is
        /// computed without waiting for a tick.
        /// </summary>
        private void OnUnderlierStatusChanged(StatusSource source)
        {
            if (_underlierRecord == null || _underlierRecord.StatusCode != 0)
            {
                return;
            }
            OnUnderlierFieldsChanged(_underlierRecord, new DalleZo.Avalanche.RecordSuite.RecordField[] { StandardRecordFields.RECENT });
        }

        /// <summary>
        /// Detaches both handlers before dropping the reference count and clears the field, so
        /// repeated calls do nothing. Calling it before each new subscription keeps at most one
        /// record held.
        /// </summary>
        private void ReleaseUnderlierRecord()
        {
            if (_underlierRecord != null)
            {
                _underlierRecord.StatusChangedEvent -= new StatusChanged(OnUnderlierStatusChanged);
                _underlierRecord.FieldsChangedEvent -= new FieldsChangedDelegate(OnUnderlierFieldsChanged);
                ((DalleZo.Utility.RefCounted)_underlierRecord).DecrementRefCount();
                _underlierRecord = null;
            }
        }

        /// <summary>
        /// Guards against running the release steps twice.
        /// </summary>
        private volatile bool _disposedValue = false;

        /// <summary>
        /// The chain's reference count is decremented only when the chain implements RefCounted.
        /// The base Dispose runs on every call, including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_chain != null)
                    {
                        _chain.StatusChanged -= new EventHandler(OnChainStatusChanged);
                        if (_chain is DalleZo.Utility.RefCounted)
                        {
                            ((DalleZo.Utility.RefCounted)_chain).DecrementRefCount();
                        }
                        _chain = null;
                    }
                    ReleaseUnderlierRecord();
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>
    /// Cache of filtered chains for one "root:type" key, indexed both by encoded month/year/forward
    /// and by expiry date.
    /// </summary>
    internal class ChainsByRoot
    {
        public ChainsByRoot(string root)
        {
            Root = root;
        }

        public string Root { get; private set; }

        /// <summary>
        /// Key is year + 10000 * month + 1000000 * forward: month 3 of year 2025 gives 32025, and
        /// forward 2 with no month or year gives 2000000.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, FilteredOptionChain> ChainsByMY = new System.Collections.Generic.Dictionary<int, FilteredOptionChain>();

        public System.Collections.Generic.Dictionary<DateTime, FilteredOptionChain> ChainsByExpDate = new System.Collections.Generic.Dictionary<DateTime, FilteredOptionChain>();
    }

    /// <summary>
    /// Cache of filtered chain items shared by every response through Instance. In this file it is
    /// called from OnChainStatusChanged after that handler has moved onto the provider thread.
    /// </summary>
    internal class FilteredOptionChainHandler
    {
        public static FilteredOptionChainHandler Instance = new FilteredOptionChainHandler();

        public FilteredOptionChainHandler()
        {

        }

        /// <summary>
        /// Keyed by root plus ":" plus the chain type name, so equity and futures chains with the
        /// same root stay apart.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ChainsByRoot> myChains = new System.Collections.Generic.Dictionary<string, ChainsByRoot>();
        /// <summary>
        /// Returns cached items when the same month, year and forward key was seen before, so items
        /// passed on later calls with that key are not used. A new entry is also indexed by its
        /// expiry date when it has one and that date is free.
        /// </summary>
        public IOptionChainItem[] GetFilteredChainFor(string root, EOptionChainType type, int month, int year, int forward, IOptionChainItem[] items)
        {
            ChainsByRoot byRoot = null;
            string s = root + ":" + type.ToString();
            if (myChains.ContainsKey(s))
            {
                byRoot = myChains[s];
            }
            else
            {
                byRoot = new ChainsByRoot(s);
                myChains.Add(s, byRoot);
            }

            if (byRoot.ChainsByMY.ContainsKey(year + 10000 * month + 1000000 * forward))
            {
                return byRoot.ChainsByMY[year + 10000 * month + 1000000 * forward].Items;
            }

            var one = new FilteredOptionChain(root, month, year, forward, DateTime.MinValue, items);
            byRoot.ChainsByMY.Add(year + 10000 * month + 1000000 * forward, one);

            if (one.ExpDate != DateTime.MinValue && !byRoot.ChainsByExpDate.ContainsKey(one.ExpDate))
            {
                byRoot.ChainsByExpDate.Add(one.ExpDate, one);
            }

            return one.Items;
        }

        /// <summary>
        /// Date lookup: a cached date returns its stored items; otherwise a chain is built for that
        /// date and registered under it.
        /// </summary>
        public IOptionChainItem[] GetFilteredChainFor(string root, EOptionChainType type, DateTime expDate, IOptionChainItem[] items)
        {
            ChainsByRoot byRoot = null;
            string s = root + ":" + type.ToString();
            if (myChains.ContainsKey(s))
            {
                byRoot = myChains[s];
            }
            else
            {
                byRoot = new ChainsByRoot(s);
                myChains.Add(s, byRoot);
            }

            if (byRoot.ChainsByExpDate.ContainsKey(expDate))
            {
                return byRoot.ChainsByExpDate[expDate].Items;
            }

            var one = new FilteredOptionChain(root, 0, 0, 0, expDate, items);
            byRoot.ChainsByExpDate.Add(one.ExpDate, one);
            // The month of a chain looked up by date is also registered under its YearMonth, built
            // as a month/year lookup builds it, when that value is positive and not already taken.
            if(one.YearMonth>0 && !byRoot.ChainsByMY.ContainsKey(one.YearMonth))
            {
                // Splits YearMonth the same way the month/year key is built: 32025 gives month 3
                // and year 2025, with forward 0.
                byRoot.ChainsByMY.Add(one.YearMonth, new FilteredOptionChain(root, one.YearMonth / 10000, one.YearMonth % 10000, 0, DateTime.MinValue, items));
            }
            return one.Items;
        }

        /// <summary>
        /// The quarter lookup builds a new filtered chain on every call; it creates the per-root
        /// entry but stores nothing in it.
        /// </summary>
        public IOptionChainItem[] GetFilteredChainFor(string root, DalleZo.Avalanche.EOptionChainType type, string quarter, int year, IOptionChainItem[] items)
        {
            ChainsByRoot byRoot = null;
            string s = root + ":" + type.ToString();
            if (myChains.ContainsKey(s))
            {
                byRoot = myChains[s];
            }
            else
            {
                byRoot = new ChainsByRoot(s);
                myChains.Add(s, byRoot);
            }

            var one = new FilteredOptionChain(root, quarter, year, items);
            return one.Items;
        }
    }
}
