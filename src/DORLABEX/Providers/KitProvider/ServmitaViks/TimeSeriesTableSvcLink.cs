/*
 * Turns a time-series table request into a kit subscription and streams the results back as reply
 * cells and progress info. Everything is built in KitConnected, which checks entitlements and
 * parses the request's symbols, fields and time parameters. It then takes one of two paths: a
 * snapshot record that fills ReplyBuilder itself, or a real-time time record whose series are read
 * bar by bar in SerializeRTData. Record and series events drive all later output, and the shared
 * myTimes list holds the last timeline that was sent. KitDisconnected and Release undo the
 * subscriptions, and the next KitConnected rebuilds them from the request.
 */
using CU.ShMem;
using CommonUtility;
using DORLABEX.Base.Enums;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using Date = CU.Date;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Registered as a kit listener for its whole life, so every reconnect reruns KitConnected and
    /// rebuilds the records from the same request.
    /// </summary>
    public class TimeSeriesTableSvcLink : TimeSeriesTableSvcLinkBase, KitListener
    {
        /// <summary>
        /// Set only when the request is a snapshot; in that case myTimeRecord stays null.
        /// </summary>
        private Record mySnapshotRecord;
        /// <summary>
        /// Real-time record for all requested symbols, joined into one request; its DateTimes or
        /// CurrentTimes give the timeline.
        /// </summary>
        private HistoricTimeRTDRecord myTimeRecord;
        /// <summary>
        /// Timeline last sent to the reply, stored in the order the record reports it;
        /// SerializeRTData receives it reversed.
        /// </summary>
        private List<DateTime> myTimes = new List<DateTime>();
        /// <summary>
        /// Series whose BarsInRangeChanged is hooked; null means nothing is subscribed yet, which
        /// is how RTTimelineChanged decides to subscribe.
        /// </summary>
        private List<TimeSeries> myTimeSeriesList;
        /// <summary>
        /// Entries of the form SYMBOL.FIELD, both upper-cased, deduplicated per symbol;
        /// SerializeRTData splits them again at the last dot.
        /// </summary>
        private List<string> mySymbolsWithFields;
        /// <summary>
        /// Per-field plan built once per symbol in SerializeRTData and then read for every bar of
        /// the iteration.
        /// </summary>
        private struct FieldInfo
        {
            /// <summary>
            /// Field name as requested, used as the reply column key.
            /// </summary>
            public string Name;
            /// <summary>
            /// Series field matched from the name; null for DATE, BAR_TIME, SYMBOL and unmatched
            /// names.
            /// </summary>
            public TimeSeriesField TSField;
            /// <summary>
            /// Field that is actually read, wrapped with a currency when the symbol or field
            /// carries a postfix currency, otherwise the same as TSField.
            /// </summary>
            public TimeSeriesField ForexField;
            /// <summary>
            /// Parsed field, whose postfix unit takes precedence over the symbol's when converting.
            /// </summary>
            public ItemWithUnitOfMeasure FieldWithUOM;
            /// <summary>
            /// Unit the stored values are in, taken from the series field's UnitCode when present,
            /// else from the cast unit or the unit scale rates.
            /// </summary>
            public string IntrinsicUnit;
            /// <summary>
            /// Fixed value set only for the SYMBOL field.
            /// </summary>
            public string ValueOverride;
            /// <summary>
            /// Passed to unitManager.ConvertUnit along with the two units.
            /// </summary>
            public bool IsRelativeUnit;
            //some "special" fields are not supported in historic data provider, i.e. Symbol, BarTime and Type
            public string Type;
        }

        //parameters saved for later usage
        private EFillOption myFillOpt;
        /// <summary>
        /// All the time parameters below are parsed in KitConnected and handed unchanged to the
        /// record factory.
        /// </summary>
        private DayOfWeekMask myDowMask;
        private Aggregation myAggregation;
        private TimeOfDayRange myIntradayTimeRange;
        private MonthMask myMonthMask;
        private string myTimeRefType;
        private TimelineSpec myTimeline;
        private TimeRangeSpec myTimeRange;
        /// <summary>
        /// Reset on every connect but not filled anywhere in the shown code.
        /// </summary>
        private List<string> myForexCodes;
        /// <summary>
        /// Created only when at least one symbol requests a postfix unit without a cast unit.
        /// </summary>
        private UnitScaleRates myUnitScaleRates;
        /// <summary>
        /// Both managers come from the kit on each connect, through its forex and unit conversion
        /// facet.
        /// </summary>
        private IForexManager forexManager;
        private IUnitManager unitManager;
        public TimeSeriesTableSvcLink(NodeSvcLink link) : base(link)
        {
            // Registering here means KitConnected can run before any other call on this object.
            KitProvider.Instance.AddListener(this);
        }

        /// <summary>
        /// Rebuilds the whole subscription; each step may end in SetError and stop further setup.
        /// </summary>
        public void KitConnected()
        {
            var kit = KitProvider.Instance.Kit;
            // Called on connection events; anything other than Connected leaves the current state
            // alone.
            if (kit.ConnectionStatus != EConnectionStatus.Connected)
                return;

            // Drops any records from an earlier connect so event handlers never see two records at
            // once.
            DisposeRecords();

            if (!EnablementsHandler.Instance.AllowTimeSeries)
            {
                SetError("Not entitled for Time Series");
                return;
            }

            // A blank client id is accepted, "python" needs the Python entitlement, and any other
            // non-blank id is rejected.
            TStringView clientId = RqView.Base.ClientID;

            string clientIdLower = clientId.Value?.Trim().ToLowerInvariant();

            if (!string.IsNullOrWhiteSpace(clientIdLower))
            {
                if (clientIdLower == "python")
                {

                    if (!EnablementsHandler.Instance.AllowPython)
                    {
                        SetError("Not entitled for " + clientIdLower);
                        return;
                    }

                }
                else
                {
                    SetError("Not entitled for " + clientIdLower);
                    return;
                }
            }

            // Merges repeated symbol columns: the key is the upper-cased symbol, and each field is
            // added once. For example, columns AAPL[LAST] and aapl[last, CLOSE] give AAPL ->
            // [LAST, CLOSE].
            var symsWithFields = new Dictionary<string, List<string>>();
            //loop through the columns and create the symbols
            for (uint i = 0; i < RqView.SymbolList.Count; ++i)
            {
                var symbolUpper = RqView.SymbolList.GetStringAt(i).ToUpperInvariant();
                List<string> fields = new List<string>();
                if (symsWithFields.ContainsKey(symbolUpper))
                {
                    fields = symsWithFields[symbolUpper];
                }
                else
                {
                    symsWithFields[symbolUpper] = fields;
                }
                TStringArrayView fieldsForSymbol = RqView.SymbolFieldsList.GetViewAt(i);
                for (uint j = 0; j < fieldsForSymbol.Count; j++)
                {
                    var fieldUpper = fieldsForSymbol.GetStringAt(j).ToUpperInvariant();
                    if (!fields.Contains(fieldUpper))
                    {
                        fields.Add(fieldUpper);
                    }
                }

            }

            //Timebased stuff
            myFillOpt = ParamsConversionUtility.EFillOptionFromEFill(RqView.Fill.Value);
            //dates are all intraday, so allow days of week to be selected
            myDowMask = new DayOfWeekMask(ParamsConversionUtility.DayOfWeekMaskFromString(RqView.DayOfWeek.Value));
            // An aggregation that cannot be converted ends setup with its exception message as the
            // error.
            try
            {
                myAggregation = ParamsConversionUtility.AggregationFromEAggregation(RqView.Aggregation.Value, RqView.AggregationCount.Value);
            }
            catch (Exception e)
            {
                SetError(e.Message);
                return;
            }
            // A non-empty range gets " L" appended unless it already ends with L, so "09:30-16:00"
            // is parsed as "09:30-16:00 L"; an empty or unparsable range falls back to the full
            // day.
            var timeRange = RqView.IntradayTimeRange.Value;
            if (!string.IsNullOrEmpty(timeRange) && !timeRange.ToUpperInvariant().EndsWith("L"))
            {
                timeRange += " L";
            }
            if (!ParamsConversionUtility.ParseTimeOfDayRange(timeRange, out myIntradayTimeRange))
            {
                myIntradayTimeRange = TimeOfDayRange.FULL;
            }
            myMonthMask = new MonthMask(RqView.Months.Value);
            myTimeRefType = ParamsConversionUtility.StringFromETimeRefType(RqView.DateType.Value);
            myTimeline = new TimelineSpec(ParamsConversionUtility.MergingStrategyFromEMergeOption(RqView.TimelineMerge.Value), "", null);
            // A bar count is used only when the start period unit is "B". A count of 0 is treated
            // like no count, so Bars 0 gives -1.
            int barCount = -1;
            if (RqView.StartPeriod.Unit.Value == "B") barCount = RqView.StartPeriod.Bars.Value;
            if (barCount == 0) barCount = -1;
            // UTC output is chosen only when an aggregation is present and intraday; otherwise
            // instrument time is kept.
            var lastPeriod = RqView.Aggregation.NotNull && DORLABEX.Base.Enums.EAggregationUtil.IsIntraday(RqView.Aggregation.Value) ?
                EOutputStyle.UTC_TIME : EOutputStyle.INSTRUMENT_TIME;

            // DateTime.MinValue is passed through unchanged so it keeps meaning "no limit". Other
            // values become UTC for intraday requests, and DateTime.ToUniversalTime treats an
            // unspecified kind as local time.
            DateTime MakeUtcIfNeeded(DateTime ox)
            {
                if (lastPeriod == EOutputStyle.UTC_TIME && ox > DateTime.MinValue)
                {
                    return ox.ToUniversalTime();
                }
                return ox;
            }

            // With a positive bar count the start is left open, and the range is defined by the
            // count back from the end time. For example, Bars 100 gives start MinValue and
            // barCount 100.
            DateTime unconvertedStartTime = barCount > 0 ? DateTime.MinValue : RqView.StartPeriod.Time.Value;
            DateTime unconvertedEndTime = RqView.EndPeriod.Time.Value;

            var startTime = MakeUtcIfNeeded(unconvertedStartTime);
            var endTime = MakeUtcIfNeeded(unconvertedEndTime);

            myTimeRange = new TimeRangeSpec(startTime, endTime, barCount, false);
            myTimeRange.Aggregation = myAggregation;
            // For intraday and tick-bar aggregation, filling needs a time-of-day range, so a null
            // range becomes the full day when a fill option is set.
            if (myAggregation.IsIntraday || myAggregation.IsTickBar)
            {
                if (myIntradayTimeRange == null && myFillOpt != EFillOption.None)
                {
                    myIntradayTimeRange = TimeOfDayRange.FULL;
                }
            }

            // The factory must be initialized for this kit before either record type is requested.
            HistoricRTDRecordFactory.InitializeIfNeeded(kit as Kit);

            // Flattens the merged symbols and fields into SYMBOL.FIELD strings, the form both
            // record types and SerializeRTData expect.
            mySymbolsWithFields = new List<string>();
            foreach (var symbol in symsWithFields.Keys)
            {
                foreach (var field in symsWithFields[symbol])
                {
                    mySymbolsWithFields.Add(symbol + "." + field);
                }
            }

            // The snapshot record gets ReplyBuilder and InfoBuilder directly, so this object only
            // flushes. If the record has already finished downloading, the value is pushed at
            // once, since no later event may come.
            if (RqView.IsSnapshot.Value)
            {
                mySnapshotRecord = HistoricRTDRecordFactory.Instance.GetHistoricSnapshotRecordFor(mySymbolsWithFields, myAggregation, myFillOpt, myDowMask, myIntradayTimeRange, myMonthMask, myTimeRefType, myTimeline, myTimeRange, RqView.Base.ClientID.Value, ReplyBuilder, InfoBuilder);
                mySnapshotRecord.FieldsChangedEvent += OnSnapshotRecordFieldsChanged;
                mySnapshotRecord.StatusChangedEvent += OnSnapshotRecordStatusChanged;
                if (mySnapshotRecord.StatusCode != StatusCode.Downloading)
                    SetSnapshotValue();
                return;
            }

            // Maps each parsed symbol to its distinct parsed fields; the rest of the setup builds
            // the kit symbol names and the units to merge.
            var uomSymsAndFields = new Dictionary<ItemWithUnitOfMeasure, List<ItemWithUnitOfMeasure>>();
            myForexCodes = new List<string>();

            // The kit is assumed to implement the conversion facet; the cast through object lets
            // the compiler accept the conversion.
            var forexConvFac = (ForexAndUnitConversionFacet)(object)kit;
            this.forexManager = forexConvFac.GetForexConversion();
            this.unitManager = forexConvFac.GetUnitConversion();

            var unitCodes = new List<string>();
            foreach (var symWithFld in mySymbolsWithFields)
            {
                // Splits at the last dot so that dots inside the symbol stay in the symbol part.
                var symFld = symWithFld.SplitAroundLastSeparator('.');
                var symUoM = new ItemWithUnitOfMeasure(symFld[0].Trim());
                var fldUoM = new ItemWithUnitOfMeasure(symFld[1].Trim());
                if (!uomSymsAndFields.ContainsKey(symUoM))
                {
                    uomSymsAndFields[symUoM] = new List<ItemWithUnitOfMeasure>();
                }
                if (!uomSymsAndFields[symUoM].Contains(fldUoM))
                {
                    uomSymsAndFields[symUoM].Add(fldUoM);
                }
                //else let's just skip that field.

                if (!symUoM.hasCastUnit)
                {
                    // the symbol uom has a unit: EURUSD::postfixCurrency::postFixUnit
                    // or the field uom has a unit: AAPL::LAST::postfixCurrency::postFixUnit
                    // and those units are not casts
                    if (fldUoM.hasPostfixUnit || symUoM.hasPostfixUnit)
                    {
                        if (!unitCodes.Contains(symUoM.item))
                        {
                            unitCodes.Add(symUoM.item);
                        }
                    }
                }
            }
            // Requests scale rates only for symbols that need unit conversion;
            // OnUnits_StatusChanged unsubscribes once they stop downloading.
            if (unitCodes.Count > 0)
            {
                myUnitScaleRates = UnitScaleRates.GetUnitScaleRate((Kit)(object)kit, unitCodes);
                myUnitScaleRates.StatusChangedEvent += OnUnits_StatusChanged;
            }

            // For each symbol, collects the distinct postfix units and currencies of its fields
            // and builds one kit symbol name from them. Symbols that map to the same name share
            // one entry, and their field items are unioned in mergedPostUnits.
            var oreginalySet = new List<string>();
            var mergedPostUnits = new Dictionary<string, HashSet<string>>();
            foreach (var item in uomSymsAndFields)
            {
                var prpUniqValues = new List<string>();
                var prpUniqFieldUnits = new List<string>();

                foreach (var fieldUom in item.Value)
                {
                    if (!string.IsNullOrWhiteSpace(fieldUom.postfixUnit) && !prpUniqValues.Contains(fieldUom.postfixUnit))
                        prpUniqValues.Add(fieldUom.postfixUnit);
                    prpUniqFieldUnits.Add(fieldUom.item);
                }

                var orignialyRequestedPostCur = new List<string>();
                foreach (var fieldUom in item.Value)
                {
                    if (!string.IsNullOrWhiteSpace(fieldUom.postfixCurrency) && !orignialyRequestedPostCur.Contains(fieldUom.postfixCurrency))
                        orignialyRequestedPostCur.Add(fieldUom.postfixCurrency);
                }

                var r = item.Key.getKitUoMSymbolName(orignialyRequestedPostCur, prpUniqValues);

                if (!oreginalySet.Contains(r))
                {
                    oreginalySet.Add(r);
                    mergedPostUnits[r] = new HashSet<string>(prpUniqFieldUnits);
                }
                else
                {
                    mergedPostUnits[r].UnionWith(prpUniqFieldUnits);
                }

            }

            // One time record covers every kit symbol name, joined with ';', plus the merged field
            // units per name.
            myTimeRecord = (HistoricTimeRTDRecord)HistoricRTDRecordFactory.Instance.GetHistoricTimeRecordFor(string.Join(";", oreginalySet), myAggregation, myFillOpt, myDowMask, myIntradayTimeRange, myMonthMask, myTimeRefType, myTimeline, myTimeRange, null, true, mergedPostUnits, false);

            // Set before subscribing, so it is in place for the first event.
            myTimeRecord.SetFidAll = true;

            myTimeRecord.FieldsChangedEvent += OnTimeRecordFieldsChanged;
            myTimeRecord.StatusChangedEvent += OnTimeRecordStatusChanged;
            // A record that has already finished downloading raises no more events, so the handler
            // is called once by hand with no changed fields.
            if (myTimeRecord.StatusCode != StatusCode.Downloading)
                OnTimeRecordFieldsChanged(myTimeRecord, new RecordField[] { });

        }

        /// <summary>
        /// Scale rates are only read later through GetSymbolUnit; this handler just stops listening
        /// once they leave the Downloading state.
        /// </summary>
        private void OnUnits_StatusChanged(StatusSource source)
        {
            if (source.StatusCode != StatusCode.Downloading)
            {
                (source as UnitScaleRates).StatusChangedEvent -= OnUnits_StatusChanged;
            }
        }
        /// <summary>
        /// Only reports errors; data itself arrives through OnSnapshotRecordFieldsChanged.
        /// </summary>
        private void OnSnapshotRecordStatusChanged(StatusSource source)
        {
            if (source != mySnapshotRecord)
                return;

            if (mySnapshotRecord.StatusCode == StatusCode.Error)
            {
                SetError(source.StatusDescription.ToString());
                return;
            }
        }

        /// <summary>
        /// The snapshot record has already written into InfoBuilder and ReplyBuilder; this handler
        /// only flushes what changed, progress and table separately.
        /// </summary>
        private void OnSnapshotRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (Array.IndexOf(changedFields, HistoricSnapshotRTDRecord.FHProgressRecord) >= 0)
                FlushInfo();

            if (Array.IndexOf(changedFields, HistoricSnapshotRTDRecord.FHDataTable) >= 0)
                FlushReply();

        }
        /// <summary>
        /// Used once right after subscribing when the snapshot is no longer downloading: an error
        /// becomes the request error, otherwise the reply is flushed.
        /// </summary>
        private void SetSnapshotValue()
        {
            if (mySnapshotRecord.StatusCode == StatusCode.Error)
            {
                SetError(mySnapshotRecord.StatusDescription.ToString());
                return;
            }
            this.FlushReply();
        }

        /// <summary>
        /// Ignores events from records other than the current one; only errors are acted on.
        /// </summary>
        private void OnTimeRecordStatusChanged(StatusSource source)
        {
            if (source != myTimeRecord)
                return;

            if (myTimeRecord.StatusCode == StatusCode.Error)
            {
                SetError(source.StatusDescription.ToString());
                return;
            }
        }

        /// <summary>
        /// Once data is ready it reacts only to timeline changes; before that it forwards download
        /// progress to the info reply.
        /// </summary>
        private void OnTimeRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (record != myTimeRecord)
                return;
            var ldr = myTimeRecord;
            if (ldr == null)
                return;

            if (ldr.DataReady)
            {
                // With no current times, it waits while DateTimes is null or there are no series,
                // and also when DateTimes is empty and the status is not Ok.
                if (ldr.CurrentTimes == null || ldr.CurrentTimes.Count == 0)
                {
                    if (ldr.DateTimes == null || (ldr.DateTimes.Count == 0 && ldr.StatusCode != StatusCode.Ok)
                        || ldr.SecurityTimeSeriesList.Count == 0)
                        return;
                }

                // In snapshot mode no real-time timeline is kept.
                if (RqView.Base.IsSnapshot.Value)
                {
                    return; // we don't need in RT.
                }
                var needsReflush = false;
                // Redraws when the record's timeline differs from the stored one, either in length
                // or in any element.
                if (myTimes.Count != ldr.DateTimes.Count)
                {
                    needsReflush = true;

                    myTimes.Clear();
                    foreach (var time in ldr.DateTimes)
                        myTimes.Append(time);
                }
                else
                {
                    for (var i = 0; i < myTimes.Count; i++)
                    {
                        if (ldr.DateTimes[i] != myTimes[i])
                        {
                            needsReflush = true;

                            myTimes.Clear();
                            foreach (var time in ldr.DateTimes)
                                myTimes.Append(time);
                            break;
                        }
                    }
                }

                if (needsReflush)
                    RTTimelineChanged();
                return;
            }

            // The progress text is read as pipe-separated parts, at least five. Parts 1 to 3 are
            // integers and part 4 is the message, so "x|10|3|0|Loading" sets Total 10, Current 3,
            // MinRows 0 and Message "Loading". Part 0 is not used.
            var progress = ldr.ProgressMessage;
            if (!string.IsNullOrWhiteSpace(progress))
            {
                var parts = progress.Split('|');

                if (parts.Length >= 5)
                {
                    var total = int.Parse(parts[1]);
                    var current = int.Parse(parts[2]);
                    var min = int.Parse(parts[3]);
                    var message = parts[4];

                    InfoBuilder.Set("Total", new TScalar<int>(total));
                    InfoBuilder.Set("Current", new TScalar<int>(current));
                    InfoBuilder.Set("MinRows", new TScalar<int>(min));
                    InfoBuilder.Set("Message", message);
                    FlushInfo();
                }
            }
        }

        /// <summary>
        /// Rebuilds myTimes from the record and serializes it again. While the record is not Ok,
        /// times are cut to start where all live series have data.
        /// </summary>
        private void RTTimelineChanged()
        {
            List<FilledTimeSeriesAdapter> tsTimesAdapterList = myTimeRecord.SecurityTimeSeriesList;

            // Series are subscribed the first time after each connect; later timeline changes reuse
            // the same subscriptions.
            if (myTimeSeriesList == null)
            {
                myTimeSeriesList = new List<TimeSeries>();
                foreach (FilledTimeSeriesAdapter timeSeriesAdapter in tsTimesAdapterList)
                {
                    myTimeSeriesList.Add(timeSeriesAdapter.RangedTimeSeries.Series);
                    timeSeriesAdapter.RangedTimeSeries.Series.BarsInRangeChanged += OnTimeSeries_BarsInRangeChanged;
                }
            }

            // Once the record is Ok, every record time is used: DateTimes, or CurrentTimes when
            // DateTimes is null.
            var dateTimes = new List<DateTime>();
            var firstBar = DateTime.MinValue;
            if (myTimeRecord.StatusCode == StatusCode.Ok)
            {
                dateTimes = (myTimeRecord.DateTimes ?? myTimeRecord.CurrentTimes).ToList();
            }
            else
            {
                // A non-error series with no first bar yet makes firstBar MinValue, which yields
                // an empty timeline and nothing is serialized.
                if (tsTimesAdapterList.Any(ts => ts.StatusCode != StatusCode.Error && ts.RangedTimeSeries.FirstBarArrived == DateTime.MinValue))
                {
                    firstBar = DateTime.MinValue;
                }
                else
                {
                    // While any series is downloading, the cutoff is the latest of each non-error
                    // series' last timeline time or first bar. For example, series ending at 10:00
                    // and 10:05 give 10:05. Otherwise it is the earliest record time.
                    if (tsTimesAdapterList.Any(ts => ts.StatusCode == StatusCode.Downloading))
                    {
                        firstBar = tsTimesAdapterList.Where(ts => ts.StatusCode != StatusCode.Error)
                                                   .Select(ts => ts == null ? DateTime.MinValue : ts.Timeline != null && ts.Timeline.Count > 0 ? ts.Timeline[ts.Timeline.Count - 1] : ts.RangedTimeSeries.FirstBarArrived)
                                                   .DefaultIfEmpty()
                                                   .Max();
                    }
                    else
                    {
                        firstBar = (myTimeRecord.DateTimes ?? myTimeRecord.CurrentTimes).DefaultIfEmpty(DateTime.MinValue).Min();
                    }

                }
                // Keeps record times at or after the cutoff; a MinValue cutoff keeps nothing.
                dateTimes = firstBar == DateTime.MinValue ?
                        new List<DateTime>() : (myTimeRecord.DateTimes ?? myTimeRecord.CurrentTimes).Where(dt => dt >= firstBar).ToList();
            }

            myTimes = dateTimes;
            if (myTimes.Count > 0)
                SerializeRTData(myTimes.AsEnumerable().Reverse().ToList(), tsTimesAdapterList, mySymbolsWithFields, DateTime.MinValue, DateTime.MinValue);


        }

        /// <summary>
        /// Any bar change in a subscribed series rewrites the whole stored timeline for all
        /// symbols.
        /// </summary>
        private void OnTimeSeries_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            SerializeRTData(myTimes.AsEnumerable().Reverse().ToList(), myTimeRecord.SecurityTimeSeriesList, mySymbolsWithFields, from, to);
        }

        /// <summary>
        /// Writes one reply cell per symbol, field and bar, then sets the reply timeline and
        /// flushes once per symbol that has a series.
        /// </summary>
        private void SerializeRTData(List<DateTime> times, List<FilledTimeSeriesAdapter> timeSeriesList, List<string> symbolsWithFields, DateTime from, DateTime to)
        {
            if (times.Count > 0)
            {
                // The fill range runs from the earliest to the latest of the given times, whatever
                // their order, with bar count 0.
                var orderedTimes = times.OrderBy(dt => dt);
                var timelineSpec = new TimeRangeSpec(orderedTimes.First(), orderedTimes.Last(), 0, false);

                var symbolsList = new List<string>();
                var symbolFieldsList = new Dictionary<string, List<string>>();
                // Rebuilds the symbol order and each symbol's field list from the flattened
                // strings, upper-casing and unescaping them again before splitting.
                foreach (var symbolWithField in symbolsWithFields)
                {
                    var symbolAndField = symbolWithField.ToUpperInvariant().UnescapePunctuation().SplitAroundLastSeparator('.');
                    var symbol = symbolAndField[0].Trim();
                    var field = symbolAndField[1].ToUpper().Trim();
                    if (!symbolsList.Contains(symbol))
                    {
                        symbolsList.Add(symbol);
                    }
                    if (!symbolFieldsList.ContainsKey(symbol))
                    {
                        symbolFieldsList[symbol] = new List<string>();
                    }
                    symbolFieldsList[symbol].Add(field);
                }
                foreach (var symbol in symbolsList)
                {
                    //symbol = "AAAPL::SETTLE@KITF::USD"
                    // for timeSeriesList symbol.SymbolName = "AAAPL::SETTLE@KITF" or "AAAPL$USD::SETTLE@KITF"
                    var symbolUoM = new ItemWithUnitOfMeasure(symbol);

                    // Matches on the item with unit of measure decoded from the kit symbol name.
                    // SingleOrDefault throws if more than one series matches, and a symbol with no
                    // matching series is skipped.
                    var timeSeriesAdapter = timeSeriesList.SingleOrDefault(ftsa => ItemWithUnitOfMeasure.getItemWithUoM_From_KitUomSymbolName(ftsa.SymbolName).itemWithUoM == symbolUoM.itemWithUoM);
                    if (timeSeriesAdapter != null)
                    {
                        var intrinsicCurrency = (new ESignalSymbolNameSegmenter(symbol, false)).Root;
                        // A filled adapter over the given times, built with the request's fill
                        // option and the matched series' own time filters; it is released by
                        // DecrementRefCount after the bar loop.
                        var filledTSAdapter = new FilledTimeSeriesAdapter(timeSeriesAdapter.RangedTimeSeries, timelineSpec, myFillOpt, timeSeriesAdapter.TimeOfDay, timeSeriesAdapter.DayOfWeekMask, timeSeriesAdapter.MonthMask, timeSeriesAdapter.TimeRefType, times);

                        // Stops all serialization if the time record has been disposed in the
                        // meantime.
                        if (myTimeRecord == null)
                            return;

                        var uniqueFields = new List<FieldInfo>();
                        foreach (var field in symbolFieldsList[symbol])
                        {
                            var fieldUoM = new ItemWithUnitOfMeasure(field);
                            // Fields that failed to parse produce no column.
                            if (!fieldUoM.status)
                                continue;

                            TimeSeriesField tsField = null;
                            String type = null; //Symbol, BarTime and Type not supported in TimeSeries rest, but will be reported by the provider
                            switch (fieldUoM.item)
                            {
                                case "SYMBOL":
                                    type = symbolUoM.item;
                                    break;
                                case "LAST":
                                    tsField = StandardFields.Last;
                                    break;
                                case "CLOSE":
                                    tsField = StandardFields.Close;
                                    break;
                                case "SETTLE":
                                    tsField = StandardFields.Settlement;
                                    break;
                                case "DATE":
                                case "BAR_TIME":
                                case "BARTIME":
                                    tsField = null;
                                    break;
                                case "OPENINT":
                                case "OPEN INTEREST":
                                    tsField = StandardFields.OpenInterest;
                                    break;
                                default:
                                    // Any other name is matched against the series' own fields,
                                    // taking unit and currency into account.
                                    tsField = timeSeriesAdapter.RangedTimeSeries.Fields.SingleOrDefault(f => TimeSeriesFieldWithForex.IsEqualTSFieldAndItemWithUnitOfMeasure(f, fieldUoM));
                                    if (tsField != null && string.IsNullOrEmpty(tsField.Name))
                                    {
                                        //not supporting fields like {price} outside Dimensions framework.
                                        //symbol fields like AAPL.{price} has to be resolved on TS service
                                        tsField = null;
                                    }
                                    break;
                            }

                            String tsFieldSaturatedUnit = null;
                            bool tsFieldIsRelativeUnit = false;
                            // When the symbol or field names a unit, the intrinsic unit is the
                            // symbol's cast unit if it has one, otherwise the unit from the scale
                            // rates. A unit code on the series field overrides both.
                            if (symbolUoM.hasUnit || fieldUoM.hasUnit)
                            {
                                tsFieldSaturatedUnit = symbolUoM.hasCastUnit
                                        ? symbolUoM.castUnit
                                        : myUnitScaleRates.GetSymbolUnit(symbolUoM.item);
                            }
                            if (tsField != null && !string.IsNullOrWhiteSpace(tsField.UnitCode))
                            {
                                tsFieldSaturatedUnit = tsField.UnitCode;
                                tsFieldIsRelativeUnit = tsField.IsRelativeUnit;
                            }

                            // The field's postfix currency takes precedence over the symbol's.
                            // Without any postfix currency the plain series field is read.
                            var tsFieldWithForex = symbolUoM.hasPostfixCurrency || fieldUoM.hasPostfixCurrency ?
                                                    (tsField == null ? null : new TimeSeriesFieldWithForex(tsField, fieldUoM.hasPostfixCurrency ? fieldUoM.postfixCurrency : symbolUoM.postfixCurrency))
                                                    : tsField;

                            uniqueFields.Add(new FieldInfo()
                            {
                                Name = field,
                                TSField = tsField,
                                ForexField = tsFieldWithForex,

                                FieldWithUOM = fieldUoM,
                                IntrinsicUnit = tsFieldSaturatedUnit,
                                ValueOverride = type,
                                IsRelativeUnit = tsFieldIsRelativeUnit
                            });
                        }
                        // Iteration starts at index 0 and moves by Decrement until the iterator is
                        // at its head, meets a MinValue time, or cannot move further.
                        TimeSeriesIterator ti = filledTSAdapter.GetIterAt(0);
                        uint index = 0;
                        while (!ti.IsAtHead() && ti.Time != DateTime.MinValue) //go till end
                        {
                            foreach (FieldInfo fieldInfo in uniqueFields)
                            {
                                object val = null;

                                if (fieldInfo.ValueOverride != null)
                                {
                                    val = fieldInfo.ValueOverride;
                                }

                                if (fieldInfo.ForexField != null)
                                {
                                    // Unit conversion applies only when the symbol or field has a
                                    // postfix unit; the field's unit is the requested one when
                                    // both have one.
                                    bool doUoMConversionOnWholesymbol = symbolUoM.hasPostfixUnit || fieldInfo.FieldWithUOM.hasPostfixUnit;
                                    val = ti.ReadField(fieldInfo.ForexField);
                                    // Undefined dates become null, and defined ones become the CU
                                    // Date type used in the reply.
                                    if (val is DateTime && DalleZo.Avalanche.Value.IsUndefined((DateTime)val))
                                    {
                                        val = null;
                                    }
                                    else if (val is DalleZo.Utility.Date)
                                    {
                                        if (((DalleZo.Utility.Date)val).IsUndefined)
                                        {
                                            val = null;
                                        }
                                        else
                                        {
                                            val = new Date(((DalleZo.Utility.Date)val).ToDateTime());
                                        }
                                    }

                                    if (doUoMConversionOnWholesymbol)
                                    {
                                        string requestedFieldUnit = fieldInfo.FieldWithUOM.hasPostfixUnit ?
                                            fieldInfo.FieldWithUOM.postfixUnit : symbolUoM.postfixUnit;

                                        // For fields with inverse unit logic, integer values are
                                        // converted from the requested unit to the intrinsic one,
                                        // the reverse of the normal case.
                                        if (TimeSeriesField.IsFieldInverseUoMLogic(fieldInfo.ForexField))
                                        {
                                            if (val is long)
                                            {
                                                val = unitManager.ConvertUnit(requestedFieldUnit, fieldInfo.IntrinsicUnit,
                                                    fieldInfo.IsRelativeUnit, (long)val == long.MinValue ? double.NaN : (long)val, intrinsicCurrency);
                                            }
                                            else if (val is int)
                                            {
                                                val = unitManager.ConvertUnit(requestedFieldUnit, fieldInfo.IntrinsicUnit,
                                                    fieldInfo.IsRelativeUnit, (int)val == int.MinValue ? double.NaN : (int)val, intrinsicCurrency);
                                            }
                                        }
                                        else
                                        {
                                            // Price, long and int values are read as doubles
                                            // first; MinValue counts as missing and becomes NaN.
                                            if (val is Price)
                                                val = (double)(Price)val;
                                            else if (val is long)
                                                val = (long)val == long.MinValue ? double.NaN : (long)val;
                                            else if (val is int)
                                                val = (int)val == int.MinValue ? double.NaN : (int)val;
                                            // Normal case: converts from the intrinsic unit to the
                                            // requested one, passing the symbol root as the
                                            // currency.
                                            val = unitManager.ConvertUnit(fieldInfo.IntrinsicUnit, requestedFieldUnit,
                                                fieldInfo.IsRelativeUnit, (double)val, intrinsicCurrency);
                                        }

                                        // A conversion that yields NaN, including from a MinValue
                                        // input, becomes null, so no cell is written.
                                        if (double.IsNaN((double)val))
                                        {
                                            val = null;
                                        }
                                    }
                                }
                                else
                                {
                                    // Fields with no series field are computed from the bar time:
                                    // BAR_TIME and BARTIME give the bar time itself, converted to
                                    // local time for tick and tick-bar aggregation.
                                    if ((fieldInfo.FieldWithUOM.item == "BAR_TIME") || (fieldInfo.FieldWithUOM.item == "BARTIME"))//will never get received by service.
                                    {
                                        if (filledTSAdapter.Aggregation == Aggregation.Tick || (filledTSAdapter.Aggregation.AggregationType == AggregationType.Tick || filledTSAdapter.Aggregation.AggregationType == AggregationType.TickBar))
                                        {
                                            var myer = ti.Time;
                                            val = myer.ToLocalTime();
                                        }
                                        else
                                        {
                                            val = ti.Time;
                                        }

                                    }
                                    else if (fieldInfo.FieldWithUOM.item == "DATE")//will never get received by service.
                                    {
                                        // DATE gives only the date part of the bar time, taken
                                        // after the local conversion for tick data.
                                        if (filledTSAdapter.Aggregation == Aggregation.Tick || (filledTSAdapter.Aggregation.AggregationType == AggregationType.Tick || filledTSAdapter.Aggregation.AggregationType == AggregationType.TickBar))
                                        {
                                            var myer = ti.Time;
                                            myer = myer.ToLocalTime();
                                            val = myer.Date;
                                        }
                                        else
                                        {
                                            var myer = ti.Time;
                                            val = myer.Date;
                                        }
                                    }
                                    else
                                    {
                                        // Any other unmatched field yields no value.
                                        val = null;
                                    }
                                }

                                if (val is Price)
                                    val = (double)(Price)val;

                                // Undefined values are dropped, so a missing cell stays empty
                                // instead of showing a sentinel.
                                val = NullIfInvalid(val);
                                if (val != null)
                                {
                                    ReplyBuilder.MergeCell(symbol, fieldInfo.Name, ti.Time, val);
                                }
                            }

                            ++index;

                            if (!ti.Decrement())
                                break;
                        }
                        // The reply timeline is set to the same times this call was given.
                        ReplyBuilder.SetExternalTimeline(times, -1);
                        FlushReply();
                        filledTSAdapter.DecrementRefCount();
                    }
                }
            }
        }

        /// <summary>
        /// Maps the undefined sentinel of each supported numeric, price and date type to null; any
        /// other value, including null, is returned unchanged.
        /// </summary>
        static object NullIfInvalid(object val)
        {
            if (val != null)
            {
                if (val is int && DalleZo.Avalanche.Value.IsUndefined((int)val)) val = null;
                else if (val is long && DalleZo.Avalanche.Value.IsUndefined((long)val)) val = null;
                else if (val is double && DalleZo.Avalanche.Value.IsUndefined((double)val)) val = null;
                else if (val is Price && ((Price)val).IsUndefined()) val = null;
                else if (val is DateTime && DalleZo.Avalanche.Value.IsUndefined((DateTime)val)) val = null;
                else if (val is DalleZo.Utility.Date && ((DalleZo.Utility.Date)val).IsUndefined) val = null;
                else if (val is DateOrDateTime && ((DateOrDateTime)val).IsUndefined) val = null;
            }
            return val;
        }

        /// <summary>
        /// Unsubscribes before releasing each record and then clears the field, so a released
        /// record cannot call back into this object.
        /// </summary>
        private void DisposeRecords()
        {
            if (mySnapshotRecord != null)
            {
                mySnapshotRecord.FieldsChangedEvent -= OnSnapshotRecordFieldsChanged;
                mySnapshotRecord.StatusChangedEvent -= OnSnapshotRecordStatusChanged;
                mySnapshotRecord.DecrementRefCount();
                mySnapshotRecord = null;
            }

            if (myTimeRecord != null)
            {
                myTimeRecord.FieldsChangedEvent -= OnTimeRecordFieldsChanged;
                myTimeRecord.StatusChangedEvent -= OnTimeRecordStatusChanged;
                myTimeRecord.DecrementRefCount();
                myTimeRecord = null;
            }
        }

        /// <summary>
        /// Only removes the bar handlers. The next RTTimelineChanged subscribes again because the
        /// list is now null.
        /// </summary>
        private void DisposeTimeSeries()
        {
            if (myTimeSeriesList == null)
                return;

            foreach (TimeSeries timeSeries in myTimeSeriesList)
            {
                timeSeries.BarsInRangeChanged -= OnTimeSeries_BarsInRangeChanged;
            }
            myTimeSeriesList = null;
        }

        /// <summary>
        /// Series handlers are removed before the records are released; KitConnected rebuilds both.
        /// </summary>
        public void KitDisconnected()
        {
            DisposeTimeSeries();
            DisposeRecords();

        }

        /// <summary>
        /// Also stops listening to the kit, so no reconnect can rebuild the records after release.
        /// </summary>
        public override void Release()
        {
            DisposeTimeSeries();
            DisposeRecords();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
