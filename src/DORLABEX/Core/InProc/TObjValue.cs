/*
 * Wraps an arbitrary object together with its DLType as an IDLValue. Every constructor funnels
 * into init(type, value), which only stores the pair. The object overload first unwraps IDLValue
 * or IDLValue_bak inputs and otherwise derives the type from the value itself. The As* getters
 * cast the stored object directly and throw on a mismatch, while TryGet reports a mismatch by
 * returning false. The static Construct and Clone helpers return TNullValue.Instance for null
 * input, and Construct does the same for an unmapped system type.
 */
using System;

using CU;

namespace DORLABEX.Core.InProc
{
   internal class TObjValue : IDLValue
   {
      private DLType myDLType;
      private Object myValue;

      public TObjValue(DLType type, Object value)
      {
         init(type, value);
      }

      public TObjValue(IDLValue other)
      {
         init(other);
      }

      public TObjValue(IDLValue_bak other)
      {
         init(other);
      }

      public TObjValue(Object value)
      {
         init(value);
      }

      private void init(IDLValue value)
      {
         init(value.Type, value.ObjValue);
      }

      private void init(IDLValue_bak value)
      {
         init(value.Type, value.ObjValue);
      }

      private void init(DLType type, Object value)
      {
         myDLType = type;
         myValue = value;
      }

      private void init(Object value)
      {
         // IDLValue is tested first, so an object implementing both interfaces is copied through
         // its IDLValue view.
         if (value is IDLValue) {
            init(value as IDLValue);
            return;
         }

         IDLValue_bak other = value as IDLValue_bak;
         if (other != null) {
            init(other);
            return;
         }

         // Plain objects reach this line, null included, and their type comes from
         // DLType.FromValue on the value itself.
         init(DLType.FromValue(value), value);
      }

      public bool IsNull
      {
         // A missing type counts as null just like a type that reports IsNull, so a value built
         // with a null DLType reads as null.
         get { return myDLType == null || myDLType.IsNull; }
      }

      public DLType         Type
      {
         get { return myDLType; }
      }

      public Object         ObjValue
      {
         get 
         {
            // The stored object is hidden while the value is null, so ObjValue gives null even if
            // an object was stored alongside a null type.
            if (!IsNull) return myValue;
            else return null;
         }
      }


      //Typed value access
      public DLType         AsType
      {
         // Unlike ObjValue, the As* getters read the raw field without the null check; a payload
         // of the wrong type fails the cast, and unboxing a null payload into a value type such as
         // bool throws NullReferenceException.
         get { return (DLType)myValue; }
      }

      public bool           AsBool
      {
         get { return (bool) myValue; }
      }

      public byte           AsByte
      {
         get { return (byte) myValue; }
      }

      public int            AsInt
      {
         get { return (int) myValue; }
      }

      public long           AsLong
      {
         get { return (long) myValue; }
      }

      public double         AsDouble
      {
         get { return (double)myValue; }
      }

      public String         AsString
      {
         get { return (String)myValue; }
      }

      public Date           AsDate
      {
         get { return (Date)myValue; }
      }

      public DateTime       AsDateTime
      {
         get { return (DateTime)myValue; }
      }

      public Error          AsError
      {
         get { return (Error)myValue; }
      }

      public IDLField        AsField
      {
         get { return (IDLField)myValue; }
      }

      public IDLRecord       AsRecord
      {
         get { return (IDLRecord)myValue; }
      }

      public IDLRecordSet    AsRecordSet
      {
         get { return (IDLRecordSet)myValue; }
      }

      public IDLVarArray     AsVarArray
      {
         get { return (IDLVarArray)myValue; }
      }

      public IDLArrayT<DLType> AsTypeArray
      {
         get { return (IDLArrayT<DLType>)myValue; }
      }

      public IDLArrayT<bool> AsBoolArray
      {
         get { return (IDLArrayT<bool>)myValue; }
      }

      public IDLArrayT<byte> AsByteArray
      {
         get { return (IDLArrayT<byte>)myValue; }
      }

      public IDLArrayT<int> AsIntArray
      {
         get { return (IDLArrayT<int>)myValue; }
      }

      public IDLArrayT<long> AsLongArray
      {
         get { return (IDLArrayT<long>)myValue; }
      }

      public IDLArrayT<double> AsDoubleArray
      {
         get { return (IDLArrayT<double>)myValue; }
      }

      public IDLArrayT<string> AsStringArray
      {
         get { return (IDLArrayT<string>)myValue; }
      }

      public IDLArrayT<Date> AsDateArray
      {
         get { return (IDLArrayT<Date>)myValue; }
      }

      public IDLArrayT<DateTime> AsDateTimeArray
      {
         get { return (IDLArrayT<DateTime>)myValue; }
      }

      public IDLArrayT<Error> AsErrorArray
      {
         get { return (IDLArrayT<Error>)myValue; }
      }

      public IDLArrayT<IDLField> AsFieldArray
      {
         get { return (IDLArrayT<IDLField>)myValue; }
      }

      public IDLArrayT<IDLRecord> AsRecordArray
      {
         get { return (IDLArrayT<IDLRecord>)myValue; }
      }

      public IDLArrayT<IDLRecordSet> AsRecordSetArray
      {
         get { return (IDLArrayT<IDLRecordSet>)myValue; }
      }

      public bool TryGet<T>(out T value)
      {
         // Reads the raw field rather than ObjValue, so a stored object is still returned when the
         // type is null; a null payload fails the is-test and yields false with default(T).
         Object objValue = myValue;
         if (objValue is T) {
            value = (T)myValue;
            return true;
         }
         value = default(T);
         return false;
      }









      public static IDLValue Construct(Object value)
      {
         if(value == null) return TNullValue.Instance;

         // Unlike the object constructor, the type here comes from the runtime system type, and a
         // type that FromSystemType leaves unmapped yields the shared null value instead of a
         // TObjValue.
         Type      systemType = value.GetType();
         DLType    dlType = DLType.FromSystemType(systemType);

         if(dlType == null) {
            return TNullValue.Instance;
         }
         return new TObjValue(dlType, value);
      }

      public static IDLValue Clone(IDLValue other)
      {
         if (other == null) return TNullValue.Instance;
         // Copies the type and the ObjValue reference into a new wrapper; a reference-type payload
         // is shared, not copied.
         return new TObjValue(other.Type, other.ObjValue);
      }

      public static IDLValue Clone(IDLValue_bak other)
      {
         if (other == null) return TNullValue.Instance;
         return new TObjValue(other.Type, other.ObjValue);
      }
   }

}
