/*
 * Gathers distinct field and symbol strings into one shared instance, guarding both collections
 * with a single lock. CollectData builds a CollectedData from them and empties them under that
 * lock, so no Add falls between the two steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace XL.Rtd {
  internal class FieldSymbolCollector {
    private static FieldSymbolCollector instance;
    public static FieldSymbolCollector Instance {
      get {
        if (instance == null)
          instance = new FieldSymbolCollector();
        return instance;
      }
    }
    /// <summary>
    /// Used as sets: each key maps to itself, so repeated names are kept once.
    /// </summary>
    private Dictionary<String, String> myFields = new Dictionary<String, String>();
    private Dictionary<String, String> mySymbols = new Dictionary<String, String>();
    private readonly Object myLock = new Object();

    private FieldSymbolCollector() { }

    public void Add(String field, String symbol) {
      lock (myLock) {
        if (!myFields.ContainsKey(field))
          myFields[field] = field;
        if (!mySymbols.ContainsKey(symbol))
          mySymbols[symbol] = symbol;
      }
    }

    public CollectedData CollectData() {
      lock (myLock) {
        var ret = new CollectedData(myFields, mySymbols);
        ClearCollection();
        return ret;
      }
    }

    private void ClearCollection() {
      myFields.Clear();
      mySymbols.Clear();
    }

    public bool HasData() {
      // True when something was added since the last CollectData.
      lock (myLock)
        return myFields.Any() || mySymbols.Any();
    }
  }
}
