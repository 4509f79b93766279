/*
 * Comparison of a T against a TX, returning an int.
 */
namespace CU.ShMem
{
    public delegate int DXCompare<T, TX>(T t, TX tx);
}
