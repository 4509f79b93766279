/*
 * Builds an Excel formula argument that joins three cell references through text concatenation,
 * with a semicolon literal between the first and second.
 */
namespace XL.Common
{
    using XL.Core.Block.Components;
    using XL.Core.Block.Interfaces;

    public class XLConcatAddress : XLFunction, IXLArgument
    {
        private readonly IXLArgument _firstCell;
        private readonly IXLArgument _secoundCell;
        private readonly IXLArgument _thirdCell;

        /// <summary>
        /// The first reference uses the RelativeRowAndColumn format, the second RowRelative and the
        /// third ColumnRelative.
        /// </summary>
        public XLConcatAddress(int firstRow, int firstColumn, int secoundRow, int secoundColumn, int thirdRow, int thirdColumn) : this(new XLFormattedAddress(XLFormattedAddress.Format.RelativeRowAndColumn, firstRow, firstColumn), new XLFormattedAddress(XLFormattedAddress.Format.RowRelative, secoundRow, secoundColumn), new XLFormattedAddress(XLFormattedAddress.Format.ColumnRelative, thirdRow, thirdColumn))
        {
        }

        public XLConcatAddress(XLFormattedAddress firstCell, XLFormattedAddress secoundCell, XLFormattedAddress thirdCell) : base(null)
        {
            this._firstCell = firstCell;
            this._secoundCell = secoundCell;
            this._thirdCell = thirdCell;
        }

        string IXLArgument.ToArgumentString(IXLBlock xlBlock)
        {
            // With references rendered as a, b and c, this produces a&";"&b&c, so the second and
            // third cells are joined with nothing between them.
            return this._firstCell.ToArgumentString(xlBlock) + "&\";\"&" + this._secoundCell.ToArgumentString(xlBlock) + "&" + this._thirdCell.ToArgumentString(xlBlock);
        }
    }
}
