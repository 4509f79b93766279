using System.Text;

namespace CU.ShMem
{
	/// <summary>
	/// View of a blob: an array of bytes in flat memory.
	/// </summary>
	public struct TBlobView
	{
		private TScalarArrayView<byte> myView;

		public static FlatType ValueType => FlatType.Blob;
		public static TBlobView Null => default;

		public TBlobView(FlatPtr ptr)
		{
			myView = new TScalarArrayView<byte>(ptr);
		}
		public TBlobView(FlatHandle hBlk)
		{
			myView = new TScalarArrayView<byte>(hBlk);
		}

		public FlatPtr FlatPtr => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		public TRange<byte> GetRange() => myView.GetRange();

		/// <summary>
		/// A null blob gives null.
		/// </summary>
		public byte[] GetBytes() => IsNull ? null : GetRange().GetArray();

		public int CompareTo(TBlobView other) => GetRange().Compare(other.GetRange());
		public bool IsEqual(TBlobView other) => GetRange().IsEqual(other.GetRange());

		public unsafe int CompareTo(byte[] other)
		{
			fixed (byte* p = other)
				return GetRange().Compare(new TRange<byte>(p, other == null ? 0 : other.Length));
		}
		public unsafe bool IsEqual(byte[] other)
		{
			fixed (byte* p = other)
				return GetRange().IsEqual(new TRange<byte>(p, other == null ? 0 : other.Length));
		}

		/// <summary>
		/// Hexadecimal digits, two per byte.
		/// </summary>
		public override string ToString()
		{
			if (IsNull)
				return null;
			var sb = new StringBuilder();
			foreach (var b in GetRange().GetArray())
				sb.Append(b.ToString("X2"));
			return sb.ToString();
		}
	}

	/// <summary>
	/// A blob in flat memory.
	/// </summary>
	public class TBlob : TFlatObjectT<TBlobView>
	{
		public override FlatType StrongType => FlatType.Blob;

		public TBlob()
		{
		}

		public TBlob(byte[] bytes)
		{
			Set(bytes);
		}

		public byte[] Value
		{
			get { return GetView().GetBytes(); }
			set { Set(value); }
		}

		public void Set(byte[] bytes)
		{
			Link(bytes == null ? FlatPtr.Null : FlatPtr.AllocBlob(bytes));
		}

		public override void Save(StrWriter wr)
		{
			if (IsNull)
				StrLoadSave.TNull.Save(wr);
			else
				StrLoadSave.TBlob.Save(wr, Value);
		}

		public override bool Load(StrReader rd)
		{
			if (StrLoadSave.TNull.Load(rd)) {
				Set(null);
				return true;
			}
			if (!StrLoadSave.TBlob.Load(rd, out byte[] bytes))
				return false;
			Set(bytes);
			return true;
		}

		public override bool Load(FlatHandle handle)
		{
			var ptr = new FlatPtr(handle);
			if (ptr.NotNull && !ptr.IsBlob)
				return false;
			if (ptr != Ptr)
				Link(ptr.AddRef());
			return true;
		}
	}
}
