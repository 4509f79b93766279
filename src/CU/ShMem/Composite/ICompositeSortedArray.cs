/*
 * Contract for an indexed collection of T with lookup, replacement and removal by value or by
 * position; it declares no add method.
 */
namespace CU.ShMem.Composite
{
    public interface ICompositeSortedArray<T>
    {
        int Count { get; }

        T GetAt(int index);
        int IndexOf(T value);
        bool Contains(T value);

        bool Replace(T value);
        bool Remove(T value);
        bool RemoveAt(int index);
        void RemoveAll();
    }
}
