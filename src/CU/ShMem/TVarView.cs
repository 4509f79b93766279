using System;

namespace CU.ShMem
{
  /// <summary>
  /// View of any flat value (scalar, string, blob, error or array), seen through its block.
  /// Scalars read out of arrays are copied into auto-released blocks, so such views stay valid
  /// only until FlatPtr.AutoReleaseAll runs on the thread.
  /// </summary>
  public struct TVarView
  {
    private FlatPtr myPtr;

    public static TVarView Null => default;

    public TVarView(FlatPtr ptr) {
      myPtr = ptr;
    }
    public TVarView(FlatHandle h) : this(new FlatPtr(h)) {
    }

    public static TVarView FromPtr(FlatPtr ptr) => new TVarView(ptr);
    public static TVarView FromHandle(FlatHandle h) => new TVarView(h);

    /// <summary>
    /// A handle item is viewed as its block; a scalar item is copied into an auto-released block.
    /// </summary>
    public static TVarView FromScalarOrHandle<T>(T item) where T : unmanaged {
      if (item is FlatHandle h)
        return FromHandle(h);
      return new TVarView(FlatPtr.AllocAutoScalar(item));
    }

    public static unsafe TVarView FromArrayItem(FlatArray* arr, uint index) {
      if (arr == null || index >= arr->Count)
        return Null;
      void* itemPtr = FlatArray.PtrAt(arr, index);
      if (arr->IsBlockArray)
        return FromHandle(*(FlatHandle*)itemPtr);
      FlatBlock* blk = FlatBlock.AllocSimpleValue(0, arr->ItemStorageID);
      if (blk == null)
        return Null;
      Buffer.MemoryCopy(itemPtr, FlatBlock.GetDataPtr(blk), 8, arr->ItemSize);
      return new TVarView(FlatPtr.AddAutoRelease(blk));
    }

    /// <summary>
    /// The value goes into an auto-released block.
    /// </summary>
    public static TVarView FromValue<T>(T value) {
      var ptr = TFlatConverter<T>.AllocPtr(value);
      FlatPtr.AddAutoRelease(ptr);
      return new TVarView(ptr);
    }

    public FlatPtr FlatPtr => myPtr;
    public FlatHandle FlatHandle => myPtr.Handle;
    public FlatType FlatType => myPtr.FlatType;

    public bool IsNull => myPtr.IsNull;
    public bool NotNull => myPtr.NotNull;

    public bool IsBool => myPtr.IsBool;
    public bool IsByte => myPtr.IsByte;
    public bool IsShort => myPtr.IsShort;
    public bool IsInt => myPtr.IsInt;
    public bool IsLong => myPtr.IsLong;
    public bool IsDate => myPtr.IsDate;
    public bool IsDateTime => myPtr.IsDateTime;
    public bool IsDouble => myPtr.IsDouble;
    public bool IsFlatType => myPtr.IsFlatType;
    public bool IsBlob => myPtr.IsBlob;
    public bool IsString => myPtr.IsString;
    public bool IsError => myPtr.IsError;
    public bool IsVarArray => myPtr.IsVarArray;

    public bool GetBool() => myPtr.GetBool();
    public byte GetByte() => myPtr.GetByte();
    public short GetShort() => myPtr.GetShort();
    public int GetInt() => myPtr.GetInt();
    public long GetLong() => myPtr.GetLong();
    public Date GetDate() => myPtr.GetDate();
    public DateTime GetDateTime() => myPtr.GetDateTime();
    /// <summary>
    /// The stored DateTime; asLocalTime converts it to local time.
    /// </summary>
    public DateTime GetDateTime(bool asLocalTime) => asLocalTime ? GetDateTime().ToLocalTime() : GetDateTime();
    public double GetDouble() => myPtr.GetDouble();
    public FlatType GetFlatType() => myPtr.GetFlatType();
    public TBlobView GetBlobView() => myPtr.GetBlobView();
    public byte[] GetBlob() => myPtr.GetBlob();
    public TStringView GetStringView() => myPtr.GetStringView();
    public string GetString() => myPtr.GetString();
    public TErrorView GetErrorView() => myPtr.GetErrorView();
    public string GetErrorString() => myPtr.GetErrorString();
    public Error GetError() => myPtr.GetError();
    public TVarArrayView GetVarArrayView() => myPtr.GetVarArrayView();
    /// <summary>The strings of a string array block; null for any other block.</summary>
    public string[] GetStringArray() => myPtr.IsStringArray ? new TStringArrayView(myPtr).GetStringArray() : null;
    public System.Collections.Generic.List<string> GetStringList() => myPtr.IsStringArray ? new TStringArrayView(myPtr).GetStringList() : null;

    /// <summary>
    /// The scalar when the block holds a T, else defaultValue.
    /// </summary>
    public T GetScalar<T>(T defaultValue) where T : unmanaged {
      return TScalar<T>.TryGet(myPtr, out T value) ? value : defaultValue;
    }

    public T GetValue<T>() => TFlatConverter<T>.FromPtr(myPtr);

    /// <summary>
    /// The value as a CLR object: null for a blank or an array, else the scalar, string, byte[]
    /// or Error.
    /// </summary>
    public object ToValueObject() => ToValueObject(false, false);

    /// <summary>
    /// errorAsText gives an error's text instead of an Error; blobAsText gives a blob's hex text
    /// instead of its bytes.
    /// </summary>
    public object ToValueObject(bool errorAsText, bool blobAsText) {
      if (IsNull)
        return null;
      if (errorAsText && IsError)
        return GetErrorString();
      if (blobAsText && IsBlob)
        return GetBlobView().ToString();
      switch (FlatType.StorageID) {
        case 1: return GetBool();
        case 2: return GetByte();
        case 3: return GetShort();
        case 4: return GetInt();
        case 5: return GetLong();
        case 6: return GetDate();
        case 7: return GetDateTime();
        case 8: return GetDouble();
        case 14: return GetFlatType();
        case 34: return GetString();
        case 66: return GetBlob();
        case 98: return GetError();
        default: return null;
      }
    }
    public object GetObjValue() => ToValueObject();

    /// <summary>
    /// As ToValueObject(); asLocalTime gives a DateTime value in local time.
    /// </summary>
    public object ToValueObject(bool asLocalTime) {
      var obj = ToValueObject();
      return asLocalTime && obj is DateTime dt ? dt.ToLocalTime() : obj;
    }

    /// <summary>
    /// Items of an array value; a non-array value has none.
    /// </summary>
    public unsafe uint ListCount {
      get {
        if (IsNull || !FlatType.IsFlatArray || IsString || IsBlob || IsError)
          return 0;
        return myPtr.ArrayPtr->Count;
      }
    }
    public unsafe TVarView GetListItemAt(uint index) => index < ListCount ? FromArrayItem(myPtr.ArrayPtr, index) : Null;

    /// <summary>
    /// The value converted to the asked type (invariant culture); a null value gives the default.
    /// </summary>
    public bool ToBool() => convert(Convert.ToBoolean);
    public byte ToByte() => convert(Convert.ToByte);
    public char ToChar() => convert(Convert.ToChar);
    public short ToShort() => convert(Convert.ToInt16);
    public int ToInt() => convert(Convert.ToInt32);
    public long ToLong() => convert(Convert.ToInt64);
    public double ToDouble() => convert(Convert.ToDouble);

    /// <summary>
    /// A Date gives its midnight; asLocalTime converts the result to local time.
    /// </summary>
    public DateTime ToDateTime(bool asLocalTime) {
      DateTime dt = IsDate ? GetDate().ToDateTime() : convert(Convert.ToDateTime);
      return asLocalTime ? dt.ToLocalTime() : dt;
    }

    private T convert<T>(Func<object, IFormatProvider, T> cv) {
      var obj = ToValueObject();
      return obj == null ? default(T) : cv(obj, System.Globalization.CultureInfo.InvariantCulture);
    }

    public void Save(StrWriter wr) {
      StrLoadSave.TAny.Save(wr, ToValueObject());
    }

    /// <summary>
    /// Values of different types order by storage id; values of one type by their value.
    /// </summary>
    public int CompareTo(TVarView other, bool ignoreCase) {
      byte id1 = FlatType.StorageID, id2 = other.FlatType.StorageID;
      if (id1 != id2)
        return id1.CompareTo(id2);
      switch (id1) {
        case 0: return 0;
        case 1: return GetBool().CompareTo(other.GetBool());
        case 2: return GetByte().CompareTo(other.GetByte());
        case 3: return GetShort().CompareTo(other.GetShort());
        case 4: return GetInt().CompareTo(other.GetInt());
        case 5: return GetLong().CompareTo(other.GetLong());
        case 6: return GetDate().CompareTo(other.GetDate());
        case 7: return GetDateTime().CompareTo(other.GetDateTime());
        case 8: return GetDouble().CompareTo(other.GetDouble());
        case 14: return GetFlatType().CompareTo(other.GetFlatType());
        case 34: return GetStringView().CompareTo(other.GetStringView(), ignoreCase);
        case 66: return GetBlobView().CompareTo(other.GetBlobView());
        case 98: return string.Compare(GetErrorString(), other.GetErrorString(), ignoreCase);
        default: return compareArrays(other, ignoreCase);
      }
    }
    public int CompareTo(TVarView other) => CompareTo(other, false);

    private unsafe int compareArrays(TVarView other, bool ignoreCase) {
      FlatArray* a1 = myPtr.ArrayPtr, a2 = other.myPtr.ArrayPtr;
      uint n1 = a1 == null ? 0 : a1->Count, n2 = a2 == null ? 0 : a2->Count;
      for (uint i = 0; i < n1 && i < n2; ++i) {
        int c = FromArrayItem(a1, i).CompareTo(FromArrayItem(a2, i), ignoreCase);
        if (c != 0)
          return c;
      }
      return n1.CompareTo(n2);
    }

    public override string ToString() {
      if (IsNull)
        return "null";
      if (IsBlob)
        return GetBlobView().ToString();
      return ToValueObject()?.ToString() ?? "?";
    }
  }
}
