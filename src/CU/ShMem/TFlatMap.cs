/*
 * Implements a sorted map over flat storage as two parallel arrays, a sorted key array and a value
 * array, held side by side as the two children of one parent object. TFlatMap is the writable
 * side: every lookup runs on the keys, and the position found there is then used to read,
 * overwrite, insert or remove in the values, so entry i of the keys pairs with entry i of the
 * values. The three view structs read the same layout back from a handle or pointer, taking child
 * 0 as the keys and child 1 as the values. They go from untyped, through typed keys, to typed keys
 * and values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CU.ShMem
{

    /// <summary>
    /// Writable map over the parallel key and value arrays. The key and value type arguments must
    /// be unmanaged; TXKey and TXValue carry no constraint.
    /// </summary>
    public class TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>
        : TFlatObjectProxyT<FlatMapViewTT<TKey,TKeyView,TXKey,TValue,TValueView,TXValue>>
        , IFlatMapTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>
        where TKey : unmanaged where TKeyView : unmanaged
        where TValue : unmanaged where TValueView : unmanaged
    {
        #region .ctor

        /// <summary>
        /// The base is built with no inner object; the keys and values are appended to the parent
        /// in that order, and only then is the parent passed to SetInner. The order matters: the
        /// view structs read child 0 as the key array and child 1 as the value array, so swapping
        /// the AppendList arguments would make every view read values as keys.
        /// </summary>
        public TFlatMap() : base(null, false)
        {
            myKeys   = new TSortedArray<TKey, TKeyView, TXKey>();
            myValues = new TFlatArray<TValue, TValueView, TXValue>();
            myResult = new TFlatParent();

            myResult.AppendList(myKeys, myValues);
            SetInner(myResult, true);
        }
        #endregion

        #region Public

        /// <summary>
        /// the flat view of the array keys
        /// </summary>
        public TSortedArrayView<TKey, TKeyView, TXKey> Keys => myKeys.GetView();

        /// <summary>
        /// the flat view of the array values
        /// </summary>
        public TFlatArrayView<TValue, TValueView, TXValue> Values => myValues.GetView();

        /// <summary>
        /// Taken from the key array alone; the value array is kept at the same length by the
        /// mutators below.
        /// </summary>
        public UInt32 Count => myKeys.Count;

        /// <summary>
        /// Reserves the same capacity in both arrays. &amp;&amp; short-circuits, so if the key
        /// reservation fails the values are not touched and false is returned; if only the value
        /// reservation fails, the key array keeps its reservation.
        /// </summary>
        public bool Reserve(UInt32 totalCount) => myKeys.Reserve(totalCount) && myValues.Reserve(totalCount);

        public bool Contains(TKey key) => myKeys.Contains(key);
        public bool ContainsV(TVarValueView key) => myKeys.ContainsV(key);
        public bool ContainsX(TXKey key) => myKeys.ContainsX(key);
        public bool ContainsT<TTKey>(TTKey key) => myKeys.ContainsT(key);

        /// <summary>
        /// All lookup forms forward to the sorted key array. Because both arrays share positions,
        /// any index they return can be passed straight to GetValueAt or ReplaceAt.
        /// </summary>
        public Int32 IndexOf(TKey key) => myKeys.IndexOf(key);
        public Int32 IndexOfGE(TKey key) => myKeys.IndexOfGE(key);
        public Int32 IndexOfLE(TKey key) => myKeys.IndexOfLE(key);

        public Int32 IndexOfV(TVarValueView key) => myKeys.IndexOfV(key);
        public Int32 IndexOfGEV(TVarValueView key) => myKeys.IndexOfGEV(key);
        public Int32 IndexOfLEV(TVarValueView key) => myKeys.IndexOfLEV(key);

        public Int32 IndexOfX(TXKey key) => myKeys.IndexOfX(key);
        public Int32 IndexOfGEX(TXKey key) => myKeys.IndexOfGEX(key);
        public Int32 IndexOfLEX(TXKey key) => myKeys.IndexOfLEX(key);

        public Int32 IndexOfT<TTKey>(TTKey key) => myKeys.IndexOfT(key);
        public Int32 IndexOfGET<TTKey>(TTKey key) => myKeys.IndexOfGET(key);
        public Int32 IndexOfLET<TTKey>(TTKey key) => myKeys.IndexOfLET(key);

        /// <summary>
        /// Positional reads; GetKeyAt(i) and GetValueAt(i) return the two halves of one entry.
        /// </summary>
        public TKey GetKeyAt(UInt32 index) => myKeys.GetAt(index);
        public TVarValueView GetKeyAtV(UInt32 index) => myKeys.GetVAt(index);
        public TXKey GetKeyAtX(UInt32 index) => myKeys.GetXAt(index);
        public TTKey GetKeyAtT<TTKey>(UInt32 index) => myKeys.GetTAt<TTKey>(index);

        public TValue GetValueAt(UInt32 index) => myValues.GetAt(index);
        public TVarValueView GetValueAtV(UInt32 index) => myValues.GetVAt(index);
        public TXValue GetValueAtX(UInt32 index) => myValues.GetTAt<TXValue>(index);
        public TTValue GetValueAtT<TTValue>(UInt32 index) => myValues.GetTAt<TTValue>(index);

        /// <summary>
        /// Looks the key up and reads the value at the found position. The signed index is cast to
        /// UInt32 with no check, so a key that is not present reaches GetAt as a wrapped index, and
        /// the outcome depends on GetAt. Call Contains first when the key may be absent.
        /// </summary>
        public TValue GetValue(TKey key) => myValues.GetAt((UInt32)IndexOf(key));
        public TVarValueView GetValueVV(TVarValueView key) => myValues.GetVAt((UInt32)IndexOfV(key));
        public TXValue GetValueXX(TXKey key) => myValues.GetXAt((UInt32)IndexOfX(key));
        public TTValue GetValueXT<TTValue>(TXKey key) => myValues.GetTAt<TTValue>((UInt32)IndexOfX(key));
        public TTValue GetValueTT<TTKey, TTValue>(TTKey key) => myValues.GetTAt<TTValue>((UInt32)myKeys.IndexOfT<TTKey>(key));

        /// <summary>
        /// Compares against the key array's ItemType; the IFlatObject and TVarView overloads just
        /// pass on their FlatType.
        /// </summary>
        public bool IsKeyType(FlatType t) => myKeys.ItemType.Is(t);
        public bool IsKeyType(IFlatObject flatObj) => IsKeyType(flatObj.FlatType);
        public bool IsKeyType(TVarView vv) => IsKeyType(vv.FlatType);

        public bool IsValueType(FlatType t) => myValues.ItemType.Is(t);
        public bool IsValueType(IFlatObject flatObj) => IsValueType(flatObj.FlatType);
        public bool IsValueType(TVarView vv) => IsValueType(vv.FlatType);

        /// <summary>
        /// A missing key gives a negative index, which the cast turns into a value of at least
        /// 2147483648. RemoveAt's check against Count then rejects it, and these return false
        /// instead of removing anything.
        /// </summary>
        public bool Remove(TKey key) => RemoveAt((UInt32)IndexOf(key));
        public bool RemoveV(TVarValueView key) => RemoveAt((UInt32)IndexOfV(key));
        public bool RemoveX(TXKey key) => RemoveAt((UInt32)IndexOfX(key));
        public bool RemoveT<TTKey>(TTKey key) => RemoveAt((UInt32)IndexOfT(key));

        /// <summary>
        /// Removes the entry at one position from both arrays so they stay aligned. An index at or
        /// past Count returns false and changes nothing.
        /// </summary>
        public bool RemoveAt(UInt32 index)
        {
            if (index >= Count) return false;

            myKeys.RemoveAt(index);
            myValues.Remove(index);
            return true;
        }

        public bool RemoveRange(UInt32 index, UInt32 count)
        {
            // Rejects any range running past the end. With Count 5, index 3 and count 2 removes
            // the last two entries; count 3 gives 6 > 5 and returns false without touching either
            // array.
            if (index + count > Count) return false;

            myKeys.RemoveRange(index, count);
            myValues.RemoveRange(index, count);
            return true;
        }

        public void RemoveAll()
        {
            myKeys.RemoveAll();
            myValues.RemoveAll();
        }

        /// <summary>
        /// The key array's AddNew decides whether the key is accepted; a negative result returns
        /// false with nothing changed. The value goes in at the same sorted position the key landed
        /// on. If that insert fails, the key just added is removed again, so a failed call leaves
        /// both arrays as they were.
        /// </summary>
        public bool AddNew(TKey key, TValue value)
        {
            Int32 index = myKeys.AddNew(key);
            if (index < 0) return false;
            
            if (!myValues.Insert((UInt32)index, value)) {
                myKeys.RemoveAt((UInt32)index);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Upsert. An existing key keeps its position and only its value is overwritten. Otherwise
        /// the key array's Replace places the new key and returns its position, and the value is
        /// inserted there. Example: with keys [2,5,9], Replace(7, v) finds no match, places 7 at
        /// index 2 giving [2,5,7,9], and inserts v at index 2, which shifts the old value of 9 to
        /// index 3 along with its key. The return value reflects only the value operation.
        /// </summary>
        public bool Replace(TKey key, TValue value)
        {
            Int32 index = myKeys.IndexOf(key);
            if (index >= 0) {
                return myValues.Replace((UInt32)index, value);
            }
            
            index = myKeys.Replace(key);
            return myValues.Insert((UInt32)index, value);
        }
        /// <summary>
        /// These unwrap the view arguments to TKey and TValue with GetValue and then follow
        /// Replace.
        /// </summary>
        public bool ReplaceV(TKey key, TVarValueView value) => Replace(key, value.GetValue<TValue>());
        public bool ReplaceVV(TVarValueView key, TVarValueView value) => Replace(key.GetValue<TKey>(), value.GetValue<TValue>());
        /// <summary>
        /// Same flow as Replace, but the value goes through the value array's T forms, so any
        /// TTValue they accept can be stored.
        /// </summary>
        public bool ReplaceT<TTValue>(TKey key, TTValue value)
        {
            Int32 index = myKeys.IndexOf(key);
            if (index >= 0) {
                return myValues.ReplaceT((UInt32)index, value);
            }
            
            index = myKeys.Replace(key);
            return myValues.InsertT((UInt32)index, value);
        }

        /// <summary>
        /// Both finding and placing the key go through its X forms. An existing entry's value is
        /// overwritten with ReplaceX; a new one is inserted through InsertT.
        /// </summary>
        public bool ReplaceXX(TXKey key, TXValue value)
        {
            Int32 index = myKeys.IndexOfX(key);
            if (index >= 0) {
                return myValues.ReplaceX((UInt32)index, value);
            }
            
            index = myKeys.ReplaceX(key);
            return myValues.InsertT((UInt32)index, value);
        }
        public bool ReplaceXT<TTValue>(TXKey key, TTValue value)
        {
            Int32 index = myKeys.IndexOfX(key);
            if (index >= 0) {
                return myValues.ReplaceT((UInt32)index, value);
            }
            
            index = myKeys.ReplaceX(key);
            return myValues.InsertT((UInt32)index, value);
        }
        /// <summary>
        /// Fully generic upsert: both the key search and the key placement use the key array's T
        /// forms.
        /// </summary>
        public bool ReplaceTT<TTKey, TTValue>(TTKey key, TTValue value)
        {
            Int32 index = myKeys.IndexOfT(key);
            if (index >= 0) {
                return myValues.ReplaceT((UInt32)index, value);
            }
            
            index = myKeys.ReplaceT(key);
            return myValues.InsertT((UInt32)index, value);
        }

        /// <summary>
        /// Overwrite by position only. Keys are untouched, so these do not change the ordering, and
        /// the value array decides what an out-of-range index does.
        /// </summary>
        public bool ReplaceAt(UInt32 index, TValue value) => myValues.Replace(index, value);
        public bool ReplaceAtV(UInt32 index, TVarValueView value) => myValues.ReplaceV(index, value);
        public bool ReplaceAtX(UInt32 index, TXValue value) => myValues.ReplaceX(index, value);
        public bool ReplaceAtT<TTValue>(UInt32 index, TTValue value) => myValues.ReplaceT(index, value);
        #endregion

        #region MetaMap

        private static TKey ToKey<TTKey>(TTKey key) => TFlatConverter<TTKey>.ToArrayItem<TKey>(key);
        private static TTKey FromKey<TTKey>(TKey key) => TFlatConverter<TTKey>.FromArrayItem(key);
        private static TValue ToValue<TTValue>(TTValue value) => TFlatConverter<TTValue>.ToArrayItem<TValue>(value);
        private static TTValue FromValue<TTValue>(TValue value) => TFlatConverter<TTValue>.FromArrayItem(value);

        /// <summary>
        /// remove a range of keys
        /// </summary>
        /// <param name="keys">range of keys to remove</param>
        public Int32 RemoveList(IEnumerable<TKey> keys) => ForEach(keys, Remove);
        /// <summary>
        /// Each of these returns the number of keys actually removed. A key that is absent counts
        /// nothing, and a key listed twice counts once, because it is already gone on its second
        /// turn.
        /// </summary>
        public Int32 RemoveListX(IEnumerable<TXKey> keys) => ForEach(keys, RemoveX);
        public Int32 RemoveListT<TTKey>(IEnumerable<TTKey> keys) => ForEach(keys, RemoveT);

        /// <summary>
        /// replace a range of pairs
        /// </summary>
        /// <param name="keys">range of keys to match</param>
        /// <param name="values">range of values with which to replace</param>
        public Int32 ReplaceList(IEnumerable<TKey> keys, IEnumerable<TValue> values)
                                                                    => ForEachPair(keys, values, Replace);
        /// <summary>
        /// Pairs are matched by position and applied in order, so a later duplicate key overwrites
        /// the value an earlier one set. The count is of successful replacements. Items past the
        /// end of the shorter sequence are ignored.
        /// </summary>
        public Int32 ReplaceListT<TTValue>(IEnumerable<TKey> keys, IEnumerable<TTValue> values)
                                                                    => ForEachPair(keys, values, ReplaceT);
        public Int32 ReplaceListXX(IEnumerable<TXKey> keys, IEnumerable<TXValue> values)
                                                                    => ForEachPair(keys, values, ReplaceXX);
        public Int32 ReplaceListXT<TTValue>(IEnumerable<TXKey> keys, IEnumerable<TTValue> values)
                                                                    => ForEachPair(keys, values, ReplaceXT);
        public Int32 ReplaceListTT<TTKey, TTValue>(IEnumerable<TTKey> keys, IEnumerable<TTValue> values)
                                                                    => ForEachPair(keys, values, ReplaceTT);

        /// <summary>
        /// Creates a new map and reserves in it the larger of the two counts; maps of 3 and 7
        /// entries give capacity 7. Both source maps get AddRef before any work and Release in the
        /// finally block, so those references are dropped whether the method returns the result or
        /// throws OutOfMemoryException.
        /// </summary>
        public static TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>
                        Merge(FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> map1,
                              FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> map2)
        {
            TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> result = new TFlatMap<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>();

            try {
                map1.FlatPtr.AddRef();
                map2.FlatPtr.AddRef();

                UInt32 capacity = Math.Max(map1.Count, map2.Count);
                if (!result.Reserve(capacity)) throw new OutOfMemoryException("Could not reserve shared memory for TFlatMap");

                return result;
            }
            finally {
                map1.FlatPtr.Release();
                map2.FlatPtr.Release();
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Parent object holding the key array as child 0 and the value array as child 1. The
        /// constructor passes it to SetInner.
        /// </summary>
        private TFlatParent myResult;

        private delegate bool DAction<X>(X x);
        /// <summary>
        /// Applies the action to each item in enumeration order and counts how many calls returned
        /// true; an empty sequence yields 0.
        /// </summary>
        private static Int32 ForEach<X>(IEnumerable<X> xs, DAction<X> dAction)
        {
            Int32 count = 0;
            IEnumerator<X> xit = xs.GetEnumerator();
            while (xit.MoveNext()) if (dAction(xit.Current)) count++;
            return count;
        }

        private delegate bool DAction<X, Y>(X x, Y y);
        /// <summary>
        /// Advances both enumerators together and stops as soon as either runs out: three keys with
        /// two values apply the action to two pairs. Because xit.MoveNext is called first, the key
        /// enumerator still moves one extra step when the values run out first.
        /// </summary>
        private static Int32 ForEachPair<X, Y>(IEnumerable<X> xs, IEnumerable<Y> ys, DAction<X, Y> dAction)
        {
            IEnumerator<X> xit = xs.GetEnumerator();
            IEnumerator<Y> yit = ys.GetEnumerator();
            Int32 count = 0;
            while (xit.MoveNext() && yit.MoveNext()) if (dAction(xit.Current, yit.Current)) count++;
            return count;
        }

        /// <summary>
        /// Sorted key array. Its positions define the entry order and are the indices used in
        /// myValues.
        /// </summary>
        private TSortedArray<TKey, TKeyView, TXKey> myKeys;
        private TFlatArray<TValue, TValueView, TXValue> myValues;

        #endregion
    }


    /// <summary>
    /// Untyped view over a map's parent array, built from either a handle or a pointer. Keys and
    /// Values build a new child view on every access, from child 0 and child 1 respectively. Code
    /// that reads many entries can therefore hold Keys or Values in a local, as GetValueVarView
    /// does.
    /// </summary>
    public struct FlatMapView : Core.ICoreMapView
    {
        public FlatMapView(FlatHandle h) => myResult = new TVarArrayView(h);
        public FlatMapView(FlatPtr ptr) => myResult = new TVarArrayView(ptr);

        public FlatPtr FlatPtr => myResult.FlatPtr;
        public FlatHandle FlatHandle => myResult.FlatHandle;

        /// <summary>
        /// Count comes from the key child only.
        /// </summary>
        public UInt32 Count => Keys.Count;

        public bool Contains(TVarView key) => Keys.Contains(key);
        public Int32 IndexOf(TVarView key) => Keys.IndexOfEQ(key);
        public Int32 IndexOfGE(TVarView key) => Keys.IndexOfGE(key);
        public Int32 IndexOfLE(TVarView key) => Keys.IndexOfLE(key);

        public TVarView GetKeyVarViewAt(UInt32 index) => Keys.GetVarViewAt(index);
        public TVarView GetValueVarViewAt(UInt32 index) => Values.GetVarViewAt(index);

        /// <summary>
        /// Resolves the key in the key child and reads the value child at that position. The index
        /// is cast without a check, so the key should be known to exist; a negative result would be
        /// passed on as a wrapped UInt32.
        /// </summary>
        public TVarView GetValueVarView(TVarView key)
        {
            FlatArrayView values = Values;
            return values.GetVarViewAt((UInt32)Keys.IndexOfEQ(key));
        }

        public SortedArrayView Keys => new SortedArrayView(myResult.GetHandleAt(0));
        public FlatArrayView Values => new FlatArrayView(myResult.GetHandleAt(1));

        /// <summary>
        /// The explicit interface members expose the same child views through the Core interfaces
        /// by casting Keys and Values.
        /// </summary>
        Core.ICoreSortedArrayView Core.ICoreMapView.ObjKeys => (Core.ICoreSortedArrayView)Keys;
        Core.ICoreArrayView Core.ICoreMapView.ObjValues => (Core.ICoreArrayView)Values;
        public Core.ICoreMapIterator GetIterator(Int32 index) => new Core.CoreMapIterator(this, index);

        private TVarArrayView myResult;
    }

    /// <summary>
    /// Same layout as FlatMapView, but with a typed key child and an untyped value child. Lookups
    /// accept TKey, TXKey or TVarView keys, while values come back only as TVarView.
    /// </summary>
    public struct FlatMapViewT<TKey, TKeyView, TXKey> : Core.ICoreMapViewT<TXKey>
        where TKey : unmanaged
        where TKeyView : unmanaged
    {
        public FlatMapViewT(FlatHandle h) => myResult = new TVarArrayView(h);
        public FlatMapViewT(FlatPtr ptr) => myResult = new TVarArrayView(ptr);

        public FlatPtr FlatPtr => myResult.FlatPtr;
        public FlatHandle FlatHandle => myResult.FlatHandle;

        public UInt32 Count => Keys.Count;

        public bool Contains(TKey key) => Keys.Contains(key);
        public Int32 IndexOf(TKey key) => Keys.IndexOfEQ(key);
        public Int32 IndexOfGE(TKey key) => Keys.IndexOfGE(key);
        public Int32 IndexOfLE(TKey key) => Keys.IndexOfLE(key);

        public bool ContainsX(TXKey key) => Keys.ContainsX(key);
        public Int32 IndexOfX(TXKey key) => Keys.IndexOfEQX(key);
        public Int32 IndexOfGEX(TXKey key) => Keys.IndexOfGEX(key);
        public Int32 IndexOfLEX(TXKey key) => Keys.IndexOfLEX(key);

        public bool ContainsVV(TVarView key) => Keys.ContainsVV(key);
        public Int32 IndexOfVV(TVarView key) => Keys.IndexOfEQVV(key);
        public Int32 IndexOfGEVV(TVarView key) => Keys.IndexOfGEVV(key);
        public Int32 IndexOfLEVV(TVarView key) => Keys.IndexOfLEVV(key);

        public TXKey GetXKeyAt(UInt32 index) => Keys.GetAtX(index);
        public TKeyView GetKeyViewAt(UInt32 index) => Keys.GetViewAt(index);
        public TVarView GetKeyVarViewAt(UInt32 index) => Keys.GetVarViewAt(index);

        /// <summary>
        /// Finds the key's position through the X search and reads the value child there. As
        /// elsewhere, the key must be present, because the index is cast without a check.
        /// </summary>
        public TVarView GetValueVarView(TXKey key)
        {
            UInt32 index = (UInt32)IndexOfX(key);
            return Values.GetVarViewAt(index);
        }

        public TVarView GetValueVarView(TVarView key) => Values.GetVarViewAt((UInt32)IndexOfVV(key));

        public TSortedArrayView<TKey, TKeyView, TXKey> Keys => new TSortedArrayView<TKey, TKeyView, TXKey>(myResult.GetHandleAt(0));
        public FlatArrayView Values => new FlatArrayView(myResult.GetHandleAt(1));
        Core.ICoreSortedArrayView Core.ICoreMapView.ObjKeys => (Core.ICoreSortedArrayView)Keys;
        Core.ICoreArrayView Core.ICoreMapView.ObjValues => (Core.ICoreArrayView)Values;

        Core.ICoreSortedArrayViewT<TXKey> Core.ICoreMapViewT<TXKey>.Keys => (Core.ICoreSortedArrayViewT<TXKey>)Keys;
        public Core.ICoreMapIteratorT<TXKey> GetIterator(Int32 index) => new Core.CoreMapIterator<TXKey>(this, index);
        /// <summary>
        /// The untyped interface's GetIterator is routed to the typed one, so both return a
        /// CoreMapIterator&lt;TXKey&gt;.
        /// </summary>
        Core.ICoreMapIterator Core.ICoreMapView.GetIterator(Int32 index) => GetIterator(index);

        private TVarArrayView myResult;
    }

    /// <summary>
    /// Fully typed view of the layout TFlatMap builds: child 0 is read as a sorted TKey array and
    /// child 1 as a TValue array. Values can therefore be read as TValue, TXValue, TValueView or
    /// TVarView.
    /// </summary>
    public struct FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : Core.ICoreMapViewTT<TXKey, TXValue>
        where TKey : unmanaged where TKeyView : unmanaged
        where TValue : unmanaged where TValueView : unmanaged
    {
        public FlatMapViewTT(FlatHandle h) => myResult = new TVarArrayView(h);
        public FlatMapViewTT(FlatPtr ptr) => myResult = new TVarArrayView(ptr);

        public FlatPtr FlatPtr => myResult.FlatPtr;
        public FlatHandle FlatHandle => myResult.FlatHandle;

        public UInt32 Count => Keys.Count;

        public bool Contains(TKey key) => Keys.Contains(key);
        public bool ContainsX(TXKey key) => Keys.ContainsX(key);
        public bool ContainsT<TTKey>(TTKey key) => Keys.ContainsT(key);

        public Int32 IndexOf(TKey key) => Keys.IndexOfEQ(key);
        public Int32 IndexOfGE(TKey key) => Keys.IndexOfGE(key);
        public Int32 IndexOfLE(TKey key) => Keys.IndexOfLE(key);

        public Int32 IndexOfX(TXKey key) => Keys.IndexOfEQX(key);
        public Int32 IndexOfGEX(TXKey key) => Keys.IndexOfGEX(key);
        public Int32 IndexOfLEX(TXKey key) => Keys.IndexOfLEX(key);

        public Int32 IndexOfT<TTKey>(TTKey key) => Keys.IndexOfEQT(key);
        public Int32 IndexOfGET<TTKey>(TTKey key) => Keys.IndexOfGET(key);
        public Int32 IndexOfLET<TTKey>(TTKey key) => Keys.IndexOfLET(key);

        public Int32 IndexOfVV(TVarView key) => Keys.IndexOfEQVV(key);
        public Int32 IndexOfGEVV(TVarView key) => Keys.IndexOfGEVV(key);
        public Int32 IndexOfLEVV(TVarView key) => Keys.IndexOfLEVV(key);

        public TKey GetKeyAt(UInt32 index) => Keys.GetAt(index);
        public TValue GetValueAt(UInt32 index) => Values.GetAt(index);
        /// <summary>
        /// Composes IndexOf and GetValueAt. Because of the cast, an absent key reaches GetValueAt
        /// as a wrapped index, so check Contains first when unsure.
        /// </summary>
        public TValue GetValue(TKey key) => GetValueAt((UInt32)IndexOf(key));

        public TXKey GetKeyAtX(UInt32 index) => Keys.GetAtX(index);
        public TXValue GetValueAtX(UInt32 index) => Values.GetXAt(index);
        public TXValue GetValueXX(TXKey key) => GetValueAtX((UInt32)IndexOfX(key));

        public TKeyView GetKeyViewAt(UInt32 index) => Keys.GetViewAt(index);
        public TVarView GetKeyVarViewAt(UInt32 index) => Keys.GetVarViewAt(index);

        public TVarView GetValueVarViewAt(UInt32 index) => Values.GetVarViewAt(index);
        public TVarView GetValueVarView(TVarView key) => Values.GetVarViewAt((UInt32)IndexOfVV(key));

        public TValueView GetValueViewAt(UInt32 index) => Values.GetViewAt(index);

        public TSortedArrayView<TKey, TKeyView, TXKey> Keys => new TSortedArrayView<TKey, TKeyView, TXKey>(myResult.GetHandleAt(0));
        public TFlatArrayView<TValue, TValueView, TXValue> Values => new TFlatArrayView<TValue, TValueView, TXValue>(myResult.GetHandleAt(1));

        Core.ICoreSortedArrayView Core.ICoreMapView.ObjKeys => (Core.ICoreSortedArrayView)Keys;
        Core.ICoreArrayView Core.ICoreMapView.ObjValues => (Core.ICoreArrayView)Values;

        Core.ICoreSortedArrayViewT<TXKey> Core.ICoreMapViewT<TXKey>.Keys => (Core.ICoreSortedArrayViewT<TXKey>)Keys;
        Core.ICoreArrayViewT<TXValue> Core.ICoreMapViewTT<TXKey, TXValue>.Values => (Core.ICoreArrayViewT<TXValue>)Values;

        /// <summary>
        /// The default index of -1 is passed straight to CoreMapIterator. The two explicit
        /// GetIterator members below forward here, so all three hand out the same iterator type.
        /// </summary>
        public Core.ICoreMapIteratorTT<TXKey, TXValue> GetIterator(Int32 index = -1)
                                                            => new Core.CoreMapIterator<TXKey, TXValue>(this, index);

        Core.ICoreMapIteratorT<TXKey> Core.ICoreMapViewT<TXKey>.GetIterator(Int32 index) => GetIterator(index);
        Core.ICoreMapIterator Core.ICoreMapView.GetIterator(Int32 index) => GetIterator(index);

        /// <summary>
        /// Parent array view holding the key and value children; it is the only field of the
        /// struct.
        /// </summary>
        private TVarArrayView myResult;
    }
}
