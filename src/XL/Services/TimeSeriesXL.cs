/*
 * Lays out a time-series block on a worksheet for a list of symbols, each with its own fields,
 * optionally split into seasonality zones, and parses formula arguments back into
 * XLTimeSeriesParams. Write and Validate build _symbolsWithFields from the parameters first. The
 * header, value and formula overrides then walk that list in the same symbol, field, zone order,
 * so their column positions agree. Snapshot mode writes fixed values from _snapshotValues and
 * _snapshotTimeline, while live mode writes cell formulas. FillParams reads the Seasonality flags
 * that GetRootFormula emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using static XL.Common.XLUdfInfo.TimeSeries;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using XLGenParser = XL.Common.XLGenParser;

namespace XL.Services
{
    /// <summary>
    /// Per-write state lives in instance fields that Write and Validate overwrite, so every
    /// override sees the values from the most recent of those calls.
    /// </summary>
    public class TimeSeriesXL : BaseXlUsingDlParams<XLTimeSeriesParams, XLTimeSeriesParamsView>
    {
        public const Int32 DEFAULT_TIMESERIES_PRECESION = 3;

        #region fields
        /// <summary>
        /// Field metadata for TryGetFieldDefinition. Every Write replaces it, even with null, and
        /// null makes every lookup return null.
        /// </summary>
        private volatile IDictionary<String, IFieldInfo> _fieldDefinitions;
        /// <summary>
        /// Snapshot rows. In plain mode there is one inner list per timeline row with one entry per
        /// data column. In seasonality mode each column is read down all rows and spread over the
        /// zones. Write replaces this only when it is given a non-null list, so a value passed to
        /// the constructor survives writes that pass none.
        /// </summary>
        private volatile IList<IList<object>> _snapshotValues;
        /// <summary>
        /// Timeline dates, set only by the constructor. Most row-header and value methods size
        /// their loops by its Length, so they need a non-null timeline.
        /// </summary>
        private DateTime[] _snapshotTimeline;

        /// <summary>
        /// Symbol-to-fields pairs in parameter order. A list is used rather than a dictionary, so a
        /// repeated symbol keeps its own column group.
        /// </summary>
        private IList<KeyValuePair<String, List<String>>> _symbolsWithFields;

        #endregion

        #region properties

        protected override bool IsSnapshotDefault
        {
            get { return true; }
        }

        protected override bool IsSnapshotFixed
        {
            get { return false; }
        }

        protected override EPluginType EPluginType
        {
            get { return EPluginType.eTimeSeries; }
        }

        protected override ELegacyPluginType ELegacyPluginType
        {
            get { return ELegacyPluginType.eTimeSeries; }
        }

        protected override EFsxlPluginType EFsxlPluginType
        {
            get { return EFsxlPluginType.eTimeSeries; }
        }

        #endregion

        /// <summary>
        /// Leaves the timeline and snapshot values null. Snapshot values can arrive later through
        /// Write, but nothing else sets the timeline.
        /// </summary>
        public TimeSeriesXL(IXLContextFactory xlContextFactory) : this(xlContextFactory, null, null) { }

        public TimeSeriesXL(IXLContextFactory xlContextFactory, DateTime[] snapshotTimeline, IList<IList<object>> snapshotValues) : base(xlContextFactory)
        {
            _snapshotTimeline = snapshotTimeline;
            _snapshotValues = snapshotValues;
        }

        /// <summary>
        /// Returns null both when Write received no definitions and when the name is absent.
        /// </summary>
        protected override IFieldInfo TryGetFieldDefinition(String name, XLTimeSeriesParamsView @params)
        {
            IFieldInfo result = null;
            _fieldDefinitions?.TryGetValue(name, out result);

            return result;
        }

        /// <summary>
        /// Builds _symbolsWithFields before delegating, because the view overload reads it without
        /// building it.
        /// </summary>
        public override Boolean Validate(ref String errorMessage, XLTimeSeriesParams @params)
        {
            _symbolsWithFields = GetSymbolsWithFields(@params.GetView());
            return Validate(ref errorMessage, @params.GetView());
        }

        /// <summary>
        /// Needs _symbolsWithFields from the other overload or from Write. Fails when there are no
        /// symbols or when any symbol has zero fields; for example [(S1,[A]),(S2,[])] fails on S2.
        /// Base checks run only after both tests pass.
        /// </summary>
        public override Boolean Validate(ref String errorMessage, XLTimeSeriesParamsView @params)
        {
            if (!_symbolsWithFields.Select(x => x.Key).Any())
            {
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }
            if (_symbolsWithFields.Select(x => x.Value).Where(x => x.Count == 0).Any())
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        /// <summary>
        /// Maps a data column index to its field name over the flattened symbol/field list. With
        /// seasonality each field repeats once per zone, so fields A,B with three zones give
        /// A,A,A,B,B,B. Index 4 returns B and index 6 returns null.
        /// </summary>
        protected override String GetColumnName(Int32 index, XLTimeSeriesParamsView @params)
        {
            IEnumerable<String> fields = _symbolsWithFields.SelectMany(x => x.Value);
            if (@params.Seasonality.Value)
            {
                fields = fields.SelectMany(x => @params.SeasonalityZones.GetStringList().Select(sz => x));
            }
            var fieldsList = fields.ToList();
            if (index < fieldsList.Count)
            {
                return fieldsList[index];
            }

            return null;
        }

        /// <summary>
        /// Writes header cells straight into values and returns only formatting blocks (merges and
        /// bold). Each symbol owns a run of fieldsCount × zones columns. The rows are: 0 symbol, 1
        /// field, then optional description, delivery, symbol-reference and zone rows in that
        /// order, which matches the headerSpan from GetColumnHeaders. Example: S1 with fields A,B
        /// and S2 with field C, in two zones, puts S1 in columns 1–4 and S2 in columns 5–6.
        /// </summary>
        protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, Int32 headerSpan, int colOffset,
                                                      IEnumerable<IXLCell> headers, XLTimeSeriesParamsView @params)
        {
            var result = new XLBlockCollection();

            // Without seasonality every field takes exactly one column, so the multiplier is 1.
            var seasonalityZones = @params.Seasonality.Value ? (int)@params.SeasonalityZones.Count : 1;

            // Running column index into values. It starts at 1 because column 0 holds the
            // timeline.
            var valuesCount = 1;
            var symbolIndex = -1;
            foreach (var symbol in _symbolsWithFields)
            {
                symbolIndex++;
                var symbolKey = symbol.Key;
                var fields = symbol.Value;
                var fieldsCount = fields.Count;
                // symbol row
                IXLCell[,] symbolTable = new XLValue<String>[1, fieldsCount * seasonalityZones];
                IXLCell[,] tooltipTable = new IXLCell[1, 1];

                // Only the first column of the span gets the symbol key, and the rest get empty
                // strings below, so a merged span still shows the key.
                symbolTable[0, 0] = new XLValue<String>(symbolKey);
                // Descriptions are matched to symbols by position, so a shorter description list
                // leaves later symbols with empty text.
                var symbolDescription = @params.SymbolDescriptionList.Count > symbolIndex ? @params.SymbolDescriptionList.GetStringArray()[symbolIndex] : String.Empty;
                // Snapshot mode writes the literal text. Live mode writes an FNCell formula that
                // points at this span's symbol cell with a Description argument.
                if (@params.Base.IsSnapshot.Value)
                {
                    var symbolDescriptionForValue = !String.IsNullOrWhiteSpace(symbolDescription) ? symbolDescription : String.Empty;
                    
                    tooltipTable[0, 0] = new XLValue<String>(symbolDescriptionForValue);
                }
                else
                {
                    // Relative address (0, valuesCount) is the symbol key cell written in row 0 of
                    // this span.
                    var funcXlAddress = new XLAddress(0, valuesCount);
                    var descriptionArg = new XLStringArgument("\"Description\"");

                    tooltipTable[0, 0] = XL.Common.XLUdfInfo.QuoteTable.FNCell.GetXLFunction(funcXlAddress, descriptionArg);
                }
                // Copies the symbol row into row 0 of values across this symbol's span.
                for (var i = 0; i < fieldsCount * seasonalityZones; i++)
                {
                    if (i > 0)
                    {
                        symbolTable[0, i] = new XLValue<String>(String.Empty);
                    }
                    values[0, valuesCount + i] = symbolTable[0, i];
                }
                // The merge covers this symbol's whole span in row 0.
                if (@params.MergeSymbolHeaders.Value)
                {
                    result.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, fieldsCount * seasonalityZones),
                                                     blockAddress?.Add(0, valuesCount), xlPosition.Worksheet, xlPosition.Workbook));
                }
                if (@params.ShowSymbolDescriptions.Value)
                {
                    // The description always goes in row 2, in the first column of the span, and
                    // that row is merged across the span as well.
                    values[2, valuesCount] = tooltipTable[0, 0];
                    result.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, fieldsCount * seasonalityZones),
                                                     blockAddress?.Add(2, valuesCount), xlPosition.Worksheet, xlPosition.Workbook));
                }

                // field row
                var fieldTable = new XLValue<String>[1, fieldsCount * seasonalityZones];
                var seasonalityTable = new XLValue<String>[1, fieldsCount * seasonalityZones];
                // Each field fills zones consecutive columns, and only the first of them gets the
                // field name. FillParams depends on this when it takes every zones-th name back
                // out.
                var insertIndex = 0;
                foreach (var field in symbol.Value)
                {
                    for (var i = 0; i <= seasonalityZones - 1; i++)
                    {
                        if (i == 0)
                        {
                            fieldTable[0, insertIndex] = new XLValue<String>(field);
                        }

                        if (@params.Seasonality.Value)
                        {
                            // Zone labels follow list order when Sort is Descending and are
                            // reversed otherwise. For example, zones Z0,Z1,Z2 sorted Ascending
                            // give Z2,Z1,Z0 under every field.
                            seasonalityTable[0, insertIndex] = new XLValue<string>(@params.SeasonalityZones.GetStringArray()[@params.Sort.Value == ESortDirection.Descending ? i : @params.SeasonalityZones.Count - i - 1]);
                        }
                        insertIndex++;
                    }
                }

                for (var i = 0; i < fieldsCount * seasonalityZones; i++)
                {
                    values[1, valuesCount + i] = fieldTable[0, i];
                }
                // Bolds the field-name row across this symbol's span.
                result.Add(new XLPropertiesBlock(Bold, xlContext, new BlockSize(1, fieldsCount * seasonalityZones), blockAddress?.Add(1, valuesCount), xlPosition.Worksheet,
                                                 xlPosition.Workbook));
                if (@params.ShowDeliveries.Value)
                {
                    // The delivery row sits below the description row when that row is shown, so
                    // it is row 3 with descriptions and row 2 without.
                    var offset = 2 + (@params.ShowSymbolDescriptions.Value ? 1 : 0);
                    IXLCell[,] resultTable = new IXLCell[1, 1];
                    // Matched by position like the descriptions; a missing entry gives empty text.
                    var deliveryValue = @params.ShowDeliveriesValues.Count > symbolIndex ? @params.ShowDeliveriesValues.GetStringArray()[symbolIndex] : String.Empty;
                    if (@params.Base.IsSnapshot.Value)
                    {
                        resultTable[0, 0] = new XLValue<String>(deliveryValue);
                    }
                    else
                    {
                        var funcXlAddress = new XLAddress(0, valuesCount);
                        var deliveryArg = new XLStringArgument("\"Delivery\"");

                        var func = XL.Common.XLUdfInfo.QuoteTable.FNCell.GetXLFunction(funcXlAddress, deliveryArg);

                        resultTable[0, 0] = func;
                    }
                    values[offset, valuesCount] = resultTable[0, 0];
                }

                if (@params.ShowSymbols.Value)
                {
                    // The symbol-reference row follows the description and delivery rows, so with
                    // both of them shown it is row 4.
                    var offset = 2 + (@params.ShowSymbolDescriptions.Value ? 1 : 0) + (@params.ShowDeliveries.Value ? 1 : 0);
                    var symbolAsRefValue = @params.ShowSymbolsValues.Count > symbolIndex ? @params.ShowSymbolsValues.GetStringAt((UInt32)symbolIndex) : String.Empty;
                    IXLCell symbolAsRefResult;
                    if (@params.Base.IsSnapshot.Value)
                    {
                        symbolAsRefResult = new XLValue<String>(symbolAsRefValue);
                    }
                    else
                    {
                        var funcXlAddress = new XLAddress(0, valuesCount);
                        var symbolAsRefArg = new XLStringArgument("\"Symbol\"");
                        symbolAsRefResult = XL.Common.XLUdfInfo.QuoteTable.FNCell.GetXLFunction(funcXlAddress, symbolAsRefArg);

                    }
                    values[offset, valuesCount] = symbolAsRefResult;
                }

                if (@params.Seasonality.Value)
                {
                    for (var i = 0; i < fieldsCount * seasonalityZones; i++)
                    {
                        // Zone labels take the last header row, after every optional row that is
                        // shown. With all options on, that is row 5, which is headerSpan − 1.
                        var seasonalityOffset = 2 + (@params.ShowSymbolDescriptions.Value ? 1 : 0) + (@params.ShowSymbols.Value ? 1 : 0) + (@params.ShowDeliveries.Value ? 1 : 0);
                        values[seasonalityOffset, valuesCount + i] = seasonalityTable[0, i];
                    }
                }

                // Moves to the first column of the next symbol's span.
                valuesCount += fieldsCount * seasonalityZones;
            }

            return result;
        }

        /// <summary>
        /// Returns null for the header cells and reports only counts. headerSpan is 2 plus one row
        /// per enabled option; for example, seasonality and descriptions on give 4. count is zones
        /// × total fields, so 3 fields in 2 zones give 6 columns.
        /// </summary>
        protected override IEnumerable<IXLCell> GetColumnHeaders(out Int32 count, out Int32 headerSpan, XLTimeSeriesParamsView @params)
        {
            headerSpan = 2 + Convert.ToInt32(@params.Seasonality.Value) + Convert.ToInt32(@params.ShowSymbolDescriptions.Value) + Convert.ToInt32(@params.ShowSymbols.Value) + Convert.ToInt32(@params.ShowDeliveries.Value);                        
            var seasonalityZones = @params.Seasonality.Value ? (int)@params.SeasonalityZones.Count : 1;
            var totalFieldCountForAllRefDefinitions = _symbolsWithFields.SelectMany(x => x.Value).ToList().Count;
            count = seasonalityZones * totalFieldCountForAllRefDefinitions;
            return null;
        }

        /// <summary>
        /// Uses one header column for the timeline. The row count is _snapshotValues.Count in plain
        /// mode and the timeline length with seasonality.
        /// </summary>
        protected override IEnumerable<IXLCell> GetRowHeaders(out Int32 count, out Int32 headerSpan, XLTimeSeriesParamsView @params)
        {
            headerSpan = 1;
            count = !@params.Seasonality.Value ? _snapshotValues.Count : _snapshotTimeline.Length;
            return null;
        }

        /// <summary>
        /// Has three modes. Seasonality writes the timeline labels as text in a separate values
        /// block. Snapshot writes DATE formulas, summed with TIME for intraday. Live writes
        /// FNTimelineCell formulas that fetch each date by index. Only the two non-seasonality
        /// modes write into values and get the date number format.
        /// </summary>
        protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, Int32 headerSpan, Int32 rowOffset,
                                                   IEnumerable<IXLCell> headers, XLTimeSeriesParamsView @params)
        {
            var result = new XLBlockCollection();
            var isIntraday = EAggregationUtil.IsIntraday(@params.Aggregation.Value);
            var showSeasonality = @params.Seasonality.Value;
            var isSnapshot = @params.Base.IsSnapshot.Value;
            var table = values;
            if (showSeasonality)
            {
                IXLCell[,] timeTable = new XLValue<String>[_snapshotTimeline.Length, 1];

                for (var i = 0; i < _snapshotTimeline.Length; i++)
                {
                    // Rows follow timeline order when Sort is Descending and reversed order
                    // otherwise, so three dates sorted Ascending put the last date in the first
                    // row.
                    timeTable[i, 0] = new XLValue<String>(_snapshotTimeline[@params.Sort.Value == ESortDirection.Descending ? i : _snapshotTimeline.Length - i - 1].ToString(isIntraday ? "HH:mm" : "dd MMM"));
                }

                // The "@" text format stops the spreadsheet from turning these labels back into
                // dates.
                result.Add(new XLPropertiesBlock(new XLProperties { NumberFormatLocal = @"@" },
                                                 xlContext, new BlockSize(_snapshotTimeline.Length, 1), blockAddress?.Add(rowOffset, 0),
                                                 xlPosition.Worksheet, xlPosition.Workbook));
                result.Add(new XLValuesBlock(timeTable, xlContext, blockAddress?.Add(rowOffset, 0), xlPosition.Worksheet, xlPosition.Workbook));
            }
            else if (isSnapshot)
            {
                for (var i = 0; i < _snapshotTimeline.Length; i++)
                {
                    var date = _snapshotTimeline[i];
                    // DATE(y,m,d) gives a date serial. For intraday, SUM adds TIME(h,m,s); for
                    // example, 14:30 adds 0.604 of a day.
                    var dateFunction = new XLFunction("DATE",
                                                      new XLValue(date.Year),
                                                      new XLValue(date.Month),
                                                      new XLValue(date.Day));
                    var timeFunction = new XLFunction("TIME",
                                                      new XLValue(date.Hour),
                                                      new XLValue(date.Minute),
                                                      new XLValue(date.Second));
                    table[i + rowOffset, 0] = isIntraday
                                                  ? (IXLCell)new XLFunction("SUM", dateFunction, timeFunction)
                                                  : dateFunction;
                }
            }
            else
            {
                // Each row gets the joined header range of the block plus an index. The index is i
                // for Ascending and count − i − 1 otherwise, so with 5 dates sorted Descending the
                // first row asks for index 4.
                var snapshotCount = _snapshotTimeline.Length;
                for (var i = 0; i < _snapshotTimeline.Length; i++)
                {
                    // Joins a header range that reaches the last column of values.
                    var range = XL.Common.XLUdfInfo.XllUtil.FNJoinRange.GetXLFunction(new XLRange(-Convert.ToInt32(@params.Seasonality.Value), 1,
                                                                                        -Convert.ToInt32(@params.Seasonality.Value), values.GetLength(1) - 1));
                    IXLArgument xlFullAggregationString = new XLStringArgument(@params.FullAggregationString.Value);
                    IXLArgument xlRangeString = new XLStringArgument(@params.RangeString.Value);
                    IXLArgument xlIndex =
                        new XLStringArgument(@params.Sort.Value == ESortDirection.Ascending ? i.ToString() : (snapshotCount - i - 1).ToString());
                    // DateType is passed as an extra argument only when it is not Default.
                    if (@params.DateType.Value == ETimeRefType.Default)
                    {
                        table[i + rowOffset, 0] = FNTimelineCell.GetXLFunction(range,
                                                                               xlFullAggregationString,
                                                                               xlRangeString,
                                                                               xlIndex
                            );
                    }
                    else
                    {
                        table[i + rowOffset, 0] = FNTimelineCell.GetXLFunction(range,
                                                                               xlFullAggregationString,
                                                                               xlRangeString,
                                                                               xlIndex,
                                                                               new XLValue<int>((int)@params.DateType.Value)
                            );
                    }
                }
            }

            // add/change regardless
            if (!showSeasonality)
            {
                // Applies the user date format to every timeline row, with the time format
                // appended after a space for intraday. Seasonality rows stay text.
                result.Add(new XLPropertiesBlock(new XLProperties { NumberFormatLocal = isIntraday ? @params.Base.DateFormat.Value + " " + @params.Base.TimeFormat.Value : @params.Base.DateFormat.Value },
                                                 xlContext, new BlockSize(_snapshotTimeline.Length, 1), blockAddress?.Add(rowOffset, 0),
                                                 xlPosition.Worksheet, xlPosition.Workbook));
            }

            return result;
        }

        /// <summary>
        /// Plain mode copies _snapshotValues cell for cell. Seasonality mode expands each snapshot
        /// column into zones output columns. Its values are cut to timeline × zones, reversed for
        /// Ascending, and then fill zone 0 from top to bottom, then zone 1, and so on. Example:
        /// with 3 dates, 2 zones and values v0..v5 sorted Descending, zone 0 gets v0–v2 and zone 1
        /// gets v3–v5. Sorted Ascending, zone 0 gets v5,v4,v3. Both paths read the first row, so
        /// they need at least one row.
        /// </summary>
        protected override void FillSnapshotValues(IXLCell[,] table, Int32 firstRow, Int32 firstColumn, XLTimeSeriesParamsView @params)
        {
            if (@params.Seasonality.Value)
            {
                var seasonalityZones = (int)@params.SeasonalityZones.Count;
                var outputColumn = firstColumn;
                for (var j = 0; j < _snapshotValues.First().Count; j++)
                {
                    var values = _snapshotValues.AsEnumerable().Select(x => x[j]).ToList();
                    values = values.Take(_snapshotTimeline.Length * seasonalityZones).ToList();

                    if(@params.Sort.Value == ESortDirection.Ascending)
                        values.Reverse();

                    var index = 0;
                    for (var z = 0; z < seasonalityZones; z++)
                    {
                        for (var i = 0; i < _snapshotTimeline.Length; i++)
                        {
                            // A column shorter than timeline × zones leaves the remaining cells
                            // unwritten.
                            if (index < values.Count)
                            {
                                table[i + firstRow, z + outputColumn] = new XLValue(values[index++]);
                            }
                        }
                    }

                    // Each snapshot column takes up zones output columns.
                    outputColumn += seasonalityZones;
                }
            }
            else
            {
                var rowCount = _snapshotValues.Count;
                // The width comes from the first row, and every row is read up to that width.
                var columnCount = _snapshotValues.First().Count();

                for (var i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        table[firstRow + i, firstColumn + j] = new XLValue(_snapshotValues[i][j]);
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds the FNDef arguments in this order: the symbol-header range on row rowOffset and
        /// the field-header range on the next row, each spanning colOffset+1 to colOffset + zones ×
        /// total fields; then aggregation, from, to, bars, the base strings and the named options.
        /// </summary>
        protected override IXLCell GetRootFormula(Int32 rowOffset, Int32 colOffset, XLTimeSeriesParamsView @params)
        {
            var seasonalityZones = @params.Seasonality.Value ? (int)@params.SeasonalityZones.Count : 1;
            var args = new List<IXLArgument>();
            var dataAddress = new XLRange(new XLAddress(rowOffset,
                                                           colOffset + 1),
                                             new XLAddress(rowOffset,
                                                           colOffset + seasonalityZones * _symbolsWithFields.SelectMany(x => x.Value).ToList().Count)
                
            );

            var fieldAddress = new XLRange(new XLAddress(rowOffset + 1,
                                                            colOffset + 1),
                                              new XLAddress(rowOffset + 1,
                                                            colOffset + seasonalityZones * _symbolsWithFields.SelectMany(x => x.Value).ToList().Count));
            
            args.Add(dataAddress);
            args.Add(fieldAddress);
            // Aggregations other than Day go through AggregationTranslator with the granularity
            // amount. Hour amounts are scaled by 60, which undoes FillParams turning a minute
            // count divisible by 60 into hours, so Hour 2 is passed as 120.
            if (@params.Aggregation.Value != EAggregation.Day)
            {
                var from = DateTime.Today;
                args.Add(new XLStringArgument(UtilityTimeRange.AggregationTranslator(@params.Aggregation.Value, ref from, (@params.Aggregation.Value == EAggregation.Hour ? 60 : 1) * @params.OutputGranularityAmount.Value)));
            }
            else
            {
                args.Add(new XLStringArgument(String.Empty));
            }
            // add dates afterwards
            args.Add(new XLValue<String>(@params.TimeRangeFromStr.Value));
            args.Add(new XLValue<String>(@params.TimeRangeToStr.Value));
            // Zero bars is written as empty text.
            args.Add(new XLValue<String>(@params.TimeRangeBars.Value != 0 ? @params.TimeRangeBars.Value.ToString() : String.Empty));
            args.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));

            // Each option from here on is added only when it differs from the value compared
            // against, as a quoted Name=Value string.
            if (@params.Fill.Value != EFill.None)
            {
                args.Add(new XLStringArgument("\"Fill=" + @params.Fill.Value + "\""));
            }

            if (@params.TimelineMerge.Value != EMergeOption.Calendar)
            {
                args.Add(new XLStringArgument("\"TimelineMerge=" + @params.TimelineMerge.Value + "\""));
            }

            if (@params.DateType.Value != ETimeRefType.Default)
            {
                args.Add(new XLStringArgument("\"DateType=" + @params.DateType.Value + "\""));
            }

            if (@params.Sort.Value != ESortDirection.Descending)
            {
                args.Add(new XLStringArgument("\"Sort=" + @params.Sort.Value + "\""));
            }

            var title = @params.Title.Value;
            // A blank title or the literal "Time Series" is left out.
            if (!String.IsNullOrWhiteSpace(title) && title != "Time Series")
            {
                args.Add(new XLStringArgument("\"Title=" + title + "\""));
            }

            var intradayTimeRange = @params.IntradayTimeRange.Value;
            if (!String.IsNullOrWhiteSpace(intradayTimeRange))
            {
                args.Add(new XLStringArgument($"\"IntradayTimeRange={intradayTimeRange}\""));
            }

            var dayOfWeek = @params.DayOfWeek.Value;
            // Left out when blank or equal to the literal compared here; the same rule applies to
            // Months below.
            if (!String.IsNullOrWhiteSpace(dayOfWeek) && dayOfWeek != "1234560")
            {
                args.Add(new XLStringArgument("\"DayOfWeek=" + dayOfWeek + "\""));
            }

            var months = @params.Months.Value;
            if (!String.IsNullOrWhiteSpace(months) && months != "FGHJKMNQUVXZ")
            {
                args.Add(new XLStringArgument("\"Months=" + months + "\""));
            }

            if (@params.Seasonality.Value)
            {
                args.Add(new XLStringArgument("\"Seasonality=true\""));
                // SeasonalityCount is at least 1 even when the zone list is empty. FillParams
                // reads this number to regroup the field columns.
                var seasonalityZonesCount = @params.SeasonalityZones.Count > 0 ? (int)@params.SeasonalityZones.Count : 1;
                args.Add(new XLStringArgument($"\"SeasonalityCount={seasonalityZonesCount}\""));
            }

            // These two flags are written only when false, and the two after them only when true.
            if (!@params.ShowSymbolDescriptions.Value)
            {
                args.Add(new XLStringArgument("\"ShowSymbolDescriptions=false\""));
            }

            if (!@params.MergeSymbolHeaders.Value)
            {
                args.Add(new XLStringArgument("\"MergeSymbolHeaders=false\""));
            }

            if (@params.ShowDeliveries.Value)
            {
                args.Add(new XLStringArgument("\"ShowDeliveries=true\""));
            }

            if (@params.ShowSymbols.Value)
            {
                args.Add(new XLStringArgument("\"ShowSymbols=true\""));
            }
            return FNDef.GetXLFunction(args);
            
        }

        /// <summary>
        /// Fills every data cell with an FNCell formula that refers to its headers by cell. It
        /// passes the symbol cell (row 0, first column of the symbol's span), the field cell (row
        /// 1, first column of the field's zone group), the data aggregation string and a time
        /// reference. Columns are walked symbol, field, zone, the same order FillColumnHeaders
        /// uses, so each formula lands under its own headers.
        /// </summary>
        protected override void FillReferenceValues(IXLCell[,] table, Int32 firstRow, Int32 firstColumn, XLTimeSeriesParamsView @params, CellAddress rootAddress)
        {
            // The root format fixes both row and column, while the header format fixes only the
            // column.
            const XLFormattedAddress.Format rootFormat = XLFormattedAddress.Format.AbsoluteColumn | XLFormattedAddress.Format.AbsoluteRow;
            const XLFormattedAddress.Format headerFormat = XLFormattedAddress.Format.AbsoluteColumn;

            var timelineCount = _snapshotTimeline.Length;
            var seasonalityZones = @params.Seasonality.Value ? @params.SeasonalityZones.Count : 1;

            for (var row = firstRow; row < timelineCount + firstRow; row++)
            {
                var col = firstColumn;
                foreach (var symbol in _symbolsWithFields)
                {
                    // Created once per symbol, so all of that symbol's columns refer to the same
                    // symbol cell.
                    var xlRootAddress = new XLFormattedAddress(headerFormat, 0, col);
                    foreach (var field in symbol.Value)
                    {
                        var xlHeaderRowAddress = new XLFormattedAddress(headerFormat, 1, col);
                        for (var _ = 0; _ < seasonalityZones; _++)
                        {
                            IXLArgument xlDataAggregationString = new XLStringArgument(@params.DataAggregationString.Value);
                            IXLArgument xlOffsetString;
                            {
                                {
                                    if (!@params.Seasonality.Value)
                                    {
                                        // In plain mode this is the fully absolute timeline cell
                                        // in this row, just left of the data.
                                        xlOffsetString = new XLFormattedAddress(rootFormat, row, firstColumn - 1);
                                    }
                                    else
                                    {
                                        // In seasonality mode this combines the timeline anchor
                                        // (last row for Ascending, first row for Descending), this
                                        // row's timeline cell, and the zone label just above the
                                        // data in this column.
                                        xlOffsetString = new XLConcatAddress(@params.Sort.Value == ESortDirection.Ascending ? firstRow + _snapshotTimeline.Length - 1 : firstRow, firstColumn - 1, row, firstColumn - 1, firstRow - 1, col);
                                    }
                                }

                                if (@params.DateType.Value == ETimeRefType.Default)
                                {
                                    table[row, col] = FNCell.GetXLFunction(
                                        xlRootAddress,
                                        xlHeaderRowAddress,
                                        xlDataAggregationString,
                                        xlOffsetString
                                    );
                                }
                                else
                                {
                                    // DateType goes in the seventh position, and the two arguments
                                    // between are left null.
                                    table[row, col] = FNCell.GetXLFunction(
                                        xlRootAddress,
                                        xlHeaderRowAddress,
                                        xlDataAggregationString,
                                        xlOffsetString,
                                        null,
                                        null,
                                        new XLValue<int>((int)@params.DateType.Value)
                                    );
                                }
                            }
                            // The column advances once per zone, per field and per symbol.
                            col++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same walk and time reference as FillReferenceValues, but passes the symbol and
        /// field as literal strings instead of header cell references, and never adds a DateType
        /// argument.
        /// </summary>
        protected override void FillNonReferenceValues(IXLCell[,] table, Int32 firstRow, Int32 firstColumn, XLTimeSeriesParamsView @params)
        {
            var seasonalityZones = @params.Seasonality.Value ? (int)@params.SeasonalityZones.Count : 1;

            var timelineCount = _snapshotTimeline.Length;
            for (var row = firstRow; row < timelineCount + firstRow; row++)
            {
                var col = firstColumn;
                foreach (var symbol in _symbolsWithFields)
                {
                    var symbolKey = symbol.Key;
                    foreach (var field in symbol.Value)
                    {
                        for (var _ = 0; _ < seasonalityZones; _++)
                        {
                            IXLArgument xlSymbol = new XLStringArgument(symbolKey);            
                            IXLArgument xlField = new XLStringArgument(field);
                            IXLArgument xlDataAggregationString = new XLStringArgument(@params.DataAggregationString.Value);
                            IXLArgument xlOffsetString;
                            {
                                {
                                    if (!@params.Seasonality.Value)
                                    {
                                        xlOffsetString = new XLFormattedAddress(XLFormattedAddress.Format.AbsoluteColumn | XLFormattedAddress.Format.AbsoluteRow, row, firstColumn - 1);
                                    }
                                    else
                                    {
                                        xlOffsetString = new XLConcatAddress(@params.Sort.Value == ESortDirection.Ascending ? firstRow + _snapshotTimeline.Length - 1 : firstRow, firstColumn - 1, row, firstColumn - 1, firstRow - 1, col);
                                    }
                                }

                                table[row, col] = FNCell.GetXLFunction(
                                    xlSymbol,
                                    xlField,
                                    xlDataAggregationString,
                                    xlOffsetString
                                );
                                col++;
                            }
                        }
                    }
                }
            }
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLTimeSeriesParams();
        }

        protected override XLPosition CreateXLPosition(String workbook, String worksheet, String cell)
        {
            return new XLPosition { Workbook = workbook, Worksheet = worksheet, Cell = cell };
        }

        protected override IParamsAndPosition<XLTimeSeriesParams> CreateParamsAndPosition(XLTimeSeriesParams parameters, XLPosition position)
        {
            return new TimeSeriesParamsAndPosition
            {
                Params = parameters,
                Position = position
            };
        }

        /// <summary>
        /// Reads positional arguments: 0 is the symbol header range, 1 the field names, 2 the data
        /// aggregation, 3 the start, 4 the end and 5 the intraday time range. Everything after
        /// these is returned. Field names are regrouped by SeasonalityCount, the aggregation text
        /// sets Aggregation and granularity, and the time arguments fill StartPeriod and EndPeriod.
        /// </summary>
        protected override IEnumerable<String> FillParams(XLTimeSeriesParams pluginParams, IList<String> arguments, Worksheet worksheet)
        {
            // Evaluated values, index-aligned with arguments. They are used where the raw text is
            // a reference or an expression rather than a literal.
            var parsed = arguments.Select(a => worksheet.Evaluate(a)).ToList();
            //Symbols\Fields are converted to KeyValue pair<SymbolName,CountFields>, secondary symbols are converted to KeyValue pair<SymbolName,1>
            IList<KeyValuePair<String, Int32>> symbolFields = XLUtility.GetParamsFromExcel(worksheet, arguments[0], AreSymbolHeadersMerged(arguments));

            // Field names
            var subRange = arguments[1];
            // A literal such as "A,B" is split on commas, while a valid range is read cell by cell
            // from the worksheet.
            var fieldNames = !XLGenParser.IsValidExcelRange(arguments[1])
                                 ? subRange?.Split(',').ToArray()
                                 : worksheet[(CellAddressRange)subRange].ToXLStringSupportsEmptyEnumerable().ToArray();
            var outputCount = 1;
            // With seasonality on, the text after "=" in the SeasonalityCount argument, minus its
            // closing quote, becomes outputCount, so "SeasonalityCount=3" in quotes yields 3. A
            // missing or unparsable count keeps 1.
            if (arguments.Where(x => x.ToLower().Contains("seasonality=true")).Any())
            {
                var xlSeasonalityCount = arguments.FirstOrDefault(x => x.ToLower().Contains("seasonalitycount="));
                if (!String.IsNullOrWhiteSpace(xlSeasonalityCount))
                {
                    xlSeasonalityCount = xlSeasonalityCount.Substring(xlSeasonalityCount.IndexOf("=") + 1);
                    xlSeasonalityCount = xlSeasonalityCount.Substring(0, xlSeasonalityCount.Length - 1);
                    var parseSucceeded = Int32.TryParse(xlSeasonalityCount, out var value);
                    if (parseSucceeded)
                    {
                        outputCount = value;
                    }
                }
            }
            var insertIndex = 0;
            // Each symbol's column count divided by outputCount gives its field count. Only the
            // first column of each zone group holds a name, so names are taken every
            // outputCount-th entry. Example: with 3 zones and S1 spanning 6 columns, the names
            // come from indices 0 and 3, and the next symbol starts at 6. Blank names are dropped
            // but still advance the index.
            foreach (var symbol in symbolFields)
            {
                var fieldList = new List<String>();
                for (var i = 0; i < symbol.Value / outputCount; i++)
                {
                    if(!String.IsNullOrWhiteSpace(fieldNames[insertIndex]))
                        fieldList.Add(fieldNames[insertIndex]);
                    insertIndex += outputCount;
                }

                pluginParams.SymbolList.Append(symbol.Key);
                var tStringArray = new TStringArray();
                tStringArray.AppendRange(fieldList);
                pluginParams.SymbolFieldsList.Append(tStringArray);
            }

            //Data Aggregation
            if (parsed[2] != null && parsed[2].IsTypeOf<String>())
            {
                var dataAggregation = parsed[2].AsTypeOf<String>().Replace("\"", "").Trim();
                if (!String.IsNullOrWhiteSpace(dataAggregation) && char.IsLetter(dataAggregation.First()))
                {
                    pluginParams.DataAggregationString.Set(dataAggregation);

                    // The leading letters choose the aggregation and the whole string is stored
                    // unchanged. An all-digit remainder then sets Minute or Hour: "I15" gives
                    // Minute 15, and "I120" gives Hour 2 because 120 is divisible by 60.
                    var firstCharacterRegex = String.Concat(dataAggregation.TakeWhile(x => char.IsLetter(x)));
                    pluginParams.Aggregation.Set(StringToAgregationConverter(firstCharacterRegex));
                    if (char.IsDigit(dataAggregation.Last()) && dataAggregation.SkipWhile(x => char.IsLetter(x)).All(x => char.IsDigit(x)))
                    {
                        var numberRegex = String.Concat(dataAggregation.SkipWhile(x => char.IsLetter(x)));
                        var amount = 0;
                        if (Int32.TryParse(numberRegex, out amount))
                        {
                            if((amount % 60) == 0)
                            {
                                pluginParams.OutputGranularityAmount.Set(amount / 60);
                                pluginParams.Aggregation.Set(EAggregation.Hour);
                            }
                            else
                            {
                                pluginParams.OutputGranularityAmount.Set(amount);
                                pluginParams.Aggregation.Set(EAggregation.Minute);
                            }
                        }
                    }
                }
            }
            else
            {
                // A missing or non-text aggregation argument means Day; GetRootFormula
                // writes an empty string for that case, so a save and re-read keep the same
                // setting.
                pluginParams.Aggregation.Set(EAggregation.Day);
            }

            // Only Hour and Minute count as intraday here. The flag is passed on when a start or
            // end DateTime is turned into a list node.
            var isIntraday = pluginParams.Aggregation.Value == EAggregation.Hour ||
                             pluginParams.Aggregation.Value == EAggregation.Minute;
            var timeParams = new List<IBaseNode>();
            // For the start, a parsed time expression wins, then an evaluated DateTime, then null.
            // The null still takes its slot, so the list always holds start, end and intraday
            // range in that order.
            var startPeriod = arguments.Count > 3 ? XLGenParser.GetTimeParams(arguments[3]) : null;
            if (startPeriod != null) //Null state
            {
                timeParams.Add(startPeriod);
            }
            else if (parsed.Count > 3 && parsed[3].IsTypeOf<DateTime>())
            {
                timeParams.Add(ListNode.CreateListNodeFromDateTime(parsed[3].AsTypeOf<DateTime>(), isIntraday));
            }
            else
            {
                timeParams.Add(null);
            }

            var endPeriod = arguments.Count > 4 ? XLGenParser.GetTimeParams(arguments[4]) : null;
            if (endPeriod != null)
            {
                timeParams.Add(endPeriod);
            }
            else if (parsed.Count > 4 && parsed[4].IsTypeOf<DateTime>())
            {
                timeParams.Add(ListNode.CreateListNodeFromDateTime(parsed[4].AsTypeOf<DateTime>(), isIntraday));
            }
            else
            {
                timeParams.Add(null);
            }

            // partial support -> only UDF TimeRange(e6,p6)
            IBaseNode intradayTimeRange = null;
            // A range reference is evaluated first and its value is parsed; any other text is
            // parsed as written.
            if (arguments.Count > 5)
            {
                if (XLGenParser.IsValidExcelRange(arguments[5]))
                {
                    intradayTimeRange = XLGenParser.GetTimeParams(parsed[5].ToString());
                }
                else
                {
                    intradayTimeRange = XLGenParser.GetTimeParams(arguments[5]);
                }
            }

            timeParams.Add(intradayTimeRange);

            // A start argument containing either range-definition function name turns on
            // AutomaticRefresh. It must be set here because ParseTimeRange receives the flag.
            if (arguments.Count > 3)
            {
                if (arguments[3].Contains(Helpers.GetEnumDescription(EExcelFunction.eRangeDef))
                    || arguments[3].Contains(Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef)))
                {
                    pluginParams.AutomaticRefresh.Set(true);
                }
            }

            UtilityTimeRange.ParseTimeRange(timeParams, pluginParams.StartPeriod, pluginParams.EndPeriod, pluginParams.AutomaticRefresh.Value);
            // The first six positional arguments are used up here, and everything after them is
            // returned.
            return arguments.Skip(6);
        }

        /// <summary>
        /// Maps the letter prefix to an aggregation; any prefix not listed falls back to Day. For
        /// example, "WA" from "WA5" gives WeekAvg.
        /// </summary>
        private EAggregation StringToAgregationConverter(String aggregation)
        {
            switch(aggregation)
            {
                case "S":
                    return EAggregation.Second;
                case "I":
                    return EAggregation.Minute;
                case "D":
                    return EAggregation.Day;
                case "W":
                    return EAggregation.Week;
                case "WA":
                    return EAggregation.WeekAvg;
                case "M":
                    return EAggregation.Month;
                case "MA":
                    return EAggregation.MonthAvg;
                case "Q":
                    return EAggregation.Quarter;
                case "Y":
                    return EAggregation.Year;
                default:
                    return EAggregation.Day;
            }
        }

        /// <summary>
        /// Pairs symbols and field lists by index, so the field list needs at least as many entries
        /// as the symbol list. Extra field lists are ignored.
        /// </summary>
        private IList<KeyValuePair<String, List<String>>> GetSymbolsWithFields(XLTimeSeriesParamsView @params)
        {
            var result = new List<KeyValuePair<String, List<String>>>();
            var fields = @params.SymbolFieldsList.AsEnumerable<TStringArray, TStringArrayView>().ToArray();
            var symbols = @params.SymbolList.GetStringArray();
            for (var i = 0; i <= symbols.Length - 1; i++)
            {
                result.Add(new KeyValuePair<String, List<String>>(symbols[i], fields[i].GetStringList()));
            }
            return result;
        }

        /// <summary>
        /// Sets the per-write state before base.Write runs the overrides that read it. Definitions
        /// are always replaced, snapshot values only when supplied, and the symbol/field pairs are
        /// rebuilt from wrParams.
        /// </summary>
        public override Boolean Write(XLPosition wrPosition, XLTimeSeriesParamsView wrParams, IDictionary<String, IFieldInfo> fieldDefinitions = null, IList<IList<Object>> snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            if (snapshotValues != null)
            {
                _snapshotValues = snapshotValues;
            }

            _symbolsWithFields = GetSymbolsWithFields(wrParams);

            return base.Write(wrPosition, wrParams);
        }

    }
}
