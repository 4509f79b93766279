/*
 * Values block that only reads: Fill stores the matrix returned by the range's ReadValues, while
 * Commit, commit to a test record and Clear all throw the library NotSupportedException. Values
 * come back through a delegate that is rebuilt on each Transpose to swap row and column. The
 * public string indexer returns each value's ToString text, or null for a null value, and the
 * interface indexer wraps the raw value in an XLValue.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using XL.Core.Block.Components;
using XL.Core.Block.Exceptions;
using XL.Core.Block.Interfaces;
using CU.Core.Test;
using NotSupportedException = XL.Core.Block.Exceptions.NotSupportedException;

namespace XL.Core.Block
{
    public class XLReadOnlyBlock : BaseBlock, IXLValuesBlock
    {
        /// <summary>
        /// Set by Fill and kept in the shape read from the range.
        /// </summary>
        private volatile XL.Core.Interfaces.IMatrix<object> _values = null;
        /// <summary>
        /// Rebuilt by Transpose; it reads _values at call time, so a later Fill is picked up.
        /// </summary>
        private Func<int, int, object> _indexer;
        /// <summary>
        /// Hides any base indexer with the same signature, returning text instead.
        /// </summary>
        public new string this[int row, int col] { get { return _indexer(row, col)?.ToString(); } }
        IXLCell IXLValuesBlock.this[int row, int col]
        {
            // Wraps the value even when it is null, so this indexer gives an XLValue for every
            // position.
            get { return new XLValue(_indexer(row, col)); }
        }

        /// <summary>
        /// Delegates with a null Application; the cast chooses that overload over the XLContext
        /// one.
        /// </summary>
        public XLReadOnlyBlock(BlockSize size, CellAddress cell, string worksheetName, string workbookName) 
            : this((Excel.Application)null, size, cell, worksheetName, workbookName)
        {
        }

        public XLReadOnlyBlock(Excel.Application activeApplication, BlockSize size, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(workbookName, worksheetName, cell, size, activeApplication)
        {
            _indexer = (row, col) => _values[row, col];
        }

        public XLReadOnlyBlock(XLContext xlContext, BlockSize size, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(workbookName, worksheetName, cell, size, xlContext)
        {
            _indexer = (row, col) => _values[row, col];
        }

        protected internal override void Commit(Range range)
        {
            throw new NotSupportedException("ReadOnly block is not able to update excel application.");
        }

        protected internal override void Commit(TestResultRecord result)
        {
            throw new NotSupportedException("ReadOnly block is not able to update test result record.");
        }

        protected internal override void Fill(Range range)
        {
            // Replaces the whole matrix on each call; nothing is kept from an earlier Fill.
            _values = range.ReadValues();
        }

        protected internal override void Clear(Range range)
        {
            throw new NotSupportedException("ReadOnly block is not able to clear excel application.");
        }

        public override void Transpose()
        {
            base.Transpose();

            // Runs after base.Transpose updates IsTransposed; example: transposed, this[0, 2]
            // reads _values[2, 0].
            if (IsTransposed)
                _indexer = (row, col) => _values[col, row];
            else
                _indexer = (row, col) => _values[row, col];
        }
    }
}
