/*
 * Holds a strongly typed payload as an IDLValueT<T>, with its DLType resolved once per closed
 * generic type by the static constructor. Construct returns null instead of a value when that
 * lookup found no mapping, while the public constructors skip that check. The As* getters box the
 * payload and cast it, so they succeed only when the payload's runtime type fits the requested
 * one. The three TryGet forms differ in which requested types they accept.
 */
using System;

using CU;

namespace DORLABEX.Core.InProc
{
   internal class TValue<T> : IDLValueT<T>
   {
      //Constructors
      public TValue(T value) { myValue = value; }
      public TValue(IDLValueT<T> other) { myValue = other.Value; }
      public TValue(IDLValueT_bak<T> other) { myValue = other.Value; }
      //Getters
      public DLType Type { get { return ourDLType; } }
      public T       Value { get { return myValue; } }
      public object  ObjValue { get { return myValue; } }

      /// <summary>
      /// ObjValue boxes a value-type payload, so unboxing needs the exact type: a TValue&lt;int&gt;
      /// read through AsLong throws InvalidCastException.
      /// </summary>
      public DLType         AsType { get { return (DLType)ObjValue; } }
      public bool           AsBool { get { return (bool)ObjValue; } }
      public byte           AsByte { get { return (byte)ObjValue; } }
      public int            AsInt { get { return (int)ObjValue; } }
      public long           AsLong { get { return (long)ObjValue; } }
      public double         AsDouble { get { return (double)ObjValue; } }
      public string         AsString { get { return (String)ObjValue; } }
      public Date           AsDate { get { return (Date)ObjValue; } }
      public DateTime       AsDateTime { get { return (DateTime)ObjValue; } }
      public Error          AsError { get { return (Error)ObjValue; } }
      public IDLField       AsField { get { return (IDLField)ObjValue; } }

      /// <summary>
      /// Casting through (object) reads the same payload as ObjValue does above.
      /// </summary>
      public IDLRecord       AsRecord { get { return (IDLRecord)((object)myValue); } }
      public IDLRecordSet    AsRecordSet { get { return (IDLRecordSet)((object)myValue); } }
      public IDLVarArray     AsVarArray { get { return (IDLVarArray)((object)myValue); } }
      public IDLArrayT<DLType> AsTypeArray { get { return (IDLArrayT<DLType>)((object)myValue); } }
      public IDLArrayT<bool> AsBoolArray { get { return (IDLArrayT<bool>)((object)myValue); } }
      public IDLArrayT<byte> AsByteArray { get { return (IDLArrayT<byte>)((object)myValue); } }
      public IDLArrayT<int> AsIntArray { get { return (IDLArrayT<int>)((object)myValue); } }
      public IDLArrayT<long> AsLongArray { get { return (IDLArrayT<long>)((object)myValue); } }
      public IDLArrayT<double> AsDoubleArray { get { return (IDLArrayT<double>)((object)myValue); } }
      public IDLArrayT<string> AsStringArray { get { return (IDLArrayT<string>)((object)myValue); } }
      public IDLArrayT<Date> AsDateArray { get { return (IDLArrayT<Date>)((object)myValue); } }
      public IDLArrayT<DateTime> AsDateTimeArray { get { return (IDLArrayT<DateTime>)((object)myValue); } }
      public IDLArrayT<Error> AsErrorArray { get { return (IDLArrayT<Error>)((object)myValue); } }
      public IDLArrayT<IDLField> AsFieldArray { get { return (IDLArrayT<IDLField>)((object)myValue); } }
      public IDLArrayT<IDLRecord> AsRecordArray { get { return (IDLArrayT<IDLRecord>)((object)myValue); } }
      public IDLArrayT<IDLRecordSet> AsRecordSetArray { get { return (IDLArrayT<IDLRecordSet>)((object)myValue); } }

      /// <summary>
      /// Succeeds only when this instance can be viewed as IDLValueT&lt;TOther&gt;, as when TOther
      /// is T; the call then goes through that interface.
      /// </summary>
      bool IDLValue.TryGet<TOther>(out TOther value)
      {
         var typedMe = this as IDLValueT<TOther>;
         if (typedMe != null) return typedMe.TryGet(out value);
         value = default(TOther);
         return false;
      }

      /// <summary>
      /// This overload reports failure with default for every TOther; a direct call with out T
      /// binds to the non-generic TryGet(out T) below instead.
      /// </summary>
      public bool TryGet<TOther>(out TOther value)
      {
         value = default(TOther);
         return false;
      }

      public bool TryGet(out T value)
      {
         value = this.myValue;
         return true;
      }

      /// <summary>
      /// Shared by every instance of the same closed TValue&lt;T&gt;; null when FromSystemType
      /// found no mapping for T.
      /// </summary>
      private static DLType ourDLType;

      private T     myValue;


      public static IDLValueT<T> Construct(T value)
      {
         // A null type means T is unmapped, so callers of Construct and Clone must check for a
         // null result.
         if (ourDLType == null) {
            return null;
         }

         return new TValue<T>(value);
      }

      public static IDLValueT<T> Clone(IDLValueT<T> other)
      {
         if (other == null) return null;
         // Goes through Construct, so an unmapped T also makes Clone return null; a reference-type
         // payload is shared.
         return Construct(other.Value);
      }

      public static IDLValueT<T> Clone(IDLValueT_bak<T> other)
      {
         if (other == null) return null;
         return Construct(other.Value);
      }

      static TValue()
      {
         // Runs once per closed generic type before its first use, so ourDLType is set before
         // Construct reads it.
         ourDLType = DLType.FromSystemType(typeof(T));
      }
   }

}
