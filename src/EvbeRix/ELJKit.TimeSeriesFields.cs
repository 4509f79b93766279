/*
 * Builds the lists of time-series field descriptors that a symbol or a set of datasets can offer.
 * The Flex and CQ field tables are loaded lazily on first use. A symbol is then routed by its
 * prefix or dash suffix to the exchange-based lookup or the CQ lookup, or the shared field table
 * is filtered by target mask and exchange-suffix list. The filtered list is topped up with
 * unadjusted, bid/ask, time and recognition fields. AddTSField accumulates aggregation codes,
 * exchange entries and parent links into dictionaries that the caller owns.
 */
using System;
using dlBase = DORLABEX.Base;
using dalleZo = DalleZo.Avalanche;
using jmaf = com.dallezo.jmaf;
using System.Collections;
using System.Collections.Generic;
using commonUtility = CommonUtility;
using System.Text.RegularExpressions;
using System.Linq;
using CU.ShMem;
using com.dallezo.jmafkit.marketcenter.liberator;


namespace EvbeRix
{
    public partial class ELJKit : dalleZo.KitSupport.Kit, IDisposable,
        dalleZo.RecordSuite.RecordFacet, dalleZo.SymbolInfoFacet,
        dalleZo.TimeSeriesSuite.TimeSeriesFacet, commonUtility.IConnectionStatus,
        dalleZo.IOptionChainFacet, dalleZo.TimeSeriesSuite.TimeAndSalesFacet,
        dalleZo.IFuturesChainFacet, dalleZo.Forex.ForexAndUnitConversionFacet,
        dalleZo.MarketDepth.MarketDepthFacet, dalleZo.TimeSeriesSuite.AdditionalTimeAndSalesProvider,
        dalleZo.ISymbolsListFacet, dalleZo.InterestRatesFacet
    {
        public List<dlBase.TimeSeries.ITimeSeriesFieldInfo> GetCQTimeSeriesFieldsForDatasets(string[] datasets)
        {
            // The CQ table is loaded only while it is empty and the Liberator service is both
            // enabled and initialized; otherwise the loop below runs without it.
            if (myCQTSFieldInfos.Count == 0 && LiberatorService.Enabled && LiberatorService.Instance.Initialized)
            {
                InitializeCQ();
            }

            var result = new List<dlBase.TimeSeries.ITimeSeriesFieldInfo>();
            foreach (var ds in datasets)
            {
                var cqDS = LiberatorService.Instance.GetCQDataSetByName(ds);
                if (cqDS != null)
                {
                    // For each dataset that is found, fields named in ourCQMetaTSFields are
                    // skipped, the rest are converted, and null conversions and duplicates (by
                    // TimeSeriesField equality) are dropped.
                    foreach (var tsf in new List<dalleZo.TimeSeriesSuite.TimeSeriesField>(cqDS.GetTimeSeriesFields(false).Where(x => !ourCQMetaTSFields.Contains(x.Name)).Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x)).Where(y => y != null).Distinct()))
                    {
                        // The display name fills every name-like argument, and both boolean flags
                        // are true only for Double or Price field types.
                        result.Add(new ELJTSFieldInfo(
                            tsf.DisplayName,
                            tsf.DisplayName,
                            tsf.DisplayName,
                            tsf.FieldType,
                            null,
                            tsf.DisplayName,
                            "_CQL_",
                            null,
                            (tsf.FieldType == typeof(Double)) || (tsf.FieldType == typeof(dalleZo.Price)),
                            (tsf.FieldType == typeof(Double)) || (tsf.FieldType == typeof(dalleZo.Price)),
                            "TIDWM",
                            "",
                            false,
                            "",
                            ""));
                    }
                }
            }

            // Keeps only names that occur exactly once, ignoring case, so if two datasets both
            // expose "Close" then both entries are removed rather than merged.
            result = result.Where(fi => result.Select(x => x.Name).Count(n => n.Equals(fi.Name, StringComparison.OrdinalIgnoreCase)) == 1).ToList();

            return result;
        }

        public List<dlBase.TimeSeries.ITimeSeriesFieldInfo> GetTimeSeriesFieldsForSymbol(string symbol, string exchange, bool isStock, bool isStkFutOrOpt, dalleZo.TimeSeriesSuite.AggregationType aType, bool addBidAskFields, bool isTranslatedCEPSymbol, out bool hasFactSetFields)
        {
            // Stays false unless one of the exchange-based routes below sets it.
            hasFactSetFields = false;
            // If the Flex table is still empty after initialization, no field list is built at
            // all, whatever the symbol.
            if (myFlexTSFieldInfos.Count == 0)
            {
                InitializeFlex();
                if (myFlexTSFieldInfos.Count == 0)
                {
                    return new List<dlBase.TimeSeries.ITimeSeriesFieldInfo>();
                }
            }

            if (myCQTSFieldInfos.Count == 0 && LiberatorService.Enabled && LiberatorService.Instance.Initialized)
            {
                InitializeCQ();
            }

            // The sentinel symbol goes to the exchange lookup with suffix "ALL" and the stock,
            // bid/ask and CEP flags forced off.
            if (symbol == "$FACTSET_FIELDS$")
            {
                return GetTimeSeriesFieldsForSymbolThroughExchange(symbol, exchange, false, false, aType, "ALL", false, false, out hasFactSetFields);
            }
            else if (symbol.StartsWith("agg@", StringComparison.InvariantCultureIgnoreCase))
            {
                // "agg@" symbols take the same route but keep the caller's stock and
                // stock/future/option flags.
                return GetTimeSeriesFieldsForSymbolThroughExchange(symbol, exchange, isStock, isStkFutOrOpt, aType, "ALL", false, false, out hasFactSetFields);
            }
            else if (LiberatorService.Enabled && LiberatorService.Instance.Initialized && (symbol.StartsWith("cq^", StringComparison.InvariantCultureIgnoreCase) || symbol.StartsWith("cq@", StringComparison.InvariantCultureIgnoreCase)))
            {
                // "cq^" and "cq@" symbols take this route only while Liberator is ready; otherwise
                // they fall through to the general path.
                return GetTimeSeriesFieldsForCQSymbol(symbol, false);
            }

            // Only the item part is used from here on; any unit-of-measure part is discarded.
            dalleZo.ItemWithUnitOfMeasure symbolParts = new dalleZo.ItemWithUnitOfMeasure(symbol);
            symbol = symbolParts.item;

            var lastEqualsIndex = symbol.LastIndexOf('=');
            // Drops a trailing "=N" when the character right after the last '=' is 1 to 4, e.g.
            // "ABC=2" becomes "ABC"; an '=' at index 0 or at the end is left alone.
            if (lastEqualsIndex > 0 && lastEqualsIndex < (symbol.Length - 1) && "1234".IndexOf(symbol[lastEqualsIndex + 1]) >= 0)
            {
                symbol = symbol.Substring(0, lastEqualsIndex);
            }

            int lastDashIdx = symbol.LastIndexOf("-");
            // The suffix is the trimmed text after the last dash, e.g. "IBM-NY" gives "NY"; no
            // dash, or a dash at the end, gives "ALL".
            string suffix = lastDashIdx > -1 && lastDashIdx < symbol.Length - 1 ? symbol.Substring(1 + lastDashIdx).Trim() : "ALL";
            // The suffix is upper-cased before the membership test, and any non-empty exchange
            // forces the exchange route.
            if (myCheckExchangeSuffixes.Contains(suffix.ToUpperInvariant()) || !string.IsNullOrEmpty(exchange))
            {
                return GetTimeSeriesFieldsForSymbolThroughExchange(symbol, exchange, isStock, isStkFutOrOpt, aType, suffix, addBidAskFields, isTranslatedCEPSymbol, out hasFactSetFields);
            }

            // Keeps only fields that target intraday, daily or WMQA data.
            IEnumerable<ELJTSFieldInfo> retVal = myAllTSFieldInfos.Where(val => (val.TargetsMask & (ELJTSFieldInfo.ETargetType.ETIntraday | ELJTSFieldInfo.ETargetType.ETDaily | ELJTSFieldInfo.ETargetType.ETWMQA)) != 0);
            // A field matches when its suffix list holds the suffix exactly, or holds an entry
            // starting with "(" that is used as a regex against the symbol, which still includes
            // its suffix.
            IEnumerable<ELJTSFieldInfo> suffixSpecificRetVal = retVal.Where(x => x.ExcSuffixesList.Contains(suffix) ||
                                                                                 x.ExcSuffixesList.Any(s => s.StartsWith("(")
                                                                                                       && Regex.IsMatch(symbol, s)));


            IEnumerable<ELJTSFieldInfo> result;
            // With suffix-specific matches, wildcard "*" fields are added through Union, which
            // removes duplicates; otherwise only fields listed under "ALL" are used.
            if (suffixSpecificRetVal.Any())
            {
                result = suffixSpecificRetVal.Union(retVal.Where(x => x.ExcSuffixesList.Contains("*")));
            }
            else
            {
                result = retVal.Where(x => x.ExcSuffixesList.Contains("ALL"));
            }

            // With no suffix, tick-targeted fields are dropped, and Flex fields found for the
            // symbol are added only when myAllTSFieldsByName knows their name.
            if (suffix == "ALL")
            {
                var flexResult = result.Where(x => ((x.TargetsMask & ELJTSFieldInfo.ETargetType.ETTick) == 0)).ToList();
                foreach (dalleZo.TimeSeriesSuite.TimeSeriesField flexField in FindFlexFieldsForSymbol(symbol, exchange))
                {
                    if (myAllTSFieldsByName.ContainsKey(flexField.Name))
                    {
                        flexResult.Add(myAllTSFieldsByName[flexField.Name]);
                    }
                }

                if (isStock)
                {
                    flexResult.AddRange(myUnadjustedTSFieldInfos);
                }

                // Stocks, futures and options get the full bid/ask set; other symbols get the
                // intraday-only variant.
                if (isStkFutOrOpt)
                {
                    flexResult.AddRange(myBidAskFieldInfos);
                }
                else
                {
                    flexResult.AddRange(myBidAskFieldInfosIntradayOnly);
                }

                flexResult.AddRange(myBidAskTimeFieldInfos);

                // Last-time fields are withheld from translated CEP symbols.
                if (!isTranslatedCEPSymbol)
                {
                    flexResult.AddRange(myLastTimeFieldInfos);
                }

                // Always need to include the recognition fields
                var resList = flexResult.Cast<dlBase.TimeSeries.ITimeSeriesFieldInfo>().ToList();
                resList.AddRange(ourRecognitionFieldInfos);

                return resList;
            }
            else
            {
                var resList = result.Cast<dlBase.TimeSeries.ITimeSeriesFieldInfo>().ToList();
                // The "$IDXDP$" suffix returns just the matched fields, without the extra or
                // recognition fields.
                if (suffix == "$IDXDP$")
                {
                    return resList;
                }

                // "Continuation Roll" is kept only for symbols starting with "%".
                if (!symbol.StartsWith("%"))
                {
                    resList = resList.Where(x => x.Name != "Continuation Roll").ToList();
                }

                if (isStock)
                {
                    resList.AddRange(myUnadjustedTSFieldInfos);
                }

                if (isStkFutOrOpt)
                {
                    resList.AddRange(myBidAskFieldInfos);
                }
                else
                {
                    resList.AddRange(myBidAskFieldInfosIntradayOnly);
                }

                resList.AddRange(myBidAskTimeFieldInfos);

                if (!isTranslatedCEPSymbol)
                {
                    resList.AddRange(myLastTimeFieldInfos);
                }

                // Always need to include the recognition fields
                resList.AddRange(ourRecognitionFieldInfos);

                return resList;
            }
        }

        /// <summary>
        /// A blank or whitespace suffix always needs an exchange. Other suffixes are tested as
        /// given, without the upper-casing that GetTimeSeriesFieldsForSymbol applies.
        /// </summary>
        public bool NeedToGetExchangeForSuffix(string suffix)
        {
            if (string.IsNullOrWhiteSpace(suffix))
            {
                return true;
            }

            return myCheckExchangeSuffixes.Contains(suffix);
        }

        private void AddTSField(Dictionary<jmaf.charts.TimeSeriesField, jmaf.charts.TimeSeriesField> fieldtoparent, Dictionary<jmaf.charts.TimeSeriesField, HashSet<char>> fieldtoaggs, Dictionary<jmaf.charts.TimeSeriesField, List<string>> fieldtoexchangeaggs, jmaf.charts.TimeSeriesField field, jmaf.charts.TimeSeriesField parent, string aggcodes, string exchangeName)
        {
            // Gets or creates the field's code set, registering a new set before it is filled so
            // that later calls extend the same instance.
            HashSet<char> fieldAggs = new HashSet<char>();
            if (fieldtoaggs.ContainsKey(field))
            {
                fieldAggs = fieldtoaggs[field];
            }
            else
            {
                fieldtoaggs[field] = fieldAggs;
            }
            // UnionWith on a string adds each character as a separate code, e.g. "TD" adds 'T' and
            // 'D', and repeated codes collapse.
            fieldAggs.UnionWith(aggcodes);

            // The list entry is created even when no exchange name is given, so every added field
            // has a possibly empty list.
            List<string> fieldExAggs = new List<string>();
            if (fieldtoexchangeaggs.ContainsKey(field))
            {
                fieldExAggs = fieldtoexchangeaggs[field];
            }
            else
            {
                fieldtoexchangeaggs[field] = fieldExAggs;
            }

            if (!string.IsNullOrEmpty(exchangeName))
            {
                // Entries take the form "exchange:codes", e.g. "X:TD", and are appended without a
                // duplicate check.
                fieldExAggs.Add(exchangeName + ":" + aggcodes);
            }

            // The parent is overwritten, so the last call for a field decides it.
            fieldtoparent[field] = parent;
        }
    }
}
