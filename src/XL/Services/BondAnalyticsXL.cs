/*
 * Builds an Excel bond-analytics table in which each row is one bond position and the columns are
 * its input fields followed by one column per requested analytics field. FillParams reads the root
 * formula's first three arguments (symbol range, header order, field list) into XLIPATableParams.
 * Each symbol's values become one semicolon-joined string. Write stores the field definitions and
 * any snapshot values in volatile fields before calling base.Write, so TryGetFieldDefinition and
 * FillSnapshotValues read whatever the latest Write supplied. The table fill either writes an
 * FNCellAnalytics formula per cell (FillReferenceValues) or copies fixed snapshot values
 * (FillSnapshotValues), and GetRootFormula rebuilds the root FNDefAnalytics call from the current
 * symbol and field counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.IPA;
using DORLABEX.IPA.Interfaces;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using XL.Services;
using XLParams = XL.Common.Params;
using XLUdfInfo = XL.Common.XLUdfInfo;
#nullable enable
namespace XL.Services
{
    public class BondAnalyticsXL : BaseXlUsingDlParams<XLIPATableParams, XLIPATableParamsView>
    {
        public const int DEFAULT_IPA_PRECESION = 3;
        /// <summary>
        /// One inner list per symbol row, with values in FieldList order. It is set by the
        /// constructor or by a Write call that passes a non-null list; FillSnapshotValues
        /// dereferences it with no null check.
        /// </summary>
        private volatile IList<IList<object>>? _snapshotValues;

        /// <summary>
        /// Replaced on every Write, including with null, and a null value makes
        /// TryGetFieldDefinition return null for every name.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo>? _fieldDefinitions;

        protected override bool IsSnapshotDefault
        {
            get
            {
                return true;
            }
        }

        protected override bool IsSnapshotFixed
        {
            get
            {
                return false;
            }
        }

        protected override EPluginType EPluginType
        {
            get
            {
                return EPluginType.eIPA;
            }
        }

        protected override ELegacyPluginType ELegacyPluginType
        {
            get
            {
                return ELegacyPluginType.eIPA;
            }
        }

        protected override EFsxlPluginType EFsxlPluginType
        {
            get
            {
                return EFsxlPluginType.eIPA;
            }
        }

        public BondAnalyticsXL(IXLContextFactory xlContextFactory)
            : this(xlContextFactory, null)
        {
        }

        public BondAnalyticsXL(IXLContextFactory xlContextFactory, IList<IList<object>>? snapshotValues)
            : base(xlContextFactory)
        {
            _snapshotValues = snapshotValues;
        }

        public override bool Validate(ref string errorMessage, XLIPATableParams @params)
        {
            return Validate(ref errorMessage, @params.GetView());
        }

        /// <summary>
        /// The field list is checked before the symbol list, so when both are empty the field-list
        /// message is the one reported; base validation runs only after both checks pass.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLIPATableParamsView @params)
        {
            List<string> fieldList = @params.FieldList.GetStringList();
            if (fieldList == null || fieldList.Count == 0)
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            List<string> symbolList = @params.SymbolList.GetStringList();
            if (symbolList == null || symbolList.Count == 0)
            {
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        /// <summary>
        /// Returns null both when no definitions were supplied and when the name is absent. Name
        /// matching follows the comparer of the dictionary handed to Write.
        /// </summary>
        protected override IFieldInfo? TryGetFieldDefinition(string name, XLIPATableParamsView @params)
        {
            IFieldInfo? fieldInfo = null;
            if (_fieldDefinitions?.TryGetValue(name, out fieldInfo) ?? false)
            {
                return fieldInfo;
            }
            return null;
        }

        /// <summary>
        /// The format depends only on the ShowNA flag and is the same for every row and column.
        /// </summary>
        protected override ECellFormatType GetCellFormatType(int row, int column, XLIPATableParamsView @params)
        {
            if (@params.Base.ShowNA.Value)
                return ECellFormatType.NA;
            else
                return ECellFormatType.None;
        }

        /// <summary>
        /// The three ranges are the symbol data, the input-header row and the field-header row,
        /// seven input columns wide, in the same order FillParams reads arguments[0..2]. For
        /// example, with both offsets 0, 3 symbols and 4 fields: data is rows 2–4 by columns 0–6,
        /// input headers are row 1 by columns 0–6, and field headers are row 1 by columns 7–10.
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLIPATableParamsView @params)
        {
            List<IXLArgument> arguments = new List<IXLArgument>
            {
                new XLRange(new XLAddress(rowOffset + 2, colOffset), new XLAddress(rowOffset + (int)@params.SymbolList.Count + 1, colOffset + 6)),
                new XLRange(new XLAddress(rowOffset + 1, colOffset), new XLAddress(rowOffset + 1, colOffset + 6)),
                new XLRange(new XLAddress(rowOffset + 1, colOffset + 7), new XLAddress(rowOffset + 1, colOffset + (int)@params.FieldList.Count + 6))
            };
            arguments.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));
            var title = @params.Title.Value;
            // The title is written into the formula only when it is not blank and differs from the
            // default text, so the default title adds no argument.
            if (!string.IsNullOrWhiteSpace(title) && title != "Bond Analytics")
            {
                arguments.Add(new XLStringArgument($"\"Title={title}\""));
            }
            return XLUdfInfo.BondAnalytics.FNDefAnalytics.GetXLFunction(arguments);
        }

        /// <summary>
        /// Column indexes count input headers first and then fields, matching GetColumnHeaders; an
        /// index past both lists yields null.
        /// </summary>
        protected override string? GetColumnName(int index, XLIPATableParamsView @params)
        {
            List<string> allHeaders = @params.IPAHeaderOrder.GetStringList();
            allHeaders.AddRange(@params.FieldList.GetStringList());
            if (index < allHeaders.Count)
                return allHeaders[index];
            else
                return null;
        }

        /// <summary>
        /// Headers are the input-header names followed by the field names; count is the total of
        /// both lists.
        /// </summary>
        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLIPATableParamsView @params)
        {
            headerSpan = 2;
            count = (int)(@params.FieldList.Count + @params.IPAHeaderOrder.Count);
            var headers = @params.IPAHeaderOrder.GetStringList();
            headers.AddRange(@params.FieldList.GetStringList());
            return headers.Select(it => new XLValue<String>(it));
        }

        /// <summary>
        /// No row-header cells are produced, but count still reports one row per symbol.
        /// </summary>
        protected override IEnumerable<IXLCell>? GetRowHeaders(out int count, out int headerSpan, XLIPATableParamsView @params)
        {
            headerSpan = 0;
            count = (int)@params.SymbolList.Count;
            return null;
        }

        protected override IXLBlock? FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell>? headers, XLIPATableParamsView @params)

        {
            return null;
        }

        /// <summary>
        /// Header cells go into row 1 of values starting at colOffset, and the returned bold block
        /// covers that one row, shifted one row down from blockAddress. The headers sequence must
        /// be non-null and is enumerated twice.
        /// </summary>
        protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell>? headers, XLIPATableParamsView @params)
        {

            int i = colOffset;
            foreach (var header in headers!)
            {
                values[1, i++] = header;
            }
            return new XLPropertiesBlock(Bold,
                xlContext, new BlockSize(1, headers!.Count()),
                blockAddress.Add(1, colOffset),
                xlPosition.Worksheet, xlPosition.Workbook);
        }

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLIPATableParamsView @params)
        {
        }

        /// <summary>
        /// For each symbol row, the input fields fill the first IPAHeaderOrder.Count columns, and
        /// every field column after them gets an FNCellAnalytics formula.
        /// </summary>
        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLIPATableParamsView @params, CellAddress? rootAddress)
        {
            for (int iRow = firstRow; iRow <= firstRow + @params.SymbolList.Count - 1; iRow++)
            {
                IIPASymbol? symbol = @params.SymbolList.GetStringAt((uint)(iRow - firstRow))?.GetIPASymbol();
                int jColumn = firstColumn;

                foreach (string header in @params.IPAHeaderOrder.GetStringArray())
                {
                    table[iRow, jColumn++] = new XLValue(symbol.GetIPAInputField(header));
                }

                // Create Formulas
                int iIPACount = (int)@params.IPAHeaderOrder.Count;
                jColumn = firstColumn + iIPACount;
                for (; jColumn <= firstColumn + iIPACount + @params.FieldList.Count - 1; jColumn++)
                {

                    // The first argument is the field-header cell directly above the data block
                    // (row firstRow - 1) in the formula's own column, addressed column-relative.
                    List<IXLArgument> arguments = new List<IXLArgument>
                    {
                        new XLFormattedAddress(XLFormattedAddress.Format.ColumnRelative, firstRow - 1, jColumn)
                    };

                    TStringArrayView ipaHeaderOrder = @params.IPAHeaderOrder;
                    // Maps each header name, ignoring case, to its column position. When a name
                    // repeats, the later position overwrites the earlier one, so both occurrences
                    // resolve to the last column.
                    Dictionary<String, int> indexLookup = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < iIPACount; i++)
                    {
                        indexLookup[ipaHeaderOrder.GetStringAt((uint)i)] = i;
                    }

                    // Adds one row-relative reference per input header to the same row's input
                    // cell. With the seven standard headers each formula gets 1 + 7 = 8 address
                    // arguments.
                    foreach (string elem in ipaHeaderOrder.GetStringArray())
                    {
                        int idx;
                        if (indexLookup.TryGetValue(elem, out idx))
                        {
                            arguments.Add(new XLFormattedAddress(XLFormattedAddress.Format.RowRelative, iRow, firstColumn + idx));
                        }
                    }

                    table[iRow, jColumn] = XLUdfInfo.BondAnalytics.FNCellAnalytics.GetXLFunction(arguments);
                }
            }
        }


        /// <summary>
        /// The row count comes from _snapshotValues rather than SymbolList, and the value-column
        /// count comes from its first row. With 7 input headers and snapshot rows of 3 values,
        /// relative columns 7–9 receive the snapshot values after the 7 input columns.
        /// </summary>
        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLIPATableParamsView @params)
        {
            for (int iRow = 0; iRow <= _snapshotValues!.Count - 1; iRow++)
            {
                IIPASymbol? symbol = @params.SymbolList.GetStringAt((uint)iRow)?.GetIPASymbol();
                int jColumn = 0;
                foreach (string header in @params.IPAHeaderOrder.GetStringArray())
                {
                    table[iRow + firstRow, jColumn++ + firstColumn] = new XLValue(symbol.GetIPAInputField(header));
                }
                int iIPACount = (int)@params.IPAHeaderOrder.Count;
                for (jColumn = iIPACount; jColumn <= iIPACount + _snapshotValues[0].Count - 1; jColumn++)
                {
                    table[iRow + firstRow, jColumn + firstColumn] = new XLValue(_snapshotValues[iRow][jColumn - iIPACount]);
                }
            }
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLIPATableParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition()
            {
                Workbook = workbook,
                Worksheet = worksheet,
                Cell = cell
            };
        }

        protected override IParamsAndPosition<XLIPATableParams> CreateParamsAndPosition(XLIPATableParams parameters, XLPosition position)
        {
            return new BondAnalyticsParamsAndPosition
            {
                Params = parameters,
                Position = position,
            };
        }

        /// <summary>
        /// arguments[0] is the symbol range, arguments[1] is the header order as a range or comma
        /// list, and arguments[2] is the field list. The parsed header order is used only to slice
        /// the symbol data; IPAHeaderOrder on the params always receives the seven extended
        /// headers.
        /// </summary>
        protected override IEnumerable<string> FillParams(XLIPATableParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            IList<string>? ipaHeaderOrder = XLGenParser.IsValidExcelRange(arguments[1])
                ? worksheet[(CellAddressRange)arguments[1]].ToXLStringEnumerable().ToArray()
                : arguments[1]?.Split(',');

            if (ipaHeaderOrder == null)
            {
                // A null header-order argument falls back to the seven extended headers.
                ipaHeaderOrder = _extendedSymbolHeaders;
            }
            pluginParams.IPAHeaderOrder.AppendRange(_extendedSymbolHeaders);

            if (XLGenParser.IsValidExcelRange(arguments[0]))
            {
                List<object>? symbolsData = worksheet[(CellAddressRange)arguments[0]].ToList();
                if (symbolsData != null)
                {
                    int counter = 0;
                    // Horizontal layout: each symbol is a run of consecutive values, one per
                    // header. With 14 values and 7 headers, symbols come from indexes 0–6 and
                    // 7–13, and a trailing run shorter than the header count is dropped.
                    if (!IsVertical(arguments))
                    {
                        while (counter + ipaHeaderOrder.Count <= symbolsData.Count)
                        {
                            string sigmillionParams = string.Join(";", Enumerable.Range(0, ipaHeaderOrder.Count)
                                .Select(idx => ParseSymbolsData(counter + idx, symbolsData, ipaHeaderOrder[idx])));

                            sigmillionParams = NormalizeIPASymbol(sigmillionParams);

                            pluginParams.SymbolList.Append(sigmillionParams);

                            counter += ipaHeaderOrder.Count;
                        }
                    }
                    else
                    {
                        // Vertical layout: each header owns a block of count values, and a symbol
                        // takes position counter within every block. With 14 values and 7 headers,
                        // the count is 2, so symbol 0 uses indexes 0, 2, …, 12 and symbol 1 uses
                        // 1, 3, …, 13; integer division drops any remainder.
                        int sigmillionParametersEstimatedCount = symbolsData.Count / ipaHeaderOrder.Count;
                        while (counter < sigmillionParametersEstimatedCount)
                        {
                            string sigmillionParams = string.Join(";", Enumerable.Range(0, ipaHeaderOrder.Count)
                                .Select(idx => ParseSymbolsData(counter + sigmillionParametersEstimatedCount * idx, symbolsData, ipaHeaderOrder[idx])));

                            sigmillionParams = NormalizeIPASymbol(sigmillionParams);

                            pluginParams.SymbolList.Append(sigmillionParams);

                            counter++;
                        }
                    }
                }
            }

            // The range form keeps empty cells in the field list, and the comma-list form splits
            // the text as given.
            pluginParams.FieldList.AppendRange(XLGenParser.IsValidExcelRange(arguments[2])
                ? worksheet[(CellAddressRange)arguments[2]].ToXLStringSupportsEmptyEnumerable()
                : arguments[2]?.Split(','));

            // Everything after the first three arguments is returned to the caller unparsed.
            return arguments.Skip(3);
        }

        /// <summary>
        /// Converts one cell value into its text for a symbol string, according to the header it
        /// sits under. Cases that do not return early fall through to ToXLString.
        /// </summary>
        private string ParseSymbolsData(int counter, List<object> symbolsData, string header)
        {
            object val = symbolsData[counter];
            if (val != null)
            {
                // Only a DateTime value is reformatted as yyyyMMdd; any other value under a date
                // header uses the general conversion.
                if ("Settlement Date".Equals(header, StringComparison.OrdinalIgnoreCase) || "Date".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    if (val is DateTime dateTime)
                    {
                        return dateTime.ToString("yyyyMMdd");
                    }
                }
                else if ("Price Type".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    // Known price-type text is replaced by its converted form; unrecognised text
                    // is kept as typed, after trimming.
                    string priceType = val.ToString()!.Trim();
                    return priceType.ToInputType()?.ToString() ?? priceType;
                }
                else if ("Position Price".Equals(header, StringComparison.OrdinalIgnoreCase) || "Price".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    if (val is double positionPrice)
                    {
                        // A negative price becomes an empty field instead of a number.
                        if (positionPrice < 0)
                        {
                            return string.Empty;
                        }
                    }
                }
                else if ("Quantity Type".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    string quantityType = val.ToString()!.Trim();
                    return quantityType.ToQuantityType()?.ToString() ?? quantityType;
                }
                else if ("Quantity".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    if (val is double quantity)
                    {
                        // A negative quantity is likewise emptied, while zero and positive values
                        // pass through unchanged.
                        if (quantity < 0)
                        {
                            return string.Empty;
                        }
                    }
                }
                else if ("Calculate".Equals(header, StringComparison.OrdinalIgnoreCase))
                {
                    string calculate = val.ToString()!.Trim();
                    // Yes and No, in any case, become the boolean strings; other text falls
                    // through to the general conversion.
                    if (calculate.Equals("Yes", StringComparison.OrdinalIgnoreCase))
                    {
                        return bool.TrueString;
                    }
                    else if (calculate.Equals("No", StringComparison.OrdinalIgnoreCase))
                    {
                        return bool.FalseString;
                    }
                }
            }
            return val.ToXLString();
        }

        protected override IList<string> FillParams(XLPosition position, XLIPATableParams pluginParams, string formula, XLContext xlContext)
        {
            return base.FillParams(position, pluginParams, formula, xlContext);
        }

        /// <summary>
        /// A five-field symbol in the _symbolHeaders layout is widened to the seven-field extended
        /// layout by inserting "M" and an empty value in the Quantity Type and Quantity slots, so
        /// "A;B;C;D;E" becomes "A;B;C;D;M;;E". Other field counts are returned unchanged.
        /// </summary>
        private string NormalizeIPASymbol(string ipaSymbol)
        {
            if (string.IsNullOrWhiteSpace(ipaSymbol))
            {
                return ipaSymbol;
            }
            string[] allFields = ipaSymbol.Split(';');
            if (allFields.Length == 5)
                return string.Join(";", allFields[0], allFields[1], allFields[2], allFields[3], "M", "", allFields[4]);
            else if (allFields.Length == 7)
                return ipaSymbol;
            else
                return ipaSymbol;
        }

        /// <summary>
        /// The five-field layout that NormalizeIPASymbol expands.
        /// </summary>
        private static readonly List<string> _symbolHeaders = new List<string>
        {
            "Symbol", "Settlement Date", "Price Type", "Price", "Calculate"
        };

        /// <summary>
        /// The seven input headers always written to IPAHeaderOrder, and the column width used in
        /// GetRootFormula.
        /// </summary>
        private static readonly List<string> _extendedSymbolHeaders = new List<string>
        {
            "Symbol", "Settlement Date", "Price Type", "Position Price", "Quantity Type", "Quantity", "Calculate"
        };

        /// <summary>
        /// Stores the definitions and snapshot in fields, then calls base.Write without them, so
        /// later fill callbacks read them from here. The missing Date definition is added to the
        /// caller's own dictionary, which therefore keeps the entry afterwards.
        /// </summary>
        public override bool Write(XLParams.XLPosition wrPosition, XLIPATableParamsView wrParams, IDictionary<string, IFieldInfo>? fieldDefinitions = null, IList<IList<object>>? snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            if (_fieldDefinitions != null && !_fieldDefinitions.ContainsKey("Date"))
            {
                _fieldDefinitions.Add("Date", new FieldInfo
                {
                    LongName = "Date",
                    RtdName = "Date",
                    ShortName = "Date",
                    ValueType = Type.GetType("System.DateTime"),
                    Type = "D"
                });
            }
            // A null snapshot argument keeps whatever snapshot the constructor or an earlier Write
            // stored.
            if (snapshotValues != null)
            {
                _snapshotValues = snapshotValues;
            }
            return base.Write(wrPosition, wrParams);
        }
    }
}
