/*
 * Models a closed set of value types as shared singleton descriptors, each pairing a DLTypeID with
 * a short and long name, the CLR type that holds such values and, for typed arrays, the item type
 * descriptor. Descriptors are found by id through a switch and by name through a lazily built
 * case-insensitive dictionary over All. By CLR type, reflection checks first split array-like
 * types from scalars. Every lookup returns the same static instances and Equals is not overridden,
 * so types compare by reference, which IsArrayOf relies on. Write emits the short name, which
 * TryRead and TryParse map back through the same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CU;

namespace DORLABEX.Core
{
	/// <summary>
	/// DORLABEX type, a wrapper around DLTypeID.
	/// </summary>
    public class DLType
    {
		//Fields
		//__________________________________________________
		//
	 	public readonly DLTypeID      ID;
		/// <summary>
		/// Null for the Null and Unsupported descriptors; otherwise the CLR type or interface that
		/// values of this type are stored as.
		/// </summary>
		public readonly Type          SystemType;
		public readonly string        ShortName;
		public readonly string        LongName;
		/// <summary>
		/// Set only for typed arrays; the untyped VarArray and all scalars keep null, which
		/// IsTypedArray tests.
		/// </summary>
		public readonly DLType        ArrayItemType;

		//Instances
		//__________________________________________________
		//
		public static readonly DLType Unsupported   = new DLType(DLTypeID.Unsupported, "?");
		/// <summary>
		/// Static fields initialize in textual order, so each scalar must stay above the array
		/// types built from it; moving BoolArray above Bool would pass a null item type, and
		/// reading its ShortName would throw and fail the type initializer.
		/// </summary>
		public static readonly DLType Null          = new DLType(DLTypeID.Null    , "Null");
		//
		public static readonly DLType Type          = new DLType(DLTypeID.Type    , "DLT", "DLType");
		//
		public static readonly DLType Bool          = new DLType(DLTypeID.Bool    , "F", "Flag");
		public static readonly DLType Byte          = new DLType(DLTypeID.Byte    , "B", "Byte");
		public static readonly DLType Int           = new DLType(DLTypeID.Int     , "I", "Int");
		public static readonly DLType Long          = new DLType(DLTypeID.Long    , "L", "Long");
		public static readonly DLType Double        = new DLType(DLTypeID.Double  , "N", "Double");
		public static readonly DLType String        = new DLType(DLTypeID.String  , "T", "Text");
		public static readonly DLType Date          = new DLType(DLTypeID.Date    , "DO", "DateOnly");
		public static readonly DLType DateTime      = new DLType(DLTypeID.DateTime, "DT", "DateTime");
		public static readonly DLType Error         = new DLType(DLTypeID.Error   , "E", "Error");
		//
		public static readonly DLType Field         = new DLType(DLTypeID.Field    , "DLF", "DLField");
		public static readonly DLType Record        = new DLType(DLTypeID.Record   , "DLR", "DLRecord");
		public static readonly DLType RecordSet     = new DLType(DLTypeID.RecordSet, "DLRS" , "DLRecordSet");
		//
		public static readonly DLType VarArray      = new DLType(DLTypeID.Array, "*", "DLVarArray");
		//
		public static readonly DLType BoolArray     = new DLType(DLTypeID.BoolArray  , Bool    );
		/// <summary>
		/// Names derive from the item type: ByteArray gets "B*" and "ByteArray", IntArray gets "I*"
		/// and "IntArray", and BoolArray becomes "F*" and "FlagArray" because Bool is named Flag.
		/// </summary>
		public static readonly DLType ByteArray     = new DLType(DLTypeID.ByteArray  , Byte    );
		public static readonly DLType IntArray      = new DLType(DLTypeID.IntArray   , Int     );
		public static readonly DLType LongArray     = new DLType(DLTypeID.LongArray  , Long    );
		public static readonly DLType DoubleArray   = new DLType(DLTypeID.DoubleArray, Double  );
		public static readonly DLType StringArray   = new DLType(DLTypeID.StringArray, String  );
		public static readonly DLType DateArray     = new DLType(DLTypeID.DateArray  , Date    );
		public static readonly DLType DateTimeArray = new DLType(DLTypeID.DateTimeArray, DateTime);
		public static readonly DLType ErrorArray    = new DLType(DLTypeID.ErrorArray , Error    );
		//
		public static readonly DLType TypeArray     = new DLType(DLTypeID.TypeArray, Type);
		public static readonly DLType FieldArray    = new DLType(DLTypeID.FieldArray, Field);
		public static readonly DLType RecordArray   = new DLType(DLTypeID.RecordArray, Record);
		public static readonly DLType RecordSetArray= new DLType(DLTypeID.RecordSetArray, RecordSet);

		/// <summary>
		/// Order matters: when two types share a name, ByName keeps the first one listed.
		/// Unsupported is not listed, so "?" is not found by name.
		/// </summary>
		static readonly DLType[] All = new DLType[]
		{ Null, Bool, Byte, Int, Long, Double, String, Date, DateTime, Error, Type, Field, Record, RecordSet,
		  VarArray, BoolArray, ByteArray, IntArray, LongArray, DoubleArray, StringArray, DateArray, DateTimeArray, ErrorArray,
		  TypeArray, FieldArray, RecordArray, RecordSetArray};

		//Construction
		//__________________________________________________
		//
		DLType(DLTypeID id, string shortName, string longName = null)
		{
			ID        = id;
			ShortName = shortName;
			// A single name serves as both, so Null and Unsupported have equal short and long
			// names.
			LongName  = longName ?? shortName;
			ArrayItemType = null;
			SystemType = toSystemType(id);
		}
		//
		DLType(DLTypeID id, DLType itemType, string shortName = null, string longName = null)
		{
			ID = id;
			// Derived names apply only when none are passed, which holds for every array declared
			// here.
			ShortName = shortName??(itemType.ShortName+"*");
			LongName  = longName ??(itemType.LongName + "Array");
			ArrayItemType = itemType;
			SystemType    = toSystemType(id);
		}
		//
		static Dictionary<string, DLType> ourByName = null;
		//
		public static Dictionary<string, DLType> ByName { get => getByName(); }
		//
		static Dictionary<string, DLType> getByName()
		{
			// Built on first access, when all static fields already exist, so All is complete
			// here.
			if(ourByName == null)
			{
				// Ignoring case lets "int", "I" and "i" all resolve to Int.
				ourByName = new Dictionary<string, DLType>(StringComparer.OrdinalIgnoreCase);
				foreach(var t in All)
				{
					// The ContainsKey checks keep Add from throwing ArgumentException when a
					// type's long name equals its short name, as for Null.
					if(!ourByName.ContainsKey(t.ShortName)) { ourByName.Add(t.ShortName, t); }
					if(!ourByName.ContainsKey(t.LongName )) { ourByName.Add(t.LongName , t); }
				}
			}
			return ourByName;
		}
		//
		public static DLType FromTypeID(DLTypeID typeID)
		{
			// Every listed id maps to its singleton; Unsupported, or any value outside the listed
			// cases, maps to Unsupported rather than null.
			switch(typeID)
			{
			case DLTypeID.Null       : return Null;
			//
			case DLTypeID.Bool       : return Bool;
			case DLTypeID.Byte       : return Byte;
			case DLTypeID.Int        : return Int;
			case DLTypeID.Long       : return Long;
			case DLTypeID.Double     : return Double;
			case DLTypeID.String     : return String;
			case DLTypeID.Date       : return Date;
			case DLTypeID.DateTime   : return DateTime;
			case DLTypeID.Error      : return Error;
			//
			case DLTypeID.Type       : return Type;
			case DLTypeID.Field      : return Field;
			case DLTypeID.Record     : return Record;
			case DLTypeID.RecordSet  : return RecordSet;
			//
			case DLTypeID.Array      : return VarArray;
			case DLTypeID.TypeArray  : return TypeArray;
			//
			case DLTypeID.BoolArray  : return BoolArray;
			case DLTypeID.ByteArray  : return ByteArray;
			case DLTypeID.IntArray   : return IntArray;
			case DLTypeID.LongArray  : return LongArray;
			case DLTypeID.DoubleArray: return DoubleArray;
			case DLTypeID.StringArray: return StringArray;
			case DLTypeID.DateArray  : return DateArray;
			case DLTypeID.DateTimeArray: return DateTimeArray;
			//
			case DLTypeID.ErrorArray : return ErrorArray;
			case DLTypeID.FieldArray : return FieldArray;
			case DLTypeID.RecordArray: return RecordArray;
			//
			case DLTypeID.RecordSetArray: return RecordSetArray;
			case DLTypeID.Unsupported:
			default                  : return Unsupported;
			}
		}
		//
		public static DLType FromSystemType(Type t)
		{
			// Array-like types are tested first, so a List<int> satisfies IList and becomes
			// IntArray, whereas string, which is enumerable but not an IList, goes to the scalar
			// branch and becomes String.
			if(!isArray(t)) { return fromNonArrayType(t); }
			else            { return fromArrayType   (t); }
		}
		//
		public static DLType FromValue(Object value)
		{
			// A null value maps to the Null descriptor, so IsSupportedValue(null) is true; a
			// non-null value maps by its runtime type, not its declared type.
			if(value != null) { return FromSystemType(value.GetType()); }
			else              { return Null; }
		}
		//
		public static DLType FromName(string typeName)
		{
			// Unknown names give Unsupported rather than null, and a null typeName makes the
			// dictionary throw ArgumentNullException.
			if(!ByName.TryGetValue(typeName, out var result)) { result = Unsupported; }
			return result;
		}
		//
		public static bool IsSupportedSystemType(Type t) { return FromSystemType(t) != null; }

		/// <summary>
		/// These test for null, matching FromSystemType's null for unmapped scalars; any array or
		/// IList maps at least to VarArray, so every such type counts as supported.
		/// </summary>
		public static bool IsSupportedValue     (Object value) { return FromValue(value) != null; }
		//
		//Resolution - systemType & Type checks
		//__________________________________________________
		//
		static Type toSystemType(DLTypeID id)
		{
			switch(id)
			{
			case DLTypeID.Null       : return null;
			//
			case DLTypeID.Type       : return typeof(DLType);
			//
			case DLTypeID.Bool       : return typeof(bool);
			case DLTypeID.Byte       : return typeof(byte);
			case DLTypeID.Int        : return typeof(int);
			case DLTypeID.Long       : return typeof(long);
			case DLTypeID.Double     : return typeof(double);
			case DLTypeID.String     : return typeof(string);
			case DLTypeID.Date       : return typeof(Date);
			case DLTypeID.DateTime   : return typeof(DateTime);
			case DLTypeID.Error      : return typeof(Error);
			//
			case DLTypeID.Field      : return typeof(IDLField);
			case DLTypeID.Record     : return typeof(IDLRecord);
			case DLTypeID.RecordSet  : return typeof(IDLRecordSet);
			//
			case DLTypeID.Array      : return typeof(IDLVarArray);
			//
			case DLTypeID.TypeArray  : return typeof(IDLArrayT<DLType>);
			//
			case DLTypeID.BoolArray  : return typeof(IDLArrayT<bool>   );
			case DLTypeID.ByteArray  : return typeof(IDLArrayT<byte>   );
			case DLTypeID.IntArray   : return typeof(IDLArrayT<int>    );
			case DLTypeID.LongArray  : return typeof(IDLArrayT<long>   );
			case DLTypeID.DoubleArray: return typeof(IDLArrayT<double> );
			case DLTypeID.StringArray: return typeof(IDLArrayT<string> );
			case DLTypeID.DateArray  : return typeof(IDLArrayT<Date>   );
			case DLTypeID.DateTimeArray:return typeof(IDLArrayT<DateTime> );
			//
			case DLTypeID.ErrorArray : return typeof(IDLArrayT<Error>  );
			case DLTypeID.FieldArray : return typeof(IDLArrayT<IDLField>);
			case DLTypeID.RecordArray: return typeof(IDLArrayT<IDLRecord>);
			case DLTypeID.RecordSetArray:return typeof(IDLArrayT<IDLRecordSet>);
			//
			case DLTypeID.Unsupported:
			default                  : return null;
			}
		}
		//
		static bool isType          <T>(Type t)   { return t == typeof(T); }
		//
		static bool implementsInterface<TInterface>(Type t) { return typeof(TInterface).IsAssignableFrom(t); }
		//
		static bool isField     (Type t) { return implementsInterface<IDLField     >(t); }
		static bool isField_bak (Type t) { return implementsInterface<IDLField_bak >(t); }

		static bool isRecord    (Type t) { return implementsInterface<IDLRecord    >(t); }
		static bool isRecord_bak(Type t) { return implementsInterface<IDLRecord_bak>(t); }

		static bool isRecordSet    (Type t) { return implementsInterface<IDLRecordSet    >(t); }
		static bool isRecordSet_bak(Type t) { return implementsInterface<IDLRecordSet_bak>(t); }

		static bool isEnumerable (Type t) { return implementsInterface<IEnumerable  >(t); }
		//
		static bool isEnumerableT<TItem>(Type t) { return implementsInterface<IEnumerable<TItem>>(t); }
		//
		static bool isList       (Type t) { return implementsInterface<IList        >(t); }
		static bool isListT      <TItem>(Type t) { return implementsInterface<IList<TItem> >(t); }

		static bool isDLVarArray(Type t) { return implementsInterface<IDLVarArray>(t); }
		static bool isDLVarArray_bak(Type t) { return implementsInterface<IDLVarArray_bak>(t); }
		//
		static bool isDLArrayOf   <TItem>(Type t) { return implementsInterface<IDLArrayT    <TItem>>(t); }
		static bool isDLArrayOf_bak<TItem>(Type t) { return implementsInterface<IDLArrayT_bak<TItem>>(t); }
		//										  
		static bool isArray      (Type t) { return t.IsArray || isList(t) || isDLVarArray(t) || isDLVarArray_bak(t); }
		/// <summary>
		/// A type is an array of TItem when it implements IList&lt;TItem&gt; or one of the typed
		/// array interfaces for TItem; int[] qualifies through IList&lt;int&gt;.
		/// </summary>
		static bool isArrayOf    <TItem>(Type t) { return isListT<TItem>(t) || isDLArrayOf<TItem>(t) || isDLArrayOf_bak<TItem>(t); }
		//
		static DLType fromNonArrayType(Type t)
		{
			// Type.GetTypeCode reports an enum by its underlying type, so an int-based enum maps
			// to Int; other primitives such as short, float or decimal reach the default branch
			// and return null.
			switch(System.Type.GetTypeCode(t))
			{
			case TypeCode.Boolean : return Bool;
			case TypeCode.Byte    : return Byte;
			case TypeCode.Int32   : return Int;
			case TypeCode.Int64   : return Long;
			case TypeCode.Double  : return Double;
			case TypeCode.String  : return String;
			case TypeCode.DateTime: return DateTime;
			default:
				// Date and Error match only by exact type, while field, record and record-set
				// kinds match by interface, so any implementing class resolves.
				if(isType<DLType>(t)) { return Type; }
				//
				if(isType<Date>(t)) { return Date; }
				else if(isType<Error    >(t)) { return Error; }
					   
				else if(isField      (t)) { return Field; }
				else if(isField_bak  (t)) { return Field; }
				else if(isRecord     (t)) { return Record; }
				else if(isRecord_bak (t)) { return Record; }
				else if(isRecordSet  (t)) { return RecordSet; }
				else if(isRecordSet_bak(t)) { return RecordSet; }
				//
				else                      { return null; }
			}
		}
		//
		static DLType fromArrayType(Type t)
		{
			// Checks run in order and the first match wins; a list whose item type matches none of
			// them, such as object[] or List<short>, becomes the untyped VarArray.
			if(isArrayOf<DLType>(t)) { return TypeArray; }

			else if(isArrayOf<bool      >(t)) { return BoolArray; }
			else if(isArrayOf<byte      >(t)) { return ByteArray; }
			else if(isArrayOf<int       >(t)) { return IntArray; }
			else if(isArrayOf<long      >(t)) { return LongArray; }
			else if(isArrayOf<double    >(t)) { return DoubleArray; }
			else if(isArrayOf<string    >(t)) { return StringArray; }
			else if(isArrayOf<Date      >(t)) { return DateArray; }
			else if(isArrayOf<DateTime  >(t)) { return DateTimeArray; }
			else if(isArrayOf<Error     >(t)) { return ErrorArray; }
			else if(isArrayOf<IDLField     >(t)) { return FieldArray; }
			else if(isArrayOf<IDLField_bak >(t)) { return FieldArray; }
			else if(isArrayOf<IDLRecord    >(t)) { return RecordArray; }
			else if(isArrayOf<IDLRecord_bak>(t)) { return RecordArray; }
			else if(isArrayOf<IDLRecordSet    >(t)) { return RecordSetArray; }
			else if(isArrayOf<IDLRecordSet_bak>(t)) { return RecordSetArray; }
			else                           { return VarArray; }
		}
		//
		//Aliases
		//__________________________________________________
		//
		public bool IsSupported => ID != DLTypeID.Unsupported;

		/// <summary>
		/// IsSupported is false only for Unsupported, so Null counts as supported; IsScalar further
		/// down excludes Null, Unsupported and both array kinds, which leaves Type, Record and
		/// RecordSet as scalars.
		/// </summary>
		public bool IsNull      => ID == DLTypeID.Null;
		//
		public bool IsBool      => ID == DLTypeID.Bool;
		public bool IsByte      => ID == DLTypeID.Byte;
		public bool IsInt       => ID == DLTypeID.Int;
		public bool IsLong      => ID == DLTypeID.Long;
		public bool IsDouble    => ID == DLTypeID.Double;
		public bool IsString    => ID == DLTypeID.String;
		public bool IsDate      => ID == DLTypeID.Date;
		public bool IsDateTime  => ID == DLTypeID.DateTime;
		public bool IsError     => ID == DLTypeID.Error;
		//
		public bool IsType      => ID == DLTypeID.Type;
		public bool IsField     => ID == DLTypeID.Field;
		public bool IsRecord    => ID == DLTypeID.Record;
		public bool IsRecordSet => ID == DLTypeID.RecordSet;
		//
		public bool IsVarArray  => ID == DLTypeID.Array;
		//
		public bool IsTypedArray=> ArrayItemType != null;
		//
		public bool IsArray     => IsVarArray   || IsTypedArray;
		//
		public bool IsArrayOf(DLType itemType) { return IsTypedArray && itemType == ArrayItemType; }
		//
		public bool IsScalar    => IsSupported && !IsNull && !IsArray;
		//
		public override string ToString()       { return ShortName; }
		//
		//Parsing
		//__________________________________________________
		//
		public static bool TryParse(string s, out DLType value) 
		{
			// value is never null afterwards: an unknown name leaves it set to Unsupported while
			// the method returns false.
			value = FromName(s);
			return value.IsSupported;
		}
		//
		//I/O
		//__________________________________________________
		//
		public void Write(CU.StrWriter wr) { wr.Write(ShortName); }
		//
		public static bool TryRead(CU.StrReader rd, out DLType t)
		{
			t = null;
			// The name is peeked first, and the reader advances by its length only once it
			// resolves to a supported type; an unknown name such as "?" returns false with t set
			// to Unsupported.
			var v = rd.Peek(CU.StrView.StringValueRecognizer);
			if(!v.TryParse(out string s)) { return false; }
			t = FromName(s);
			if(!t.IsSupported) { return false; }
			return rd.Skip(v.Length);
		}
	}
}
