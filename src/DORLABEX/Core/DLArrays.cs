/*
 * Array containers for the value model. DLVarArray holds mixed IDLValue items, and DLArrayT<T>
 * holds raw T items that it wraps in a DLValueT<T> whenever they are read as generic values. The
 * two builders collect items in a List and then produce one of these arrays. DLVarArrayReader
 * walks an IDLVarArray in order with a cursor that moves only on a successful read. The
 * constructors that take a T[] or IDLValue[] keep that array itself rather than a copy. A null
 * backing array counts as empty for Count and for enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace DORLABEX.Core;
public class DLVarArray : IDLVarArray {
  public DLVarArray() { myValues = null; }
  public DLVarArray(IDLValue[] values) { myValues = values; }
  public DLVarArray(IDLVarArray other) { myValues = other.GetValues(); }
  /// <summary>
  /// Builds a new array of other.Count items, wrapping each item's GetValueAt result in a
  /// DLObjValue.
  /// </summary>
  public DLVarArray(IDLVarArray_bak other) {
    var vv = new IDLValue[other.Count];
    for(int i = 0; i < other.Count; i++) {
      vv[i] = new DLObjValue(other.GetValueAt(i));
    }
    myValues = vv;
  }

  /// <summary>
  /// A default-constructed instance counts as empty, but GetValues then returns null rather than an
  /// empty array.
  /// </summary>
  public int Count { get { return myValues == null ? 0 : myValues.Length; } }
  public IDLValue GetValueAt(int index) { return myValues[index]; }
  public IDLValue[] GetValues() { return myValues; }

  public object GetObjValueAt(int index) { return GetValueAt(index).ObjValue; }
  public object[] GetObjValues() {
    var res = new object[Count];
    for(int i = 0; i < Count; i++) { res[i] = GetObjValueAt(i); }
    return res;
  }

  /// <summary>
  /// Returns false with value left at default when the index is out of range, including negative,
  /// or when the item's TryGet fails.
  /// </summary>
  public bool TryGetTypedValueAt<T>(int index, out T value) { value = default; return index >= 0 && index < Count && GetValueAt(index).TryGet(out value); }

  /// <summary>
  /// Enumerates a fresh empty array when the backing array is null, so foreach over a default
  /// instance yields nothing.
  /// </summary>
  public IEnumerator<IDLValue> GetEnumerator() { return ((IEnumerable<IDLValue>)(myValues ?? new IDLValue[0])).GetEnumerator(); }
  IEnumerator IEnumerable.GetEnumerator() { return (myValues ?? new IDLValue[0]).GetEnumerator(); }

  private IDLValue[] myValues;
}
public class DLArrayT<T> : IDLArrayT<T> {
  public DLArrayT() { myValues = null; }
  public DLArrayT(T[] values) { myValues = values; }
  public DLArrayT(IDLArrayT<T> other) { myValues = other.GetTypedValues(); }
  public DLArrayT(IDLArrayT_bak<T> other) { myValues = other.GetTypedValues(); }

  public int Count { get { return myValues == null ? 0 : myValues.Length; } }
  /// <summary>
  /// Each call allocates a new DLValueT&lt;T&gt; wrapper, so repeated calls return distinct
  /// IDLValue objects for the same item.
  /// </summary>
  public IDLValue GetValueAt(int index) { return new DLValueT<T>(myValues[index]); }
  public IDLValue[] GetValues() {
    var res = new IDLValue[Count];
    for(int i = 0; i < Count; i++) { res[i] = GetValueAt(i); }
    return res;
  }

  public object GetObjValueAt(int index) { return myValues[index]; }
  public object[] GetObjValues() {
    var res = new object[Count];
    for(int i = 0; i < Count; i++) { res[i] = GetObjValueAt(i); }
    return res;
  }

  public T GetTypedValueAt(int index) { return myValues[index]; }
  public T[] GetTypedValues() { return myValues; }

  /// <summary>
  /// Succeeds only for an index in range when this instance is also an IDLArrayT&lt;TOther&gt;, for
  /// example when TOther is T. Otherwise the value is default and the result is false.
  /// </summary>
  bool IDLVarArray.TryGetTypedValueAt<TOther>(int index, out TOther value) {
    var typed = this as IDLArrayT<TOther>;
    if(typed != null && index >= 0 && index < Count) { value = typed.GetTypedValueAt(index); return true; }
    value = default;
    return false;
  }
  /// <summary>
  /// Calls made with TOther on a reference typed as DLArrayT&lt;T&gt; bind here and always fail;
  /// only calls through an IDLVarArray reference reach the explicit implementation above.
  /// </summary>
  public bool TryGetTypedValueAt<TOther>(int index, out TOther value) { value = default; return false; }

  /// <summary>
  /// Always returns true; an out-of-range index throws from the array access instead of returning
  /// false.
  /// </summary>
  public bool TryGetTypedValueAt(int index, out T value) { value = myValues[index]; return true; }

  public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)(myValues ?? new T[0])).GetEnumerator(); }
  IEnumerator IEnumerable.GetEnumerator() { return (myValues ?? new T[0]).GetEnumerator(); }

  /// <summary>
  /// The given values are appended to the earlier contents.
  /// </summary>
  public void AddRange(IEnumerable<T> values) {
    // The backing array is replaced by a new one, so an array obtained earlier from GetTypedValues
    // keeps only the old items. Example: [1,2] plus [3] gives a new array [1,2,3].
    var l = new List<T>(myValues ?? new T[0]);
    l.AddRange(values);
    myValues = l.ToArray();
  }

  private T[] myValues;
}

public class DLVarArrayBuilder {
  public DLVarArrayBuilder() {}

  public int Count { get { return myList.Count; } }
  public void Clear() { myList.Clear(); }

  public IDLValue GetValue(int index) { return myList[index]; }
  public object GetObjValue(int index) { return myList[index].ObjValue; }

  public bool TryGetTypedValue<T>(int index, out T value) { return myList[index].TryGet(out value); }
  /// <summary>
  /// Returns default(T) when the item cannot be read as T, so a failed read looks the same as a
  /// stored default.
  /// </summary>
  public T Get<T>(int index) { this.TryGetTypedValue(index, out T value); return value; }

  public void Replace(int index, object objValue) { myList[index] = Construct(objValue); }

  public void Append(object objValue) { myList.Add(Construct(objValue)); }

  /// <summary>
  /// List.ToArray copies, so later Append or Replace calls do not change arrays already produced.
  /// </summary>
  public IDLVarArray ToArray() { return new DLVarArray(myList.ToArray()); }

  /// <summary>
  /// An IDLValue is kept as it is, and an IDLValue_bak is rewrapped through its ObjValue. A value
  /// accepted by DLType.IsSupportedValue becomes a DLObjValue, and anything else becomes a boxed
  /// default DLNullValue, so no stored item is null.
  /// </summary>
  private static IDLValue Construct(object objValue) {
    if(objValue is IDLValue vv) { return vv; }
    if(objValue is IDLValue_bak vv_) { return new DLObjValue(vv_.ObjValue); }
    return DLType.IsSupportedValue(objValue) ? (IDLValue)new DLObjValue(objValue) : default(DLNullValue);
  }

  private List<IDLValue> myList = new List<IDLValue>();
}

public class DLVarArrayReader {
  public DLVarArrayReader(IDLVarArray varArray) { myVarArray = varArray; myIndex = 0; }
  public bool TryReadObj(out object value) {
    if(myIndex >= myVarArray.Count) { value = null; return false; }
    value = myVarArray.GetObjValueAt(myIndex++);
    return true;
  }
  public bool TryRead<T>(out T value) {
    if(myIndex >= myVarArray.Count) { value = default; return false; }
    // On a type mismatch the cursor stays on the same item, so the caller can retry it with
    // another type or with TryReadObj.
    if(!myVarArray.TryGetTypedValueAt(myIndex, out value)) { return false; }
    myIndex += 1;
    return true;
  } 

  private IDLVarArray myVarArray;
  private int myIndex;
}

/// <summary>
/// The list is copied into a new DLArrayT&lt;T&gt; by ToArray, so the builder can keep growing
/// afterwards without affecting arrays it produced.
/// </summary>
public class DLArrayBuilderT<T> {
  public DLArrayBuilderT() { }
  public int Count { get { return myList.Count; } }
  public void Clear() { myList.Clear(); }
  public void Add(T value) { myList.Add(value); }
  public void AddRange(IEnumerable<T> values) { myList.AddRange(values); }
  /// <summary>
  /// Unwraps each typed value through its Value property and stores only the raw T.
  /// </summary>
  public void AddRange(IEnumerable<IDLValueT<T>> values) {
    foreach(var v in values) { myList.Add(v.Value); }
  }
  public IDLArrayT<T> ToArray() { return new DLArrayT<T>(myList.ToArray()); }
  private List<T> myList = new List<T>();
}
