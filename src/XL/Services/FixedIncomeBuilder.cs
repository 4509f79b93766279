/*
 * Lays out a quote table on a worksheet: a root formula written at FromCell, symbol names along
 * one edge of OutputCell, field names along the other, and a grid of per-symbol, per-field cells
 * holding either worksheet formulas or snapshot values. Orientation is fixed once in the
 * constructor: when vertical, symbols run down the first column and fields across the first row,
 * and otherwise the two swap. Every cell-position helper offsets by one from OutputCell so headers
 * and values never overlap the corner. Field types and number formats come from a shared
 * field-list listener that each lookup may wait on. WriteHeaders clears and then writes the root
 * formula and both name lists; WriteRealTime adds the formula grid and number formats;
 * WriteSnapshotValues writes plain values and formats.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using XL.Common;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using Quotes = DORLABEX.Base.Quotes;


namespace XL.Services
{
    public class FixedIncomeBuilder : BaseXLWriter<XLFixedIncomeParamsView>
    {
        /// <summary>
        /// Listener obtained from FIFieldListSvc in the constructor; its reply supplies the field
        /// metadata used for number formats and for the type-based null display of values and
        /// formulas.
        /// </summary>
        private FIFieldListSvc.TListener myFieldListener;

        /// <summary>
        /// Worksheet function name used by the root formula; each value cell uses "ICEPRDC"
        /// instead.
        /// </summary>
        private const string RootFnName = "ICEPRD";
        /// <summary>
        /// Passed with IsSnapshotFixed to GetBaseRuleSet when the root formula's base settings are
        /// built.
        /// </summary>
        private const bool IsSnapshotDefault = true;
        private const bool IsSnapshotFixed = false;
        /// <summary>
        /// Passed to GetTitleRule together with the view's title when the root formula is built.
        /// </summary>
        private const string DefaultTitle = "Reference Data";

        [SuppressMessage("Security", "CA2109:Review visible event handlers", Justification = "Reviewed not used, internal use after object creation")]
        public FixedIncomeBuilder(XLEasyCell fromCell, XLFixedIncomeParamsView rqView, CU.Core.Test.TestResultRecord resultMatrix)
            : base(fromCell, rqView, resultMatrix)
        {
            // Both lists are read out of the request view once, and every index used later is a
            // position in these lists.
            SymbolList = RqView.SymbolList.GetStringList();
            FieldList = RqView.FieldList.GetStringList();
            // Any direction other than Vertical counts as transposed, which puts fields down the
            // rows and symbols across the columns.
            IsTransposed = (PlotDirection != DORLABEX.Base.Enums.EPlotDirection.Vertical);
            myFieldListener = FIFieldListSvc.GetListener();
        }

        private int SymbolCount => SymbolList.Count;
        private int FieldCount => FieldList.Count;

        /// <summary>
        /// Waits up to 2000 ms only when the listener's reply is not yet fulfilled; on timeout it
        /// returns null, which the callers treat as "no metadata", so formats and types come back
        /// null.
        /// </summary>
        private Quotes.TQuoteFieldListReader getFieldReader()
        {
            if (!myFieldListener.Svc.Status.IsFulfilled)
                if (!myFieldListener.WaitForReply(2000))
                    return null;
            return myFieldListener.Svc.RpView.GetReader();
        }

        /// <summary>
        /// Uses the display type unless it is none, otherwise the raw field type, and hands it to
        /// the single-argument overload; null when the reader is missing or the decorated name is
        /// not found.
        /// </summary>
        private string GetNumberFormatFor(string fieldName, Quotes.TQuoteFieldListReader fieldReader)
        {
            if (fieldReader == null || !fieldReader.FindByDecoratedName(fieldName))
                return null;

            return GetNumberFormatFor(fieldReader.DisplayType.IsNone ? fieldReader.FieldType : fieldReader.DisplayType);
        }

        /// <summary>
        /// A single reader is fetched for the whole list, so the wait happens at most once; entry i
        /// matches fieldList[i] and is null where the field is unknown.
        /// </summary>
        private string[] GetNumberFormatListFor(List<string> fieldList)
        {
            Quotes.TQuoteFieldListReader fieldReader      = getFieldReader();
            string[]                     numberFormatList = new string[fieldList.Count];
            for (int i = 0; i < fieldList.Count; i++)
                numberFormatList[i] = GetNumberFormatFor(fieldList[i], fieldReader);

            return numberFormatList;
        }

        private string[] GetNumberFormatList()
        {
            return GetNumberFormatListFor(FieldList);
        }

        /// <summary>
        /// Symbol names go through GetVerticalData when not transposed and GetHorizontalData when
        /// transposed, matching the edge chosen by GetSymbolNameCell.
        /// </summary>
        private string[,] GetSymbolNamesData()
        {
            if (!IsTransposed)
                return GetVerticalData(SymbolList);
            return GetHorizontalData(SymbolList);
        }

        /// <summary>
        /// The mirror of GetSymbolNamesData: field names lie horizontally unless transposed.
        /// </summary>
        private string[,] GetFieldNamesData()
        {
            if (!IsTransposed)
                return GetHorizontalData(FieldList);
            return GetVerticalData(FieldList);
        }

        /// <summary>
        /// Dimensions swap with orientation: 3 symbols and 2 fields give a 3x2 matrix with row =
        /// symbol, or 2x3 with row = field and column = symbol when transposed. BuildValueFormula
        /// runs per cell, so each cell does its own field-type lookup.
        /// </summary>
        private XLEasyMatrix GetFormulaMatrix()
        {
            int symbolCount       = IsTransposed ? FieldCount : SymbolCount;
            int fieldCount        = IsTransposed ? SymbolCount : FieldCount;
            var formulaMatrix = new XLEasyMatrix(symbolCount, fieldCount);
            for (int row = 0; row < symbolCount; row++)
                for (int col = 0; col < fieldCount; col++)
                {
                    int symbolIndex      = IsTransposed ? col : row;
                    int fieldIndex       = IsTransposed ? row : col;
                    formulaMatrix[row, col] = BuildValueFormula(symbolIndex, fieldIndex);
                }

            return formulaMatrix;
        }

        /// <summary>
        /// Uses the same row/column mapping as GetFormulaMatrix, but each cell takes its value from
        /// rpView by symbol and field name and passes it through the null-display and date-text
        /// handling.
        /// </summary>
        private XLEasyMatrix GetSnapshotMatrix(Quotes.TQuoteTableReplyView rpView)
        {
            int symbolCount       = IsTransposed ? FieldCount : SymbolCount;
            int fieldCount        = IsTransposed ? SymbolCount : FieldCount;
            var dataMatrix = new XLEasyMatrix(symbolCount, fieldCount);
            for (int row = 0; row < symbolCount; row++)
                for (int col = 0; col < fieldCount; col++)
                {
                    int  symbolIndex     = IsTransposed ? col : row;
                    int  fieldIndex      = IsTransposed ? row : col;
                    var               symbol        = SymbolList[symbolIndex];
                    var               field         = FieldList[fieldIndex];
                    var               value         = rpView.GetCellVarView(symbol, field).ToValueObject();
                    var               formattedValue = FormatSnapshotValueXL(value, symbolIndex, fieldIndex);
                    dataMatrix[row, col] = formattedValue;
                }

            return dataMatrix;
        }

        /// <summary>
        /// Transposed names lie across the header row to the right of OutputCell with the row made
        /// absolute; otherwise down the column below it with the column made absolute, so
        /// symbolIndex 0 sits one cell below OutputCell.
        /// </summary>
        private XLEasyCell GetSymbolNameCell(int symbolIndex)
        {
            if (IsTransposed)
            {
                // symbolIndex row
                var symbolCell = OutputCell.GetMovedRight(1 + symbolIndex);
                symbolCell.IsRowAbsolute = true;
                return symbolCell;
            }

            else
            {
                // symbolIndex column
                var symbolCell = OutputCell.GetMovedDown(1 + symbolIndex);
                symbolCell.IsColAbsolute = true;
                return symbolCell;
            }
        }

        /// <summary>
        /// Mirror of GetSymbolNameCell: field names go across the header row unless transposed,
        /// with the header axis made absolute in the same way.
        /// </summary>
        private XLEasyCell GetFieldNameCell(int fieldIndex)
        {
            if (IsTransposed)
            {
                // fieldIndex column
                var fieldCell = OutputCell.GetMovedDown(1 + fieldIndex);
                fieldCell.IsColAbsolute = true;
                return fieldCell;
            }

            else
            {
                // fieldIndex row
                var fieldCell = OutputCell.GetMovedRight(1 + fieldIndex);
                fieldCell.IsRowAbsolute = true;
                return fieldCell;
            }
        }

        /// <summary>
        /// Both offsets are one past OutputCell; for example, non-transposed symbol 2 and field 0
        /// is three cells down and one cell right.
        /// </summary>
        private XLEasyCell GetValueCell(int symbolIndex, int fieldIndex)
        {
            if (IsTransposed)
            {
                // symbolIndex column, moved right one for quotes block header
                // fieldIndex row, moved down one for quotes block header
                return OutputCell.GetMovedRight(1 + symbolIndex).GetMovedDown(1 + fieldIndex);
            }

            else
            {
                // symbolIndex row, moved down one for quotes block header
                // fieldIndex column, moved right one for quotes block header
                return OutputCell.GetMovedDown(1 + symbolIndex).GetMovedRight(1 + fieldIndex);
            }
        }

        /// <summary>
        /// Spans the first to the last symbol name cell with all absolute flags cleared on both
        /// ends, so the root formula receives a plain relative range.
        /// </summary>
        private XLEasyBlock GetSymbolNamesBlock()
        {
            var firstCell = GetSymbolNameCell(0);
            var lastCell  = GetSymbolNameCell(SymbolCount - 1);

            XLEasyCell firstCell2 = firstCell;
            firstCell2.IsColAbsolute = firstCell2.IsRowAbsolute = false;
            lastCell.IsColAbsolute = lastCell.IsRowAbsolute = false;
            return new XLEasyBlock(firstCell, lastCell);
        }

        /// <summary>
        /// Same as GetSymbolNamesBlock, for the field name cells.
        /// </summary>
        private XLEasyBlock GetFieldNamesBlock()
        {
            var firstCell = GetFieldNameCell(0);
            var lastCell  = GetFieldNameCell(FieldCount - 1);

            XLEasyCell firstCell2 = firstCell;
            firstCell2.IsColAbsolute = firstCell2.IsRowAbsolute = false;
            lastCell.IsColAbsolute = lastCell.IsRowAbsolute = false;
            return new XLEasyBlock(firstCell, lastCell);
        }

        /// <summary>
        /// GetValueCell already applies the orientation, so this block covers the whole value grid
        /// either way.
        /// </summary>
        private XLEasyBlock GetValuesBlock()
        {
            var firstCell = GetValueCell(0, 0);
            var lastCell  = GetValueCell(SymbolCount - 1, FieldCount - 1);
            return new XLEasyBlock(firstCell, lastCell);
        }

        /// <summary>
        /// One field's values: a column when not transposed, a row when transposed;
        /// SetNumberFormats formats one such block per field.
        /// </summary>
        private XLEasyBlock GetFieldValuesBlock(int fieldIndex)
        {
            var firstCell = GetValueCell(0, fieldIndex);
            var lastCell  = GetValueCell(SymbolCount - 1, fieldIndex);
            return new XLEasyBlock(firstCell, lastCell);
        }

        /// <summary>
        /// Covers OutputCell through the last value cell, headers included, so
        /// ClearOutputFormatting reaches the whole table.
        /// </summary>
        private XLEasyBlock GetOutputBlock()
        {
            var outputCell = OutputCell;
            var lastCell   = GetValueCell(SymbolCount - 1, FieldCount - 1);
            return new XLEasyBlock(outputCell, lastCell);
        }

        /// <summary>
        /// With UseReference the argument is the symbol header cell's address, relCol true and
        /// relRow false when transposed and the reverse otherwise, so that each grid cell points at
        /// its own symbol header; without it the literal symbol text is passed.
        /// </summary>
        private void appendSymbolNameParam(XLFunctionBuilder builder, int symbolIndex)
        {
            if (UseReference)
            {
                bool relCol = IsTransposed;
                bool relRow = !IsTransposed;
                builder.AppendParam(GetSymbolNameCell(symbolIndex).GetLocal(relCol, relRow));
                return;
            }

            builder.AppendParam(SymbolList[symbolIndex]);
        }

        /// <summary>
        /// Mirror of appendSymbolNameParam for the field header, with the relative flags swapped.
        /// </summary>
        private void appendFieldNameParam(XLFunctionBuilder builder, int fieldIndex)
        {
            if (UseReference)
            {
                bool relCol = !IsTransposed;
                bool relRow = IsTransposed;
                builder.AppendParam(GetFieldNameCell(fieldIndex).GetLocal(relCol, relRow));
                return;
            }

            builder.AppendParam(FieldList[fieldIndex]);
        }

        /// <summary>
        /// Arguments in order: the symbol names block, the field names block, the base rule
        /// settings taken from RqBaseView, then the title rule with the view's title.
        /// </summary>
        public string BuildRootFormula()
        {
            return XLFunctionBuilder.Begin(RootFnName)
               .AppendParam(GetSymbolNamesBlock())
               .AppendParam(GetFieldNamesBlock())
               .AppendParams(GetBaseRuleSet(IsSnapshotDefault, IsSnapshotFixed), RqBaseView)
               .AppendParam(GetTitleRule(DefaultTitle), RqView.Title.GetString()).ToString();
        }

        #region value formula build

        /// <summary>
        /// Prefers the system type of the display type and falls back to the field type's; null
        /// when no reader or the field is unknown. Each call fetches the reader again.
        /// </summary>
        private Type GetFieldTypeFor(string fieldName)
        {
            Quotes.TQuoteFieldListReader reader = getFieldReader();
            if ( reader == null || !reader.FindByDecoratedName(fieldName) )
                return null;

            Quotes.IQuoteFieldInfo info = reader.Current;
            Type result = info.DisplayType.ToSystemType();
            if (result == null)
                result = info.FieldType.ToSystemType();

            return result;
        }

        /// <summary>
        /// The field's type from metadata decides how XLNullDisplay renders the value for this
        /// request view.
        /// </summary>
        public object FormatSnapshotValue(object objValue, int symbolIndex, int fieldIndex)
        {
            var fieldName = FieldList[fieldIndex];
            Type type = GetFieldTypeFor(fieldName);
            return XLNullDisplay.FormatValue(objValue, RqView, fieldName, type);
        }

        public object FormatSnapshotValueXL(object objValue, int symbolIndex, int fieldIndex)
        {
            return decorateXLValueIfNeeded(FormatSnapshotValue(objValue, symbolIndex, fieldIndex));
        }
            
        /// <summary>
        /// A string that parses exactly as MM/dd/yyyy gets a leading apostrophe, so Excel keeps it
        /// as text instead of turning it into a date; other strings go to
        /// decorateXLStringValueIfNeeded, and non-strings pass through unchanged.
        /// </summary>
        protected static object decorateXLValueIfNeeded(object value)
        {
            if (value is string strValue)
            {
                if ( DateTime.TryParseExact(strValue, "MM/dd/yyyy", null, System.Globalization.DateTimeStyles.None, out var _) )
                    return decorateXLStringValue(strValue);

                // Otherwise, follow the base implementation...
                return decorateXLStringValueIfNeeded(strValue);
            }

            return value;
        }

        private static string decorateXLStringValue(string strValue)
        {
            return "'" + strValue;
        }

        /// <summary>
        /// Builds ICEPRDC(symbol, field) with either header references or literal text, then lets
        /// XLNullDisplay wrap it according to the view settings and the field's type.
        /// </summary>
        public string BuildValueFormula(int symbolIndex, int fieldIndex)
        {
            var builder = XLFunctionBuilder.Begin("ICEPRDC");

            appendSymbolNameParam(builder, symbolIndex);
            appendFieldNameParam(builder, fieldIndex);

            string fieldName = FieldList[fieldIndex];
            Type type = GetFieldTypeFor(fieldName);
            return XLNullDisplay.BuildWrapper(builder, RqView, fieldName, type);
        }

        /// <summary>
        /// Wraps the inner formula as the single argument of ICENA.
        /// </summary>
        private string BuildNAWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICENA").AppendParam(innerBuilder).ToString();
        }

        /// <summary>
        /// Wraps the inner formula as the single argument of ICEZERO.
        /// </summary>
        private string BuildZeroWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICEZERO").AppendParam(innerBuilder).ToString();
        }

        #endregion

        public void ClearOutputFormatting()
        {
            ClearFormatting(GetOutputBlock());
        }

        public bool WriteRootFormula()
        {
            var rootFormula = BuildRootFormula();
            return WriteFormula(FromCell, rootFormula);
        }

        public bool WriteSymbolNames()
        {
            var block = GetSymbolNamesBlock();
            var names = GetSymbolNamesData();
            return WriteFormulas(block, names);
        }

        /// <summary>
        /// Bold is applied to the field name block before the names are written into it.
        /// </summary>
        public bool WriteFieldNames()
        {
            var block = GetFieldNamesBlock();
            var names = GetFieldNamesData();

            SetBold(block, isBold: true);
            return WriteFormulas(block, names);
        }

        public bool WriteFormulaMatrix()
        {
            var outputBlock = GetValuesBlock();
            var matrix      = GetFormulaMatrix().Matrix;
            return WriteFormulas(outputBlock, matrix);
        }

        /// <summary>
        /// Writes only the first value formula, then autofills it along the first row and from that
        /// row over the whole grid; the mixed absolute/relative header references are what let each
        /// filled cell point at its own symbol and field. Any exception yields false.
        /// </summary>
        public bool WriteFormulaMatrix_Fill()
        {
            try
            {
                var   outputBlock = GetValuesBlock();
                var   valuesRange = new XLLinkRange(GetValuesBlock());

                var   formula        = BuildValueFormula(0, 0);
                var   cell           = new XLLinkRange(outputBlock.GetCell(0, 0)) {Formula = formula};
                var   row            = new XLLinkRange(outputBlock.GetRow(0));

                cell.AutoFill(row,        Microsoft.Office.Interop.Excel.XlAutoFillType.xlFillSeries);
                row.AutoFill(valuesRange, Microsoft.Office.Interop.Excel.XlAutoFillType.xlFillSeries);
                return true;
            }
            catch			(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Skipped (reported as success) for result matrices. Each field's format is applied to
        /// that field's row or column of values; a null format from unknown metadata is assigned
        /// as-is. Any exception yields false.
        /// </summary>
        public bool SetNumberFormats()
        {
            if (IsResultMatrix) return true;

            try
            {
                var fieldNumberFormatList = GetNumberFormatList();
                var fieldRange            = new XLLinkRange();
                for (var i = 0; i < FieldCount; i++)
                {
                    var valuesBlock = GetFieldValuesBlock(i);
                    fieldRange.Set(valuesBlock);
                    fieldRange.NumberFormat = fieldNumberFormatList[i];
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the array and the table's formatting before writing; all three writes run even
        /// when one fails, and the result is true only if every one succeeded.
        /// </summary>
        public bool WriteHeaders()
        {
            using (TProfiler.BeginEvent("FITableBuilder.WriteHeaders"))
            {
                ClearArray();
                ClearOutputFormatting();
                var success1 = WriteRootFormula();
                var success2 = WriteSymbolNames();
                var success3 = WriteFieldNames();

                return success1 && success2 && success3;
            }
        }

        /// <summary>
        /// Each step runs regardless of earlier failures; the result is the AND of all three.
        /// </summary>
        public bool WriteRealTime()
        {
            var success2 = WriteHeaders();
            var success3 = WriteFormulaMatrix();
            var success6 = SetNumberFormats();

            return success2 && success3 && success6;
        }

        /// <summary>
        /// Snapshot cells are written as values, not formulas, and then formatted per field.
        /// </summary>
        public bool WriteSnapshotValues(Quotes.TQuoteTableReplyView rpView)
        {
            var outputBlock = GetValuesBlock();
            var matrix      = GetSnapshotMatrix(rpView);
            var success1    = WriteValues(outputBlock, matrix);
            var success3    = SetNumberFormats();
            return success1 && success3;
        }

        #region Load method

        public static XLFixedIncomeParams Load(XLEasyCell fromCell)
        {
            new XLFixedIncomeParams();
            return null;
        }

        #endregion //Load method

        #region Private member

        /// <summary>
        /// Filled once in the constructor from the request view.
        /// </summary>
        private readonly List<string> SymbolList;
        private readonly List<string> FieldList;
        /// <summary>
        /// Set once in the constructor from PlotDirection; every position and matrix helper
        /// branches on it.
        /// </summary>
        private readonly bool   IsTransposed;

        #endregion //Private member
    }
}
