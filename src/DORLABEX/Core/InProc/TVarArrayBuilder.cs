/*
 * Collects IDLValue items in a mutable list that can also be read as an IDLVarArray while
 * building. ToArray and GetValues copy the list, so later Add, Replace or Clear calls leave an
 * already produced array unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Core.InProc
{
   internal class TVarArrayBuilder : IDLVarArrayBuilder, IDLVarArray
   {
      //Building a VarAray
      public int Count { get { return myList.Count; } }
      public IDLValue this[int index] { get { return myList[index]; } }
      public void Clear() { myList.Clear(); }
      public void Add(IDLValue dlValue) { myList.Add(dlValue); }
      /// <summary>
      /// Generic values are wrapped in TValue&lt;T&gt; directly, bypassing the null check in
      /// Construct, so a value whose T is unmapped is still added.
      /// </summary>
      public void Add<T>(T value) { Add((IDLValue)new TValue<T>(value)); }
      public void Replace(int index, IDLValue dlValue) { myList[index] = dlValue; }
      public void Replace<T>(int index, T value) { Replace(index, (IDLValue)new TValue<T>(value)); }
      public IDLVarArray  ToArray() { return new TVarArray(myList.ToArray()); }

      //Implementing IDLVarArray
      public IDLValue GetValueAt(int index) { return myList[index]; }
      public IDLValue[] GetValues() { return myList.ToArray(); }
      //Convenience Accessors
      public object GetObjValueAt(int index) { return GetValueAt(index).ObjValue; }
      public Object[] GetObjValues()
      {
         var objs = new Object[myList.Count];
         for (int ix = 0; ix < Count; ix++) {
            objs[ix] = GetObjValueAt(ix);
         }
         return objs;
      }
      /// <summary>
      /// Unlike TVarArray, this does not range-check the index; an out-of-range index makes the
      /// list throw ArgumentOutOfRangeException.
      /// </summary>
      public bool TryGetTypedValueAt<T>(int index, out T value) { return myList[index].TryGet(out value); }
      /// <summary>
      /// This enumerates the live list, which throws InvalidOperationException if the builder is
      /// modified during the loop.
      /// </summary>
      public IEnumerator<IDLValue> GetEnumerator() { return myList.GetEnumerator(); }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return myList.GetEnumerator(); }


      List<IDLValue> myList = new List<IDLValue>();
   }


}
