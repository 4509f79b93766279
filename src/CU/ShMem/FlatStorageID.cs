/*
 * Defines the one-byte storage type codes and converts them to and from CLR types, TypeCode
 * values, DbType values and names. The low four bits (AnyScalarMask) hold a scalar kind. Bit 16
 * marks an array of that scalar. The 32/64/96 field marks string, blob and error values, whose
 * items are bytes, and bit 128 marks arrays of block values or handles. ArrayFromItem and
 * ItemFromArray move between items and arrays by setting and masking these bits. The name lookup
 * is built at type initialization from ALL and GetName, so FromName finds only codes listed in
 * both.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CU.ShMem {

    /// <summary>
    /// Идентификатор типа хранения (на уровне флата). Целое от 0 до 255. Адресует тип в 
    /// примитивном байтовом коде.
    /// </summary>
    public struct FlatStorageID {

        /// <summary>
        /// Zero doubles as "no type": FromName, FromSystemValueType and FromSystemTypeCode return
        /// it when nothing matches, and IsAnyScalar excludes it.
        /// </summary>
        public const byte None = 0;
        public const byte Bool = 1;
        public const byte Byte = 2;
        public const byte Short = 3;
        public const byte Int = 4;
        public const byte Long = 5;
        public const byte Date = 6;
        public const byte DateTime = 7;
        public const byte Double = 8;
        public const byte FlatType = 14;
        /// <summary>
        /// HBlock fills the whole low nibble; ArrayFromItem maps it to VarArray (128 | 15), not to
        /// 16 | 15.
        /// </summary>
        public const byte HBlock = 15;

        /// <summary>
        /// AnyScalarMask selects the low nibble; the array and block masks live in the high nibble,
        /// which AnyArrayMask (240) selects as a whole.
        /// </summary>
        public const byte AnyScalarMask = 15;
        public const byte ScalarArrayMask = 16;
        public const byte StringValueMask = 32;
        public const byte BlobValueMask = 64;
        /// <summary>
        /// ErrorValueMask equals StringValueMask | BlobValueMask, so testing (id &amp;
        /// BlobValueMask) alone also matches Error (98 &amp; 64 = 64).
        /// </summary>
        public const byte ErrorValueMask = 96;
        public const byte BlockArrayMask = 128;
        public const byte AnyArrayMask = 240;

        /// <summary>
        /// Each scalar array is ScalarArrayMask | item, e.g. BoolArray 17 = 16 | 1, IntArray 20 =
        /// 16 | 4, FlatTypeArray 30 = 16 | 14; ItemFromArray recovers the item from the low nibble.
        /// </summary>
        public const byte BoolArray = 17;
        public const byte ByteArray = 18;
        public const byte ShortArray = 19;
        public const byte IntArray = 20;
        public const byte LongArray = 21;
        public const byte DateArray = 22;
        public const byte DateTimeArray = 23;
        public const byte DoubleArray = 24;
        public const byte FlatTypeArray = 30;

        /// <summary>
        /// String 34, Blob 66 and Error 98 are their value mask | Byte, which is why ItemFromArray
        /// reports Byte as their item; StringArray 162 and BlobArray 194 add BlockArrayMask to
        /// String and Blob, and VarArray 143 adds it to HBlock.
        /// </summary>
        public const byte String = 34;
        public const byte Blob = 66;
        public const byte Error = 98;
        public const byte VarArray = 143;
        public const byte StringArray = 162;
        public const byte BlobArray = 194;
        

        #region Type Extamination

        /// <summary>
        /// Must stay declared before ourTypeFromName: static initializers run in textual order, and
        /// constructNameToIDDict iterates this array, so it would be null if the order were
        /// swapped.
        /// </summary>
        private static readonly byte[] ourALL = constructALL();

        /// <summary>
        /// Lists the 26 named codes in constructALL's order; every call returns the same array
        /// instance.
        /// </summary>
        public static byte[] ALL { get {  return ourALL; } }
        public static bool IsNone(byte ftID) { return ftID == None; }
        public static bool IsBool(byte ftID) { return ftID == Bool; }
        public static bool IsByte(byte ftID) { return ftID == Byte; }
        public static bool IsShort(byte ftID) { return ftID == Short; }
        public static bool IsInt(byte ftID) { return ftID == Int; }
        public static bool IsLong(byte ftID) { return ftID == Long; }
        public static bool IsDate(byte ftID) { return ftID == Date; }
        public static bool IsDateTime(byte ftID) { return ftID == DateTime; }
        public static bool IsDouble(byte ftID) { return ftID == Double; }
        public static bool IsFlatType(byte ftID) { return ftID == FlatType; }
        
        /// <summary>
        /// Covers 0 through 8, so None counts as a simple value while FlatType (14) and HBlock (15)
        /// do not.
        /// </summary>
        public static bool IsSimpleValue(byte ftID) { return ftID <= Double; }

        /// <summary>
        /// Compares against the code ArrayFromItem builds; because unmatched items fall back to
        /// VarArray, IsArrayOf(VarArray, None) is also true.
        /// </summary>
        public static bool IsArrayOf(byte ftArrayID, byte ftItemID) { return ArrayFromItem(ftItemID) == ftArrayID; }
        public static bool IsBoolArray(byte ftID) { return ftID == BoolArray; }
        public static bool IsByteArray(byte ftID) { return ftID == ByteArray; }
        public static bool IsShortArray(byte ftID) { return ftID == ShortArray; }
        public static bool IsIntArray(byte ftID) { return ftID == IntArray; }
        public static bool IsLongArray(byte ftID) { return ftID == LongArray; }
        public static bool IsDateArray(byte ftID) { return ftID == DateArray; }
        public static bool IsDateTimeArray(byte ftID) { return ftID == DateTimeArray; }
        public static bool IsDoubleArray(byte ftID) { return ftID == DoubleArray; }
        public static bool IsFlatTypeArray(byte ftID) { return ftID == FlatTypeArray; }
        
        public static bool IsString(byte ftID) { return ftID == String; }
        public static bool IsBlob(byte ftID) { return ftID == Blob; }
        public static bool IsError(byte ftID) { return ftID == Error; }
        
        /// <summary>
        /// True for Bool through DateTime (1 to 7), Date included; Double is the only code
        /// IsDoubleBased accepts.
        /// </summary>
        public static bool IsLongBased(byte ftID) { return ((ftID >= Bool) && (ftID <= DateTime)); }
        public static bool IsDoubleBased(byte ftID) { return ftID == Double; }
        
        /// <summary>
        /// Any bit above the low nibble counts, so String, Blob and Error report true here along
        /// with every array code.
        /// </summary>
        public static bool IsArrayBased(byte ftID) { return (ftID & ~AnyScalarMask) != 0; }
        public static bool IsBlockValue(byte ftID) { return IsString(ftID) || IsBlob(ftID) || IsError(ftID); }
        /// <summary>
        /// For a byte this is the same test as IsArrayBased: String, Blob and Error count as arrays
        /// here, which keeps them out of IsAnyScalar.
        /// </summary>
        public static bool IsAnyArray(byte ftID) { return (ftID & AnyArrayMask) != 0; }
        /// <summary>
        /// Accepts 1 through 15, so FlatType, HBlock and the unnamed codes 9 to 13 all count as
        /// scalars.
        /// </summary>
        public static bool IsAnyScalar(byte ftID) { return (ftID != None) && !IsAnyArray(ftID); }
        /// <summary>
        /// Adds String, Blob and Error to the scalars; None, VarArray and the other array codes
        /// stay excluded.
        /// </summary>
        public static bool IsAnyValue(byte ftID) { return IsAnyScalar(ftID) || IsBlockValue(ftID); }
        
        /// <summary>
        /// Matches 16 to 31, i.e. codes whose high nibble holds only the ScalarArrayMask bit.
        /// </summary>
        public static bool IsScalarArray(byte ftID) { return (ftID & AnyArrayMask) == ScalarArrayMask; }
        public static bool IsStringArray(byte ftID) { return ftID == StringArray; }
        public static bool IsBlobArray(byte ftID) { return ftID == BlobArray;  }
        /// <summary>
        /// Only codes with bit 128 set; among the named codes, that is VarArray, StringArray and
        /// BlobArray.
        /// </summary>
        public static bool IsBlockArray(byte ftID) { return (ftID & BlockArrayMask) != 0; }
        public static bool IsVarArray(byte ftID) { return ftID == VarArray; }
        /// <summary>
        /// VarArray is not a value array, since its items are handles.
        /// </summary>
        public static bool IsValueArray(byte ftID) { return IsScalarArray(ftID) || IsStringArray(ftID) || IsBlobArray(ftID); }
        
        /// <summary>
        /// Формирует идентификатор массива с указанным элементом.
        /// </summary>
        /// <param name="itemFTID"></param>
        /// <returns></returns>
        public static byte ArrayFromItem(byte itemFTID) {
            // String, Blob and HBlock have dedicated array codes, and any other scalar gets
            // ScalarArrayMask set, e.g. Int 4 becomes 16 | 4 = 20 (IntArray). None, Error and
            // array codes fall to VarArray, so an array of arrays never gets a deeper code.
            switch(itemFTID) {
                case String:
                    return StringArray;
                case Blob:
                    return BlobArray;
                case HBlock:
                    return VarArray;
                default:
                    if(IsAnyScalar(itemFTID)) {
                        return (byte)(ScalarArrayMask | itemFTID);
                    } else {
                        return VarArray;
                    }
            }
        }

        /// <summary>
        /// Определяет тип элемента в массиве заданного типа.
        /// </summary>
        /// <param name="arrayTypeID"></param>
        /// <returns></returns>
        public static byte ItemFromArray(byte arrayTypeID) {
            // Scalar arrays drop the high nibble, e.g. DoubleArray 24 & 15 = 8 (Double); the
            // switch handles the block codes, and any other input, plain scalars included, yields
            // None.
            if(IsScalarArray(arrayTypeID)) {
                return (byte)(arrayTypeID & AnyScalarMask);
            } else switch(arrayTypeID) {
                // Strings, blobs and errors are read as arrays of bytes, which gives them an item
                // size of 1 in GetArrayItemSize.
                case String:
                    return Byte;
                case Blob:
                    return Byte;
                case Error:
                    return Byte;
                case StringArray:
                    return String;
                case BlobArray:
                    return Blob;
                case VarArray:
                    return HBlock;
                default:
                    return None;
            }
        }

        public static byte FromSystemValueType(Type systemType) {
            // Signed and unsigned integers of one width share a code, and Char maps to Short by
            // width; Type.GetTypeCode reports an enum by its underlying type, so enums map like
            // that integer.
            switch(Type.GetTypeCode(systemType)) {
                case TypeCode.Boolean:
                    return Bool;
                case TypeCode.Byte:
                    return Byte;
                case TypeCode.SByte:
                    return Byte;
                case TypeCode.Int16:
                    return Short;
                case TypeCode.UInt16:
                    return Short;
                case TypeCode.Char:
                    return Short;
                case TypeCode.Int32:
                    return Int;
                case TypeCode.UInt32:
                    return Int;
                case TypeCode.Int64:
                    return Long;
                case TypeCode.UInt64:
                    return Long;
                case TypeCode.Double:
                    return Double;
                case TypeCode.DateTime:
                    return DateTime;
                case TypeCode.String:
                    return String;
                default:
                    // Reached for TypeCode.Object and for unlisted codes such as Single and
                    // Decimal; matching is by exact type, so subclasses and nullable wrappers like
                    // int? yield None.
                    if(isType<Date>(systemType)) {
                        return Date;
                    } else if(isType<Error>(systemType)) {
                        return Error;
                    } else if(isType<byte[]>(systemType)) {
                        // byte[] is taken as a Blob value here, so FromSystemType never yields
                        // ByteArray for it.
                        return Blob;
                    } else if(isType<FlatHandle>(systemType)) {
                        return HBlock;
                    } else if(isType<FlatType>(systemType)) {
                        return FlatType;
                    } else {
                        return None;
                    }
            }
        }

        public static byte FromSystemValueType<T>() { return FromSystemValueType(typeof(T)); }

        public static byte FromSystemArrayType(Type itemSystemType) { return ArrayFromItem(FromSystemValueType(itemSystemType)); }

        public static byte FromSystemArrayType<TItem>() { return FromSystemArrayType(typeof(TItem)); }

        /// <summary>
        /// The element branch runs only when the value mapping fails. int[] gives None first, then
        /// its element Int gives IntArray 20. object[], float[] and int[][] give VarArray because
        /// their elements map to None, while byte[][] gives BlobArray because byte[] maps to Blob.
        /// </summary>
        public static byte FromSystemType(Type systemType) {
            byte ftid = FromSystemValueType(systemType);
            if((ftid == None) && systemType.IsArray) {
                Type itemType = systemType.GetElementType();
                if(itemType != null) ftid = FromSystemArrayType(itemType);
            }
            return ftid;
        }

        public static byte FromSystemType<T>() { return FromSystemType(typeof(T)); }

        /// <summary>
        /// Blob and ByteArray both map to byte[], and FromSystemType maps byte[] back to Blob.
        /// None, FlatType, HBlock, VarArray and FlatTypeArray return null.
        /// </summary>
        public static Type ToSystemType(byte ftID) {
            switch(ftID) {
                case Bool:
                    return typeof(bool);
                case Byte:
                    return typeof(byte);
                case Short:
                    return typeof(short);
                case Int:
                    return typeof(int);
                case Long:
                    return typeof(long);
                case Date:
                    return typeof(Date);
                case DateTime:
                    return typeof(DateTime);
                case Double:
                    return typeof(double);
                case String:
                    return typeof(string);
                case Blob:
                    return typeof(byte[]);
                case Error:
                    return typeof(Error);
                case BoolArray:
                    return typeof(bool[]);
                case ByteArray:
                    return typeof(byte[]);
                case ShortArray:
                    return typeof(short[]);
                case IntArray:
                    return typeof(int[]);
                case LongArray:
                    return typeof(long[]);
                case DateArray:
                    return typeof(Date[]);
                case DateTimeArray:
                    return typeof(DateTime[]);
                case DoubleArray:
                    return typeof(double[]);
                case StringArray:
                    return typeof(string[]);
                case BlobArray:
                    return typeof(byte[][]);
                default:
                    return null;
            }
        }

        public static byte GetArrayItemSize(byte arrayTypeID) {
            // Maps the code to its item first: IntArray gives Int and 4 bytes, String gives Byte
            // and 1, StringArray gives String and 8, VarArray gives HBlock and 8. A non-array code
            // gives None and therefore 8.
            return getItemSizeInArray(ItemFromArray(arrayTypeID));
        }

        private static byte getItemSizeInArray(byte itemTypeID) {
            switch(itemTypeID) {
                case Bool:
                case Byte:
                case Error:
                    return 1;
                case Short:
                    return 2;
                case Int:
                case Date:
                case FlatType:
                    return 4;
                default: //None, Long, DateTime, Double, anyValue, anyArray
                    return 8;
            }
        }

        /// <summary>
        /// Exact type equality; derived types never match.
        /// </summary>
        private static bool isType<T>(Type t) { return t == typeof(T); }

        /// <summary>
        /// None maps to DBNull; Date, FlatType, HBlock, Blob, Error and every array code fall to
        /// Object.
        /// </summary>
        public static TypeCode ToSystemTypeCode(byte ftID) {
            switch(ftID) {
                case None:
                    return TypeCode.DBNull;
                case Bool:
                    return TypeCode.Boolean;
                case Byte:
                    return TypeCode.Byte;
                case Short:
                    return TypeCode.Int16;
                case Int:
                    return TypeCode.Int32;
                case Long:
                    return TypeCode.Int64;
                case DateTime:
                    return TypeCode.DateTime;
                case Double:
                    return TypeCode.Double;
                case String:
                    return TypeCode.String;
                default:
                    return TypeCode.Object;
            }
        }

        /// <summary>
        /// Narrower than FromSystemValueType: SByte, unsigned types and Char are not listed here
        /// and return None.
        /// </summary>
        public static byte FromSystemTypeCode(TypeCode typeCode) {
            switch(typeCode) {
                case TypeCode.Boolean:
                    return Bool;
                case TypeCode.Byte:
                    return Byte;
                case TypeCode.Int16:
                    return Short;
                case TypeCode.Int32:
                    return Int;
                case TypeCode.Int64:
                    return Long;
                case TypeCode.DateTime:
                    return DateTime;
                case TypeCode.Double:
                    return Double;
                case TypeCode.String:
                    return String;
                default:
                    return None;
            }
        }

        /// <summary>
        /// Several database types share one code: Currency, Decimal, Single and VarNumeric become
        /// Double; Guid and Xml become String; Time and DateTime2 become DateTime; DateTimeOffset
        /// becomes Long; Object becomes None.
        /// </summary>
        public static byte FromDbType(DbType dbType) {
            switch(dbType) {
                case DbType.AnsiString: return String;
                case DbType.Binary: return Blob;
                case DbType.Byte: return Byte;
                case DbType.Boolean: return Bool;
                case DbType.Currency: return Double;
                case DbType.Date: return Date;
                case DbType.DateTime: return DateTime;
                case DbType.Decimal: return Double;
                case DbType.Double: return Double;
                case DbType.Guid: return String;
                case DbType.Int16: return Short;
                case DbType.Int32: return Int;
                case DbType.Int64: return Long;
                case DbType.Object: return None;
                case DbType.SByte: return Byte;
                case DbType.Single: return Double;
                case DbType.String: return String;
                case DbType.Time: return DateTime;
                case DbType.UInt16: return Short;
                case DbType.UInt32: return Int;
                case DbType.UInt64: return Long;
                case DbType.VarNumeric: return Double;
                case DbType.AnsiStringFixedLength: return String;
                case DbType.StringFixedLength: return String;
                case DbType.Xml: return String;
                case DbType.DateTime2: return DateTime;
                case DbType.DateTimeOffset: return Long;
                default: return None;
            }
        }

        /// <summary>
        /// Not the inverse of FromDbType: Error, every array code and any code outside the listed
        /// scalars, String and Blob become DbType.Object.
        /// </summary>
        public static DbType ToDbType(byte ftID) {
            switch(ftID) {
                case Bool: return DbType.Boolean;
                case Byte: return DbType.Byte;
                case Short: return DbType.Int16;
                case Int: return DbType.Int32;
                case Long: return DbType.Int64;
                case Date: return DbType.Date;
                case DateTime: return DbType.DateTime;
                case Double: return DbType.Double;
                case String: return DbType.String;
                case Blob: return DbType.Binary;
                case Error: return DbType.Object;
                default: return DbType.Object;
            }
        }


        /// <summary>
        /// Names match the constant identifiers and are the keys FromName looks up; a code without
        /// a case returns "Unknown".
        /// </summary>
        public static string GetName(byte ftID) {
            switch(ftID) {
                case None:
                    return "None";
                case Bool:
                    return "Bool";
                case Byte:
                    return "Byte";
                case Short:
                    return "Short";
                case Int:
                    return "Int";
                case Long:
                    return "Long";
                case Date:
                    return "Date";
                case DateTime:
                    return "DateTime";
                case Double:
                    return "Double";
                case FlatType:
                    return "FlatType";
                case HBlock:
                    return "HBlock";
                case String:
                    return "String";
                case Blob:
                    return "Blob";
                case Error:
                    return "Error";
                case BoolArray:
                    return "BoolArray";
                case ByteArray:
                    return "ByteArray";
                case ShortArray:
                    return "ShortArray";
                case IntArray:
                    return "IntArray";
                case LongArray:
                    return "LongArray";
                case DateArray:
                    return "DateArray";
                case DateTimeArray:
                    return "DateTimeArray";
                case DoubleArray:
                    return "DoubleArray";
                case FlatTypeArray:
                    return "FlatTypeArray";
                case StringArray:
                    return "StringArray";
                case BlobArray:
                    return "BlobArray";
                case VarArray:
                    return "VarArray";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// On a miss, TryGetValue leaves ftID at 0, so an unknown name returns None, just as "None"
        /// does. Matching ignores case, so "intarray" gives 20. A null name makes the dictionary
        /// throw ArgumentNullException.
        /// </summary>
        public static byte FromName(string flatTypeName) {
            byte ftID;
            ourTypeFromName.TryGetValue(flatTypeName, out ftID);
            return ftID;
        }

        /// <summary>
        /// Built during type initialization from ourALL, which must already be assigned at that
        /// point.
        /// </summary>
        private static Dictionary<string, byte> ourTypeFromName = constructNameToIDDict(ourALL);

        /// <summary>
        /// FromName can resolve only the codes listed here, even though other codes work elsewhere.
        /// </summary>
        private static byte[] constructALL() {
            return new byte[] {
                                  None, Bool, Byte, Short, Int, Long, 
                                  Date, DateTime, Double,FlatType, HBlock, String, Blob, Error,
                                  BoolArray, ByteArray, ShortArray, IntArray, LongArray,
                                  DateArray, DateTimeArray, DoubleArray, FlatTypeArray,
                                  VarArray, StringArray, BlobArray
                              };
        }

        private static Dictionary<string, byte> constructNameToIDDict(byte[] idArray) {
            var dict = new Dictionary<string, byte>(System.StringComparer.InvariantCultureIgnoreCase);
            // Add throws on a duplicate key, so two listed codes sharing a name would fail type
            // initialization, e.g. two codes that both lack a GetName case and both map to
            // "Unknown".
            foreach(var ftID in idArray) dict.Add(GetName(ftID), ftID);
            return dict;
        }

        #endregion
    }

}
