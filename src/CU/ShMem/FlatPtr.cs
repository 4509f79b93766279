/*
 * Wraps a raw FlatBlock pointer as a value type whose only instance state is that pointer, so
 * every copy addresses the same block. Reference counting goes through Allocator, and type tests
 * read the block's FlatType. Typed getters wrap the pointer in view structs or TScalar readers.
 * The static Alloc methods forward to FlatBlock, FlatArray or TScalar, and conversions accept a
 * handle, IntPtr, long or array pointer.
 */
using System.Collections.Generic;

namespace CU.ShMem
{
	public unsafe partial struct FlatPtr: Core.ICoreRefCounted, System.IDisposable
	{
		/// <summary>
		/// Dispose and the ICoreRefCounted members route to the ref-count methods below, so
		/// disposing a FlatPtr calls Release once.
		/// </summary>
		void System.IDisposable.Dispose() => Release();
		void Core.ICoreRefCounted.AddRef() => AddRef();
		void Core.ICoreRefCounted.Release() => Release();

		/// <summary>
		/// Forgets the pointer without calling Release, so the block's reference count stays as it
		/// was.
		/// </summary>
		public void Clear() => BlockPtr = null;
		public FlatBlock* BlockPtr;

		public bool IsNull => (nuint)BlockPtr == 0;
		public bool NotNull => (nuint)BlockPtr != 0;
		/// <summary>
		/// For a null pointer these header properties return zero instead of dereferencing address
		/// 0.
		/// </summary>
		public byte StorageID => NotNull? BlockPtr->StorageID: (byte)0;
		public ushort UserID => NotNull? BlockPtr->UserID: (ushort)0;
		public ushort FileID => NotNull? BlockPtr->FileID: (ushort)0;

		public FlatType FlatType => NotNull? BlockPtr->FlatType: FlatType.None;
		/// <summary>
		/// BlockSize and the two ranges pass BlockPtr straight to FlatBlock helpers, without the
		/// null check that the header properties use.
		/// </summary>
		public uint BlockSize => FlatBlock.GetSize(BlockPtr);
		/// <summary>
		/// Returns 127 rather than 0 when the pointer is null.
		/// </summary>
		public byte BlockSizeIndex => NotNull? BlockPtr->SizeIndex: (byte)127;
		public TVoidRange BlockRange => new TVoidRange(BlockPtr, BlockSize);
		public TVoidRange BlockDataRange => new TVoidRange(FlatBlock.GetDataPtr(BlockPtr), FlatBlock.GetDataCapacity(BlockPtr));

		#region RefCount

		public ushort RefCount => NotNull? BlockPtr->RefCount: (ushort)0;

		/// <summary>
		/// Increments internal reference count.
		/// </summary>
		/// <returns>Pointer instance</returns>
		public FlatPtr AddRef()
		{
			// A null pointer skips the Allocator call. The returned copy holds the same address,
			// so after var q = p.AddRef() both p and q point at one block whose count has risen by
			// one.
			if (NotNull)
			{
				Allocator.AddRef(BlockPtr);
			}

			return this;
		}

		/// <summary>
		/// Increments internal reference count if flag is true.
		/// </summary>
		/// <param name="addRef">True means add reference</param>
		/// <returns>Pointer instance</returns>
		public FlatPtr AddRefIf(bool addRef)
		{
			if (NotNull && addRef)
			{
				Allocator.AddRef(BlockPtr);
			}

			return this;
		}

		/// <summary>
		/// Decrements internal reference count.
		/// </summary>
		public void Release()
		{
			// A null pointer is a no-op. BlockPtr is not cleared afterwards, so this struct and
			// all its copies still hold the address.
			if (NotNull)
			{
				Allocator.Release(BlockPtr);
			}
		}

		#endregion

		#region Array properties

		/// <summary>
		/// Reinterprets the same address as a FlatArray with no type check, and setting it replaces
		/// BlockPtr.
		/// </summary>
		public FlatArray* ArrayPtr
		{
			get => (FlatArray*)BlockPtr;
			set => BlockPtr = (FlatBlock*)value;
		}

		public TRange<T> GetArrayRangeT<T>() where T: unmanaged => FlatArray.GetRange<T>(ArrayPtr);

		#endregion

		#region IntPtr and LongPtr

		public System.IntPtr IntPtr
		{
			get => new System.IntPtr(BlockPtr);
			set => BlockPtr = (FlatBlock*)value.ToPointer();
		}

		public long LongPtr
		{
			get
			{
				// The address round-trips through long, so new FlatPtr(p.LongPtr) == p.
				return(long)BlockPtr;
			}

			set
			{
				BlockPtr = (FlatBlock*) value;
			}
		}

		/// <summary>
		/// This conversion is explicit, unlike the pointer conversions, because a handle is looked
		/// up through Allocator.GetBlock rather than cast.
		/// </summary>
		public static explicit operator FlatPtr(FlatHandle hBlk) => new FlatPtr(hBlk);
		public static implicit operator FlatPtr(FlatBlock* blk) => new FlatPtr(blk);

		public static implicit operator FlatPtr(FlatArray* arr) => new FlatPtr(arr);
		public static implicit operator FlatPtr(System.IntPtr intPtr) => new FlatPtr(intPtr);

		/// <summary>
		/// Each access yields a new zero pointer, for which IsNull is true and the header
		/// properties return their fallbacks.
		/// </summary>
		public static FlatPtr Null => new FlatPtr((FlatBlock*) 0);

		public FlatPtr(FlatBlock* blk) => BlockPtr = blk;

		public FlatPtr(FlatArray* arr) => BlockPtr = (FlatBlock*)arr;

		public FlatPtr(System.IntPtr intPtr) => BlockPtr = (FlatBlock*)intPtr.ToPointer();


		public FlatPtr(FlatHandle hBlk) => BlockPtr = Allocator.GetBlock(hBlk);

		public FlatPtr(long longPtr)
		{
			BlockPtr = (FlatBlock*)longPtr;
		}

		#endregion

		public FlatHandle  Handle
		{
			// Both directions translate through Allocator, so setting Handle changes which block
			// this struct addresses.
			get => Allocator.GetHandle(BlockPtr);
			set => BlockPtr = Allocator.GetBlock(value);
		}

		/// <summary>
		/// Hashing and equality use only the address, matching the == operator. Two blocks with
		/// equal contents are still unequal.
		/// </summary>
		public override int GetHashCode() => IntPtr.GetHashCode();
		public override bool Equals(object obj) => obj != null && BlockPtr == ((FlatPtr) obj).BlockPtr;

		/// <summary>
		/// Each of these tests reads the FlatType property, which is FlatType.None for a null
		/// pointer.
		/// </summary>
		public bool IsBool => FlatType.IsBool;
		public bool IsByte => FlatType.IsByte;
		public bool IsShort => FlatType.IsShort;
		public bool IsInt => FlatType.IsInt;
		public bool IsLong => FlatType.IsLong;
		public bool IsDate => FlatType.IsDate;
		public bool IsDateTime => FlatType.IsDateTime;
		public bool IsDouble => FlatType.IsDouble;
		public bool IsFlatType => FlatType.IsFlatType;

		public bool IsBlob => FlatType.IsBlob;
		public bool IsString => FlatType.IsString;

		public bool IsError => FlatType.IsError;

		public bool IsBoolArray => FlatType.IsBoolArray;
		public bool IsByteArray => FlatType.IsByteArray;
		public bool IsShortArray => FlatType.IsShortArray;
		public bool IsIntArray => FlatType.IsIntArray;
		public bool IsLongArray => FlatType.IsLongArray;
		public bool IsDateArray => FlatType.IsDateArray;
		public bool IsDateTimeArray => FlatType.IsDateTimeArray;
		public bool IsDoubleArray => FlatType.IsDoubleArray;
		public bool IsFlatTypeArray => FlatType.IsFlatTypeArray;

		public bool IsBlobArray => FlatType.IsBlobArray;
		public bool IsStringArray => FlatType.IsStringArray;

		public bool IsVarArray => FlatType.IsVarArray;

		/// <summary>
		/// The scalar getters read through TScalar&lt;T&gt;, and each named getter fixes T to its
		/// matching type.
		/// </summary>
		public T GetScalar<T>() where T: unmanaged => TScalar<T>.Get(this);
		public bool GetBool() => TScalar<bool>.Get(this);
		public byte GetByte() => TScalar<byte>.Get(this);
		public short GetShort() => TScalar<short>.Get(this);
		public int GetInt() => TScalar<int>.Get(this);
		public long GetLong() => TScalar<long>.Get(this);
		public Date GetDate() => TScalar<Date>.Get(this);
		public System.DateTime GetDateTime() => TScalar<System.DateTime>.Get(this);
		public double GetDouble() => TScalar<double>.Get(this);
		public FlatType GetFlatType() => TScalar<FlatType>.Get(this);

		/// <summary>
		/// GetBlob and GetString go through their view to produce a managed byte[] or string.
		/// </summary>
		public TBlobView GetBlobView() => new TBlobView(this);
		public byte[] GetBlob() => GetBlobView().GetBytes();

		public TStringView GetStringView() => new TStringView(this);
		public string GetString() => GetStringView().GetString();

		public TErrorView GetErrorView() => new TErrorView(this);
		public string GetErrorString() => GetErrorView().GetString();
		/// <summary>
		/// Builds a managed Error from the text of the error block.
		/// </summary>
		public Error GetError() => new Error(GetErrorString());

		public TScalarArrayView<bool> GetBoolArrayView() => new TScalarArrayView<bool>(this);
		public TScalarArrayView<byte> GetByteArrayView() => new TScalarArrayView<byte>(this);
		public TScalarArrayView<short> GetShortArrayView() => new TScalarArrayView<short>(this);
		public TScalarArrayView<int> GetIntArrayView() => new TScalarArrayView<int>(this);
		public TScalarArrayView<long> GetLongArrayView() => new TScalarArrayView<long>(this);
		public TScalarArrayView<Date> GetDateArrayView() => new TScalarArrayView<Date>(this);
		public TScalarArrayView<System.DateTime> GetDateTimeArrayView() => new TScalarArrayView<System.DateTime>(this);
		public TScalarArrayView<double> GetDoubleArrayView() => new TScalarArrayView<double>(this);
		public TScalarArrayView<FlatType> GetFlatTypeArrayView() => new TScalarArrayView<FlatType>(this);

		public TFlatListView<TBlob, TBlobView> GetBlobArrayView() => new TFlatListView<TBlob, TBlobView>(this);
		public TStringArrayView GetStringArrayView() => new TStringArrayView(this);

		public TVarArrayView GetVarArrayView() => new TVarArrayView(this);

		#region IsSimple

		/// <summary>
		/// The simple-value members pass BlockPtr to FlatBlock helpers. IsRemoteSimpleValue is true
		/// only when both tests are true.
		/// </summary>
		public bool IsRemote => FlatBlock.IsRemote(BlockPtr);
		public bool IsSimpleValue => FlatBlock.IsSimpleValue(BlockPtr);

		public bool IsRemoteSimpleValue => IsSimpleValue && IsRemote;

		public ulong SimpleValue
		{
			get => FlatBlock.GetSimpleValue(BlockPtr);
			set => FlatBlock.SetSimpleValue(BlockPtr, value);
		}

		public byte SimpleValueType => FlatBlock.GetSimpleValueType(BlockPtr);

		/// <summary>
		/// Wraps the block returned by FlatBlock.CloneSimpleValue.
		/// </summary>
		public FlatPtr CloneSimpleValue() => new FlatPtr(FlatBlock.CloneSimpleValue(BlockPtr));

		public static FlatPtr AllocSimpleValue(ulong simpleValue, byte simpleValueType) => FlatBlock.AllocSimpleValue(simpleValue, simpleValueType);

		#endregion


		/// <summary>
		/// Compares addresses only, as Equals does.
		/// </summary>
		public static bool operator ==(FlatPtr p1, FlatPtr p2) => p1.BlockPtr == p2.BlockPtr;
		public static bool operator !=(FlatPtr p1, FlatPtr p2) => p1.BlockPtr != p2.BlockPtr;

		#region Static methods

		public static FlatPtr AllocScalar<T>(T value) where T: unmanaged => TScalar<T>.Alloc(value);

		public static FlatPtr AllocString(TRange<byte> s) => FlatBlock.AllocString(s);

		public static FlatPtr AllocString(TStringView s) => FlatBlock.AllocString(s.GetRange());

		public static FlatPtr AllocString(string s) => FlatBlock.AllocString(s);

		public static FlatPtr AllocError(string errorText) => FlatBlock.AllocError(errorText);

		public static FlatPtr AllocError(Error error) => FlatBlock.AllocError(error);

		public static FlatPtr AllocBlob(TRange<byte> r) => FlatBlock.AllocBlob(r);
		public static FlatPtr AllocBlob(TBlobView blob) => FlatBlock.AllocBlob(blob.GetRange());
		public static FlatPtr AllocBlob(byte[] bytes) => FlatBlock.AllocBlob(bytes);

		public static FlatPtr AllocArray<T>(TRange<T> range) where T: unmanaged => FlatBlock.AllocArray<T>(range);
		public static FlatPtr AllocArray<T>(TFlatArrayView<T, T, T> arr) where T: unmanaged => FlatBlock.AllocArray<T>(arr.GetRange());
		public static FlatPtr AllocArray<T>(T[] items) where T: unmanaged => FlatBlock.AllocArray<T>(items);

		public static FlatPtr AllocVarArray(TRange<FlatHandle> range) => FlatBlock.AllocVarArray(range);
		public static FlatPtr AllocVarArray(TVarArrayView arr) => FlatBlock.AllocVarArray(arr.GetRange());
        /// <summary>
        /// The count is passed along with the sequence, and the array and list overloads supply
        /// Length and Count.
        /// </summary>
        public static FlatPtr AllocStringArray(IEnumerable<string> items, int count) => FlatArray.AllocStringArray(items, count);
        public static FlatPtr AllocStringArray(string[] sList) => AllocStringArray(sList, sList.Length);
        public static FlatPtr AllocStringArray(IList<string> sList) => AllocStringArray(sList, sList.Count);

		#endregion

		/// <summary>
		/// Static form of AddRef: a null pointer is skipped, and the same value is returned for
		/// chaining.
		/// </summary>
		public static FlatPtr AddRef(FlatPtr ptr)
		{
			if (ptr.NotNull)
			{
				Allocator.AddRef(ptr.BlockPtr);
			}

			return ptr;
		}

		public static void Release(FlatPtr ptr)
		{
			// Unlike the instance Release, this passes BlockPtr to Allocator.Release without
			// testing for null.
			Allocator.Release(ptr.BlockPtr);
		}

		public T GetValue<T>()
		{
			// Conversion in both directions is done by TFlatConverter<T>, chosen by the type
			// argument.
			return TFlatConverter<T>.FromPtr(this);
		}

		public static FlatPtr AllocValue<T>(T value)
		{
			return TFlatConverter<T>.AllocPtr(value);
		}
	}
}
