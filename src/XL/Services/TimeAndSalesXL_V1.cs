/*
 * Lays out a time-and-sales block in the worksheet: a timestamp column followed by one column per
 * field of each symbol, two or three header rows (symbol, field, optional description) and one row
 * per snapshot row. FillParams goes the other way, turning the formula's arguments back into
 * params, and GetRootFormula rebuilds that formula with the same argument order.
 * Validate(XLTimeAndSalesParams) and Write both rebuild _symbolsWithFields from the params view.
 * The layout overrides read that list, so one of those two must run before them. Snapshot rows
 * come from a constructor or from Write, and field definitions come only from Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using static XL.Common.XLUdfInfo;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using ListNode = XL.Common.ListNode;
using Enums = XL.Common.Enums;

namespace XL.Services
{
    public class TimeAndSalesXL_V1 : BaseXlUsingDlParams<XLTimeAndSalesParams, XLTimeAndSalesParamsView>
    {
        public const int DEFAULT_TIMEANDSALES_PRECESION = 3;

        /// <summary>
        /// Each row holds the timestamp in element 0 and the field values after it, in column
        /// order; the row count sets how many data rows the block has.
        /// </summary>
        private volatile IList<IList<object>> _snapshotValues;
        /// <summary>
        /// Stays null until Write sets it, so TryGetFieldDefinition returns null before then.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;
        /// <summary>
        /// Symbols paired with their own field names in display order; flattening the lists gives
        /// data columns 1..N, which GetColumnName, GetRootFormula and the header builders all
        /// depend on.
        /// </summary>
        private IList<KeyValuePair<string, List<string>>> _symbolsWithFields;

        protected override bool IsSnapshotDefault => false;
        protected override bool IsSnapshotFixed => true;

        protected override Enums.EPluginType EPluginType => Enums.EPluginType.eTimeAndSales;
        protected override Enums.ELegacyPluginType ELegacyPluginType => Enums.ELegacyPluginType.eTimeAndSales;
        protected override Enums.EFsxlPluginType EFsxlPluginType => Enums.EFsxlPluginType.eTimeAndSales;

        public TimeAndSalesXL_V1(IXLContextFactory xlContextFactory) : base(xlContextFactory) { }

        public TimeAndSalesXL_V1(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues) : base(xlContextFactory)
        {
            _snapshotValues = snapshotValues;
        }

        public TimeAndSalesXL_V1(IXLContextFactory xlContextFactory, object[,] snapshotValues) : base(xlContextFactory)
        {
            // The two-dimensional array is wrapped in CoreListOfListsProxy so the rest of the
            // class reads rows the same way for both constructors.
            _snapshotValues = (IList<IList<object>>)new CoreListOfListsProxy(snapshotValues);
        }

        /// <summary>
        /// Expects _symbolsWithFields to be built already, by the other overload or by Write.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLTimeAndSalesParamsView @params)
        {
            if (!_symbolsWithFields.Select(x => x.Key).Any())
            {
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }

            // One symbol without fields fails the whole block, even if the other symbols have
            // fields.
            if (_symbolsWithFields.Select(x => x.Value).Where(x => x.Count == 0).Any())
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        public override bool Validate(ref string errorMessage, XLTimeAndSalesParams @params)
        {
            // Rebuilt here before delegating so the checks see the symbols and fields of these
            // params, not a previous call's.
            _symbolsWithFields = GetSymbolsWithFields(@params.GetView());

            return Validate(ref errorMessage, @params.GetView());
        }

        protected override IFieldInfo TryGetFieldDefinition(string name, XLTimeAndSalesParamsView @params)
        {
            IFieldInfo fieldDefinition = null;
            // With no definitions supplied yet, the null-conditional skips the lookup and null is
            // returned.
            _fieldDefinitions?.TryGetValue(name, out fieldDefinition);
            return fieldDefinition;
        }

        protected override Enums.ECellFormatType GetCellFormatType(int row, int column, XLTimeAndSalesParamsView @params)
        {
            // ShowZero only affects volume columns; such a column gets Zero even when ShowNA is
            // also set, and every other cell falls through to the NA check.
            if (@params.Base.ShowZero.Value)
            {
                // Column 0 is the timestamp column, so the field is looked up as the column name,
                // which is null there.
                var field = GetColumnName(column, @params);
                if (ZeroFields.VolumeFields.Contains(field)) return Enums.ECellFormatType.Zero;
            }

            if (@params.Base.ShowNA.Value) return Enums.ECellFormatType.NA;

            return Enums.ECellFormatType.None;
        }

        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLTimeAndSalesParamsView @params)
        {
            // The first two arguments are the symbol header row and the field header row, spanning
            // columns colOffset+1 to colOffset+N, where N is the total field count. Example:
            // symbol A with 2 fields and B with 1, offsets 0: ranges (0,1)-(0,3) and (1,1)-(1,3).
            // A bar count of zero is passed as an empty string.
            var firstArguments = new List<IXLArgument>
            {
                new XLRange(new XLAddress(rowOffset, colOffset + 1),
                    new XLAddress(rowOffset, colOffset +
                                             _symbolsWithFields.SelectMany(x => x.Value).Count())),
                new XLRange(new XLAddress(rowOffset + 1, colOffset + 1),
                    new XLAddress(rowOffset + 1, colOffset +
                                                 _symbolsWithFields.SelectMany(x => x.Value).Count())),
                new XLValue<string>(@params.TimeRangeFromStr.Value),
                new XLValue<string>(@params.TimeRangeToStr.Value),
                new XLValue<string>(@params.TimeRangeBars.Value == 0 ? string.Empty : @params.TimeRangeBars.Value.ToString())
            };

            var arguments = firstArguments;
            // arguments is the same list as firstArguments, so the base strings follow the five
            // positional arguments, which FillParams reads by position before skipping them.
            arguments.AddRange(GetBaseXlRootFormulaStrings(@params)
                    .Select(x => new XLStringArgument(x)));

            if (!string.IsNullOrWhiteSpace(@params.PriceFilter.Value))
            {
                // Each optional filter is added only when set, as a quoted "Name=value" string
                // argument.
                arguments.Add(new XLStringArgument("\"PriceFilter=" + @params.PriceFilter.Value + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.SizeFilter.Value))
            {
                arguments.Add(new XLStringArgument("\"SizeFilter=" + @params.SizeFilter.Value + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.ValueFilter.Value))
            {
                arguments.Add(new XLStringArgument("\"ValueFilter=" + @params.ValueFilter.Value + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.BrokerID.Value))
            {
                arguments.Add(new XLStringArgument("\"BrokerID=" + @params.BrokerID.Value + "\""));
            }

            // Written as a name; FillParams turns it back into a number with TypeFilterToInt, and
            // 0 (no filter) is never written.
            if (@params.TypeFilter.Value > 0)
            {
                arguments.Add(new XLStringArgument("\"TypeFilter=" + TypeFilterToString(@params.TypeFilter.Value) + "\""));
            }

            var view = @params.View.Value;
            // LONG is treated as the default and left out of the formula.
            if (!string.IsNullOrWhiteSpace(view) && view != "LONG")
            {
                arguments.Add(new XLStringArgument("\"View=" + view + "\""));
            }

            if (!string.IsNullOrWhiteSpace(@params.ConditionsFilter.Value))
            {
                arguments.Add(new XLStringArgument("\"ConditionsFilter=" + @params.ConditionsFilter.Value + "\""));
            }

            var conditionsLogic = @params.ConditionsLogic.Value;
            // OR is likewise the default and is omitted.
            if (!string.IsNullOrWhiteSpace(conditionsLogic) && conditionsLogic != "OR")
            {
                arguments.Add(new XLStringArgument("\"ConditionsLogic=" + conditionsLogic + "\""));
            }

            // Only the non-default false is written.
            if (!@params.ShowSymbolDescriptions.Value)
            {
                arguments.Add(new XLStringArgument("\"ShowSymbolDescriptions=false\""));
            }

            return TimeAndSales.FNDef.GetXLFunction(arguments);
        }

        /// <summary>
        /// Column 0 is the timestamp, so index 1..N maps to the flattened field list. Example:
        /// fields [Price, Size] for A and [Price] for B; index 3 gives B's Price. Any other index
        /// gives null.
        /// </summary>
        protected override string GetColumnName(int index, XLTimeAndSalesParamsView @params)
        {
            var fields = _symbolsWithFields.SelectMany(x => x.Value).ToList();
            if (index >= 1 && index <= fields.Count)
            {
                return fields[index - 1];
            }

            return null;
        }

        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLTimeAndSalesParamsView @params)
        {
            // Symbol and field rows, plus one description row when descriptions are shown (the
            // bool converts to 0 or 1).
            headerSpan = 2 + Convert.ToInt32(@params.ShowSymbolDescriptions.Value);
            // One timestamp column plus one per field; no header cells are returned here because
            // FillColumnHeaders builds them itself.
            count = 1 + _symbolsWithFields.SelectMany(x => x.Value).ToList().Count;
            return null;
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLTimeAndSalesParamsView @params)
        {
            headerSpan = 0;
            // No row-header columns; one row per snapshot row.
            count = _snapshotValues.Count;
            return null;
        }

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params)
        {
        }

        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params, CellAddress rootAddress)
        {
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLTimeAndSalesParamsView @params)
        {
            for (var i = 0; i < _snapshotValues.Count; i++)
            {
                var row = _snapshotValues[i];

                // A parsable timestamp becomes SUM(DATE(...), TIME(...)), e.g. 9:30:15 becomes
                // TIME(9,30,15) added to the date. Fractions of a second are dropped. Text that
                // does not parse is written unchanged.
                if (DateTime.TryParse(row[0].ToString(), out var dt))
                {
                    var dateFn = new XLFunction("DATE", new XLValue(dt.Year), new XLValue(dt.Month), new XLValue(dt.Day));
                    var timeFn = new XLFunction("TIME", new XLValue(dt.Hour), new XLValue(dt.Minute), new XLValue(dt.Second));
                    table[i + firstRow, firstColumn] = new XLFunction("SUM", dateFn, timeFn);
                }
                else
                {
                    table[i + firstRow, firstColumn] = new XLValue(row[0]);
                }

                // The remaining cells keep their position, so element j lands in data column j.
                for (var j = 1; j < row.Count; j++)
                {
                    table[i + firstRow, j + firstColumn] = new XLValue(row[j]);
                }
            }
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLTimeAndSalesParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition { Workbook = workbook, Worksheet = worksheet, Cell = cell };
        }

        protected override IParamsAndPosition<XLTimeAndSalesParams> CreateParamsAndPosition(XLTimeAndSalesParams parameters, XLPosition position)
        {
            return new TimeAndSalesParamsAndPosition { Params = parameters, Position = position };
        }

        protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, XLTimeAndSalesParamsView @params)
        {
            var blocks = new XLBlockCollection();
            // One column per field; row 0 holds symbols, row 1 field names and row 2, when shown,
            // descriptions.
            var newValues = @params.ShowSymbolDescriptions.Value
                ? new IXLCell[3, _symbolsWithFields.SelectMany(x => x.Value).ToList().Count]
                : new IXLCell[2, _symbolsWithFields.SelectMany(x => x.Value).ToList().Count];
            var index = 0;
            var descriptionIndex = -1;
            foreach (var pair in _symbolsWithFields)
            {
                // A symbol with several fields gets a merged cell over its columns in the symbol
                // row, and in the description row too. The +1 skips the timestamp column.
                if (pair.Value.Count > 1)
                {
                    blocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, pair.Value.Count),
                        blockAddress?.Add(0, 1 + index), xlPosition.Worksheet, xlPosition.Workbook));
                    if (@params.ShowSymbolDescriptions.Value)
                    {
                        blocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, pair.Value.Count),
                            blockAddress?.Add(2, 1 + index), xlPosition.Worksheet, xlPosition.Workbook));
                    }
                }

                // index is still the symbol's first column here, so the symbol and its description
                // go in the leftmost cell of the merged span.
                newValues[0, index] = new XLValue<string>(pair.Key);

                if (@params.ShowSymbolDescriptions.Value)
                {
                    // descriptionIndex counts symbols, so the nth description pairs with the nth
                    // symbol; a missing or blank description becomes empty text.
                    descriptionIndex++;
                    var symbolDescription = (@params.SymbolDescriptionList.Count > descriptionIndex) ? @params.SymbolDescriptionList.GetStringArray()[descriptionIndex] : string.Empty;
                    var symbolDescriptionText = !string.IsNullOrWhiteSpace(symbolDescription) ? symbolDescription : string.Empty;
                    newValues[2, index] = new XLValue<string>(symbolDescriptionText);
                }

                foreach (var columnName in pair.Value)
                {
                    // index advances once per field, leaving it on the next symbol's first column.
                    newValues[1, index++] = new XLValue<string>(columnName);
                }
            }

            blocks.Add(new XLValuesBlock(newValues, xlContext, blockAddress?.Add(0, 1),
                xlPosition.Worksheet, xlPosition.Workbook));

            return blocks;
        }

        protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, XLTimeAndSalesParamsView @params)
        {
            // The timestamp column gets a combined date-and-time format over every snapshot row,
            // so the serial values written by FillSnapshotValues display as timestamps.
            var properties = new XLProperties { NumberFormat = @params.Base.DateFormat.Value + " " + @params.Base.TimeFormat.Value };
            return new XLPropertiesBlock(properties, xlContext, 
                new BlockSize(_snapshotValues.Count, 1), blockAddress?.Add(rowOffset, 0),
                xlPosition.Worksheet, xlPosition.Workbook);
        }

        protected override IEnumerable<string> FillParams(
            XLTimeAndSalesParams pluginParams,
            IList<string> arguments,
            Worksheet worksheet)
        {
            // Each entry pairs a symbol (Key) with the number of fields it owns (Value).
            var srcSymbolFieldSize = XLUtility.GetParamsFromExcel(worksheet, arguments[0], true);

            // The field names come as one flat sequence, either from a worksheet range or from a
            // comma-separated literal.
            var varSymbolFields = (XLGenParser.IsValidExcelRange(arguments[1])
                    ? worksheet[arguments[1]].ToXLStringSupportsEmptyEnumerable()
                    : arguments[1]?.Split(','))
                .ToArray();
            // A single cursor walks the flat field list across symbols. Example: counts A=2, B=1
            // with fields Price,Size,Volume give A Price and Size, and B Volume. If the list runs
            // short, later symbols get fewer fields or none, which Validate then rejects.
            var symbFieldPos = 0;
            foreach (var symbolFieldSize in srcSymbolFieldSize)
            {
                var shmem = new TStringArray();
                for (int i = 0; i < symbolFieldSize.Value; ++i)
                {
                    if (symbFieldPos < varSymbolFields.Count())
                    {
                        shmem.Append(varSymbolFields[symbFieldPos++]);
                    }
                }

                pluginParams.SymbolList.Append(symbolFieldSize.Key);
                pluginParams.SymbolFieldsList.Append(shmem);
            }

            // Every argument is evaluated once up front; only positions 2 to 4 are read from these
            // results.
            var paramList = arguments.Select(a => worksheet.Evaluate(a)).ToList();

            // Time Params
            var list = new List<IBaseNode>();

            // 2 - dateFrom
            var dateFrom = XLGenParser.GetTimeParams(arguments[2]);
            // Order of attempts: the parser's own time syntax, then a DateTime cell, then an OLE
            // date number. A null placeholder keeps later entries at their positions.
            if (dateFrom != null)
            {
                list.Add(dateFrom);
            }
            else if (paramList[2].IsTypeOf<DateTime>())
            {
                list.Add(ListNode.CreateListNodeFromDateTime(paramList[2].AsTypeOf<DateTime>(), true));
            }
            else if (paramList[2].IsTypeOf<double>())
            {
                list.Add(ListNode.CreateListNodeFromDateTime(DateTime.FromOADate(paramList[2].AsTypeOf<double>()),
                    true));
            }
            else
            {
                list.Add(null);
            }

            // 3 - dateTo
            var dateTo = XLGenParser.GetTimeParams(arguments[3]);
            // Same fallback chain as dateFrom.
            if (dateTo != null)
            {
                list.Add(dateTo);
            }
            else if (paramList[3].IsTypeOf<DateTime>())
            {
                list.Add(ListNode.CreateListNodeFromDateTime(paramList[3].AsTypeOf<DateTime>(), true));
            }
            else if (paramList[3].IsTypeOf<double>())
            {
                list.Add(ListNode.CreateListNodeFromDateTime(DateTime.FromOADate(paramList[3].AsTypeOf<double>()),
                    true));
            }
            else
            {
                list.Add(null);
            }

            // 4 - bars
            IBaseNode barsParam = null;
            // The bar count is optional. A range is parsed from its evaluated value, a literal
            // from its text. It is added even when null, so the list always has from, to and bars
            // in that order.
            if (arguments.Count > 4)
            {
                barsParam = XLGenParser.IsValidExcelRange(arguments[4])
                    ? XLGenParser.GetTimeParams(paramList[4].ToString())
                    : XLGenParser.GetTimeParams(arguments[4]);

            }

            list.Add(barsParam);

            UtilityTimeRange.ParseTSTimeRange(list, pluginParams);

            // Found by substring in any argument. The text after the first '=' is kept with quotes
            // removed, and an unknown name maps to 0.
            var typeFilter = arguments.FirstOrDefault(x => x.Contains("TypeFilter="));
            if (!string.IsNullOrWhiteSpace(typeFilter))
            {
                typeFilter = typeFilter.Substring(typeFilter.IndexOf("=") + 1).Replace("\"", "");
                pluginParams.TypeFilter.Set(TypeFilterToInt(typeFilter));
            }

            // The five positional arguments are consumed here; the rest (base settings and named
            // filters) are returned to the caller.
            return arguments.Skip(5);
        }

        /// <summary>
        /// Symbols and field lists are paired by index, so SymbolFieldsList needs at least as many
        /// entries as SymbolList.
        /// </summary>
        private IList<KeyValuePair<string, List<string>>> GetSymbolsWithFields(XLTimeAndSalesParamsView @params)
        {
            var list = new List<KeyValuePair<string, List<string>>>();

            var symbolFields = @params.SymbolFieldsList.AsEnumerable().ToArray();
            var symbols = @params.SymbolList.GetStringArray();

            for (int i = 0; i <= symbols.Length - 1; i++)
            {
                list.Add(new KeyValuePair<string, List<string>>(symbols[i], symbolFields[i].GetStringList()));
            }

            return list;
        }

        /// <summary>
        /// Maps 1 to 6 to filter names and anything else to empty text; TypeFilterToInt is its
        /// exact inverse, so a value round-trips through the formula.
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
            // Replaced on every call, so passing none clears earlier definitions. Snapshot rows
            // are replaced only when given, otherwise the constructor's rows stay in use.
            _fieldDefinitions = fieldDefinitions;
            if (snapshotValues != null)
            {
                _snapshotValues = snapshotValues;
            }

            // Rebuilt before base.Write so the layout overrides see these params' symbols and
            // fields.
            _symbolsWithFields = GetSymbolsWithFields(wrParams);

            return base.Write(wrPosition, wrParams);
        }
    }
}
