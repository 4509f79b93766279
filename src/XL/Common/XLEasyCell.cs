/*
 * Models one spreadsheet cell position as a local row and column part plus an optional sheet
 * qualifier; a null sheet makes the position local. Text is parsed as A1 first and then as R1C1.
 * Each attempt parses the sheet prefix and then the local part inside a reader transaction, which
 * is committed only when the local part parses. Moves and transposes change this instance in
 * place, while the GetMoved and GetTransposed variants work on a clone. Value, Formula and
 * NumberFormat open a short-lived range on this cell through safeGet and safeSet, which catch
 * every exception and return a fallback value or false instead.
 */
using System;

using Microsoft.Office.Interop.Excel;

using CU;
using CU.Core;
using CU.ShMem;

using XL.Common.Interfaces;

namespace XL.Common
{
    //
    // underlying excel cell in a sheet on a book
    // If mySheet is null, then it is a local cell reference
    //
    public class XLEasyCell : ICoreXLPosition
    {
        public XLEasyCell()
        {
        }
        /// <summary>
        /// The local part is set through XLEasyLocalCell.Set, but the sheet object is stored by
        /// reference, so two cells built this way share one XLEasySheet.
        /// </summary>
        public XLEasyCell(XLEasyLocalCell localCell, XLEasySheet sheet = null)
        {
            Set(localCell, sheet);
        }
        public XLEasyCell(XLEasyCell other)
        {
            Set(other);
        }
        public XLEasyCell(XLEasyCell other, int rowOffset, int colOffset)
        {
            Set(other, rowOffset, colOffset);
        }
        /// <summary>
        /// The success flag from Set is discarded, so construction alone does not tell the caller
        /// whether the text parsed; check IsValid or use the static Parse, which returns null on
        /// failure.
        /// </summary>
        public XLEasyCell(string sAddr)
        {
            var rd = (StrReader)sAddr;
            Set(rd);
        }
        public XLEasyCell(int row, int col, XLEasySheet sheet)
        {
            Set(row, col, sheet);
        }
        public XLEasyCell(int row, int col, string sheetName)
        {
            // Only the sheet name is parsed here, not a full reference with a cell part.
            var sheet = XLEasySheet.ParseNameOnly(sheetName);
            Set(row, col, sheet);
        }
        /// <summary>
        /// Unlike Set(IXLPosition), this always creates a sheet, even when the workbook or
        /// worksheet string is empty. The position must not be null; SafeGetFor covers the null
        /// case by using the active cell.
        /// </summary>
        public XLEasyCell(IXLPosition position)
        {
            myLocalCell.Set((StrReader)position.Cell);
            mySheet = new XLEasySheet(null, position.Workbook, position.Worksheet);
        }
        public XLEasyCell Clone()
        {
            return new XLEasyCell(this);
        }
        public void Clear()
        {
            myLocalCell.Clear();
            mySheet = null;
        }
        public void ClearSheet()
        {
            mySheet = null;
        }
        public void Set(XLEasyLocalCell localCell, XLEasySheet sheet = null)
        {
            myLocalCell.Set(localCell);
            mySheet = sheet;
        }
        public void Set(XLEasyCell other)
        {
            Set(other.myLocalCell, other.mySheet);
        }
        /// <summary>
        /// The other cell is copied first and then shifted, so other at row 3, col 2 with offsets
        /// (1, -1) gives row 4, col 1 on the same sheet.
        /// </summary>
        public void Set(XLEasyCell other, int rowOffset, int colOffset)
        {
            Set(other);
            myLocalCell.MoveBy(rowOffset, colOffset);
        }
        public void Set(int row, int col, XLEasySheet sheet = null)
        {
            myLocalCell.Set(row, col);
            mySheet = sheet;
        }
        public void Set(IXLPosition position)
        {
            // A null position falls back to the active cell's row and column without a sheet, so
            // the result is local.
            if (position == null)
            {
                SetActive(setSheet: false);
                return;
            }
            myLocalCell.Set((StrReader)position.Cell);
            // The sheet is kept only when both the workbook and worksheet names are present;
            // otherwise the cell becomes local.
            var isValidSheet = !String.IsNullOrEmpty(position.Workbook)
                            && !String.IsNullOrEmpty(position.Worksheet);
            mySheet = isValidSheet ? new XLEasySheet(null, position.Workbook, position.Worksheet) : null;
        }
        public bool SetA1(StrReader rd)
        {
            // Clearing first keeps no row, column or sheet from earlier state when the new text is
            // parsed.
            Clear();
            using (var tran = rd.Begin())
            {
                mySheet = XLEasySheet.Parse(rd);
                // When the local part fails, the method returns without Commit, so the using block
                // disposes the transaction uncommitted.
                if (!myLocalCell.SetA1(rd))
                {
                    return false;
                }
                tran.Commit();
                return true;
            }
        }
        /// <summary>
        /// The relativeTo row and column are passed to the local cell so that relative R1C1 offsets
        /// such as R[1]C[-1] resolve against that base.
        /// </summary>
        public bool SetR1C1(StrReader rd, int relativeToRow = 0, int relativeToCol = 0)
        {
            Clear();
            using (var tran = rd.Begin())
            {
                mySheet = XLEasySheet.Parse(rd);
                if (!myLocalCell.SetR1C1(rd, relativeToRow, relativeToCol))
                {
                    return false;
                }
                tran.Commit();
                return true;
            }
        }
        public bool SetR1C1(StrReader rd, XLEasyLocalCell relativeTo)
        {
            return SetR1C1(rd, relativeTo.Row, relativeTo.Col);
        }
        public bool SetR1C1(StrReader rd, XLEasyCell relativeTo)
        {
            return SetR1C1(rd, relativeTo.LocalCell);
        }
        /// <summary>
        /// SetR1C1 receives the reader after the A1 attempt left its transaction uncommitted; false
        /// means neither notation matched.
        /// </summary>
        public bool Set(StrReader rd, int relativeToRow = 0, int relativeToCol = 0)
        {
            if (SetA1(rd))
            {
                return true;
            }
            if (SetR1C1(rd, relativeToRow, relativeToCol))
            {
                return true;
            }
            return false;
        }
        public bool Set(StrReader rd, XLEasyLocalCell relativeTo)
        {
            return Set(rd, relativeTo.Row, relativeTo.Col);
        }
        public bool Set(StrReader rd, XLEasyCell relativeTo)
        {
            return Set(rd, relativeTo.LocalCell);
        }
        /// <summary>
        /// The static parsers return null rather than a partly set cell.
        /// </summary>
        public static XLEasyCell ParseA1(StrReader rd)
        {
            var ret = new XLEasyCell();
            return ret.SetA1(rd) ? ret : null;
        }
        public static XLEasyCell ParseR1C1(StrReader rd)
        {
            var ret = new XLEasyCell();
            return ret.SetR1C1(rd) ? ret : null;
        }
        public static XLEasyCell Parse(StrReader rd)
        {
            var ret = new XLEasyCell();
            return ret.Set(rd) ? ret : null;
        }
        public static bool Validate(StrReader rd)
        {
            return Parse(rd) != null;
        }
        /// <summary>
        /// Returns the same string instance when it parses as a cell, and null otherwise.
        /// </summary>
        public static string NullIfInvalid(string s)
        {
            return Validate((StrReader)s) ? s : null;
        }
        /// <summary>
        /// When setSheet is false the stored sheet is replaced by null, making the cell local. Any
        /// exception, for example when no active cell can be read, yields false; that happens
        /// before Set runs, so the fields stay unchanged.
        /// </summary>
        public bool SetActive(bool setSheet = false)
        {
            try
            {
                var range = XLLink.GetActiveCellRange();
                int row = range.Row;
                int col = range.Column;
                var sheet = setSheet ? XLEasySheet.GetActive() : null;
                Set(row, col, sheet);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Unlike SetActive, this always attaches the active sheet, and it returns null when
        /// anything fails.
        /// </summary>
        public static XLEasyCell GetActive()
        {
            try
            {
                var range = XLLink.GetActiveCellRange();
                int row = range.Row;
                int col = range.Column;
                var sheet = XLEasySheet.GetActive();
                var ret = new XLEasyCell(row, col, sheet);
                return ret;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// A null position means the cell the user currently has active, including its sheet.
        /// </summary>
        public static XLEasyCell SafeGetFor(IXLPosition position)
        {
            return position == null
                ? GetActive()
                : new XLEasyCell(position);
        }
        /// <summary>
        /// Each move method forwards to the local part and leaves the sheet unchanged; the boolean
        /// result comes from XLEasyLocalCell.
        /// </summary>
        public bool MoveTo(int row, int col)
        {
            return myLocalCell.MoveTo(row, col);
        }
        public bool MoveBy(int rowOffset, int colOffset)
        {
            return myLocalCell.MoveBy(rowOffset, colOffset);
        }
        public bool MoveLeft(int nCols)
        {
            return myLocalCell.MoveLeft(nCols);
        }
        public bool MoveRight(int nCols)
        {
            return myLocalCell.MoveRight(nCols);
        }
        public bool MoveUp(int nRows)
        {
            return myLocalCell.MoveUp(nRows);
        }
        public bool MoveDown(int nRows)
        {
            return myLocalCell.MoveDown(nRows);
        }
        /// <summary>
        /// Non-mutating counterparts of the Move methods: each builds a shifted copy through the
        /// offset constructor, with left and up expressed as negative offsets.
        /// </summary>
        public XLEasyCell GetMovedBy(int rowOffset, int colOffset)
        {
            return new XLEasyCell(this, rowOffset, colOffset);
        }
        public XLEasyCell GetMovedLeft(int nCols)
        {
            return GetMovedBy(0, -nCols);
        }
        public XLEasyCell GetMovedRight(int nCols)
        {
            return GetMovedBy(0, +nCols);
        }
        public XLEasyCell GetMovedUp(int nRows)
        {
            return GetMovedBy(-nRows, 0);
        }
        public XLEasyCell GetMovedDown(int nRows)
        {
            return GetMovedBy(+nRows, 0);
        }
        public XLEasyCell GetLocal()
        {
            return new XLEasyCell(myLocalCell, null);
        }
        /// <summary>
        /// The absolute flags are applied only to the returned local copy, never to this cell.
        /// </summary>
        public XLEasyCell GetLocal(bool isRowAbsolute, bool isColAbsolute)
        {
            var ret = GetLocal();
            ret.IsRowAbsolute = isRowAbsolute;
            ret.IsColAbsolute = isColAbsolute;
            return ret;
        }
        /// <summary>
        /// Mirrors the cell across the diagonal through pivot, so the row distance becomes the
        /// column distance. For pivot (2,3) and cell (5,4): distRow 3 and distCol 1 give row 3, col
        /// 6. Only row and column change; pivot's sheet is not consulted.
        /// </summary>
        public void Transpose(XLEasyCell pivot)
        {
            var distRow = Row - pivot.Row;
            var distCol = Col - pivot.Col;

            var newRow = pivot.Row + distCol;
            var newCol = pivot.Col + distRow;

            Row = newRow;
            Col = newCol;
        }
        public void TransposeIf(bool condition, XLEasyCell pivot)
        {
            if (condition) Transpose(pivot);
        }
        public XLEasyCell GetTransposed(XLEasyCell pivot)
        {
            // Cloning first leaves this cell untouched.
            var ret = Clone();
            ret.Transpose(pivot);
            return ret;
        }
        public XLEasyCell GetTransposedIf(bool condition, XLEasyCell pivot)
        {
            var ret = Clone();
            ret.TransposeIf(condition, pivot);
            return ret;
        }
        public bool IsLocal
        {
            get { return mySheet == null; }
        }
        private bool IsSheetValid
        {
            // A local cell has no sheet to check, so it counts as sheet-valid.
            get { return mySheet == null || mySheet.IsValid; }
        }
        public bool IsValid
        {
            get { return myLocalCell.IsValid && IsSheetValid; }
        }
        public int Row { get { return myLocalCell.Row; } set { myLocalCell.Row = value; } }
        public int Col { get { return myLocalCell.Col; } set { myLocalCell.Col = value; } }
        /// <summary>
        /// Zero-based forms of the one-based Row and Col, so Row 1 gives RowIndex 0.
        /// </summary>
        public int RowIndex { get { return Row - 1; } }
        public int ColIndex { get { return Col - 1; } }
        public string BookName { get { return Sheet?.Book; } }
        public string SheetName { get { return Sheet?.Sheet; } }

        public bool IsRowAbsolute { get { return myLocalCell.IsRowAbsolute; } set { myLocalCell.IsRowAbsolute = value; } }
        public bool IsColAbsolute { get { return myLocalCell.IsColAbsolute; } set { myLocalCell.IsColAbsolute = value; } }

        public bool IsR1C1 { get { return myLocalCell.IsR1C1; } set { myLocalCell.IsR1C1 = value; } }
        public int RelativeToRow { get { return myLocalCell.RelativeToRow; } set { myLocalCell.RelativeToRow = value; } }
        public int RelativeToCol { get { return myLocalCell.RelativeToCol; } set { myLocalCell.RelativeToCol = value; } }

        public XLEasyCell RelativeTo
        {
            // The base cell inherits this cell's sheet. A null assignment passes null through to
            // the local part.
            get { return new XLEasyCell(myLocalCell.RelativeTo, mySheet); }
            set { myLocalCell.RelativeTo = value?.myLocalCell; }
        }

        public string ToStringA1()                    { return StrSheet + StrLocalA1; }
        public string ToStringR1C1()                  { return StrSheet + StrLocalR1C1; }
        /// <summary>
        /// The notation follows the IsR1C1 flag; the sheet prefix comes from XLEasySheet.ToString
        /// and is empty for a local cell.
        /// </summary>
        public override string ToString()
        {
            return IsR1C1 ? ToStringR1C1() : ToStringA1();
        }

        // ignores R1C1
        public bool IsEqual(XLEasyCell other)
        {
            // The absolute flags and the relative base are not compared either, and other must not
            // be null.
            return (other.Col == Col) && (other.Row == Row) && XLEasySheet.IsEqual(mySheet, other.mySheet);
        }

        private string StrSheet
        {
            get { return mySheet == null ? String.Empty : mySheet.ToString(); }
        }
        private string StrLocalA1
        {
            get { return myLocalCell == null ? String.Empty : myLocalCell.ToStringA1(); }
        }
        private string StrLocalR1C1
        {
            get { return myLocalCell == null ? String.Empty : myLocalCell.ToStringR1C1(); }
        }

        public XLEasySheet Sheet    {  get { return mySheet; } }
        public XLEasyLocalCell LocalCell { get { return myLocalCell; } }

        // returns true,  only when the Book (Workbook) is specified and has this name
        public bool IsBookName(string bookName)
        {
            // string.Equals is an ordinal, case-sensitive comparison, so names differing only in
            // case do not match.
            if (mySheet == null || String.IsNullOrEmpty(mySheet.Book)) return false;
            return mySheet.Book.Equals(bookName);
        }
        // returns true,  only when the Sheet is specified and has this name
        public bool IsSheetName(string sheetName)
        {
            if (mySheet == null || String.IsNullOrEmpty(mySheet.Sheet)) return false;
            return mySheet.Sheet.Equals(sheetName);
        }
        // returns true,  only when the Book is specified and has the block's book name
        public bool IsInBook(ICoreXLBlock blk)
        {
            return IsBookName(blk.BookName);
        }
        // returns true,  only when the Book and Sheet are specified and have these name
        public bool IsInSheet(ICoreXLBlock blk)
        {
            return IsBookName(blk.BookName) && IsSheetName(blk.SheetName);
        }
        private bool isInRowRange(ICoreXLBlock blk)
        {
            // Half-open range: a block at Row 5 with NRows 3 covers rows 5, 6 and 7, and row 8 is
            // outside.
            return (blk.Row <= this.Row) && (this.Row < blk.Row + blk.NRows);
        }
        private bool isInColRange(ICoreXLBlock blk)
        {
            return (blk.Col <= this.Col) && (this.Col < blk.Col + blk.NCols);
        }
        private bool isInLocalBlockRange(ICoreXLBlock blk)
        {
            return isInRowRange(blk) && isInColRange(blk);
        }
        public bool IsInBlock(ICoreXLBlock blk)
        {
            // This cell must name the block's book and sheet; a local cell never counts as inside
            // a block.
            return IsInSheet(blk) && isInRowRange(blk) && isInColRange(blk);
        }
        public bool IsInMultiBlock(ICoreXLMultiBlock blk)
        {
            // An empty multi-block contains nothing. Only the first block's sheet is checked, and
            // after that each block is tested on rows and columns alone.
            int nBlocks = blk.NBlocks;
            if (nBlocks == 0) return false;
            var b0 = blk.GetBlockAt(0);
            if (!IsInSheet(b0)) return false; // all blocks are assumed to be on the same sheet
            for (int i = 0; i < nBlocks; i++)
            {
                var b = blk.GetBlockAt(i);
                if (isInLocalBlockRange(b)) return true;
            }
            return false;
        }
        public object Value
        {
            // Any failure reading from Excel gives null. The setters ignore safeSet's result, so a
            // failed write is silent.
            get { return safeGet(getValue); }
            set { safeSet(setValue, value); }
        }
        public object Value2
        {
            get { return safeGet(getValue2); }
            set { safeSet(setValue2, value); }
        }
        public object Formula
        {
            // The fallback Value is evaluated before safeGet runs, so Value is read from the range
            // on every call, even when the formula read succeeds.
            get { return safeGet(getFormula, Value); }
            set { safeSet(setFormula, value); }
        }
        public string StrFormula
        {
            get { return toStrFormula(this.Formula); }
            set { this.Formula = value; }
        }
        public object NumberFormat
        {
            get { return safeGet(getNumberFormat); }
            set { safeSet(setNumberFormat, value); }
        }


        
        /// <summary>
        /// Write-only: each setter builds an XLEasyBlock from this cell sized to the matrix's row
        /// and column counts. No safeSet wraps it, so exceptions reach the caller.
        /// </summary>
        public ICoreMatrixView Values { set { this.getBlock(value).Values = value; } }
        public ICoreMatrixView Values2 { set { this.getBlock(value).Values2 = value; } }
        public ICoreMatrixView Formulas { set { this.getBlock(value).Formulas = value; } }


        private XLLinkRange getRange()
        {
            // A new range is built for each access and disposed by the using block in each
            // accessor.
            return new XLLinkRange(this);
        }
        private XLEasyBlock getBlock(int nRows, int nCols)
        {
            return new XLEasyBlock(this, nRows, nCols);
        }
        private XLEasyBlock getBlock(ICoreMatrixView matrix)
        {
            return this.getBlock(matrix.NRows, matrix.NCols);
        }
        private void setValue(object objValue)
        {
            using (var range = this.getRange())
                range.Value = objValue;
        }
        private object getValue()
        {
            using (var range = this.getRange())
                return range.Value;
        }
        private void setValue2(object objValue)
        {
            using (var range = this.getRange())
                range.Value2 = objValue;
        }
        private object getValue2()
        {
            using (var range = this.getRange())
                return range.Value2;
        }
        public void setFormula(object objValue)
        {
            using (var range = this.getRange())
                range.Formula = objValue;
        }
        public object getFormula()
        {
            using (var range = this.getRange())
                return range.Formula;
        }
        public void setNumberFormat(object objNumberFormat)
        {
            using (var range = this.getRange())
                range.NumberFormat = objNumberFormat;
        }
        public object getNumberFormat()
        {
            using (var range = this.getRange())
                return range.NumberFormat;
        }
        /// <summary>
        /// Strings pass through as they are, and doubles use the invariant culture, so 1.5 becomes
        /// "1.5" whatever the current locale's decimal separator.
        /// </summary>
        private static string toStrFormula(object objValue)
        {
            if (objValue == null)
                return null;
            string strValue = objValue as string;
            if (strValue != null)
                return strValue;
            if (objValue is double)
                return ((double)objValue).ToString
                    (System.Globalization.CultureInfo.InvariantCulture);
            return objValue.ToString();
        }

        /// <summary>
        /// Catches every exception and reports it only as false.
        /// </summary>
        private static bool safeSet<TArg>(Action<TArg> fnSet, TArg arg)
        {
            try
            {
                fnSet(arg);
                return true;
            }
            catch 
            {
                return false;
            }
        }
        /// <summary>
        /// When the getter throws, the caller's ifFailed value is returned, which is null for
        /// object unless given.
        /// </summary>
        private static TResult safeGet<TResult>(Func<TResult> fnGet, TResult ifFailed = default(TResult))
        {
            try
            {
                return fnGet();
            }
            catch
            {
                return ifFailed;
            }
        }




        /// <summary>
        /// Round-trips every column number from 1 to XLEasyColumn.MaxValue through A1 text on row 1
        /// and logs the parsed row and column for inspection; it does not assert anything.
        /// </summary>
        public class UnitTest
        {
            public static void Execute()
            {
                using (XLLinkUnitTest.GetLogBlock())
                {
                    for (int i = 1;i <= XLEasyColumn.MaxValue;i++)
                    {
                        var c = new XLEasyCell();
                        c.Col = i;
                        c.Row = 1;
                        var sCell = c.ToStringA1();
                        c.SetA1((StrReader)sCell);
                        XLLinkUnitTest.Log($"Parse COL({i}) => {sCell} => ROW({c.Row}), COL{c.Col}");
                    }
                }
            }
        }


        /// <summary>
        /// Each cell owns its own local part, created at construction.
        /// </summary>
        private XLEasyLocalCell myLocalCell = new XLEasyLocalCell();

        /// <summary>
        /// Null means the cell is local, without a sheet.
        /// </summary>
        XLEasySheet mySheet = null;
    }
}
