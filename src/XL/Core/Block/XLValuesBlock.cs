/*
 * Block holding a two-dimensional IXLCell array that it writes to and reads from a worksheet
 * range. Commit converts each cell with ToXLObject into an object array, unmerges the range and
 * writes it in one WriteValues call; the test-record commit sets the same converted values cell by
 * cell. Fill reads the range and wraps each value in an XLValue, going through the virtual hooks
 * CreateValueMatrix, Read and FillValueMatrix so subclasses can change each step. Transpose swaps
 * the indexer's row and column order instead of moving data.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using CU.Core.Test;
using XL.Core.Interfaces;

namespace XL.Core.Block
{

    public class XLValuesBlock : BaseBlock, IXLValuesBlock
    {
        /// <summary>
        /// Kept in its original orientation; transposition is handled by the indexer delegate, not
        /// by moving data.
        /// </summary>
        private volatile IXLCell[,] _values = null;
        /// <summary>
        /// Rebuilt by Transpose; the lambdas read _values when called, so an array created later by
        /// Fill is seen.
        /// </summary>
        private Func<int, int, IXLCell> _indexer;

        /// <summary>
        /// Virtual and used by both Commit methods, so an override changes what gets written.
        /// </summary>
        public virtual IXLCell this[int row, int col] { get { return _indexer(row, col); } }

        #region Constructors

        /// <summary>
        /// Delegates with a null Application; the cast picks that overload over the XLContext one.
        /// </summary>
        public XLValuesBlock(
            IXLCell[,] values,
            CellAddress cell,
            string worksheetName,
            string workbookName)
            : this(values, (Excel.Application)null, cell,
                  worksheetName, workbookName)
        {

        }

        /// <summary>
        /// Size comes from the array: a 2x5 array gives BlockSize(2, 5). GetLength runs before the
        /// body, so values must not be null here.
        /// </summary>
        public XLValuesBlock(
            IXLCell[,] values,            
            Excel.Application activeApplication,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(
                  workbookName,
                  worksheetName,
                  cell,
                  new BlockSize(values.GetLength(0), values.GetLength(1)), 
                  activeApplication)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }

        /// <summary>
        /// Same as the Application overload but works through an existing XLContext.
        /// </summary>
        public XLValuesBlock(
            IXLCell[,] values,
            XLContext xlContext,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(
                  workbookName, 
                  worksheetName, 
                  cell, 
                  new BlockSize(values.GetLength(0), values.GetLength(1)), 
                  xlContext)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }

        /// <summary>
        /// Address and size come from the CellRange's From and Size, not from the array's
        /// dimensions.
        /// </summary>
        public XLValuesBlock(
            IXLCell[,] values,            
            Excel.Application activeApplication,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(
                  workbookName,
                  worksheetName, 
                  range.From, 
                  range.Size, 
                  activeApplication)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }

        public XLValuesBlock(
            IXLCell[,] values,
            XLContext xlContext,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(
                  workbookName,
                  worksheetName, 
                  range.From,
                  range.Size,
                  xlContext)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }

        /// <summary>
        /// Address and size are both given explicitly, again independent of the array's dimensions.
        /// </summary>
        public XLValuesBlock(
            IXLCell[,] values,
            XLContext xlContext,
            CellAddress address,
            BlockSize size,
            string worksheetName = null,
            string workbookName = null)
            : base(
                  workbookName,
                  worksheetName,
                  address,
                  size,
                  xlContext)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }
        /// <summary>
        /// Builds the values part of a combined block on that block's header.
        /// </summary>
        protected internal XLValuesBlock(
            BlockHeader header,
            IXLCell[,] values) 
            : base(header)
        {
            _values = values;
            _indexer = (row, col) => _values[row, col];

        }

        #endregion
        #region Commit/Fill

        protected internal override void Commit(Range range)
        {
            // With no array, committing empties the range instead of writing.
            if(_values == null)
            {
                range.Clear();
                return;
            }

            // Bounds come from the block's row and column counts, and each cell is read through
            // this[row, col], so a transposed block writes the swapped view of _values.
            var rowCount = RowCount;
            var colCount = ColumnCount;
            var toWrite = new object[rowCount, colCount];
            for (var row = 0; row < rowCount; row++)
            {
                for (var col = 0; col < colCount; col++)
                {
                    var currentValue = this[row, col];

                    // Null cells become null entries; others are converted by ToXLObject, which
                    // receives this block.
                    toWrite[row, col] = currentValue != null
                        ? currentValue.ToXLObject(this)
                        : null;
                }
            }

            // Unmerging first lets each array element land in its own cell rather than in a merged
            // area.
            range.UnMerge();
            range.WriteValues(toWrite);
        }

        protected internal override void Commit(TestResultRecord result)
        {
            // Without an array nothing is written to the record, unlike the range commit, which
            // clears.
            if (_values == null)
                return;

            var rowCount = RowCount;
            var colCount = ColumnCount;            
            for (var row = 0; row < rowCount; row++)
            {
                for (var col = 0; col < colCount; col++)
                {
                    var currentValue = this[row, col]?.ToXLObject(this);

                    // Record coordinates are zero-based block positions; null cells are passed as
                    // null.
                    result.SetCell(row, col, currentValue);
                }
            }
        }

        /// <summary>
        /// Overridable so subclasses can supply their own matrix for Fill.
        /// </summary>
        protected virtual IXLCell[,] CreateValueMatrix(int rowCount, int colCount)
        {
            return new IXLCell[rowCount, colCount];
        }

        /// <summary>
        /// Overridable source of the raw values that Fill wraps.
        /// </summary>
        protected virtual XL.Core.Interfaces.IMatrix<object> Read(Range range)
        {
            return range.ReadValues();
        }
        /// <summary>
        /// Wraps every read value, null included, in a new XLValue over the zero-based rowCount by
        /// colCount area.
        /// </summary>
        protected virtual void FillValueMatrix(IXLCell[,] matrix, XL.Core.Interfaces.IMatrix<object> values, int rowCount, int colCount)
        {
            for (var row = 0; row < rowCount; row++)
            {
                for (var col = 0; col < colCount; col++)
                {
                    matrix[row, col] = new XLValue(values[row, col]);
                }
            }
        }

        protected internal override void Fill(Range range)
        {
            var readValues = Read(range);
            var rowCount = RowCount;
            var colCount = ColumnCount;

            // A transposed block reads the range in its transposed view and stores it swapped,
            // so that _values keeps its original shape.
            if (IsTransposed)
            {
                // Example: a stored 2x3 array, transposed, has a 3x2 view; the read values are
                // wrapped into view, and view[2, 1] lands in _values[1, 2].
                var view = CreateValueMatrix(rowCount, colCount);
                FillValueMatrix(view, readValues, rowCount, colCount);
                // A first Fill allocates the array in stored shape, with rows and columns swapped
                // relative to the view.
                if (_values == null)
                    _values = CreateValueMatrix(colCount, rowCount);
                var target = _values;
                for (var row = 0; row < rowCount; row++)
                {
                    for (var col = 0; col < colCount; col++)
                    {
                        target[col, row] = view[row, col];
                    }
                }
                return;
            }

            // Allocated on the first Fill; later calls overwrite the existing array in place, so
            // it must cover RowCount by ColumnCount.
            if (_values == null)
                _values = CreateValueMatrix(rowCount, colCount);

            // Untransposed, the write goes directly into _values.
            FillValueMatrix(_values, readValues, rowCount, colCount);
        }


        #endregion

        #region Clear

        /// <summary>
        /// Empties the whole range; the held array is left as it was.
        /// </summary>
        protected internal override void Clear(Range range)
        {
            range.Clear();
        }


        #endregion

        #region Transpose

        public override void Transpose()
        {
            base.Transpose();

            // Runs after base.Transpose updates IsTransposed; example: transposed, this[0, 2]
            // returns _values[2, 0].
            if (IsTransposed)
                _indexer = (row, col) => _values[col, row];
            else
                _indexer = (row, col) => _values[row, col];
        }
        #endregion
    }
}
