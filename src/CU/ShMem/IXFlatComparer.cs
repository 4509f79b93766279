/*
 * IXFlatComparerCore compares two T values and reads a T from a flat pointer, while IXFlatComparer
 * compares a value against a flat pointer, handle or object.
 */
namespace CU.ShMem
{
    public interface IXFlatComparerCore<T>
    {
        int CompareValues(T v1, T v2);
        T GetValue(FlatPtr ptr);
    }
    public interface IXFlatComparer<T>
    {
        int Compare(FlatPtr ptr, T value);
        int Compare(FlatHandle h, T value);
        int Compare(IFlatObject h, T value);
    }
}
