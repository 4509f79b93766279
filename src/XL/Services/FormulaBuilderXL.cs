/*
 * Turns a formula-builder request into an Excel block and reads it back. Validated parameters
 * drive the layout methods, which size the header rows and columns, fill the timeline and formula
 * headers, and fill data cells with either cell UDF calls or snapshot values. GetRootFormula
 * writes the anchoring definition call. FillParams parses that call back into parameters using the
 * same argument positions. The timeline and snapshot values are held in fields and read by every
 * fill step. Write stores per-call inputs, runs the base write, and then adjusts the timeline's
 * column width and number format in Excel.
 */
using LayoutT = XL.Services.FormulaBuilderXL.TLayout;

namespace XL.Services
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using DORLABEX.Base;
    using DORLABEX.Base.DataPoint;
    using DORLABEX.Base.Enums;
    using DORLABEX.Common;
    using XL.Common;
    using XL.Common.Enums;
    using XL.Common.Interfaces;
    using XL.Common.Params;
    using XL.Core;
    using XL.Core.Block;
    using XL.Core.Block.Components;
    using XL.Core.Block.Interfaces;

    #endregion

    /// <summary>
    /// Writes one block per request. Row 0 holds formula definitions and row 1 holds formula texts,
    /// plus row 2 for season zones when seasonality is on. Column 0 holds the timeline, and each
    /// formula takes one column per season. Most overrides recompute the season multiplier from the
    /// request view rather than caching it.
    /// </summary>
    public class FormulaBuilderXL : BaseXlUsingDlParams<XLFormulaBuilderParams, XLFormulaBuilderParamsView>
    {
        public const int DEFAULT_FORMULAS_PRECESION = 3;

        /// <summary>
        /// Set on each Write call. It is replaced even when the caller passes null.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        /// <summary>
        /// Rows of raw snapshot data. The constructor can supply them, and Write replaces them only
        /// when it is given a non-null list.
        /// </summary>
        private volatile IList<IList<object>> _snapshotValues;

        /// <summary>
        /// Set only through the constructors. Its length sets the number of data rows, and a null
        /// timeline produces zero rows.
        /// </summary>
        private volatile DateTime[] _timeline;

        #region UseExpressionBuilder

        protected override bool IsSnapshotDefault => true;

        protected override bool IsSnapshotFixed => false;

        private static bool UseExpressionBuilder
            => false;

        /// <summary>
        /// Picks the UDF for the root definition cell. Because UseExpressionBuilder returns false,
        /// the FormulaBuilder FNDef is the one called.
        /// </summary>
        private static IXLCell getXLDefFunction(IEnumerable<IXLArgument> args)
        {
            if (UseExpressionBuilder)
            {
                return XLUdfInfo.ExpressionBuilder.FNDef.GetXLFunction(args);
            }

            return XLUdfInfo.FormulaBuilder.FNDef.GetXLFunction(args);
        }

        /// <summary>
        /// Picks the timeline UDF in the same way as getXLDefFunction. With the flag false, the
        /// TimeSeries timeline function is used.
        /// </summary>
        private static IXLCell getXLTimelineFunction(params IXLArgument[] args)
        {
            if (UseExpressionBuilder)
            {
                return XLUdfInfo.ExpressionBuilder.FNTimelineCell.GetXLFunction(args);
            }

            return XLUdfInfo.TimeSeries.FNTimelineCell.GetXLFunction(args);
        }

        /// <summary>
        /// Every data cell built by the fill methods goes through this function, whatever the flag
        /// is.
        /// </summary>
        private static IXLCell getXLCellFunction(params IXLArgument[] args)
        {
            return XLUdfInfo.ExpressionBuilder.FNCell.GetXLFunction(args);
        }

        #endregion

        protected override EPluginType EPluginType
            => EPluginType.eFormula;

        protected override ELegacyPluginType ELegacyPluginType
            => ELegacyPluginType.eFormula;

        protected override EFsxlPluginType EFsxlPluginType
            => EFsxlPluginType.eFormula;

        public FormulaBuilderXL(IXLContextFactory xlContextFactory)
            : this(xlContextFactory, null, null)
        {
        }

        public FormulaBuilderXL(IXLContextFactory xlContextFactory, DateTime[] timeline)
            : this(xlContextFactory, timeline, null)
        {
        }

        public FormulaBuilderXL(IXLContextFactory xlContextFactory, DateTime[] timeline, IList<IList<object>> snapshotValues)
            : base(xlContextFactory)
        {
            _snapshotValues = snapshotValues;
            _timeline = timeline;
        }

        /// <summary>
        /// Reports every field name as a double, regardless of name or parameters.
        /// </summary>
        protected override IFieldInfo TryGetFieldDefinition(string name, XLFormulaBuilderParamsView @params)
        {
            return new FieldInfo { ValueType = typeof(double) };
        }

        /// <summary>
        /// Converts the params to their view so that both overloads share one set of checks.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLFormulaBuilderParams @params)
        {
            return Validate(ref errorMessage, @params.GetView());
        }

        public override bool Validate(ref string errorMessage, XLFormulaBuilderParamsView @params)
        {
            // An empty formula list is rejected before the base checks run, so base validation
            // never sees a request with no columns. Later layout code, such as the count loops in
            // FillColumnHeaders, relies on at least one formula.
            if (@params.Formulas.Count == 0)
            {
                errorMessage = "Formula list is empty.";
                return false;
            }
            else if (!base.Validate(ref errorMessage, @params))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Expands the formula list so that each formula repeats once per season zone, matching the
        /// column order. For example, formulas [A, B] with zones [Q1, Q2] give [A, A, B, B]. Index
        /// 3 returns B, and index 4 or more returns null.
        /// </summary>
        protected override string GetColumnName(int index, XLFormulaBuilderParamsView @params)
        {
            var formulas = @params.Formulas.GetStringList();
            if (@params.Seasonality.Value)
            {
                formulas = formulas.SelectMany(x => @params.SeasonalityZones.GetStringList().Select(sz => x)).ToList();
            }

            if (index < formulas.Count)
            {
                return formulas[index];
            }
            else
            {
                return null;
            }
        }

        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLFormulaBuilderParamsView @params)
        {
            // There are two header rows (definitions and formulas), plus a third for zone names
            // when seasonality is on.
            headerSpan = 2 + (@params.Seasonality.Value ? 1 : 0);

            var multiplier = @params.Seasonality.Value ? @params.SeasonalityZones.Count : 1;
            // The column count is formulas times zones. For example, 3 formulas with 4 zones give
            // 12 data columns, and without seasonality 3 formulas give 3. Null is returned because
            // FillColumnHeaders builds the header cells itself.
            count = (int)(multiplier * @params.Formulas.Count);
            return null;
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLFormulaBuilderParamsView @params)
        {
            headerSpan = 1;
            // There is one data row per timeline entry. A missing timeline gives zero rows instead
            // of throwing.
            count = _timeline != null ? _timeline.Length : 0;
            return null;
        }
        protected override IXLBlock FillRowHeaders(
                XLContext xlContext
                , CellAddress blockAddress
                , XLPosition xlPosition
                , IXLCell[,] values
                , int headerSpan
                , int rowOffset
                , IEnumerable<IXLCell> headers
                , XLFormulaBuilderParamsView rq)
                {
            var blockCollection = new XLBlockCollection();

            // An aggregation string beginning with "I" or "S" is treated as intraday. This choice
            // changes the date text pattern, the Excel functions used for snapshot dates, and the
            // number format applied below.
            var intraDay = !string.IsNullOrWhiteSpace(rq.FullAggregationString.Value) && (rq.FullAggregationString.Value.StartsWith("I") || rq.FullAggregationString.Value.StartsWith("S"));

            // In the non-seasonal branch, only Descending reverses order. The seasonal branch
            // tests for Ascending instead, so any other sort value counts as reversed there.
            var desc = rq.Sort.Value == ESortDirection.Descending;
            var cells = values;
            if (rq.Seasonality.Value && _timeline != null)
            {
                // With seasonality, the timeline is written as plain text labels such as "05 Mar"
                // or "14:30" rather than as dates. The "@" text format below keeps Excel from
                // converting them back into dates.
                IXLCell[,] dates = new XLValue<string>[_timeline.Length, 1];
                for (int i = 0; i < _timeline.Length; i++)
                {
                    // Ascending reads the timeline forward. Otherwise row i takes entry
                    // Length-i-1, so with 4 entries the first row shows the last entry.
                    dates[i, 0] = new XLValue<string>(_timeline[rq.Sort.Value == ESortDirection.Ascending ? i : _timeline.Length - i - 1].ToString(intraDay ? "HH:mm" : "dd MMM"));
                }

                blockCollection.Add(new XLPropertiesBlock(
                  new Core.Block.Components.XLProperties { NumberFormatLocal = @"@" },
                  xlContext,
                  new BlockSize(_timeline.Length, 1),
                  blockAddress?.Add(rowOffset, 0),
                  xlPosition.Worksheet,
                  xlPosition.Workbook)
                );

                blockCollection.Add(new XLValuesBlock(dates,
                  xlContext,
                  blockAddress?.Add(rowOffset, 0)
                  , xlPosition.Worksheet
                  , xlPosition.Workbook
                  ));
            }
            else if (_timeline != null)
            {
                for (int i = 0; i < _timeline.Length; i++)
                {
                    // Snapshot rows get literal DATE/TIME formulas built from the stored
                    // timestamps. Live rows instead get a timeline UDF that Excel evaluates.
                    if (rq.Base.IsSnapshot.Value)
                    {
                        var v = _timeline[desc ? _timeline.Length - i - 1 : i];

                        var date = new XLFunction("DATE",
                          new XLValue(v.Year),
                          new XLValue(v.Month),
                          new XLValue(v.Day));

                        var time = new XLFunction("TIME",
                          new XLValue(v.Hour),
                          new XLValue(v.Minute),
                          new XLValue(v.Second));

                        // For intraday data, DATE and TIME are summed into one serial date-time
                        // value. Otherwise only the DATE call is used.
                        cells[i + rowOffset, 0] = intraDay
                          ? new XLFunction("SUM", date, time)
                          : (IXLCell)date;
                    }
                    else
                    {
                        IXLArgument aggregationType = new XLStringArgument(rq.FullAggregationString.Value);
                        IXLArgument aggregationRange = new XLStringArgument(rq.RangeString.Value);
                        // This is the offset passed to the timeline UDF. For descending order the
                        // first row gets 0. For ascending order the first row gets Length-1. For
                        // example, with 5 entries ascending, rows 0 to 4 get offsets
                        // "4","3","2","1","0".
                        IXLArgument aggregationTime = new XLStringArgument(desc ? i.ToString() : (_timeline.Length - i - 1).ToString());

                        IXLCell fn;
                        if (UseExpressionBuilder)
                        {
                            var args = new XLStringArgument(ExpressionTimelineParserSvc.ToString(rq.Formulas.GetStringArray()));

                            fn = getXLTimelineFunction(
                              args,
                              aggregationType,
                              aggregationRange,
                              aggregationTime);
                        }
                        else
                        {
                            // The only difference from the branch above is that the serialized
                            // formula list goes through BreakLongExcelString before it becomes the
                            // argument.
                            var args = new XLStringArgument(CommonUtility.StringUtility.BreakLongExcelString(ExpressionTimelineParserSvc.ToString(rq.Formulas.GetStringArray())));

                            fn = getXLTimelineFunction(
                              args,
                              aggregationType,
                              aggregationRange,
                              aggregationTime);
                        }

                        cells[i + rowOffset, 0] = fn;
                    }
                }
            }

            // The date or date-time number format is applied only without seasonality, because the
            // seasonal branch already set its own text format.
            if (!rq.Seasonality.Value)
            {
                blockCollection.Add(new XLPropertiesBlock(
                new Core.Block.Components.XLProperties { NumberFormatLocal = intraDay ? rq.Base.DateFormat.Value + " " + rq.Base.TimeFormat.Value : rq.Base.DateFormat.Value },
                xlContext,
                new BlockSize(_timeline != null ? _timeline.Length : 0, 1),
                blockAddress?.Add(rowOffset, 0),
                xlPosition.Worksheet,
                xlPosition.Workbook)
              );
            }

            return blockCollection;
        }

        /// <summary>
        /// Strings starting with a digit or an apostrophe get a leading apostrophe, so Excel stores
        /// them as text. For example, "2020" becomes "'2020" and "'x" becomes "''x". Null or empty
        /// input is tested as a space, so it is returned unchanged.
        /// </summary>
        private string PrependTickIfNeeded(string val)
        {
            if (startsWithDigitOrTick(val))
            {
                return $"'{val}";
            }

            return val;
        }

        private bool startsWithDigitOrTick(string val)
        {
            var firstChar = string.IsNullOrEmpty(val) ? ' ' : val[0];
            return firstChar == '\'' || char.IsDigit(firstChar);
        }

        /// <summary>
        /// Each formula takes seasLen adjacent columns starting at column 1. Row 0 holds the
        /// definition, row 1 holds the formula text, and both are merged across the span. For
        /// example, 2 formulas with 3 zones place formula 0 across columns 1–3 and formula 1 across
        /// columns 4–6.
        /// </summary>
        protected override IXLBlock FillColumnHeaders(
            XLContext xlContext,
            CellAddress blockAddress,
            XLPosition xlPosition,
            IXLCell[,] values,
            int headerSpan,
            int colOffset,
            IEnumerable<IXLCell> headers,
            XLFormulaBuilderParamsView rq)
        {
            var blockCollection = new XLBlockCollection();

            var seasLenReal = rq.Seasonality.Value ? (int)rq.SeasonalityZones.Count : 1;
            var seasLen = seasLenReal;
            var j = 1;
            for (uint i = 0; i <= rq.Formulas.Count - 1; i++)
            {
                values[1, j] = new XLValue<string>(PrependTickIfNeeded(rq.Formulas.GetStringAt(i)));
                // Definitions are matched to formulas by index. A formula with no definition at
                // that index gets an empty header.
                values[0, j] = new XLValue<string>(PrependTickIfNeeded(rq.FormulaDefinitions.Count > i ? rq.FormulaDefinitions.GetStringAt(i) : string.Empty));
                // The extra columns of a span get empty strings, so every cell under the merged
                // area is set.
                for (var jw = 1; jw < seasLen; jw++)
                {
                    values[1, j + jw] = new XLValue<string>(string.Empty);
                    values[0, j + jw] = new XLValue<string>(string.Empty);
                }

                blockCollection.Add(new XLPropertiesBlock(
                    Merged,
                    xlContext,
                    new BlockSize(1, seasLen),
                    blockAddress?.Add(0, j),
                    xlPosition.Worksheet,
                    xlPosition.Workbook)
                );

                blockCollection.Add(new XLPropertiesBlock(
                    Merged,
                    xlContext,
                    new BlockSize(1, seasLen),
                    blockAddress?.Add(1, j),
                    xlPosition.Worksheet,
                    xlPosition.Workbook)
                );

                j += seasLen;
            }


            // Zone names are repeated under each formula in row 2. They are listed in zone order
            // for ascending sort and reversed otherwise. For example, zones [Q1, Q2] descending
            // give Q2, Q1 under every formula.
            if (rq.Seasonality.Value)
            {
                var l = 0;
                foreach (var item in rq.Formulas.GetStringArray())
                {
                    for (int k = 0; k <= seasLen - 1; k++)
                    {
                        values[2, 1 + l] =
                          new XLValue<string>(rq.SeasonalityZones.GetStringArray()[
                            rq.Sort.Value == ESortDirection.Ascending ? k : rq.SeasonalityZones.Count - k - 1]);
                        l++;
                    }
                }

            }

            return blockCollection;
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLFormulaBuilderParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition { Workbook = workbook, Worksheet = worksheet, Cell = cell };
        }

        protected override IParamsAndPosition<XLFormulaBuilderParams> CreateParamsAndPosition(XLFormulaBuilderParams parameters, XLPosition position)
        {
            return new FormulaBuilderParamsAndPosition { Params = parameters, Position = position };
        }

        /// <summary>
        /// Builds one cell UDF call per data cell that points at the header and timeline cells by
        /// address, so edits to those cells flow into the data. Columns go formula by formula, one
        /// column per season, which matches the header layout.
        /// </summary>
        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn,
          XLFormulaBuilderParamsView rq, CellAddress rootAddress)
        {
            const XLFormattedAddress.Format dataFormat
              = XLFormattedAddress.Format.RowRelative;

            const XLFormattedAddress.Format descriptionFormat
              = XLFormattedAddress.Format.ColumnRelative;

            var aggregation = new XLStringArgument(rq.FullAggregationString.Value);
            var seasonsCount = rq.Seasonality.Value
              ? (int)rq.SeasonalityZones.Count
              : 1;

            var columnHeaders = rq.Formulas.GetStringArray();
            if (_timeline == null)
            {
                return;
            }


            for (var rw = firstRow; rw < _timeline.Length + firstRow; rw++)
            {
                var ownColumn = firstColumn;
                foreach (var formula in columnHeaders)
                {
                    // This points at table row 1, which FillColumnHeaders fills with the formula
                    // text. The column-relative format keeps the row fixed while the column
                    // follows the cell.
                    var description = new XLFormattedAddress(descriptionFormat, 1, ownColumn);
                    for (var season = 0; season < seasonsCount; season++)
                    {
                        IXLArgument timeRange;
                        if (!rq.Seasonality.Value)
                        {
                            // Without seasonality, the time argument is the timeline cell in the
                            // same row, one column left of the first data column.
                            var data = new XLFormattedAddress(dataFormat, rw, firstColumn - 1);
                            timeRange = data;
                        }
                        else
                        {
                            // With seasonality, the address combines a span of timeline cells with
                            // the zone header cell above the first data row in this column. The
                            // span starts at the last timeline row for descending sort and at the
                            // first row otherwise, and ends at the current row.
                            var data = new XLConcatAddress((rq.Sort.Value == ESortDirection.Descending ? firstRow + _timeline.Length - 1 : firstRow), firstColumn - 1, rw, firstColumn - 1, firstRow - 1, ownColumn);
                            timeRange = data;
                        }

                        table[rw, ownColumn] = getXLCellFunction(description, aggregation, timeRange);
                        ownColumn++;
                    }
                }
            }
        }

        /// <summary>
        /// Matches FillReferenceValues, except that each cell carries the formula text itself
        /// instead of an address of the formula header. The results therefore do not depend on the
        /// header cells.
        /// </summary>
        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn,
          XLFormulaBuilderParamsView rq)
        {
            var seasonsCount = rq.Seasonality.Value
              ? (int)rq.SeasonalityZones.Count
              : 1;

            var aggregation = new XLStringArgument(rq.FullAggregationString.Value);
            var columnHeaders = rq.Formulas.GetStringArray();

            for (var rw = firstRow; rw < _timeline.Length + firstRow; rw++)
            {
                var ownColumn = firstColumn;
                foreach (var formula in columnHeaders)
                {
                    var description = new XLStringArgument(formula);
                    for (var season = 0; season < seasonsCount; season++)
                    {
                        IXLArgument timeRange;
                        if (!rq.Seasonality.Value)
                        {
                            var data = new XLFormattedAddress(XLFormattedAddress.Format.RowRelative, rw, firstColumn - 1);
                            timeRange = data;
                        }
                        else
                        {
                            var data = new XLConcatAddress((rq.Sort.Value == ESortDirection.Descending ? firstRow + _timeline.Length - 1 : firstRow), firstColumn - 1, rw, firstColumn - 1, firstRow - 1, ownColumn);
                            timeRange = data;
                        }

                        table[rw, ownColumn] = getXLCellFunction(description, aggregation, timeRange);
                        ownColumn++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the description row, starting one column right of the anchor. For example,
        /// offsets (0,0) with 2 formulas and 3 seasons give row 0, columns 1 to 6.
        /// </summary>
        private static XLRange getDescriptionRange(int rowOffset, int colOffset, int nFormulas, int nSeasons)
        {
            var start = new XLAddress(rowOffset, colOffset + 1);
            var end = new XLAddress(rowOffset, colOffset + nSeasons * nFormulas);
            return new XLRange(start, end);
        }

        private static XLRange getDescriptionRange(int rowOffset, int colOffset, XLFormulaBuilderParamsView rq)
        {
            var nSeasons = rq.Seasonality.Value ? (int)rq.SeasonalityZones.Count : 1;
            var nFormulas = (int)rq.Formulas.Count;
            return getDescriptionRange(rowOffset, colOffset, nFormulas, nSeasons);
        }

        /// <summary>
        /// Covers the same columns as the description range, one row lower.
        /// </summary>
        private static XLRange getFormulaRange(int rowOffset, int colOffset, int nFormulas, int nSeasons)
        {
            var start = new XLAddress(rowOffset + 1, colOffset + 1);
            var end = new XLAddress(rowOffset + 1, colOffset + nSeasons * nFormulas);
            return new XLRange(start, end);
        }

        private static XLRange getFormulaRange(int rowOffset, int colOffset, XLFormulaBuilderParamsView rq)
        {
            var nSeasons = rq.Seasonality.Value ? (int)rq.SeasonalityZones.Count : 1;
            var nFormulas = (int)rq.Formulas.Count;
            return getFormulaRange(rowOffset, colOffset, nFormulas, nSeasons);
        }

        /// <summary>
        /// Returns a single row starting at the anchor column and spanning timelineLength more
        /// columns.
        /// </summary>
        private static XLRange getTimelineRange(int rowOffset, int colOffset, int timelineLength)
        {
            var start = new XLAddress(rowOffset + 1, colOffset);
            var end = new XLAddress(rowOffset + 1, colOffset + timelineLength);
            return new XLRange(start, end);
        }

        /// <summary>
        /// Unknown aggregation becomes an empty argument. Otherwise the translator receives today's
        /// date by reference together with the count.
        /// </summary>
        private static XLStringArgument getAggregation(EAggregation aggType, int aggCount)
        {
            if (aggType == EAggregation.Unknown)
            {
                return new XLStringArgument(string.Empty);
            }

            var d = DateTime.Today;
            return new XLStringArgument(
              UtilityTimeRange.AggregationTranslator(aggType, ref d, aggCount));
        }

        /// <summary>
        /// The argument order here must match what the private FillParams reads back. Positions are
        /// 0 for definitions, 1 for formulas, 2 for aggregation, 3 and 4 for the from and to times,
        /// and 5 for bars. Base arguments follow from position 6.
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLFormulaBuilderParamsView rq)
        {
            var argList = new List<IXLArgument>();

            argList.Add(getDescriptionRange(rowOffset, colOffset, rq));
            argList.Add(getFormulaRange(rowOffset, colOffset, rq));

            var aggType = rq.AggregationType.Value;
            var aggCount = rq.AggregationCount.Value;
            argList.Add(getAggregation(aggType, aggCount));

            argList.Add(new XLValue<string>(rq.TimeRangeFromStr.Value));
            argList.Add(new XLValue<string>(rq.TimeRangeToStr.Value));
            // A bar count of 0 is written as an empty string, so an unset count leaves the
            // argument blank instead of "0".
            argList.Add(new XLValue<string>(rq.TimeRangeBars.Value != 0
              ? rq.TimeRangeBars.Value.ToString()
              : string.Empty));

            argList.AddRange(GetBaseXlRootFormulaStrings(rq).Select(x => new XLValue<string>(x)));

            // Each option below is written as a quoted "Name=Value" string only when it differs
            // from the value treated as its default. This keeps the generated call short.
            var fill = rq.Fill.Value;
            if (fill != EFill.None)
            {
                argList.Add(new XLStringArgument(string.Format("\"{0}={1}\"", "Fill", fill)));
            }

            var merge = rq.TimelineMerge.Value;
            if (merge != EMergeOption.Calendar)
            {
                argList.Add(new XLStringArgument(string.Format("\"{0}={1}\"", "TimelineMerge", merge)));
            }

            var sort = rq.Sort.Value;
            if (sort != ESortDirection.Descending)
            {
                argList.Add(new XLStringArgument(string.Format("\"{0}={1}\"", "Sort", sort)));
            }

            var title = rq.Title.Value;
            if (!string.IsNullOrWhiteSpace(title) && title != "Formula")
            {
                argList.Add(new XLStringArgument("\"" + "Title=" + title + "\""));
            }

            var intradayTimeRange = rq.IntradayTimeRange.Value;
            if (!string.IsNullOrWhiteSpace(intradayTimeRange))
            {
                argList.Add(new XLStringArgument("\"" + "IntradayTimeRange=" + intradayTimeRange + "\""));
            }

            var dayOfWeek = rq.DayOfWeek.Value;
            // A day-of-week or months string equal to the fixed value compared here is left out,
            // in the same way as other defaults.
            if (!string.IsNullOrWhiteSpace(dayOfWeek) && dayOfWeek != "1234560")
            {
                argList.Add(new XLStringArgument("\"" + "DayOfWeek=" + dayOfWeek + "\""));
            }

            var months = rq.Months.Value;
            if (!string.IsNullOrWhiteSpace(months) && months != "FGHJKMNQUVXZ")
            {
                argList.Add(new XLStringArgument("\"" + "Months=" + months + "\""));
            }

            if (rq.Seasonality.Value)
            {
                argList.Add(new XLStringArgument("\"" + "Seasonality=true" + "\""));
            }

            return getXLDefFunction(argList);
        }

        /// <summary>
        /// Rebuilds parameters from an existing root formula. The first two raw arguments are
        /// replaced by their evaluated string values. The private overload is then called with no
        /// worksheet, the arguments it leaves unread go to the base class, and Key is set last from
        /// the final aggregation and range strings, in the form "aggregation|range".
        /// </summary>
        public void FillParams(XLFormulaBuilderParams pluginParams, IEnumerable<string> arguments, string rootFormula)
        {
            var rootArgs = XLGenParser.GetRootParams(EPluginType, rootFormula, ELegacyPluginType, EFsxlPluginType);
            var evaluatedArgs = arguments.Select(it => new XLGeneric(it)).ToList();

            if (rootArgs.Count > 0 && evaluatedArgs.Count > 0)
            {
                rootArgs[0] = evaluatedArgs[0].AsTypeOf<string>();
            }
            if (rootArgs.Count > 1 && evaluatedArgs.Count > 1)
            {
                rootArgs[1] = evaluatedArgs[1].AsTypeOf<string>();
            }
            var toLoad = FillParams(pluginParams, evaluatedArgs, rootArgs, null);
            base.FillParams(pluginParams, toLoad, null);

            UI.Common.Utility.ManagersSharedHelper.PrepareDateTimeParamsForService(pluginParams);

            pluginParams.Key.Set($"{pluginParams.FullAggregationString.Value}|{pluginParams.RangeString.Value}");
        }

        protected override IEnumerable<string> FillParams(XLFormulaBuilderParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            // Evaluates each argument on the worksheet first, so the shared overload sees both raw
            // text and computed values.
            IList<XLGeneric> evaluatedArgs = arguments.Select(a => worksheet.Evaluate(a)).ToList();
            return FillParams(pluginParams, evaluatedArgs, arguments, worksheet);
        }
        private IEnumerable<string> FillParams(XLFormulaBuilderParams pluginParams, IList<XLGeneric> evaluatedArgs, IList<string> arguments, Worksheet worksheet)
        {
            // An argument that is a valid range is read from the worksheet cells. Otherwise it is
            // split on '|'. For example, "Spread|Ratio" gives two entries.
            var names = XLGenParser.IsValidExcelRange(arguments[0]) ? worksheet[(CellAddressRange)arguments[0]]?.ToArray() : arguments[0]?.Split('|');
            var formulas = XLGenParser.IsValidExcelRange(arguments[1]) ? worksheet[(CellAddressRange)arguments[1]]?.ToArray() : arguments[1]?.Split('|');
            if (formulas != null)
            {
                for (int i = 0; i < formulas.Length; i++)
                {
                    var formula = formulas[i].ToXLString();
                    // Blank formulas are skipped. A definition is appended only together with its
                    // formula, so both lists stay index-aligned. Missing names become empty
                    // strings.
                    if (!string.IsNullOrWhiteSpace(formula))
                    {
                        pluginParams.Formulas.Append(formula);
                        pluginParams.FormulaDefinitions.Append(
                          names != null && names.Length >= i + 1 ? names[i].ToXLString() : string.Empty);
                    }
                }
            }

            if (evaluatedArgs[2] != null && evaluatedArgs[2].IsTypeOf<string>())
            {
                var function = evaluatedArgs[2].AsTypeOf<string>().Replace("\"", "").Trim();
                // The aggregation text is used only if it starts with a letter after quotes are
                // removed and it is trimmed. Otherwise AggregationType is left as it was.
                if (!string.IsNullOrWhiteSpace(function) && char.IsLetter(function.First()))
                {
                    pluginParams.DataAggregationString.Set(function);

                    // Only the leading letters are passed to GetAggregation to set the type and
                    // count.
                    var strFunc = new string(function.TakeWhile(x => char.IsLetter(x)).ToArray());

                    EAggregation type = EAggregation.Unknown;
                    int count;
                    UtilityTimeRange.GetAggregation(strFunc, out type, out count);
                    pluginParams.AggregationType.Set(type);

                    // If the text after the letters is all digits, the number overrides the type.
                    // Multiples of 60 become hours, so "M120" gives Hour with count 2. Other
                    // values become minutes, so "M45" gives Minute with count 45. Any letter
                    // prefix takes this path.
                    if (char.IsDigit(function.Last()))
                    {
                        if (function.SkipWhile(x => char.IsLetter(x)).All(x => char.IsDigit(x)))
                        {
                            var strAgg = new string(function.SkipWhile(x => char.IsLetter(x)).ToArray());

                            var intAgg = 0;
                            if (int.TryParse(strAgg, out intAgg))
                            {
                                if (intAgg % 60 == 0)
                                {
                                    pluginParams.AggregationCount.Set(intAgg / 60);
                                    pluginParams.AggregationType.Set(EAggregation.Hour);
                                }
                                else
                                {
                                    pluginParams.AggregationCount.Set(intAgg);
                                    pluginParams.AggregationType.Set(EAggregation.Minute);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A non-string or missing aggregation argument resets the type to Unknown.
                pluginParams.AggregationType.Set(EAggregation.Unknown);
            }
            var aggIsIntraday = pluginParams.AggregationType.Value == EAggregation.Hour || pluginParams.AggregationType.Value == EAggregation.Minute;

            var timeParamsList = new List<IBaseNode>();
            // The start time is taken from the argument text first, then from an evaluated date.
            // If neither works, null is added so that the start, end and third entries keep fixed
            // positions in the list.
            var timeNode = arguments.Count > 3 ? XLGenParser.GetTimeParams(arguments[3]) : null;
            if (timeNode != null)
            {
                timeParamsList.Add(timeNode);
            }
            else
            {
                if (evaluatedArgs.Count > 3 && evaluatedArgs[3].IsTypeOf<DateTime>())
                {
                    // The intraday flag decides how the date is turned into a time node. It is
                    // based on the final aggregation type, so it must be computed after the
                    // aggregation parsing above.
                    timeParamsList.Add(ListNode.CreateListNodeFromDateTime(evaluatedArgs[3].AsTypeOf<DateTime>(), aggIsIntraday));
                }
                else
                {
                    timeParamsList.Add(null);
                }
            }

            var timeNode2 = arguments.Count > 4 ? XLGenParser.GetTimeParams(arguments[4]) : null;
            if (timeNode2 != null)
            {
                timeParamsList.Add(timeNode2);
            }
            else
            {
                if (evaluatedArgs.Count > 4 && evaluatedArgs[4].IsTypeOf<DateTime>())
                {
                    timeParamsList.Add(ListNode.CreateListNodeFromDateTime(evaluatedArgs[4].AsTypeOf<DateTime>(), aggIsIntraday));
                }
                else
                {
                    timeParamsList.Add(null);
                }
            }
            IBaseNode node = null;
            if (arguments.Count > 5)
            {
                // For a range argument, the evaluated cell value is parsed instead of the address
                // text.
                node = XLGenParser.IsValidExcelRange(arguments[5])
                    ? XLGenParser.GetTimeParams(evaluatedArgs[5].ToString())
                    : XLGenParser.GetTimeParams(arguments[5]);
            }

            timeParamsList.Add(node);

            if (arguments.Count > 3)
            {
                // A start argument that contains the range-definition function name turns on
                // automatic refresh. This must come before ParseTimeRange, which receives that
                // flag.
                if (arguments[3].Contains(Helpers.GetEnumDescription(EExcelFunction.eRangeDef)) ||
                    arguments[3].Contains(Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef)))
                {
                    pluginParams.AutomaticRefresh.Set(true);
                }
            }

            UtilityTimeRange.ParseTimeRange(timeParamsList, pluginParams.StartPeriod, pluginParams.EndPeriod, pluginParams.AutomaticRefresh.Value);

            // Positions 0 to 5 are used here, and the rest are returned for the base class to
            // parse.
            return arguments.Skip(6);
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn,
          XLFormulaBuilderParamsView @params)
        {
            // Column 0 of each snapshot row is not written, so data columns are taken from index 1
            // on.
            if (_snapshotValues != null)
            {
                var seasonsCount = @params.Seasonality.Value
                    ? (int)@params.SeasonalityZones.Count
                    : 1;

                var currentColumn = firstColumn;

                for (var col = 1; col < _snapshotValues.First().Count; col++)
                {
                    var values = _snapshotValues.Select(x => x[col]).ToList();
                    // Each column is capped at timeline length times season count. It is reversed
                    // for descending sort and then filled season by season. For example, with 3
                    // timeline rows and 2 seasons, values v0–v2 fill the first season column and
                    // v3–v5 fill the second. Cells beyond the available values are left untouched.
                    values = values.Take(_timeline.Length * seasonsCount).ToList();
                    if (@params.Sort.Value == ESortDirection.Descending)
                    {
                        values.Reverse();
                    }

                    int k = 0;
                    for (var sn = 0; sn < seasonsCount; sn++)
                        for (var ts = 0; ts < _timeline.Length; ts++)
                            if (k < values.Count)
                            {
                                table[ts + firstRow, sn + currentColumn] = new XLValue(values[k++]);
                            }

                    // Each snapshot column takes one table column per season, so the next snapshot
                    // column starts seasonsCount columns later.
                    currentColumn += seasonsCount;
                }
            }
        }


        /// <summary>
        /// Works only inside Excel and only for live, non-snapshot blocks. It writes the current
        /// time into the timeline cell, copies the number format from the next cell in the timeline
        /// direction, autofits the column, and then clears both value and format again. The column
        /// ends up wide enough for a date.
        /// </summary>
        private void fixRealTimeTimelineWidth(XLPosition wrPosition, XLFormulaBuilderParamsView wrParams)
        {
            if (!Helpers.IsInExcelProcess())
            {
                return;
            }

            if (wrParams.Base.IsSnapshot.Value)
            {
                return;
            }

            var pointFromWhereToLookForTimeline =
              wrPosition != null ? new XLEasyCell(wrPosition) : XLLinkRange.GetActiveCell().EasyCell;

            // This is true when the plot is vertical without VerticalAsDefault, or horizontal with
            // VerticalAsDefault set. In those cases the method moves right instead of down.
            var isPlottedVertically = wrParams.Base.Plot.Value == EPlotDirection.Vertical &&
                                      !wrParams.Base.VerticalAsDefault.Value ||
                                      wrParams.Base.VerticalAsDefault.Value &&
                                      wrParams.Base.Plot.Value == EPlotDirection.Horizontal;

            XLEasyCell toEvaluate;
            if (isPlottedVertically)
            {
                pointFromWhereToLookForTimeline.MoveRight(1);
                toEvaluate = pointFromWhereToLookForTimeline.GetMovedRight(1);
            }
            else
            {
                pointFromWhereToLookForTimeline.MoveDown(1);
                toEvaluate = pointFromWhereToLookForTimeline.GetMovedDown(1);
            }

            var timelineIsIntraday =
              EAggregationUtil.IsIntraday(wrParams.AggregationType.Value);

            // Failures while touching Excel are caught here, so Write still returns the base
            // result.
            try
            {
                pointFromWhereToLookForTimeline.Value = DateTime.Now;
                pointFromWhereToLookForTimeline.NumberFormat = toEvaluate.NumberFormat;
                using (var xlRange = new XLLinkRange(pointFromWhereToLookForTimeline))
                using (var columns = xlRange.GetColumns())
                {
                    columns.AutoFit();
                }

                pointFromWhereToLookForTimeline.Value = "";
                pointFromWhereToLookForTimeline.NumberFormat = null;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Applies the configured timeline number format to the timeline cells. This happens only
        /// in Excel and only when the timeline has entries.
        /// </summary>
        private void fixTimelineFormat(XLPosition wrPosition, XLFormulaBuilderParamsView wrParams)
        {
            if (!Helpers.IsInExcelProcess())
            {
                return;
            }

            if (_timeline == null || _timeline.Length == 0)
            {
                return;
            }

            var pointFromWhereToLookForTimeline =
              wrPosition != null ? new XLEasyCell(wrPosition) : XLLinkRange.GetActiveCell().EasyCell;

            var isPlottedVertically = wrParams.Base.Plot.Value == EPlotDirection.Vertical &&
                                      !wrParams.Base.VerticalAsDefault.Value ||
                                      wrParams.Base.VerticalAsDefault.Value &&
                                      wrParams.Base.Plot.Value == EPlotDirection.Horizontal;

            var timelineLength = _timeline.Length;
            XLEasyBlock easyBlock;
            if (isPlottedVertically)
            {
                // The offset of two steps skips the two header cells to reach the first timeline
                // value. The block spans timelineLength cells along the plot direction.
                pointFromWhereToLookForTimeline.MoveRight(2);

                easyBlock = new XLEasyBlock(pointFromWhereToLookForTimeline, 1, timelineLength);
            }
            else
            {
                pointFromWhereToLookForTimeline.MoveDown(2);
                easyBlock = new XLEasyBlock(pointFromWhereToLookForTimeline, timelineLength, 1);
            }

            var timelineIsIntraday =
              EAggregationUtil.IsIntraday(wrParams.AggregationType.Value);

            var strNumberFormat = CommonPluginSettings.CurrentSettings.GetSafeTimelineFormat(timelineIsIntraday);

            // As in the width fix-up, an exception from setting the format is caught and does not
            // affect Write's result.
            try
            {
                easyBlock.StrNumberFormat = strNumberFormat;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The stored fields must be set before base.Write, because the fill overrides read them
        /// during the write. Both fix-ups run after it, since they work on cells that the write has
        /// just produced.
        /// </summary>
        public override bool Write(XLPosition wrPosition
          , XLFormulaBuilderParamsView wrParams
          , IDictionary<string, IFieldInfo> fieldDefinitions = null
          , IList<IList<object>> snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            if (snapshotValues != null)
            {
                _snapshotValues = snapshotValues;
            }

            var retVal = base.Write(wrPosition, wrParams);

            //fix timeline column width if needed
            fixRealTimeTimelineWidth(wrPosition, wrParams);

            //fix timeline format if needed
            fixTimelineFormat(wrPosition, wrParams);

            return retVal;
        }

        #region TLayout
        /// <summary>
        /// Gives the block's rectangles relative to its top-left cell. The description row is row 0
        /// from column 1, the formula row is row 1 from column 1, the timeline is column 0 from row
        /// 2, and the data starts at row 2, column 1. Data width is formulas times seasons.
        /// </summary>
        public struct TLayout
        {
            public int FormulaCount;
            public int SeasonCount;

            public TLayout(XLFormulaBuilderParamsView rq, int timelineLength = 0)
            {
                FormulaCount = (int)rq.Formulas.Count;
                // Without seasonality each formula counts as one season, so the width still equals
                // the formula count.
                SeasonCount = rq.Seasonality.Value ? (int)rq.SeasonalityZones.Count : 1;
            }

            public TXLRect GetDescriptionRect(TXLPoint topLeft)
            {
                TXLPoint start = topLeft.Move(0, 1);
                var size = new TXLSize(1, FormulaCount * SeasonCount);
                return new TXLRect(start, size);
            }

            public TXLRect GetFormulaRect(TXLPoint topLeft)
            {
                var nextPoint = topLeft.Move(1, 1);
                var size = new TXLSize(1, FormulaCount * SeasonCount);
                return new TXLRect(nextPoint, size);
            }

            public TXLRect GetTimelineRect(TXLPoint topLeft, int timelineLength)
            {
                var nextPoint = topLeft.Move(2, 0);
                var size = new TXLSize(timelineLength, 1);
                return new TXLRect(nextPoint, size);
            }

            public TXLRect GetDataRect(TXLPoint topLeft, int timelineLength)
            {
                var nextPoint = topLeft.Move(2, 1);
                var size = new TXLSize(timelineLength, FormulaCount * SeasonCount);
                return new TXLRect(nextPoint, size);
            }

            private bool verifyDataColumnIndex(int formulaIndex, int seasonIndex)
            {
                return 0 <= formulaIndex && formulaIndex < FormulaCount &&
                       0 <= seasonIndex && seasonIndex < SeasonCount;
            }

            /// <summary>
            /// Returns the data column of one formula and season, or Empty for out-of-range
            /// indices. The shift is formulaIndex*SeasonCount+seasonIndex+1 from the timeline
            /// column. For example, with 3 seasons, formula 1 and season 2 give a shift of 6.
            /// </summary>
            public TXLRect GetDataColumnRect(TXLPoint topLeft, int timelineLength, int formulaIndex, int seasonIndex = 0)
            {
                if (!verifyDataColumnIndex(formulaIndex, seasonIndex))
                {
                    return TXLRect.Empty;
                }

                var shift = formulaIndex * SeasonCount + seasonIndex + 1;
                return GetTimelineRect(topLeft, timelineLength).Move(0, shift);
            }
        }
        #endregion
    }

}
