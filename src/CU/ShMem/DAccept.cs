/*
 * Predicate callback that returns whether a single value is accepted.
 */
namespace CU.ShMem
{
    public delegate bool DAccept<T>(T t);
}
