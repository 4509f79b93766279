/*
 * Works like XLAddress, but prints the shifted address through a format pattern that can put "$"
 * before the column part, the row part, or both.
 */
namespace XL.Core.Block.Components
{
    using System;

    using XL.Core.Block.Interfaces;

    public class XLFormattedAddress : XLAddress, IXLArgument
    {
        [Flags]
        public enum Format : byte
        {
            AbsoluteColumn = 1,

            AbsoluteRow = 2,

            RelativeRowAndColumn = 0,

            /// <summary>
            /// RowRelative is the same value as AbsoluteColumn, and ColumnRelative is the same
            /// value as AbsoluteRow.
            /// </summary>
            RowRelative = AbsoluteColumn,

            ColumnRelative = AbsoluteRow,
        }

        private readonly string _format;

        public XLFormattedAddress(Format format, int rowIndex, int columnIndex)
            : base(rowIndex, columnIndex)
        {
            // Both flags give "${0}${1}", AbsoluteColumn alone gives "${0}{1}", and
            // RelativeRowAndColumn gives "{0}{1}". CellAddress.ToString fills in the placeholders.
            _format =
                (format.HasFlag(Format.AbsoluteColumn) ? "$" : string.Empty)
                + "{0}"
                + (format.HasFlag(Format.AbsoluteRow) ? "$" : string.Empty)
                + "{1}";
        }

        /// <summary>
        /// This one needs a block address, since there is no raw-offset fallback here.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock) =>
            xlBlock.IsTransposed
                ? xlBlock.Address.Add(ColumnIndex, RowIndex).ToString(_format)
                : xlBlock.Address.Add(RowIndex, ColumnIndex).ToString(_format);
    }
}
