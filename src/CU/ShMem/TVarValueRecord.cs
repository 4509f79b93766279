/*
 * Keeps a record of named values, where each entry must hold a value kind, and fills it from
 * pointers, plain C# values or other records. The constructor creates a TVarRecord and installs it
 * as the proxied inner object, so reads through the view and writes through myRecord reach the
 * same data. Every writer ends in SetValue, which applies the value-kind check per name. Select is
 * delegated to the view over the same record.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem {
  // ==================== TVarValueRecord ====================
  public class TVarValueRecord : TFlatObjectProxyT<TVarValueRecordView> {

    /// <summary>
    /// The inner record that all writes go to, and the same instance the constructor passes to
    /// SetInner.
    /// </summary>
    private TVarRecord myRecord;


    public static implicit operator TVarValueRecordView(TVarValueRecord record) {
      return new TVarValueRecordView(record.PeekPtr());
    }


    // ===== constructors =====
    public TVarValueRecord() : base(null, false) {
      // The record must exist before SetInner is called, because the proxy wraps it from then on.
      myRecord = new TVarRecord();
      SetInner(myRecord, true);
    }

    /// <summary>
    /// A non-value pointer deletes the name instead of storing it, and false is returned. This
    /// makes passing a null or non-value pointer a way to clear an entry.
    /// </summary>
    public bool SetValue(TStringParam name, FlatPtr ptr) {
      if (!ptr.FlatType.IsValue) {
        myRecord.Remove(name);
        return false;
      }
      return myRecord.Set(name, ptr);
    }
    public bool SetValue(TStringParam name, FlatHandle h) {
      return SetValue(name, new FlatPtr(h));
    }
    public bool SetValue(TStringParam name, IFlatObject value) {
      return SetValue(name, value.GetPtr(true));
    }

    /// <summary>
    /// The typed Set overloads drop SetValue's result, so a caller that needs to know whether the
    /// entry was stored must call SetValue directly.
    /// </summary>
    public void SetScalar<T>(TStringParam name, T value) where T : unmanaged {
      SetValue(name, FlatPtr.AllocScalar(value));
    }
    public void Set<T>(TStringParam name, TScalar<T> scalar) where T : unmanaged {
      SetValue(name, scalar.GetPtr(true));
    }
    public void Set<T>(TStringParam name, TScalarView<T> scalar) where T : unmanaged {
      SetValue(name, scalar.FlatPtr.AddRef());
    }

    public void Set(TStringParam name, bool value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, byte value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, short value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, int value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, long value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, Date value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, DateTime value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, double value) {
      SetScalar(name, value);
    }
    public void Set(TStringParam name, FlatType value) {
      SetScalar(name, value);
    }

    public void Set(TStringParam name, string s) {
      SetValue(name, FlatPtr.AllocString(s));
    }
    public void Set(TStringParam name, TString s) {
      SetValue(name, s.GetPtr(true));
    }
    public void Set(TStringParam name, TStringView s) {
      SetValue(name, s.FlatPtr.AddRef());
    }

    public void Set(TStringParam name, byte[] blob) {
      SetValue(name, FlatPtr.AllocBlob(blob));
    }
    public void Set(TStringParam name, TBlob blob) {
      SetValue(name, blob.GetPtr(true));
    }
    public void Set(TStringParam name, TBlobView blob) {
      SetValue(name, blob.FlatPtr.AddRef());
    }

    public void Set(TStringParam name, Error err) {
      SetValue(name, FlatPtr.AllocError(err));
    }
    public void Set(TStringParam name, TError err) {
      SetValue(name, err.GetPtr(true));
    }

    public void SetError(TStringParam name, string errText = null) {
      SetValue(name, FlatPtr.AllocError(errText));
    }
    /// <summary>
    /// The object is converted through TVarValue.AllocPtr; a type that Set(object) does not
    /// recognise does not produce a value pointer, so SetValue removes the name.
    /// </summary>
    public void SetObjValue(TStringParam name, object objValue) {
      SetValue(name, TVarValue.AllocPtr(objValue));
    }


    public bool Remove(TStringParam name) {
      return myRecord.Remove(name);
    }
    public void RemoveAll() {
      myRecord.RemoveAll();
    }


    /// <summary>
    /// Copies entries in index order and stops at the first entry SetValue rejects. Entries copied
    /// before that point stay in this record, so a false result can leave a partial merge.
    /// </summary>
    public bool Merge(TVarValueRecordView other) {
      for (uint i = 0; i < other.Count; ++i) {
        var name = other.GetNameAt(i);
        var h = other.GetValueHandleAt(i);
        // The handle from the other record gets its own reference before it is passed on,
        // since SetValue takes over the reference it receives.
        if (!SetValue(name, new FlatPtr(h).AddRef())) {
          return false;
        }
      }
      return true;
    }


    public bool Select(TStringArrayView names, TVarArray selectedValues) {
      return GetView().Select(names, selectedValues);
    }
    public bool Select(IEnumerable<string> names, object[] values) {
      return GetView().Select(names, values);
    }


  }// class TVarValueRecord

}
