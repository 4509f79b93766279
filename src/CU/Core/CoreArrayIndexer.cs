/*
 * Keeps a sorted view over a source array without moving the source: mySortOrder holds source
 * indices arranged so that reading values through it gives ascending order under myValueComparer.
 * The indexer registers itself as a listener on the source. Single edits made outside a batch
 * update are applied to the sort order one at a time. An edit made during a batch update, or any
 * edit while the order is already dirty, only leaves the dirty flag set, and the next read
 * rebuilds the order with a full sort. Reads reindex first, searches are binary searches over the
 * sorted view, and each incremental change is also passed on, with its sorted position, to the
 * linked destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core;

public class CoreArrayIndexer<T> : ICoreArrayIndexer<T>, ICoreSortedArrayViewT<T>, ICoreArrayListenerT<T>, IComparer<T>, IDisposable
{
    /// <summary>
    /// Maps sorted position to source index, e.g. for source values {2, 4, 1} the sorted state is
    /// {2, 0, 1}.
    /// </summary>
    private readonly CoreArray<int> mySortOrder;
    private readonly ICoreArrayWithListeners<T> myValueArray;
    private readonly IComparer<T> myValueComparer;
    private readonly int myListenerID;
    /// <summary>
    /// Set when the sort order can no longer be kept up incrementally; reindex clears it after a
    /// full sort.
    /// </summary>
    private bool myIsDirty;
    /// <summary>
    /// Value captured by OnChanging or OnRemoving before the edit, so OnChanged and OnRemoved can
    /// report the old value.
    /// </summary>
    private T myOnChangingPrev;

    /// <summary>
    /// Starts from the identity order and marks itself dirty only with more than one element, since
    /// zero or one element is already sorted; listening begins after all fields are set.
    /// </summary>
    public CoreArrayIndexer(ICoreArrayWithListeners<T> valueArray, IComparer<T> valueComparer = null, IComparer<T> valueComparerExt = null)
    {
        myValueArray = valueArray;
        // valueComparerExt, when given, only breaks ties left by the primary comparer.
        myValueComparer = CompositeComparer.Resolve(valueComparer, valueComparerExt);
        // Drawn from the same counter that CoreArrayListenerBase uses, so it does not repeat an ID
        // handed out there.
        myListenerID = CoreArrayListenerBase<T>.GetNextID();
        mySortOrder = new CoreArray<int>();
        adjustSortOrderSize();
        myIsDirty = myValueArray.Count > 1;

        myValueArray.AddListener(this);
    }
    /// <summary>
    /// Wraps the delegate in a CBComparer and uses it as the primary comparer.
    /// </summary>
    public CoreArrayIndexer(ICoreArrayWithListeners<T> valueArray, Func<T, T, int> cbValueCompare, IComparer<T> valueComparer2 = null) : this(valueArray, getComparer(cbValueCompare), valueComparer2)
    {
    }
    public void Dispose()
    {
        // Stops notifications from the source; the current sort order is left as it is.
        myValueArray.RemoveListener(this);
    }
    public int Compare(T x, T y)
    {
        return myValueComparer.Compare(x, y);
    }
    private static IComparer<T> getComparer(Func<T, T, int> cbValueCompare)
    {
        return new CBComparer(cbValueCompare);        
    }
    private class CBComparer : IComparer<T>
    {
        private Func<T, T, int> myCB;
        public CBComparer(Func<T,T,int> cbComparer)
        {
            myCB = cbComparer;
        }
        public int Compare(T x, T y)
        {
            return myCB(x, y);
        }
    }
    private class CompositeComparer : IComparer<T>
    {
        private IComparer<T> myFirst;
        private IComparer<T> mySecond;

        public static IComparer<T> Resolve(IComparer<T> comparer, IComparer<T> comparerExt)
        {
            // ResolveComparer takes the comparer by reference and may replace it before use.
            CoreUtil.ResolveComparer(ref comparer);
            if (comparerExt == null)
                return comparer;
            return new CompositeComparer(comparer, comparerExt);
        }

        public CompositeComparer(IComparer<T> first, IComparer<T> second)
        {
            myFirst = first;
            mySecond = second;
        }

        /// <summary>
        /// The second comparer is consulted only on a tie, so it can never reverse an order the
        /// first one decides.
        /// </summary>
        public int Compare(T x, T y)
        {
            int res = myFirst.Compare(x, y);
            if (res == 0)
                res = mySecond.Compare(x, y);
            return res;
        }
    }
    #region LinkedCollection
    /// <summary>
    /// Destinations that mirror the sorted view; each incremental change is forwarded here with its
    /// sorted position.
    /// </summary>
    private CoreArrayLinkSetT<T> myLinkedCollection = new CoreArrayLinkSetT<T>();
    public bool AddLink(IList<T> dstList)
    {
        return myLinkedCollection.AddLink(dstList, this);
    }
    public bool RemoveLink(IList<T> dstList)
    {
        return myLinkedCollection.RemoveLink(dstList);
    }
    public bool AddLink(ICoreArrayT<T> dstArray)
    {
        return myLinkedCollection.AddLink(dstArray, this);
    }
    public bool RemoveLink(ICoreArrayT<T> dstArray)
    {
        return myLinkedCollection.RemoveLink(dstArray);
    }
    /// <summary>
    /// Rewrites all destinations from the current sorted view; used after a batch update, when
    /// individual edits were not forwarded.
    /// </summary>
    private void fillLinkedCollection()
    {
        myLinkedCollection.Set(this);
    }

    private void clearLinkedCollection()
    {
        myLinkedCollection.Clear();
    }
    /// <summary>
    /// index is the sorted position after any move; prev and next are the old and new values.
    /// </summary>
    private void replaceInLinkedCollection(int index, T prev, T next)
    {
        myLinkedCollection.SetAt(index, prev, next);
    }
    private void insertInLinkedCollection(int index, T value)
    {
        myLinkedCollection.InsertAt(index, value);
    }
    private void removeFromLinkedCollection(int index, T prev)
    {
        myLinkedCollection.RemoveAt(index, prev);
    }
    #endregion LinkedCollection
    #region ICoreArrayView
    Type ICoreArrayView.GetItemType()
    {
        return typeof(T);
    }

    /// <summary>
    /// Taken from the source, so it can run ahead of mySortOrder until the next reindex.
    /// </summary>
    public int Count => myValueArray.Count;

    #endregion ICoreArrayView
    #region ICoreArrayViewT
    /// <summary>
    /// Reindexes first, so a read after a batch update sees sorted data; index is a sorted
    /// position.
    /// </summary>
    public T GetAt(int index)
    {
        reindexIfNeeded();
        return getAt(index);
    }
    /// <summary>
    /// Finds the sorted position, then maps it back through mySortOrder to where the value sits in
    /// the source.
    /// </summary>
    public int GetSrcIndexOf(T value, ECoreCompare cc = ECoreCompare.EQ)
    {
        int indx = IndexOf(value, cc);
        if (indx < 0)
            return -1;
        return mySortOrder.GetAt(indx);
    }
    private T getAt(int index)
    {
        // No reindex here, because internal callers run while the order is being built or
        // adjusted.
        int unsortedIndex = mySortOrder.GetAt(index);
        return myValueArray.GetAt(unsortedIndex);
    }
    public object GetObjAt(int index)
    {
        return GetAt(index);
    }
    #endregion ICoreArrayViewT
    #region ICoreSortedArrayViewT
    /// <summary>
    /// The binary search is valid only because reindexIfNeeded runs first; Index(cc, Count) turns
    /// the result into a position according to cc, negative meaning no match.
    /// </summary>
    public int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ)
    {
        reindexIfNeeded();
        var binarySearchResult = CoreFind.BinarySearch(this, value, myValueComparer);
        return binarySearchResult.Index(cc, Count);
    }
    public bool Contains(T value)
    {
        int index = IndexOf(value, ECoreCompare.EQ);
        return index >= 0;
    }

    int ICoreSortedArrayView.IndexOfObj(object objValue, ECoreCompare cc)
    {
        if (objValue is T value)
            return IndexOf(value, cc);

        // Values not of type T are reported through NotifyInvalidCast and treated as not found.
        CoreUtil.NotifyInvalidCast<T>(objValue);
        return -1;
    }
    bool ICoreSortedArrayView.ContainsObj(object objValue)
    {
        if (objValue is T value)
            return Contains(value);

        CoreUtil.NotifyInvalidCast<T>(objValue);
        return false;
    }

    private void reindexIfNeeded()
    {
        if (myIsDirty)
            reindex();
    }
    private void reindex()
    {
        // Sizing comes first so that qsort sees one entry per source element.
        adjustSortOrderSize();
        qsort();
        myIsDirty = false;
    }

    private void bubbleSort()
    {
        bubbleSort(0, Count - 1);
    }
    /// <summary>
    /// Exchange sort on an inclusive range: pass i swaps in any later smaller element, leaving the
    /// range minimum at i. Example {3, 1, 2}: pass 0 swaps 3 and 1 giving {1, 3, 2}; pass 1 swaps 3
    /// and 2 giving {1, 2, 3}.
    /// </summary>
    private void bubbleSort(int left, int right)//left and right inclusive!!!
    {
        for (int i = left; i < right; i++)
        {
            for (int j = i; j <= right; j++)
            {
                bool gt = isGT(i, j);
                if (gt)
                    swap(i, j);
            }
        }
    }

    private void qsort()
    {
        // For an empty source right is -1, so the call drops straight into an empty bubbleSort.
        qsort(0, Count - 1);
    }
    private void qsort(int left, int right)
    {
        // Ranges of at most four elements (right - left <= 3) are handed to bubbleSort.
        if (right - left <= 3)
        {
            bubbleSort(left, right);
            return;
        }
        int i = left;
        int j = right;
        int pivot = left;
        // Partition: i moves past smaller elements, j moves back past larger ones, and
        // out-of-place pairs are swapped before both sides are sorted recursively.
        while (i <= j)
        {
            while (isLT(i, pivot))
                i++;
            while (isGT(j, pivot))
                j--;
            if (i <= j)
            {
                swap(i, j);
                j--;
                i++;
            }
        }
        if (left < j)
            qsort(left, j);
        if (i < right)
            qsort(i, right);
    }
    /// <summary>
    /// Growing appends the missing source indices and keeps existing entries; shrinking rebuilds
    /// the identity order 0..Count-1. Either result may be unsorted, so it is sorted afterwards.
    /// </summary>
    private void adjustSortOrderSize()
    {
        if (mySortOrder.Count == myValueArray.Count)
            return;
        if (mySortOrder.Count < myValueArray.Count)
        {
            mySortOrder.Reserve(myValueArray.Count);
            for (int i = mySortOrder.Count; i < myValueArray.Count; i++)
                mySortOrder.Append(i);
            return;
        }
        mySortOrder.Clear();
        mySortOrder.Reserve(myValueArray.Count);
        for (int i = 0;  i < myValueArray.Count; i++)
            mySortOrder.Append(i);
    }

    /// <summary>
    /// i and j are sorted positions; the values are read through mySortOrder.
    /// </summary>
    private int compare(int i, int j)
    {
        var x = getAt(i);
        var y = getAt(j);
        return myValueComparer.Compare(x, y);
    }

    private bool isGT(int i, int j)
    {
        return compare(i, j) > 0;
    }
    private bool isLT(int i, int j)
    {
        return compare(i, j) < 0;
    }
    /// <summary>
    /// Exchanges the source indices at two sorted positions; values in the source do not move.
    /// </summary>
    private void swap(int i, int j)
    {
        int tmp = mySortOrder.GetAt(i);
        mySortOrder.SetAt(i, mySortOrder.GetAt(j));
        mySortOrder.SetAt(j, tmp);
    }

    /// <summary>
    /// moves element from sorted position to a sorted position
    /// </summary>
    /// <param name="fromIndex">sorted position whcih has changed value</param>
    /// <returns>sorted position</returns>
    private int moveToPosition(int fromIndex)
    {
        int indx = fromIndex;
        // Assumes every other entry is in order, so the changed entry only travels left while
        // smaller, then right while larger. Example {1, 5, 7, 9} with 5 changed to 8: no left
        // move, one swap right, result 2.
        while (indx > 0 && isLT(indx, indx - 1))
        {
            swap(indx, indx - 1);
            indx--;
        }

        while (indx < Count - 1 && isGT(indx, indx + 1))
        {
            swap(indx, indx + 1);
            indx++;
        }
        return indx;
    }
    /// <summary>
    /// inserts newly element to sort order array
    /// </summary>
    /// <param name="srcIndex">position in source array</param>
    /// <returns>sorted position</returns>
    private int insertInSortOrder(int srcIndex)
    {
        // Stored source indices at or after srcIndex shift up by one, e.g. {2, 0, 1} with an
        // insert at 1 becomes {3, 0, 2}, then 1 is appended and moved into place.
        if (srcIndex != mySortOrder.Count)//inserting in the middle of array
        {
            for (int i = 0; i < mySortOrder.Count; i++)
            {
                int sortedElem_srcIndex = mySortOrder.GetAt(i);
                if (sortedElem_srcIndex >= srcIndex)
                    mySortOrder.SetAt(i, sortedElem_srcIndex + 1);
            }
        }
        int indx = mySortOrder.Count;
        mySortOrder.Append(srcIndex);
        return moveToPosition(indx);
    }
    /// <summary>
    /// removes element from sorted order array
    /// </summary>
    /// <param name="srcIndex">position in source array</param>
    /// <returns>previous sorted position</returns>
    private int removeFromSortOrder(int srcIndex)
    {
        int sortedIndex = -1;
        // Once the removal is applied, srcIndex equal to the source count means no stored index is
        // larger, so only its slot is searched. Otherwise larger indices shift down, e.g. removing
        // 0 from {2, 0, 1} gives {1, 0, 0}, then slot 1 goes, leaving {1, 0}.
        if (srcIndex != myValueArray.Count)//removing from the middle of array
        {
            for (int i = 0; i < mySortOrder.Count; i++)
            {
                int sortedElem_srcIndex = mySortOrder.GetAt(i);
                if (sortedElem_srcIndex > srcIndex)
                    mySortOrder.SetAt(i, sortedElem_srcIndex - 1);
                else if (sortedElem_srcIndex == srcIndex)
                    sortedIndex = i;
            }
        }
        else
        {
            for (int i = 0; i < mySortOrder.Count; i++)
            {
                if (mySortOrder.GetAt(i) == srcIndex)
                {
                    sortedIndex = i;
                    break;
                }
            }
            
        }
        // The removed source index must be present in the sort order.
        DebugUtil.Verify(sortedIndex >= 0);
        mySortOrder.RemoveAt(sortedIndex);
        return sortedIndex;
    }

    private int sortedFromSrcIndex(int srcIndex)
    {
        // Searches the sort order for the source index itself, so duplicate values cannot be
        // confused.
        for (int i = 0; i < mySortOrder.Count; i++)
        {
            if (mySortOrder.GetAt(i) == srcIndex)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// A source swap leaves the sorted sequence of values unchanged, so only the two slots
    /// referring to the swapped source indices exchange entries.
    /// </summary>
    private void swapInSortOrder(int srci, int srcj)
    {
        int indxi = sortedFromSrcIndex(srci);
        int indxj = sortedFromSrcIndex(srcj);
        mySortOrder.Swap(indxi, indxj);
    }
    #endregion ICoreSortedArrayViewT

    #region ICoreArrayListener
    int ICoreArrayListenerT<T>.ID => myListenerID;

    void ICoreArrayListenerT<T>.Attach(ICoreArrayViewT<T> array)
    {
    }
    void ICoreArrayListenerT<T>.OnBeginUpdate()
    {
    }
    /// <summary>
    /// After a batch update the destinations are refilled as a whole, since edits made while
    /// IsUpdating was set were not forwarded.
    /// </summary>
    void ICoreArrayListenerT<T>.OnEndUpdate()
    {
        if (myLinkedCollection == null)
            return;

        fillLinkedCollection();
    }
    void ICoreArrayListenerT<T>.OnCleared()
    {
        // An empty order is sorted, so the dirty flag can be cleared.
        mySortOrder.Clear();
        myIsDirty = false;
        clearLinkedCollection();
    }

    void ICoreArrayListenerT<T>.OnChanging(int srcIndex)
    {
        myOnChangingPrev = myValueArray.GetAt(srcIndex);
    }
    void ICoreArrayListenerT<T>.OnChanged(int srcIndex)
    {
        // Once dirty, incremental upkeep is skipped because the next read sorts everything;
        // OnInserted, OnRemoved and OnSwapping open the same way.
        if (myIsDirty)
            return;
        // During a batch update the first edit marks the order dirty instead of adjusting it.
        if (myValueArray.IsUpdating)
        {
            myIsDirty = true;
            return;
        }

        T prev = myOnChangingPrev;
        T next = myValueArray.GetAt(srcIndex);
        // A new value that compares equal to the old one keeps its sorted slot, so no move is
        // needed.
        bool samePosition = myValueComparer.Compare(prev, next) == 0;

        int sortIndx = 0;
        // Finds the sorted slot holding srcIndex by linear scan.
        while (sortIndx < mySortOrder.Count - 1 && mySortOrder.GetAt(sortIndx) != srcIndex)
            sortIndx++;
        int newSortIndx = samePosition ? sortIndx : moveToPosition(sortIndx);
        replaceInLinkedCollection(newSortIndx, prev, next);
    }

    void ICoreArrayListenerT<T>.OnInserted(int srcIndex)
    {
        if (myIsDirty)
            return;
        if (myValueArray.IsUpdating)
        {
            myIsDirty = true;
            return;
        }
        //insert changes sorted array size case and because of that impacts sorted array content in binary search
        int indx = insertInSortOrder(srcIndex);
        // The order is clean here, so GetAt does no reindex and reads the new value at its sorted
        // slot.
        insertInLinkedCollection(indx, GetAt(indx));
    }
    void ICoreArrayListenerT<T>.OnRemoving(int srcIndex)
    {
        // Reads the source array at srcIndex, before the removal is applied.
        myOnChangingPrev = myValueArray.GetAt(srcIndex);
    }
    void ICoreArrayListenerT<T>.OnRemoved(int srcIndex)
    {
        if (myIsDirty)
            return;
        if (myValueArray.IsUpdating)
        {
            myIsDirty = true;
            return;
        }
        // indx is the slot the value held before removal; the old value was captured in
        // OnRemoving.
        int indx = removeFromSortOrder(srcIndex);
        removeFromLinkedCollection(indx, myOnChangingPrev);
    }

    void ICoreArrayListenerT<T>.OnSwapping(int i, int j)
    {
        if (myIsDirty)
            return;
        if (myValueArray.IsUpdating)
        {
            myIsDirty = true;
            return;
        }

        swapInSortOrder(i, j);
    }
    void ICoreArrayListenerT<T>.OnSwapped(int i, int j)
    {
    }
    #endregion ICoreArrayListener

    /// <summary>
    /// Builds ascending and descending indexers (revCompare returns y - x) over {2, 4, 6, 5, 3, 1},
    /// links each to a List, checks Contains for a present and an absent value, then sorts the
    /// source inside BeginUpdate/EndUpdate, so notifications raised by the sort only mark the
    /// indexers dirty.
    /// </summary>
    public static void UnitTest()
    {
        int[] values = new int[] { 2, 4, 6, 5, 3, 1 };
        var vw = new CoreArrayWithListeners<int>();
        vw.AppendList(values);
        var si = new CoreArrayIndexer<int>(vw);
        var dstList = new List<int>();
        si.AddLink(dstList);

        static int revCompare(int x, int y)
        {
            return y - x;
        }
        var rsi = new CoreArrayIndexer<int>(vw, revCompare);
        var rdstList = new List<int>();
        rsi.AddLink(rdstList);

        var rda = si.ToArray();
        var contain1 = si.Contains(4);
        var contain2 = si.Contains(22);

        var crdsa = rsi.Contains(4);
        var crda3 = rsi.Contains(22);

        vw.BeginUpdate();
        vw.Sort(revCompare);
        vw.EndUpdate();

        var rva = vw.ToArray();
        var rsa = si.ToArray();
        var dsa = dstList.ToArray();
        var rdsa = rdstList.ToArray();
    }

    /// <summary>
    /// Compares two positions by the values they reach through myIndices into myValues, returning
    /// -1, 0 or 1.
    /// </summary>
    private class TestComparer : IComparer<int>
    {
        private List<int> myValues;
        private List<int> myIndices;
        public TestComparer(List<int> values, List<int> indices)
        {
            myValues = values;
            myIndices = indices;
        }
        public int Compare(int xIndex, int yIndex)
        {
            int xValue = myValues[myIndices[xIndex]];
            int yValue = myValues[myIndices[yIndex]];
            if (xValue > yValue)
                return 1;
            if (xValue < yValue)
                return -1;
            return 0;
        }
    }
}
