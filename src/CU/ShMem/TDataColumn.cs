/*
 * Wraps a typed key-value map as a named column whose flat layout also stores the flat type codes
 * of its key and value, so a reader holding only a handle can learn what the column holds. The
 * constructor builds the four parts, joins them under one parent and hands that parent to the
 * proxy base. Nearly every other member forwards to the map field unchanged. Suffixes choose the
 * form of the key or value: V takes or returns a TVarValueView, X the exposed TXKey or TXValue,
 * and T a caller-chosen generic type.
 */
using CU.Core;
using System;
using System.Data;

namespace CU.ShMem 
{
/// <summary>
/// Key and value each take three type arguments: the stored unmanaged form, its view form and the
/// exposed form. For plain scalars the factory passes one type for all three, while string and blob
/// columns store FlatHandle.
/// </summary>
public class TDataColumn<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : TFlatObjectProxyT<DataColumnViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>>, IDataColumnTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>, IDataColumn 
  where TKey : unmanaged
  where TKeyView : unmanaged
  where TValue : unmanaged 
  where TValueView : unmanaged
{
  /// <summary>
  /// Append order matters: the column views read the name from slot 0, the key type from 1, the
  /// value type from 2 and the map from 3. Reordering these would make every view read the wrong
  /// part. The type codes come from FlatTypeInfo of the stored TKey and TValue, not the exposed
  /// types.
  /// </summary>
  public TDataColumn(string name) : base( null, false ) {
    myName = new TString(name) ;
    FlatType keyType = FlatTypeInfo<TKey>.FlatType ;
    FlatType valueType = FlatTypeInfo<TValue>.FlatType ;
    myKeyType = new TScalar<FlatType>(keyType) ;
    myValueType = new TScalar<FlatType>(valueType) ;
    myMap = new TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>() ;
    myResult = new TFlatParent( 0, true) ;
    myResult.AppendList( myName, myKeyType, myValueType, myMap ) ;
    SetInner(myResult, true) ;
  }

  /// <summary>
  /// True only when t equals one of the three key type arguments exactly; a derived or convertible
  /// type gives false. For a factory-built string column, typeof(FlatHandle), typeof(TStringView)
  /// and typeof(string) all match.
  /// </summary>
  public bool IsKeyType(Type t) {
    return t == typeof(TKey) || t == typeof(TKeyView) || t == typeof(TXKey) ;
  }
  /// <summary>
  /// Same exact-match test against the three value type arguments.
  /// </summary>
  public bool IsValueType(Type t) {
    return t == typeof(TValue) || t == typeof(TValueView) || t == typeof(TXValue) ;
  }
  public TStringView NameView => myName.GetView() ;
  public string Name => NameView.GetString() ;
  public TScalarView<FlatType> KeyType => myKeyType.GetView() ;
  public TScalarView<FlatType> ValueType => myValueType.GetView() ;

  public FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Map => myMap.GetView();
  public TSortedArrayView<TKey, TKeyView, TXKey> Keys => Map.Keys ;
  public TFlatArrayView<TValue, TValueView, TXValue> Values => Map.Values ;

  /// <summary>
  /// Counts key-value pairs in the map only; the name and type parts add nothing.
  /// </summary>
  public uint Count => myMap.Count ;

  public bool Contains(TKey key) => myMap.Contains( key );
  public bool ContainsV(TVarValueView key ) => myMap.ContainsV(key) ;
  public bool ContainsX(TXKey key) => myMap.ContainsX( key ) ;
  public bool ContainsT<TTKey>(TTKey key) => myMap.ContainsT<TTKey>(key) ;
  public int IndexOf(TKey key) => myMap.IndexOf( key ) ;
  public int IndexOfV(TVarValueView key ) => myMap.IndexOfV(key) ;
  public int IndexOfX(TXKey key) => myMap.IndexOfX( key ) ;
  public int IndexOfT<TTKey>(TTKey key) => myMap.IndexOfT<TTKey>(key) ;

  /// <summary>
  /// These forward to the map's GE and LE searches over its sorted keys; what comes back for a key
  /// outside the stored range is up to the map.
  /// </summary>
  public int IndexOfGE(TKey key) => myMap.IndexOfGE( key ) ;
  public int IndexOfGEV(TVarValueView key ) => myMap.IndexOfGEV(key) ;
  public int IndexOfGEX(TXKey key) => myMap.IndexOfGEX( key ) ;
  public int IndexOfGET<TTKey>(TTKey key) => myMap.IndexOfGET<TTKey>(key) ;
  public int IndexOfLE(TKey key) => myMap.IndexOfLE( key ) ;
  public int IndexOfLEV(TVarValueView key) => myMap.IndexOfLEV( key ) ;
  public int IndexOfLEX(TXKey key) => myMap.IndexOfLEX( key ) ;
  public int IndexOfLET<TTKey>(TTKey key) => myMap.IndexOfLET<TTKey>(key);

  public TKey GetKeyAt(uint index) => myMap.GetKeyAt( index ) ;
  public TVarValueView GetKeyAtV(uint index) => myMap.GetKeyAtV(index) ;
  public TXKey GetXKeyAt(uint index) => myMap.GetKeyAtX( index ) ;
  public TTKey GetKeyAtT<TTKey>(uint index) => myMap.GetKeyAtT<TTKey>( index );
  public TValue GetValueAt(uint index) => myMap.GetValueAt(index) ;
  public TVarValueView GetValueAtV(uint index ) => myMap.GetValueAtV(index) ;
  public TXValue GetValueAtX(uint index ) => myMap.GetValueAtX(index) ;
  public TTValue GetValueAtT<TTValue>(uint index ) => myMap.GetValueAtT<TTValue>(index) ;

  public TValue GetValue(TKey key) => myMap.GetValue(key) ;
  public TVarValueView GetValueVV(TVarValueView key) => myMap.GetValueVV( key );
  public TXValue GetValueXX(TXKey key) => myMap.GetValueXX(key) ;
  /// <summary>
  /// Only the return type is caller-chosen here; the key must be in exposed TXKey form, unlike
  /// GetValueTT where both are generic.
  /// </summary>
  public TTValue GetValueT<TTValue>(TXKey key) => myMap.GetValueXT<TTValue>( key ) ;
  public TTValue GetValueTT<TTKey, TTValue>(TTKey key) => myMap.GetValueTT<TTKey,TTValue>( key ) ;

  public bool Remove(TKey key) => myMap.Remove( key ) ;
  public bool RemoveV(TVarValueView key ) => myMap.RemoveV( key ) ;
  public bool RemoveX(TXKey key) => myMap.RemoveX(key) ;
  public bool RemoveT<TTKey>(TTKey key) => myMap.RemoveT<TTKey>( key ) ;
  public bool RemoveAt(uint index) => myMap.RemoveAt( index );
  public bool RemoveRange(uint index, uint count) => myMap.RemoveRange( index, count ) ;
  /// <summary>
  /// Removes the range from 0 to Count; on an empty column this is RemoveRange(0, 0), and the map's
  /// bool result is dropped.
  /// </summary>
  public void RemoveAll() => RemoveRange( 0, Count ) ;

  public bool Replace(TKey key, TValue value) => myMap.Replace( key, value ) ;
  public bool ReplaceV(TKey key, TVarValueView value ) => myMap.ReplaceV( key, value );
  public bool ReplaceVV(TVarValueView key, TVarValueView value) => myMap.ReplaceVV( key, value ) ;
  /// <summary>
  /// The key stays in stored TKey form while the value is generic, so this reuses the map's
  /// two-type ReplaceTT with TKey fixed as the key type.
  /// </summary>
  public bool ReplaceT<TTValue>(TKey key, TTValue value) {
    return myMap.ReplaceTT<TKey,TTValue>( key, value ) ;
  }
  public bool ReplaceXX(TXKey key, TXValue value) => myMap.ReplaceXX( key, value );
  public bool ReplaceXT<TTValue>(TXKey key, TTValue value ) => myMap.ReplaceXT<TTValue>( key, value ) ;
  public bool ReplaceTT<TTKey,TTValue>(TTKey key, TTValue value) => myMap.ReplaceTT<TTKey,TTValue>( key, value ) ;
  /// <summary>
  /// Boxes the value and sends it through ReplaceTT with Object as the value type, leaving the
  /// map's generic path to deal with its runtime type.
  /// </summary>
  public bool ReplaceObj<TTKey>(TTKey key, Object value) => ReplaceTT<TTKey, Object>(key, value) ;
  /// <summary>
  /// Despite having no suffix, this takes the exposed TXValue form and calls the map's ReplaceAtX.
  /// </summary>
  public bool ReplaceAt(uint index, TXValue value) => myMap.ReplaceAtX( index, value ) ;
  public bool ReplaceAtV(uint index, TVarValueView value ) => myMap.ReplaceAtV( index, value ) ;
  public bool ReplaceAtT<TTValue>(uint index, TTValue value ) => myMap.ReplaceAtT( index, value ) ;

  public int RemoveList(System.Collections.Generic.IEnumerable<TKey> keys ) => myMap.RemoveList( keys ) ;
  public int RemoveListX(System.Collections.Generic.IEnumerable<TXKey> keys ) => myMap.RemoveListX( keys );
  public int RemoveListT<TTKey>(System.Collections.Generic.IEnumerable<TTKey> keys ) => myMap.RemoveListT<TTKey>( keys ) ;

  public int ReplaceList(System.Collections.Generic.IEnumerable<TKey> keys, System.Collections.Generic.IEnumerable<TValue> values ) => myMap.ReplaceList( keys, values );
  public int ReplaceListT<TTValue>(System.Collections.Generic.IEnumerable<TKey> keys, System.Collections.Generic.IEnumerable<TTValue> values ) => myMap.ReplaceListT<TTValue>( keys, values );
  public int ReplaceListXX(System.Collections.Generic.IEnumerable<TXKey> keys, System.Collections.Generic.IEnumerable<TXValue> values ) => myMap.ReplaceListXX( keys, values );
  public int ReplaceListXT<TTValue>(System.Collections.Generic.IEnumerable<TXKey> keys, System.Collections.Generic.IEnumerable<TTValue> values ) => myMap.ReplaceListXT<TTValue>( keys, values );
  public int ReplaceListTT<TTKey,TTValue>(System.Collections.Generic.IEnumerable<TTKey> keys, System.Collections.Generic.IEnumerable<TTValue> values ) => myMap.ReplaceListTT<TTKey,TTValue>( keys, values );

  public bool Reserve(uint totalCount) => myMap.Reserve( totalCount ) ;

  // --------- Helper functions ----------
  private static TKey ToKey<TTKey>(TTKey key) => TFlatConverter<TTKey>.ToArrayItem<TKey>( key );
  private static TTKey FromKey<TTKey>(TKey key) => TFlatConverter<TTKey>.FromArrayItem( key );
  private static TValue ToValue<TTValue>(TTValue value) => TFlatConverter<TTValue>.ToArrayItem<TValue>( value ) ;
  private static TTValue FromValue<TTValue>(TValue value) => TFlatConverter<TTValue>.FromArrayItem( value ) ;

  /// <summary>
  /// myResult is the parent that joins the other four parts and is the object given to SetInner.
  /// </summary>
  private TString myName ;
  private TScalar<FlatType> myKeyType ;
  private TScalar<FlatType> myValueType ;
  private TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> myMap ;
  private TFlatParent myResult;
}
 
}
