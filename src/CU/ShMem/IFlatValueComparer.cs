/*
 * Comparer tagged with an int ID, with a two-type compare and equality form.
 */
namespace CU.ShMem
{
    public interface IFlatValueComparer
    {
        int ID { get; }
    }

    public interface IFlatValueComparer<T1, T2> : IFlatValueComparer
    {
        int Compare(T1 t1, T2 t2);
        bool IsEqual(T1 t1, T2 t2);
    }
}
