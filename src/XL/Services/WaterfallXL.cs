/*
 * Turns waterfall parameters into worksheet formulas and parses them back. Validate requires
 * fields and symbols before the base checks run. GetRootFormula builds one root call that points
 * at the symbol column and field row beside it, followed by only the non-default filters, and
 * FillParams reads such a call's arguments back into parameters. FillReferenceValues gives every
 * data cell its own per-cell formula, one per requested row and field. Write stores the field
 * definitions in a shared field before the base write, and TryGetFieldDefinition resolves names
 * from them. XLFunctionBuilder assembles a formula string one parameter at a time and closes it on
 * the first ToString call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using XL.Core.Interfaces;
using DORLABEX.Base;
using CU.ShMem;

namespace XL.Services
{
    public class WaterfallXL : BaseXlUsingDlParams<WaterfallParams, WaterfallParamsView>
    {
        public const int DEFAULT_WATERFALL_PRECESION = 3;

        /// <summary>
        /// Written by Write and read by TryGetFieldDefinition. It is volatile, so a reader on
        /// another thread sees the latest dictionary reference. Until Write has run it is null, and
        /// then every lookup except Time returns null.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        /// <summary>
        /// Built once on first use and shared by all instances, so the Time column resolves even
        /// when no field definitions were supplied.
        /// </summary>
        private static readonly Lazy<FieldInfo> _timeFieldInfo = new Lazy<FieldInfo>(() => new FieldInfo
        {
            LongName = "Time",
            RtdName = "Time",
            ShortName = "Time",
            ValueType = Type.GetType("System.DateTime"),
            Type = "DT",
        });

        protected override bool IsSnapshotDefault => false;
        protected override bool IsSnapshotFixed => true;
        protected override EPluginType EPluginType => EPluginType.eWaterfall;
        protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eWaterfall;
        protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eWaterfall;

        public WaterfallXL(IXLContextFactory xlContextFactory)
            : base(xlContextFactory)
        {

        }

        public override bool Validate(ref string errorMessage, WaterfallParams @params) => Validate(ref errorMessage, @params.GetView());
        /// <summary>
        /// Fields are checked before symbols, so when both lists are empty the message names the
        /// field list. The base validation runs only when both lists have entries.
        /// </summary>
        public override bool Validate(ref string errorMessage, WaterfallParamsView @params)
        {
            var fieldList = @params.FieldList.GetStringList();
            if (fieldList == null || fieldList.Count == 0)
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            var symbolList = @params.SymbolList.GetStringList();
            if (symbolList == null || symbolList.Count == 0)
            {
                errorMessage = "No Data: Symbol is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        protected override IFieldInfo TryGetFieldDefinition(string name, WaterfallParamsView @params)
        {
            // Matches "time", "TIME" and so on ahead of the supplied definitions, so a supplied
            // entry named Time is never returned.
            if (@"Time".Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return _timeFieldInfo.Value;
            }

            IFieldInfo fieldDefinition = null;
            // The null-conditional call leaves fieldDefinition null when no dictionary is set, and
            // a name missing from the dictionary also yields null.
            _fieldDefinitions?.TryGetValue(name, out fieldDefinition);
            return fieldDefinition;
        }

        protected override string GetColumnName(int index, WaterfallParamsView @params)
        {
            var columns = @params.FieldList.GetStringArray();
            // An index past the field list returns null instead of throwing; with two fields,
            // index 2 gives null.
            return index < columns.Length ? columns[index] : null;
        }

        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, WaterfallParamsView @params)
        {
            // The first range runs down the column below the root cell, one row per symbol, and
            // the second runs across the row to its right, one column per field. With rowOffset 5,
            // colOffset 2, three symbols and four fields they are (6,2)-(8,2) and (5,3)-(5,6). The
            // third argument is the row count.
            var argList = new List<IXLArgument>
            {
            new XLRange(new XLAddress(rowOffset + 1, colOffset), new XLAddress(rowOffset + (int)@params.SymbolList.Count, colOffset)),
            new XLRange(new XLAddress(rowOffset, colOffset + 1), new XLAddress(rowOffset, colOffset + (int)@params.FieldList.Count)),
            new XLValue<int>(@params.RowCount.Value),
            };

            // Base arguments come next, then optional named arguments. Each is wrapped in double
            // quotes and added only when it differs from its empty or default form.
            argList.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));
            var title = @params.Title.Value;
            // A title equal to the default "Waterfall" adds no argument.
            if (!string.IsNullOrWhiteSpace(title) && title != "Waterfall")
            {
                argList.Add(new XLStringArgument("\"" + $"Title={title}" + "\""));
            }
            // Enclosing quotes are stripped first so a filter already stored in quotes is not
            // wrapped twice.
            var fltPriceFilter = RemoveQuotes(@params.PriceFilter.Value);
            if (!string.IsNullOrWhiteSpace(fltPriceFilter))
            {
                argList.Add(new XLStringArgument("\"" + $"PriceFilter={fltPriceFilter}" + "\""));
            }
            var fltSizeFilter = RemoveQuotes(@params.SizeFilter.Value);
            if (!string.IsNullOrWhiteSpace(fltSizeFilter))
            {
                argList.Add(new XLStringArgument("\"" + $"SizeFilter={fltSizeFilter}" + "\""));
            }
            var fltValueFilter = RemoveQuotes(@params.ValueFilter.Value);
            if (!string.IsNullOrWhiteSpace(fltValueFilter))
            {
                argList.Add(new XLStringArgument("\"" + $"ValueFilter={fltValueFilter}" + "\""));
            }
            var fltBrokerID = RemoveQuotes(@params.BrokerID.Value);
            if (!string.IsNullOrWhiteSpace(fltBrokerID))
            {
                argList.Add(new XLStringArgument("\"" + $"BrokerID={fltBrokerID}" + "\""));
            }
            var flTypeFilter = @params.TypeFilter.Value;
            // Both "All" and "No Filter" mean no type filtering and produce no argument.
            if (!string.IsNullOrWhiteSpace(flTypeFilter) && flTypeFilter != "All" && flTypeFilter != "No Filter")
            {
                argList.Add(new XLStringArgument("\"" + $"TypeFilter={flTypeFilter}" + "\""));
            }
            // Unlike the price, size, value and broker filters, this value is written without
            // stripping enclosing quotes.
            var conFilter = @params.ConditionsFilter.Value;
            if (!string.IsNullOrWhiteSpace(conFilter))
            {
                argList.Add(new XLStringArgument("\"" + $"ConditionsFilter={conFilter}" + "\""));
            }
            // Zero adds nothing and leaves OR implied. A value of 2 writes NOT and any other
            // positive value writes AND, which are the markers FillParams looks for.
            if (@params.ConditionsLogic.Value > 0)
            {
                argList.Add(new XLStringArgument(@params.ConditionsLogic.Value == 2 ? "\"ConditionsLogic=NOT\"" : "\"ConditionsLogic=AND\""));
            }

            return XLUdfInfo.Waterfall.FNDef.GetXLFunction(argList);
        }
        /// <summary>
        /// Strips one pair of enclosing double quotes, so "abc" in quotes becomes abc. A lone quote
        /// character both starts and ends the string and yields an empty string. Null, blank or
        /// unquoted values come back unchanged.
        /// </summary>
        private string RemoveQuotes(string value)
        {
            if(!string.IsNullOrWhiteSpace(value) && value.StartsWith("\"") && value.EndsWith("\""))
            {
                return value.Length > 1 ? value.Substring(1, value.Length - 2) : string.Empty;
            }
            return value;
        }

        /// <summary>
        /// Each field becomes one header cell in a single header row, and count is the number of
        /// fields.
        /// </summary>
        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, WaterfallParamsView @params)
        {
            headerSpan = 1;
            var fieldList = @params.FieldList.GetStringList();
            count = fieldList.Count;

            return fieldList.Select(it => new XLValue<string>(it));
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, WaterfallParamsView @params)
        {
            headerSpan = 1;
            // The count covers the larger of the symbol count and the requested rows. Three
            // symbols with RowCount 10 reserve 10 rows, yet only three header cells are produced.
            count = Math.Max((int)@params.SymbolList.Count, @params.RowCount.Value);
            return @params.SymbolList.GetStringList().Select(it => new XLValue<string>(it));
        }

        protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, WaterfallParamsView @params)
        {
            // After the base fills the headers, this returns a properties block of one column by
            // the symbol count, placed rowOffset rows below blockAddress. A null blockAddress
            // gives a null position.
            base.FillRowHeaders(xlContext, blockAddress, xlPosition, values, headerSpan, rowOffset, headers, @params);
            return new XLPropertiesBlock(new XLProperties(), xlContext, new BlockSize((int)@params.SymbolList.Count, 1), blockAddress?.Add(rowOffset, 0), xlPosition.Worksheet, xlPosition.Workbook);
        }

        protected override IEnumerable<string> FillParams(WaterfallParams pluginParams, IList<string> arguments, XL.Core.Worksheet worksheet)
        {
            // Arguments 0 to 2 are read by position, so the call needs at least three arguments:
            // symbols, fields and row count.
            var symbol = arguments[0];
            pluginParams.SymbolList.Clear();
            // A value that parses as a cell range is read from the worksheet cells; otherwise it
            // is split on commas, so "A,B" gives two symbols. A null argument passes null to
            // AppendRange.
            pluginParams.SymbolList.AppendRange(XLGenParser.IsValidExcelRange(symbol)
                ? worksheet[(CellAddressRange)symbol].ToXLStringEnumerable().ToList()
                : symbol?.Split(',').ToList());

            var fieldList = arguments[1];
            pluginParams.FieldList.Clear();
            // Fields are read with the enumerator variant that supports empty cells, unlike the
            // symbol list.
            pluginParams.FieldList.AppendRange(XLGenParser.IsValidExcelRange(fieldList)
                ? worksheet[(CellAddressRange)fieldList].ToXLStringSupportsEmptyEnumerable().ToList()
                : fieldList?.Split(',').ToList());

            // An unparsable row count leaves RowCount at its previous value.
            if (int.TryParse(arguments[2], out int rowCounts))
            {
                pluginParams.RowCount.Value = rowCounts;
            }
            // For conditions exec
            // Conditions logic AND / OR / NOT
            if (arguments.Any(x => x.Contains("ConditionsLogic=NOT")))
            {
                pluginParams.ConditionsLogic.Value = 2;
            }
            // Every argument is searched, including the first three. AND is checked after NOT, so
            // if both markers appear the value ends as 1. If neither appears, ConditionsLogic
            // keeps its prior value.
            if (arguments.Any(x => x.Contains("ConditionsLogic=AND")))
            {
                pluginParams.ConditionsLogic.Value = 1;
            }
            // The three positional arguments are consumed here, and the rest go back to the
            // caller.
            return arguments.Skip(3);
        }

        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, WaterfallParamsView @params, CellAddress rootAddress)
        {
            // Both the row and the column are absolute ($A$1 form), so every cell formula points
            // at the same header cell wherever it sits.
            var addressFormat = XLFormattedAddress.Format.AbsoluteRow | XLFormattedAddress.Format.AbsoluteColumn;

            var xlPriceFilter = new XLStringArgument(@params.PriceFilter.Value);
            var xlValueFilter = new XLStringArgument(@params.ValueFilter.Value);
            var xlSizeFilter = new XLStringArgument(@params.SizeFilter.Value);
            var xlTypeFilter = new XLStringArgument(@params.TypeFilter.Value);
            var xlBrokerID = new XLStringArgument(@params.BrokerID.Value);
            var xlConditionsFilter = new XLStringArgument(@params.ConditionsFilter.Value);
            // Maps the stored code back to text: 2 is NOT, 1 is AND, and anything else is OR.
            var logic = @params.ConditionsLogic.Value == 2 ? "NOT" : (@params.ConditionsLogic.Value == 1 ? "AND" : "OR");
            var xlLogic = new XLStringArgument(logic);

            // The symbol range sits in the column just left of the data, starting at firstRow and
            // running one row per symbol. Every cell formula shares this argument.
            var xlRange = new XLRange(new XLAddress(firstRow, firstColumn - 1), new XLAddress(firstRow + (int)@params.SymbolList.Count - 1, firstColumn - 1));
            // For each row build the function
            for (var currentRow = firstRow; currentRow < firstRow + @params.RowCount.Value; ++currentRow)
            {
                // A zero-based row index goes into each formula, so with firstRow 4 the cells in
                // rows 4 and 5 get 0 and 1. The outer loop runs RowCount rows, not one row per
                // symbol.
                var nonFirstValueRow = new XLValue<int>(currentRow - firstRow);
                // for each colum in the headers
                for (var currentColumn = firstColumn; currentColumn < firstColumn + @params.FieldList.Count; ++currentColumn)
                {
                    // Create an expression. Use the choosen conditions and symbol list
                    table[currentRow, currentColumn] = XLUdfInfo.Waterfall.FNCell.GetXLFunction(
                        xlRange,
                        new XLFormattedAddress(addressFormat, firstRow - 1, currentColumn),
                        nonFirstValueRow, 
                        xlPriceFilter, xlValueFilter, xlSizeFilter, xlBrokerID, xlTypeFilter,
                        xlConditionsFilter, xlLogic
                        );
                }
            }
        }

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, WaterfallParamsView @params)
        {
            return;
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, WaterfallParamsView @params)
        {
            return;
        }

        protected override IXLBaseParams CreateParams() => new WaterfallParams();
        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition
            {
                Workbook = workbook,
                Worksheet = worksheet,
                Cell = cell
            };
        }

        protected override IParamsAndPosition<WaterfallParams> CreateParamsAndPosition(WaterfallParams parameters, XLPosition position)
            => new WaterfallParamsAndPosition
            {
                Params = parameters,
                Position = position,
            };

        public override bool Write(XLPosition wrPosition, WaterfallParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
        {
            // Stored before the base write so that TryGetFieldDefinition resolves names against
            // this call's definitions. Passing null clears the definitions of an earlier call.
            _fieldDefinitions = fieldDefinitions;
            return base.Write(wrPosition, wrParams);
        }
    }

    /// <summary>
    /// Builds formula text of the form =Name(arg1,arg2,...) by appending parameters in order. The
    /// closing parenthesis is added once, on the first ToString call, so all parameters must be
    /// appended before then.
    /// </summary>
    class XLFunctionBuilder
    {
        private StringBuilder mySB = new StringBuilder();
        private bool myIsFirstParam = true;
        private bool myIsCompleted;

        public static XLFunctionBuilder Begin(string fnName)
        {
            return new XLFunctionBuilder(fnName);
        }

        public XLFunctionBuilder(string fnName)
        {
            mySB.Append('=').Append(fnName).Append('(');
        }

        public override string ToString()
        {
            // The flag makes repeated ToString calls return the same text instead of adding more
            // parentheses.
            if (!myIsCompleted)
            {
                mySB.Append(')');
                myIsCompleted = true;
            }
            return mySB.ToString();
        }

        /// <summary>
        /// Nests another builder's formula as an argument: its text is completed and the leading =
        /// removed, so =F(1) is appended as F(1).
        /// </summary>
        public XLFunctionBuilder AppendParam(XLFunctionBuilder builder)
        {
            var s = builder.ToString();
            if (s.StartsWith(@"="))
            {
                s = s.Substring(1);
            }
            return AppendRawParam(s);
        }

        /// <summary>
        /// Each rule decides for itself whether to append anything, so this may add no arguments at
        /// all.
        /// </summary>
        public XLFunctionBuilder AppendParams<TValue>(IEnumerable<XLFunctionParam.IRule<TValue>> rules, TValue value)
        {
            foreach (var rule in rules)
            {
                rule.AppendTo(this, value);
            }
            return this;
        }

        public XLFunctionBuilder AppendParam<TValue>(XLFunctionParam.IRule<TValue> rule, TValue value)
        {
            rule.AppendTo(this, value);
            return this;
        }

        public XLFunctionBuilder AppendNamedParam(string name, int value) => AppendNamedParam(name, strValue(value));
        public XLFunctionBuilder AppendNamedParam(string name, bool value) => AppendNamedParam(name, strValue(value));
        /// <summary>
        /// Named values go through the quoting overload, so the name Precision with the value 3
        /// becomes "Precision=3", including the quotes.
        /// </summary>
        public XLFunctionBuilder AppendNamedParam(string name, string value) => AppendParam($"{name}={value}");
        public XLFunctionBuilder AppendParam(XLEasyBlock value) => AppendRawParam(strValue(value));
        public XLFunctionBuilder AppendParam(XLEasyCell value) => AppendRawParam(strValue(value));
        public XLFunctionBuilder AppendParam(double value) => AppendRawParam(strValue(value));
        public XLFunctionBuilder AppendParam(int value) => AppendRawParam(strValue(value));
        public XLFunctionBuilder AppendParam(bool value) => AppendRawParam(strValue(value));

        /// <summary>
        /// Writes a quoted text literal and doubles embedded quotes as formula text requires, so
        /// a"b becomes "a""b". A null value still takes a slot, which leaves an empty argument
        /// between commas.
        /// </summary>
        public XLFunctionBuilder AppendParam(string value)
        {
            beginParam();
            if (value == null)
            {
                return this;
            }

            mySB.Append('"');
            foreach (var c in value)
            {
                if (c == '"')
                {
                    mySB.Append('"', 2);
                }
                else
                {
                    mySB.Append(c);
                }
            }
            mySB.Append('"');
            return this;
        }

        /// <summary>
        /// Appends text unquoted; null or empty becomes an empty argument.
        /// </summary>
        public XLFunctionBuilder AppendRawParam(string rawParam)
        {
            beginParam();
            mySB.Append(safeString(rawParam));
            return this;
        }

        /// <summary>
        /// A comma goes before every parameter except the first.
        /// </summary>
        private void beginParam()
        {
            if (myIsFirstParam)
            {
                myIsFirstParam = false;
            }
            else
            {
                mySB.Append(',');
            }
        }

        private static string strValue(XLEasyBlock value)
        {
            return value.GetLocal().ToStringA1();
        }

        private static string strValue(XLEasyCell value)
        {
            return value.LocalCell.ToStringA1();
        }

        private static string strValue(double value)
        {
            // The invariant culture keeps a dot as the decimal separator, so 1.5 stays 1.5 under
            // any regional settings.
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string strValue(int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Lowercase true and false, the same text the bool rules emit.
        /// </summary>
        private static string strValue(bool value) => value ? "true" : "false";

        private static string safeString(string s)
        {
            return string.IsNullOrEmpty(s) ? string.Empty : s;
        }
    }
}
