/*
 * A value that reports nullability and null state, boxes itself, allocates a flat pointer or
 * handle, and converts to an unmanaged array item. The generic form adds the typed Value.
 */
namespace CU.ShMem
{
    public interface IFlatValue
    {
        bool IsNullable { get; }
        bool IsNull { get; }
        object ObjValue { get; }
        FlatPtr AllocPtr();
        FlatHandle AllocHandle();
        TX ToArrayItem<TX>() where TX : unmanaged;
    }

    public interface IFlatValue<T> : IFlatValue
    {
        T Value { get; }
    }
}
