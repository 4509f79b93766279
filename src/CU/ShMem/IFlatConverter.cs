/*
 * Converters between .NET values and flat storage. Each one states its System Type and FlatType,
 * tests types, allocates flat pointers or handles from a value and reads values back from them. It
 * also converts values to and from unmanaged scalar and array-item forms chosen by the caller as
 * TX. IFlatConverter works on object values, and IFlatConverter<T> works on T.
 */
using System;

namespace CU.ShMem
{
    public interface IFlatConverter
    {
        Type SystemType { get; }
        FlatType FlatType { get; }
        bool IsNullable { get; }

        bool IsType(Type t);
        bool IsType(FlatType t);
        bool IsType<T>();
        bool IsType(FlatPtr ptr);

        FlatPtr AllocPtr(object value);
        object FromPtr(FlatPtr ptr);
        FlatHandle AllocHandle(object value);
        object FromHandle(FlatHandle h);
        /// <summary>
        /// TX is chosen per call and must be unmanaged.
        /// </summary>
        TX ToScalar<TX>(object value) where TX : unmanaged;
        object FromScalar<TX>(TX scalar) where TX : unmanaged;
        TX ToArrayItem<TX>(object value) where TX : unmanaged;
        object FromArrayItem<TX>(TX item) where TX : unmanaged;
    }

    /// <summary>
    /// Typed form: the same operations with T instead of object, plus IsScalar and the per-TX
    /// IsScalarT check.
    /// </summary>
    public interface IFlatConverter<T>
    {
        Type SystemType { get; }
        FlatType FlatType { get; }
        bool IsNullable { get; }

        bool IsType(Type t);
        bool IsType(FlatType t);
        bool IsType<TT>();
        bool IsType(FlatPtr ptr);

        FlatPtr AllocPtr(T value);
        T FromPtr(FlatPtr ptr);
        FlatHandle AllocHandle(T value);
        T FromHandle(FlatHandle h);

        bool IsScalar { get; }
        bool IsScalarT<TX>() where TX : unmanaged;
        TX ToScalar<TX>(T value) where TX : unmanaged;
        T FromScalar<TX>(TX scalar) where TX : unmanaged;

        TX ToArrayItem<TX>(T value) where TX : unmanaged;
        T FromArrayItem<TX>(TX item) where TX : unmanaged;
    }
}
