/*
 * Declares the contracts the core builds on: items with one or several names, read-only
 * name-indexed sets, a flat table view, the older _bak value, record and array model, and the
 * request-reply exchange with a provider. Nothing here holds state. DLSetOfNamed and the _bak
 * classes supply the implementations shown, and IDLReply exposes status and value both as
 * properties and as change events.
 */
using System;
using System.Collections.Generic;

using CU;

namespace DORLABEX.Core
{
	//--

	public interface IDLMultiNamed: IDLNamed
	{
		/// <summary>
		/// DLSetOfNamed reads names 0 to NameCount-1 and skips nulls, so a multi-named item may
		/// leave slots empty.
		/// </summary>
		int NameCount { get; }

		string NameAt(int index);
	}

	/// <summary>
	/// DLSetOfNamed indexes items that are not IDLMultiNamed under this one name alone.
	/// </summary>
	public interface IDLNamed
	{
		string Name { get; }
	}

	public interface IDLSetOfNamed<T>: IEnumerable<T> where T: IDLNamed
	{
		int Count { get; }

		T this[int index] { get; }

		/// <summary>
		/// In DLSetOfNamed, any of an item's names finds it, compared without regard to case.
		/// </summary>
		T this[string name] { get; }

		bool Contains(string name);

		bool Contains(T item);

		int IndexOf(string name);

		int IndexOf(T item);

		/// <summary>
		/// Returns default rather than throwing when the name is unknown, unlike the string indexer
		/// in DLSetOfNamed.
		/// </summary>
		T Find(string name);
	}

	public interface IDLTable
	{
		int FieldCount { get; }

		int RecordCount { get; }

		string GetFieldName(int fieldIndex);

		DLType GetFieldType(int fieldIndex);

		IDLRecord_bak GetRecord(int rowIndex);

		object GetValue(int rowIndex, int fieldIndex);
	}

	//--

	public interface IDLField_bak: IDLMultiNamed, IDLNamed
	{
		DLType Type { get; }

		/// <summary>
		/// DLField_bak returns Name for ShortName or LongName when that name was not supplied.
		/// </summary>
		string ShortName { get; }

		string LongName { get; }
	}

	public interface IDLFieldSet_bak: IDLSetOfNamed<IDLField_bak>
	{
		/// <summary>
		/// DLFieldSet_bak builds a fresh array in index order on each read.
		/// </summary>
		IDLField_bak[] All { get; }
	}

	public interface IDLRecord_bak
	{
		IDLFieldSet_bak Fields { get; }

		IDLValue_bak GetValue(int index);

		IDLValue_bak GetValue(string name);

		IDLValue_bak GetValue(IDLField_bak fld);

		IDLValue_bak[] GetValues();

		object GetObjValue(int index);

		object GetObjValue(string name);

		object GetObjValue(IDLField_bak fld);

		object[] GetObjValues();
	}

	public interface IDLRecordSet_bak
	{
		IDLRecordSetReader_bak GetReader();

		IDLFieldSet_bak Fields { get; }

		int RecordCount { get; }

		IDLRecord_bak this[int recordIndex] { get; }
	}

	public interface IDLRecordSetReader_bak
	{
		bool Rewind();

		bool Skip();

		IDLRecord_bak Peek();

		IDLRecord_bak Read();
	}

	public interface IDLVarArray_bak
	{
		int Count { get; }

		IDLValue_bak GetValueAt(int index);

		IDLValue_bak[] GetValues();

		object GetObjValueAt(int index);

		object[] GetObjValues();
	}

	public interface IDLArrayT_bak<T>: IDLVarArray_bak
	{
		T GetTypedValueAt(int index);

		T[] GetTypedValues();
	}

	//--

	public interface IDLValue_bak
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

		IDLField_bak AsField { get; }

		IDLRecord_bak AsRecord { get; }

		IDLRecordSet_bak AsRecordSet { get; }

		IDLVarArray_bak AsVarArray { get; }

		IDLArrayT_bak<DLType> AsTypeArray { get; }

		IDLArrayT_bak<bool> AsBoolArray { get; }

		IDLArrayT_bak<byte> AsByteArray { get; }

		IDLArrayT_bak<int> AsIntArray { get; }

		IDLArrayT_bak<long> AsLongArray { get; }

		IDLArrayT_bak<double> AsDoubleArray { get; }

		IDLArrayT_bak<string> AsStringArray { get; }

		IDLArrayT_bak<Date> AsDateArray { get; }

		IDLArrayT_bak<DateTime> AsDateTimeArray { get; }

		IDLArrayT_bak<CU.Error> AsErrorArray { get; }

		IDLArrayT_bak<IDLField_bak> AsFieldArray { get; }

		IDLArrayT_bak<IDLRecord_bak> AsRecordArray { get; }

		IDLArrayT_bak<IDLRecordSet_bak> AsRecordSetArray { get; }
	}

	public interface IDLValueT_bak<T>: IDLValue_bak
	{
		T Value { get; }
	}
}

namespace DORLABEX.Core
{
	//--

	public enum EDLStatusCode: int
	{
		/// <summary>
		/// Provider/Service is idle (not processing requests)
		/// </summary>
		Idle,

		/// <summary>
		/// Processing the last submitted request is complete
		/// Provider/Service is not busy (can submit new requests)
		/// </summary>
		OK,

		/// <summary>
		/// Provider/Service is busy processing the submitted request
		/// Cannot submit new requests
		/// </summary>
		Busy,

		/// <summary>
		/// Provider/Service encountered error while processing last request
		/// Status text may provide more diagnostic information
		/// </summary>
		Error
	}

	//--

	public interface IDLProvider: IDisposable
	{
		/// <summary>
		/// Each call maps one request to one reply, and the reply carries that request back in its
		/// Request property.
		/// </summary>
		IDLReply Execute(IDLRequest rq);
	}

	public interface IDLRequest: IDisposable
	{
		int RqTypeID { get; }

		int RqID { get; }

		IDLVarArray GetData();
	}

	public interface IDLRequestList: IDLRequest, IDisposable
	{
		/// <summary>
		/// A request list is itself a request, so a batch can be passed to Execute in place of a
		/// single request.
		/// </summary>
		void Add(IDLRequest rq);
	}

	public interface IDLReply: IDisposable
	{
		IDLRequest Request { get; }

		IDLStatus Status { get; }

		IDLValue Value { get; }

		/// <summary>
		/// Listeners subscribe here to be told of each new status or value instead of polling the
		/// properties.
		/// </summary>
		event EventHandler<IDLStatus> StatusChanged;

		event EventHandler<IDLValue> ValueChanged;
	}

	public interface IDLStatus
	{
		/// <summary>
		/// These flags correspond to the four EDLStatusCode values Idle, OK, Busy and Error.
		/// </summary>
		bool IsIdle { get; }

		bool IsOK { get; }

		bool IsBusy { get; }

		bool IsError { get; }

		string StatusText { get; }
	}
}
