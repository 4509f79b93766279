/*
 * Comparison callback for two values of one type, returning an int.
 */
namespace CU.ShMem
{
    public delegate int DCompare<T>(T t1, T t2);
}
