using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Enums;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using XL.Core.Block;
using DORLABEX.Base;
using System.Runtime.CompilerServices;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base.Quotes;

namespace XL.Services
{
    public class QuoteTableXL: BaseXlUsingDlParams<XLQuoteTableParams, XLQuoteTableParamsView>
    {
        public const int DEFAULT_QUOTES_PRECESION = 3;

        private volatile IList<IList<object>> _snapshotValues;
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        protected override bool IsSnapshotDefault => false;
        protected override bool IsSnapshotFixed => false;
        protected override EPluginType EPluginType => EPluginType.eQuote;
        protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eNone;
        protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eNone;

        public QuoteTableXL(IXLContextFactory xlContextFactory) : this(xlContextFactory, null)
        {
        }

        public QuoteTableXL(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues)
            : base(xlContextFactory)
        {
            _snapshotValues = snapshotValues;
        }

        /// <summary>
        /// Rejects a missing or empty field list before the symbol list, so when both are empty the
        /// field error is the one reported.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLQuoteTableParams @params)
        {
            var fieldList = @params.FieldList;
            if (fieldList == null || fieldList.Count == 0)
            {
                errorMessage = "Field list is empty.";
                return false;
            }
            var symbolList = @params.SymbolList;
            if (symbolList == null || symbolList.Count == 0)
            {
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }
            return base.Validate(ref errorMessage, @params);
        }

        public override bool Validate(ref string errorMessage, XLQuoteTableParamsView @params)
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
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }
            return base.Validate(ref errorMessage, @params);
        }

        /// <summary>
        /// Strips any bracketed suffix before the lookup, so "Last [x]" looks up "Last". A bracket
        /// at position 0 is left alone. The result is null until Write has supplied definitions.
        /// </summary>
        protected override IFieldInfo TryGetFieldDefinition(string name, XLQuoteTableParamsView @params)
        {
            IFieldInfo field = null;
            // Remove the calculated legs
            var index = name.IndexOf('[');
            if (index > 0)
            {
                name = name.Substring(0, index).Trim();
            }
            _fieldDefinitions?.TryGetValue(name, out field);
            return field;
        }

        /// <summary>
        /// ShowZero applies only to fields listed in ZeroFields.VolumeFields and takes precedence
        /// over ShowNA.
        /// </summary>
        protected override ECellFormatType GetCellFormatType(int row, int column, XLQuoteTableParamsView @params)
        {
            if (@params.Base.ShowZero.Value)
            {
                string field = @params.FieldList.GetStringArray()[column];
                if (ZeroFields.VolumeFields.Contains(field))
                {
                    return ECellFormatType.Zero;
                }
            }
            if (@params.Base.ShowNA.Value)
                return ECellFormatType.NA;
            else
                return ECellFormatType.None;
        }

        /// <summary>
        /// Symbols sit in the rows below the corner and fields in the columns to its right, so this
        /// plugin always uses the normal, untransposed layout.
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLQuoteTableParamsView @params)
        {
            var parameters = new List<IXLArgument>
            {
                // symbol range
                new XLRange(new XLAddress(rowOffset + 1, colOffset), new XLAddress(rowOffset + (int)@params.SymbolList.Count, colOffset)),
                // field range
                new XLRange(new XLAddress(rowOffset, colOffset + 1), new XLAddress(rowOffset, colOffset + (int)@params.FieldList.Count))
            };

            parameters.AddRange(base.GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));

            string title = @params.Title.Value;
            // A title equal to the default "Quote Table" is left out, which keeps the formula
            // short.
            if (!string.IsNullOrWhiteSpace(title) && title != "Quote Table")
            {
                parameters.Add(new XLStringArgument($"\"Title={title}\""));
            }

            return XLUdfInfo.QuoteTable.FNDef.GetXLFunction(parameters);
        }

        protected override string GetColumnName(int index, XLQuoteTableParamsView rqView)
        {
            return rqView.FieldList.GetStringAt((uint)index);
        }

        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, 
            XLQuoteTableParamsView rqView)
        {
            headerSpan = 1;
            var n = rqView.FieldList.Count;
            count = (int)n;
            var result = new IXLCell[count];
            for (int i = 0; i < count; i++)
            {
                var field = rqView.FieldList.GetStringAt((uint)i);
                result[i] = new XLValue<string>(field);
            }
            return result;
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, 
            XLQuoteTableParamsView @params)
        {
            headerSpan = 1;

            var symbols = @params.SymbolList.GetStringList();

            count = symbols.Count;

            return symbols.Select(it => new XLValue<string>(it));
        }

        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLQuoteTableParamsView @params)
        {
            var i = firstRow;
            foreach (var symbol in @params.SymbolList.GetStringList())
            {
                var j = firstColumn;
                foreach (var field in @params.FieldList.GetStringList())
                {
                    table[i, j++] = XLUdfInfo.QuoteTable.FNCell.GetXLFunction(new XLStringArgument(symbol), new XLStringArgument(field));
                }
                i++;
            }
        }

        /// <summary>
        /// The row-absolute reference at column 0 is the symbol header and the column-absolute
        /// reference at row 0 is the field header. Filled cells therefore track their own row's
        /// symbol and column's field.
        /// </summary>
        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLQuoteTableParamsView @params,
            CellAddress rootAddress)
        {
            var rowAbsolute = XLFormattedAddress.Format.AbsoluteColumn | XLFormattedAddress.Format.AbsoluteRow;
            var columnAbsolute = XLFormattedAddress.Format.RelativeRowAndColumn;

            var maxRow = @params.SymbolList.Count + firstRow;
            var maxCol = @params.FieldList.Count + firstColumn;

            for (int i = firstRow; i < maxRow; i++)
            {
                for (int j = firstColumn; j < maxCol; j++)
                {
                    table[i, j] = XLUdfInfo.QuoteTable.FNCell.GetXLFunction(new XLFormattedAddress(rowAbsolute, i, 0), new XLFormattedAddress(columnAbsolute, 0, j));
                }
            }
        }
        /// <summary>
        /// Indexes by the first snapshot row's width, so every row must be at least as wide as row
        /// 0 and must fit in the table.
        /// </summary>
        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLQuoteTableParamsView @params)
        {
            for (int i = 0; i < _snapshotValues.Count; i++)
            {
                for (int j = 0; j < _snapshotValues[0].Count; j++)
                {
                    table[i + firstRow, j + firstColumn] = new XLValue(_snapshotValues[i][j]);
                }
            }
        }
        protected override IXLBaseParams CreateParams()
        {
            return new XLQuoteTableParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition { Workbook = workbook, Worksheet = worksheet, Cell = cell };
        }

        protected override IParamsAndPosition<XLQuoteTableParams> CreateParamsAndPosition(XLQuoteTableParams parameters, XLPosition position)
        {
            return new QuoteTableParamsAndPosition { Params = parameters, Position = position };
        }

        /// <summary>
        /// Each argument is either a sheet range or comma-separated text. Field ranges keep empty
        /// cells, but symbol ranges use the non-empty enumerator. The first two arguments are
        /// consumed here and the rest are returned.
        /// </summary>
        protected override IEnumerable<string> FillParams(XLQuoteTableParams pluginParams, 
            IList<string> arguments, Worksheet worksheet)
        {
            var symbolsArgument = arguments[0];
            pluginParams.SymbolList.Clear();
            pluginParams.SymbolList.AppendRange(XLGenParser.IsValidExcelRange(symbolsArgument) ? 
                worksheet[(CellAddressRange) symbolsArgument].ToXLStringEnumerable().ToList() : // Referenced range
                symbolsArgument?.Split(',').ToList()); // Not a range: Pass contents to parser
            var fieldsArgument = arguments[1];
            pluginParams.FieldList.Clear();
            pluginParams.FieldList.AppendRange(XLGenParser.IsValidExcelRange(fieldsArgument) ?
                worksheet[(CellAddressRange) fieldsArgument].ToXLStringSupportsEmptyEnumerable().ToList():
                fieldsArgument?.Split(',').ToList());

            return arguments.Skip(2);
        }

        /// <summary>
        /// Replaces the field definitions on every call, even with null. Snapshot values are
        /// replaced only when new ones are given.
        /// </summary>
        public override bool Write(XLPosition wrPosition, XLQuoteTableParamsView wrParams, 
            IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<Object>> snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            if (snapshotValues != null)
                _snapshotValues = snapshotValues;
            return base.Write(wrPosition, wrParams);
        }
    }
}
