using System;
using System.Collections.Generic;


namespace CU.Core {

/// <summary>
/// Keeps items in insertion order, with a dictionary mapping each item to its position; both
/// collections must change together.
/// </summary>
public class TItemIndexer<T> {
    private List<T> myList;
    private Dictionary<T, int> myItemToIndex;


    public TItemIndexer(IEqualityComparer<T> comparer = null) {
        myList = new List<T>();
        // The comparer controls which items count as duplicates for Append and Merge.
        myItemToIndex = new Dictionary<T, int>(comparer ?? EqualityComparer<T>.Default);
    }

    public int Count { get { return myList.Count; } }
    public T this[int index] { get { return myList[index]; } }
    /// <summary>
    /// Returns notFound for an out-of-range index rather than throwing, unlike the indexer.
    /// </summary>
    public T GetItemAt(int index, T notFound = default(T)) {
        if ((index < 0) || (index >= myList.Count)) { return notFound; }
        return myList[index];
    }

    public bool Contains(T item) { return myItemToIndex.ContainsKey(item); }
    public int IndexOf(T item) {
        int iIndex;
        if (!myItemToIndex.TryGetValue(item, out iIndex)) { return -1; }
        return iIndex;
    }

    public void Clear() {
        myList.Clear();
        myItemToIndex.Clear();
    }

    /// <summary>
    /// append an item to the end of the current list
    /// returns false if it's already in the list
    /// </summary>
    public bool Append(T item) {
        if(Contains(item)) { return false;  }
        uncheckedAppend(item);
        return true;
    }

    /// <summary>
    /// retrieve the item and return its index if it's already exists in the list 
    /// append an item to the end of the current list otherwise and return its new index
    /// </summary>
    public int Merge(T item) {
        int iIndex = IndexOf(item);
        // Merge is idempotent: merging the same item again returns its first index.
        if (iIndex >= 0) { return iIndex; } // return "0-based" index of existing item
        return uncheckedAppend(item);
    }

    /// <summary>
    /// Callers must rule out duplicates first; Dictionary.Add throws on a duplicate key before the
    /// list is changed.
    /// </summary>
    private int uncheckedAppend(T item) {
        int iIndex = myList.Count;
        myItemToIndex.Add(item, iIndex);
        myList.Add(item);
        return iIndex;
    }
}

public class TStringIndexer : TItemIndexer<string> {
    public TStringIndexer(bool ignoreCase = false) : base(getComparer(ignoreCase)) { }

    private static IEqualityComparer<string> getComparer(bool ignoreCase) {
        // Case-sensitive mode still compares by invariant culture, not ordinal.
        if (!ignoreCase) { return StringComparer.InvariantCulture; }
        return StringComparer.InvariantCultureIgnoreCase;
    }
}

} // namespace CU.Core
