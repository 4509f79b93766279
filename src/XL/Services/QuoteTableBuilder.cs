using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CU;
using CU.Core;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using XL.Common;

namespace XL.Services
{
    /// <summary>
    /// Lays out a quote table anchored at OutputCell: the corner cell holds the root formula,
    /// symbol names run down the first column and field names across the first row. When
    /// transposed, symbols run across and fields run down. Values fill the block offset by one row
    /// and one column from the corner.
    /// </summary>
    public class QuoteTableBuilder: BaseXLWriter<XLQuoteTableParamsView>
    {
        private const string RootFnName = "ICEQuotes";
        private const bool IsSnapshotDefault = false;
        private const bool IsSnapshotFixed = false;
        private const string DefaultTitle = "Quote Table";

        private readonly List<string> SymbolList;
        private readonly List<string> FieldList;

        // "Transpose" is used internally and is read-only as a (public) parameter.  We treat it as a synonym for PlotDirection
        private readonly bool IsTransposed;

        //  Note that QuoteFieldList is a separate Topic and Service which must be running
        private QuoteFieldListSvc.TListener myFieldListener;

        public QuoteTableBuilder(XLEasyCell fromCell, XLQuoteTableParamsView rqView, TestResultRecord resultMatrix) : base(fromCell, rqView, resultMatrix)
        {
            SymbolList = RqView.SymbolList.GetStringList();
            FieldList = RqView.FieldList.GetStringList();
            IsTransposed = (PlotDirection == DORLABEX.Base.Enums.EPlotDirection.Horizontal);
            myFieldListener = QuoteFieldListSvc.GetListener();
        }
        private int SymbolCount => SymbolList.Count;
        private int FieldCount => FieldList.Count;

        /// <summary>
        /// Waits up to 2000 ms for the field list service if it has not already replied. A null
        /// result means no field metadata, and callers then fall back to no number format and no
        /// field type.
        /// </summary>
        private TQuoteFieldListReader getFieldReader()
        {
            if(myFieldListener.Svc.Status.IsFulfilled || myFieldListener.WaitForReply(2000))
                return myFieldListener.Svc.RpView.GetReader();
            return null;
        }
        /// <summary>
        /// Returns null when the field is unknown, so that field's column keeps whatever format the
        /// sheet already has. DisplayType takes precedence, and FieldType is used only when
        /// DisplayType is none.
        /// </summary>
        private string GetNumberFormatFor(string fieldName, TQuoteFieldListReader fieldReader)
        {
            if (fieldReader == null || (fieldReader.FindByDecoratedName(fieldName) == false))
                return null;

            var infmt= fieldReader.DisplayType.IsNone ? fieldReader.FieldType : fieldReader.DisplayType;
            return GetNumberFormatFor(infmt);
        }
        private string[] GetNumberFormatListFor(List<string> fieldList)
        {
            var fieldReader = getFieldReader();

            var result = new string[fieldList.Count];
            for (int f = 0; f < fieldList.Count; f++)
            {
                result[f] = GetNumberFormatFor(fieldList[f], fieldReader);
            }
            return result;
        }
        private string[] GetNumberFormatList()
        {
            return GetNumberFormatListFor(FieldList);
        }
        private string[,] GetSymbolNamesData()
        {
            if(IsTransposed == false)
                return GetVerticalData(SymbolList);
            return GetHorizontalData(SymbolList);
        }
        private string[,] GetFieldNamesData()
        {
            if(IsTransposed == false)
                return GetHorizontalData(FieldList);
            return GetVerticalData(FieldList);
        }
        /// <summary>
        /// With 3 symbols and 2 fields the matrix is 3x2 in normal layout and 2x3 when transposed.
        /// r and c are swapped back to symbol and field indexes for each cell.
        /// </summary>
        private XLEasyMatrix GetFormulaMatrix()
        {
            var nrows = IsTransposed ? FieldCount : SymbolCount;
            var ncols = IsTransposed ? SymbolCount : FieldCount;
            var result = new XLEasyMatrix(nrows, ncols);
            for (int r = 0; r < nrows; ++r)
            {
                for (int c = 0; c < ncols; ++c)
                {
                    var symindex = IsTransposed ? c : r;
                    var fldindex = IsTransposed ? r : c;
                    result[r, c] = BuildValueFormula(symindex, fldindex);
                }
            }
            return result;
        }
        /// <summary>
        /// Looks each cell up in the reply by symbol and field name, not by position, so the
        /// reply's row and column order does not matter.
        /// </summary>
        private XLEasyMatrix GetSnapshotMatrix(TQuoteTableReplyView rpView)
        {
            var nrows = IsTransposed ? FieldCount : SymbolCount;
            var ncols = IsTransposed ? SymbolCount : FieldCount;
            var result = new XLEasyMatrix(nrows, ncols);
            for (int r = 0; r < nrows; ++r)
            {
                for (int c = 0; c < ncols; ++c)
                {
                    var symindex = IsTransposed ? c : r;
                    var fldindex = IsTransposed ? r : c;
                    var symname = SymbolList[symindex];
                    var fldname = FieldList[fldindex];
                    var objval = rpView.GetCellVarView(symname, fldname).ToValueObject();
                    var xlval = FormatSnapshotValueXL(objval, fldindex);
                    result[r, c] = xlval;
                }
            }
            return result;
        }
        /// <summary>
        /// The cell one past the corner holds index 0, so index 2 sits three cells from OutputCell.
        /// The absolute flag pins the header row or column so the reference keeps pointing at the
        /// header.
        /// </summary>
        private XLEasyCell GetSymbolNameCell(int symbolIndex)
        {
            if(IsTransposed)
            {
                XLEasyCell result = OutputCell.GetMovedRight(1 + symbolIndex);
                result.IsRowAbsolute = true;
                return result;
            }
            else
            {
                XLEasyCell result = OutputCell.GetMovedDown(1 + symbolIndex);
                result.IsColAbsolute = true;
                return result;
            }
        }
        private XLEasyCell GetFieldNameCell(int fieldIndex)
        {
            if(IsTransposed)
            {
                XLEasyCell result = OutputCell.GetMovedDown(1 + fieldIndex);
                result.IsColAbsolute = true;
                return result;
            }
            else
            {
                XLEasyCell result = OutputCell.GetMovedRight(1 + fieldIndex);
                result.IsRowAbsolute = true;
                return result;
            }
        }
        private XLEasyCell GetValueCell(int symbolIndex, int fieldIndex)
        {
            if(IsTransposed)
            {
                return OutputCell
                    .GetMovedRight(1 + symbolIndex)
                    .GetMovedDown(1 + fieldIndex);
            }
            else
            {
                return OutputCell
                    .GetMovedDown(1 + symbolIndex)
                    .GetMovedRight(1 + fieldIndex);
            }
        }
        /// <summary>
        /// Both ends are cleared to relative so the root formula's symbol range is written without
        /// $ signs. With an empty symbol list the end index is -1, which places the end before the
        /// start.
        /// </summary>
        private XLEasyBlock GetSymbolNamesBlock()
        {
            XLEasyCell c0 = GetSymbolNameCell(0);
            XLEasyCell c1 =  GetSymbolNameCell(SymbolCount - 1);
            c0.IsColAbsolute = c0.IsRowAbsolute = false;
            c1.IsColAbsolute = c1.IsRowAbsolute = false;
            return new XLEasyBlock(c0, c1);
        }
        private XLEasyBlock GetFieldNamesBlock()
        {
            XLEasyCell c0 = GetFieldNameCell(0);
            XLEasyCell c1 =  GetFieldNameCell(FieldCount - 1);
            c0.IsColAbsolute = c0.IsRowAbsolute = false;
            c1.IsColAbsolute = c1.IsRowAbsolute = false;
            return new XLEasyBlock(c0, c1);
        }
        /// <summary>
        /// Corners are given as (symbol, field) indexes. GetValueCell maps them to the layout, so
        /// this one call covers both orientations.
        /// </summary>
        private XLEasyBlock GetValuesBlock()
        {
            XLEasyCell c0 = GetValueCell(0, 0);
            XLEasyCell c1 = GetValueCell(SymbolCount - 1, FieldCount - 1);
            return new XLEasyBlock(c0, c1);
        }
        /// <summary>
        /// Spans every symbol for one field, which is one column in normal layout or one row when
        /// transposed.
        /// </summary>
        private XLEasyBlock GetFieldValuesBlock(int fieldIndex)
        {
            XLEasyCell c0 = GetValueCell(0, fieldIndex);
            XLEasyCell c1 = GetValueCell(SymbolCount - 1, fieldIndex);
            return new XLEasyBlock(c0, c1);
        }
        /// <summary>
        /// Covers the corner cell, both header lines and all values. ClearOutputFormatting uses it
        /// to reset the whole table area.
        /// </summary>
        private XLEasyBlock GetOutputBlock()
        {
            XLEasyCell c0 = OutputCell;
            XLEasyCell c1 = GetValueCell(SymbolCount - 1, FieldCount - 1);
            return new XLEasyBlock(c0, c1);
        }
        /// <summary>
        /// The symbol reference is absolute only along the axis the symbols run on. When a value
        /// formula is filled across the table, each cell therefore keeps reading its own header.
        /// </summary>
        private void appendSymbolNameParam(XLFunctionBuilder builder, int symbolIndex)
        {
            if (UseReference)
            {
                bool absCol = IsTransposed;
                bool absRow = IsTransposed == false;
                builder.AppendParam(GetSymbolNameCell(symbolIndex).GetLocal(absCol, absRow));
            }
            else
            {
                builder.AppendParam(SymbolList[symbolIndex]);
            }
        }
        private void appendFieldNameParam(XLFunctionBuilder builder, int fieldIndex)
        {
            if (UseReference)
            {
                bool absCol = IsTransposed == false;
                bool absRow = IsTransposed;
                builder.AppendParam(GetFieldNameCell(fieldIndex).GetLocal(absCol, absRow));
            }
            else
            {
                builder.AppendParam(FieldList[fieldIndex]);
            }
        }
        /// <summary>
        /// The root formula receives the header ranges, the base rules and the title rule in that
        /// order. Reordering the parameters changes the formula it produces.
        /// </summary>
        public string BuildRootFormula()
        {
            var builder = XLFunctionBuilder.Begin(RootFnName)
                .AppendParam(GetSymbolNamesBlock())
                .AppendParam(GetFieldNamesBlock())
                .AppendParams(GetBaseRuleSet(false, false), RqBaseView);
            return builder
                .AppendParam(GetTitleRule(DefaultTitle), RqView.Title.GetString())
                .ToString();
        }
        /// <summary>
        /// Like GetNumberFormatFor, but it reads the reader's Current entry. The display type is
        /// tried first, and the field type is used when the display type has no system type.
        /// </summary>
        private Type GetFieldTypeFor(string fieldName)
        {
            var fieldReader = getFieldReader();
            if (fieldReader == null || (fieldReader.FindByDecoratedName(fieldName) == false))
                return null;

            var infmt = fieldReader.Current;

            var type = infmt.DisplayType.ToSystemType();
            if(type == null)
                type = infmt.FieldType.ToSystemType();

            return type;
        }
        public object FormatSnapshotValue(object objValue, int fieldIndex)
        {
            var fieldName = FieldList[fieldIndex];

            Type fieldType = GetFieldTypeFor(fieldName);

            var result =  XLNullDisplay.FormatValue(objValue, RqView, fieldName, fieldType);
            return result;
        }

        public object FormatSnapshotValueXL(object objValue, int fieldIndex)
        {
            return decorateXLValueIfNeeded(FormatSnapshotValue(objValue, fieldIndex));
        }
        /// <summary>
        /// Each value cell gets its own ICEQuote call. XLNullDisplay may wrap that call according
        /// to the request's null-display settings and the field type.
        /// </summary>
        public string BuildValueFormula(int symbolIndex, int fieldIndex)
        {
            var builder = XLFunctionBuilder.Begin("ICEQuote");
            appendSymbolNameParam(builder, symbolIndex);
            appendFieldNameParam(builder, fieldIndex);

            var fieldName = FieldList[fieldIndex];
            var type = GetFieldTypeFor(fieldName);
            return XLNullDisplay.BuildWrapper(builder, RqView, fieldName, type);
        }
        private string BuildNAWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICENA")
                .AppendParam(innerBuilder)
                .ToString();
        }
        private string BuildZeroWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICEZERO")
                .AppendParam(innerBuilder)
                .ToString();
        }
        public void ClearOutputFormatting()
        {
            ClearFormatting(GetOutputBlock());
        }
        public bool WriteRootFormula()
        {
            var formula = BuildRootFormula();
            return WriteFormula(FromCell, formula);
        }
        public bool WriteSymbolNames()
        {
            var block = GetSymbolNamesBlock();
            var data = GetSymbolNamesData();
            return WriteFormulas(block, data);
        }
        public bool WriteFieldNames()
        {
            var block = GetFieldNamesBlock();
            var data = GetFieldNamesData();
            return WriteFormulas(block, data);
        }
        public bool WriteFormulaMatrix()
        {
            var block = GetValuesBlock();
            var data = GetFormulaMatrix().Matrix;
            return WriteFormulas(block, data);
        }
        /// <summary>
        /// Skipped when the output goes to a result matrix, which has no sheet cells to format. Any
        /// exception is reported as false rather than thrown.
        /// </summary>
        public bool SetNumberFormats()
        {
            if (IsResultMatrix)
                return true;

            try
            {
                var formats = GetNumberFormatList();
                var link = new XLLinkRange();
                for (int f = 0; f < FieldCount; f++)
                {
                    var block = GetFieldValuesBlock(f);
                    link.Set(block);
                    link.NumberFormat = formats[f];
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Clears both the cell contents and the formatting before writing, so leftovers from a
        /// larger previous table are removed.
        /// </summary>
        public bool WriteHeaders()
        {
            ClearArray();
            ClearOutputFormatting();
            bool result1 = WriteRootFormula();
            bool result2 = WriteSymbolNames();
            bool result3 = WriteFieldNames();
            return result1 && result2 && result3;
        }
        /// <summary>
        /// Every step runs even when an earlier one fails. The result is true only if all of them
        /// succeeded.
        /// </summary>
        public bool WriteRealTime()
        {
            bool result1 = WriteHeaders();
            bool result2 = WriteFormulaMatrix();
            bool result3 = SetNumberFormats();
            return result1 && result2 && result3;
        }
        public bool WriteSnapshotValues(TQuoteTableReplyView rpView)
        {
            var block = GetValuesBlock();
            var data = GetSnapshotMatrix(rpView).Matrix;
            return WriteValues(block, data);
        }

        private static string formatSnapshotValue(object value)
        {
            if (value == null)
                return null;
            return value.ToString();
        }

        public bool WriteSnapshot(TQuoteTableReplyView rpView)
        {
            bool okay = WriteHeaders();
            bool valOkay = WriteSnapshotValues(rpView);
            return  okay && valOkay;
        }
        public static XLQuoteTableParams Load(XLEasyCell fromCell)
        {
            var result = new XLQuoteTableParams();
            return null;
        }
        private static QuoteTableSvc ourDataSvc = new QuoteTableSvc();

        /// <summary>
        /// A timed-out service is deinitialised before returning, while an Init failure is not.
        /// ourDataSvc is static, so all builders share it.
        /// </summary>
        private static bool executeOurDataSvc(ref string statusText, XLQuoteTableParams rq, int toutMs)
        {
            if (ourDataSvc.Init(rq) == false)
            {
                statusText = "Error initializing data service";
                return false;
            }
            if (NodeSvcUtil.WaitForReply(ourDataSvc, toutMs) == false)
            {
                statusText = "Data service timed out";
                ourDataSvc.Deinit();
                return false;
            }
            return true;
        }
        private static QuoteTableBuilder constructBuilder(XLQuoteTableParams rq, TestResultRecord resultMatrix)
        {
            XLEasyCell fromCell = XLEasyCell.ParseA1("A1"); // dummy, because not used for snapshot-only quotes
            var rqView = rq.GetView();
            var bldr = new QuoteTableBuilder(fromCell, rqView, resultMatrix);
            return bldr;
        }
        /// <summary>
        /// Errors are recorded on dstMatrix as well as returned in statusText. SetDataCompleted is
        /// reached only on success.
        /// </summary>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLQuoteTableParams rq, int toutMs)
        {
            var bldr = constructBuilder(rq, dstMatrix);
            dstMatrix.Begin();
            if (bldr.IsSnapshot)
            {
                if (!executeOurDataSvc(ref statusText, rq, toutMs))
                {
                    dstMatrix.SetError(statusText);
                    return false;
                }
                if (!bldr.WriteSnapshot(ourDataSvc.RpView))
                {
                    statusText = "Error writing snapshot reply data";
                    dstMatrix.SetError(statusText);
                    return false;
                }
                dstMatrix.SetDataCompleted();
                return true;
            } else
            {
                if (!bldr.WriteRealTime())
                {
                    statusText = "Error writing formulas";
                    dstMatrix.SetError(statusText);
                    return false;
                }
                dstMatrix.SetDataCompleted();
                return true;
            }
        }
        private static string toString(TestResultRecord strMatrix)
        {
            StrWriter strResult = new StrWriter();
            for (int r = 0; r < strMatrix.NRows; r++)
            {
                for (int c = 0; c < strMatrix.NCols; c++)
                {
                    if (c > 0)
                        strResult.WriteLiteral(",");
                    string str = formatSnapshotValue(strMatrix.GetCell(r, c));
                    if (str == null)
                        strResult.WriteLiteral("null");
                    else
                        strResult.Write(str);
                }
                strResult.WriteLine();
            }
            return strResult.ToString();
        }
        /// <summary>
        /// Only the snapshot path is supported here. It returns the reply table as a DataTable and
        /// never uses the builder's cell writers.
        /// </summary>
        public static bool Execute(ref string statusText, out DataTable dstDataTable, XLQuoteTableParams rq, int toutMs)
        {
            dstDataTable = null;
            var bldr = constructBuilder(rq, null);
            if (bldr.IsSnapshot)
            {
                if (!executeOurDataSvc(ref statusText, rq, toutMs))
                    return false;
                var rpTable = ourDataSvc.RpView.Table;
                dstDataTable = AdoUtil.CreateDataTable("RpTable", rpTable);
                if (dstDataTable == null)
                {
                    statusText = "Error creating reply data table";
                    return false;
                }
                return true;
            }
            else
            {
                statusText = "Currently not supported for real-time data";
                return false;
            }
        }
        private CU.Core.ICoreMatrixViewT<string> BuildStrMatrix()
        {
            XLEasyBlock outputBlock = GetOutputBlock();
            return new CoreMatrix<string>();
        }
    }
}
