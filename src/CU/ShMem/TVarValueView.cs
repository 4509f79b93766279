/*
 * A lightweight read view over one flat value pointer. It can be built from an existing pointer, a
 * handle or a plain C# value, and it either reads the value out or compares it. The constructor
 * keeps a pointer only if its flat type is a value kind, so every method below sees either a value
 * or a null pointer. Typed getters defer to FlatPtr. GetObject, ToString and IsEqualValue dispatch
 * on the storage id and share one mapping from id to getter. Typed IsValue overloads require both
 * the kind and the content to match, and IsObjValue picks among them by the run-time type of a
 * boxed object.
 */
using System;

namespace CU.ShMem {
  // ==================== TVarValueView ====================
  /// <summary>
  /// Flat var type view, aggregating stuff from TBoolView, TByteView, etc.
  /// </summary>
  public struct TVarValueView {
    /// <summary>
    /// The only field; copying the struct copies the pointer and never touches reference counts.
    /// </summary>
    private FlatPtr myPtr;


    public static TVarValueView Null => default;

    public static implicit operator TVarValueView(FlatPtr value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(FlatHandle value) {
      return new TVarValueView(value);
    }

    public static implicit operator TVarValueView(bool value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(byte value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(short value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(int value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(long value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(Date value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(DateTime value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(double value) {
      // No double constructor exists, so the value goes through the explicit FlatHandle conversion
      // and then the handle constructor.
      return new TVarValueView((FlatHandle)value);
    }
    public static implicit operator TVarValueView(FlatType value) {
      return new TVarValueView(value);
    }

    public static implicit operator TVarValueView(string value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(TStringView value) {
      return new TVarValueView(value);
    }

    public static implicit operator TVarValueView(byte[] value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(TBlobView value) {
      return new TVarValueView(value);
    }

    public static implicit operator TVarValueView(Error value) {
      return new TVarValueView(value);
    }
    public static implicit operator TVarValueView(TErrorView value) {
      return new TVarValueView(value);
    }


    // ===== constructors =====

    public TVarValueView(FlatPtr ptr) {
      // Any pointer that is not a value kind is replaced by FlatPtr.Null here. This is why a view
      // made from a record or array pointer reads as IsNull instead of failing in later getters.
      myPtr = ptr.FlatType.IsValue ? ptr : FlatPtr.Null;
    }
    public TVarValueView(FlatHandle h) : this(new FlatPtr(h)) {
    }
    public TVarValueView(IFlatObject value) : this(value.PeekPtr()) {
    }
    /// <summary>
    /// Views of plain C# values point at memory from the AllocAuto allocators, not at a reference
    /// this struct owns. FromValue follows the same pattern by registering its pointer with
    /// AddAutoRelease.
    /// </summary>
    public TVarValueView(bool value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(byte value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(short value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(int value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(long value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(Date value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(DateTime value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(FlatType value) : this(FlatPtr.AllocAutoScalar(value)) {
    }
    public TVarValueView(string s) : this(FlatPtr.AllocAutoString(s)) {
    }
    public TVarValueView(TStringView s) : this(s.FlatPtr) {
    }
    public TVarValueView(byte[] blob) : this(FlatPtr.AllocAutoBlob(blob)) {
    }
    public TVarValueView(TBlobView blob) : this(blob.FlatPtr) {
    }
    public TVarValueView(Error err) : this(FlatPtr.AllocAutoError(err)) {
    }
    public TVarValueView(TErrorView err) : this(err.FlatPtr) {
    }


    // ===== properties =====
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


    // ===== methods =====

    public bool GetBool() {
      return myPtr.GetBool();
    }
    public byte GetByte() {
      return myPtr.GetByte();
    }
    public short GetShort() {
      return myPtr.GetShort();
    }
    public int GetInt() {
      return myPtr.GetInt();
    }
    public long GetLong() {
      return myPtr.GetLong();
    }
    public Date GetDate() {
      return myPtr.GetDate();
    }
    public DateTime GetDateTime() {
      return myPtr.GetDateTime();
    }
    public double GetDouble() {
      return myPtr.GetDouble();
    }
    public FlatType GetFlatType() {
      return myPtr.GetFlatType();
    }
    public TBlobView GetBlobView() {
      return myPtr.GetBlobView();
    }
    public byte[] GetBlob() {
      return myPtr.GetBlob();
    }

    public TStringView GetStringView() {
      return myPtr.GetStringView();
    }
    public string GetString() {
      return myPtr.GetString();
    }

    public TErrorView GetErrorView() {
      return myPtr.GetErrorView();
    }
    public string GetErrorString() {
      return myPtr.GetErrorString();
    }
    public Error GetError() {
      return myPtr.GetError();
    }

    public object GetObject() {
      // Boxes the value with the getter matching the storage id. Id 0 and any id not listed both
      // return null, so a null result alone does not tell a blank value from an unrecognised one.
      switch (FlatType.StorageID) {
        case 0: return null; // blank
        case 1: return GetBool();
        case 2: return GetByte();
        case 3: return GetShort();
        case 4: return GetInt();
        case 5: return GetLong();
        case 6: return GetDate();
        case 7: return GetDateTime();
        case 14: return GetFlatType();

        case 8: return GetDouble();
        case 34: return GetString();
        case 66: return GetBlob();
        case 98: return GetError();

        default: return null;
      }
    }

    public override string ToString() {
      var stgId = FlatType.StorageID;
      // Uses the same id-to-getter mapping as GetObject, but gives "null" for id 0 and "?" for ids
      // not listed. Strings are returned as they are, without quotes.
      switch (stgId) {
        case 0: return "null";
        case 1: return GetBool().ToString();
        case 2: return GetByte().ToString();
        case 3: return GetShort().ToString();
        case 4: return GetInt().ToString();
        case 5: return GetLong().ToString();
        case 6: return GetDate().ToString();
        case 7: return GetDateTime().ToString();
        case 14: return GetFlatType().ToString();
        case 8: return GetDouble().ToString();
        case 34: return GetString();
        case 66: return GetBlobView().ToString();
        case 98: return GetError().ToString();

        default: return "?";
      }
    }


    /// <summary>
    /// Each typed IsValue checks the kind first, so the comparison is strict: a stored short 3 does
    /// not match int 3, and a getter is never called on the wrong kind.
    /// </summary>
    public bool IsValue(bool value) {
      return IsBool && value == GetBool();
    }
    public bool IsValue(byte value) {
      return IsByte && value == GetByte();
    }
    public bool IsValue(short value) {
      return IsShort && value == GetShort();
    }
    public bool IsValue(int value) {
      return IsInt && value == GetInt();
    }

    public bool IsValue(long value) {
      return IsLong && value == GetLong();
    }
    public bool IsValue(double value) {
      return IsDouble && value == GetDouble();
    }
    public bool IsValue(Date value) {
      return IsDate && value == GetDate();
    }
    public bool IsValue(DateTime value) {
      return IsDateTime && value == GetDateTime();
    }

    public bool IsValue(FlatType value) {
      return IsFlatType && value == GetFlatType();
    }

    public bool IsValue(string value) {
      return IsString && GetStringView().IsEqual(value, false);
    }

    public bool IsValue(TStringView value) {
      return IsString && GetStringView().IsEqual(value, false);
    }

    public bool IsValue(byte[] value) {
      return IsBlob && GetBlobView().IsEqual(value);
    }

    public bool IsValue(TBlobView value) {
      return IsBlob && GetBlobView().IsEqual(value);
    }
    public bool IsValue(Error value) {
      return IsError && GetErrorView().IsEqualTo(value);
    }
    public bool IsValue(TErrorView value) {
      return IsError && GetErrorView().IsEqualTo(value);
    }

    /// <summary>
    /// Chooses the typed IsValue by the run-time type of the object. Null matches only an empty
    /// view, and an unlisted type such as a boxed float always gives false.
    /// </summary>
    public bool IsObjValue(object objValue) {
      if (objValue == null) {
        return IsNull;
      }
      if (objValue is bool boolValue) {
        return IsValue(boolValue);
      }
      if (objValue is byte byteValue) {
        return IsValue(byteValue);
      }
      if (objValue is short shortValue) {
        return IsValue(shortValue);
      }
      if (objValue is int intValue) {
        return IsValue(intValue);
      }
      if (objValue is long lngValue) {
        return IsValue(lngValue);
      }
      if (objValue is Date dateValue) {
        return IsValue(dateValue);
      }
      if (objValue is DateTime dateTimevalue) {
        return IsValue(dateTimevalue);
      }
      if (objValue is double dblValue) {
        return IsValue(dblValue);
      }
      if (objValue is FlatType vtypeValue) {
        return IsValue(vtypeValue);
      }
      if (objValue is string strValue) {
        return IsValue(strValue);
      }
      if (objValue is TStringView wstValue) {
        return IsValue(wstValue);
      }
      if (objValue is byte[] blobValue) {
        return IsValue(blobValue);
      }
      if (objValue is TBlobView wblbValue) {
        return IsValue(wblbValue);
      }
      if (objValue is Error errValue) {
        return IsValue(errValue);
      }
      if (objValue is TErrorView werrValue) {
        return IsValue(werrValue);
      }

      return false;
    }

    public bool IsErrorText(string errorText) {
      // Only an error value can match, so a non-error view gives false even when the text is null.
      return IsError && GetErrorString() == errorText;
    }

    /// <summary>
    /// Conversion in both directions goes through TFlatConverter&lt;T&gt;. The pointer allocated by
    /// FromValue is registered with AddAutoRelease before being wrapped, the same way the AllocAuto
    /// constructors are used.
    /// </summary>
    public T GetValue<T>() {
      return TFlatConverter<T>.FromPtr(myPtr);
    }
    public static TVarValueView FromValue<T>(T value) {
      var ptr = TFlatConverter<T>.AllocPtr(value);
      FlatPtr.AddAutoRelease(ptr);
      return new TVarValueView(ptr);
    }


    /// <summary>
    /// Compares the pointers themselves, not the contents, so two separately allocated equal
    /// strings are not equal by reference.
    /// </summary>
    public bool IsEqualReference(TVarValueView other) {
      return myPtr == other.myPtr;
    }
    public bool IsEqualValue(TVarValueView other) {
      // Different storage ids are never equal, so long 1 and int 1 differ. Two values with id 0
      // are always equal. An id not in the switch gives false.
      if (FlatType.StorageID != other.FlatType.StorageID) {
        return false;
      }
      switch (FlatType.StorageID) {
        case 0:
          return true;

        case 1:
          return GetBool() == other.GetBool();

        case 2:
          return GetByte() == other.GetByte();
        case 3:
          return GetShort() == other.GetShort();
        case 4:
          return GetInt() == other.GetInt();
        case 5:
          return GetLong() == other.GetLong();

        case 6:
          return GetDate() == other.GetDate();
        case 7:
          return GetDateTime() == other.GetDateTime();

        case 14:
          return GetFlatType() == other.GetFlatType();

        case 8:
          // The doubles are compared with ==, so two distinct NaN values give false here;
          // IsEqualTo still reports true when both views share the same pointer.
          return GetDouble() == other.GetDouble();

        case 34:
          return GetStringView().IsEqual(other.GetStringView(), true);

        case 66:
          return GetBlobView().IsEqual(other.GetBlobView());

        case 98:
          return GetErrorView().IsEqualTo(other.GetErrorView());

        default:
          return false;
      }
    }
    /// <summary>
    /// The cheap pointer check runs first, and the content comparison runs only when the pointers
    /// differ.
    /// </summary>
    public bool IsEqualTo(TVarValueView other) {
      return IsEqualReference(other) || IsEqualValue(other);
    }

  }// class TVarValueView

}
