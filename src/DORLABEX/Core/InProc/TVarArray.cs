/*
 * Stores a fixed IDLValue array behind IDLVarArray and enumeration, and its static Construct
 * overloads wrap a TVarArray in a TValue<IDLVarArray>. A null array stands for an empty one: Count
 * gives 0 and enumeration walks an empty array, though GetValueAt and GetValues still read the raw
 * field. The array passed in is stored and later returned by GetValues as the same reference, so a
 * caller changing it changes this instance. The Clone overloads rewrap each element through
 * TObjValue.Clone before constructing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU;

namespace DORLABEX.Core.InProc
{
   /// <summary>
   /// An immutable array of dynamically typed values
   /// </summary>
   internal class TVarArray : IDLVarArray, IEnumerable<IDLValue>
   {
      //Constructors
      public TVarArray()                                 { myValues = null; }
      public TVarArray(IDLValue[] values)                 { myValues = values; }
      public TVarArray(IDLVarArray other)         { myValues = other.GetValues(); }
      public TVarArray(IDLVarArray_bak other)
      {
         IDLValue[] others = new IDLValue[other.Count];
         // Elements are read by index up to other.Count, which is read again on every pass of the
         // loop.
         for (int i=0; i<other.Count; i++) {
            others[i] = (IDLValue)new DLObjValue(other.GetValueAt(i));
         }
         myValues = others;
      }

      //Record Values
      public int Count  { get { if (myValues == null) return 0; else return myValues.Length; } }
      public IDLValue GetValueAt(int index) { return myValues[index]; }
      public IDLValue[] GetValues() { return myValues; }

      //Convenience Accessors
      public object GetObjValueAt(int index) { return GetValueAt(index).ObjValue; }
      public Object[] GetObjValues()
      {
         var objs = new Object[Count];
         for (int ix = 0; ix < Count; ix++) {
            objs[ix] = GetObjValueAt(ix);
         }
         return objs;
      }
      /// <summary>
      /// The index is range-checked first, so an out-of-range index or a null backing array returns
      /// false with default instead of throwing; for example, index 3 on a 3-element array fails
      /// the index &lt; Count test.
      /// </summary>
      public bool TryGetTypedValueAt<T>(int index, out T value) { value = default(T); return index >= 0 && index < Count && GetValueAt(index).TryGet(out value); }


      //IEnumerable
      public IEnumerator<IDLValue> GetEnumerator() { return ((IEnumerable<IDLValue>)(myValues ?? new IDLValue[0])).GetEnumerator(); }
      /// <summary>
      /// Both enumerators fall back to a fresh empty array when myValues is null.
      /// </summary>
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return (myValues ?? new IDLValue[0]).GetEnumerator(); }

      //Fields
      IDLValue[]  myValues;


      //Static Methods
      public static IDLValueT<IDLVarArray> Construct(IDLValue[] dlValues)
      {
         IDLVarArray   result = new TVarArray(dlValues);
         // The array is wrapped without copying, then held as a typed value whose DLType comes
         // from the static lookup of TValue<IDLVarArray>.
         return new TValue<IDLVarArray>(result);
      }

      public static IDLValueT<IDLVarArray> Construct(IDLVarArray other)
      {
         // Reuses the result of other.GetValues; for a TVarArray source that is its own backing
         // array, so the two instances share storage.
         return Construct(other.GetValues());
      }

      public static IDLValueT<IDLVarArray> Construct(IEnumerable<IDLValue> dlValues)
      {
         return Construct(dlValues.ToArray());
      }

      public static IDLValueT<IDLVarArray> Construct(System.Collections.IEnumerable values)
      {
         var dlValues = new List<IDLValue>();
         foreach (var value in values) {
            // Each raw object goes through TObjValue.Construct, so null or unmapped items become
            // TNullValue.Instance entries and the count matches the input's.
            dlValues.Add(TObjValue.Construct(value));
         }
         return Construct(dlValues.ToArray());
      }


      public static IDLValueT<IDLVarArray> Clone(IEnumerable<IDLValue> dlValues)
      {
         var newValues = new List<IDLValue>();
         foreach (var dlValue in dlValues) {
            newValues.Add(TObjValue.Clone(dlValue));
         }
         // A List<IDLValue> binds to the IEnumerable<IDLValue> overload rather than the untyped
         // one, so the cloned values are not wrapped a second time.
         return Construct(newValues);
      }

      public static IDLValueT<IDLVarArray> Clone(IEnumerable<IDLValue_bak> dlValues)
      {
         var newValues = new List<IDLValue>();
         foreach (var dlValue in dlValues) {
            newValues.Add(TObjValue.Clone(dlValue));
         }
         return Construct(newValues);
      }

   }

}
