/*
 * Immutable row and column span of a block, with an operator that finds the last cell of a block
 * from its first cell.
 */
namespace XL.Core.Block
{
    public class BlockSize
    {
        private readonly int _rowSpan;
        private readonly int _colSpan;

        public int RowSpan { get { return _rowSpan; } }
        public int ColSpan { get { return _colSpan; } }

        public BlockSize(int numOfRows, int numOfColumns)
        {
            _rowSpan = numOfRows;
            _colSpan = numOfColumns;
        }

        /// <summary>
        /// Offsets are span minus one because the first cell counts: adding a 3x2 size to a cell
        /// calls Add(2, 1).
        /// </summary>
        public static CellAddress operator +(CellAddress cell, BlockSize size) => cell.Add(size.RowSpan - 1, size.ColSpan -1);
    }
}
