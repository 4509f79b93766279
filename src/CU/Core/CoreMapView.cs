/*
 * Provides read-only sorted maps made of two parallel views: a sorted key view and a value view
 * whose item at each index belongs to the key at the same index. The static CoreMapView class
 * holds factory and extension methods. Every slice, trim or key-range selection cuts keys and
 * values with the same bounds and wraps the pair in a new CoreMapView, so the index pairing
 * survives. Key lookups run a sorted index search over the keys and then read the value at the
 * found index. CoreMapView<TKey, TValue> itself only stores the two views and forwards typed and
 * object-typed accessors to them.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {
    public static class CoreMapView {
        public static ICoreMapViewTT<TKey, TValue> Empty<TKey, TValue>() {
            // An empty map is built from an empty sorted key view and an empty value view, so
            // Count reports zero.
            var keys = CoreSortedArrayView.Empty<TKey>();
            var values = CoreArrayView.Empty<TValue>();
            return Construct(keys, values);
        }

        public static ICoreMapViewTT<TKey, TValue> Construct<TKey, TValue>(ICoreSortedArrayViewT<TKey> keys, ICoreArrayViewT<TValue> values) {
            return new CoreMapView<TKey, TValue>(keys, values);
        }

        /// <summary>
        /// Keys and values are paired purely by position, so the two arrays must have equal length
        /// and values[i] must belong to keys[i].
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> Construct<TKey, TValue>(TKey[] keys, TValue[] values) {
            var keysView = CoreSortedArrayView.Construct(keys);
            var valuesView = CoreArrayView.Construct(values);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        /// <summary>
        /// Same pairing rule as the array overload: the lists are matched index by index.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> Construct<TKey, TValue>(System.Collections.Generic.IList<TKey> keys, System.Collections.Generic.IList<TValue> values) {
            var keysView = CoreSortedArrayView.Construct(keys);
            var valuesView = CoreArrayView.Construct(values);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        /// <summary>
        /// Keys and values are cut with identical fromIndex and count, which keeps value i paired
        /// with key i in the result; for example Mid(2, 3) on a five-entry map keeps entries 2, 3
        /// and 4.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> Mid<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int fromIndex, int count) {
            var keysView = CoreSortedArrayView.Mid(src.Keys, fromIndex, count);
            var valuesView = CoreArrayView.Mid(src.Values, fromIndex, count);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        public static ICoreMapViewTT<TKey, TValue> Mid<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int fromIndex) {
            var keysView = CoreSortedArrayView.Mid(src.Keys, fromIndex);
            var valuesView = CoreArrayView.Mid(src.Values, fromIndex);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        /// <summary>
        /// Left and Right take count entries from the start or the end of both views alike, and
        /// TrimLeft and TrimRight below drop them the same way, so lengths and pairing stay equal.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> Left<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int count) {
            var keysView = CoreSortedArrayView.Left(src.Keys, count);
            var valuesView = CoreArrayView.Left(src.Values, count);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        public static ICoreMapViewTT<TKey, TValue> Right<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int count) {
            var keysView = CoreSortedArrayView.Right(src.Keys, count);
            var valuesView = CoreArrayView.Right(src.Values, count);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        public static ICoreMapViewTT<TKey, TValue> TrimLeft<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int count) {
            var keysView = CoreSortedArrayView.TrimLeft(src.Keys, count);
            var valuesView = CoreArrayView.TrimLeft(src.Values, count);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        public static ICoreMapViewTT<TKey, TValue> TrimRight<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, int count) {
            var keysView = CoreSortedArrayView.TrimRight(src.Keys, count);
            var valuesView = CoreArrayView.TrimRight(src.Values, count);
            return new CoreMapView<TKey, TValue>(keysView, valuesView);
        }

        /// <summary>
        /// Because the keys are sorted, every selected key sits at the tail, so the matching values
        /// are exactly the last selKeys.Count values. Example: keys 1, 3, 5, 7 with fromKey 4
        /// select 5 and 7, a count of 2, so Right takes the last two values.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> SelectFrom<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, TKey fromKey, bool includeFromKey = true) {
            var selKeys = CoreSortedArrayView.SelectFrom(src.Keys, fromKey, includeFromKey);
            var selValues = CoreArrayView.Right(src.Values, selKeys.Count);

            return new CoreMapView<TKey, TValue>(selKeys, selValues);
        }

        /// <summary>
        /// By the same reasoning the selected keys form a prefix, so Left with the selected key
        /// count picks the matching values; includeToKey is passed straight through to the key
        /// selection.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> SelectTo<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, TKey toKey, bool includeToKey = false) {
            var selKeys = CoreSortedArrayView.SelectTo(src.Keys, toKey, includeToKey);
            var selValues = CoreArrayView.Left(src.Values, selKeys.Count);

            return new CoreMapView<TKey, TValue>(selKeys, selValues);
        }

        public static ICoreMapViewTT<TKey, TValue> SelectRange<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, TKey fromKey, TKey toKey, bool includeToKey = false) {
            // The range is cut in two passes: first the tail from fromKey with the default
            // includeFromKey, then the head of that tail up to toKey.
            return SelectFrom(src, fromKey).SelectTo(toKey, includeToKey);
        }

        /// <summary>
        /// Visits pairs in index order and adds the ones dInclude accepts to a new CoreMap.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue> Select<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> src, Func<TKey, TValue, bool> dInclude) {
            var coreMap = new CoreMap<TKey, TValue>();
            for(int iKey = 0; iKey < src.Keys.Count; iKey++) {
                var key = src.Keys.GetAt(iKey);
                var value = src.Values.GetAt(iKey);

                if(dInclude(key, value)) {
                    coreMap.Add(key, value);
                }
            }

            // The result depends on how many pairs passed. None gives a fresh empty view, all of
            // them returns src itself instead of the built copy, and anything else returns the new
            // map's view; for a five-entry map, three accepted pairs take the last branch.
            if(coreMap.Count == 0) {
                return CoreMapView.Empty<TKey, TValue>();
            }
            else if(coreMap.Count == src.Keys.Count) {
                return src;
            }
            else {
                return coreMap.GetView();
            }
        }

        /// <summary>
        /// Every result shares the one keys view, pairing it with each values view in turn; a null
        /// valuesArray yields an empty result array rather than an exception.
        /// </summary>
        public static ICoreMapViewTT<TKey, TValue>[] ConstructAll<TKey, TValue>(ICoreSortedArrayViewT<TKey> keys, ICoreArrayViewT<TValue>[] valuesArray) {
            int nValueArrays = valuesArray != null ? valuesArray.Length : 0;
            var mapViews = new ICoreMapViewTT<TKey, TValue>[nValueArrays];

            for(int iMap = 0; iMap < nValueArrays; iMap++) {
                mapViews[iMap] = new CoreMapView<TKey, TValue>(keys, valuesArray[iMap]);
            }

            return mapViews;
        }

        public static ICoreMapViewTT<TKey, TValue>[] ConstructAll<TKey, TValue>(TKey[] keys, IList<IList<TValue>> matrix, bool reverse) {
            // When reverse is set the keys are reversed through GetReversedIf before being wrapped
            // as a sorted view, and the same flag goes to CoreArrayView.ConstructAll for the value
            // rows.
            ICoreSortedArrayViewT<TKey> keysView = CoreSortedArrayView.Construct<TKey>(CoreArrayView.Construct<TKey>(keys).GetReversedIf(reverse));
            ICoreArrayViewT<TValue>[] viewArray = CoreArrayView.ConstructAll<TValue>(matrix, reverse);
            return ConstructAll<TKey, TValue>(keysView, viewArray);
        }

        public static Type GetKeyType(this ICoreMapView map) {
            return map.ObjKeys.GetItemType();
        }

        public static Type GetValueType(this ICoreMapView map) {
            return map.ObjValues.GetItemType();
        }

        /// <summary>
        /// Count reads only the key view, as do the key type helpers above, which relies on both
        /// views having the same length.
        /// </summary>
        public static int Count(this ICoreMapView map) {
            return map.ObjKeys.Count;
        }

        public static TKey GetKeyAt<TKey>(this ICoreMapViewT<TKey> map, int index) {
            return map.Keys.GetAt(index);
        }

        public static object GetObjKeyAt(this ICoreMapView map, int index) {
            return map.ObjKeys.GetObjAt(index);
        }

        public static TValue GetValueAt<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> map, int index) {
            return map.Values.GetAt(index);
        }

        public static object GetObjValueAt(this ICoreMapView map, int index) {
            return map.ObjValues.GetObjAt(index);
        }

        /// <summary>
        /// A failed key search gives a negative index, which TryGetValue reads as missing; GetValue
        /// passes that index straight to GetValueAt, so callers unsure of the key should use
        /// TryGetValue.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> map, TKey key) {
            return map.GetValueAt(map.IndexOfKey(key));
        }

        public static object GetObjValue<TKey>(this ICoreMapViewT<TKey> map, TKey key) {
            return map.GetObjValueAt(map.IndexOfKey(key));
        }

        /// <summary>
        /// Looks the key up once and reads the value only when the index is non-negative. Otherwise
        /// value is set to default(TValue), for example 0 for int or null for a reference type, and
        /// false is returned.
        /// </summary>
        public static bool TryGetValue<TKey, TValue>(this ICoreMapViewTT<TKey, TValue> map, TKey key, out TValue value) {
            int iKey = map.IndexOfKey(key);
            bool exists = (iKey >= 0);
                value = (exists) ? map.GetValueAt(iKey) : default(TValue);

            return exists;
        }

        public static bool TryGetObjValue<TKey>(this ICoreMapViewT<TKey> map, TKey key, out object value) {
            int iKey = map.IndexOfKey(key);
            bool exists = (iKey >= 0);
            value = (exists) ? map.GetObjValueAt(iKey) : null;

            return exists;
        }


        public static bool ContainsKey<TKey>(this ICoreMapViewT<TKey> map, TKey key) {
            return (map.IndexOfKey(key) >= 0);
        }

        /// <summary>
        /// Delegates to the sorted index search over the key view using comparison mode cc, which
        /// is EQ by default.
        /// </summary>
        public static int IndexOfKey<TKey>(this ICoreMapViewT<TKey> map, TKey key, ECoreCompare cc = ECoreCompare.EQ) {
            return CoreArrayView.SortedIndexOf<TKey>((ICoreArrayViewT<TKey>)map.Keys, key, cc, null);
        }

        /// <summary>
        /// The untyped overload searches ObjKeys instead, so it works when only the non-generic
        /// ICoreMapView is at hand; cc has no default here.
        /// </summary>
        public static int IndexOfKey<TKey>(this ICoreMapView map, TKey key, ECoreCompare cc) {
            return CoreArrayView.SortedIndexOf<TKey>((ICoreArrayView)map.ObjKeys, key, cc, null);
        }
    }

    /// <summary>
    /// Holds only references to the two views it is given and never writes to them, so several maps
    /// can share one key view as ConstructAll does.
    /// </summary>
    public class CoreMapView<TKey, TValue> : ICoreMapViewTT<TKey, TValue> {
        #region Fields

        protected ICoreSortedArrayViewT<TKey> myKeys;
        protected ICoreArrayViewT<TValue> myValues;

        #endregion

        #region ctors

        /// <summary>
        /// Reading Count on both views makes a null keys or values fail here with a
        /// NullReferenceException instead of on first use.
        /// </summary>
        public CoreMapView(ICoreSortedArrayViewT<TKey> keys, ICoreArrayViewT<TValue> values) {
            myKeys = keys;
            myValues = values;
            _ = keys.Count;
            _ = values.Count;
        }

        /// <summary>
        /// Shares the other map's two view references rather than building new views.
        /// </summary>
        public CoreMapView(ICoreMapViewTT<TKey, TValue> other) {
            myKeys = other.Keys;
            myValues = other.Values;
        }

        #endregion

        #region ICoreMapView Members

        public Type GetKeyType() {
            return typeof(TKey);
        }

        public Type GetValueType() {
            return typeof(TValue);
        }

        public ICoreSortedArrayViewT<TKey> Keys {
            get {
                return myKeys;
            }
        }

        public ICoreArrayViewT<TValue> Values {
            get {
                return myValues;
            }
        }

        public ICoreSortedArrayView ObjKeys {
            get {
                return myKeys;
            }
        }

        public ICoreArrayView ObjValues {
            get {
                return myValues;
            }
        }

        public int Count {
            get {
                return myKeys.Count;
            }
        }

        /// <summary>
        /// The instance lookup asks the key view directly through its own IndexOf, unlike the
        /// static extension, which goes through CoreArrayView.SortedIndexOf.
        /// </summary>
        public int IndexOfKey(TKey key, ECoreCompare cc = ECoreCompare.EQ) {
            return myKeys.IndexOf(key, cc);
        }

        public int IndexOfObjKey(object objKey, ECoreCompare cc = ECoreCompare.EQ) {
            return myKeys.IndexOfObj(objKey, cc);
        }

        public bool ContainsKey(TKey key) {
            return (IndexOfKey(key) >= 0);
        }

        public bool ContainsObjKey(object objKey) {
            return (IndexOfObjKey(objKey) >= 0);
        }

        public TKey GetKeyAt(int index) {
            return myKeys.GetAt(index);
        }

        public TValue GetValueAt(int index) {
            return myValues.GetAt(index);
        }

        public TValue GetValue(TKey key) {
            return GetValueAt(IndexOfKey(key));
        }

        public object GetObjValue(TKey key) {
            return GetValue(key);
        }

        public object GetObjKeyAt(int index) {
            return GetKeyAt(index);
        }

        public object GetObjValueAt(int index) {
            return GetValueAt(index);
        }

        /// <summary>
        /// The untyped key object goes to IndexOfObj on the key view, and the found index is used
        /// as is.
        /// </summary>
        public object GetObjValue(object objKey) {
            return GetValueAt(IndexOfObjKey(objKey));
        }

        #endregion

        #region ICoreMapViewTT<TKey, TValue> Members

        /// <summary>
        /// The default index of -1 is handed to the new CoreMapIterator; the explicit interface
        /// versions below and GetEnumerator all route here, so every iterator over this map is
        /// created the same way.
        /// </summary>
        public ICoreMapIteratorTT<TKey, TValue> GetIterator(int index = -1) {
            return new CoreMapIterator<TKey, TValue>(this, index);
        }

        ICoreMapIteratorT<TKey> ICoreMapViewT<TKey>.GetIterator(int index) {
            return GetIterator(index);
        }

        ICoreMapIterator ICoreMapView.GetIterator(int index) {
            return GetIterator(index);
        }

        public IEnumerator<ICoreKeyValue> GetEnumerator() {
            return GetIterator();
        }

        #endregion
    }
}
