/*
 * Maps enum values to strings and back, with string lookups that ignore case under the invariant
 * culture. Add fills both dictionaries, and Parse, ToString and Write use them directly. CanRead,
 * TryRead and Read instead match text in a StrReader through a recognizer built lazily from all
 * known strings and then cached.
 */
using CU;
using System;
using System.Collections.Generic;


namespace DORLABEX.Base {
  public class TStrEnumValue<TEnum> : IStrEnum<TEnum> {
    private Dictionary<TEnum, string> EnumToStr = new Dictionary<TEnum, string>();
    /// <summary>
    /// Because lookups ignore case, "abc" and "ABC" parse alike, and two strings differing only in
    /// case cannot both be added.
    /// </summary>
    private Dictionary<string, TEnum> StrToEnum = new Dictionary<string, TEnum>(StringComparer.InvariantCultureIgnoreCase);

    private IStrRecognizer myRecognizer;

    /// <summary>
    /// A null string throws here, since Dictionary rejects null keys.
    /// </summary>
    public bool CanParse(string s) {
      return StrToEnum.ContainsKey(s);
    }

    public bool TryParse(string s, out TEnum value) {
      return StrToEnum.TryGetValue(s, out value);
    }

    public TEnum Parse(string s, TEnum notFound = default(TEnum)) {
      TEnum value;
      if (!TryParse(s, out value)) {
        return notFound;
      }

      return value;
    }

    public string ToString(TEnum value, string notFound = null) {
      string s;
      if (!EnumToStr.TryGetValue(value, out s)) {
        return notFound;
      }

      return s;
    }

    public bool CanRead(StrReader rd) {
      return rd.Peek(getRecognizer()).NotNull;
    }

    public bool TryRead(StrReader rd, out TEnum value) {
      StrView sv = rd.Read(getRecognizer());
      if (sv.IsNull) {
        value = default(TEnum);
        return false;
      }

      // The recognized text goes back through Parse, so the result is true whenever the reader
      // produced text, even if Parse fell back to default(TEnum).
      value = Parse(sv.ToString(), default(TEnum));
      return true;
    }

    public TEnum Read(StrReader rd, TEnum notFound = default(TEnum)) {
      TEnum value;
      if (!TryRead(rd, out value)) {
        return notFound;
      }

      return value;
    }

    /// <summary>
    /// A value with no mapping writes nothing, and the writer is left unchanged.
    /// </summary>
    public void Write(StrWriter wr, TEnum value) {
      string s;
      if (!EnumToStr.TryGetValue(value, out s)) {
        return;
      }

      wr.Write(s);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated enum value or a repeated string, ignoring case.
    /// </summary>
    internal void Add(TEnum id, string s) {
      EnumToStr.Add(id, s);
      StrToEnum.Add(s, id);
    }

    private IStrRecognizer getRecognizer() {
      // The recognizer is built once on the first read and then cached, so strings added later are
      // not matched by CanRead or TryRead. All Add calls must come before any read.
      if (myRecognizer == null) {
        StrRecognizer.TLongest rec = new StrRecognizer.TLongest();
        foreach (string s in StrToEnum.Keys) {
          rec.Add(StrRecognizer.TLiteral.CaseInsensitive(s));
        }

        myRecognizer = rec;
      }

      return myRecognizer;
    }
  }
}
