/*
 * Records pair an IDLFieldSet with an IDLVarArray of values. Lookups by name or by field find the
 * position in the field set, then read the value at that index. DLRecordView takes the source
 * record's field set and value array references at construction, so it keeps showing those objects
 * even if the source later exposes different ones. DLRecordSet holds no state.
 */
namespace DORLABEX.Core;

public class DLRecordView : IDLRecord {
  public DLRecordView(IDLRecord other) {
    myFields = other.Fields;
    myValues = other.Values;
  }
  public IDLFieldSet Fields { get { return myFields; } }
  public IDLVarArray Values { get { return myValues; } }
  public IDLValue GetValue(int index) { return myValues.GetValueAt(index); }
  /// <summary>
  /// Assumes that fields and values are in the same order; a name missing from the set passes
  /// IndexOf's result straight to GetValueAt.
  /// </summary>
  public IDLValue GetValue(string name) { return myValues.GetValueAt(Fields.IndexOf(name)); }
  /// <summary>
  /// Matches by name only, so a field with the same name but a different type still finds the
  /// value.
  /// </summary>
  public IDLValue GetValue(IDLField fld) { return myValues.GetValueAt(Fields.IndexOf(fld.Name)); }
  public IDLValue[] GetValues() { return myValues.GetValues(); }

  public object GetObjValue(int index) { return GetValue(index).ObjValue; }
  public object GetObjValue(string name) { return GetValue(name).ObjValue; }
  public object GetObjValue(IDLField fld) { return GetValue(fld).ObjValue; }
  public object[] GetObjValues() { return myValues.GetObjValues(); }

  private IDLFieldSet myFields;
  private IDLVarArray myValues;
}

public class DLRecord : IDLRecord {
  /// <summary>
  /// Stores both references without checking that the number of fields matches the number of
  /// values.
  /// </summary>
  public DLRecord(IDLFieldSet flds, IDLVarArray values) {
    myFields = flds;
    myValues = values;
  }
  public IDLFieldSet Fields { get { return myFields; } }
  public IDLVarArray Values { get { return myValues; } }
  public IDLValue GetValue(int index) { return myValues.GetValueAt(index); }
  public IDLValue GetValue(string name) { return myValues.GetValueAt(Fields.IndexOf(name)); }
  public IDLValue GetValue(IDLField fld) { return myValues.GetValueAt(Fields.IndexOf(fld.Name)); }
  public IDLValue[] GetValues() { return myValues.GetValues(); }

  public object GetObjValue(int index) { return GetValue(index).ObjValue; }
  public object GetObjValue(string name) { return GetValue(name).ObjValue; }
  public object GetObjValue(IDLField fld) { return GetValue(fld).ObjValue; }
  public object[] GetObjValues() { return myValues.GetObjValues(); }

  private IDLFieldSet myFields;
  private IDLVarArray myValues;
}
public class DLRecordSet {
  public DLRecordSet() {
  }
}
