/*
 * Equality callback telling whether two values of one type match.
 */
namespace CU.ShMem
{
    public delegate bool DIsEqual<T>(T t1, T t2);
}
