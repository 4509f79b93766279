namespace XL.Core.Block.Interfaces
{
    using XL.Core.Block.Components;

    /// <summary>
    /// Provide block with properties applying.
    /// </summary>
    public interface IXLPropertiesBlock : IXLBlock, IDataBlock
    {
        /// <summary>
        /// Formatting to apply to the block range.
        /// </summary>
        IXLProperties Properties { get; }
    }
}
