namespace XL.Core.Block.Interfaces
{
    /// <summary>
    /// Indication interface for blocks with data (pupulate data into xl).
    /// </summary>
    public interface IDataBlock
    {
        /// <summary>
        /// Writes the block to every available target.
        /// </summary>
        void Commit();

        /// <summary>
        /// Returns false and keeps the exception instead of throwing it.
        /// </summary>
        bool TryCommit();
    }
}
