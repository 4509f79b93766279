/*
 * Reads and builds the flat, shared-memory records that carry time-series field metadata, replies
 * and request parameters. TTimeSeriesFieldListReader is a cursor over a field-list view and serves
 * as its own current element. TTimeSeriesReplyBuilder fills per-symbol tables keyed by bar time,
 * plus a property record, inside a two-slot array; an edit sets a dirty flag so the tables are
 * reindexed before the result is used. TTimeSeriesReplyView reads that array back, slot 0 as data
 * and slot 1 as properties, and flattens one row across symbols and their field lists.
 * XLTimeSeriesParamsBuilder is a mutable copy of the parameters that is read from views and
 * written into flat records.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORLABEX.Base.TimeSeries
{
//==============================================================================
 public class TTimeSeriesFieldListReader : IDisposable, ITimeSeriesFieldInfo, IEnumerator<ITimeSeriesFieldInfo>
 {
#region Init
//..............................................................................
 public TTimeSeriesFieldListReader(CU.ShMem.FlatPtr ptr)
 { myView = new TTimeSeriesFieldListView(ptr.AddRef()) ; Reset() ; }
//..............................................................................
 public TTimeSeriesFieldListReader(CU.ShMem.FlatHandle h)
 { myView = new TTimeSeriesFieldListView(h.AddRef()) ; Reset() ; }
//..............................................................................
 public void Dispose()
 { myView.FlatPtr.Release() ; myView = TTimeSeriesFieldListView.Null ; }
#endregion Init

#region IObjectDecription
 /// <summary>
 /// Reads the ID at the cursor, so read it only after MoveNext, FindByName or FindByID has returned
 /// true. The getters below look up by this ID, not by index, so each one reads the ID again.
 /// </summary>
 public int ID { get { return (myView.GetIDAt(myCurrentIndex)) ; } }
//..............................................................................
public string Name        { get { return (myView.GetName        (ID)) ; } }
/// <summary>
/// Each getter asks the view for the value that belongs to the current ID. Nothing is cached, so a
/// value read here follows the cursor when it moves.
/// </summary>
public string Caption     { get { return (myView.GetCaption     (ID)) ; } }
public string Description { get { return (myView.GetDescription (ID)) ; } }
//..............................................................................
public FlatType FieldType   { get { return (myView.GetFieldType   (ID)) ; } }
public FlatType DisplayType { get { return (myView.GetDisplayType (ID)) ; } }
public string ExcSuffixes   { get { return (myView.GetExcSuffixes (ID)) ; } }
//..............................................................................
public string TargetsAndExchanges { get { return (myView.GetTargetsAndExchanges(ID)) ; } }
public string ParentName          { get { return (myView.GetParentName         (ID)) ; } }
public string Unit                { get { return (myView.GetUnit               (ID)) ; } }
public bool IsForexConvertible    { get { return (myView.GetIsForexConvertible (ID)) ; } }
public bool IsUnitConvertible     { get { return (myView.GetIsUnitConvertible  (ID)) ; } }
public string Targets             { get { return (myView.GetTargets            (ID)) ; } }
public bool IsDefault             { get { return (myView.GetIsDefault          (ID)) ; } }
public string EvalFlavor          { get { return (myView.GetEvalFlavor         (ID)) ; } }
public string TreePath            { get { return (myView.GetTreePath           (ID)) ; } }
#endregion IObjectDecription

#region IEnumerator<IFieldInfo>
 /// <summary>
 /// Holds the reference taken with AddRef in the constructor. Dispose releases that reference and
 /// sets the field to TTimeSeriesFieldListView.Null.
 /// </summary>
 private TTimeSeriesFieldListView myView ;
 private int                      myCurrentIndex ;

 /// <summary>
 /// The valid range is [0, Count). With Count 3, indices 0, 1 and 2 are valid. After Reset the
 /// index is -1, which is invalid.
 /// </summary>
 public bool IsCurrentValid                { get { return (0 <= myCurrentIndex && myCurrentIndex < myView.Count) ; } }
 /// <summary>
 /// The reader is itself the element it returns. A value saved from Current therefore shows the
 /// entry the cursor is on now, not the entry it was on when Current was read.
 /// </summary>
 public ITimeSeriesFieldInfo Current       { get { return (this) ; } }
 object System.Collections.IEnumerator.Current { get { return (Current) ; } }
//..............................................................................
 public void Reset()     { myCurrentIndex = -1 ; }
 /// <summary>
 /// Moves the index first and then checks it. From -1 the first call lands on 0. On an empty list
 /// (Count 0) the first call returns false.
 /// </summary>
 public bool MoveNext()  { myCurrentIndex++ ; return (IsCurrentValid) ; }
//..............................................................................
 public bool FindByName(string name) { myCurrentIndex = myView.IndexOfName(name) ; return (IsCurrentValid) ; }
 /// <summary>
 /// Puts the cursor on whatever index the view reports. If that index falls outside [0, Count), the
 /// method returns false and the cursor stays invalid until the next Reset or Find call.
 /// </summary>
 public bool FindByID(int    id)     { myCurrentIndex = myView.IndexOfID(id) ;     return (IsCurrentValid) ; }
#endregion IEnumerator<IFieldInfo>
 }
//==============================================================================
}

namespace DORLABEX.Base.TimeSeries
{
//==============================================================================
 public class TTimeSeriesReplyBuilder : TFlatObjectProxyT<TTimeSeriesReplyView>, ITimeSeriesReplyBuilder
 {
#region Init
 /// <summary>
 /// Field initializers have already created myData, myProperties and myResult before this body
 /// runs. The order of the two Append calls sets the slot layout: data in slot 0 and properties in
 /// slot 1. TTimeSeriesReplyView reads the slots by exactly those positions.
 /// </summary>
 public TTimeSeriesReplyBuilder(EKeyMerge keyMerge) : base(null, false)
 {
  myKeyMerge = keyMerge ;
  myResult.Append(myData) ;
  myResult.Append(myProperties) ;
  // Makes the assembled array the inner object that this proxy exposes.
  SetInner(myResult, true) ;
 }
//..............................................................................
 public TTimeSeriesReplyBuilder() : this(EKeyMerge.Inner) {}
//..............................................................................
 public override void Dispose() { base.Dispose() ; }
#endregion Init

#region Props
 /// <summary>
 /// Set by the constructor. SetExternalTimeline later switches it to Outer.
 /// </summary>
 public EKeyMerge KeyMerge { get { return (myKeyMerge) ; } }
#endregion Props

#region Building
 /// <summary>
 /// Only null and a boxed double NaN count as undefined. A float NaN, an empty string or 0.0 is a
 /// real value and gets stored.
 /// </summary>
 static private bool IsUndefined(object value)
 {
  if (Object.ReferenceEquals(value, null))
   return (true) ;

  if (value is System.Double)
  {
   double d = (double)value ;
   return (Double.IsNaN(d)) ;
  }

  return (false) ;
 }
//..............................................................................
 public bool DeleteCell(string symbolName, string fieldName, DateTime barTime)
 {
  // Goes through GetOrCreateTable. The DeleteCells overloads use GetTable instead and return false
  // when the symbol has no table.
  var table = myData.GetOrCreateTable(symbolName) ;
  if (Object.ReferenceEquals(table, null))
   return (false) ;

  // Returns false if the field has no column or its column is not a DateTime-keyed IDataColumnT.
  var col = table.Columns.Get(fieldName) as IDataColumnT<DateTime,DateTime,DateTime> ;
  if (Object.ReferenceEquals(col, null))
   return (false) ;

  col.RemoveX(barTime) ;
  // Marks the tables for reindexing in applyInnerChanges.
  myIsTableSetDirty = true ;

  return (true) ;
 }
//..............................................................................
 public bool DeleteCells(string symbolName, string fieldName)
 {
  // Looks up the table without creating one, so an unknown symbol returns false and changes
  // nothing.
  var table = myData.GetTable(symbolName) ;
  if (Object.ReferenceEquals(table, null))
   return (false) ;

  var col = table.Columns.Get(fieldName) as IDataColumnT<DateTime,DateTime,DateTime> ;
  if (Object.ReferenceEquals(col, null))
   return (false) ;

  col.RemoveAll() ;
  myIsTableSetDirty = true ;
  return (true) ;
 }
//..............................................................................
 public bool DeleteCells(string symbolName)
 {
  var table = myData.GetTable(symbolName) ;
  if (Object.ReferenceEquals(table, null))
   return (false) ;

  // Empties every DateTime-keyed column and skips columns of other shapes. It returns true even
  // when no column qualified, and sets the dirty flag only if at least one column was emptied.
  for (uint icol = 0 ; icol < table.Columns.Count ; icol++)
  {
   var col = table.Columns.GetAt(icol) as IDataColumnT<DateTime,DateTime,DateTime> ;
   if (!Object.ReferenceEquals(col, null))
   {
    col.RemoveAll() ;
    myIsTableSetDirty = true ;
   }
  }

  return (true) ;
 }
//..............................................................................
 public void DeleteAllCells()
 {
  // The tables and their columns stay in place; only their cells are removed.
  for (uint i = 0 ; i < myData.TableCount ; i++)
  {
   string name = myData.TableNames.GetStringAt(i) ;
   DeleteCells(name) ;
  }
 }
//..............................................................................
 public bool MergeCell(string symbolName, string fieldName, DateTime barTime, object value)
 {
  // Merging an undefined value deletes the cell. For example, merging NaN at a bar time removes
  // any value already stored there.
  if (IsUndefined(value))
   return (DeleteCell(symbolName, fieldName, barTime)) ;

  var table = myData.GetOrCreateTable(symbolName) ;
  if (Object.ReferenceEquals(table, null))
   return (false) ;

  // The runtime type of the value is passed to GetOrAppend. The same DateTime-column cast as in
  // DeleteCell decides between success and false.
  var col = table.Columns.GetOrAppend(fieldName, value.GetType()) as IDataColumnT<DateTime,DateTime,DateTime> ;
  if (Object.ReferenceEquals(col, null))
   return (false) ;

  // Writes the value under barTime, replacing any value that key already holds.
  col.ReplaceXT<object>(barTime, value) ;
  myIsTableSetDirty = true ;

  return (true) ;
 }
//..............................................................................
 public bool MergeRow(string symbolName, IEnumerable<string> fieldNames, DateTime barTime, IEnumerable<object> values)
 {
  // Pairs fields with values by position and stops at the shorter sequence. With 3 fields and 2
  // values, only 2 cells are merged. The result is true only if every attempted cell was set, and
  // a failure does not stop the remaining pairs.
  bool allSet = true ;
  IEnumerator<string> iField = fieldNames.GetEnumerator() ;
  IEnumerator<object> iValue = values.GetEnumerator() ;

  // The field enumerator is advanced first, so once the fields run out the value enumerator is not
  // advanced again.
  while (iField.MoveNext() && iValue.MoveNext())
  {
   bool isSet = MergeCell(symbolName, iField.Current, barTime, iValue.Current) ;
   if (!isSet)
    allSet = false ;
  }

  return (allSet) ;
 }
//..............................................................................
 public bool MergeCol(string symbolName, string fieldName, IEnumerable<DateTime> barTimes, IEnumerable<object> values)
 {
  // Same positional pairing as MergeRow, along one field's time axis. With 5 times and 3 values,
  // only the first 3 bars are merged.
  bool allSet = true ;
  IEnumerator<DateTime> iTime  = barTimes.GetEnumerator() ;
  IEnumerator<object>   iValue = values.GetEnumerator() ;

  while (iTime.MoveNext() && iValue.MoveNext())
  {
   bool isSet = MergeCell(symbolName, fieldName, iTime.Current, iValue.Current) ;
   if (!isSet)
    allSet = false ;
  }

  return (allSet) ;
 }
//..............................................................................
 public bool SetExternalTimeline(IEnumerable<DateTime> timeline, int count = -1)
 {
  // The switch to Outer happens before the master key is set and stays in place even if
  // SetMasterKey returns false. The next reindex then uses Outer.
  myKeyMerge = EKeyMerge.Outer ;
  return (myData.SetMasterKey(timeline, count)) ;
 }
#endregion Building

#region IHeader
 /// <summary>
 /// The caller fills this record directly. It lives in slot 1 of the result.
 /// </summary>
 public TVarRecord Properties { get { return (myProperties) ; } }
#endregion IHeader

#region myResult
 private TVarRecord      myProperties = new TVarRecord() ;

 /// <summary>
 /// Each symbol name maps to one table, and every column in it is keyed by bar time.
 /// </summary>
 private TDataTableSet<DateTime,DateTime,DateTime> myData = new TDataTableSet<DateTime,DateTime,DateTime>() ;
 private EKeyMerge       myKeyMerge ;
 /// <summary>
 /// Set by every successful edit and cleared only after a reindex.
 /// </summary>
 private bool            myIsTableSetDirty ;

 private VarArrayBuilder myResult = new VarArrayBuilder() ;

 /// <summary>
 /// The base class decides when this is called. When nothing was edited since the last call, the
 /// tables are left alone.
 /// </summary>
 protected override void applyInnerChanges()
 {
  if (!myIsTableSetDirty)
   return ;

  // Reindexes with the current KeyMerge and only then clears the flag. Repeated calls do nothing
  // until the next edit.
  myData.Reindex(myKeyMerge) ;
  myIsTableSetDirty = false ;
 }
#endregion myResult
 }
//==============================================================================
}

namespace DORLABEX.Base.TimeSeries
{
//==============================================================================
 public struct TTimeSeriesReplyView
 {
  /// <summary>
  /// Both constructors wrap the same two-slot array that TTimeSeriesReplyBuilder produces.
  /// </summary>
  public TTimeSeriesReplyView(FlatPtr ptr)    { myResult = new TVarArrayView(ptr) ; }
  public TTimeSeriesReplyView(FlatHandle h)   { myResult = new TVarArrayView(h) ; }

  public FlatPtr    FlatPtr   { get { return (myResult.FlatPtr) ; } }
  public FlatHandle FlatHandle{ get { return (myResult.FlatHandle) ; } }
  public bool       IsNull    { get { return (myResult.IsNull) ; } }

  /// <summary>
  /// Narrows the data set's unsigned row count to int.
  /// </summary>
  public int RowCount { get { return ((int)Data.RowCount) ; } }
//..............................................................................
  public static int CalcColumnCount(TStringArrayView symbolList, TFlatListView<TStringArray,TStringArrayView> symbolFieldsList)
  {
   // Adds up the field counts of every list. For field lists of sizes [2, 3] the result is 5.
   // symbolList is not used in the count.
   uint count = 0 ;
   for (uint i = 0 ; i < symbolFieldsList.Count ; i++)
    count += symbolFieldsList.GetViewAt(i).Count ;
   return ((int)count) ;
  }
//..............................................................................
  public bool GetRowData(uint rowIndex, TStringArrayView symbolList, TFlatListView<TStringArray,TStringArrayView> symbolFieldsList, object[] rowData)
  { return (getRowData(rowIndex, symbolList, symbolFieldsList, rowData)) ; }

//..............................................................................
  public object[] GetRowData(uint rowIndex, TStringArrayView symbolList, TFlatListView<TStringArray,TStringArrayView> symbolFieldsList)
  {
   // Allocates exactly one cell per requested field. It returns null instead of an array when the
   // row index is out of range.
   object[] rowData = new object[CalcColumnCount(symbolList, symbolFieldsList)] ;
   if (!GetRowData(rowIndex, symbolList, symbolFieldsList, rowData))
    return (null) ;

   return (rowData) ;
  }

//..............................................................................
  public TDataTableSetView<DateTime,DateTime,DateTime> Data { get { return (new TDataTableSetView<DateTime,DateTime,DateTime>(myResult.GetHandleAt(0))) ; } }
  /// <summary>
  /// Every access builds a fresh view over slot 1. Data does the same over slot 0, so getRowData
  /// rebuilds that view on each use.
  /// </summary>
  public TVarRecordView                                Properties { get { return (new TVarRecordView(myResult.GetHandleAt(1))) ; } }
//..............................................................................
  public TDataTableSetReader<DateTime,DateTime,DateTime> GetDataReader() { return Data.GetReader() ; }
//..............................................................................
  private bool getRowData(uint rowIndex, TStringArrayView symbolList, TFlatListView<TStringArray,TStringArrayView> symbolFieldsList, object[] rowData)
  {
   // For RowCount 10, index 9 is the last valid row and index 10 returns false, leaving rowData
   // untouched.
   if (rowIndex >= Data.RowCount)
    return (false) ;

   // A running output position shared across symbols. For A with [Open, Close] and B with [Close],
   // A fills slots 0 and 1 and B fills slot 2.
   uint fromColIndex = 0 ;
   for (uint i = 0 ; i < symbolList.Count ; i++)
   {
    var symbol = symbolList.GetStringViewAt(i) ;
    // symbolFieldsList is read at the same positions as symbolList, so the two are taken as
    // parallel lists. rowData must hold at least CalcColumnCount entries.
    var fieldList = symbolFieldsList.GetViewAt(i) ;
    // The result of appendToRowData is not used here, because the row index was already checked
    // above.
    appendToRowData(rowIndex, symbol, fieldList, ref fromColIndex, rowData) ;
   }

   return (true) ;
  }
//..............................................................................
  private bool appendToRowData(uint rowIndex, TStringView symbol, TStringArrayView fieldList, ref uint fromColIndex, object[] rowData)
  {
   if (rowIndex >= Data.RowCount)
    return (false) ;

   var symbolName = symbol.GetString() ;

   for (uint iField = 0 ; iField < fieldList.Count ; iField++)
   {
    string fieldName   = fieldList.GetStringAt(iField) ;
    // Each cell is looked up by row index together with the symbol and field names, not by a
    // column position.
    var    cellDataView = Data.GetCellVarViewAt(rowIndex, symbolName, fieldName) ;

    // Writes into the current slot and then advances the shared position, which the caller sees
    // through ref.
    rowData[fromColIndex++] = cellDataView.ToValueObject(false, false) ;
   }

   return (true) ;
  }
//..............................................................................
  private TVarArrayView myResult ;
 }
//==============================================================================
}

namespace DORLABEX.Base.TimeSeries
{
//==============================================================================
 public class TTimeSeriesSymbolFieldsParams : TFlatRecordT<TTimeSeriesSymbolFieldsParamsView>, IEquatable<TTimeSeriesSymbolFieldsParams>
 {
  public TTimeSeriesSymbolFieldsParams() : base(0)
  { AutoInit() ; }

  public override TTimeSeriesSymbolFieldsParamsView ConstructView(FlatHandle flatHandle)
  { return(new TTimeSeriesSymbolFieldsParamsView(flatHandle)) ; }

  public override TTimeSeriesSymbolFieldsParamsView GetView()
  { return(new TTimeSeriesSymbolFieldsParamsView(GetHandle())) ; }

  /// <summary>
  /// Two records are equal when the snapshot flag, the aggregation and the symbol all match.
  /// </summary>
  public bool Equals(TTimeSeriesSymbolFieldsParams other)
  {
   return (IsSnapshot.Value == other.IsSnapshot.Value &&
			    Aggregation.Value == other.Aggregation.Value &&
			    Symbol.Equals(other.Symbol)) ;
  }
//..............................................................................
  public override int GetHashCode()
  { return Symbol.GetHashCode() ; }

  /// <summary>
  /// The three record items that the view struct reads from a handle.
  /// </summary>
  public TString                Symbol ;
  public TEnum<EAggregation>    Aggregation ;
  public TScalar<bool>          IsSnapshot ;
 }
//.............................................................................
 public struct TTimeSeriesSymbolFieldsParamsView : IEquatable<TTimeSeriesSymbolFieldsParamsView>
 {
  /// <summary>
  /// A lightweight view that holds only a handle. Its properties locate each item through the
  /// static layout record.
  /// </summary>
  public TTimeSeriesSymbolFieldsParamsView(FlatHandle h) { myHandle = h ; }

  public TStringView             Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle) ; } }
  public TEnumView<EAggregation> Aggregation { get { return ourRecord.Aggregation.GetRecordItemView(myHandle) ; } }
  public TScalarView<bool>       IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle) ; } }
//..............................................................................
  public bool Equals(TTimeSeriesSymbolFieldsParamsView other)
  {
   // Same rule as the record's Equals, applied to views.
   return (IsSnapshot.Value    == other.IsSnapshot.Value &&
           Aggregation.Value   == other.Aggregation.Value &&
					  Symbol.Equals(other.Symbol)) ;
  }
//..............................................................................
  public override int GetHashCode()
  {
   return Symbol.GetHashCode();
  }

  private FlatHandle myHandle ;

  /// <summary>
  /// One shared instance serves every view as the item layout. It is created when the type is first
  /// initialized.
  /// </summary>
  static private TTimeSeriesSymbolFieldsParams ourRecord = new TTimeSeriesSymbolFieldsParams() ;
 }

//==============================================================================
}

namespace DORLABEX.Base.TimeSeries
{
//==============================================================================
 public class XLTimeSeriesParamsBuilder : XLBaseParamsBuilder
 {
  /// <summary>
  /// ReadFrom and WriteTo copy these three lists separately, element by element. The reply view
  /// reads symbol and field lists as parallel by index.
  /// </summary>
  public readonly List<string>                SymbolList = new List<string>() ;
  public readonly List<List<string>>          SymbolFieldsList = new List<List<string>>() ;
  public readonly List<string>                SymbolDescriptionList = new List<string>() ;

  public readonly List<string>                Timeline = new List<string>() ;

  public readonly List<string>                SeasonalityZones = new List<string>() ;
  public readonly List<string>                ShowDeliveriesValues = new List<string>() ;
  public readonly List<string>                ShowSymbolsValues = new List<string>() ;

  /// <summary>
  /// Nullable options, where null means the option is unset; they are copied through NullableValue.
  /// </summary>
  public EFill?                               Fill ;
  public EMergeOption?                        TimelineMerge ;
  public ESortDirection?                      Sort ;

  public bool                                 ShowSymbolDescriptions ;
  public bool                                 ShowDeliveries ;
  public bool                                 ShowSymbols ;
  public bool                                 MergeSymbolHeaders ;

  public string                               Title ;
  public EAggregation                         Aggregation ;
  public int?                                 AggregationCount ;
  public string                               DataAggregationString ;
  public string                               FullAggregationString ;
  public string                               RangeString ;
  public int                                  OutputGranularityAmount ;
  public string                               IntradayTimeRange ;
  public bool                                 AutomaticRefresh ;
  public string                               DayOfWeek ;
  public string                               Months ;
  public bool                                 Seasonality ;

  public string                               TimeRangeFromStr ;
  public string                               TimeRangeToStr ;
  public int?                                 TimeRangeBars ;
  public ETimeRefType                         DateType ;

  /// <summary>
  /// Resets every member to its default. Aggregation becomes Second and DateType becomes
  /// ExchangeTime. The readonly lists and period builders are emptied in place rather than
  /// replaced.
  /// </summary>
  public void Clear()
  {
   base.Clear() ;
   Fill              = null ;
   TimelineMerge     = null ;
   Sort              = null ;

   SymbolList.Clear() ;
   SymbolFieldsList.Clear() ;
   SymbolDescriptionList.Clear() ;
   ShowSymbolDescriptions = false ;
   ShowDeliveries = false ;
   ShowSymbols = false ;
   MergeSymbolHeaders = false ;

   Timeline.Clear() ;

   Title = null ;
   Aggregation = EAggregation.Second ;
   AggregationCount = null ;
   DataAggregationString = null ;
   FullAggregationString = null;
   RangeString = null ;
   OutputGranularityAmount = 0 ;
   IntradayTimeRange = null ;
   AutomaticRefresh = false ;
   DayOfWeek = null ;
   Months = null ;
   this.Seasonality = false ;

   SeasonalityZones.Clear() ;

   StartPeriod.Clear() ;
   EndPeriod.Clear() ;

   TimeRangeFromStr = null ;
   TimeRangeToStr = null ;
   TimeRangeBars = null ;
   DateType = ETimeRefType.ExchangeTime ;

   ShowDeliveriesValues.Clear() ;
   ShowSymbolsValues.Clear() ;
  }
//..............................................................................
  public void ReadFrom(XLTimeSeriesParamsView p)
  {
   // A full copy. Each list is cleared before AddRange, so reading twice does not append
   // duplicates.
   base.ReadFrom(p.Base) ;

   Fill              = p.Fill.NullableValue ;
   TimelineMerge     = p.TimelineMerge.NullableValue ;
   Sort              = p.Sort.NullableValue ;

   SymbolList.Clear() ;
   SymbolList.AddRange(p.SymbolList.GetStringArray()) ;
   SymbolFieldsList.Clear() ;
   // Turns each field-list view into a new List<string>, keeping the same order as the symbols.
   for (uint i = 0 ; i < p.SymbolFieldsList.Count ; i++)
   {
    var v = p.SymbolFieldsList.GetViewAt(i) ;
    var l = v.GetStringList() ;
    SymbolFieldsList.Add(l) ;
   }
   SymbolDescriptionList.Clear() ;
   SymbolDescriptionList.AddRange(p.SymbolDescriptionList.GetStringArray()) ;
   ShowSymbolDescriptions = p.ShowSymbolDescriptions.Value ;
   ShowDeliveries = p.ShowDeliveries.Value ;
   ShowSymbols = p.ShowSymbols.Value ;
   MergeSymbolHeaders = p.MergeSymbolHeaders.Value ;

   Timeline.Clear() ;
   Timeline.AddRange(p.Timeline.GetStringArray()) ;

   Title = p.Title.Value ;
   Aggregation = p.Aggregation.Value ;
   AggregationCount = p.AggregationCount.NullableValue ;
   DataAggregationString = p.DataAggregationString.Value ;
   FullAggregationString = p.FullAggregationString.Value;
   RangeString = p.RangeString.Value ;
   OutputGranularityAmount = p.OutputGranularityAmount.Value ;
   IntradayTimeRange = p.IntradayTimeRange.Value ;
   AutomaticRefresh = p.AutomaticRefresh.Value ;
   DayOfWeek = p.DayOfWeek.Value ;
   Months = p.Months.Value ;
   this.Seasonality = p.Seasonality.Value ;

   SeasonalityZones.Clear() ;
   SeasonalityZones.AddRange(p.SeasonalityZones.GetStringArray()) ;

   StartPeriod.ReadFrom(p.StartPeriod) ;
   EndPeriod.ReadFrom(p.EndPeriod) ;

   TimeRangeFromStr = p.TimeRangeFromStr.Value ;
   TimeRangeToStr = p.TimeRangeToStr.Value ;
   TimeRangeBars = p.TimeRangeBars.NullableValue ;
   DateType = p.DateType.Value ;

   ShowDeliveriesValues.Clear() ;
   ShowDeliveriesValues.AddRange(p.ShowDeliveriesValues.GetStringArray()) ;
   ShowSymbolsValues.Clear() ;
   ShowSymbolsValues.AddRange(p.ShowSymbolsValues.GetStringArray()) ;
  }
//..............................................................................
  public void WriteTo(XLTimeSeriesParams p)
  {
   // Mirrors ReadFrom. Each target list is emptied with RemoveAll before the builder's items are
   // appended, so earlier contents of p are replaced.
   base.WriteTo(p.Base) ;

   p.Fill.NullableValue = Fill ;
   p.TimelineMerge.NullableValue = TimelineMerge ;
   p.Sort.NullableValue = Sort ;

   p.SymbolList.RemoveAll() ;
   p.SymbolList.AppendRange(SymbolList) ;
   p.SymbolFieldsList.RemoveAll() ;
   foreach (var l in SymbolFieldsList)
   {
    // A new string array is built for each symbol and disposed right after being appended.
    using (var a = new TStringArray())
    {
     a.AppendRange(l) ;
     p.SymbolFieldsList.Append(a) ;
    }
   }
   p.SymbolDescriptionList.RemoveAll() ;
   p.SymbolDescriptionList.AppendRange(SymbolDescriptionList) ;
   p.ShowSymbolDescriptions.Value = ShowSymbolDescriptions ;
   p.ShowDeliveries.Value = ShowDeliveries ;
   p.ShowSymbols.Value = ShowSymbols ;
   p.MergeSymbolHeaders.Value = MergeSymbolHeaders ;

   p.Timeline.RemoveAll() ;
   p.Timeline.AppendRange(Timeline) ;

   p.Title.Value = Title ;
   p.Aggregation.Value = Aggregation ;
   p.AggregationCount.NullableValue = AggregationCount ;
   p.DataAggregationString.Value = DataAggregationString ;
   p.FullAggregationString.Value = FullAggregationString ;
   p.RangeString.Value = RangeString ;
   p.OutputGranularityAmount.Value = OutputGranularityAmount ;
   p.IntradayTimeRange.Value = IntradayTimeRange ;
   p.AutomaticRefresh.Value = AutomaticRefresh ;
   p.DayOfWeek.Value = DayOfWeek ;
   p.Months.Value = Months ;
   p.Seasonality.Value = this.Seasonality ;

   p.SeasonalityZones.RemoveAll() ;
   p.SeasonalityZones.AppendRange(SeasonalityZones) ;

   StartPeriod.WriteTo(p.StartPeriod) ;
   EndPeriod.WriteTo(p.EndPeriod) ;

   p.TimeRangeFromStr.Value = TimeRangeFromStr ;
   p.TimeRangeToStr.Value = TimeRangeToStr ;
   p.TimeRangeBars.NullableValue = TimeRangeBars ;
   p.DateType.Value = DateType ;

   p.ShowDeliveriesValues.RemoveAll() ;
   p.ShowDeliveriesValues.AppendRange(ShowDeliveriesValues) ;
   p.ShowSymbolsValues.RemoveAll() ;
   p.ShowSymbolsValues.AppendRange(ShowSymbolsValues) ;
  }
//..............................................................................
  public readonly XLTimeSeriesPeriodBuilder   StartPeriod = new XLTimeSeriesPeriodBuilder() ;
  /// <summary>
  /// Readonly, so Clear, ReadFrom and WriteTo update these two builders in place.
  /// </summary>
  public readonly XLTimeSeriesPeriodBuilder   EndPeriod = new XLTimeSeriesPeriodBuilder() ;
//..............................................................................
  public void ReadFrom(IXLTimeSeriesParamsSvcView p)
  {
   // A partial read that returns with nothing changed when the source has no symbols. It copies
   // only the subset below and also sets IsSnapshot. Members such as Sort, Title or the show flags
   // keep their current values.
   if (p.SymbolList.Count < 1)
    return ;

   IsSnapshot        = p.IsSnapshot.Value ;
   Fill              = p.Fill.NullableValue ;
   TimelineMerge     = p.TimelineMerge.NullableValue ;

   SymbolList.Clear() ;
   SymbolList.AddRange(p.SymbolList.GetStringArray()) ;
   SymbolFieldsList.Clear() ;
   for (uint i = 0 ; i < p.SymbolFieldsList.Count ; i++)
   {
    var v = p.SymbolFieldsList.GetViewAt(i) ;
    var l = v.GetStringList() ;
    SymbolFieldsList.Add(l) ;
   }

   Aggregation = p.Aggregation.Value ;
   AggregationCount = p.AggregationCount.NullableValue ;

   IntradayTimeRange = p.IntradayTimeRange.Value ;
   DayOfWeek = p.DayOfWeek.Value ;
   Months = p.Months.Value ;
   StartPeriod.ReadFrom(p.StartPeriod) ;
   EndPeriod.ReadFrom(p.EndPeriod) ;
   DateType = p.DateType.Value ;
  }
//..............................................................................
  public void ReadFrom(XLForwardCurvesParamsView p)
  { ReadFrom((IXLTimeSeriesParamsSvcView)p) ; }

//..............................................................................
  public void ReadFrom(XLFormulaBuilderParamsView p)
  { ReadFrom((IXLTimeSeriesParamsSvcView)p) ; }

//..............................................................................
  public XLTimeSeriesParams Construct()
  {
   // Builds a new record and fills it through WriteTo. The caller receives a fresh record on each
   // call.
   XLTimeSeriesParams p = new XLTimeSeriesParams() ;
   WriteTo(p) ;
   return (p) ;
  }
 }
//==============================================================================
}
