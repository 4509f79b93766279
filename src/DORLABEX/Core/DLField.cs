/*
 * Describes a named column with an optional DLType and optional short and long names. It writes
 * and reads a field as a four-item string list: type, name, short name, long name. DLFieldSet is a
 * named set of fields that also presents itself through IDLVarArray and IDLArrayT<IDLField>. When
 * it is accessed as generic values, each field is wrapped in a DLValueT<IDLField>.
 */
using System.Collections;
using System.Collections.Generic;
using CU;

namespace DORLABEX.Core;
public class DLField : IDLField {
  private DLField() { }
  public DLField(DLType dlType, string name, string shortName = null, string longName = null) {
    myDLType = dlType;
    // Names sit in the fixed slots 0, 1 and 2. The ShortName and LongName properties fall back to
    // Name for a null slot, while GetNames and NameAt return the raw nulls.
    myNames = new string[] { name, shortName, longName };
  }
  public DLField(string name, string shortName = null, string longName = null) {
    myDLType = null;
    myNames = new string[] { name, shortName, longName };
  }
  public DLType Type { get { return myDLType; } }
  public string Name { get { return myNames[0]; } }
  public string ShortName { get { return myNames[1] ?? Name; } }
  public string LongName { get { return myNames[2] ?? Name; } }
  public string[] GetNames() { return myNames; }
  /// <summary>
  /// Counts the slots, null ones included, so it is 3 for fields built by the public constructors.
  /// </summary>
  public int NameCount { get { return myNames.Length; } }
  public string NameAt(int nameIndex) { return myNames[nameIndex]; }
  public override string ToString() { return Name; }
  public void Write(StrWriter wr) {
    // A null type is written as an empty string, and the raw name slots are written, so a null
    // short or long name reaches the writer as null rather than as the Name fallback.
    string ty = myDLType != null ? myDLType.ToString() : string.Empty;
    string nm = myNames[0];
    string sn = myNames[1];
    string ln = myNames[2];
    wr.Write((IEnumerable<string>)(new string[] { ty, nm, sn, ln }));
  }
  public static bool TryParse(StrReader rd, out IDLField value) {
    // Expects the layout that Write produces, with the type name first, then name, short name and
    // long name; a null list means the parse failed.
    var items = rd.String.ReadList();
    if(items == null) { value = null; return false; }
    var dlType = DLType.FromName(items[0]);
    var name = items[1];
    var shortName = items[2];
    var longName = items[3];
    value = new DLField(dlType, name, shortName, longName);
    return true;
  }
  public static bool TryParse(string s, out IDLField value) { return TryParse(new StrReader((StrView)s), out value); }

  private DLType myDLType;
  private string[] myNames;
}

/// <summary>
/// The generic TryGetTypedValueAt checks the runtime type only through the explicit IDLVarArray
/// implementation. The public generic overload always fails, and the IDLField overload returns the
/// field at the index without a range check.
/// </summary>
public class DLFieldSet : DLSetOfNamed<IDLField>, IDLFieldSet {
  public DLFieldSet() { }
  public DLFieldSet(IEnumerable<IDLField> flds) { foreach(var f in flds) { this.Add(f); } }
  public DLFieldSet(IEnumerable<string> fldNames) { foreach(var n in fldNames) { this.Add(new DLField(n)); } }
  object IDLVarArray.GetObjValueAt(int index) { return this[index]; }
  object[] IDLVarArray.GetObjValues() { var res = new object[Count]; for(int i = 0; i < Count; i++) { res[i] = this[i]; }; return res;
}
  IDLField IDLArrayT<IDLField>.GetTypedValueAt(int index) { return this[index]; }
  IDLField[] IDLArrayT<IDLField>.GetTypedValues() { var res = new IDLField[Count]; for(int i = 0; i < Count; i++) { res[i] = this[i]; }; return res; }
  /// <summary>
  /// Each access allocates a new DLValueT&lt;IDLField&gt; wrapper around the stored field.
  /// </summary>
  IDLValue IDLVarArray.GetValueAt(int index) { return new DLValueT<IDLField>(this[index]); }
  IDLValue[] IDLVarArray.GetValues() { var res = new IDLValue[Count]; for(int i = 0; i < Count; i++) { res[i] = new DLValueT<IDLField>(this[i]); }; return res; }
  bool IDLVarArray.TryGetTypedValueAt<TOther>(int index, out TOther value) {
    var typed = this as IDLArrayT<TOther>;
    if(typed != null && index >= 0 && index < Count) { value = typed.GetTypedValueAt(index); return true; }
    value = default;
    return false;
  }
  public bool TryGetTypedValueAt<TOther>(int index, out TOther value) { value = default; return false; }
  public bool TryGetTypedValueAt(int index, out IDLField value) { value = this[index]; return true; }
}
