/*
 * Keeps test records ordered by their Key, compared case-insensitively, in a
 * CoreActiveSortedArrayT. On top of that order it adds binary-search lookup by key, index access,
 * list copies and a lazily created ObservableCollection linked to the array. The filter type
 * passes the same record comparison to its base, so filtered views sort the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace CU.Core.Test
{
  public class TestRecordList<TRecord> : CoreActiveSortedArrayT<TRecord>
  where TRecord : ITestRecord
  {
    public TestRecordList() : base(compareRecords) {}

    /// <summary>
    /// Each record goes through Add, which places it by the comparer given to the base, so input
    /// order does not matter.
    /// </summary>
    public TestRecordList(IEnumerable<TRecord> records) : base(compareRecords)
    {
      foreach (var record in records)
        Add(record);
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    public IList<TRecord> AsList
    {
      get { return ToList(); }
    }

    /// <summary>
    /// Builds a new list on every call, including each read of AsList; changing it does not change
    /// this array.
    /// </summary>
    public IList<TRecord> ToList()
    {
      var list = new List<TRecord>();
      for (var i = 0; i < Count; i++)
        list.Add(GetAt(i));

      return list;
    }

    public TRecord this[int index] { get { return GetAt(index); } }

    public TRecord this[string key] { get { return GetForKey(key); } }
    /// <summary>
    /// Returns default(TRecord), which is null for reference types, when no record has the key.
    /// </summary>
    public TRecord GetForKey(string key)
    {
      var i = IndexOfKey(key);
      if (i < 0)
        return default(TRecord);
      
      return GetAt(i);
    }

    public int IndexOfKey(string key)
    {
      // Binary search works because the array is ordered by compareRecords, and the key comparison
      // is the same case-insensitive one. For example, "ABC" finds a record whose key is "abc".
      // The result is negative when the key is missing.
      return CoreFind.BinaryEQ<TRecord, string>(this, key, compareKeyAndRecord);
    }

    public bool ContainsKey(string key) { return IndexOfKey(key) >= 0; }

    public ObservableCollection<TRecord> AsObservableCollection { get { return getObservable(); } }

    private ObservableCollection<TRecord> getObservable()
    {
      // Created on first access and linked once through AddLink; later reads return the same
      // instance.
      if (myObservable == null)
      {
        myObservable = new ObservableCollection<TRecord>();
        AddLink(myObservable, this);
      }
      return myObservable;
    }

    /// <summary>
    /// string.Compare with ignoreCase true uses current-culture rules and ignores case.
    /// </summary>
    private static int compareKeys(string x, string y) { return string.Compare(x, y, true); }
    /// <summary>
    /// Internal so that TestRecordListFilter can give its base the same ordering.
    /// </summary>
    internal static int compareRecords(TRecord x, TRecord y) { return compareKeys(x.Key, y.Key); }
    private static int compareKeyAndRecord(string key, TRecord record) { return compareKeys(key, record.Key); }

    private ObservableCollection<TRecord> myObservable;
  }

  public class TestRecordListFilter<TRecord> : CoreActiveSortedArrayFilter<TRecord>
    where TRecord : ITestRecord
  {
    public TestRecordListFilter(Func<TRecord, bool> dAccept, ICoreActiveSortedArrayT<TRecord> src = null)
      : base(dAccept, TestRecordList<TRecord>.compareRecords)
    { }
  }
}
