/*
 * A formula argument for a rectangular range, built from two XLAddress corners that are each
 * resolved against the owning block.
 */
namespace XL.Core.Block.Components
{
    using XL.Core.Block.Interfaces;

    public class XLRange : XLFunction, IXLArgument
    {
        private readonly IXLArgument _from;

        private readonly IXLArgument _to;

        public XLRange(int fromRow, int fromColumn, int toRow, int toColumn)
            : this(new XLAddress(fromRow, fromColumn), new XLAddress(toRow, toColumn))
        {
        }

        public XLRange(XLAddress from, XLAddress to)
            : base(null, null)
        {
            _from = from;

            _to = to;
        }

        /// <summary>
        /// With a block address, corners (0,0) and (2,1) print as Address.Add(0,0) and
        /// Address.Add(2,1) joined by ":". Without an address, the raw text "0;0:2;1" is wrapped in
        /// double quotes.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock) =>
            xlBlock.Address != null
                ? _from.ToArgumentString(xlBlock) + ":" + _to.ToArgumentString(xlBlock)
                : "\"" + _from.ToArgumentString(xlBlock) + ":" + _to.ToArgumentString(xlBlock) + "\"";
    }
}
