/*
 * Builds an option board on a worksheet. Five header rows show the symbol, underlying field names
 * with their values, Calls/Puts labels, and field names on either side of a Strike column. Below
 * them are NumberOfDisplayedOptions formula rows, with calls left of the strike and puts mirroring
 * them on the right. GetRootFormula writes the settings into a root formula, adding only values
 * that differ from their defaults, and FillParams reads the positional arguments back. Write
 * stores the caller's field definitions in a shared field before the base write, and
 * FillReferenceValues consults them per cell to choose between an option calculation and a quote
 * lookup.
 */
using DORLABEX.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
    public class OptionsXL : BaseXlUsingDlParams<XLOptionsParams, XLOptionsParamsView>
    {
        public const int DEFAULT_OPTIONS_PRECESION = 3;
        protected override bool IsSnapshotDefault => false;
        protected override bool IsSnapshotFixed => true;
        protected override XL.Common.Enums.EPluginType EPluginType => XL.Common.Enums.EPluginType.eOptions;
        protected override XL.Common.Enums.ELegacyPluginType ELegacyPluginType => XL.Common.Enums.ELegacyPluginType.eOptions;
        protected override XL.Common.Enums.EFsxlPluginType EFsxlPluginType => XL.Common.Enums.EFsxlPluginType.eOptions;
        /// <summary>
        /// Replaced by each Write call and read only through TryGetFieldDefinition; while it is
        /// null, every lookup returns null.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        public OptionsXL(IXLContextFactory xlContextFactory) : base(xlContextFactory)
        {
        }

        /// <summary>
        /// Converts to the view so both overloads share one set of checks.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLOptionsParams @params)
        {
            return Validate(ref errorMessage, @params.GetView());
        }

        public override bool Validate(ref string errorMessage, XLOptionsParamsView @params)
        {
            if (string.IsNullOrWhiteSpace(@params.Symbol.Value))
            {
                errorMessage = "No Data: Symbol is empty.";
                return false;
            }
            // Stock options also need a symbol root, because the header row shows that root as
            // text in place of a looked-up underlying symbol.
            if (@params.IsStockOption.Value)
            {
                if (string.IsNullOrWhiteSpace(@params.SymbolRoot.Value))
                {
                    errorMessage = "No Data: Symbol root is empty.";
                    return false;
                }
            }
            return base.Validate(ref errorMessage, @params);
        }

        protected override IFieldInfo TryGetFieldDefinition(string name, XLOptionsParamsView @params)
        {
            IFieldInfo result = null;
            // With no definitions stored, result stays null, and FillReferenceValues then writes
            // plain quote cells for every field.
            _fieldDefinitions?.TryGetValue(name, out result);
            return result;
        }

        protected override ECellFormatType GetCellFormatType(int row, int column, XLOptionsParamsView @params)
        {
            // ShowNA applies the NA format to the whole table, whatever the row or column.
            if (@params.Base.ShowNA.Value) return ECellFormatType.NA;
            return ECellFormatType.None;
        }

        /// <summary>
        /// The first four arguments are positional, and FillParams reads them by index: the symbol
        /// cell (row 0, column 1), the underlying field names on row 1, the call field names on row
        /// 4, and a put range starting one column past Strike. Named string arguments follow, each
        /// added only when it differs from its default, so a board with default settings gets a
        /// short formula.
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLOptionsParamsView @params)
        {
            var arguments = new List<IXLArgument>()
            {
                new XLAddress(rowOffset, colOffset + 1),
                new XLRange(new XLAddress(rowOffset + 1, colOffset), new XLAddress(rowOffset + 1, colOffset + (int)@params.UnderlyingFields.Count - 1)),
                new XLRange(new XLAddress(rowOffset + 4, colOffset), new XLAddress(rowOffset + 4, colOffset + (int)@params.Fields.Count - 1)),
                new XLRange(new XLAddress(rowOffset + 4, colOffset + (int)@params.Fields.Count + 1), new XLAddress(rowOffset + 4, colOffset + (int)@params.Fields.Count + 10))
            };

            arguments.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));

            var title = @params.Title.Value;
            // "Option Board" counts as the default title and is left out.
            if (!string.IsNullOrWhiteSpace(title) && title != "Option Board")
            {
                arguments.Add(new XLStringArgument($"\"Title={title}\""));
            }

            if (@params.IsStockOption.Value)
            {
                arguments.Add(new XLStringArgument("\"OptionType=stock\""));
            }

            // Ten rows is the default and is not written.
            if (@params.NumberOfDisplayedOptions.Value != 10)
            {
                arguments.Add(new XLStringArgument($"\"NumberOfDisplayedOptions={@params.NumberOfDisplayedOptions.Value}\""));
            }

            // The two rate settings and the two price-field settings are written only when
            // UseDefaultBSParameters is off.
            if (!@params.UseDefaultBSParameters.Value)
            {
                arguments.Add(new XLStringArgument("\"UseDefaultBSParameters=False\""));
                arguments.Add(new XLStringArgument($"\"InterestRate={@params.InterestRate.Value}\""));
                arguments.Add(new XLStringArgument($"\"DividendRate={@params.DividendRate.Value}\""));
                arguments.Add(new XLStringArgument($"\"OptionPriceField={@params.OptionPriceField.Value}\""));
                arguments.Add(new XLStringArgument($"\"UnderlyingPriceField={@params.UnderlyingPriceField.Value}\""));
            }

            return XLUdfInfo.Options.FNDef.GetXLFunction(arguments);
        }

        /// <summary>
        /// Columns run calls, Strike, puts. With three fields, indexes 0–2 are call fields and 3 is
        /// Strike. Indexes 4–6 map back to fields 0–2 through index - 3 - 1, and 7 or more returns
        /// null.
        /// </summary>
        protected override string GetColumnName(int index, XLOptionsParamsView @params)
        {
            if (index == @params.Fields.Count) return "Strike";
            if (index < @params.Fields.Count) return @params.Fields.GetStringAt((uint)index);
            if (index <= 2 * @params.Fields.Count) return @params.Fields.GetStringAt((uint)index - @params.Fields.Count - 1);
            return null;
        }

        /// <summary>
        /// No header cells are returned here because FillColumnHeaders builds them. A span of 5
        /// reserves header rows 0–4, and the width covers both field sets plus the Strike column.
        /// </summary>
        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLOptionsParamsView @params)
        {
            headerSpan = 5;
            count = 2 * (int)@params.Fields.Count + 1;
            return null;
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLOptionsParamsView @params)
        {
            headerSpan = 0;
            // One data row per displayed option, with no row header column.
            count = @params.NumberOfDisplayedOptions.Value;
            return null;
        }

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLOptionsParamsView @params)
        {
        }

        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLOptionsParamsView @params, CellAddress rootAddress)
        {
            // Every data cell is a formula. Each row's call and put symbols are derived from the
            // root symbol cell and the row's strike cell. The other cells read one field of that
            // symbol, taking the field ID from the field name header on the row just above the
            // data.
            const XLFormattedAddress.Format RELATIVE = XLFormattedAddress.Format.RelativeRowAndColumn;
            const XLFormattedAddress.Format ABSOLUTE = XLFormattedAddress.Format.AbsoluteColumn | XLFormattedAddress.Format.AbsoluteRow;

            // S marks a stock option and F any other type, the same F flag used in the header-row
            // symbol formula.
            var type = new XLStringArgument(@params.IsStockOption.Value ? "S" : "F");
            var interestRate = new XLValue<double>(@params.InterestRate.Value);
            var div = new XLValue<double>(@params.DividendRate.Value);
            var optionPriceField = new XLStringArgument(@params.OptionPriceField.Value);
            var undPriceField = new XLStringArgument(@params.UnderlyingPriceField.Value);

            // Points at block row 0, column 1, where FillColumnHeaders writes the symbol; firstRow
            // - 5 steps back over the five header rows.
            var rootAddr = new XLFormattedAddress(RELATIVE | ABSOLUTE, firstRow - 5, firstColumn + 1);
            // Option calculations with the custom rates are used only when default parameters are
            // turned off.
            var calc = !@params.UseDefaultBSParameters.Value;
            var fds = @params.Fields.GetStringArray();

            for (int r = firstRow; r < @params.NumberOfDisplayedOptions.Value + firstRow; r++)
            {
                // Points at this row's Strike column, which sits right after the call fields.
                var fldsAddr = new XLFormattedAddress(RELATIVE, r, firstColumn + (int)@params.Fields.Count);
                var cpflag = new XLStringArgument("C");

                // The first call column holds the call symbol, so the field loop below starts one
                // column later and fds[0] gets no value cell of its own.
                table[r, firstColumn] = XLUdfInfo.Options.FNSymbolCell.GetXLFunction(new List<IXLArgument>() { rootAddr, type, cpflag, fldsAddr });

                var thisAddr = new XLFormattedAddress(RELATIVE, r, firstColumn);

                for (var c = firstColumn + 1; c < firstColumn + fds.Length; c++)
                {
                    var fid = XLUdfInfo.XllUtil.FNFldID.GetXLFunction(new XLFormattedAddress(ABSOLUTE, firstRow - 1, c));
                    var opt = TryGetFieldDefinition(fds[c - firstColumn], @params);
                    // An option calculation is written only when the field is known as an option
                    // field and custom parameters are on; unknown fields fall back to a quote
                    // lookup.
                    if (opt?.IsOptionField == true && calc)
                    {
                        table[r, c] = XLUdfInfo.Options.FNCell.GetXLFunction(new List<IXLArgument>() { thisAddr, fid, interestRate, div, optionPriceField, undPriceField });
                    }
                    else
                    {
                        table[r, c] = XLUdfInfo.QuoteTable.FNCell.GetXLFunction(thisAddr, fid);
                    }
                }

                // Centres the strikes on the root: with 10 rows the offsets run -5 to 4, and with
                // 5 rows they run -2 to 2.
                var offs = new XLValue<int>(r - firstRow - @params.NumberOfDisplayedOptions.Value / 2);
                table[r, firstColumn + (int)@params.Fields.Count] = XLUdfInfo.Options.FNStrikeCell.GetXLFunction(new List<IXLArgument>() { rootAddr, offs, type });

                cpflag = new XLStringArgument("P");
                // The put symbol goes right after Strike, mirroring the call side.
                table[r, firstColumn + (int)@params.Fields.Count + 1] = XLUdfInfo.Options.FNSymbolCell.GetXLFunction(new List<IXLArgument>() { rootAddr, type, cpflag, fldsAddr });

                // Put fields must read from the put symbol cell, not the call one, so the
                // reference is moved.
                thisAddr = new XLFormattedAddress(RELATIVE, r, firstColumn + (int)@params.Fields.Count + 1);

                // With n fields this covers columns n+2 through 2n past firstColumn, and the index
                // c - firstColumn - n - 1 maps them to fields 1 through n-1, as on the call side.
                for (var c = firstColumn + fds.Length + 2; c <= firstColumn + 2 * fds.Length; c++)
                {
                    var fid = XLUdfInfo.XllUtil.FNFldID.GetXLFunction(new XLFormattedAddress(ABSOLUTE, firstRow - 1, c));
                    var opt = TryGetFieldDefinition(fds[c - firstColumn - fds.Length - 1], @params);
                    if (opt?.IsOptionField == true && calc)
                    {
                        table[r, c] = XLUdfInfo.Options.FNCell.GetXLFunction(new List<IXLArgument>() { thisAddr, fid, interestRate, div, optionPriceField, undPriceField });
                    }
                    else
                    {
                        table[r, c] = XLUdfInfo.QuoteTable.FNCell.GetXLFunction(thisAddr, fid);
                    }
                }
            }
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLOptionsParamsView @params)
        {
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLOptionsParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition() { Workbook = workbook, Worksheet = worksheet, Cell = cell };
        }

        protected override XL.Common.IParamsAndPosition<XLOptionsParams> CreateParamsAndPosition(XLOptionsParams parameters, XLPosition position)
        {
            return new OptionsParamsAndPosition() { Params = parameters, Position = position };
        }

        protected override IEnumerable<string> FillParams(XLOptionsParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            // The symbol comes from the value in the referenced cell, not from the address text.
            pluginParams.Symbol.Set(worksheet[arguments[0], arguments[0]].First().ToXLString());

            var legString = arguments[1];
            pluginParams.UnderlyingFields.Clear();
            // A valid cell range is read from the sheet; any other text is split as a
            // comma-separated list.
            pluginParams.UnderlyingFields.AppendRange(XLGenParser.IsValidExcelRange(legString)
                ? worksheet[(CellAddressRange)legString].ToXLStringSupportsEmptyEnumerable().ToList()
                : legString?.Split(',').ToList());

            var fieldsString = arguments[2];
            pluginParams.Fields.Clear();
            pluginParams.Fields.AppendRange(XLGenParser.IsValidExcelRange(fieldsString)
                ? worksheet[(CellAddressRange)fieldsString].ToXLStringSupportsEmptyEnumerable().ToList()
                : fieldsString?.Split(',').ToList());

            // The flag is matched anywhere in the argument list, in the form GetRootFormula writes
            // it.
            pluginParams.IsStockOption.Set(arguments.Any(x => x.Contains("OptionType=stock")));

            if (!string.IsNullOrWhiteSpace(pluginParams.Symbol.Value))
            {
                // The root is the text before the first space, or the whole symbol when there is
                // no space; "ABC DEF" gives "ABC".
                var ind = pluginParams.Symbol.Value.IndexOf(' ');
                var symbolRoot = ind >= 0 ? pluginParams.Symbol.Value.Substring(0, ind) : pluginParams.Symbol.Value;
                pluginParams.SymbolRoot.Set(symbolRoot);
            }

            // The four positional arguments are consumed, and only the later ones are returned.
            return arguments.Skip(4);
        }
        /// <summary>
        /// Builds header rows 0–4 as separate value blocks placed at offsets from blockAddress,
        /// then adds merge and bold property blocks over them. A null blockAddress makes every
        /// offset null.
        /// </summary>
        protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, XLOptionsParamsView @params)
        {
            const XLFormattedAddress.Format ABSOLUTE = XLFormattedAddress.Format.AbsoluteColumn | XLFormattedAddress.Format.AbsoluteRow;
            const XLFormattedAddress.Format RELATIVE = XLFormattedAddress.Format.RelativeRowAndColumn;


            var cBlocks = new XLBlockCollection();

            var firstRow = new IXLCell[,]
            {
                {new XLValue<string>(@params.Symbol.Value)}
            };
            cBlocks.Add(new XLValuesBlock(firstRow, xlContext, blockAddress?.Add(0, 1), xlPosition.Worksheet, xlPosition.Workbook));

            // Rows 1 and 2 hold the underlying field names above their values. Column 0 is always
            // written, so at least one underlying field is required.
            var secondRow = new IXLCell[2, (int)@params.UnderlyingFields.Count];
            secondRow[0, 0] = new XLValue<string>(@params.UnderlyingFields.GetStringAt(0));
            // Stock options show the root as text; otherwise column 0 holds a symbol lookup
            // formula with type flag F.
            if (@params.IsStockOption.Value)
            {
                secondRow[1, 0] = new XLValue<string>(@params.SymbolRoot.Value);
            }
            else
            {
                var addr = new XLFormattedAddress(RELATIVE | ABSOLUTE, -1, 1);
                secondRow[1, 0] = XLUdfInfo.Options.FNSymbolCell.GetXLFunction(new List<IXLArgument>() { addr, new XLStringArgument("F") });
                // Only the formula is wrapped in the NA format; the stock root text is left as it
                // is.
                if (@params.Base.ShowNA.Value)
                {
                    secondRow[1, 0] = XLUdfInfo.XllUtil.FNFormat.GetXLFunction(new[] { secondRow[1, 0] as IXLArgument, new XLStringArgument(ECellFormatType.NA.ToString().ToLower()) });
                }
            }

            for (var i = 1; i < @params.UnderlyingFields.Count; i++)
            {
                secondRow[0, i] = new XLValue<string>(@params.UnderlyingFields.GetStringAt((uint)i));

                var underlyingUrl = new XLFormattedAddress(RELATIVE | ABSOLUTE, 1, 0);
                // Each further underlying column pairs a quote-table cell with a field ID
                // function.
                var fid = XLUdfInfo.XllUtil.FNFldID.GetXLFunction(new XLFormattedAddress(ABSOLUTE, 0, i));
                secondRow[1, i] = XLUdfInfo.QuoteTable.FNCell.GetXLFunction(underlyingUrl, fid);

                if (@params.Base.ShowNA.Value)
                {
                    secondRow[1, i] = XLUdfInfo.XllUtil.FNFormat.GetXLFunction(new[] { secondRow[1, i] as IXLArgument, new XLStringArgument(ECellFormatType.NA.ToString().ToLower()) });
                }

                // Formatting is applied only to that column's row-2 value cell, and only when
                // properties exist for the field.
                var uProperties = GetColumnProperties(0, @params, @params.UnderlyingFields.GetStringAt((uint)i));
                if (uProperties != null)
                {
                    var uBlock = Format(xlContext, blockAddress?.Add(2, i), 1, 1, xlPosition, uProperties);
                    if (uBlock != null) cBlocks.Add(uBlock);
                }
            }

            cBlocks.Add(new XLValuesBlock(secondRow, xlContext, blockAddress?.Add(1, 0), xlPosition.Worksheet, xlPosition.Workbook));

            // Row 3 labels the two sides, and each label is merged below across the field count.
            var callFlag = new IXLCell[1, 1];
            callFlag[0, 0] = new XLValue<string>("Calls");
            cBlocks.Add(new XLValuesBlock(callFlag, xlContext, blockAddress?.Add(3, 0), xlPosition.Worksheet, xlPosition.Workbook));

            var putFlag = new IXLCell[1, 1];
            putFlag[0, 0] = new XLValue<string>("Puts");
            cBlocks.Add(new XLValuesBlock(putFlag, xlContext, blockAddress?.Add(3, (int)@params.Fields.Count + 1), xlPosition.Worksheet, xlPosition.Workbook));

            // Row 4 repeats the field names on both sides of the Strike column, in the same order
            // GetColumnName uses.
            var thirdRow = new IXLCell[1, 2 * (int)@params.Fields.Count + 1];
            for (var i = 0; i < @params.Fields.Count; i++)
            {
                thirdRow[0, i] = new XLValue<string>(@params.Fields.GetStringAt((uint)i));
                thirdRow[0, (int)@params.Fields.Count + 1 + i] = new XLValue<string>(@params.Fields.GetStringAt((uint)i));
            }

            thirdRow[0, (int)@params.Fields.Count] = new XLValue<string>("Strike");

            cBlocks.Add(new XLValuesBlock(thirdRow, xlContext, blockAddress?.Add(4, 0), xlPosition.Worksheet, xlPosition.Workbook));


            cBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, (int)@params.Fields.Count), blockAddress?.Add(3, 0), xlPosition.Worksheet, xlPosition.Workbook));
            cBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, (int)@params.Fields.Count), blockAddress?.Add(3, (int)@params.Fields.Count + 1), xlPosition.Worksheet, xlPosition.Workbook));
            cBlocks.Add(new XLPropertiesBlock(Bold, xlContext, new BlockSize(1, (int)@params.UnderlyingFields.Count), blockAddress?.Add(1, 0), xlPosition.Worksheet, xlPosition.Workbook));
            // Bolds rows 3 and 4 across the full width of both sides plus Strike.
            cBlocks.Add(new XLPropertiesBlock(Bold, xlContext, new BlockSize(2, 2 * (int)@params.Fields.Count + 1), blockAddress?.Add(3, 0), xlPosition.Worksheet, xlPosition.Workbook));

            return cBlocks;

        }

        protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition,
            IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, XLOptionsParamsView @params)
        {
            // No row headers, matching the zero span from GetRowHeaders.
            return null;
        }

        public override bool Write(XLPosition wrPosition, XLOptionsParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
        {
            // Stored before base.Write so TryGetFieldDefinition returns this call's definitions;
            // passing null clears the previous ones.
            _fieldDefinitions = fieldDefinitions;
            return base.Write(wrPosition, wrParams);
        }

    }
}
