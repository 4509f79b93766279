/*
 * A formula argument that names a cell by row and column offsets from the owning block's address,
 * swapping the two offsets when the block is transposed.
 */
namespace XL.Core.Block.Components
{
    using XL.Core.Block.Interfaces;

    public class XLAddress : XLFunction, IXLArgument
    {
        private readonly int _rowIndex;

        private readonly int _columnIndex;

        protected int RowIndex => _rowIndex;

        protected int ColumnIndex => _columnIndex;

        public XLAddress(int rowIndex, int columnIndex)
            : base(null, null)
        {
            _rowIndex = rowIndex;

            _columnIndex = columnIndex;
        }

        /// <summary>
        /// For offsets (1, 2), this calls Address.Add(1, 2), or Add(2, 1) if the block is
        /// transposed. When the block has no address, the raw offsets are written as "1;2" instead.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock) =>
            xlBlock.IsTransposed
                ? xlBlock.Address?.Add(_columnIndex, _rowIndex).ToString()
                    ?? $"{_columnIndex};{_rowIndex}"
                : xlBlock.Address?.Add(_rowIndex, _columnIndex).ToString()
                    ?? $"{_rowIndex};{_columnIndex}";
    }
}
