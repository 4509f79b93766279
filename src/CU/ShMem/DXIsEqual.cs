/*
 * Equality check between a value of type T and one of type TX.
 */
namespace CU.ShMem
{
    public delegate bool DXIsEqual<T, TX>(T t, TX tx);
}
