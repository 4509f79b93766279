/*
 * Declares the current value model: typed and untyped values, field sets, records, record sets
 * with readers, variant and typed arrays, builders for arrays and records, and IDLValueFactory as
 * the single place that constructs them. Values expose their payload as an object, through As*
 * accessors, and through TryGet. Builders collect parts and hand out the finished array or record
 * through ToArray or ToRecord.
 */
using System;
using System.Collections.Generic;

using CU;

namespace DORLABEX.Core
{
	//--

	public interface IDLValue
	{
		DLType Type { get; }

		object ObjValue { get; }

		DLType AsType { get; }

		bool AsBool { get; }

		byte AsByte { get; }

		int AsInt { get; }

		long AsLong { get; }

		double AsDouble { get; }

		string AsString { get; }

		Date AsDate { get; }

		DateTime AsDateTime { get; }

		CU.Error AsError { get; }


		IDLField AsField { get; }

		IDLRecord AsRecord { get; }

		IDLRecordSet AsRecordSet { get; }

		IDLVarArray AsVarArray { get; }


		IDLArrayT<DLType> AsTypeArray { get; }

		IDLArrayT<bool> AsBoolArray { get; }

		IDLArrayT<byte> AsByteArray { get; }

		IDLArrayT<int> AsIntArray { get; }

		IDLArrayT<long> AsLongArray { get; }

		IDLArrayT<double> AsDoubleArray { get; }

		IDLArrayT<string> AsStringArray { get; }

		IDLArrayT<Date> AsDateArray { get; }

		IDLArrayT<DateTime> AsDateTimeArray { get; }

		IDLArrayT<CU.Error> AsErrorArray { get; }


		IDLArrayT<IDLField> AsFieldArray { get; }

		IDLArrayT<IDLRecord> AsRecordArray { get; }

		IDLArrayT<IDLRecordSet> AsRecordSetArray { get; }


		/// <summary>
		/// Offers a bool-returning alternative to the As* accessors for reading the payload as T.
		/// </summary>
		bool TryGet<T>(out T value);
	}

	public interface IDLValueT<T>: IDLValue
	{
		T Value { get; }

		bool TryGet(out T value);
	}

	//--

	/// <summary>
	/// Named set of fields that reads as an array of fields too (DLFieldSet, TFieldSet).
	/// </summary>
	public interface IDLFieldSet: IDLSetOfNamed<IDLField>, IDLArrayT<IDLField>
	{
		/// <summary>
		/// IDLSetOfNamed and IDLVarArray both declare Count; redeclaring it with new removes the
		/// ambiguity when Count is read through IDLFieldSet.
		/// </summary>
		new int Count { get; }
	}

	public interface IDLRecord
	{
		IDLFieldSet Fields { get; }

		IDLVarArray Values { get; }

		IDLValue GetValue(int index);

		IDLValue GetValue(string name);

		IDLValue GetValue(IDLField fld);

		IDLValue[] GetValues();


		object GetObjValue(int index);

		object GetObjValue(string name);

		object GetObjValue(IDLField fld);

		object[] GetObjValues();
	}

	public interface IDLRecordSet
	{
		IDLRecordSetReader GetReader();

		IDLFieldSet Fields { get; }

		int RecordCount { get; }

		IDLRecord this[int recordIndex] { get; }
	}

	public interface IDLRecordSetReader
	{
		bool Rewind();

		bool Skip();

		IDLRecord Peek();

		IDLRecord Read();
	}

	//--

	public interface IDLVarArray: System.Collections.IEnumerable
	{
		int Count { get; }

		IDLValue GetValueAt(int index);

		IDLValue[] GetValues();


		object GetObjValueAt(int index);

		object[] GetObjValues();


		/// <summary>
		/// A bool-returning typed read at one position, alongside GetValueAt and GetObjValueAt.
		/// </summary>
		bool TryGetTypedValueAt<T>(int index, out T value);
	}

	public interface IDLRecordBuilder
	{
		IDLFieldSet Fields { get; }

		IDLVarArray Values { get; }

		void Clear();

		void Merge(IDLField fld, IDLValue value);

		void Merge(IDLFieldSet flds, IDLVarArray values);

		IDLRecord ToRecord();
	}

	public interface IDLVarArrayBuilder
	{
		int Count { get; }

		IDLValue this[int index] { get; }
		

		void Clear();

		void Add(IDLValue value);

		void Add<T>(T value);
		

		void Replace(int index, IDLValue dlValue);

		void Replace<T>(int index, T value);

		IDLVarArray ToArray();
	}

	public interface IDLArrayT<T>: IDLVarArray, IEnumerable<T>
	{
		T GetTypedValueAt(int index);

		T[] GetTypedValues();
	}

	public interface IDLArrayBuilder<T>: IDLArrayT<T>
	{
		/// <summary>
		/// Redeclares Count and hides the one inherited from IDLVarArray, so reads through the
		/// builder resolve here.
		/// </summary>
		int Count { get; }

		T this[int index] { get; }


		void Clear();

		void Add(T value);

		void AddRange(IEnumerable<T> values);


		void Replace(int index, T value);

		IDLArrayT<T> ToArray();
	}

	//--

	public interface IDLValueFactory
	{
		/// <summary>
		/// ConstructAuto and ConstructScalar(object) both take an untyped object; the generic
		/// overloads fix T at compile time.
		/// </summary>
		IDLValue ConstructAuto(object value);

		IDLValueT<T> ConstructScalar<T>(T value);

		IDLValue ConstructScalar(object value);


		IDLValueT<IDLArrayT<T>> ConstructArray<T>(T[] values);

		IDLValueT<IDLArrayT<T>> ConstructArray<T>(IEnumerable<T> values);

		IDLValueT<IDLVarArray> ConstructVarArray(IDLValue[] values);

		IDLValueT<IDLVarArray> ConstructVarArray(IEnumerable<IDLValue> values);


		/// <summary>
		/// Three routes to a type value: an existing DLType, a DLTypeID code, or a System.Type.
		/// </summary>
		IDLValueT<DLType> ConstructType(DLType dlType);

		IDLValueT<DLType> ConstructType(DLTypeID dlTypeID);

		IDLValueT<DLType> ConstructType(Type systemType);


		IDLValueT<CU.Error> ConstructError(CU.Error error);

		IDLValueT<CU.Error> ConstructError(string errorText);


		IDLValueT<IDLField> ConstructField(IDLField fld);

		/// <summary>
		/// The optional short and long names default to null, matching the constructors of
		/// DLField_bak.
		/// </summary>
		IDLValueT<IDLField> ConstructField(DLType type, string name, string shortName = null, string longName = null);

		IDLValueT<IDLField> ConstructField(string name, string shortName = null, string longName = null);


		IDLValueT<IDLRecord> ConstructRecord(IDLRecord record);

		IDLValueT<IDLRecord> ConstructRecord(IDLFieldSet fields, IDLVarArray values);


		IDLStatus ConstructStatus(EDLStatusCode statusCode, string statusText);

		/// <summary>
		/// A reply bundles the originating request, a status and a value, mirroring the three
		/// properties of IDLReply.
		/// </summary>
		IDLReply ConstructReply(IDLRequest request, IDLStatus status, IDLValue value);


		IDLVarArrayBuilder GetArrayBuilder();

		IDLArrayBuilder<T> GetArrayBuilderT<T>();

		/// <summary>
		/// Field sets are built with the typed array builder for IDLField, since IDLFieldSet is
		/// also an IDLArrayT&lt;IDLField&gt;.
		/// </summary>
		IDLArrayBuilder<IDLField> GetFieldSetBuilder();

		IDLRecordBuilder GetRecordBuilder();
	}
}
