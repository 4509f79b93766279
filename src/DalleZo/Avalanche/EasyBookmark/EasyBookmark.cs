/*
 * Keeps integer positions into an indexed sequence up to date as the sequence is edited. A
 * BookmarkNotifier hands out Bookmark objects, keeps them in a BookmarkCollection, and forwards
 * each edit notification (insert, delete, clear, swap, move, single or mapped index change) to
 * every registered bookmark. Each bookmark then adjusts its own index. A bookmark whose position
 * is deleted or cleared invalidates itself and asks the notifier to drop it from the list.
 * IndexChangeSet supplies the old-to-new mapping for bulk changes.
 */
using System;
using System.Collections;
using CommonUtility;

namespace DalleZo.Avalanche.EasyBookmark {
  public class IndexChangeSet {
    public IndexChangeSet() {
    }
    /// <summary>
    /// Null arrays or arrays of different lengths leave the set empty. Pairs are added in order, so
    /// a repeated previous index keeps its last next index.
    /// </summary>
    public IndexChangeSet(int[] prevIndices, int[] nextIndices) {
      bool valid
        = prevIndices != null
        && nextIndices != null
        && prevIndices.Length == nextIndices.Length;

      if (valid) {
        for (int i=0; i<prevIndices.Length; i++) {
          Add(prevIndices[i], nextIndices[i]);
        }
      }
    }
    public IndexChangeSet(IndexChangeSet other) {
      // Copies the table, so later Adds on either set do not affect the other.
      myHash = (Hashtable) other.myHash.Clone();
    }
    public bool Contains(int prevIndex) {
      return myHash.Contains(prevIndex);
    }
    public void Add(int prevIndex, int nextIndex) {
      myHash[prevIndex] = nextIndex;
    }
    public int GetNextIndex(int prevIndex) {
      // The Hashtable indexer returns null for a missing key, so an unmapped index maps to itself:
      // with {3→7}, 3 gives 7 and 4 gives 4.
      object nextIndexObj = myHash[prevIndex];
      if (nextIndexObj != null) {
        return (int) nextIndexObj;
      } else {
        return prevIndex;
      }
    }
    public int this[int prevIndex] {
      get {
        return GetNextIndex(prevIndex);
      }
      set {
        Add(prevIndex, value);
      }
    }
    private Hashtable myHash = new Hashtable();
  }

  /// <summary>
  /// A "smart index" class.
  /// </summary>
  public class Bookmark : IDisposable {

    public int Index {
      get {
        return myIndex;
      }
    }
    public bool IsValid {
      get {
        // Invalidate clears the notifier, and Index keeps its last value after that.
        return myNtf != null;
      }
    }
    public void Dispose() {
      // may be called multiple times.
      Invalidate();
    }
    internal Bookmark(BookmarkNotifier ntf, int index) {
      myNtf = ntf;
      myIndex = index;
    }
    internal void OnInsert(int fromIndex, int cnt) {
      // An insert at exactly the bookmark's position pushes it forward: inserting 2 items at 3
      // moves a bookmark at 3 to 5.
      if (fromIndex <= myIndex) {
        myIndex += cnt;
      }
    }
    internal void OnDelete(int fromIndex, int cnt) {
      // Deleting 2 items from 4: a bookmark at 5 is invalidated, one at 7 becomes 5, and one at 3
      // is untouched.
      if (fromIndex <= myIndex) {
        if (myIndex < fromIndex + cnt) {  // bookmark deleted
          Invalidate();
        } else {
          myIndex -= cnt;
        }
      }
    }
    internal void OnClear(int fromIndex, int cnt) {
      // Unlike a delete, a clear leaves the positions of the other items unchanged, so only
      // bookmarks inside the range react.
      if (fromIndex <= myIndex && myIndex < fromIndex + cnt) {
        Invalidate();
      }
    }
    internal void OnSwap(int index1, int index2) {
      if (myIndex == index1) {
        myIndex = index2;
      } else if (myIndex == index2) {
        myIndex = index1;
      }
    }
    internal void OnMove(int fromIndex, int cnt, int offset) {
      if (offset == 0) {  // no actual move...
        return;
      }
      if (fromIndex <= myIndex && myIndex < fromIndex + cnt) {
        myIndex += offset;
        return;
      }
      // [lo, hi) covers the moved block plus the items it passes over. Moving 3 items from 2 by
      // +2: a bookmark at 3, inside the block, goes to 5; one at 5 lies in [2,7) and shifts back
      // by 3 to 2.
      int lo = fromIndex + (offset < 0 ? offset : 0);
      int hi = fromIndex + cnt + (offset > 0 ? offset : 0);
      if (lo <= myIndex && myIndex < hi) {
        int d = -Math.Sign(offset)*cnt;
        myIndex += d;
      }
      // done.
    }
    internal void OnIndexChange(int oldIndex, int newIndex) {
      if (myIndex == oldIndex) {
        myIndex = newIndex;
      }
    }
    internal void OnIndexSetChange(IndexChangeSet changeSet) {
	  // An invalid bookmark is skipped, so its frozen index is not remapped.
	  if (IsValid) {
        myIndex = changeSet[myIndex];
      }
    }
    private void Invalidate() {
      // Nulling the notifier makes repeated calls do nothing, which is why Dispose may be called
      // more than once.
      if (myNtf != null) {
        myNtf.DropBookmark(this);
        myNtf = null;
      }
    }
    private int myIndex;
    private BookmarkNotifier myNtf;
  }
  
  internal class BookmarkCollection: CollectionBase {
    internal void Add(Bookmark item) {
      List.Add(item);
    }
    internal void AddAt(int index, Bookmark item) {
      List.Insert(index, item);
    }
    internal void Remove(Bookmark item) {
      List.Remove(item);
    }
    internal Bookmark this[int index] {
      get {
        return (Bookmark) List[index];
      }
    }
  }

  /// <summary>
  /// A "smart index" notifier.
  /// BookmarkNotifier objects must be disposed of properly to guarantee that any
  /// associated Bookmark objects are also properly disposed of.
  /// </summary>
  public class BookmarkNotifier {
    public BookmarkNotifier() {
      myMinIndex = 0;
      // Max below min means an empty range, so CreateBookmark's check fails until Insert raises
      // myMaxIndex.
      myMaxIndex = -1;
    }
    public BookmarkNotifier(int minIndex, int maxIndex) {
      myMinIndex = minIndex;
      myMaxIndex = maxIndex;
    }
    public void Dispose() {
      ClearAll();
    }
    public Bookmark CreateBookmark(int index) {
      Param.Check(myMinIndex <= index && index <= myMaxIndex);
      Bookmark bmk = new Bookmark(this, index);
      myBmks.Add(bmk);
      return bmk;
    }
    public void Insert(int fromIndex, int cnt) {
      // While disabled, the edit is ignored entirely, including the range update.
      if (myDisableCnt > 0) {
        return;
      }
      myMaxIndex += cnt;
      // Iterating backwards matters: OnDelete and OnClear can invalidate a bookmark, which removes
      // it from myBmks during the loop. Going from the end keeps the remaining indices pointing at
      // items not yet visited.
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnInsert(fromIndex, cnt);
      }
    }
    public void Delete(int fromIndex, int cnt) {
      if (myDisableCnt > 0) {
        return;
      }
      myMaxIndex -= cnt;
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnDelete(fromIndex, cnt);
      }
    }
    public void Clear(int fromIndex, int cnt) {
      if (myDisableCnt > 0) {
        return;
      }
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnClear(fromIndex, cnt);
      }
    }
    public void Swap(int index1, int index2) {
      if (myDisableCnt > 0) {
        return;
      }
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnSwap(index1, index2);
      }
    }
    public void Move(int fromIndex, int cnt, int offset) {
      if (myDisableCnt > 0) {
        return;
      }
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnMove(fromIndex, cnt, offset);
      }
    }
    public void IndexChange(int oldIndex, int newIndex) {
      if (myDisableCnt > 0) { 
        return;
      }
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnIndexChange(oldIndex, newIndex);
      }
    }
    public void IndexSetChange(IndexChangeSet changeSet) {
      if (myDisableCnt > 0) { 
        return;
      }
      for (int i=myBmks.Count-1; i>=0; i--) {
        myBmks[i].OnIndexSetChange(changeSet);
      }
    }
    public void DeleteAll() {
      // Count is the full range size: with min 0 and max 9 this deletes 10 items, invalidating
      // every bookmark inside the range.
      Delete(myMinIndex, myMaxIndex-myMinIndex+1);
    }
    public void ClearAll() {
      Clear(myMinIndex, myMaxIndex-myMinIndex+1);
    }
    public void Disable() {
      ++myDisableCnt;
    }
    public void Enable() {
      // Each Enable must match an earlier Disable, and the check covers the count going negative.
      Param.check(--myDisableCnt >= 0);
    }
    // the following methods are meant for internal use only.
    internal void DropBookmark(Bookmark bmk) {
      myBmks.Remove(bmk);
    }
    private int myMinIndex;
    private int myMaxIndex;
    private int myDisableCnt;  // Disable/Enable interface is here to re-order Move/Insert/Delete operations in the desired fashion.
    private BookmarkCollection myBmks = new BookmarkCollection();
  }
}
