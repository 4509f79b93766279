/*
 * Packs a flat value's type into a single byte that can be stored in shared memory. The low four
 * bits hold the item type, the next two the item size as a power of two, then come a block-item
 * flag and an array flag. The constructor packs these fields with join, and the properties unpack
 * them. Static aliases name each supported scalar and array type, and the conversion methods map
 * .NET types to these aliases and back. Equality compares the whole byte.
 */
using System;

namespace CU.ShMem
{
    /// <summary>
    /// Underlying type for all flat objects.
    /// Since this type does not refer to any .NET type and the representation
    /// Must be invariant in time and .NET version (since it can be stored
    /// in the shared memory file), we need to provide an auxiliary mapping layer.
    /// </summary>
    internal struct XFlatType
    {
        #region Construct
        /// <summary>
        /// Bit layout: 0x0F item type, 0x30 size ID, 0x40 block-item flag, 0x80 array flag.
        /// </summary>
        public readonly byte ID;

        private const int IsArrayMask = 0x80;
        private const int IsBlockItemMask = 0x40;

        /// <summary>
        /// The defaults give an 8-byte scalar without the block-item flag; the type and size IDs
        /// must fit in four and two bits, or extract will not return what was passed in.
        /// </summary>
        public XFlatType(EXItemTypeID valueTypeID, EXItemSizeID itemSizeID = EXItemSizeID.Size8, bool isBlockItem = false, bool isArray = false)
        {
            ID = join(valueTypeID, itemSizeID, isBlockItem, isArray);
        }
        /// <summary>
        /// Takes a raw byte as it is, for example one read back from a file, with no validation.
        /// </summary>
        public XFlatType(byte id)
        {
            ID = id;
        }
        #endregion

        #region Public
        public EXItemTypeID ItemTypeID => extractValueTypeID(ID);
        public EXItemSizeID ItemSizeID => extractItemSizeID(ID);
        /// <summary>
        /// Computed as 1 &lt;&lt; size ID; since the size ID has two bits, ItemSize is 1, 2, 4 or
        /// 8.
        /// </summary>
        public Int32 ItemSize => getSize(ItemSizeID);
        public bool IsArray => extractIsArray(ID);
        public bool IsBlockItem => extractIsBlockItem(ID);
        /// <summary>
        /// Compares the whole byte, so a scalar never equals its array form, and differences in
        /// size or flags also count.
        /// </summary>
        public bool Is(XFlatType t) => (ID == t.ID);
        #endregion

        #region Value Type Aliases
        /// <summary>
        /// None is declared first because forceIsArray and IsNone compare against it, and static
        /// fields initialize in textual order.
        /// </summary>
        public static readonly XFlatType None   = new XFlatType(EXItemTypeID.None);
        public static readonly XFlatType Bool   = new XFlatType(EXItemTypeID.Bool, EXItemSizeID.Size1);
        public static readonly XFlatType Byte   = new XFlatType(EXItemTypeID.Byte, EXItemSizeID.Size1);
        public static readonly XFlatType Short  = new XFlatType(EXItemTypeID.Short, EXItemSizeID.Size2);
        public static readonly XFlatType Int    = new XFlatType(EXItemTypeID.Int, EXItemSizeID.Size4);
        public static readonly XFlatType Long   = new XFlatType(EXItemTypeID.Long, EXItemSizeID.Size8);
        public static readonly XFlatType Date   = new XFlatType(EXItemTypeID.Date, EXItemSizeID.Size4);
        public static readonly XFlatType DateTime = new XFlatType(EXItemTypeID.DateTime, EXItemSizeID.Size8);
        public static readonly XFlatType Double = new XFlatType(EXItemTypeID.Double, EXItemSizeID.Size8);
        public static readonly XFlatType FlatType = new XFlatType(EXItemTypeID.FlatType, EXItemSizeID.Size1);
        /// <summary>
        /// Blob, String, Error and Var are the only aliases with the block-item flag set.
        /// </summary>
        public static readonly XFlatType Blob   = new XFlatType(EXItemTypeID.Blob, EXItemSizeID.Size8, true);
        public static readonly XFlatType String = new XFlatType(EXItemTypeID.String, EXItemSizeID.Size8, true);
        public static readonly XFlatType Error  = new XFlatType(EXItemTypeID.Error, EXItemSizeID.Size8, true);
        public static readonly XFlatType Var    = new XFlatType(EXItemTypeID.Var, EXItemSizeID.Size8, true);
        #endregion

        #region Array Type Array Aliases
        /// <summary>
        /// These must follow the scalar aliases, because ToArray reads them during static
        /// initialization and a field not yet initialized still holds its default value.
        /// </summary>
        public static readonly XFlatType BoolArray   = Bool.ToArray();
        public static readonly XFlatType ByteArray   = Byte.ToArray();
        public static readonly XFlatType ShortArray  = Short.ToArray();
        public static readonly XFlatType IntArray    = Int.ToArray();
        public static readonly XFlatType LongArray   = Long.ToArray();
        public static readonly XFlatType DateArray   = Date.ToArray();
        public static readonly XFlatType DateTimeArray = DateTime.ToArray();
        public static readonly XFlatType DoubleArray = Double.ToArray();
        public static readonly XFlatType FlatTypeArray = FlatType.ToArray();
        public static readonly XFlatType BlobArray   = Blob.ToArray();
        public static readonly XFlatType StringArray = String.ToArray();
        public static readonly XFlatType ErrorArray  = Error.ToArray();
        public static readonly XFlatType VarArray    = Var.ToArray();
        #endregion

        #region All Types
        /// <summary>
        /// Holds 27 entries: None, the 13 scalar types, and their 13 array forms in the same order.
        /// </summary>
        public static readonly XFlatType[] All = new XFlatType[]
        {
            None,
            Bool,   Byte,   Short,  Int,    Long,   Date,   DateTime,   Double,   FlatType,    Blob,   String,   Error,  Var,
            BoolArray,   ByteArray,  ShortArray,   IntArray,  LongArray,  DateArray, DateTimeArray,   DoubleArray,   FlatTypeArray, BlobArray, StringArray, ErrorArray, VarArray,
        };

        #endregion

        #region Debug
        private static string ToItemTypeString(EXItemTypeID id) => Enum.GetName(typeof(EXItemTypeID), id);
        private static string ToArrayTypeString(EXItemTypeID id) => id == EXItemTypeID.None ? "VarArray" : ToItemTypeString(id) + "Array";
        #endregion

        #region ToSting
        /// <summary>
        /// Arrays print as the item type name plus "Array", for example IntArray; the names come
        /// from the EXItemTypeID enum.
        /// </summary>
        public override string ToString()
        {
            if (IsArray)
                return ToArrayTypeString(ItemTypeID);
            else
                return ToItemTypeString(ItemTypeID);
        }
        #endregion

        #region Value Type Conversion
        private static bool isType<T>(Type t)
        {
            return (t == typeof(T));
        }

        /// <summary>
        /// Signed and unsigned integers of the same width share an alias, and Char maps to Short,
        /// so the mapping is not reversible: ToValueType returns the signed type. Enums map through
        /// their underlying type, as reported by Type.GetTypeCode. Types with no case, such as
        /// float or decimal, end up as None.
        /// </summary>
        public static XFlatType FromValueType(Type t)
        {
            switch(Type.GetTypeCode(t))
            {
                case TypeCode.Boolean:  return Bool;
                case TypeCode.Byte:     return Byte;
                case TypeCode.SByte:    return Byte;
                case TypeCode.Int16:    return Short;
                case TypeCode.UInt16:   return Short;
                case TypeCode.Char:     return Short;
                case TypeCode.Int32:    return Int;
                case TypeCode.UInt32:   return Int;
                case TypeCode.Int64:    return Long;
                case TypeCode.UInt64:   return Long;
                case TypeCode.Double:   return Double;
                case TypeCode.DateTime: return DateTime;
                case TypeCode.String:   return String;

                // byte[] and the custom types report TypeCode.Object, so they are matched here by
                // exact type, and derived types do not match.
                default:
                    if (isType<Date>(t)) return Date;
                    if (isType<Error>(t)) return Error;
                    // Reached only when this method is called directly: FromType sends byte[]
                    // through FromArrayType, which yields ByteArray.
                    if (isType<byte[]>(t)) return Blob;
                    if (isType<FlatHandle>(t)) return Var;
                    if (isType<FlatType>(t)) return FlatType;
                    return None;
            }
        }

        /// <summary>
        /// Reads only the item type bits, so the array flag is ignored; ToType handles arrays.
        /// </summary>
        public static Type ToValueType(XFlatType t)
        {
            switch(t.ItemTypeID)
            {
                case EXItemTypeID.None:   return null;
                case EXItemTypeID.Bool:   return typeof(bool);
                case EXItemTypeID.Byte:   return typeof(byte);
                case EXItemTypeID.Short:  return typeof(short);
                case EXItemTypeID.Int:    return typeof(Int32);
                case EXItemTypeID.Long:   return typeof(Int64);
                case EXItemTypeID.Date:   return typeof(Date);
                case EXItemTypeID.DateTime: return typeof(DateTime);
                case EXItemTypeID.Double:  return typeof(double);
                case EXItemTypeID.FlatType: return typeof(XFlatType);
                case EXItemTypeID.Blob:   return typeof(byte[]);
                case EXItemTypeID.String: return typeof(string);
                case EXItemTypeID.Error:  return typeof(Error);
                case EXItemTypeID.Var:    return typeof(FlatHandle);
                default:  return null;
            }
        }

        /// <summary>
        /// An unsupported element type gives None, since forceIsArray leaves None unchanged.
        /// </summary>
        public static XFlatType FromArrayType(Type tItem)
        {
            return FromValueType(tItem).ToArray();
        }

        /// <summary>
        /// As in ToValueType, the array flag is not checked; Blob's element type is byte[], which
        /// makes its array type byte[][].
        /// </summary>
        public static Type ToArrayType(XFlatType t)
        {
            switch(t.ItemTypeID)
            {
                case EXItemTypeID.None:   return null;
                case EXItemTypeID.Bool:   return typeof(bool[]);
                case EXItemTypeID.Byte:   return typeof(byte[]);
                case EXItemTypeID.Short:  return typeof(short[]);
                case EXItemTypeID.Int:    return typeof(Int32[]);
                case EXItemTypeID.Long:   return typeof(Int64[]);
                case EXItemTypeID.Date:   return typeof(Date[]);
                case EXItemTypeID.DateTime: return typeof(DateTime[]);
                case EXItemTypeID.Double:  return typeof(double[]);
                case EXItemTypeID.FlatType: return typeof(XFlatType[]);
                case EXItemTypeID.Blob:   return typeof(byte[][]);
                case EXItemTypeID.String: return typeof(string[]);
                case EXItemTypeID.Error:  return typeof(Error[]);
                case EXItemTypeID.Var:    return typeof(FlatHandle[]);
                default:  return null;
            }
        }

        /// <summary>
        /// For example, int[] is an array, so its element type int gives Int and then IntArray,
        /// while string gives String directly.
        /// </summary>
        public static XFlatType FromType(Type t)
        {
            if (t.IsArray)
                return FromArrayType(t.GetElementType());
            else
                return FromValueType(t);
        }

        public static Type ToType(XFlatType t)
        {
            if (t.IsArray)
                return ToArrayType(t);
            else
                return ToValueType(t);
        }
        #endregion

        #region Array/Non-Array Conversion
        private XFlatType ToArray() => forceIsArray(this, true);
        private XFlatType FromArray() => forceIsArray(this, false);
        /// <summary>
        /// Keeps the item type, size and block flag and only sets or clears the array bit; None
        /// stays None, so None has no array form.
        /// </summary>
        private static XFlatType forceIsArray(XFlatType typeID, bool isArray)
        {
            if (typeID.IsNone)
                return None;

            return new XFlatType(
                typeID.ItemTypeID,
                typeID.ItemSizeID,
                typeID.IsBlockItem,
                isArray
                );
        }
        #endregion

        #region Debug Access
        /// <summary>
        /// Each test is an exact byte match against one alias, made through Is.
        /// </summary>
        public bool IsNone => Is(None);
        public bool IsBool  => Is(Bool);
        public bool IsByte  => Is(Byte);
        public bool IsShort => Is(Short);
        public bool IsInt  => Is(Int);
        public bool IsLong  => Is(Long);
        public bool IsDate  => Is(Date);
        public bool IsDateTime  => Is(DateTime);
        public bool IsDouble  => Is(Double);
        public bool IsFlatType  => Is(FlatType);
        public bool IsBlob  => Is(Blob);
        public bool IsString  => Is(String);
        public bool IsError  => Is(Error);
        public bool IsVar  => Is(Var);
        public bool IsBoolArray  => Is(BoolArray);
        public bool IsByteArray  => Is(ByteArray);
        public bool IsShortArray  => Is(ShortArray);
        public bool IsIntArray  => Is(IntArray);
        public bool IsLongArray  => Is(LongArray);
        public bool IsDateArray  => Is(DateArray);
        public bool IsDateTimeArray  => Is(DateTimeArray);
        public bool IsDoubleArray  => Is(DoubleArray);
        public bool IsTypeIDArray  => Is(FlatTypeArray);
        public bool IsBlobArray  => Is(BlobArray);
        public bool IsStringArray  => Is(StringArray);
        public bool IsErrorArray  => Is(ErrorArray);
        public bool IsVarArray  => Is(VarArray);
        #endregion

        #region Id Join/Extract
        /// <summary>
        /// The masks 0x0F and (&gt;&gt; 4) &amp; 0x03 mirror the shifts in join, so an ID with the
        /// array flag set still yields the same item type, because 0x80 lies outside both masks.
        /// </summary>
        private static EXItemTypeID extractValueTypeID(byte flatTypeID) => (EXItemTypeID)(flatTypeID & 0x0F);
        private static int joinValueTypeID(EXItemTypeID valueTypeID) => (int)valueTypeID;    
        private static EXItemSizeID extractItemSizeID(byte flatTypeID) => (EXItemSizeID)((flatTypeID >> 4) & 0x03);
        private static int joinItemSizeID(EXItemSizeID sizeID) => ((int)sizeID) << 4;
        private static int getSize(EXItemSizeID sizeID) => (1 << (int)sizeID);
        private static bool extractIsArray(byte flatTypeID) => (flatTypeID & IsArrayMask) != 0;
        private static int joinIsArray(bool isArray) => (isArray) ? IsArrayMask : 0;
        private static bool extractIsBlockItem(byte flatTypeID) => (flatTypeID & IsBlockItemMask) != 0;
        private static int joinIsBlockItem(bool isBlockItem) => (isBlockItem) ? IsBlockItemMask : 0;
        /// <summary>
        /// ORs the four parts together; because they occupy disjoint bits, each extract function
        /// recovers its part as long as the type and size IDs are in range.
        /// </summary>
        private static byte join(EXItemTypeID valueTypeID, EXItemSizeID itemSizeID, bool isBlockItem, bool isArray)
        {
            return (byte)(joinValueTypeID(valueTypeID) | joinItemSizeID(itemSizeID) | joinIsBlockItem(isBlockItem) | joinIsArray(isArray));
        }
        #endregion
    }
}
