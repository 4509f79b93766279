namespace CU.ShMem
{
	/// <summary>
	/// View of an error: its text as UTF-8 bytes in flat memory.
	/// </summary>
	public struct TErrorView
	{
		private TScalarArrayView<byte> myView;

		public static FlatType ValueType => FlatType.Error;
		public static TErrorView Null => default;

		public TErrorView(FlatPtr ptr)
		{
			myView = new TScalarArrayView<byte>(ptr);
		}
		public TErrorView(FlatHandle hBlk)
		{
			myView = new TScalarArrayView<byte>(hBlk);
		}

		public FlatPtr FlatPtr => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		public TRange<byte> GetRange() => myView.GetRange();

		public string GetString() => TStringUtil.GetString(GetRange());
		public Error GetError() => new Error(GetString());
		public bool IsEqualTo(TErrorView other) => GetRange().IsEqual(other.GetRange());
		public bool IsEqualTo(Error other) => GetString() == other.Text;

		public override string ToString() => GetString();
	}

	/// <summary>
	/// An error in flat memory.
	/// </summary>
	public class TError : TFlatObjectT<TErrorView>
	{
		public override FlatType StrongType => FlatType.Error;

		public TError()
		{
		}

		public TError(string errorText)
		{
			Set(errorText);
		}

		public TError(Error error) : this(error.Text)
		{
		}

		public string Text => GetView().GetString();

		public void Set(string errorText)
		{
			Link(errorText == null ? FlatPtr.Null : FlatPtr.AllocError(errorText));
		}

		public override void Save(StrWriter wr)
		{
			if (IsNull)
				StrLoadSave.TNull.Save(wr);
			else
				StrLoadSave.TError.Save(wr, new Error(Text));
		}

		public override bool Load(StrReader rd)
		{
			if (StrLoadSave.TNull.Load(rd)) {
				Set(null);
				return true;
			}
			if (!StrLoadSave.TError.Load(rd, out Error err))
				return false;
			Set(err.Text);
			return true;
		}

		public override bool Load(FlatHandle handle)
		{
			var ptr = new FlatPtr(handle);
			if (ptr.NotNull && !ptr.IsError)
				return false;
			if (ptr != Ptr)
				Link(ptr.AddRef());
			return true;
		}
	}
}
