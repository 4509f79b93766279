using System;
using XL.Core.Block.Exceptions;
using XL.Core.Block.Loggers;
using CU.Core;
using CU.Core.Test;

namespace XL.Core.Block.Components
{
    using XL.Core.Block.Interfaces;

    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Provides basic functions for Excel block manipulation.
    /// </summary>
    public abstract class BaseBlock : IXLBlock, IDisposable
    {
        private readonly BlockHeader _header;

        /// <summary>
        /// Held as delegates so Transpose can swap them without touching the stored size; RowCount
        /// and ColumnCount always read through these.
        /// </summary>
        private Func<int> _rowCount;

        private Func<int> _columnCount;

        private bool _isTransposed;

        /// <summary>
        /// Set by Move and, when not null, used by GetRange in place of the header address, so
        /// content is rendered elsewhere while Address keeps the logical position that formula
        /// arguments are resolved against.
        /// </summary>
        private volatile CellAddress _movedAddress;

        private volatile bool _disposedValue;

        protected BlockHeader Header => _header;

        /// <summary>
        /// Getter of the block row count.
        /// </summary>
        public virtual int RowCount => _rowCount();

        /// <summary>
        /// Getter of the block column count.
        /// </summary>
        public virtual int ColumnCount => _columnCount();

        /// <summary>
        /// Getter of the last exception (usually from the block commit).
        /// </summary>
        public Exception Error => _header.Error;

        /// <summary>
        /// Getter of the block <inheritdoc cref="XLContext"/>.
        /// </summary>
        public XLContext XLContext => _header.XlContext;

        /// <summary>
        /// Getter of the block position on XL sheet.
        /// </summary>
        public CellAddress Address => _header.Address;

        /// <summary>
        /// Getter of the whether the block is transposed or not.
        /// </summary>
        public bool IsTransposed => _isTransposed;

        /// <summary>
        /// Passes a null application, so the block gets a default XLContext, which it owns and
        /// disposes along with itself.
        /// </summary>
        public BaseBlock(
            string workbookName,
            string worksheetName,
            CellAddress cell,
            BlockSize size) : this(workbookName, worksheetName, cell, size, activeApplication: null)
        {
        }

        /// <inheritdoc cref="BaseBlock(string, string, CellAddress, BlockSize)"/>
        /// <param name="activeApplication">Default context for the block.</param>
        public BaseBlock(
            string workbookName,
            string worksheetName,
            CellAddress cell,
            BlockSize size,
            Excel.Application activeApplication) : this(new BlockHeader(
                    workbookName,
                    worksheetName,
                    cell,
                    size,
                    activeApplication != null ? new XLContext(activeApplication) : new XLContext(),
                    disposeXLContext: true))
        {
        }

        /// <inheritdoc cref="BaseBlock(string, string, CellAddress, BlockSize)"/>
        /// <param name="xlContext">Excel context for the block.</param>
        public BaseBlock(string workbookName, string worksheetName, CellAddress cell, BlockSize size, XLContext xlContext)
            : this(new BlockHeader(
                workbookName,
                worksheetName,
                cell,
                size,
                xlContext,
                disposeXLContext: false))
        {
        }

        /// <summary>
        /// Protected constructor to initialize the xl block header.
        /// </summary>
        /// <param name="header">XL block header.</param>
        protected BaseBlock(BlockHeader header)
        {
            // Row and column counts are taken from the header size, which defaults to 1 by 1 when
            // no size is given.
            _header = header;

            _rowCount = () => _header.Size.RowSpan;

            _columnCount = () => _header.Size.ColSpan;
        }

        /// <summary>
        /// Method to provide xl range according the block properties.
        /// </summary>
        /// <returns>Excel range.</returns>
        protected virtual Range GetRange()
        {
            // Lookup order: named workbook, else the active workbook when a sheet name is given,
            // else only the active worksheet is used. A name that is given but not found always
            // throws rather than falling back.
            Workbook workbook = null;

            if (_header.WorkbookName != null)
            {
                workbook = _header.XlContext.Workbooks.Find(_header.WorkbookName);

                if (workbook == null)
                {
                    throw new NotFoundException($"Workbook: {_header.WorkbookName} not found.");
                }
            }

            Worksheet worksheet = null;

            if (_header.WorksheetName != null)
            {
                if (workbook == null)
                {
                    workbook = _header.XlContext.ActiveApplication?.ActiveWorkbook
                               ?? throw new NotFoundException("There is no active workbook.");
                }

                worksheet = workbook.Worksheets[_header.WorksheetName];

                if (worksheet == null)
                {
                    throw new NotFoundException($"Worksheet: {_header.WorksheetName} not found.");
                }
            }

            // With no address the block anchors at the active cell, and that address is written
            // into the header, so later calls keep using it even after the selection changes.
            if (_header.Address == null)
            {
                using (var activeCell = _header.XlContext.ActiveApplication?.ActiveCell)
                {
                    _header.Address = activeCell?.Address;
                }

                if (_header.Address == null)
                {
                    throw new NotFoundException("There is no active cell.");
                }
            }

            // No sheet name: the workbook's active sheet is used first, then the application's
            // active sheet.
            if (worksheet == null)
            {
                worksheet = workbook?.ActiveWorksheet
                            ?? _header.XlContext.ActiveApplication?.ActiveWorksheet
                            ?? throw new NotFoundException("There is no active worksheet.");
            }

            var address = _movedAddress ?? _header.Address;

            // The range is inclusive at both ends, so a 2 by 3 block at row 5, column 2 spans rows
            // 5 to 6 and columns 2 to 4.
            var range = worksheet.GetRange(address, address.Add(RowCount - 1, ColumnCount - 1));

            if (range == null)
            {
                // The message is built from the header address and full counts rather than the
                // moved address and inclusive end, so it can differ from the range that was asked
                // for.
                throw new NotFoundException($"Unable to provide range [{_header.Address}, {_header.Address.Add(RowCount, ColumnCount)}].");
            }

            return range;
        }

        private static bool IsInExcelProcess => CoreXLUtil.IsInExcelProcess;

        private static bool HasTestRecord => TestResultRecord.Current != null;

        /// <summary>
        /// The range is disposed once the subclass commit returns, so the subclass must not keep
        /// it.
        /// </summary>
        private void commitToXL()
        {
            using var range = GetRange();

            this.Commit(range);
        }

        private void commitToTestRecord()
        {
            this.Commit(TestResultRecord.Current);
        }

        /// <summary>
        /// Method for commit the block instance to XL.
        /// </summary>
        public void Commit()
        {
            // Both targets are independent: inside the Excel process with a current test record
            // the block commits twice; with neither it does nothing and returns without error.
            if (IsInExcelProcess)
            {
                commitToXL();
            }

            if (HasTestRecord)
            {
                commitToTestRecord();
            }
        }

        /// <summary>
        /// The same method as <see cref="Commit"/> but without throwing exceptions.
        /// </summary>
        /// <returns>'True' if block has been commited, otherwise 'False'.</returns>
        public bool TryCommit()
        {
            // The previous error is cleared first, so after a call Error only ever holds a failure
            // from that call.
            if (_header.Error != null)
            {
                _header.Error = null;
            }

            try
            {
                this.Commit();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is kept in Error and logged instead of thrown.
                _header.Error = ex;

                ErrorLogger.Instance.Append($"Unable to commit block: {this}", ex);

                return false;
            }
        }

        /// <summary>
        /// Method for filling xl block.
        /// The whole business logic to transform the instance to xl content
        ///   should be placed in the body of this method.
        /// </summary>
        public void Fill()
        {
            using var range = GetRange();

            this.Fill(range);
        }

        /// <summary>
        /// The same method as <see cref="Fill"/> but without throwing exceptions.
        /// </summary>
        /// <returns>'True' if block has been filled, otherwise 'False'.</returns>
        public bool TryFill()
        {
            // Same clear-then-record pattern as TryCommit.
            if (_header.Error != null)
            {
                _header.Error = null;
            }

            try
            {
                this.Fill();

                return true;
            }
            catch (Exception ex)
            {
                _header.Error = ex;

                ErrorLogger.Instance.Append($"Unable to fill block: {this}", ex);

                return false;
            }
        }

        /// <summary>
        /// Method for clearing xl block.
        /// The whole business logic to restore XL should be placed in the body of this method.
        /// </summary>
        public void Clear()
        {
            using var range = GetRange();

            this.Clear(range);
        }

        /// <summary>
        /// The same method as <see cref="Clear"/> but without throwing exceptions.
        /// </summary>
        /// <returns>'True' if block has been cleared, otherwise 'False'.</returns>
        public bool TryClear()
        {
            // Same clear-then-record pattern as TryCommit.
            if (_header.Error != null)
            {
                _header.Error = null;
            }

            try
            {
                this.Clear();

                return true;
            }
            catch (Exception ex)
            {
                _header.Error = ex;

                ErrorLogger.Instance.Append($"Unable to clear block: {this}", ex);

                return false;
            }
        }

        /// <summary>
        /// Method for block translation.
        /// </summary>
        /// <param name="rows">Amount of rows to move down.</param>
        /// <param name="columns">Amount of columns to move right.</param>
        public void Translate(int rows, int columns)
        {
            // A block with no address stays unanchored; the null is kept rather than resolved to
            // the active cell.
            _header.Address = _header.Address?.Add(rows, columns);
        }

        /// <summary>
        /// Method for block translation.
        /// </summary>
        /// <param name="position">The new position for the block.</param>
        public void Translate(CellAddress position)
        {
            _header.Address = position;
        }

        /// <summary>
        /// Method for block transpose.
        /// Transpose only affect the _rowCount and _columnCount Func's
        /// and not change the _size property.
        /// </summary>
        public virtual void Transpose()
        {
            // Only the count delegates are swapped; the header size keeps its original shape, and
            // a second call restores it.
            var temp = _rowCount;

            _rowCount = _columnCount;

            _columnCount = temp;

            _isTransposed = !_isTransposed;
        }

        /// <summary>
        /// Method for block transpose and translation.
        /// </summary>
        /// <param name="center">The center point to transpose.</param>
        /// <remarks>
        /// <inheritdoc cref="Transpose"/><br />
        /// Sample for transpose by (3, 3):
        /// <img src="../media/transpose.gif" alt="Transpose">
        /// </remarks>
        public virtual void Transpose(CellAddress center)
        {
            // Offsets are measured from the header address, so this throws when the block has no
            // address yet.
            var rowDiff = Header.Address.RowIndex - center.RowIndex;

            var colDiff = Header.Address.ColumnIndex - center.ColumnIndex;

            Transpose();

            if (rowDiff != 0 || colDiff != 0)
            {
                // Row and column offsets swap places: a block at (5, 3) transposed around (3, 3)
                // has offsets (2, 0) and moves to (3, 5).
                Translate(center.Add(colDiff, rowDiff));
            }
        }

        /// <summary>
        /// Method for render content of block to the specified XL position.
        /// </summary>
        /// <param name="position">XL sheet cell position.</param>
        public void Move(CellAddress position)
        {
            // Only changes where GetRange renders; Address and formula resolution are unaffected.
            _movedAddress = position;
        }

        /// <summary>
        /// Method for dispose block external resources.
        /// </summary>
        /// <param name="disposing">'True' if disposing else 'False'.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // A context passed in by the caller is never disposed here; only one this block
                // created is.
                if (disposing && _header.DisposeXLContext)
                {
                    _header.XlContext?.Dispose();
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Block dispose implementation.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        /// <summary>
        /// Writes the block into the given range; the caller disposes the range afterwards.
        /// </summary>
        protected internal abstract void Commit(Range range);

        protected internal abstract void Fill(Range range);

        protected internal abstract void Clear(Range range);

        #region Test Record

        /// <summary>
        /// Body of the commit method onto test record.
        /// </summary>
        /// <param name="result">The specified record to commit block into.</param>
        protected internal abstract void Commit(TestResultRecord result);

        #endregion

        /// <summary>
        /// Excel block header.
        /// </summary>
        protected internal class BlockHeader
        {
            private readonly string _workbookName;

            private readonly string _worksheetName;

            private volatile CellAddress _address;

            private readonly BlockSize _size;

            private readonly XLContext _xlContext;

            private readonly bool _disposeXLContext;

            private volatile Exception _error;

            /// <summary>
            /// Excel workbook name.
            /// </summary>
            public string WorkbookName => _workbookName;

            /// <summary>
            /// Excel worksheet name.
            /// </summary>
            public string WorksheetName => _worksheetName;

            /// <summary>
            /// Excel cell address.
            /// </summary>
            public CellAddress Address { get => _address; set => _address = value; }

            /// <summary>
            /// Excel block size.
            /// </summary>
            public BlockSize Size => _size;

            /// <summary>
            /// Excel context for this block.
            /// </summary>
            public XLContext XlContext => _xlContext;

            /// <summary>
            /// Determine whether to dispose <see cref="_xlContext"/> while blocl dispose.
            /// </summary>
            public bool DisposeXLContext => _disposeXLContext;

            /// <summary>
            /// Block fail exception.
            /// </summary>
            public Exception Error { get => _error; set => _error = value; }

            /// <param name="workbookName"><inheritdoc cref="_workbookName"/></param>
            /// <param name="worksheetName"><inheritdoc cref="_worksheetName"/></param>
            /// <param name="cell"><inheritdoc cref="_address"/></param>
            /// <param name="size"><inheritdoc cref="_size"/></param>
            /// <param name="xlContext"><inheritdoc cref="_xlContext"/></param>
            /// <param name="disposeXLContext">
            /// <inheritdoc cref="_disposeXLContext"/>
            /// </param>
            public BlockHeader(
                string workbookName,
                string worksheetName,
                CellAddress cell,
                BlockSize size,
                XLContext xlContext,
                bool disposeXLContext)
            {
                _workbookName = workbookName;

                _worksheetName = worksheetName;

                _address = cell;

                // A null size becomes a single cell.
                _size = size ?? new BlockSize(1, 1);

                _xlContext = xlContext;

                _disposeXLContext = disposeXLContext;
            }
        }
    }
}
