using System;

namespace CU.ShMem
{
	/// <summary>
	/// View of an enum value, stored as a long scalar.
	/// </summary>
	public struct TEnumView<T> where T : struct, Enum
	{
		private TScalarView<long> myView;

		public static TEnumView<T> Null => default;

		public TEnumView(FlatPtr ptr)
		{
			myView = new TScalarView<long>(ptr);
		}
		public TEnumView(FlatHandle hBlk)
		{
			myView = new TScalarView<long>(hBlk);
		}

		public FlatPtr FlatPtr => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		public T Value => (T)Enum.ToObject(typeof(T), myView.Value);
		public T? NullableValue => IsNull ? (T?)null : Value;

		public override string ToString() => IsNull ? null : Value.ToString();
	}

	/// <summary>
	/// An enum value in flat memory, stored as a long scalar.
	/// </summary>
	public class TEnum<T> : TFlatObjectT<TEnumView<T>> where T : struct, Enum
	{
		public override FlatType StrongType => FlatType.Long;

		public TEnum()
		{
		}

		public TEnum(T value)
		{
			Set(value);
		}

		public T Value
		{
			get { return GetView().Value; }
			set { Set(value); }
		}

		public T Get() => Value;

		/// <summary>
		/// Null when no value is held; setting null releases the value.
		/// </summary>
		public T? NullableValue
		{
			get { return IsNull ? (T?)null : Value; }
			set
			{
				if (value.HasValue)
					Set(value.Value);
				else
					Clear();
			}
		}

		public void Clear()
		{
			if (IsNull)
				return;
			Release();
			OnChanged();
		}

		public bool Set(T value)
		{
			if (TScalar<long>.Set(ref Ptr, Convert.ToInt64(value)))
				OnChanged();
			return NotNull;
		}

		public override string ToString() => GetView().ToString();

		public override void Save(StrWriter wr)
		{
			if (IsNull)
				StrLoadSave.TNull.Save(wr);
			else
				StrLoadSave.TEnum<T>.Save(wr, Value);
		}

		public override bool Load(StrReader rd)
		{
			if (!StrLoadSave.TEnum<T>.Load(rd, out T value))
				return false;
			Set(value);
			return true;
		}

		public override bool Load(FlatHandle handle)
		{
			var ptr = new FlatPtr(handle);
			if (ptr.NotNull && !ptr.IsLong)
				return false;
			if (ptr != Ptr)
				Link(ptr.AddRef());
			return true;
		}
	}
}
