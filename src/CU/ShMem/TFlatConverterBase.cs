/*
 * Base class for converters. Derived classes supply only AllocPtr and FromPtr; the handle, scalar
 * and array-item members are built on those two with overridable defaults. The explicit
 * object-based interface members check that the argument's runtime type is exactly T before
 * casting. On a mismatch they return a null pointer, a null handle or a default value instead of
 * throwing.
 */
using System;

namespace CU.ShMem
{
	internal abstract class TFlatConverterBase<T> : IFlatConverter<T>, IFlatConverter
	{
		public abstract FlatPtr AllocPtr(T value);

		public abstract T FromPtr(FlatPtr ptr);

		public Type SystemType => typeof(T);

		public FlatType FlatType => FlatTypeInfo<T>.FlatType;

		/// <summary>
		/// True only for reference types: for example, string gives true, while int and
		/// Nullable&lt;int&gt; give false.
		/// </summary>
		public bool IsNullable => SystemType.IsClass;

		public bool IsType(Type t) => SystemType == t;
		public bool IsType(FlatType t) => FlatType == t;
		public bool IsType<TX>() => IsType(typeof(TX));

		public bool IsType(FlatPtr ptr) => IsType(ptr.FlatType);

		/// <summary>
		/// By default, allocates a pointer and keeps only its handle; derived classes may override
		/// to avoid this.
		/// </summary>
		public virtual FlatHandle AllocHandle(T value) => AllocPtr(value).Handle;

		public virtual T FromHandle(FlatHandle h) => FromPtr(new FlatPtr(h));

		public virtual bool IsScalar => false;
		public virtual bool IsScalarT<TX>() where TX : unmanaged => false;

		/// <summary>
		/// Non-scalar converters yield default values unless they override these members.
		/// </summary>
		public virtual TX ToScalar<TX>(T value) where TX : unmanaged => default(TX);

		public virtual T FromScalar<TX>(TX scalar) where TX : unmanaged => default(T);

		/// <summary>
		/// An array slot holds either a handle or a scalar. For handle slots, a new handle is
		/// allocated and its bytes are returned as TX.
		/// </summary>
		public unsafe TX ToArrayItem<TX>(T value) where TX : unmanaged
		{
			if (typeof(TX) == typeof(FlatHandle))
			{
				FlatHandle Handle = AllocHandle(value);
				return *((TX*)&Handle);
			}
			return ToScalar<TX>(value);
		}
		public unsafe T FromArrayItem<TX>(TX item) where TX : unmanaged
		{
			if (typeof(TX) == typeof(FlatHandle))
			{
				FlatHandle Handle = *((FlatHandle*)&item);
				return FromHandle(Handle);
			}
			return FromScalar(item);
		}

		/// <summary>
		/// The check is an exact type match, so null and instances of derived types both fail.
		/// </summary>
		private static bool isObjectType(object value) => value != null && value.GetType() == typeof(T);

		private static bool verifyObjectType(object value)
		{
			if (isObjectType(value))
			{
				return true;
			}
			if (value != null)
			{
				string ValueTypeName = value.GetType().Name;
			}
			return false;
		}

		private static T fromObject(object value) => (T)value;
		private static object toObject(T value) => (object)value;

		/// <summary>
		/// A value of the wrong type yields FlatPtr.Null instead of an invalid-cast exception.
		/// </summary>
		FlatPtr IFlatConverter.AllocPtr(object value)
		{
			if (!verifyObjectType(value))
			{
				return FlatPtr.Null;
			}
			return AllocPtr(fromObject(value));
		}

		object IFlatConverter.FromPtr(FlatPtr ptr) => FromPtr(ptr);

		FlatHandle IFlatConverter.AllocHandle(object value)
		{
			if (!verifyObjectType(value))
			{
				return FlatHandle.Null;
			}
			return AllocHandle(fromObject(value));
		}

		object IFlatConverter.FromHandle(FlatHandle h) => FromHandle(h);

		TX IFlatConverter.ToScalar<TX>(object value)
		{
			if (!verifyObjectType(value))
			{
				return default(TX);
			}
			return ToScalar<TX>(fromObject(value));
		}

		object IFlatConverter.FromScalar<TX>(TX scalar) => FromScalar(scalar);
		TX IFlatConverter.ToArrayItem<TX>(object value)
		{
			if (!verifyObjectType(value))
			{
				return default(TX);
			}
			return ToArrayItem<TX>(fromObject(value));
		}
		object IFlatConverter.FromArrayItem<TX>(TX item) => FromArrayItem<TX>(item);
	}
}
