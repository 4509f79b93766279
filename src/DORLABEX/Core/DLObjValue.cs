/*
 * Three value holders share the IDLValue surface: DLObjValue keeps a boxed object with a DLType
 * resolved from it, DLNullValue always stands for a null value, and DLValueT<T> keeps an unboxed T
 * with one DLType computed per closed generic type. Callers read the content through the As*
 * accessors, which are plain casts and throw InvalidCastException on a mismatch, or through
 * TryGet, which reports a mismatch as false. None of them converts between numeric types, so the
 * stored runtime type must match the accessor exactly.
 */
using CU;
using System;

namespace DORLABEX.Core
{
	//DLObjValue
	//__________________________________________________
	//
	public struct DLObjValue : IDLValue
	{
		//Fields
		//__________________________________________________
		//
		DLType myDLType;
		/// <summary>
		/// Holds the value boxed and the As* accessors unbox it, so the runtime type must match
		/// exactly: a boxed int read through AsLong or AsDouble throws InvalidCastException rather
		/// than widening.
		/// </summary>
		object myValue;

		public DLObjValue(IDLValue other)
		{
			// Copies type and content from any IDLValue; copying a DLNullValue gives the Null type
			// and a null value.
			myDLType  = other.Type;
			myValue   = other.ObjValue;
		}

		public DLObjValue(object value)
		{
			// FromValue gives Null for a null value, and null for an object whose type it cannot
			// map (for example a short); such a value is still stored, but IsNull then reports
			// true and ObjValue hides it.
			myDLType = DLType.FromValue(value);
			myValue  = value;
		}
		//
		//Instances
		//__________________________________________________
		//
		//Note: Null: Type is null or the Null type
		//
		public bool IsNull => myDLType == null || myDLType.IsNull;

		public DLType Type     => myDLType;

		/// <summary>
		/// Returns null whenever IsNull holds, which covers default(DLObjValue) with its null type
		/// field and values whose type could not be resolved.
		/// </summary>
		public object ObjValue      => IsNull ? null : myValue;
		
		//Bool-Double
		public DLType AsType     => (DLType)myValue;
								
		/// <summary>
		/// Each accessor casts myValue directly without consulting Type, so it succeeds or throws
		/// purely on the boxed runtime type; a null myValue makes value-type accessors throw
		/// NullReferenceException and reference-type accessors return null.
		/// </summary>
		public bool   AsBool     => (bool  )myValue;
		public byte   AsByte     => (byte  )myValue;
		public int    AsInt      => (int   )myValue;
		public long   AsLong     => (long  )myValue;
		public double AsDouble   => (double)myValue;

		//Strings
		public string AsString   => (string)myValue;

		//Dates
		public Date   AsDate     => (Date  )myValue;
		public DateTime AsDateTime=> (DateTime)myValue;

		//Error
		public Error  AsError    => (Error )myValue;

		//Record - Field
		public IDLField AsField  => (IDLField)myValue;
		public IDLRecord AsRecord=> (IDLRecord)myValue;

		public IDLRecordSet AsRecordSet => (IDLRecordSet)myValue;
								
		//Arrays                
		public IDLVarArray AsVarArray => (IDLVarArray)myValue;

		//Type arrays
		public IDLArrayT<DLType> AsTypeArray => (IDLArrayT<DLType>)myValue;
		//
		//Typed Arrays
		public IDLArrayT<bool> AsBoolArray   => (IDLArrayT<bool>)   myValue;
		public IDLArrayT<byte> AsByteArray   => (IDLArrayT<byte>)   myValue;
		public IDLArrayT<int>  AsIntArray    => (IDLArrayT<int> )   myValue;
		public IDLArrayT<long> AsLongArray   => (IDLArrayT<long>)   myValue;
		public IDLArrayT<double>AsDoubleArray=> (IDLArrayT<double>) myValue;

		public IDLArrayT<string>AsStringArray=> (IDLArrayT<string>) myValue;

		public IDLArrayT<Date> AsDateArray   => (IDLArrayT<Date>)   myValue;
		public IDLArrayT<DateTime>AsDateTimeArray=> (IDLArrayT<DateTime>) myValue;

		public IDLArrayT<Error>AsErrorArray  => (IDLArrayT<Error>)  myValue;

		public IDLArrayT<IDLField>AsFieldArray => (IDLArrayT<IDLField>) myValue;
		public IDLArrayT<IDLRecord>AsRecordArray=> (IDLArrayT<IDLRecord>) myValue;

		public IDLArrayT<IDLRecordSet>AsRecordSetArray=> (IDLArrayT<IDLRecordSet>) myValue;

		//Value
		//__________________________________________________
		//
		public bool TryGet<T>(out T value)
		{
			// Tests myValue directly rather than ObjValue, so it ignores IsNull: a value stored
			// with an unresolved type still matches T, while a null myValue never matches because
			// the is test is false for null.
			if(myValue is T ) { value = (T)myValue; return true; }
			else              { value = default(T); return false; }
		}
	}

	//DLNullValue
	//__________________________________________________
	//
	public struct DLNullValue : IDLValue
	{
		/// <summary>
		/// Always reports DLType.Null and null content; every As* accessor below throws
		/// InvalidCastException and TryGet returns false with default(T), so a caller must check
		/// Type or ObjValue before reading.
		/// </summary>
		public DLType Type  => DLType.Null;

		public object ObjValue => null;

		public DLType AsType    => throw new InvalidCastException();

		public bool AsBool      => throw new InvalidCastException();
		public byte AsByte      => throw new InvalidCastException();
		public int  AsInt       => throw new InvalidCastException();
		public long AsLong      => throw new InvalidCastException();
		public double AsDouble  => throw new InvalidCastException();

		public string AsString  => throw new InvalidCastException();

		public Date AsDate      => throw new InvalidCastException();
		public DateTime AsDateTime => throw new InvalidCastException();

		public Error AsError    => throw new InvalidCastException();

		public IDLField AsField => throw new InvalidCastException();
		public IDLRecord AsRecord=> throw new InvalidCastException();

		public IDLRecordSet AsRecordSet => throw new InvalidCastException();

		public IDLVarArray AsVarArray => throw new InvalidCastException();

		public IDLArrayT<DLType> AsTypeArray => throw new InvalidCastException();

		public IDLArrayT<bool> AsBoolArray => throw new InvalidCastException();
		public IDLArrayT<byte> AsByteArray => throw new InvalidCastException();
		public IDLArrayT<int> AsIntArray => throw new InvalidCastException();
		public IDLArrayT<long> AsLongArray => throw new InvalidCastException();
		public IDLArrayT<double> AsDoubleArray=> throw new InvalidCastException();

		public IDLArrayT<string> AsStringArray => throw new InvalidCastException();

		public IDLArrayT<Date> AsDateArray => throw new InvalidCastException();

		public IDLArrayT<DateTime> AsDateTimeArray => throw new InvalidCastException();

		public IDLArrayT<Error> AsErrorArray => throw new InvalidCastException();

		public IDLArrayT<IDLField> AsFieldArray => throw new InvalidCastException();
		public IDLArrayT<IDLRecord> AsRecordArray => throw new InvalidCastException();

		public IDLArrayT<IDLRecordSet> AsRecordSetArray => throw new InvalidCastException();

		//Value
		//__________________________________________________
		//
		public bool TryGet<T>(out T value) { value = default(T); return false; }
	}

	//DLValueT
	//__________________________________________________
	//
	public struct DLValueT<T> : IDLValueT<T>
	{
		//IDLValue
		//__________________________________________________
		//
		private T myValue;

		/// <summary>
		/// Computed once per closed generic type; FromSystemType yields null for an unmapped T such
		/// as short, and VarArray for a list type whose items it cannot map, such as
		/// List&lt;object&gt;.
		/// </summary>
		private static readonly DLType ourDLType = DLType.FromSystemType(typeof(T));

		public DLValueT(T value)             { myValue = value; }
		/// <summary>
		/// Copies only the content; the type always comes from T through ourDLType.
		/// </summary>
		public DLValueT(IDLValueT<T> other)  { myValue = other.Value; }
		//
		//Instances
		//__________________________________________________
		//
		public DLType Type     => ourDLType;

		public T      Value    => myValue;

		/// <summary>
		/// Boxes myValue on each call, and the casts below then unbox it, so
		/// DLValueT&lt;int&gt;.AsLong throws InvalidCastException even though an int fits in a
		/// long.
		/// </summary>
		public object ObjValue => myValue;

		public DLType AsType     => (DLType)ObjValue;

		public bool   AsBool     => (bool  )ObjValue;
		public byte   AsByte     => (byte  )ObjValue;
		public int    AsInt      => (int   )ObjValue;
		public long   AsLong     => (long  )ObjValue;
		public double AsDouble   => (double)ObjValue;

		public string AsString   => (string)ObjValue;

		public Date   AsDate     => (Date  )ObjValue;
		public DateTime AsDateTime=> (DateTime)ObjValue;

		public Error  AsError    => (Error )ObjValue;

		public IDLField AsField  => (IDLField)ObjValue;
		/// <summary>
		/// Goes through object so the cast is checked at run time against the boxed T; when that
		/// boxed value does not implement IDLRecord, this throws InvalidCastException.
		/// </summary>
		public IDLRecord AsRecord=> (IDLRecord)(object)myValue;

		public IDLRecordSet AsRecordSet => (IDLRecordSet)(object)myValue;

		public IDLVarArray AsVarArray   => (IDLVarArray)(object)myValue;

		public IDLArrayT<DLType> AsTypeArray => (IDLArrayT<DLType>)(object)myValue;

		public IDLArrayT<bool> AsBoolArray   => (IDLArrayT<bool>)(object)myValue;
		public IDLArrayT<byte> AsByteArray   => (IDLArrayT<byte>)(object)myValue;
		public IDLArrayT<int>  AsIntArray    => (IDLArrayT<int >)(object)myValue;
		public IDLArrayT<long> AsLongArray   => (IDLArrayT<long>)(object)myValue;
		public IDLArrayT<double>AsDoubleArray=> (IDLArrayT<double>)(object)myValue;

		public IDLArrayT<string>AsStringArray=> (IDLArrayT<string>)(object)myValue;

		public IDLArrayT<Date> AsDateArray   => (IDLArrayT<Date >)(object)myValue;
		public IDLArrayT<DateTime>AsDateTimeArray=> (IDLArrayT<DateTime >)(object)myValue;

		public IDLArrayT<Error>AsErrorArray  => (IDLArrayT<Error>)(object)myValue;

		public IDLArrayT<IDLField>AsFieldArray=> (IDLArrayT<IDLField>)(object)myValue;
		public IDLArrayT<IDLRecord>AsRecordArray=> (IDLArrayT<IDLRecord>)(object)myValue;

		public IDLArrayT<IDLRecordSet>AsRecordSetArray=> (IDLArrayT<IDLRecordSet>)(object)myValue;

		//Value
		//__________________________________________________
		//
		bool IDLValue.TryGet<TOther>(out TOther value) 
		{ 
			// Boxes this struct and matches only when it implements IDLValueT<TOther>, for example
			// when DLValueT<int> is asked for int, then delegates to that interface's TryGet; any
			// other TOther yields default and false.
			if(this is IDLValueT<TOther> v) { return v.TryGet(out value); }
			else                           { value = default(TOther); return false; }
		}
		//
		public bool TryGet<TOther>(out TOther value) { value = default(TOther); return false; }
		//
		public bool TryGet(out T value) 
		{ 
			// Always succeeds and hands back the stored T, including a null reference when T is a
			// reference type.
			value = myValue; return true; 
		}
	}
}
