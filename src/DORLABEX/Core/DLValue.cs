/*
 * Two struct wrappers implement IDLValue_bak. DLObjValue_bak holds a boxed object and derives its
 * DLType from the runtime value. DLValueT_bak<T> holds a T and takes its DLType from T once per
 * closed generic type, unless a type is passed in. Both implement every As* accessor as a plain
 * cast, so reading through the wrong accessor throws rather than converting.
 */
using CU;
using System;

namespace DORLABEX.Core
{
	public struct DLObjValue_bak: IDLValue_bak
	{
		public DLObjValue_bak(IDLValue_bak other)
		{
			myDLType = other.Type;
			// Copies the other value's type and its ObjValue payload.
			myValue = other.ObjValue;
		}

		public DLObjValue_bak(object value)
		{
			myDLType = DLType.FromValue(value);
			myValue = value;
		}

		/// <summary>
		/// True when no type was set, as in default(DLObjValue_bak), or when DLType reports null.
		/// </summary>
		public bool IsNull { get { return (myDLType == null) || myDLType.IsNull; } }

		public DLType Type { get { return myDLType; } }

		/// <summary>
		/// Hides the stored object whenever IsNull is true, even if one was given.
		/// </summary>
		public object ObjValue { get { return IsNull ? null : myValue; } }

		//--

		public DLType AsType { get { return ((DLType) myValue); } }

		public bool AsBool { get { return ((bool) myValue); } }

		public byte AsByte { get { return ((byte) myValue); } }

		/// <summary>
		/// Unboxing needs the exact type: a boxed int 5 gives AsInt 5, but AsLong or AsDouble on it
		/// throw InvalidCastException.
		/// </summary>
		public int AsInt { get { return (int) myValue; } }

		public long AsLong { get { return ((long) myValue); } }

		public double AsDouble { get { return ((double) myValue); } }

		public string AsString { get { return (string) myValue; } }

		public CU.Date AsDate { get { return ((CU.Date) myValue); } }

		public DateTime AsDateTime { get { return (DateTime) myValue; } }

		public CU.Error AsError { get { return ((CU.Error) myValue); } }

		public IDLField_bak AsField { get { return (IDLField_bak) myValue; } }

		public IDLRecord_bak AsRecord { get { return ((IDLRecord_bak) myValue); } }

		public IDLRecordSet_bak AsRecordSet { get { return ((IDLRecordSet_bak) myValue); } }

		public IDLVarArray_bak AsVarArray { get { return ((IDLVarArray_bak) myValue); } }

		//--

		public IDLArrayT_bak<DLType> AsTypeArray { get { return ((IDLArrayT_bak<DLType>) myValue); } }

		public IDLArrayT_bak<bool> AsBoolArray { get { return ((IDLArrayT_bak<bool>) myValue); } }

		public IDLArrayT_bak<byte> AsByteArray { get { return ((IDLArrayT_bak<byte>) myValue); } }

		public IDLArrayT_bak<int> AsIntArray { get { return ((IDLArrayT_bak<int>) myValue); } }

		public IDLArrayT_bak<long> AsLongArray { get { return ((IDLArrayT_bak<long>) myValue); } }

		public IDLArrayT_bak<double> AsDoubleArray { get { return ((IDLArrayT_bak<double>) myValue); } }

		public IDLArrayT_bak<string> AsStringArray { get { return ((IDLArrayT_bak<string>) myValue); } }

		public IDLArrayT_bak<CU.Date> AsDateArray { get { return ((IDLArrayT_bak<CU.Date>) myValue); } }

		public IDLArrayT_bak<DateTime> AsDateTimeArray { get { return ((IDLArrayT_bak<DateTime>) myValue); } }

		public IDLArrayT_bak<CU.Error> AsErrorArray { get { return ((IDLArrayT_bak<CU.Error>) myValue); } }

		public IDLArrayT_bak<IDLField_bak> AsFieldArray { get { return ((IDLArrayT_bak<IDLField_bak>) myValue); } }

		public IDLArrayT_bak<IDLRecord_bak> AsRecordArray { get { return ((IDLArrayT_bak<IDLRecord_bak>) myValue); } }

		public IDLArrayT_bak<IDLRecordSet_bak> AsRecordSetArray { get { return ((IDLArrayT_bak<IDLRecordSet_bak>) myValue); } }

		//--

		DLType myDLType;
		object myValue;
	}

	public struct DLValueT_bak<T>: IDLValueT_bak<T>
	{
		public DLValueT_bak(T value, DLType type)
		{
			myValue = value;
			Type = type;
		}

		public DLValueT_bak(T value)
		{
			myValue = value;
			// The static constructor has already computed ourDLType from typeof(T) before this
			// runs.
			Type = ourDLType;
		}

		public DLValueT_bak(IDLValueT_bak<T> other)
		{
			myValue = other.Value;
			// Takes only the value; the source's Type is replaced by the type derived from T.
			Type = ourDLType;
		}

		//--

		public DLType Type { get; private set; }

		/// <summary>
		/// A default(DLValueT_bak&lt;T&gt;) runs no constructor, so its Type is null and Value is
		/// default(T).
		/// </summary>
		public T Value { get { return myValue; } }

		/// <summary>
		/// Boxes myValue on each read when T is a value type; the As* accessors below cast this
		/// boxed object.
		/// </summary>
		public object ObjValue { get { return myValue; } }

		//--

		public DLType AsType { get { return ((DLType) ObjValue); } }

		public bool AsBool { get { return ((bool) ObjValue); } }

		public byte AsByte { get { return ((byte) ObjValue); } }

		/// <summary>
		/// Example: for a DLValueT_bak&lt;int&gt; holding 7, AsInt is 7 while AsLong throws,
		/// because the box holds an int.
		/// </summary>
		public int AsInt { get { return ((int) ObjValue); } }

		public long AsLong { get { return ((long) ObjValue); } }

		public double AsDouble { get { return ((double) ObjValue); } }

		public string AsString { get { return ((string) ObjValue); } }

		public CU.Date AsDate { get { return ((CU.Date) ObjValue); } }

		public DateTime AsDateTime { get { return ((DateTime) ObjValue); } }

		public CU.Error AsError { get { return ((CU.Error) ObjValue); } }

		public IDLField_bak AsField { get { return ((IDLField_bak) ObjValue); } }

		/// <summary>
		/// From here on the accessors cast myValue directly instead of ObjValue, with the same
		/// outcome as casting the boxed object.
		/// </summary>
		public IDLRecord_bak AsRecord { get { return ((IDLRecord_bak) myValue); } }

		public IDLRecordSet_bak AsRecordSet { get { return ((IDLRecordSet_bak) myValue); } }

		public IDLVarArray_bak AsVarArray { get { return ((IDLVarArray_bak) myValue); } }

		//--

		public IDLArrayT_bak<DLType> AsTypeArray { get { return ((IDLArrayT_bak<DLType>) myValue); } }

		public IDLArrayT_bak<bool> AsBoolArray { get { return ((IDLArrayT_bak<bool>) myValue); } }

		public IDLArrayT_bak<byte> AsByteArray { get { return ((IDLArrayT_bak<byte>) myValue); } }

		public IDLArrayT_bak<int> AsIntArray { get { return ((IDLArrayT_bak<int>) myValue); } }

		public IDLArrayT_bak<long> AsLongArray { get { return ((IDLArrayT_bak<long>) myValue); } }

		public IDLArrayT_bak<double> AsDoubleArray { get { return ((IDLArrayT_bak<double>) myValue); } }

		public IDLArrayT_bak<string> AsStringArray { get { return ((IDLArrayT_bak<string>) myValue); } }

		public IDLArrayT_bak<CU.Date> AsDateArray { get { return ((IDLArrayT_bak<CU.Date>) myValue); } }

		public IDLArrayT_bak<DateTime> AsDateTimeArray { get { return ((IDLArrayT_bak<DateTime>) myValue); } }

		public IDLArrayT_bak<CU.Error> AsErrorArray { get { return ((IDLArrayT_bak<CU.Error>) myValue); } }

		public IDLArrayT_bak<IDLField_bak> AsFieldArray { get { return ((IDLArrayT_bak<IDLField_bak>) myValue); } }

		public IDLArrayT_bak<IDLRecord_bak> AsRecordArray { get { return ((IDLArrayT_bak<IDLRecord_bak>) myValue); } }

		public IDLArrayT_bak<IDLRecordSet_bak> AsRecordSetArray { get { return ((IDLArrayT_bak<IDLRecordSet_bak>) myValue); } }

		//--

		T myValue;

		static DLValueT_bak()
		{
			// Runs once per closed type, so every DLValueT_bak<T> for the same T shares one DLType
			// unless a constructor receives an explicit one.
			ourDLType = DLType.FromSystemType(typeof(T));
		}

		static DLType ourDLType;
	}
}
