/*
 * Caches, once per closed type T, the flat-storage description of T in static readonly fields that
 * the static constructor fills on first use. The scalar FlatType comes from T as a value type and
 * supplies StorageID, the five type flags and DbType. The array type is derived from T separately,
 * and the array item type and item size are read off that array type's storage ID.
 */
using System;
using System.Data;

namespace CU.ShMem
  {
  public static class FlatTypeInfo<T>
    {
    public static readonly Type       SystemType;
    public static readonly FlatType   FlatType;
    public static readonly FlatType   ArrayType;
    public static readonly FlatType   ArrayItemType;
    public static readonly DbType     DbType;
    public static readonly byte       StorageID;
    public static readonly byte       ArrayItemSize;
    public static readonly bool       IsLongBased;
    public static readonly bool       IsDoubleBased;
    public static readonly bool       IsString;
    public static readonly bool       IsBlob;
    public static readonly bool       IsError;

    static FlatTypeInfo()
      {
      SystemType    = typeof(T);
      // StorageID is derived from this value, so it must be set
      // first.
      FlatType      = FlatType.FromSystemValueType<T>();
      StorageID     = FlatType.StorageID;
      ArrayType     = FlatType.FromSystemArrayType<T>();
      // Takes the array item type from ArrayType's StorageID, not from the scalar's.
      ArrayItemType = FlatType.ItemFromArray(ArrayType.StorageID);
      ArrayItemSize = FlatType.GetArrayItemSize(ArrayType.StorageID);
      IsLongBased   = FlatType.IsLongBased;
      IsDoubleBased = FlatType.IsDoubleBased;
      IsString      = FlatType.IsString;
      IsBlob        = FlatType.IsBlob;
      IsError       = FlatType.IsError;
      // DbType follows the scalar flat type, not the array type.
      DbType        = FlatType.ToDbType();
      }

    }
  }
