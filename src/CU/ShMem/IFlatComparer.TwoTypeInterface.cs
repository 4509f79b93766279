/*
 * Two-type comparer giving an int ordering and an equality flag.
 */
using System.Diagnostics.Eventing.Reader;

namespace CU.ShMem
{
    public interface IFlatComparer<T1, T2> : IFlatComparer
    {
        int Compare(T1 t1, T2 t2);
        bool IsEqual(T1 t1, T2 t2);
    }
}
