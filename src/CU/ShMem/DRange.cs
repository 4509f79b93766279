/*
 * Callback that maps a TRange of unmanaged T to a TResult.
 */
namespace CU.ShMem
{
    public delegate TResult DRange<TResult, T>(TRange<T> range) where T : unmanaged;
}
