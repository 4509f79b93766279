/*
 * Decides whether market symbols match a user filter. Both Match overloads test the filter in the
 * same order. A filter with '!' after its first character is resolved through a futures chain, and
 * ALL or * matches everything. A filter with a hyphen is split into a prefix and a suffix, and
 * anything else is a case-insensitive prefix test. A null or empty filter matches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DORLABEX.Base;
using DORLABEX.Common.Helpers;
using DORLABEX.Common.Services;
using CU.ShMem;

namespace DORLABEX.Recognition.Context {
    public static class SymbolExpression {

        /// <summary>
        /// Splits at the last hyphen and keeps the hyphen in the suffix: "*-USD" gives prefix "*"
        /// and suffix "-USD", and "A-B-C" gives "A-B" and "-C".
        /// </summary>
        private static bool TryParse(string filter, out string prefix, out string suffix) {
            int i = filter.LastIndexOf('-');
            if (i > -1) {
                prefix = filter.Substring(0, i).Trim();
                suffix = filter.Substring(i).Trim();
                return true;
            }
            prefix = null;
            suffix = null;
            return false;
        }

        private static bool IsFuture(string filter) {
            // A '!' as the first character does not make the filter a future.
            return filter.LastIndexOf('!') > 0;
        }
        /// <summary>
        /// Asks the futures chain service for the first live contract of the filter. It then
        /// compares that contract symbol, with the filter's part after ';' added back, to the given
        /// symbol, ignoring case. Every call starts its own service request.
        /// </summary>
        private static bool MatchFuture(string symbol, string filter) {
            using (var chnParams = new XLFuturesChainParams()) {
                chnParams.Symbol.Set(filter);
                chnParams.OnlyLiveContracts.Set(true);
                chnParams.ChnCount.Set(1);
                using (var service = new FuturesChainService()) {
                    service.Init(chnParams);

                    // The wait is bounded by 2000 passed to WaitForReply; a late reply, an error
                    // or an empty chain all give false.
                    if (NodeSvcUtil.WaitForReply(service.InnerNodeSvc, 2000) && service.IsReady && !service.IsError) {
                        if (service.RpView.Count > 0) {
                            var chn = service.RpView.GetViewAt(0);
                            string contractSymbol = chn.Symbol.Value;
                            SymbolParser.Parse(filter, out _, out _, out string semicolonSuffix);
                            string filterByParts = string.IsNullOrEmpty(semicolonSuffix) ? contractSymbol : $"{contractSymbol};{semicolonSuffix}";
                            if (!string.IsNullOrWhiteSpace(filterByParts)) {
                                return filterByParts.Equals(symbol, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With a '*' anywhere, prefix and suffix become one anchored, case-insensitive regex with
        /// the other characters escaped, so "*-*BTC" matches "ETH-WBTC". Without one, the symbol
        /// must start with the prefix and end with the suffix, so "BTC-USD" also matches
        /// "BTC-X-USD".
        /// </summary>
        private static bool MatchSymbol(string symbol, string prefix, string suffix) {
            // A '*' in the prefix or suffix stands for any run of characters, e.g. "BTC-*" or "*-*BTC".
            if ((prefix + suffix).IndexOf('*') >= 0)
                return Regex.IsMatch(symbol, "^" + Regex.Escape(prefix).Replace(@"\*", ".*") + ".*" + Regex.Escape(suffix).Replace(@"\*", ".*") + "$",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return symbol.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && symbol.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
        }
        private static bool MatchSymbol(string symbol, string filter) {
            // Used for filters without a hyphen: "BTC" matches both "BTC" and "BTCUSD".
            return symbol.StartsWith(filter, StringComparison.OrdinalIgnoreCase);
        }
        private static bool MatchAll(string filter) {
            // ALL ignores case, while "*" must be exact.
            return filter.Equals("ALL", StringComparison.OrdinalIgnoreCase) || filter.Equals("*", StringComparison.InvariantCulture);
        }

        public static bool Match(string symbol, string filter) {
            // Check symbols
            if (!string.IsNullOrEmpty(filter)) {

                // The future test comes first, so a filter with both '!' and a hyphen is still
                // resolved as a future.
                if (IsFuture(filter)) {
                    return MatchFuture(symbol, filter);
                }

                // Match pattern '*'
                if (MatchAll(filter))
                    return true;

                // Match format *-USD | *-*BTC
                if (TryParse(filter, out var prefix, out var suffix))
                {
                    // ALL was already caught above, so it never falls through to the plain prefix
                    // test.
                    return MatchSymbol(symbol, prefix, suffix);
                }

                // Check ordinal.
                return MatchSymbol(symbol, filter);
            }
            return false;
        }
        /// <summary>
        /// The result is deferred: the kind of filter is chosen now, but matching runs when the
        /// sequence is enumerated, and for futures each symbol makes its own chain request at that
        /// point.
        /// </summary>
        public static IEnumerable<string> Match(IEnumerable<string> symbols, string symbolFilter) {
            // Check symbols
            if (!string.IsNullOrEmpty(symbolFilter)) {

                // Future
                if (IsFuture(symbolFilter)) {
                    return symbols.Where(it => MatchFuture(it, symbolFilter));
                }

                // Match pattern '*'
                if (MatchAll(symbolFilter))
                    return symbols;

                // Match format *-USD | *-*BTC
                if (TryParse(symbolFilter, out var prefix, out var suffix))
                {
                    return symbols.Where(it => MatchSymbol(it, prefix, suffix));
                }

                // Check ordinal.
                return symbols.Where(it => MatchSymbol(it, symbolFilter));
            }
            // An empty filter gives an empty sequence, not all symbols.
            return Enumerable.Empty<string>();
        }
    }
}
