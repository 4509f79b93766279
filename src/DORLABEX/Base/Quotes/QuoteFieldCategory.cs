/*
 * Builds and reads a list of quote field categories, each an integer ID with a name, held in a
 * flat table plus a name-to-ID map. The builder TQuoteFieldCategoryList is used by calling AddNew
 * to open a new row and then SetName on that row. Rows are written only through that current ID.
 * TQuoteFieldCategoryListView reads the same flat data by position. TQuoteFieldCategoryListReader
 * walks that data as an enumerator whose current item is the reader itself.
 */
using System;
using System.Collections.Generic;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes {
  public class TQuoteFieldCategoryList : TFlatObjectProxyT<TQuoteFieldCategoryListView> {
    public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Name;
    public readonly TDataTable<int> Table;
    public readonly TFlatMap<FlatHandle, TStringView, string, int, int, int> NameIndexer; // name to ID

    /// <summary>
    /// Root container: the table sits at position 0 and the name map at position 1, which is the
    /// layout the view's Table and NameIndexer properties read back.
    /// </summary>
    TFlatParent myResult;
    /// <summary>
    /// ID of the row being written; -1 means no row is open, so a set before the first AddNew is
    /// refused.
    /// </summary>
    int myCurrentID = -1;

    public TQuoteFieldCategoryList() : base(null, false) {
      this.Name = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("Name");
      this.Table = new TDataTable<int>("QuoteFieldCategoryList");
      this.Table.Columns.AppendList(this.Name);
      this.NameIndexer = new TFlatMap<FlatHandle, TStringView, string, int, int, int>();

      this.myResult = new TFlatParent(0, true);
      this.myResult.AppendList(this.Table, this.NameIndexer);

      base.SetInner(this.myResult, true);
    }

    /// <summary>
    /// IDs are handed out in order from 0, so three calls after construction or RemoveAll give IDs
    /// 0, 1 and 2. Returns null if the key cannot be added.
    /// </summary>
    public TQuoteFieldCategoryList AddNew() {
      myCurrentID++;
      if (this.Table.Keys.ReplaceX(myCurrentID) < 0)
        return null;
      return this;
    }

    public TQuoteFieldCategoryList SetName(TStringParam value) { return set(this.Name, value); }
    /// <summary>
    /// Only the first row that takes a given name is indexed, so if a later row gets the same name,
    /// lookups by that name still reach the first ID.
    /// </summary>
    void updateNameIndexer(TStringParam value) {
      if (this.NameIndexer.Contains(value.FlatHandle))
        return;
      this.NameIndexer.Replace(value.FlatHandle, this.myCurrentID);
    }

    TQuoteFieldCategoryList set(TDataColumn<int, int, int, FlatHandle, TStringView, string> col, TStringParam value) {
      if (!verifyCurrentID())
        return null;
      // The string handle takes an extra reference before the table cell stores it.
      var sts = this.Table.MergeCellVV(this.myCurrentID, col, value.FlatHandle.AddRef());
      if (!verifySetStatus(sts)) {
        return null;
      }
      // The name map is updated only after the cell write has succeeded.
      updateNameIndexer(value);
      return this;
    }

    /// <summary>
    /// Clears the rows and the name map and resets the counter, so new IDs start again at 0.
    /// </summary>
    public void RemoveAll() {
      this.Table.RemoveAll();
      this.NameIndexer.RemoveAll();
      myCurrentID = -1;
    }
    bool verifyCurrentID() {
      if (myCurrentID < 0)
        return false;
      return true;
    }

    bool verifySetStatus(bool sts) {
      if (!sts)
        return false;
      return true;
    }

    static void unitTestFill(TQuoteFieldCategoryList list) {
      list.AddNew().SetName("Z");
      list.AddNew().SetName("Y");
      list.AddNew().SetName("X");
    }

    /// <summary>
    /// For each name filled by unitTestFill, goes from name to row index, then to ID, then back to
    /// name.
    /// </summary>
    static void unitTestVerify(TQuoteFieldCategoryList list) {
      var viewF = list.GetView();
      var nList = new string[] { "X", "Y", "Z" };
      foreach (string name in nList) {
        var rx = viewF.IndexOfName(name);
        var id = viewF.GetIDAt(rx);
        var nameF = viewF.GetName(id);
      }
    }

    /// <summary>
    /// Runs fill and lookup twice with RemoveAll in between, which exercises the reset of the ID
    /// counter.
    /// </summary>
    internal static void UnitTest() {
      var list = new TQuoteFieldCategoryList();
      unitTestFill(list);
      unitTestVerify(list);
      list.RemoveAll();
      unitTestFill(list);
      unitTestVerify(list);
    }

  }
  public struct TQuoteFieldCategoryListView : IEnumerable<IQuoteFieldCategoryInfo> {
    TVarArrayView myResult;
    public static TQuoteFieldCategoryListView Null { get { return new TQuoteFieldCategoryListView(FlatPtr.Null); } }

    public TQuoteFieldCategoryListView(FlatPtr ptr) {
      myResult = new TVarArrayView(ptr);
    }

    public TQuoteFieldCategoryListView(FlatHandle h) {
      myResult = new TVarArrayView(h);
    }

    public bool IsNull { get { return myResult.IsNull; } }
    public bool NotNull { get { return myResult.NotNull; } }
    public FlatPtr FlatPtr { get { return myResult.FlatPtr; } }
    public FlatHandle FlatHandle { get { return myResult.FlatHandle; } }
    /// <summary>
    /// The column's position comes from the matching column of ourList, a static builder with the
    /// same layout, and picks the column in this view's table. An unknown ID or a column without a
    /// position gives TVarView.Null.
    /// </summary>
    TVarView getValue(int fieldID, IDataColumn ourListColumn) {
      var ix = ourListColumn.ParentIndex;
      if (ix < 0)
        return TVarView.Null;
      if (!this.Table.Keys.Contains(fieldID))
        return TVarView.Null;
      return this.Table.Columns.GetAt((uint)ix).Map.GetValueVarView(fieldID);
    }

    string getString(int fieldID, IDataColumn col) {
      return this.getValue(fieldID, col).GetString();
    }

    #region Data

    public int Count { get { return (int)Table.Keys.Count; } }

    public bool IsValidIndex(int index) {
      return (0 <= index) && (index < this.Count);
    }

    /// <summary>
    /// An index out of range, including -1 from a failed IndexOfName, gives -1.
    /// </summary>
    public int GetIDAt(int index) {
      if (!IsValidIndex(index))
        return -1;
      return (int)this.Table.Keys.GetAt((uint)index);
    }

    public bool ContainsID(int id) { return this.Table.Keys.Contains(id); }
    public bool ContainsName(string name) { return this.NameIndexer.ContainsX(name); }

    public int IndexOfID(int id) {
      return this.Table.Keys.IndexOfEQ(id);
    }

    /// <summary>
    /// Goes from name to ID through the map, then from ID to row index in the key array; returns -1
    /// if the name is absent.
    /// </summary>
    public int IndexOfName(string name) {
      if (!this.NameIndexer.ContainsX(name))
        return -1;
      var id = this.NameIndexer.GetValueXX(name);
      return this.IndexOfID(id);
    }

    public string GetName(int id) { return this.getString(id, ourList.Name); }

    #endregion

    #region IEnumerable<>

    public TQuoteFieldCategoryListReader GetReader() {
      return new TQuoteFieldCategoryListReader(this.myResult.FlatPtr);
    }
    public IEnumerator<IQuoteFieldCategoryInfo> GetEnumerator() {
      return this.GetReader();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }

    #endregion
    public TSortedArrayView<int, int, int> IDArray { get { return this.Table.Keys; } }
    public TDataTableView<int, int, int> Table { get { return new TDataTableView<int, int, int>(this.myResult.GetHandleAt(0)); } }
    public FlatMapViewTT<FlatHandle, TStringView, string, int, int, int> NameIndexer {
      get { return new FlatMapViewTT<FlatHandle, TStringView, string, int, int, int>(this.myResult.GetHandleAt(1)); }
    }
    /// <summary>
    /// Its Name column supplies the position that getValue uses to find the name column in any
    /// view.
    /// </summary>
    static TQuoteFieldCategoryList ourList = new TQuoteFieldCategoryList();
  }

  /// <summary>
  /// The reader is its own Current, so an item taken during enumeration changes as the reader moves
  /// on; copy ID and Name out if they must be kept.
  /// </summary>
  public class TQuoteFieldCategoryListReader : IDisposable, IQuoteFieldCategoryInfo, IEnumerator<IQuoteFieldCategoryInfo> {
    TQuoteFieldCategoryListView myView;
    int myCurrentIndex;
    /// <summary>
    /// Takes its own reference on the data, which Dispose releases.
    /// </summary>
    public TQuoteFieldCategoryListReader(FlatPtr ptr) {
      this.myView = new TQuoteFieldCategoryListView(ptr.AddRef());
      this.Reset();
    }

    public TQuoteFieldCategoryListReader(FlatHandle h) {
      this.myView = new TQuoteFieldCategoryListView(h.AddRef());
      this.Reset();
    }

    public void Dispose() {
      this.myView.FlatPtr.Release();
      this.myView = TQuoteFieldCategoryListView.Null;
    }

    public int ID { get { return this.myView.GetIDAt(myCurrentIndex); } }
    public string Name { get { return this.myView.GetName(ID); } }

    public bool IsCurrentValid { get { return (0 <= myCurrentIndex) && (myCurrentIndex < myView.Count); } }

    public IQuoteFieldCategoryInfo Current { get { return this; } }
    object System.Collections.IEnumerator.Current { get { return this.Current; } }

    public void Reset() {
      this.myCurrentIndex = -1;
    }

    /// <summary>
    /// Starts from -1 after Reset, so the first call lands on row 0; returns false once it is past
    /// the last row.
    /// </summary>
    public bool MoveNext() {
      myCurrentIndex++;
      return this.IsCurrentValid;

    }
    /// <summary>
    /// Jumps straight to the row for the name; a miss sets the index to -1 and returns false.
    /// </summary>
    public bool FindByName(string name) {
      this.myCurrentIndex = this.myView.IndexOfName(name);
      return this.IsCurrentValid;
    }
    public bool FindByID(int id) {
      this.myCurrentIndex = this.myView.IndexOfID(id);
      return this.IsCurrentValid;
    }
  }

}
