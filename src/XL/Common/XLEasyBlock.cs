/*
 * Represents a rectangular cell range as a start cell plus row and column counts, and connects it
 * to live worksheet ranges. Text in A1 or R1C1 notation is parsed into the block inside a reader
 * transaction, and the end cell is turned into counts and normalized so the parsed start becomes
 * the top-left corner. Geometry helpers derive end cells, contained cells, moves and transposes
 * from those three fields; moving changes only the start cell, so the size is kept. Reads and
 * writes of values, formulas and formats each open a new XLLinkRange for the block and pass
 * through wrappers that turn exceptions into default results or false.
 */
namespace XL.Common {
	using CU;
	using CU.Core;
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Implements both the block and position interfaces; the position members delegate to the
	/// start cell.
	/// </summary>
	public class XLEasyBlock : ICoreXLBlock, ICoreXLPosition {
        /// <summary>
        /// Returns null rather than a partly filled block when the A1 text does not parse;
        /// ParseR1C1 behaves the same way for R1C1 text.
        /// </summary>
        public static XLEasyBlock ParseA1(StrReader rd) {
            var target = new XLEasyBlock();
            if (!target.SetA1(rd))
                return null;
            return target;
        }

        public static XLEasyBlock ParseR1C1(StrReader rd) {
            var target = new XLEasyBlock();
            if (!target.SetR1C1(rd))
                return null;
            return target;
        }

        /// <summary>
        /// Tries R1C1 first and falls back to A1, as Set does; Validate and NullIfInvalid reuse
        /// this, so text counts as valid if either notation parses.
        /// </summary>
        public static XLEasyBlock Parse(StrReader rd) {
            var target = new XLEasyBlock();
            if (!target.Set(rd))
                return null;
            return target;
        }

        public static bool Validate(StrReader rd) => Parse(rd) != null;

        public static string NullIfInvalid(string s) => Validate(s) ? s : null;
        
        public static XLEasyBlock GetLocalSelection() => XLLinkRange.GetSelection()?.EasyBlock;
        /// <summary>
        /// Rebuilds the selection so its start cell carries the active sheet; the end cell
        /// contributes only its local row and column, because the two-cell constructor keeps just
        /// cellTo.LocalCell.
        /// </summary>
        public static XLEasyBlock GetGlobalSelection() {
            var globalSheet = XLEasySheet.GetActive();
            var localBlk = GetLocalSelection();
            var globalFromCell = new XLEasyCell(localBlk.FromCell.LocalCell, globalSheet);
            var globalToCell = localBlk.ToCell;
            return new XLEasyBlock(globalFromCell, globalToCell);
        }
        public static XLEasyBlock GetSelection(bool includeSheet) => includeSheet ? GetGlobalSelection() : GetLocalSelection();

        public static XLEasyBlock GetLocalActiveCell() => XLLinkRange.GetActiveCell()?.EasyBlock;
        /// <summary>
        /// Returns a one-by-one block on the active sheet, using the active cell's local position
        /// as both start and end.
        /// </summary>
        public static XLEasyBlock GetGlobalActiveCell() {
            var globalSheet = XLEasySheet.GetActive();
            var localFrom = GetLocalActiveCell().FromCell.LocalCell;
            var globalFromCell = new XLEasyCell(localFrom, globalSheet);
            return new XLEasyBlock(globalFromCell, globalFromCell);
        }
        public static XLEasyBlock GetActiveCell(bool includeSheet) => includeSheet ? GetGlobalActiveCell() : GetLocalActiveCell();

        public XLEasyBlock() {}

        public XLEasyBlock(XLEasyBlock other) => Set(other);

        public XLEasyBlock(XLEasyCell cellFrom, int nRows, int nCols) => Set(cellFrom, nRows, nCols);

        public XLEasyBlock(XLEasyCell cellFrom, XLEasyCell cellTo) => Set(cellFrom, cellTo.LocalCell);

		public XLEasyBlock(int row, int col, int nRows = 1, int nCols = 1, XLEasySheet sheet = null) => Set(row, col, nRows, nCols, sheet);

		/// <summary>
		/// Replaces the initial start cell with one built from the local block's start and the
		/// given sheet, and copies the counts unchanged.
		/// </summary>
		public XLEasyBlock(XLEasyLocalBlock localBlk, XLEasySheet sheet = null) {
			myCellFrom = new XLEasyCell(localBlk.FromCell, sheet);
			myNRows = localBlk.NRows;
			myNCols = localBlk.NCols;
		}

        public XLEasyBlock(StrReader rd) => Set(rd);

		/// <summary>
		/// Start cell of the block; every position, sheet and notation member reads through it, and
		/// FromCell hands out this same object, so changing that cell changes the block.
		/// </summary>
		XLEasyCell myCellFrom = new XLEasyCell();
        /// <summary>
        /// Row and column counts; IsValid holds only while both are positive.
        /// </summary>
        int myNRows;
        int myNCols;

        public XLEasyBlock Clone() => new XLEasyBlock(this);

		/// <summary>
		/// Zeroing the counts makes IsValid false whatever the start cell holds.
		/// </summary>
		public void Clear() {
			myCellFrom.Clear();
			myNRows = 0;
            myNCols = 0;
        }
        
        public void ClearSheet() => myCellFrom.ClearSheet();

        /// <summary>
        /// Updates the block's own start cell through Set instead of storing the caller's
        /// reference, and takes the counts as given without normalizing.
        /// </summary>
        public void Set(XLEasyCell cellFrom, int nRows, int nCols) {
			myCellFrom.Set(cellFrom);
			myNRows = nRows;
			myNCols = nCols;
		}
		public void Set(XLEasyBlock other) => Set(other.myCellFrom, other.myNRows, other.myNCols);

        public void Set(XLEasyCell cellFrom) => Set(cellFrom, 1, 1);

        public void Set(int row, int col, int nRows = 1, int nCols = 1, XLEasySheet sheet = null) {
			myCellFrom.Set(row, col, sheet);
            myNRows = nRows;
            myNCols = nCols;
        }

        /// <summary>
        /// Turns an inclusive end cell into counts; only the end's local row and column are used,
        /// so its sheet never affects the block.
        /// </summary>
        void Set(XLEasyCell cellFrom, XLEasyLocalCell cellTo) {
            myCellFrom.Set(cellFrom);
            myNRows = cellTo.Row - cellFrom.Row + 1;
            myNCols = cellTo.Col - cellFrom.Col + 1;
            // A count below one means the end cell lay above or left of the start; normalize moves
            // the start to the top-left so the counts become positive. Example: from row 5 to row
            // 3 gives 3 - 5 + 1 = -1 rows, and normalize moves up by 2 to row 3 with 3 rows.
            normalize();
        }
        public void Set(XLEasyCell cellFrom, XLEasyCell cellTo) => Set(cellFrom, cellTo.LocalCell);

        /// <summary>
        /// A count of zero or less means the end lay before the start. Example with zero: from row
        /// 5 to row 4 gives 0 rows; the start moves by -1 to row 4 and the count becomes 2,
        /// covering rows 4 and 5. Columns are handled the same way, independently of rows.
        /// </summary>
        void normalize() {
            if (myNRows <= 0) {
                myCellFrom.MoveBy(myNRows - 1, 0);
                myNRows = 2 - myNRows;
            }
            if (myNCols <= 0) {
                myCellFrom.MoveBy(0, myNCols - 1);
                myNCols = 2 - myNCols;
            }
        }
        public bool SetA1(StrReader rd) {
            // The transaction is committed only on the success paths. Every return false leaves it
            // uncommitted, and Set relies on this when it tries A1 on the same reader after R1C1
            // fails.
            using (var ta = rd.Begin()) {
                // Clearing first means a failed parse leaves the block with zero counts, which
                // IsValid reports as invalid.
                Clear();
                var cellFrom = new XLEasyCell();
                if (!cellFrom.SetA1(rd))
                    return false;
                // Without a colon the text names one cell, which gives a one-by-one block.
                if (!rd.Skip(':', false)) {
                    Set(cellFrom);
                    ta.Commit();
                    return true;
                }
                // The end is read as a local cell, and only its row and column feed the counts.
                var cellTo = new XLEasyLocalCell();
                if (!cellTo.SetA1(rd))
                    return false;
                Set(cellFrom, cellTo);
                ta.Commit();
                return true;
            }
        }
        /// <summary>
        /// relativeToRow and relativeToCol are passed to both the start and the end parser, so both
        /// corners are resolved against the same origin.
        /// </summary>
        public bool SetR1C1(StrReader rd, int relativeToRow = 0, int relativeToCol = 0) {
            using (var ta = rd.Begin()) {
                Clear();
                var cellFrom = new XLEasyCell();
                if (!cellFrom.SetR1C1(rd, relativeToRow, relativeToCol))
                    return false;

                if (!rd.Skip(':', false)) {
                    Set(cellFrom);
                    ta.Commit();
                    return true;
                }
                var cellTo = new XLEasyLocalCell();
                if (!cellTo.SetR1C1(rd, relativeToRow, relativeToCol))
                    return false;
                
                Set(cellFrom, cellTo);
                ta.Commit();
                return true;
            }
        }

        public bool SetR1C1(StrReader rd, XLEasyLocalCell relativeTo) => SetR1C1(rd, relativeTo.Row, relativeTo.Col);

        public bool SetR1C1(StrReader rd, XLEasyCell relativeTo) => SetR1C1(rd, relativeTo.LocalCell);

        /// <summary>
        /// R1C1 is tried before A1 on the same reader; each attempt clears the block first, so when
        /// both fail the block is left cleared.
        /// </summary>
        public bool Set(StrReader rd, int relativeToRow = 0, int relativeToCol = 0) {
            if (SetR1C1(rd, relativeToRow, relativeToCol))
                return true;
            if (SetA1(rd))
                return true;
            return false;
		}

        public bool Set(StrReader rd, XLEasyLocalCell relativeTo) => Set(rd, relativeTo.Row, relativeTo.Col);

        public bool Set(StrReader rd, XLEasyCell relativeTo) => Set(rd, relativeTo.LocalCell);

        public bool IsValid => myCellFrom.IsValid && myNRows > 0 && myNCols > 0;

        public bool IsR1C1
        {
            get => myCellFrom.IsR1C1;
            set => myCellFrom.IsR1C1 = value;
        }

        public int Row
        {
            get => myCellFrom.Row;
            set => myCellFrom.Row = value;
        }

		public int Col
        {
			get => myCellFrom.Col;
			set => myCellFrom.Col = value;
        }
        
        public int NRows
        {
            get => myNRows;
            set => myNRows = value;
        }

        public int NCols
        {
            get => myNCols;
            set => myNCols = value;
        }

        /// <summary>
        /// One less than Row, so Row 1 gives index 0; ColIndex follows the same rule.
        /// </summary>
        public int RowIndex => Row - 1;

        public int ColIndex => Col - 1;

		public XLEasySheet Sheet => myCellFrom?.Sheet;

        public XLEasyLocalBlock LocalBlock => new XLEasyLocalBlock(myCellFrom.LocalCell, myNRows, myNCols);

        public string BookName => myCellFrom.BookName;

        public string SheetName => myCellFrom.SheetName;

        public bool IsInBook(ICoreXLBlock blk) => myCellFrom.IsInBook(blk);

        public bool IsInSheet(ICoreXLBlock blk) => myCellFrom.IsInSheet(blk);

        /// <summary>
        /// The whole block lies inside blk only if both its start cell and its inclusive end cell
        /// do.
        /// </summary>
        public bool IsInBlock(ICoreXLBlock blk) => myCellFrom.IsInBlock(blk) && ToCell.IsInBlock(blk);

        /// <summary>
        /// True only when a single block of mblk holds this whole block; a block split across two
        /// adjacent blocks, or an mblk with no blocks, gives false.
        /// </summary>
        public bool IsInMultiBlock(ICoreXLMultiBlock mblk) {
            for (int iBlk = 0; iBlk < mblk.NBlocks; iBlk++) {
                var blk = mblk.GetBlockAt(iBlk);
                if (IsInBlock(blk))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Example: 3 rows by 4 columns gives 12 cells.
        /// </summary>
        public int NCells => myNRows * myNCols;

        /// <summary>
        /// Exclusive end: a block at row 2 with 3 rows gives ToRow 5, one past its last row 4,
        /// unlike ToCell, which is inclusive.
        /// </summary>
        public int ToRow => Row + NRows;

        public int ToCol => Col + NCols;

        public int RelativeToRow
        {
            get => myCellFrom.RelativeToRow;
            set => myCellFrom.RelativeToRow = value;
        }

        public int RelativeToCol
        {
            get => myCellFrom.RelativeToCol;
            set => myCellFrom.RelativeToCol = value;
        }

        public XLEasyCell RelativeTo
        {
            get => myCellFrom.RelativeTo;
            set => myCellFrom.RelativeTo = value;
        }

        /// <summary>
        /// rowIndex is a zero-based offset from the start row and is not checked against NRows; the
        /// result keeps the block's width and sheet. GetCol does the same for columns.
        /// </summary>
        public XLEasyBlock GetRow(int rowIndex) => new XLEasyBlock(Row + rowIndex, Col, 1, NCols, myCellFrom.Sheet);
        public XLEasyBlock GetCol(int colIndex) => new XLEasyBlock(Row, Col + colIndex, NRows, 1, myCellFrom.Sheet);
        
        /// <summary>
        /// Invalid blocks give an empty string and single cells leave out the range part; otherwise
        /// the end cell is written in its local form after a colon, so any sheet prefix appears
        /// only on the start.
        /// </summary>
        public string ToStringA1() {
            if (!IsValid)
                return String.Empty;
            if (IsSingleCell)
            	return myCellFrom.ToStringA1();
			return $"{ myCellFrom.ToStringA1() }:{ ToCell.LocalCell.ToStringA1() }";
        }
        public string ToStringR1C1() {
            if (!IsValid)
                return String.Empty;
            if (IsSingleCell)
                return myCellFrom.ToStringR1C1();
            return $"{ myCellFrom.ToStringR1C1() }:{ ToCell.LocalCell.ToStringR1C1() }";
        }

        /// <summary>
        /// The notation follows the start cell's IsR1C1 flag.
        /// </summary>
        public override string ToString() {
            if (!IsR1C1)
                return ToStringA1();
            return ToStringR1C1();
        }

        public string ToInfoString() => $"From=({myCellFrom.ToString()});NRows=({NRows});NCols=({NCols})";

        public XLEasyCell FromCell => myCellFrom;

        /// <summary>
        /// Inclusive last cell: a block starting at row 2, column 1 with 3 rows and 1 column ends
        /// at row 4, column 1.
        /// </summary>
        public XLEasyCell ToCell => myCellFrom.GetMovedBy(NRows - 1, NCols - 1);

        /// <summary>
        /// Collects cells row by row: for 2 rows by 3 columns the first three entries are the top
        /// row. The list is returned as an array, so its size is fixed.
        /// </summary>
        public IList<XLEasyCell> GetAllCells() {
            var cells = new List<XLEasyCell>();
            for (int iRow = 0; iRow < NRows; iRow++)
                for (int iCol = 0; iCol < NCols; iCol++)
                    cells.Add(myCellFrom.GetMovedBy(iRow, iCol));
            return cells.ToArray();
        }

        public bool ContainsRow(int row) => Row <= row && row < ToRow;
        public bool ContainsCol(int col) => Col <= col && col < ToCol;
        public bool Contains(XLEasyLocalCell cell) => ContainsRow(cell.Row) && ContainsCol(cell.Col);

        /// <summary>
        /// Also requires the same sheet through XLEasySheet.IsEqual, so a cell with matching
        /// coordinates on another sheet is not contained.
        /// </summary>
        public bool Contains(XLEasyCell cell) => Contains(cell.LocalCell) && XLEasySheet.IsEqual(cell.Sheet, myCellFrom.Sheet);

        public bool CheckColumnOverlapping(XLEasyLocalBlock other) => other.Col <= ToCol && other.ToCol >= Col;

        /// <summary>
        /// The move methods shift only the start cell and pass on its bool result; the counts stay
        /// the same, so the block keeps its size.
        /// </summary>
        public bool MoveTo(int row, int col) => myCellFrom.MoveTo(row, col);

		public bool MoveBy(int rowOffset, int colOffset) => myCellFrom.MoveBy(rowOffset, colOffset);

		public bool MoveLeft(int nCols) => myCellFrom.MoveLeft(nCols);

        public bool MoveRight(int nCols) => myCellFrom.MoveRight(nCols);

        public bool MoveUp(int nRows) => myCellFrom.MoveUp(nRows);

        public bool MoveDown(int nRows) => myCellFrom.MoveDown(nRows);

        /// <summary>
        /// Moves a clone and leaves this block unchanged; GetMovedBy and the directional variants
        /// turn their offsets into an absolute target for this method.
        /// </summary>
        public XLEasyBlock GetMovedTo(int row, int col) {
            var clone = Clone();
            clone.MoveTo(row, col);
            return clone;
        }

        public XLEasyBlock GetMovedBy(int rowOffset, int colOffset) => GetMovedTo(Row + rowOffset, Col + colOffset);

        public XLEasyBlock GetMovedLeft(int nCols) => GetMovedBy(0, -nCols);

        public XLEasyBlock GetMovedRight(int nCols) => GetMovedBy(0, nCols);

        public XLEasyBlock GetMovedUp(int nRows) => GetMovedBy(-nRows, 0);

        public XLEasyBlock GetMovedDown(int nRows) => GetMovedBy(nRows, 0);

        /// <summary>
        /// Rebuilds the block around the start cell's local form and keeps the counts, so only the
        /// start cell's conversion decides what changes.
        /// </summary>
        public XLEasyBlock GetLocal() {
            var relativeCell = myCellFrom.GetLocal();
			return new XLEasyBlock(relativeCell, myNRows, myNCols);
		}

		public XLEasyBlock GetLocal(bool isRowAbsolute, bool isColAbsolute) {
            var relativeCell = myCellFrom.GetLocal(isRowAbsolute, isColAbsolute);
            return new XLEasyBlock(relativeCell, myNRows, myNCols);
        }

        /// <summary>
        /// Swaps the counts and transposes the start cell about pivot; a block of 2 rows by 5
        /// columns becomes 5 rows by 2 columns.
        /// </summary>
        public void Transpose(XLEasyCell pivot) {
            var newCellFrom = myCellFrom.GetTransposed(pivot);
            var newNRows = myNCols;
            var newNCols = myNRows;
            myCellFrom = newCellFrom;
            myNRows = newNRows;
            myNCols = newNCols;
        }

        public void TransposeIf(bool condition, XLEasyCell pivot) {
            if (condition)
                Transpose(pivot);
        }

        public XLEasyBlock GetTransposed(XLEasyCell pivot) {
            var clone = Clone();
            clone.Transpose(pivot);
            return clone;
        }

        /// <summary>
        /// Always returns a clone, transposed only when condition is true, so callers get a
        /// separate block either way.
        /// </summary>
        public XLEasyBlock GetTransposedIf(bool condition, XLEasyCell pivot) {
            var clone = Clone();
            clone.TransposeIf(condition, pivot);
            return clone;
        }

        public bool IsSingleCell => myNRows == 1 && myNCols == 1;

        public XLEasyCell GetCell(int rowIndex, int colIndex) => myCellFrom.GetMovedBy(rowIndex, colIndex);
        
        /// <summary>
        /// Compares the start cells through IsEqual and both counts; other must not be null, since
        /// its FromCell is read first.
        /// </summary>
        public bool IsEqual(XLEasyBlock other) => other.FromCell.IsEqual(FromCell) && other.myNRows == myNRows && other.myNCols == myNCols;
		
		/// <summary>
		/// Failures are not reported; safeInvoke returns false when the range call throws.
		/// </summary>
		public bool ClearValues() => safeInvoke(clearValues);

		/// <summary>
		/// Reads return null when the range call throws; the setter discards safeSet's result, so a
		/// failed write shows up only through DebugUtil.
		/// </summary>
		public ICoreMatrixView Values
        {
			get => safeGet(getValues);
			set => safeSet(setValues, value);
        }

		public ICoreMatrixView Values2
        {
			get => safeGet(getValues2);
			set => safeSet(setValues2, value);
        }

        public ICoreMatrixView Formulas {
            get => safeGet(getObjFormulas);
            set => safeSet(setFormulas, value);
        }

        public ICoreMatrixViewT<string> StrFormulas
        {
            get => safeGet(getStrFormulas);
            set => safeSet(setFormulas, value);
        }

        public bool ClearFormats() => safeInvoke(clearFormats);

        public object NumberFormat {
            get => safeGet(getNumberFormat);
            set => safeSet(setNumberFormat, value);
        }

        /// <summary>
        /// Returns null when the stored format is not a string.
        /// </summary>
        public string StrNumberFormat {
            get {
                var objValue = safeGet(getNumberFormat);
                return objValue as string;
            }
            set => safeSet(setNumberFormat, value);
        }

        /// <summary>
        /// Calls setNumberFormat directly rather than through safeSet, so an exception from the
        /// range reaches the caller.
        /// </summary>
        public void SetFormatAsText() => setNumberFormat("@");

        public bool SetBold(bool isBold) => safeSet(setBold, isBold);

		public bool Merge() => safeInvoke(merge);

		public bool UnMerge() => safeInvoke(unmerge);

		public bool AutoFit() => safeInvoke(autoFit);

        
		/// <summary>
		/// Each operation builds a new range for this block and disposes it in a using block when
		/// done.
		/// </summary>
		XLLinkRange getRange() => new XLLinkRange(this);

		void setBold(bool isBold) {
			using (var range = getRange()) {
				range.SetBold(isBold);
			}
		}

        void merge() {
            using (var range = getRange()) { 
                range.Merge(); 
            }
		}

		void unmerge() {
			using (var range = getRange()) {
				range.UnMerge();
			}
		}

        void autoFit() {
            using (var range = getRange()) { 
                range.AutoFit(); 
            }
		}

        void clearValues() {
            using (var range = getRange()) { 
                range.Clear(); 
            }
        }
        
        void clearFormats() {
            // Invalid blocks are skipped silently, so the wrapper that called this still reports
            // success.
            if (!IsValid)
                return;
            using (var range = getRange())
                range.ClearFormats();
        }

        void setNumberFormat(object value) {
            if (!IsValid)
                return;
            using (var range = getRange()) {
                range.NumberFormat = value;
            }
        }

        object getNumberFormat() {
            using (var range = getRange()) {
                return range.NumberFormat;
            }
        }

		/// <summary>
		/// The matrix is converted by CoreMatrixView.GetXLValue before assignment; an invalid block
		/// returns without writing, and safeSet still returns true.
		/// </summary>
		void setValues(ICoreMatrixView matrix) {
			if (!IsValid)
				return;
			using (var range = getRange()) {
				range.Value = CoreMatrixView.GetXLValue(matrix);
			}
		}

		void setValues2(ICoreMatrixView matrix) {
			if (!IsValid)
				return;
			using (var range = getRange()) {
				range.Value2 = CoreMatrixView.GetXLValue(matrix);
			}
		}

        void setFormulas(ICoreMatrixView matrix) {
            if (!IsValid)
                return;
            using (var range = getRange()) {
                var objFormulas = CoreMatrixView.GetXLValue(matrix);
                range.Formula = objFormulas;
            }
        }

        /// <summary>
        /// A two-dimensional object array becomes a full matrix; any other value is wrapped as a
        /// single cell.
        /// </summary>
        static ICoreMatrixViewT<object> constructMatrixView(object value) {
            if (value is object[,] objValues)
                return CoreMatrixView.Construct(objValues);
            return CoreMatrixView.ConstructSingleCell(value);
        }

        ICoreMatrixViewT<object> getValues() {
			using (XLLinkRange range = getRange()) {
				object value = range.Value;
				return constructMatrixView(value);
			}
		}

		ICoreMatrixViewT<object> getValues2() {
			using (var range = getRange()) {
				object value = range.Value2;
                return constructMatrixView(value);
			}
		}

        ICoreMatrixViewT<object> getObjFormulas() {
            using (var range = getRange()) {
                object value = range.Formula;
                return constructMatrixView(value);
            }
        }

        /// <summary>
        /// Reads formulas as objects and converts each entry with toStrFormula.
        /// </summary>
        ICoreMatrixViewT<string> getStrFormulas() => CoreMatrixView.Convert<string, object>(getObjFormulas(), toStrFormula);
        
        /// <summary>
        /// Catches every exception and reports none of them, unlike safeSet, which reports through
        /// DebugUtil.
        /// </summary>
        static bool safeInvoke(Action action) {
			try {
				action();
				return true;
			} catch {
				return false;
			}
		}

		static bool safeSet<TArg>(Action<TArg> fnSet, TArg arg) {
			try {
				fnSet(arg);
				return true;
			} catch (Exception exc) {
				DebugUtil.ReportException(exc);
				return false;
			}
		}

        /// <summary>
        /// Returns ifFailed, which is default(TResult) unless given, when fnGet throws; for the
        /// reference types used here that is null.
        /// </summary>
        static TResult safeGet<TResult>(Func<TResult> fnGet, TResult ifFailed = default) {
			try {
                return fnGet();
			} catch {
				return ifFailed;
            }
        }

        /// <summary>
        /// Doubles are formatted with the invariant culture, so 1.5 becomes "1.5" instead of a
        /// comma form under other cultures; null stays null, and other values use their own
        /// ToString.
        /// </summary>
        static string toStrFormula(object objValue) {
            if (objValue == null)
                return null;
            if (objValue is string strValue)
                return strValue;
            if (objValue is double dblValue)
                return dblValue.ToString(CultureInfo.InvariantCulture);
            return objValue.ToString();
        }
    }
}
