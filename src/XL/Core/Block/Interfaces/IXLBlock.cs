#nullable enable

using System;

namespace XL.Core.Block.Interfaces
{
    using XL.Core.Block.Components;

    /// <summary>
    /// Base interface for all xl blocks.
    /// </summary>
    public interface IXLBlock : IDataBlock
    {
        /// <summary>
        /// Getter of the block row count.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// Getter of the block column count.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Getter of the last exception (usually from the block commit).
        /// </summary>
        Exception? Error { get; }

        /// <summary>
        /// Getter of the block <inheritdoc cref="XLContext"/>.
        /// </summary>
        XLContext XLContext { get; }

        /// <summary>
        /// Getter of the block position on XL sheet.
        /// </summary>
        CellAddress? Address { get; }

        /// <summary>
        /// Getter of the whether the block is transposed or not.
        /// </summary>
        bool IsTransposed { get; }

        /// <summary>
        /// Writes the content to the block range in the sheet.
        /// </summary>
        void Fill();

        bool TryFill();

        /// <summary>
        /// Restores the block range in the sheet.
        /// </summary>
        void Clear();

        bool TryClear();

        /// <summary>
        /// Changes only where the block renders, not its logical Address.
        /// </summary>
        void Move(CellAddress position);

        void Transpose();

        /// <summary>
        /// Swaps rows and columns and mirrors the block address across the given center.
        /// </summary>
        void Transpose(CellAddress center);

        void Translate(int rows, int columns);

        /// <summary>
        /// Sets a new address outright.
        /// </summary>
        void Translate(CellAddress position);
    }
}
