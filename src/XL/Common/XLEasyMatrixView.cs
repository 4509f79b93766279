/*
 * Presents a rectangular window over another IXLEasyMatrix without copying: reads add the row and
 * column offsets and forward to the source. The constructor clips the counts to what remains in
 * the source. Each Trim and Take method changes the offset or count, then normalizes; it returns
 * true only when the window was already valid, and false means it had to be clamped.
 */
using System;
using System.Linq;

using CU.Core;

namespace XL.Common
{
    // matrix of object,  without particular base index
    public class XLEasyMatrixView : IXLEasyMatrix
    {
        public XLEasyMatrixView(IXLEasyMatrix src, int fromRow = 0, int fromCol = 0, int nRows = Int32.MaxValue, int nCols = Int32.MaxValue)
        {
            mySrc = src;
            myRowOffset = fromRow;
            // With a 10-row source and fromRow 3 the count is 7, or 4 if nRows is 4. A fromRow
            // past the end gives a negative count, which IsValid reports as false.
            myRowCount = Math.Min(nRows, src.NRows - fromRow);
            myColOffset = fromCol;
            myColCount = Math.Min(nCols, src.NCols - fromCol);
        }

        // validation
        private bool isValidRowView()
        {
            return (myRowOffset >= 0) && (myRowCount >= 0) && (myRowOffset + myRowCount <= mySrc.NRows);
        }
        private bool normalizeRowView()
        {
            if (isValidRowView()) return true;
            // The offset is clamped first, because the count limit is measured from the clamped
            // offset.
            myRowOffset = Math.Min(myRowOffset, mySrc.NRows);
            myRowCount = Math.Min(myRowCount, mySrc.NRows - myRowOffset);
            return false;
        }
        private bool isValidColView()
        {
            return (myColOffset >= 0) && (myColCount >= 0) && (myColOffset + myColCount <= mySrc.NCols);
        }
        private bool normalizeColView()
        {
            if (isValidColView()) return true;
            myColOffset = Math.Min(myColOffset, mySrc.NCols);
            myColCount = Math.Min(myColCount, mySrc.NCols - myColOffset);
            return false;
        }
        public bool IsValid
        {
            get { return isValidRowView() && isValidColView(); }
        }

        // reducing subrange
        public bool TrimTop(int rowCnt)
        {
            myRowOffset += rowCnt;
            myRowCount -= rowCnt;
            return normalizeRowView();
        }
        public bool TrimBottom(int rowCnt)
        {
            myRowCount -= rowCnt;
            return normalizeRowView();
        }
        public bool TakeTop(int rowCnt)
        {
            myRowCount = rowCnt;
            return normalizeRowView();
        }
        /// <summary>
        /// Trims from the top whatever exceeds rowCnt: count 7 with TakeBottom(3) calls TrimTop(4),
        /// leaving the last 3 rows.
        /// </summary>
        public bool TakeBottom(int rowCnt)
        {
            var rowCntToTrim = myRowCount - rowCnt;
            return TrimTop(rowCntToTrim);
        }
        public bool TakeRows(int fromRow, int rowCnt)
        {
            // The && short-circuits, so if TrimTop had to clamp, the count is not set to rowCnt.
            return TrimTop(fromRow) // offset at fromRow, count at myRowCount-fromRow
                && TakeTop(rowCnt); // set count to rowCnt
        }
        public bool TakeRow(int rowIndex)
        {
            // Sets exactly one row with no normalization; the result tells only whether rowIndex
            // is below the source's row count.
            myRowOffset = rowIndex;
            myRowCount = 1;
            return (myRowOffset < mySrc.NRows);
        }


        public bool TrimLeft(int colCnt)
        {
            myColOffset += colCnt;
            myColCount -= colCnt;
            return normalizeColView();
        }
        public bool TrimRight(int colCnt)
        {
            myColCount -= colCnt;
            return normalizeColView();
        }
        public bool TakeLeft(int colCnt)
        {
            myColCount = colCnt;
            return normalizeColView();
        }
        public bool TakeRight(int colCnt)
        {
            // Same scheme as TakeBottom: count 5 with TakeRight(2) trims 3 columns from the left.
            int colCntToTrim = myColCount - colCnt;
            return TrimLeft(colCntToTrim);
        }
        public bool TakeCols(int fromCol, int colCnt)
        {
            return TrimLeft(fromCol)    // offset at fromCol, count at myColCount - fromCol
                && TakeLeft(colCnt);    // set count to colCnt
        }
        public bool TakeCol(int colIndex)
        {
            // Sets exactly one column with no normalization; the result tells only whether
            // colIndex is below the source's column count.
            myColOffset = colIndex;
            myColCount = 1;
            return (myColOffset < mySrc.NCols);
        }

        //
        // IXLEasyMatrix Interface
        //

        // size access
        public int NRows { get { return myRowCount; } }
        public int NCols { get { return myColCount; } }

        // low level cell access
        public object GetObjItemAt(int rowIndex, int colIndex)
        {
            // No bounds check here; indices outside the window are passed on to the source's own
            // handling.
            var rowIndex1 = rowIndex + myRowOffset;
            var colIndex1 = colIndex + myColOffset;
            return mySrc.GetObjItemAt(rowIndex1, colIndex1);
        }


        private int myRowOffset = 0;
        private int myRowCount = 0;
        private int myColOffset = 0;
        private int myColCount = 0;
        private IXLEasyMatrix mySrc = null;
    }
}
