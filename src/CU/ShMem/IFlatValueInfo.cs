/*
 * Type descriptors for flat values: a byte ID, value and view types, FlatType and a scalar flag.
 * They offer type tests and read a view or a boxed value from a FlatPtr. The generic layers add
 * allocating and reading T values, array-item conversion with a Try form, and a view getter with a
 * fixed type.
 */
using System;

namespace CU.ShMem
{
    public interface IFlatValueInfo
    {
        byte ID { get; }
        Type ValueType { get; }
        Type ViewType { get; }
        FlatType FlatType { get; }
        bool IsScalar { get; }
        bool IsType(Type t);
        bool IsType<T>();
        bool IsType(object objValue);
        bool IsType(FlatPtr ptr);
        bool IsViewType<TView>() where TView : unmanaged;
        TView GetView<TView>(FlatPtr ptr) where TView : unmanaged;
        object GetObjValue(FlatPtr ptr);
    }

    public interface IFlatValueInfo<T> : IFlatValueInfo
    {
        FlatPtr AllocPtr(T value);
        T GetValue(FlatPtr ptr);

        bool IsArrayItemType<TItem>() where TItem : unmanaged;
        TItem GetArrayItem<TItem>(T value) where TItem : unmanaged;
        /// <summary>
        /// Non-throwing style counterpart of GetArrayItem: it returns a bool and sets the item
        /// through out.
        /// </summary>
        bool TryGetArrayItem<TItem>(T value, out TItem item) where TItem : unmanaged;
    }

    public interface IFlatValueInfo<T, TView> : IFlatValueInfo<T>, IFlatValueInfo
        where TView : unmanaged
    {
        TView GetView(FlatPtr ptr);
    }
}
