namespace XL.Core.Block.Interfaces
{
    /// <summary>
    /// Provide block with <see cref="XLValue{TValue}"/> cells.
    /// </summary>
    public interface IXLValuesBlock : IXLBlock, IDataBlock
    {
        /// <summary>
        /// The index order is row then column, the same as the array the block was built from.
        /// </summary>
        IXLCell this[int row, int col] { get; }
    }
}
