/*
 * Text serialisation helpers for the value model. A type is written as its short name in
 * parentheses. A field is written as a list of type, name, short name and long name.
 * DLStringWriter writes any IDLValue as a type tag followed by its payload, recursing into arrays
 * and records. On the variable-array path each list item carries its own type tag. DLStringWriter
 * reuses the type and field writers in DLStringRW.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CU;

namespace DORLABEX.Core;
public static class DLStringUtil {
  public static void Write(StringBuilder sb, DLType value) { sb.Append("(" + value.ShortName + ")"); }
  public static bool TryParse(StrView s, out DLType value) {
    if(!s.IsFront('(') && !s.IsBack(')')) { value = null; return false; }
    // Drops the first and last character before the name lookup, so "(X)" becomes "X".
    var valStr = s.TrimLeft(1).TrimRight(1);
    value = DLType.FromName(valStr.ToString());
    // value is still set to the FromName result when the type is unsupported and false is
    // returned.
    return value.IsSupported;
  }
  public static void Write(StringBuilder sb, IDLField_bak value) { } 
}

public class DLStringRW {
  public static void WriteType(StrWriter wr, DLType dlType) { wr.WriteLiteral($"({dlType.ShortName})"); }
  public static bool TryParseType(StrReader rd, out DLType dlType) {
    // Reads a span from '(' to ')' with the RTypeCast recognizer; a null token means there is no
    // type tag at this position.
    var token = rd.Read(RTypeCast);
    if(token.IsNull) { dlType = null; return false; }
    var typStr = token.TrimLeft(1).TrimRight(1);
    // Whitespace inside the parentheses is trimmed, so "( X )" and "(X)" name the same type.
    var trimStr = typStr.Trim();
    dlType = DLType.FromName(trimStr.ToString());
    return dlType.IsSupported;
  }
  public static void WriteValue(StrWriter wr, DLType value) { wr.Write(value.ShortName); }
  public static bool TryParseValue(StrReader rd, out DLType value) {
    value = null;
    // Peeks before consuming, so the reader moves only when the name maps to a supported type; on
    // failure the text is left for another parser.
    if(!rd.String.PeekValue(out string typeStr)) return false;
    value = DLType.FromName(typeStr);
    var result = value.IsSupported;
    if(result) ((IStrTokenReader)rd.String).Skip();
    return result;
  }
  public static void WriteValue(StrWriter wr, IDLField value) {
    string ty = value.Type.ShortName;
    string nm = value.Name;
    // A short or long name equal to Name is written as null, since DLField's properties fall back
    // to Name for a null slot.
    string sn = value.ShortName != value.Name ? value.ShortName : null;
    string ln = value.LongName != value.Name ? value.LongName : null;
    wr.Write((IEnumerable<string>)(new string[] { ty, nm, sn, ln }));
  }
  public static bool TryParseValue(StrReader rd, out IDLField value) {
    value = null;
    var items = rd.String.ReadList();
    // Requires at least four list items; a shorter or missing list fails and leaves value null.
    if(items == null || items.Count < 4) return false;
    var dlType = DLType.FromName(items[0]);
    var name = items[1];
    var shortName = items[2];
    var longName = items[3];
    value = new DLField(dlType, name, shortName, longName);
    return true;
  }
  public static void WriteValue(DLStringWriter wr, IDLRecord_bak value) { } 
  /// <summary>
  /// Together these three recognise a parenthesised type tag as a span that begins with '(' and
  /// ends with ')'.
  /// </summary>
  private static readonly IStrRecognizer RTypeCastBegin = StrRecognizer.TChar.Single('(');
  private static readonly IStrRecognizer RTypeCastEnd = StrRecognizer.TChar.Single(')');
  private static readonly IStrRecognizer RTypeCast = new StrRecognizer.TBeginEnd(RTypeCastBegin, RTypeCastEnd);
}

/// <summary>
/// Accumulates everything in one StrWriter, and Write appends, so Clear is needed between unrelated
/// values.
/// </summary>
public class DLStringWriter {
  public override string ToString() { return myWR.ToString(); }
  public void Clear() { myWR.Clear(); }
  public void Write(IDLValue value) {
    // A null value is written as the Null type tag followed by the null marker.
    var t = value != null ? value.Type : DLType.Null;
    writeType(t);
    // The type ID chooses which As* accessor is read, so the payload matches the tag already
    // written. An ID not listed here still gets its tag, followed by the null marker.
    switch(t.ID) {
      case DLTypeID.Null       : writeNull(); break;
      case DLTypeID.Type       : writeValue(value.AsType); break;
      case DLTypeID.Bool       : writeValue(value.AsBool); break;
      case DLTypeID.Byte       : writeValue(value.AsByte); break;
      case DLTypeID.Int        : writeValue(value.AsInt); break;
      case DLTypeID.Long       : writeValue(value.AsLong); break;
      case DLTypeID.Double     : writeValue(value.AsDouble); break;
      case DLTypeID.String     : writeValue(value.AsString); break;
      case DLTypeID.Date       : writeValue(value.AsDate); break;
      case DLTypeID.DateTime   : writeValue(value.AsDateTime); break;
      case DLTypeID.Error      : writeValue(value.AsError); break;
      case DLTypeID.Field      : writeValue(value.AsField); break;
      case DLTypeID.Record     : writeValue(value.AsRecord); break;
      case DLTypeID.RecordSet  : writeValue(value.AsRecordSet); break;
      case DLTypeID.Array      : writeValue(value.AsVarArray); break;
      // Typed arrays are cast to IDLVarArray, so their items go through the generic list path and
      // each item is written as a full tagged value.
      case DLTypeID.TypeArray  : writeValue((IDLVarArray)value.AsTypeArray); break;
      case DLTypeID.BoolArray  : writeValue((IDLVarArray)value.AsBoolArray); break;
      case DLTypeID.ByteArray  : writeValue((IDLVarArray)value.AsByteArray); break;
      case DLTypeID.IntArray   : writeValue((IDLVarArray)value.AsIntArray); break;
      case DLTypeID.LongArray  : writeValue((IDLVarArray)value.AsLongArray); break;
      case DLTypeID.DoubleArray: writeValue((IDLVarArray)value.AsDoubleArray); break;
      case DLTypeID.StringArray: writeValue((IDLVarArray)value.AsStringArray); break;
      case DLTypeID.DateArray  : writeValue((IDLVarArray)value.AsDateArray); break;
      case DLTypeID.DateTimeArray: writeValue((IDLVarArray)value.AsDateTimeArray); break;
      case DLTypeID.ErrorArray : writeValue((IDLVarArray)value.AsErrorArray); break;
      case DLTypeID.FieldArray : writeValue((IDLVarArray)value.AsFieldArray); break;
      case DLTypeID.RecordArray: writeValue((IDLVarArray)value.AsRecordArray); break;
      case DLTypeID.RecordSetArray: writeValue((IDLVarArray)value.AsRecordSetArray); break;
      default: writeNull(); break;
    }
  }

  private void writeType(DLType t) { myWR.WriteLiteral($"({t.ShortName})"); }

  private void writeNull() { myWR.WriteNull(); }

  private void beginList() { myWR.BeginList(); }
  private void beginListItem() { myWR.BeginListItem(); }
  private void endList() { myWR.EndList(); }

  private void writeValue(bool value) { myWR.Write(value); }
  private void writeValue(byte value) { myWR.Write(value); }
  private void writeValue(int value) { myWR.Write(value); }
  private void writeValue(long value) { myWR.Write(value); }
  private void writeValue(double value) { myWR.Write(value); }
  private void writeValue(string value) { myWR.Write(value); }
  private void writeValue(Date value) { myWR.Write(value); }
  private void writeValue(DateTime value) { myWR.Write(value); }
  private void writeValue(Error value) { myWR.Write(value); }

  private void writeValue(IEnumerable<StrView> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<string> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<bool> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<byte> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<int> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<long> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<double> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<Date> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<DateTime> items) { myWR.Write(items); }
  private void writeValue(IEnumerable<Error> items) { myWR.Write(items); }

  /// <summary>
  /// Each item is preceded by a list-item marker and written recursively with its own type tag, so
  /// nested arrays and records become nested lists. Example: an array holding the ints 1 and 2
  /// becomes a two-item list, each item an Int tag followed by the number.
  /// </summary>
  private void writeValue(IDLVarArray varArray) {
    beginList();
    for(int i = 0; i < varArray.Count; i++) {
      beginListItem();
      Write(varArray.GetValueAt(i));
    }
    endList();
  }

  private void writeValue(IDLValue[] values) {
    beginList();
    for(int i = 0; i < values.Length; i++) {
      beginListItem();
      Write(values[i]);
    }
    endList();
  }

  private void writeValue(DLType value) { DLStringRW.WriteValue(myWR, value); }
  private void writeValue(IDLField value) { DLStringRW.WriteValue(myWR, value); }
  private void writeValue(IDLFieldSet value) { writeValue(value as IDLArrayT_bak<IDLField>); }
  /// <summary>
  /// A record becomes a two-item list: first the field set, then its values as a list of tagged
  /// values.
  /// </summary>
  private void writeValue(IDLRecord value) {
    beginList();
    beginListItem();
    writeValue(value.Fields);
    beginListItem();
    writeValue(value.GetValues());
    endList();
  }
  private void writeValue(IDLRecordSet value) {
    // Reads records until the reader returns null and writes them one after another, with no
    // enclosing list or count around them.
    var reader = value.GetReader();
    IDLRecord record;
    while((record = reader.Read()) != null) { writeValue(record); }
  }
  private void writeValue(IDLRecordSet_bak value) { } 

  /// <summary>
  /// Passes each item to the given delegate, so items are written as bare payloads without their
  /// own type tags, unlike the IDLVarArray path.
  /// </summary>
  private void writeArrayItems<T>(IDLArrayT_bak<T> arr, DWriteItem<T> wr) {
    beginList();
    for(int i = 0; i < arr.Count; i++) {
      beginListItem();
      wr(arr.GetTypedValueAt(i));
    }
    endList();
  }

  private void writeValue(IDLArrayT_bak<DLType> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<bool> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<byte> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<int> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<long> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<double> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<string> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<Date> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<DateTime> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<Error> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<IDLField> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<IDLRecord> value) { this.writeArrayItems(value, writeValue); }
  private void writeValue(IDLArrayT_bak<IDLRecordSet_bak> value) { this.writeArrayItems(value, writeValue); }

  /// <summary>
  /// Lets writeArrayItems take any of the overloaded writeValue methods for a single item.
  /// </summary>
  private delegate void DWriteItem<T>(T value);

  private StrWriter myWR = new StrWriter();
}
