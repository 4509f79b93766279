/*
 * Lays out a time-and-sales table on an Excel sheet. FillParams parses the formula's arguments
 * into symbols, per-symbol fields and a time range, and GetRootFormula rebuilds the formula from
 * those params. The layout overrides build a header grid of symbol, field and optional description
 * rows, a timestamp column with a date-time format, and snapshot values copied cell for cell.
 * These overrides share _symbolsWithFields, _snapshotValues and _fieldDefinitions, so
 * Validate(params), Write, WriteHeaders or WriteFormats must set that state before the base class
 * runs its layout callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using static XL.Common.ZeroFields;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
    public class TimeAndSalesXL_V2 : BaseXlUsingDlParams<XLTimeAndSalesParams, XLTimeAndSalesParamsView>
    {
        public const int DEFAULT_TIMEANDSALES_PRECESION = 3;

        /// <summary>
        /// Row-by-column values copied as is into the table; its row count also sets the row header
        /// count and the height of the timestamp format block. When it is null, the counts are
        /// zero.
        /// </summary>
        private object[,] _snapshotValues;
        private IDictionary<string, IFieldInfo> _fieldDefinitions;
        /// <summary>
        /// Each symbol paired with its own fields, in order. Flattening the lists gives the data
        /// columns, so column 1 holds the first field of the first symbol.
        /// </summary>
        private IList<KeyValuePair<string, List<string>>> _symbolsWithFields;    // pair(s) separated for multiple fields

        protected override bool IsSnapshotDefault => true; //NOTE: snapshots are only param for now.
        protected override bool IsSnapshotFixed => true;

        protected override EPluginType EPluginType => EPluginType.eTimeAndSales;
        protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eTimeAndSales;
        protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eTimeAndSales;

        public TimeAndSalesXL_V2(IXLContextFactory xlContextFactory) : base(xlContextFactory)
        {
        }

        public TimeAndSalesXL_V2(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues) : base(xlContextFactory)
        {
            // The nested lists are read through the proxy's Matrix, the 2D array that
            // FillSnapshotValues and the row counts use.
            _snapshotValues = new CoreListOfListsProxy(snapshotValues).Matrix;
        }

        public TimeAndSalesXL_V2(IXLContextFactory xlContextFactory, object[,] snapshotValues)
            : base(xlContextFactory)
        {
            _snapshotValues = snapshotValues;
        }

        /// <summary>
        /// Fails on an empty symbol list, or on any symbol with zero fields, before the base checks
        /// run. Reads _symbolsWithFields, which the overload taking the full params fills first.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLTimeAndSalesParamsView @params)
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

        public override bool Validate(ref string errorMessage, XLTimeAndSalesParams @params)
        {
            // Must come before the view overload, which reads this field rather than the params.
            _symbolsWithFields = GetSymbolsWithFields(@params.GetView());

            return Validate(ref errorMessage, @params.GetView());
        }

        protected override IFieldInfo TryGetFieldDefinition(string name, XLTimeAndSalesParamsView @params)
        {
            IFieldInfo fType = null;

            // When no definitions were supplied, the null-conditional skips the lookup and null is
            // returned.
            _fieldDefinitions?.TryGetValue(name, out fType);

            return fType;
        }

        /// <summary>
        /// ShowZero applies only to volume fields. For every other cell, ShowNA decides, so a
        /// non-volume column gets NA even when ShowZero is on.
        /// </summary>
        protected override ECellFormatType GetCellFormatType(int row, int column, XLTimeAndSalesParamsView @params)
        {
            if (@params.Base.ShowZero.Value)
            {
                // Column 0 is the timestamp column, so the field is looked up as the column name,
                // which is null there.
                var fieldName = GetColumnName(column, @params);

                if (VolumeFields.Contains(fieldName))
                {
                    return ECellFormatType.Zero;
                }
            }

            if (@params.Base.ShowNA.Value)
            {
                return ECellFormatType.NA;
            }

            return ECellFormatType.None;
        }

        /// <summary>
        /// The first two arguments are ranges over the symbol row and the field row, one cell per
        /// flattened field, starting one column right of the root. Example: with symbols holding 2
        /// and 1 fields and the root at (r,c), the ranges are (r,c+1)-(r,c+3) and
        /// (r+1,c+1)-(r+1,c+3). Then come the from/to strings, the bar count, the base strings, and
        /// the optional named options as quoted "Name=value" strings.
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLTimeAndSalesParamsView @params)
        {
            var args = new List<IXLArgument>
            {
                new XLRange(new XLAddress(rowOffset, colOffset + 1), new XLAddress(rowOffset, colOffset + _symbolsWithFields.SelectMany(x => x.Value).Count())),
                new XLRange(new XLAddress(rowOffset + 1, colOffset + 1), new XLAddress(rowOffset + 1, colOffset + _symbolsWithFields.SelectMany(x => x.Value).Count())),
                new XLValue<string>(@params.TimeRangeFromStr.Value),
                new XLValue<string>(@params.TimeRangeToStr.Value),
                new XLValue<string>(@params.TimeRangeBars.Value == 0 ? string.Empty : @params.TimeRangeBars.Value.ToString())
            };

            args.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));

            if (!string.IsNullOrWhiteSpace(@params.PriceFilter.Value))
            {
                // Outer quotes are stripped first so the value does not end up quoted twice inside
                // the "PriceFilter=..." string.
                args.Add(new XLStringArgument("\"PriceFilter=" + RemoveQuotes(@params.PriceFilter.Value) + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.SizeFilter.Value))
            {
                args.Add(new XLStringArgument("\"SizeFilter=" + RemoveQuotes(@params.SizeFilter.Value) + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.ValueFilter.Value))
            {
                args.Add(new XLStringArgument("\"ValueFilter=" + RemoveQuotes(@params.ValueFilter.Value) + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.BrokerID.Value))
            {
                args.Add(new XLStringArgument("\"BrokerID=" + RemoveQuotes(@params.BrokerID.Value) + "\""));
            }

            // Only 1 to 6 have names. Any other positive value yields "TypeFilter=" with an empty
            // name.
            if (@params.TypeFilter.Value > 0)
            {
                args.Add(new XLStringArgument("\"TypeFilter=" + TypeFilterToString(@params.TypeFilter.Value) + "\""));
            }

            var view = @params.View.Value;
            // LONG is left out as the default view. ConditionsLogic below does the same with OR.
            if (!string.IsNullOrWhiteSpace(view) && view != "LONG")
            {
                args.Add(new XLStringArgument("\"View=" + view + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.ConditionsFilter.Value))
            {
                // Unlike the filters above, this value is not passed through RemoveQuotes.
                args.Add(new XLStringArgument("\"ConditionsFilter=" + @params.ConditionsFilter.Value + "\""));
            }

            var conditionsLogic = @params.ConditionsLogic.Value;
            if (!string.IsNullOrWhiteSpace(conditionsLogic) && conditionsLogic != "OR")
            {
                args.Add(new XLStringArgument("\"ConditionsLogic=" + conditionsLogic + "\""));
            }

            // Only the false case is written; true leaves the option out.
            if (!@params.ShowSymbolDescriptions.Value)
            {
                args.Add(new XLStringArgument("\"ShowSymbolDescriptions=false\""));
            }

            return XLUdfInfo.TimeAndSales.FNDef.GetXLFunction(args);
        }

        /// <summary>
        /// Strips one pair of outer quotes, so "\"ABC\"" becomes "ABC". A lone quote both starts
        /// and ends with a quote, has length 1, and so gives an empty string. Unquoted values come
        /// back unchanged.
        /// </summary>
        private string RemoveQuotes(string value)
        {
            if (!string.IsNullOrWhiteSpace(value) && value.StartsWith("\"") && value.EndsWith("\""))
            {
                return value.Length > 1 ? value.Substring(1, value.Length - 2) : string.Empty;
            }

            return value;
        }

        protected override string GetColumnName(int index, XLTimeAndSalesParamsView @params)
        {
            var values = _symbolsWithFields.SelectMany(x => x.Value).ToList();

            // Column 0 is the timestamp column, so data columns index the flattened list from 1.
            // Indexes out of range return null.
            if (index >= 1 && index <= values.Count)
            {
                return values[index - 1];
            }

            return null;
        }

        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLTimeAndSalesParamsView @params)
        {
            // The header rows are the symbol row and the field row, plus a description row when
            // enabled; the bool converts to 0 or 1. The count is 1 for the timestamp column plus
            // one per field. The headers are null because FillColumnHeaders builds its own cells.
            headerSpan = 2 + Convert.ToInt32(@params.ShowSymbolDescriptions.Value);
            count = 1 + _symbolsWithFields.SelectMany(x => x.Value).ToList().Count;

            return null;
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLTimeAndSalesParamsView @params)
        {
            // There are no row header cells. The count matches the snapshot rows, so the layout
            // reserves one row per snapshot row.
            headerSpan = 0;
            count = SnapshotRowCount;
            return null;
        }

        private int SnapshotRowCount => _snapshotValues?.GetLength(0) ?? 0;

        private int SnapshotColCount => _snapshotValues?.GetLength(1) ?? 0;

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params)
        {
        }

        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params, CellAddress rootAddress)
        {
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params)
        {
            // Copies the snapshot offset by firstRow and firstColumn. The table must extend at
            // least that far.
            for (int i = 0; i < SnapshotRowCount; i++)
            {
                for (int j = 0; j < SnapshotColCount; j++)
                {
                    table[i + firstRow, j + firstColumn] = new XLValue(_snapshotValues[i, j]);
                }
            }
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLTimeAndSalesParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition
            {
                Workbook = workbook,
                Worksheet = worksheet,
                Cell = cell
            };
        }

        protected override IParamsAndPosition<XLTimeAndSalesParams> CreateParamsAndPosition(XLTimeAndSalesParams parameters, XLPosition position)
        {
            return new TimeAndSalesParamsAndPosition
            {
                Params = parameters,
                Position = position
            };
        }

        /// <summary>
        /// Builds a grid with one column per field: row 0 holds the symbol, row 1 the field name,
        /// row 2 the description. Only the field loop advances i, so the symbol and description
        /// land in the first column of their group. A symbol with several fields gets merged cells
        /// across its group. Example: A with Last and Size, and B with Last, give row 0 = A, null,
        /// B and row 1 = Last, Size, Last, with a merge two columns wide at offset 1.
        /// </summary>
        protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, XLTimeAndSalesParamsView @params)
        {

            var blockGroup = new XLBlockCollection();

            var tableValues = @params.ShowSymbolDescriptions.Value ? new IXLCell[3, _symbolsWithFields.SelectMany(x => x.Value).ToList().Count] : new IXLCell[2, _symbolsWithFields.SelectMany(x => x.Value).ToList().Count];
            var i = 0;
            var descCounter = -1;
            foreach (var item in _symbolsWithFields)
            {
                if (item.Value.Count > 1) //NOTE: for more fields
                {
                    // The 1 + i offset skips the timestamp column; i is the first column of this
                    // symbol's group.
                    blockGroup.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, item.Value.Count), blockAddress?.Add(0, 1 + i), xlPosition.Worksheet, xlPosition.Workbook));

                    if (@params.ShowSymbolDescriptions.Value)
                    {
                        blockGroup.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, item.Value.Count), blockAddress?.Add(2, 1 + i), xlPosition.Worksheet, xlPosition.Workbook));
                    }
                }

                tableValues[0, i] = new XLValue<string>(item.Key);

                if (@params.ShowSymbolDescriptions.Value)
                {
                    descCounter++;
                    // Descriptions are indexed by symbol order, not by column. A symbol with no
                    // matching entry gets an empty string.
                    string symbolDescription = @params.SymbolDescriptionList.Count > descCounter ? @params.SymbolDescriptionList.GetStringArray()[descCounter] : string.Empty;
                    string text = !string.IsNullOrWhiteSpace(symbolDescription) ? symbolDescription : string.Empty;
                    tableValues[2, i] = new XLValue<string>(text);
                }

                foreach (var fieldName in item.Value)
                {
                    tableValues[1, i++] = new XLValue<string>(fieldName);
                }
            }

            // The values block goes in at index 0, ahead of the merge blocks already in the
            // collection.
            blockGroup.Insert(0, new XLValuesBlock(tableValues, xlContext, blockAddress?.Add(0, 1), xlPosition.Worksheet, xlPosition.Workbook));

            return blockGroup;
        }

        protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, XLTimeAndSalesParamsView @params)
        {
            var props = new XLProperties();
            // The timestamp format joins the date format and the time format with a space. It
            // covers one column as tall as the snapshot, starting at rowOffset.
            props.NumberFormat = @params.Base.DateFormat.Value + " " + @params.Base.TimeFormat.Value;

            return new XLPropertiesBlock(props, xlContext, new BlockSize(SnapshotRowCount, 1), blockAddress?.Add(rowOffset, 0), xlPosition.Worksheet, xlPosition.Workbook);
        }

        /// <summary>
        /// Expects argument 0 to give symbols with field counts, 1 the field names (a range or a
        /// comma list), 2 the start time, 3 the end time, and an optional 4 the bars; named options
        /// follow. Fields are taken in order by each symbol's count. Example: A with count 2 and B
        /// with count 1, over Last, Size, Bid, give A → [Last, Size] and B → [Bid]. Once the fields
        /// run out, later symbols get shorter lists. Arguments from index 5 on are returned.
        /// </summary>
        protected override IEnumerable<string> FillParams(XLTimeAndSalesParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            //symbol and fields
            var symbolCountWithFields = XLUtility.GetParamsFromExcel(worksheet, arguments[0], true);

            var fieldParameters = XLGenParser.IsValidExcelRange(arguments[1]) ? worksheet[(CellAddressRange)arguments[1]].ToXLStringSupportsEmptyEnumerable() : arguments[1]?.Split(',');

            var symbolFieldInfo = fieldParameters.ToArray();

            var count = 0;

            foreach (var item in symbolCountWithFields)
            {
                var newList = new TStringArray();
                for (int i = 0; i < item.Value; i++)
                {
                    // Stops taking fields once every field name has been used.
                    if (count < symbolFieldInfo.Count())
                    {
                        newList.Append(symbolFieldInfo[count++]);
                    }
                }

                pluginParams.SymbolList.Append(item.Key);
                pluginParams.SymbolFieldsList.Append(newList);
            }

            //time range
            var genResults = arguments.Select(a => worksheet.Evaluate(a)).ToList();
            var treeCliqueNodes = new List<IBaseNode>();

            //time from
            var timeNode = XLGenParser.GetTimeParams(arguments[2]);
            // The start time is resolved as a parsed time expression, then a DateTime value, then
            // a double read as an OLE Automation date. Otherwise a null is added so the entry
            // keeps its position.
            if (timeNode != null)
            {
                treeCliqueNodes.Add(timeNode);
            }
            else if (genResults[2].IsTypeOf<DateTime>())
            {
                treeCliqueNodes.Add(ListNode.CreateListNodeFromDateTime(genResults[2].AsTypeOf<DateTime>(), true));
            }
            else if (genResults[2].IsTypeOf<double>())
            {
                treeCliqueNodes.Add(ListNode.CreateListNodeFromDateTime(DateTime.FromOADate(genResults[2].AsTypeOf<double>()), true));
            }
            else
            {
                treeCliqueNodes.Add(null);
            }

            //time to
            timeNode = XLGenParser.GetTimeParams(arguments[3]);
            // The end time is resolved in the same order as the start time.
            if (timeNode != null)
            {
                treeCliqueNodes.Add(timeNode);
            }
            else if (genResults[3].IsTypeOf<DateTime>())
            {
                treeCliqueNodes.Add(ListNode.CreateListNodeFromDateTime(genResults[3].AsTypeOf<DateTime>(), true));
            }
            else if (genResults[3].IsTypeOf<double>())
            {
                treeCliqueNodes.Add(ListNode.CreateListNodeFromDateTime(DateTime.FromOADate(genResults[3].AsTypeOf<double>()), true));
            }
            else
            {
                treeCliqueNodes.Add(null);
            }

            timeNode = null;
            if (arguments.Count > 4)
            {
                //time bars
                timeNode = XLGenParser.IsValidExcelRange(arguments[4]) ? XLGenParser.GetTimeParams(genResults[4].ToString()) : XLGenParser.GetTimeParams(arguments[4]);
            }

            // Added even when null, so the list always holds exactly three entries in from, to,
            // bars order.
            treeCliqueNodes.Add(timeNode);

            UtilityTimeRange.ParseTSTimeRange(treeCliqueNodes, pluginParams);

            // The option is found anywhere in the arguments by substring. The text after the first
            // '=', with quotes removed, maps to 1 to 6; unknown names map to 0. Example:
            // "\"TypeFilter=Bids\"" gives Bids, then 5.
            var typeFilter = arguments.FirstOrDefault(x => x.Contains("TypeFilter="));
            if (!string.IsNullOrWhiteSpace(typeFilter))
            {
                typeFilter = typeFilter.Substring(typeFilter.IndexOf("=") + 1).Replace("\"", "");
                pluginParams.TypeFilter.Set(TypeFilterToInt(typeFilter));
            }

            return arguments.Skip(5);
        }

        /// <summary>
        /// Pairs each symbol with the field list at the same index. The symbol list sets the count.
        /// </summary>
        private IList<KeyValuePair<string, List<string>>> GetSymbolsWithFields(XLTimeAndSalesParamsView @params)
        {
            var result = new List<KeyValuePair<string, List<string>>>();

            var fields = @params.SymbolFieldsList.AsEnumerable().ToArray();
            var symbols = @params.SymbolList.GetStringArray();

            for (int i = 0; i <= symbols.Length - 1; i++)
            {
                result.Add(new KeyValuePair<string, List<string>>(symbols[i], fields[i].GetStringList()));
            }

            return result;
        }

        /// <summary>
        /// Inverse of TypeFilterToInt; 1 to 6 round-trip through both.
        /// </summary>
        public static string TypeFilterToString(int value)
        {
            switch (value)
            {
                case 1:
                    return "Trades";
                case 2:
                    return "TradesNoSettles";
                case 3:
                    return "Blocks";
                case 4:
                    return "BidsAndAsks";
                case 5:
                    return "Bids";
                case 6:
                    return "Asks";
                default:
                    return string.Empty;
            }
        }

        private int TypeFilterToInt(string typeFilter)
        {
            switch (typeFilter)
            {
                case "Trades":
                    return 1;
                case "TradesNoSettles":
                    return 2;
                case "Blocks":
                    return 3;
                case "BidsAndAsks":
                    return 4;
                case "Bids":
                    return 5;
                case "Asks":
                    return 6;
                default:
                    return 0;
            }
        }

        public override bool Write(XLPosition wrPosition, XLTimeAndSalesParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
        {
            // The definitions are replaced even when null, so TryGetFieldDefinition then returns
            // null for every name.
            _fieldDefinitions = fieldDefinitions;

            // The existing snapshot is kept unless new values are given.
            if (snapshotValues != null)
            {
                _snapshotValues = new CoreListOfListsProxy(snapshotValues).Matrix;
            }

            // Rebuilt before the base write because its layout callbacks read this field.
            _symbolsWithFields = GetSymbolsWithFields(wrParams);

            return base.Write(wrPosition, wrParams);
        }

        public XLPosition WriteHeaders(XLPosition wrPosition, int rowNumber, XLTimeAndSalesParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null)
        {
            _fieldDefinitions = fieldDefinitions;

            _symbolsWithFields = GetSymbolsWithFields(wrParams);

            // An empty grid of rowNumber rows by one column, so SnapshotRowCount gives the header
            // layout its row count without any data.
            _snapshotValues = new object[rowNumber, 1];
            return base.WriteHeaders(wrPosition, wrParams, false);
        }

        public bool WriteColumn(XLPosition root, int rowIndex, int colIndex, XLTimeAndSalesParamsView wrParams, object[,] snapshotValues = null)
        {
            // These snapshot values go to the base method and do not replace _snapshotValues.
            return WriteOneSnapshotBlock(root, rowIndex, colIndex, wrParams, snapshotValues);
        }

        public bool WriteFormats(XLPosition root, XLTimeAndSalesParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null)
        {
            // Null keeps the previous definitions, unlike Write and WriteHeaders, which overwrite
            // them even with null.
            if (fieldDefinitions != null)
            {
                _fieldDefinitions = fieldDefinitions;
            }

            // Rebuilt so the column names used by formatting match these params.
            _symbolsWithFields = GetSymbolsWithFields(wrParams);

            return FormatTable(root, wrParams);
        }

        public bool WriteFormatForOneColumn(XLPosition root, int colIndex, string format, XLTimeAndSalesParamsView wrParams)
        {
            return FormatColumn(root, wrParams, colIndex, format);
        }
    }
}
