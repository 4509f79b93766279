using System;

namespace CU.ShMem
{
	/// <summary>
	/// View of one scalar value (bool, byte, short, int, long, Date, DateTime, double, FlatType)
	/// held in a simple-value block: the value sits at the start of the block's 8-byte data word.
	/// </summary>
	public struct TScalarView<T> where T : unmanaged
	{
		private FlatPtr myPtr;

		public static FlatType ValueType => FlatType.FromSystemValueType<T>();
		public static TScalarView<T> Null => default;

		public TScalarView(FlatPtr ptr)
		{
			myPtr = ptr;
		}
		public TScalarView(FlatHandle hBlk) : this(new FlatPtr(hBlk))
		{
		}

		public FlatPtr FlatPtr => myPtr;
		public FlatHandle FlatHandle => myPtr.Handle;
		public bool IsNull => myPtr.IsNull;
		public bool NotNull => myPtr.NotNull;

		public T Value => TScalar<T>.Get(myPtr);
		/// <summary>Null when no value (or a value of another type) is held.</summary>
		public T? NullableValue => TScalar<T>.GetNullable(myPtr);

		public override string ToString() => TScalar<T>.GetString(myPtr);
	}

	/// <summary>
	/// One scalar value in flat memory.
	/// </summary>
	public class TScalar<T> : TFlatObjectT<TScalarView<T>> where T : unmanaged
	{
		public static FlatType DefaultType => FlatType.FromSystemValueType<T>();
		public override FlatType StrongType => DefaultType;

		public TScalar()
		{
		}

		public TScalar(T value)
		{
			Value = value;
		}

		public T Value
		{
			get { return Get(Ptr); }
			set
			{
				if (Set(ref Ptr, value))
					OnChanged();
			}
		}

		public T Get() => Value;

		/// <summary>
		/// Null when no value is held; setting null releases the value.
		/// </summary>
		public T? NullableValue
		{
			get { return GetNullable(Ptr); }
			set
			{
				if (value.HasValue)
					Value = value.Value;
				else if (NotNull) {
					Release();
					OnChanged();
				}
			}
		}

		public bool Set(T value)
		{
			Value = value;
			return NotNull;
		}

		public override string ToString() => GetString(Ptr);

		public override void Save(StrWriter wr)
		{
			if (IsNull)
				StrLoadSave.TNull.Save(wr);
			else
				StrLoadSave.TAny.Save(wr, Value);
		}

		public override bool Load(StrReader rd)
		{
			if (!StrLoadSave.TAny.Load(rd, out object objValue))
				return false;
			if (objValue == null) {
				Release();
				OnChanged();
				return true;
			}
			if (!(objValue is T))
				return false;
			Value = (T)objValue;
			return true;
		}

		/// <summary>
		/// Takes a reference to the block when it holds a T; other blocks are refused.
		/// </summary>
		public override bool Load(FlatHandle handle)
		{
			var ptr = new FlatPtr(handle);
			if (ptr.NotNull && !ptr.FlatType.IsSystemValueType<T>())
				return false;
			if (ptr != Ptr)
				Link(ptr.AddRef());
			return true;
		}

		#region static API on blocks
		/// <summary>
		/// The value of a null block is default(T); the block's type is not checked.
		/// </summary>
		public static unsafe T Get(FlatPtr ptr)
		{
			if (ptr.IsNull)
				return default(T);
			return *(T*)FlatBlock.GetDataPtr(ptr.BlockPtr);
		}

		public static bool TryGet(FlatPtr ptr, out T value)
		{
			if (ptr.IsNull || !ptr.FlatType.IsSystemValueType<T>()) {
				value = default(T);
				return false;
			}
			value = Get(ptr);
			return true;
		}

		public static T? GetNullable(FlatPtr ptr)
		{
			return TryGet(ptr, out T value) ? value : (T?)null;
		}

		public static string GetString(FlatPtr ptr)
		{
			return ptr.IsNull ? null : Get(ptr).ToString();
		}

		/// <summary>
		/// Writes in place when ptr is a block of this type that nobody else holds; else releases
		/// ptr and allocates a new block.
		/// </summary>
		public static unsafe bool Set(ref FlatPtr ptr, T value)
		{
			if (ptr.NotNull && ptr.RefCount == 1 && !ptr.IsRemote && ptr.FlatType.IsSystemValueType<T>()) {
				write(ptr.BlockPtr, value);
				return true;
			}
			ptr.Release();
			ptr = Alloc(value);
			return ptr.NotNull;
		}

		public static unsafe FlatBlock* Alloc(T value)
		{
			FlatBlock* blk = FlatBlock.AllocSimpleValue(0, DefaultType.StorageID);
			if (blk != null)
				write(blk, value);
			return blk;
		}

		public static unsafe FlatHandle AllocHandle(T value)
		{
			return FlatBlock.GetHandle(Alloc(value));
		}

		private static unsafe void write(FlatBlock* blk, T value)
		{
			FlatBlock.SetSimpleValue(blk, 0);
			*(T*)FlatBlock.GetDataPtr(blk) = value;
		}
		#endregion
	}
}
