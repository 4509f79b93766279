/*
 * Supplies a fixed-income table to a generic block writer base class: input validation, the root
 * formula, header cells, and three ways to fill the value grid (literal symbol/field formulas,
 * formulas that reference the header cells, or snapshot values). It also parses the root formula's
 * worksheet arguments back into symbol and field lists. Write stores field definitions and
 * optional snapshot values in volatile fields before delegating to the base Write, and the
 * overrides for field lookup and snapshot filling read those fields. Symbols occupy the first
 * column and fields the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using XL.Common.Enums;

namespace XL.Services
{
    public class FixedIncomeXL : BaseXlUsingDlParams<XLFixedIncomeParams, XLFixedIncomeParamsView>
    {
        public const int DEFAULT_QUOTES_PRECESION = 3;

        protected override bool IsSnapshotDefault => true;
        protected override bool IsSnapshotFixed => false;

        protected override EPluginType EPluginType => EPluginType.ePRD;
        protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eNone;
        protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eNone;
        
        /// <summary>
        /// Set by the constructor or Write and read by the fill and field-lookup overrides during
        /// the base Write; volatile makes the latest reference visible to a reader on another
        /// thread.
        /// </summary>
        private volatile IList<IList<object>> _snapshotValues;
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        public FixedIncomeXL(IXLContextFactory xlContextFactory): this(xlContextFactory, null) { }

        public FixedIncomeXL(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues) 
            : base(xlContextFactory) 
        {
            _snapshotValues = snapshotValues;
        }

        /// <summary>
        /// The field list is checked before the symbol list, so when both are empty only the field
        /// message is reported; base validation runs only after both checks pass.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLFixedIncomeParams @params)
        {
            TStringArray fieldList = @params.FieldList;
            if (fieldList == null || fieldList.Count == 0)
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            TStringArray symbolList = @params.SymbolList;
            if (symbolList == null || symbolList.Count == 0)
            {
                errorMessage = "No Data: Symbol list is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        /// <summary>
        /// Same checks as the params overload, on the string lists taken from the view.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLFixedIncomeParamsView @params)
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
        /// Drops any bracketed suffix before lookup, so "Yield [2]" is looked up as "Yield";
        /// because capturePos must be above zero, a name starting with '[' is looked up unchanged.
        /// Returns null when Write supplied no definitions.
        /// </summary>
        protected override IFieldInfo TryGetFieldDefinition(string name, XLFixedIncomeParamsView @params)
        {
            IFieldInfo field = null;

            int capturePos = name.IndexOf('[');
            if (capturePos > 0)
            {
                name = name.Substring(0, capturePos).Trim();
            }

            _fieldDefinitions?.TryGetValue(name, out field);

            return field;
        }

        /// <summary>
        /// Zero formatting is chosen only when ShowZero is set and the column's field is in
        /// ZeroFields.VolumeFields; it is tested first, so it wins over ShowNA. The column index
        /// reads the field list directly.
        /// </summary>
        protected override ECellFormatType GetCellFormatType(int row, int column, XLFixedIncomeParamsView @params)
        {
            if (@params.Base.ShowZero.Value)
            {
                string columnName = @params.FieldList.GetStringArray()[column];

                if (ZeroFields.VolumeFields.Contains(columnName))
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
        /// With rowOffset 0, colOffset 0 and 3 symbols, the symbol range is (1,0)-(3,0) and the
        /// field range starts at (0,1). The title is added as a quoted "Title=..." argument only
        /// when it is not blank and not "Quote Table".
        /// </summary>
        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLFixedIncomeParamsView @params)
        {
            List<IXLArgument> allParams = new List<IXLArgument>()
            {
                // 1st parameter - Symbol List
                new XLRange( new XLAddress(rowOffset+1, colOffset), new XLAddress(rowOffset+(int)@params.SymbolList.Count, colOffset) ),

                // 2nd parameter - Field List
                new XLRange( new XLAddress(rowOffset, colOffset+1), new XLAddress(rowOffset, colOffset+(int)@params.FieldList.Count) )
            };

            allParams.AddRange(this.GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));

            // Title is optional
            string title = @params.Title.Value;
            if (!String.IsNullOrWhiteSpace(title) && title != "Quote Table")
            {
                allParams.Add(new XLStringArgument(@"""Title=" + title + @""""));
            }

            return XLUdfInfo.FixedIncome.FNDef.GetXLFunction(allParams);
        }

        protected override string GetColumnName(int index, XLFixedIncomeParamsView rqView)
        {
            return rqView.FieldList.GetStringAt((uint)index);
        }

        /// <summary>
        /// Each header spans one cell and holds the field name as plain text.
        /// </summary>
        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLFixedIncomeParamsView rqView)
        {
            headerSpan = 1;
            var tempCount = rqView.FieldList.Count;
            count = (int)tempCount;
            var result = new IXLCell[count];

            for (int i = 0; i < count; i++)
            {
                string text = rqView.FieldList.GetStringAt((uint)i);
                result[i] = new XLValue<string>(text);
            }

            return result;
        }

        /// <summary>
        /// Each symbol becomes one row header of span one, in list order.
        /// </summary>
        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLFixedIncomeParamsView @params)
        {
            headerSpan = 1;

            var srcList = @params.SymbolList.GetStringList();
            count = srcList.Count;

            return srcList.Select(it => new XLValue<string>(it));
        }

        /// <summary>
        /// Literal mode: each symbol's row gets one cell per field, each an FNCell formula with the
        /// symbol and field as string arguments.
        /// </summary>
        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLFixedIncomeParamsView @params)
        {
            var row = firstRow;

            var symbols = @params.SymbolList.GetStringList();
            var fields = @params.FieldList.GetStringList();

            foreach (var symbol in symbols)
            {
                int column = firstColumn;
                foreach (var field in fields)
                {
                    table[row, column++] =
                        XLUdfInfo.FixedIncome.FNCell.GetXLFunction(
                            new XLStringArgument(symbol),
                            new XLStringArgument(field));
                }

                row++;
            }
        }

        /// <summary>
        /// Reference mode: the symbol argument addresses column 0 of the same row with its column
        /// absolute, and the field argument addresses row 0 of the same column with its row
        /// absolute, so each cell reads its own headers.
        /// </summary>
        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLFixedIncomeParamsView @params, CellAddress rootAddress)
        {
            const XLFormattedAddress.Format rowFormat = XLFormattedAddress.Format.AbsoluteColumn;
            const XLFormattedAddress.Format colFormat = XLFormattedAddress.Format.AbsoluteRow;
           
            var rowLast = (int)@params.SymbolList.Count + firstRow;
            var colLast = (int)@params.FieldList.Count + firstColumn;

            for (int row = firstRow; row < rowLast; row++)
            {
                for (int col = firstColumn; col < colLast; col++)
                {
                    table[row, col] = XLUdfInfo.FixedIncome.FNCell.GetXLFunction(
                        new XLFormattedAddress(rowFormat, row, 0),
                        new XLFormattedAddress(colFormat, 0, col));
                }
            }
        }

        /// <summary>
        /// Copies the stored snapshot grid into the table shifted by firstRow and firstColumn; the
        /// column count is taken from the first row.
        /// </summary>
        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn,
            XLFixedIncomeParamsView @params)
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
            return new XLFixedIncomeParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition {Workbook = workbook, Worksheet = worksheet, Cell = cell};
        }

        protected override IParamsAndPosition<XLFixedIncomeParams> CreateParamsAndPosition(XLFixedIncomeParams parameters, XLPosition position)
        {
            return new FITableParamsAndPosition() {Params = parameters, Position = position};
        }

        /// <summary>
        /// An argument that is a valid Excel range is read from the worksheet as strings (field
        /// cells via the conversion that keeps empties); otherwise it is split on commas. Lists are
        /// cleared first so re-parsing replaces them, and the arguments from index 2 on are
        /// returned for the base settings.
        /// </summary>
        protected override IEnumerable<string> FillParams(XLFixedIncomeParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            #region first argument

            var firstArg = arguments[0];
            pluginParams.SymbolList.Clear();

            pluginParams.SymbolList.AppendRange(
                XLGenParser.IsValidExcelRange(firstArg) 
                ? ((IEnumerable<object>)worksheet[firstArg]).ToXLStringEnumerable().ToList()
                : firstArg?.Split(',').ToList());

            #endregion first argument

            #region Second argument

            var secondArg = arguments[1];
            pluginParams.FieldList.Clear();
            pluginParams.FieldList.AppendRange(
                XLGenParser.IsValidExcelRange(secondArg) 
                ? ((IEnumerable<object>)worksheet[secondArg]).ToXLStringSupportsEmptyEnumerable().ToList()
                : secondArg?.Split(',').ToList());
            #endregion region second argument

            return arguments.Skip(2);
        }

        /// <summary>
        /// Field definitions are replaced on every call, a null clearing them; snapshot values are
        /// replaced only when given, so a set passed to the constructor stays in use.
        /// </summary>
        public override bool Write(XLPosition wrPosition, XLFixedIncomeParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            if (snapshotValues != null)
                _snapshotValues = snapshotValues;

            return base.Write(wrPosition, wrParams);
        }
    }
}
