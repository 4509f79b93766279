/*
 * Cell address range that also exposes its extent as a BlockSize built from the base class's row
 * and column spans.
 */
namespace XL.Core.Block
{
    public class CellRange : CellAddressRange
    {
        private readonly BlockSize _size;

        public BlockSize Size { get { return _size; } }

        public CellRange(string range)
            : base(range)
        {
            // When the base reports the range invalid, construction still succeeds and Size stays
            // null.
            if (!IsValid)
                return;

            _size = new BlockSize(RowSpan, ColSpan);
        }



        public CellRange(CellAddress from, CellAddress to)
            : base(from, to)
        {
            if (!IsValid)
                return;

            _size = new BlockSize(RowSpan, ColSpan);
        }

        public static implicit operator CellRange(string range)
        {
            // A null string converts to a null CellRange instead of reaching the constructor.
            if (range == null)
                return null;

            return new CellRange(range);
        }
    }
}
