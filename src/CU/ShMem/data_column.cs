/*
 * Reads the flat layouts that TDataColumn and TDataColumnSet write, builds typed columns through a
 * factory and collects them in a set. A column is a four-slot array: name, key type code, value
 * type code, map. Three view structs read it and differ only in how much they know at compile
 * time: nothing, the key type, or both types. A set is a two-slot array of an indexed name list
 * and a column list, written by TDataColumnSet and read by DataColumnSetView. A factory builds
 * columns for one key type, and appending them to a set keeps names and columns at matching
 * positions.
 */
using CU.Core;

namespace CU.ShMem
{

/// <summary>
/// Untyped column view: key and value types are known only from the stored codes, so KeySystemType
/// and ValueSystemType convert those codes at run time on each access.
/// </summary>
public struct DataColumnView : ICoreDataColumnView, ICoreMapView {
  public DataColumnView(FlatHandle h) {
    myResult = new TVarArrayView(h);
  }
  public DataColumnView(FlatPtr ptr) {
    myResult = new TVarArrayView(ptr);
  }

  public FlatPtr FlatPtr => myResult.FlatPtr ;
  public FlatHandle FlatHandle => myResult.FlatHandle ;
  public static DataColumnView Null => new DataColumnView(FlatPtr.Null) ;
  public bool IsNull => myResult.IsNull ;

  public FlatType KeyType => KeyTypeView.Value ;
  public  System.Type KeySystemType => KeyType.ToSystemType() ;
  public bool IsKeyTypeT<TXKey>() => KeyType.IsSystemValueType<TXKey>();
  public FlatType ValueType => ValueTypeView.Value ;
  public System.Type ValueSystemType => ValueType.ToSystemType();
  public bool IsValueTypeT<TXValue>() => ValueType.IsSystemValueType<TXValue>();

  public SortedArrayView Keys => Map.Keys ;
  public FlatArrayView Values => Map.Values ;

  /// <summary>
  /// Slots 0 to 3 must match the order in which TDataColumn's constructor appends name, key type,
  /// value type and map. Each access wraps the handle at that slot in a new view.
  /// </summary>
  public TStringView Name => new TStringView(myResult.GetHandleAt(0)) ;
  public TScalarView<FlatType> KeyTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(1)) ;
  public TScalarView<FlatType> ValueTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(2)) ;
  public FlatMapView Map => new FlatMapView(myResult.GetHandleAt(3)) ; 

  private TVarArrayView myResult;

  // interface implementations
  string ICoreDataColumnView.Name => Name.GetString() ;

  Core.ICoreSortedArrayView ICoreMapView.ObjKeys => Keys ;
  Core.ICoreArrayView ICoreMapView.ObjValues => Values ;
  public Core.ICoreMapIterator GetIterator(int index) => new CoreMapIterator(this, index) ;
};

/// <summary>
/// Key-typed view: KeySystemType and IsKeyTypeT use TXKey itself, not the stored code, so
/// IsKeyTypeT is true only for exactly TXKey. The value type is still read from the stored code.
/// </summary>
public struct DataColumnViewT<TKey, TKeyView, TXKey> : ICoreDataColumnViewT<TXKey>
  where TKey : unmanaged
  where TKeyView : unmanaged
{
  public DataColumnViewT(FlatHandle h) {
    myResult = new TVarArrayView(h);
  }
  public DataColumnViewT(FlatPtr ptr) {
    myResult = new TVarArrayView(ptr);
  }

  public FlatPtr FlatPtr => myResult.FlatPtr ;
  public FlatHandle FlatHandle => myResult.FlatHandle ;
  public static DataColumnView Null => new DataColumnView(FlatPtr.Null) ;
  public bool IsNull => myResult.IsNull ;

  public FlatType KeyType => KeyTypeView.Value ;
  public System.Type KeySystemType => typeof(TXKey) ;
  public bool IsKeyTypeT<TTKey>() => typeof(TXKey) == typeof(TTKey) ;
  public FlatType ValueType => ValueTypeView.Value ;
  public System.Type ValueSystemType => ValueType.ToSystemType();
  public bool IsValueTypeT<TXValue>() => ValueType.IsSystemValueType<TXValue>();

  public TSortedArrayView<TKey, TKeyView, TXKey> Keys => Map.Keys ;
  public FlatArrayView Values => Map.Values ;

  public TStringView Name => new TStringView(myResult.GetHandleAt(0)) ;
  public TScalarView<FlatType> KeyTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(1)) ;
  public TScalarView<FlatType> ValueTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(2)) ;
  public FlatMapViewT<TKey, TKeyView, TXKey> Map => new FlatMapViewT<TKey,TKeyView, TXKey>(myResult.GetHandleAt(3)) ; 

  private TVarArrayView myResult;

  string ICoreDataColumnView.Name => Name.GetString() ;
  ICoreSortedArrayView ICoreMapView.ObjKeys => Keys ;
  ICoreArrayView ICoreMapView.ObjValues => Values ;
  Core.ICoreSortedArrayViewT<TXKey> ICoreMapViewT<TXKey>.Keys => Keys ;
  public Core.ICoreMapIteratorT<TXKey> GetIterator(int index) => new CoreMapIterator<TXKey>(this, index) ;

  Core.ICoreMapIterator ICoreMapView.GetIterator(int index) => GetIterator(index);

};

/// <summary>
/// Fully typed view, named by TDataColumn as its proxy type argument. Both system types come from
/// the type arguments, so KeySystemType and ValueSystemType never read the stored codes, but
/// KeyType and ValueType still do.
/// </summary>
public struct DataColumnViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : ICoreDataColumnViewTT<TXKey,TXValue> 
  where TKey : unmanaged
  where TKeyView : unmanaged
  where TValue : unmanaged
  where TValueView : unmanaged
{
  public DataColumnViewTT(FlatHandle h) {
    myResult = new TVarArrayView(h);
  }
  public DataColumnViewTT(FlatPtr ptr) {
    myResult = new TVarArrayView(ptr);
  }

  public FlatType KeyType => KeyTypeView.Value ;
  public System.Type KeySystemType => typeof(TXKey) ;
  public bool IsKeyTypeT<TTKey>() => typeof(TXKey) == typeof(TTKey) ;
  public FlatType ValueType => ValueTypeView.Value ;
  public System.Type ValueSystemType => typeof(TXValue) ;
  public bool IsValueTypeT<TTValue>() => typeof(TXValue) == typeof(TTValue) ;

  public TSortedArrayView<TKey, TKeyView, TXKey> Keys => Map.Keys ;
  public TFlatArrayView<TValue, TValueView, TXValue> Values => Map.Values ;

  public TStringView Name => new TStringView(myResult.GetHandleAt(0)) ;
  public TScalarView<FlatType> KeyTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(1)) ;
  public TScalarView<FlatType> ValueTypeView => new TScalarView<FlatType>( myResult.GetHandleAt(2)) ;
  public FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Map => new FlatMapViewTT<TKey,TKeyView, TXKey, TValue, TValueView, TXValue>(myResult.GetHandleAt(3)) ; 

  private TVarArrayView myResult;

  string ICoreDataColumnView.Name => Name.GetString() ;
  ICoreSortedArrayView ICoreMapView.ObjKeys => Keys ;
  ICoreArrayView ICoreMapView.ObjValues => Values ;
  ICoreSortedArrayViewT<TXKey> ICoreMapViewT<TXKey>.Keys => Keys ;
  ICoreArrayViewT<TXValue> ICoreMapViewTT<TXKey,TXValue>.Values => Values ;
  /// <summary>
  /// Only this overload defaults index to -1; the interface bridges below pass the caller's index
  /// through unchanged.
  /// </summary>
  public ICoreMapIteratorTT<TXKey,TXValue> GetIterator(int index = -1) => new CoreMapIterator<TXKey,TXValue>(this, index) ;
  ICoreMapIteratorT<TXKey> ICoreMapViewT<TXKey>.GetIterator(int index) => GetIterator(index) ;
  ICoreMapIterator ICoreMapView.GetIterator(int index) => GetIterator(index) ;
};

/// <summary>
/// Builds columns whose key type is fixed by the class type arguments; each named method chooses
/// the value type.
/// </summary>
public class TDataColumnFactory<TKey, TKeyView, TXKey> : IDataColumnFactory  
  where TKey : unmanaged
  where TKeyView : unmanaged
{
  public IDataColumn CreateTT<TValue, TValueView, TXValue>(string name) where TValue : unmanaged where TValueView : unmanaged => new TDataColumn<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>(name) ;
  /// <summary>
  /// Scalar value types use one type for the stored, view and exposed forms, so Int(name) builds
  /// TDataColumn&lt;TKey, TKeyView, TXKey, int, int, int&gt;.
  /// </summary>
  public IDataColumn CreateT<TValue>(string name) where TValue : unmanaged => CreateTT<TValue, TValue, TValue>(name) ;

  public IDataColumn Bool(string name) => CreateT<bool>(name) ;
  public IDataColumn Byte(string name) => CreateT<byte>(name) ;
  public IDataColumn Short(string name) => CreateT<short>(name) ;
  public IDataColumn Int(string name) => CreateT<int>(name) ;
  public IDataColumn Long(string name) => CreateT<long>(name) ;
  public IDataColumn Date(string name) => CreateT<Date>(name) ;
  public IDataColumn DateTime(string name) => CreateT<System.DateTime>(name ) ;
  public IDataColumn Double(string name) => CreateT<double>(name) ;
  public IDataColumn FlatType(string name) => CreateT<ShMem.FlatType>(name) ;
  /// <summary>
  /// Strings and blobs are not stored inline: the column stores FlatHandle values, reads them
  /// through TStringView or TBlobView and exposes them as string or byte[].
  /// </summary>
  public IDataColumn String(string name) => CreateTT<FlatHandle, TStringView, string>(name) ;
  public IDataColumn Blob(string name) => CreateTT<FlatHandle, TBlobView, byte[]>(name) ;
  /// <summary>
  /// Matches by exact type equality in a fixed chain. Any other type, such as float, char, a
  /// nullable form or a null type, falls through to null. TDataColumnSet.Append then returns null
  /// for that column.
  /// </summary>
  public IDataColumn ByType(string name, System.Type type) {
    if (type == typeof(bool)) {
     return Bool(name);
    } else if (type == typeof(byte)) {
      return Byte(name);
    } else if (type == typeof(short)) {
      return Short(name);
    } else if (type == typeof(int)) {
      return this.Int(name);
    } else if (type == typeof(long)) {
      return this.Long(name);
    } else if (type == typeof(Date)) {
      return this.Date(name);
    } else if (type == typeof(System.DateTime)) {
      return DateTime(name);
    } else if (type == typeof(double)) {
      return Double(name);
    } else if (type == typeof(ShMem.FlatType)) {
      return this.FlatType(name);
    } else if (type == typeof(string)) {
      return String(name);
    } else if (type == typeof(byte[])) {
      return Blob(name);
    }
    return null ;
  }
} // class

public class TQuoteTableColumnFactory : TDataColumnFactory<FlatHandle, TStringView, string>  {
}

/// <summary>
/// Writes the indexed name list to slot 0 and the column list to slot 1, the order
/// DataColumnSetView reads. Names and columns are appended together, so position i in one list
/// matches position i in the other.
/// </summary>
public class TDataColumnSet : TFlatObjectProxyT<DataColumnSetView>  {
  /// <summary>
  /// columnFactory may be left null. In that case the typed Append helpers, Append(name, type) and
  /// GetOrAppend for a missing name all dereference it and throw NullReferenceException, while
  /// Append(IDataColumn) and AppendList still work.
  /// </summary>
  public TDataColumnSet(IDataColumnFactory columnFactory = null) : base( null, false ) {
    myColumnFactory = columnFactory ;
    myColumnNames = new TIndexedStringArray( 0 ) ;
    myColumns =new TVarArrayBuilder<IDataColumn>( );
    myResultBuilder = new VarArrayBuilder( ) ;
    myResultBuilder.Append( myColumnNames ) ;
    myResultBuilder.Append( myColumns ) ;
    SetInner( myResultBuilder, false ) ;
  }
  /// <summary>
  /// Disposes the inner proxy state first, then each owned part. disposeAndNull skips fields that
  /// are already null, so a second Dispose does not dispose those parts again.
  /// </summary>
  public override void Dispose() {
    DisposeInner();
    disposeAndNull(ref myColumnNames) ;
    disposeAndNull(ref myColumns) ;
    disposeAndNull(ref myResultBuilder) ;
  }
  static private void disposeAndNull<T>(ref T t) where T : System.IDisposable {
    if (t != null ) {
      t.Dispose() ;
      t = default(T) ;
    }
  }

  /// <summary>
  /// Taken from the name list; Append adds a column only after its name is accepted, so both lists
  /// keep the same count.
  /// </summary>
  public uint Count => myColumnNames.Count ;
  // only check names
  public bool Contains(string name ) => myColumnNames.Contains( name ) ;
  public bool Contains(TStringView name ) => myColumnNames.Contains( name ) ;
  /// <summary>
  /// Matching is by name only, so a different column with the same name also counts. The cast
  /// throws InvalidCastException for a column that does not implement IDataIndexDef.
  /// </summary>
  public bool Contains(IDataColumn col) => Contains( ((IDataIndexDef)col).NameView ) ;

  public int IndexOf(string name) => myColumnNames.IndexOf( name ) ;
  public int IndexOf(TStringView name) => myColumnNames.IndexOf( name ) ;
  public int IndexOf(IDataColumn col ) => IndexOf(  ((IDataIndexDef)col).NameView ) ;

  // returns null if not found
  public string GetNameAt(uint index) => myColumnNames.GetStringAt(index) ;
  public TStringView GetNameViewAt(uint index) => myColumnNames.GetStringViewAt(index) ;
  /// <summary>
  /// Any index at or past the column count gives null.
  /// </summary>
  public IDataColumn GetAt(uint index) {
    if (index >= myColumns.Count) return null ;
    return myColumns[index] ;
  }
  /// <summary>
  /// A negative IndexOf result wraps when cast to uint, so -1 becomes 4294967295, fails the bound
  /// check in GetAt and yields null.
  /// </summary>
  public IDataColumn Get(string name) => GetAt( (uint)IndexOf(name)  ) ; // returns null if not found
  public IDataColumn Get(TStringView name) => GetAt((uint)IndexOf(name) ) ; // returns null if not found

  /// <summary>
  /// The name goes in first. If the name list refuses it, the column is not added and null is
  /// returned, which keeps names and columns aligned. A null column also returns null.
  /// </summary>
  public IDataColumn Append(IDataColumn col) {
    if (col == null ) return null ;
    if (!myColumnNames.Append(((IDataIndexDef)col).NameView )) return null ;
    myColumns.Append(col) ;
    return col ;
  }
  public IDataColumn AppendBool(string name) => Append(myColumnFactory.Bool(name)) ;
  public IDataColumn AppendByte(string name) => Append(myColumnFactory.Byte(name) );
  public IDataColumn AppendShort(string name) => Append(myColumnFactory.Short(name));
  public IDataColumn AppendInt(string name) => Append( myColumnFactory.Int(name)) ;
  public IDataColumn AppendLong(string name) => Append(myColumnFactory.Long(name) );
  public IDataColumn AppendDate(string name) => Append( myColumnFactory.Date(name) );
  public IDataColumn AppendDateTime(string name) => Append( myColumnFactory.DateTime(name) );
  public IDataColumn AppendDouble(string name) => Append(myColumnFactory.Double(name) ) ;
  public IDataColumn AppendString(string name) => Append( myColumnFactory.String(name) ) ;
  public IDataColumn Append(string name, System.Type itemType) => Append( myColumnFactory.ByType(name, itemType));
  public IDataColumn AppendT<TItem>(string name ) => Append(name, typeof(TItem));
  /// <summary>
  /// Keeps appending after a failure and returns false if any column, whether null or refused, was
  /// not added.
  /// </summary>
  public bool AppendList(params IDataColumn[] cols ) {
    bool result = true ;
    foreach (IDataColumn col in cols ) {
      if (Append(col) == null ) result = false ;
    }
    return result ;
  }

  /// <summary>
  /// An existing column is returned as found, without checking that its value type matches
  /// itemType.
  /// </summary>
  public IDataColumn GetOrAppend(string name, System.Type itemType) {
    var col = Get(name);
    if (col == null ) col = Append( name, itemType );
    return col ;
  }
  public IDataColumn GetOrAppendT<T>(string name) => GetOrAppend(name, typeof(T)) ;
  public IDataColumn GetOrAppendBool(string name ) => GetOrAppendT<bool>(name) ;
  public IDataColumn GetOrAppendByte(string name ) => GetOrAppendT<byte>(name) ;
  public IDataColumn GetOrAppendShort(string name ) => GetOrAppendT<short>(name) ;
  public IDataColumn GetOrAppendInt(string name ) => GetOrAppendT<int>(name) ;
  public IDataColumn GetOrAppendLong(string name ) => GetOrAppendT<long>(name) ;
  public IDataColumn GetOrAppendDate(string name ) => GetOrAppendT<Date>(name) ;
  public IDataColumn GetOrAppendDateTime(string name ) => GetOrAppendT<System.DateTime>(name) ;
  public IDataColumn GetOrAppendDouble(string name ) => GetOrAppendT<double>(name) ;
  public IDataColumn GetOrAppendString(string name ) => GetOrAppendT<string>(name) ;

  /// <summary>
  /// Clears the rows of each column but keeps every column and its name, so Count does not change.
  /// </summary>
  public void RemoveAll()  {
    for (uint i = 0; i < myColumns.Count; ++i) {
      myColumns.GetChildAt(i).RemoveAll() ;
    }
  }

  public TIndexedStringArrayView ColumnNames => myColumnNames.GetView() ;
  public TVarArrayView Columns => myColumns.GetVarArrayView() ;

  private TIndexedStringArray myColumnNames ;
  private TVarArrayBuilder<IDataColumn> myColumns ;
  private IDataColumnFactory myColumnFactory ;
  private VarArrayBuilder myResultBuilder ;
}

/// <summary>
/// Reads names from slot 0 and columns from slot 1. Count comes from the column list here, not the
/// names; the two agree for sets built through Append.
/// </summary>
public struct DataColumnSetView : Core.ICoreDataColumnSetView
{
  public DataColumnSetView(FlatHandle h) {
    myResult = new TVarArrayView(h);
  }
  public DataColumnSetView(FlatPtr ptr) {
    myResult = new TVarArrayView(ptr);
  }
   public uint Count => Columns.Count ;
  // only check names
  public bool Contains(string name ) => ColumnNames.Contains( name ) ;
  public bool Contains(TStringView name ) => ColumnNames.Contains( name ) ;

  public int IndexOf(string name) => ColumnNames.IndexOf( name ) ;
  public int IndexOf(TStringView name) => ColumnNames.IndexOf( name ) ;

  // returns null if not found
  public string GetNameAt(uint index) => ColumnNames.GetStringAt(index) ;
  public TStringView GetNameViewAt(uint index) => ColumnNames.GetStringViewAt(index) ;
  public FlatHandle GetHandleAt(uint index) => Columns.GetHandleAt(index) ;
  /// <summary>
  /// Same uint wrap as TDataColumnSet.Get: a negative index becomes a very large position passed to
  /// GetHandleAt.
  /// </summary>
  public FlatHandle GetHandle(string name) => GetHandleAt( (uint)IndexOf(name)  ) ; // returns null if not found
  public FlatHandle GetHandle(TStringView name) => GetHandleAt((uint)IndexOf(name) ) ; // returns null if not found

  /// <summary>
  /// Returns the untyped DataColumnView, so key and value types are then known only from its stored
  /// codes.
  /// </summary>
  public DataColumnView GetAt(uint index) => Columns.GetAt(index) ;
  public DataColumnView Get(string name) => GetAt( (uint)IndexOf(name)  ) ; // returns null if not found
  public DataColumnView Get(TStringView name) => GetAt((uint)IndexOf(name) ) ; // returns null if not found

  public TIndexedStringArrayView ColumnNames => new TIndexedStringArrayView( myResult.GetHandleAt(0)) ;
  public TVarArrayViewT<DataColumnView> Columns => new TVarArrayViewT<DataColumnView>( myResult.GetHandleAt(1)) ;

  private TVarArrayView myResult;

  // interface implementations
  int ICoreDataColumnSetView.Count => (int)Count ;

  int ICoreDataColumnSetView.IndexOf(string colName) => IndexOf(colName);

  /// <summary>
  /// These bridges cast between int and uint, so a negative colIndex wraps to a very large uint
  /// before the lookup.
  /// </summary>
  string ICoreDataColumnSetView.GetNameAt(int colIndex) => GetNameAt((uint)colIndex);

  bool ICoreDataColumnSetView.Contains(string colName) =>Contains(colName);

  Core.ICoreDataColumnView ICoreDataColumnSetView.Get(string colName) => Get(colName);

  Core.ICoreDataColumnView ICoreDataColumnSetView.GetAt(int colIndex) => GetAt((uint)colIndex);
}

}
