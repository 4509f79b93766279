/*
 * Builds in-process values for IDLValueFactory by handing each request to a concrete wrapper:
 * scalars go to TValue<T> or TObjValue, typed arrays to TArrayT<T>, mixed arrays to TVarArray, and
 * statuses and replies to DLActiveStatus and TReply. The type, error, field and record overloads
 * first build their payload (a DLType, Error, TField or TRecord) and then wrap it through
 * ConstructScalar. The older construction, clone and builder methods create a new object on each
 * call. The factory has no instance fields of its own.
 */
using System;
using System.Collections.Generic;

using CU;



namespace DORLABEX.Core.InProc
 {
	public class InProcFactory : IDLValueFactory
	 {
		#region IDLValueFactory
		
		 public IDLValue ConstructAuto (object value)
		  {
			  return TObjValue.Construct(value);
		  }  // ConstructAuto


		 /// <summary>
		 /// The static type T selects the TValue&lt;T&gt; wrapper, so the result keeps T in its
		 /// type, unlike the object overload.
		 /// </summary>
		 public IDLValueT<T> ConstructScalar<T> (T value)
		 {
			 return TValue<T>.Construct(value);
		 }	// ConstructT


		 /// <summary>
		 /// For an argument declared as object, such as the boxed 3 in UnitTest, C# prefers this
		 /// non-generic overload over ConstructScalar&lt;object&gt;, so the value goes to
		 /// TObjValue.
		 /// </summary>
		 public IDLValue	ConstructScalar (object value)
		 {
			 return TObjValue.Construct(value);
		 }	// ConstructScalar

		 /// <summary>
		 /// TArrayT keeps the passed array object rather than a copy, so later writes to the
		 /// caller's array show through the value.
		 /// </summary>
		 public IDLValueT<IDLArrayT<T>>	ConstructArray<T>	(T[] values)
		 {
			 return TArrayT<T>.Construct(values);
		 }	// ConstructArray


		 /// <summary>
		 /// TArrayT&lt;T&gt;.Construct turns the sequence into an array with ToArray, which
		 /// enumerates it once; a null sequence throws.
		 /// </summary>
		 public IDLValueT<IDLArrayT<T>>	ConstructArray<T>	(IEnumerable<T> values)
		 {
			 return TArrayT<T>.Construct(values);
		 }	// ConstructArray


		 public IDLValueT<IDLVarArray>	ConstructVarArray (IDLValue[] values)
		 {
			 return TVarArray.Construct(values);
		 }	// ConstructVarArray
		 
		 
		 public IDLValueT<IDLVarArray>	ConstructVarArray (IEnumerable<IDLValue> values)
		 {
			 return TVarArray.Construct(values);
		 }	// ConstructVarArray

		 
		 public IDLValueT<DLType>	ConstructType (DLType dlType)
		 {
			 return ConstructScalar<DLType>(dlType);
		 }	// ConstructType


		 public IDLValueT<DLType>	ConstructType (DLTypeID dlTypeID)
		 {
			 // Maps the ID to a DLType first, then wraps it exactly as the DLType overload does.
			 return ConstructScalar<DLType>(DLType.FromTypeID(dlTypeID));
		 }	// ConstructType
		 

		 public IDLValueT<DLType>	ConstructType (Type systemType)
		 {
			 // Type inference gives ConstructScalar<DLType> here, so the result is typed on DLType
			 // like the other ConstructType overloads.
			 return ConstructScalar(DLType.FromSystemType(systemType));
		 }	// ConstructType

		 
		 public IDLValueT<Error>	ConstructError (Error error)
		 {
			 return ConstructScalar(error);
		 }	// ConstructError

		 
		 public IDLValueT<Error>	ConstructError (string errorText)
		 {
			 return ConstructScalar(new Error(errorText));
		 }	// ConstructError

		
		 public IDLValueT<IDLField> ConstructField (IDLField fld)
		 {
			 return ConstructScalar(fld);
		 }	// ConstructTField
		 
		
		 public IDLValueT<IDLField> ConstructField (DLType type, string name, string shortName= null, string longName= null)
		 {
			 // The name goes into the main slot; null short or long names fall back to it when
			 // read through TField's ShortName and LongName.
			 return ConstructField(new TField(type, name, shortName, longName));
		 }	// ConstructTField
		 
		
		 public IDLValueT<IDLField> ConstructField (string name, string shortName= null, string longName= null)
		 {
		 	// Leaves the field's type null, which TField.Write prints as an empty type name.
		 	return ConstructField(new TField(name, shortName, longName));
		 }	// ConstructTField


		 public IDLValueT<IDLRecord>	ConstructRecord (IDLRecord record)
		 {
			 return ConstructScalar(record);
		 }	// ConstructRecord


		 public IDLValueT<IDLRecord>	ConstructRecord (IDLFieldSet fields, IDLVarArray values)
		 {
			 // TRecord keeps the field set and values as given and matches them by position.
			 return ConstructRecord(new TRecord(fields, values));
		 }	// ConstructRecord

		 
		 public IDLStatus		ConstructStatus (EDLStatusCode statusCode, string statusText= null)
		 {
			 // A status is not wrapped as a value; it comes back as a DLActiveStatus object.
			 return new DLActiveStatus(statusCode, statusText);
		 }	// ConstructStatus


		 public IDLReply	ConstructReply (IDLRequest request, IDLStatus status, IDLValue value)
		 {
			 return new TReply(request, status, value);
		 }	// ConstructReply

		#endregion
		//=========================================================

		#region OLD IDLValue Construction methods
		
		public IDLValue	Construct (object value)
		 { return TObjValue.Construct(value); }

		
		/// <summary>
		/// Same wrapper as ConstructScalar&lt;T&gt;, but typed only as IDLValue.
		/// </summary>
		public IDLValue	Construct<T> (T value)
		 { return TValue<T>.Construct(value); }

		
		public IDLValue	Clone (IDLValue other)
		 { return TObjValue.Clone(other); }

		
		public IDLValue	Clone (IDLValue_bak other)
		 { return TObjValue.Clone(other); }


		public IDLValueT<T>	ConstructT<T> (T value)
		 {  return TValue<T>.Construct(value);  }

		
		public IDLValueT<T>	CloneT<T> (IDLValueT<T> other)
		 {  return TValue<T>.Clone(other);  }

		
		public IDLValueT<T>	CloneT<T> (IDLValueT_bak<T> other)
		 {  return TValue<T>.Clone(other);  }


		public IDLVarArrayBuilder	GetArrayBuilder ()
		 { return new TVarArrayBuilder(); }
		
		
		public IDLArrayBuilder<T> GetArrayBuilderT<T> ()
		 { return new TArrayBuilder<T>(); }

		
		/// <summary>
		/// Returns the generic IDLField array builder, not a TFieldSet.
		/// </summary>
		public IDLArrayBuilder<IDLField>	GetFieldSetBuilder ()
		  {  return GetArrayBuilderT<IDLField>(); }


		public IDLRecordBuilder GetRecordBuilder ()
		 {  return new TRecordBuilder(); }

		
		public static readonly InProcFactory	Instance= new InProcFactory();
		
		#endregion
		//=========================================================

		public static void	UnitTest ()
		 {
			 // Exercises the scalar, boxed-object and array paths; the results are discarded, so
			 // it only checks that construction does not throw.
			 IDLValueFactory	factory= new InProcFactory();

			 factory.ConstructScalar<int>(2);
			 factory.ConstructScalar<double>(2.2);
			 object	_int= 3;
			 factory.ConstructScalar(_int);

			 int[] values= new int[] {1, 2, 3, 4};
			 factory.ConstructArray<int>(values);
		 }

	 }	// class InProcFactory
 }	// namespace DL.Core.InProc
