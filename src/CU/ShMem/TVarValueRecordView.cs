/*
 * Gives read-only access by name or by index to a record whose entries are flat values. Names and
 * values are the parallel arrays of the wrapped TVarRecordView; a name's index in the sorted Names
 * array is also its index in Values. Lookups return TVarValueView, or FlatHandle.Null when a name
 * is missing.
 */
using System.Collections.Generic;

namespace CU.ShMem {
  // ==================== TVarValueRecordView ====================
  public struct TVarValueRecordView {
    private TVarRecordView myInner;


    public TVarValueRecordView(FlatPtr ptr) {
      myInner = new TVarRecordView(ptr);
    }
    public TVarValueRecordView(FlatHandle h) {
      myInner = new TVarRecordView(h);
    }


    // ===== properties =====
    public FlatPtr FlatPtr => myInner.FlatPtr;
    public FlatHandle FlatHandle => myInner.FlatHandle;
    public bool IsNull => myInner.IsNull;
    public bool NotNull => myInner.NotNull;
    public uint Count => myInner.Count;
    public TSortedStringArrayView Names => myInner.Names;
    public TVarArrayView Values => myInner.Values;

    // ===== methods =====
    public int IndexOfName(TStringParam name) {
      return Names.IndexOf(name);
    }
    public bool ContainsName(TStringParam name) {
      return Names.Contains(name);
    }
    public bool ContainsAnyName(TSortedStringArrayView sList) {
      return Names.ContainsAny(sList);
    }
    public bool ContainsAnyName(TStringArrayView sList) {
      return Names.ContainsAny(sList);
    }
    public bool ContainsAnyName(IEnumerable<string> sList) {
      return Names.ContainsAny(sList);
    }
    public bool ContainsAllNames(TSortedStringArrayView sList) {
      return Names.ContainsAll(sList);
    }
    public bool ContainsAllNames(TStringArrayView sList) {
      return Names.ContainsAll(sList);
    }
    public bool ContainsAllNames(IEnumerable<string> sList) {
      return Names.ContainsAll(sList);
    }

    public TStringView GetNameAt(uint index) {
      return Names.GetStringViewAt(index);
    }
    public FlatHandle GetValueHandleAt(uint index) {
      return Values.GetHandleAt(index);
    }
    /// <summary>
    /// IndexOf gives a negative index for a missing name, so that case is mapped to FlatHandle.Null
    /// instead of being used as an index.
    /// </summary>
    public FlatHandle GetValueHandle(TStringParam name) {
      int index = IndexOfName(name);
      if(index < 0) {
        return FlatHandle.Null;
      }
      return GetValueHandleAt((uint)index);
    }
    public TVarValueView GetValueAt(uint index) {
      return new TVarValueView(GetValueHandleAt(index));
    }
    public TVarValueView GetValue(TStringParam name) {
      return new TVarValueView(GetValueHandle(name));
    }

    public bool IsValue(TStringParam name, TVarValueView value) {
      return GetValue(name).IsEqualTo(value);
    }

    public bool Select(TStringArrayView names, TVarArray selectedValues) {
      for(uint i = 0; i < names.Count; ++i) {
        var name = names.GetStringViewAt(i);
        var h = GetValueHandle(name);
        // Slot i receives the value for names[i], with a missing name giving a null handle. If
        // Replace fails, the reference taken by AddRef is released and the method stops; slots
        // filled before that stay filled.
        if(!selectedValues.Replace(i, h.AddRef())) {
          h.Release();
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Fills at most values.Length slots. Example: names a, b, c with a two-slot array fill slots 0
    /// and 1 and ignore c. With fewer names than slots, the remaining slots keep their old
    /// contents. A missing name goes through GetObject on an empty view. This method always returns
    /// true.
    /// </summary>
    public bool Select(IEnumerable<string> names, object[] values) {
      uint i = 0;
      int size = values.Length;
      foreach(var name in names) {
        if(i >= size) {
          break;
        }
        var view = GetValue(name);
        values[i++] = view.GetObject();
      }
      return true;
    }

  }// class TVarValueRecordView

}
