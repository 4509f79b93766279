/*
 * Builds the list of time series field descriptors offered for one symbol. Flex exchanges are
 * found for the symbol across four aggregations, either by category for the special FactSet
 * symbol, by bare symbol, or by symbol plus listing exchange. Fields from every exchange are
 * pooled and deduplicated, then turned into ELJTSFieldInfo entries, and the shared bid/ask,
 * last-time and recognition infos are appended. When no exchange resolves, the result instead
 * comes from the preloaded infos, filtered by suffix. FactSet tree paths are built lazily from
 * init properties into ourFactSetPaths, and each assignFactSetPaths call rebuilds
 * ourFactSetTSFieldNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using CommonUtility;
using DORLABEX.Base.TimeSeries;
using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
using StandardFields = com.dallezo.jmaf.charts.StandardFields;
using Aggregation = com.dallezo.jmaf.charts.Aggregation;

namespace EvbeRix
{
    public partial class ELJKit
    {
        /// <summary>
        /// hasFactSetFields is true only when a FactSet exchange resolved for an ordinary symbol.
        /// Such exchanges are then dropped from the field scan, so their fields are not pooled
        /// here.
        /// </summary>
        private List<ITimeSeriesFieldInfo> GetTimeSeriesFieldsForSymbolThroughExchange(String symbol, String exchange, bool isStock, bool isStkFutOrOpt,
                                                   AggregationType aType, String suffix, bool addBidAskFields, bool isTranslatedCEPSymbol, out bool hasFactSetFields)
        {
            List<ELJTSFieldInfo> userInfo = new List<ELJTSFieldInfo>();
            FlexDictionaryManager manager = FlexDictionaryManager.Instance;

            // A set is used so that an exchange object returned for several aggregations is
            // scanned only once.
            HashSet<FlexExchange> exchanges = new HashSet<FlexExchange>();
            if (symbol == "$FACTSET_FIELDS$")
            {
                foreach (Aggregation agg in new [] { Aggregation.INTRADAY, Aggregation.DAILY, Aggregation.WEEKLY, Aggregation.MONTHLY })
                {
                    // For the category symbol the lookup goes by category rather than by symbol
                    // name, and the symbol string itself is the category.
                    FlexExchange fx = manager.GetExchangeForCategory(symbol, agg, 1);
                    if (fx != null)
                    {
                        logger.debug("Adding exchange " + fx.Name + " through symbol category (factset)");
                        exchanges.Add(fx);
                    }
                }
            }
           
            else if (String.IsNullOrWhiteSpace(exchange))
            {
                foreach (Aggregation agg in new [] { Aggregation.INTRADAY, Aggregation.DAILY, Aggregation.WEEKLY, Aggregation.MONTHLY })
                {
                    // The symbol is trimmed and upper-cased so lookups ignore stray whitespace and
                    // case, and an empty exchange string asks for any listing.
                    FlexExchange fx = manager.GetExchangeFor(symbol.Trim().ToUpperInvariant(), agg, "");
                    if (fx != null)
                    {
                        logger.debug("Adding exchange " + fx.Name + " through symbol name");
                        exchanges.Add(fx);
                    }
                }
            }
            else
            {
                foreach (Aggregation agg in new [] { Aggregation.INTRADAY, Aggregation.DAILY, Aggregation.WEEKLY, Aggregation.MONTHLY })
                {
                    FlexExchange fx = manager.GetExchangeFor(symbol.Trim().ToUpperInvariant(), agg, exchange);
                    if (fx != null)
                    {
                        logger.debug("Adding exchange " + fx.Name + " through list exchange " + exchange);
                        exchanges.Add(fx);
                    }
                }
            }
            // These are aggregation letters attached to each field. The default is replaced by
            // each exchange's own string, and for a translated CEP symbol D, W and M are stripped,
            // so "IDWM" becomes "I".
            String avails = "IDWM";
            // tsfields maps each pooled field to the field it was taken from, or to null. When
            // that source is present, its name becomes the caption further down.
            Dictionary<com.dallezo.jmaf.charts.TimeSeriesField, com.dallezo.jmaf.charts.TimeSeriesField> tsfields = new Dictionary<TimeSeriesField, TimeSeriesField>();
            // tsfieldAggs and tsfieldExchanges are keyed like tsfields. Each exchange entry must
            // contain a ':' because its prefix is cut at that character when the info is built,
            // and an entry without one makes Substring throw.
            Dictionary<com.dallezo.jmaf.charts.TimeSeriesField, HashSet<char>> tsfieldAggs = new Dictionary<TimeSeriesField, HashSet<char>>();
            Dictionary<com.dallezo.jmaf.charts.TimeSeriesField, List<String>> tsfieldExchanges = new Dictionary<TimeSeriesField, List<String>>();
            HashSet<TimeSeriesField> defaultFields = new HashSet<TimeSeriesField>();


            bool addFactSet = exchanges.Any(ex => ex.Name.StartsWith("FactSet", StringComparison.OrdinalIgnoreCase));
            bool isFactSetSymbol = (symbol == "$FACTSET_FIELDS$");
            // For example, an ordinary symbol that resolves only to a FactSet exchange leaves an
            // empty set here, so it takes the fallback path below.
            if (!isFactSetSymbol && addFactSet)
                exchanges = exchanges.Where(ex => !ex.Name.StartsWith("FactSet", StringComparison.OrdinalIgnoreCase)).ToHashSet();
            hasFactSetFields = addFactSet && !isFactSetSymbol;
            if (exchanges.Count > 0) {
                logger.debug("Using exchanges " + String.Join(", ", exchanges.Select(x => x.Name)));
                foreach (FlexExchange exchange2 in exchanges) {
                    // avails is overwritten for each exchange, so every field is tagged with the
                    // aggregations of the exchange it came from.
                    avails = exchange2.AvailableAggregationsString;
                    TimeSeriesField[] fts = exchange2.GetTimeSeriesFields(true);
                    TimeSeriesField defField = exchange2.GetDefaultField(symbol);
                    if (defField == null)
                        defField = exchange2.GetSpecialDefaultField(symbol);
                    if (defField != null)
                    {
                        // The default field is resolved to its mapped target, or for a special
                        // field to its default child. It is then mapped once more, so a child that
                        // maps onward also ends at its target.
                        defField = defField.MappedToField != null ? defField.MappedToField : defField.IsSpecialField ?
                            (defField as SpecialTimeSeriesField).DefaultChildField : defField;
                        defField = defField.MappedToField != null ? defField.MappedToField : defField ;
                        defaultFields.Add(defField);
                    }
                    if (isTranslatedCEPSymbol)
                    {
                        // Translated CEP symbols keep only intraday data, so daily, weekly and
                        // monthly letters and all EOD-named fields are dropped together.
                        avails = avails.Replace("D", "").Replace("W", "").Replace("M", "");
                        fts = fts.Where(fld => !fld.Name.Contains("EOD")).ToArray();
                    }
                    foreach (TimeSeriesField tF in fts)
                    {

                        // A field mapped to close contributes close, or each child of a special
                        // field, and it always contributes last as well.
                        if (tF.MappedToField == StandardFields.close)
                        {
                            if (tF.IsSpecialField)
                            {
                                foreach (TimeSeriesField field in (tF as SpecialTimeSeriesField).Children)
                                {
                                    // An unmapped child passes its special parent as the source,
                                    // so the parent's name becomes the caption.
                                    this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, field.MappedToField != null? field.MappedToField : field, field.MappedToField != null ? null : tF, avails, exchange2.Name);
                                }
                            }
                            else
                                this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, StandardFields.close, null, avails, exchange2.Name);
                            this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, StandardFields.last, null, avails, exchange2.Name);
                        }
                        else if (tF is FlexibleTimeSeriesField && !exchange2.Name.EndsWith("AggKPLR"))
                        {
                            foreach (TimeSeriesField field in (tF as FlexibleTimeSeriesField).Children)
                            {
                                this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, field.MappedToField != null ? field.MappedToField : field, null, avails, exchange2.Name);
                            }
                        }
                        else if (tF.IsSpecialField)
                        {
                            // A special field is added whole if it maps somewhere. Otherwise its
                            // default child's target is added, and only when neither maps are the
                            // children expanded.
                            if (tF.MappedToField != null)
                                this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, tF, null, avails, exchange2.Name);
                            else if ((tF as SpecialTimeSeriesField).DefaultChildField.MappedToField != null)
                                this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, (tF as SpecialTimeSeriesField).DefaultChildField.MappedToField, null, avails, exchange2.Name);
                            else
                                foreach (TimeSeriesField field in (tF as SpecialTimeSeriesField).Children)
                                {
                                    this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, field.MappedToField != null ? field.MappedToField : field, field.MappedToField != null ? null : tF, avails, exchange2.Name);
                                }
                        }
                        else
                            this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges,  tF.MappedToField != null? tF.MappedToField : tF, null, avails, exchange2.Name);


                    }
                    {
                        TimeSeriesField symF = FlexDictionaryManager.Instance.GetTimeSeriesFieldFor("symbol");
                        // The symbol field is kept only for CME symbols starting with "%". For any
                        // other symbol not starting with "%" it is removed again, even if an
                        // earlier exchange added it.
                        if (exchange2.Name.ToUpperInvariant() == "CME" && !String.IsNullOrWhiteSpace(symbol) && symbol.StartsWith("%"))
                        {
                            if (symF != null && !tsfields.ContainsKey(symF))
                                this.AddTSField(tsfields, tsfieldAggs, tsfieldExchanges, symF, null, avails, exchange2.Name);
                        }
                        else
                        {
                            if (!symbol.StartsWith("%") && symF != null && tsfields.ContainsKey(symF))
                                tsfields.Remove(symF);
                        }
                    }
                    {
                        // interval_type is removed after each exchange, because a later exchange
                        // could add it back.
                        TimeSeriesField intervalType = FlexDictionaryManager.Instance.GetTimeSeriesFieldFor("interval_type");
                        if (intervalType != null && tsfields.ContainsKey(intervalType))
                            tsfields.Remove(intervalType);
                    }
                    // The log lists all fields pooled so far, not only those of this exchange.
                    logger.debug("Found fields for " + symbol + " on " + exchange2.Name + ": " + String.Join(", ", tsfields.Keys.Select(x => x.Name)));
                    {
                        // Remove all the fields that are not mapped to an ELJ time series field
                        var notMappedFields = tsfields.Keys.Where(x => ELJTimeSeriesIterator.TSFieldFromELJField(x) == null).ToList();
                        if (notMappedFields.Count > 0) {
                            logger.debug("Removing non-mapped fields for " + symbol + ": " + String.Join(", ", notMappedFields.Select(x => x.Name)));
                            foreach (var notMappedField in notMappedFields) {
                                tsfields.Remove(notMappedField);
                            }
                        }
                    }
                }

                //Form the list of unique fields
                {
                    // Names are compared lower-cased, so two distinct field objects named "Close"
                    // and "close" yield a single entry, whichever is enumerated first.
                    HashSet<String> uniqueFldNames = new HashSet<string>();
                    foreach (TimeSeriesField tsF in tsfields.Keys)
                    {
                        if (uniqueFldNames.Contains(tsF.Name.ToLowerInvariant()))
                        {
                            logger.debug("Already added field " + tsF.Name);
                            continue;
                        }

                        uniqueFldNames.Add(tsF.Name.ToLowerInvariant());

                        // A field with a record mapping is described through its record field. Any
                        // other field is described through the time series field itself and
                        // carries its internal name for the FactSet path lookup.
                        RecordField rF = HistoricRTDRecord.GetMappedRecordField(ELJTimeSeriesIterator.TSFieldFromELJField(tsF));
                        if (rF == null)
                        {
                            if (defaultFields.Contains(tsF))
                                logger.debug(tsF.Name + " is a default field");
                            logger.debug(symbol + ": Adding fld " + tsF.Name);
                            // The caption is the source field's name when one was recorded,
                            // otherwise the field's own name. The aggregation set becomes a
                            // string, for example {'I','D'} gives "ID", though the letter order
                            // follows set enumeration.
                            ELJTSFieldInfo fInfo = new ELJTSFieldInfo(tsF,
                                tsfields[tsF] == null ? tsF.Name : tsfields[tsF].Name, "", new string(tsfieldAggs[tsF].ToArray()), String.Join(",", tsfieldExchanges[tsF].Select(x => x.Substring(0, x.IndexOf(':')))),
                                String.Join(",", tsfieldExchanges[tsF]),
                                defaultFields.Contains(tsF),
                                tsF.InternalName);
                            userInfo.Add(fInfo);
                        }
                        else
                        {
                            logger.debug(symbol + ": Adding recFld " + rF.Description);
                            // For record fields the caption falls back from the source name to
                            // Caption and then to Name. Only the record field named "Last" is
                            // flagged as the default.
                            ELJTSFieldInfo fInfo = new ELJTSFieldInfo(rF,
                                tsfields[tsF] != null ? tsfields[tsF].Name : rF.Caption ?? rF.Name, "", new string(tsfieldAggs[tsF].ToArray()),
                                String.Join(",", tsfieldExchanges[tsF].Select(x => x.Substring(0, x.IndexOf(':')))),
                                String.Join(",", tsfieldExchanges[tsF]),
                                rF.Name == "Last");
                            userInfo.Add(fInfo);
                        }
                    }
                    // Bid/ask and last-time infos are added only for ordinary symbols. Stocks,
                    // futures and options get the full bid/ask set, and all others get the
                    // intraday-only set.
                    if (!isTranslatedCEPSymbol && !isFactSetSymbol)
                    {
                        if (isStkFutOrOpt)
                            userInfo.AddRange(myBidAskFieldInfos);
                        else
                            userInfo.AddRange(myBidAskFieldInfosIntradayOnly);
                        userInfo.AddRange(myBidAskTimeFieldInfos);
                        if (!isTranslatedCEPSymbol) {
                            userInfo.AddRange(myLastTimeFieldInfos);
                        }
                    }
                }
            }



            // For the FactSet category symbol, every built info receives its tree path, and the
            // set of FactSet field names is rebuilt from these infos.
            if (isFactSetSymbol)
                assignFactSetPaths(userInfo);

            // With no usable exchange, the result comes from the preloaded infos instead of the
            // pooled fields.
            if (exchanges.Count == 0) {
                // Only infos targeting intraday, daily or WMQA data are considered.
                IEnumerable<ELJTSFieldInfo> intradayAdhocInfos = myAllTSFieldInfos
                    .Where(val => (val.TargetsMask & (ELJTSFieldInfo.ETargetType.ETIntraday | ELJTSFieldInfo.ETargetType.ETDaily | ELJTSFieldInfo.ETargetType.ETWMQA)) != 0);
                // An info matches when its suffix list holds the suffix exactly, or holds an entry
                // starting with "(" that is used as a regular expression matched against the
                // symbol.
                IEnumerable<ELJTSFieldInfo> suffixExcInfos = intradayAdhocInfos
                    .Where(x => x.ExcSuffixesList.Contains(suffix) ||
                          x.ExcSuffixesList.Any(s => s.StartsWith("(") && System.Text.RegularExpressions.Regex.IsMatch(symbol, s)));
                // When some info matches the suffix, the "*" entries are added to the matches.
                // When none matches, only infos listing "ALL" are used.
                IEnumerable<ELJTSFieldInfo> returnVal =
                    (suffixExcInfos.Any() ? suffixExcInfos
                                        .Union(intradayAdhocInfos.Where(x => x.ExcSuffixesList.Contains("*"))) // * is for CME EOD field...
                            : intradayAdhocInfos.Where(x => x.ExcSuffixesList.Contains("ALL"))
                    );
                // For the "ALL" suffix, tick-targeted infos are dropped, and infos for the
                // symbol's flex fields are added by name when a preloaded info of that name
                // exists.
                if (suffix == "ALL")
                {
                    List<ELJTSFieldInfo> notForTick = returnVal.Where(x => (x.TargetsMask & ELJTSFieldInfo.ETargetType.ETTick) == 0).ToList();
                    foreach (DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField field in this.FindFlexFieldsForSymbol(symbol, exchange))
                        if (this.myAllTSFieldsByName.ContainsKey(field.Name))
                        {
                            notForTick.Add(this.myAllTSFieldsByName[field.Name]);
                        }
                    if (isStock)
                        notForTick.AddRange(myUnadjustedTSFieldInfos);
                    if (isStkFutOrOpt)
                        notForTick.AddRange(myBidAskFieldInfos);
                    else
                        notForTick.AddRange(myBidAskFieldInfosIntradayOnly);
                    notForTick.AddRange(myBidAskTimeFieldInfos);
                    if (!isTranslatedCEPSymbol) {
                        notForTick.AddRange(myLastTimeFieldInfos);
                    }
                    var returnVal2 = notForTick.Cast<ITimeSeriesFieldInfo>().ToList();
                    returnVal2.AddRange(ourRecognitionFieldInfos);
                    // userInfo is only filled when an exchange was scanned. On this path it is
                    // normally empty, so this adds nothing in practice.
                    if (addFactSet)
                        returnVal2.AddRange(userInfo);
                    return returnVal2;
                }
                else
                {
                    List<ITimeSeriesFieldInfo> returnVal2 = returnVal.Cast<ITimeSeriesFieldInfo>().ToList();
                    // The "$IDXDP$" suffix returns only the suffix-matched infos, without
                    // unadjusted, bid/ask, last-time or recognition extras.
                    if (suffix == "$IDXDP$")
                        return returnVal2;
                    if (isStock)
                        returnVal2.AddRange(myUnadjustedTSFieldInfos);
                    if (isStkFutOrOpt)
                        returnVal2.AddRange(myBidAskFieldInfos);
                    else
                        returnVal2.AddRange(myBidAskFieldInfosIntradayOnly);
                    returnVal2.AddRange(myBidAskTimeFieldInfos);
                    if (!isTranslatedCEPSymbol) {
                        returnVal2.AddRange(myLastTimeFieldInfos);
                    }
                    returnVal2.AddRange(ourRecognitionFieldInfos);
                    if (addFactSet)
                        returnVal2.AddRange(userInfo);
                    return returnVal2;
                }
            }
            {
                // This is the normal path. Recognition infos are appended only for ordinary
                // symbols, so FactSet and translated CEP lists stay limited to their own fields.
                var resVal = userInfo.Select(x => x as ITimeSeriesFieldInfo).ToList();
                if (!isTranslatedCEPSymbol && !isFactSetSymbol)
                    resVal.AddRange(ourRecognitionFieldInfos);
                return resVal;
            }
        }

        /// <summary>
        /// The set is replaced on each call of assignFactSetPaths with infos, and it compares names
        /// case-insensitively.
        /// </summary>
        public HashSet<String> FactSetTSFieldNames { get { return ourFactSetTSFieldNames; } }
        private void initializeFactSetPaths()
        {
            // The path table is built once. A later change to the init properties is not picked up
            // while ourFactSetPaths is non-null.
            if (ourFactSetPaths == null) {
                // The whole "timeseriesfields" subtree is read as nested dictionaries, and the
                // English "activefields" properties supply display names for the group keys.
                Dictionary<String, Object> factSetPropsTree = EnablementsHandler.Instance.InitProps.GetSubProperties("timeseriesfields", false).GetPropertyAsTree("");
                Dictionary<string, string> groupNames = EnablementsHandler.Instance.InitProps.GetSubProperties("lang.en.activefields", true);
                // Lookups ignore case, so internal names differing only in case share one path.
                ourFactSetPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Only the equity fundamental group is walked. Without it the table stays empty,
                // and the fallback path is used for every field.
                if (factSetPropsTree.ContainsKey("activefields.groups.equityfundamental")) {
                    var fundamentalTree = factSetPropsTree["activefields.groups.equityfundamental"] as Dictionary<string, object>;
                    buildFactSetInfo(fundamentalTree, "Equity Fundamental", groupNames, ourFactSetPaths);
                }
            }
        }

        /// <summary>
        /// Each info's TreePath is overwritten from the table. An info missing from the table gets
        /// "Equity Fundamental|Others" only if its exchange string starts with "FactSet", and keeps
        /// its path otherwise. Every caption is recorded, whether or not a path was found.
        /// </summary>
        private void assignFactSetPaths(IEnumerable<ELJTSFieldInfo> infos) {
            initializeFactSetPaths();
            ourFactSetTSFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ELJTSFieldInfo fInfo in infos) {
                if (ourFactSetPaths.ContainsKey(fInfo.InternalName))
                    fInfo.TreePath = ourFactSetPaths[fInfo.InternalName];
                else if (fInfo.TargetsAndExchanges.StartsWith("FactSet")) {
                    fInfo.TreePath = "Equity Fundamental|Others";
                }
                ourFactSetTSFieldNames.Add(fInfo.Caption);
            }
        }
        /// <summary>
        /// This overload writes into the caller's dictionary, keyed by display name rather than
        /// internal name. Every field gets a path, and unknown ones go under "Equity
        /// Fundamental|Others".
        /// </summary>
        private void assignFactSetPaths(IEnumerable<TimeSeriesField> fields, Dictionary<String, String> paths)
        {
            initializeFactSetPaths();
            foreach (TimeSeriesField fInfo in fields) {
                if (ourFactSetPaths.ContainsKey(fInfo.InternalName)) {
                    paths[fInfo.Name] = ourFactSetPaths[fInfo.InternalName];
                }
                else
                    paths[fInfo.Name] = "Equity Fundamental|Others";
            }
        }
        /// <summary>
        /// Walks the properties tree depth first. A nested dictionary extends the prefix with "|"
        /// and its group display name, and a string leaf maps that field's internal name to the
        /// current prefix.
        /// </summary>
        private void buildFactSetInfo(Dictionary<String, Object> tree, String prefix, Dictionary<String, String> groupNames,
            Dictionary<String, String> resDict)
        {
            foreach (var kvp in tree)
            {
                if (kvp.Value is Dictionary<String, Object>)
                {
                    // For example, a key "valuation" whose display name is "Valuation" turns
                    // "Equity Fundamental" into "Equity Fundamental|Valuation" for every leaf
                    // beneath it. A group key with no display name makes the indexer throw
                    // KeyNotFoundException.
                    buildFactSetInfo(kvp.Value as Dictionary<string, object>,
                        prefix + "|" + groupNames[kvp.Key], groupNames, resDict);
                }
                else if (kvp.Value is String)
                {
                    // A leaf repeated in another group overwrites the earlier entry, so the last
                    // group visited wins.
                    resDict[(String)kvp.Value] = prefix;
                }
            }
        }
    }
}
