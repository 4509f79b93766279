namespace CU.ShMem
{
    /// <summary>
    /// A named data table keyed by TKey.
    /// </summary>
    public interface IDataTable<TKey, TKeyView, TXKey> : IDataTable
        where TKey : unmanaged
        where TKeyView : unmanaged
    {
    }
}
