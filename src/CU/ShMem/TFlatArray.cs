/*
 * Keeps a growable array of unmanaged items in a reference-counted flat block, and copies that
 * block before changing it whenever it is shared. Every mutation first goes through PrepareUpdate,
 * via Reserve, PrepareAppend or Separate. PrepareUpdate clones the block when it is shared or too
 * small and then swaps the pointer held in Ptr. Items arrive as raw TItem, as a variant view, or
 * as any TValue or TXItem converted by TFlatConverter, so most operations have TItem, V, T and X
 * forms that all funnel into one core method. When the array holds block handles (IsBlockArray),
 * removing or overwriting slots releases the old handles, and copying items in from another array
 * adds a reference to each. Sorted operations hand searching and ordering to TSortUtil over the
 * current range, and they expect the array to be already sorted by the same comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


namespace CU.ShMem {
  //============================================================================
  /// <summary>
  /// Array of manged types or Blocks.
  /// This Link is Arrays of unmangt types into managed Block types.
  /// Link TFlatArray is Arrays of Blocks as Scalars or whole Arrays.
  /// </summary>

  public partial class TFlatArray<TItem, TItemView, TXItem> : TFlatObject
    , IFlatObjectT<TFlatArrayView<TItem, TItemView, TXItem>>, IFlatArray, IEnumerable<TItem> where TItem : unmanaged where TItemView : unmanaged {

    #region Constructors; DefaultItemType; 
    /// <summary>
    /// Builds the view with GetView over the block that Ptr points at when the conversion runs, so
    /// an array can be passed wherever a TFlatArrayView is expected.
    /// </summary>
    public static implicit operator TFlatArrayView<TItem, TItemView, TXItem>(TFlatArray<TItem, TItemView, TXItem> arr) {
      return arr.GetView();
    }
    /// <summary>
    /// Derived from TItem alone, so it is the same for every instance of one closed generic type;
    /// DefaultArrayType and DefaultArrayItemSize are derived the same way.
    /// </summary>
    public static FlatType DefaultItemType => FlatType.FromSystemValueType<TItem>();

    public static FlatType DefaultArrayType => FlatType.FromSystemArrayType<TItem>();

    // true if TXItem is the string type
    public static bool IsStringArray => typeof(TXItem) == typeof(string);


    /// <summary>
    /// Reports the static array type for TItem rather than myFlatType, so it does not change when a
    /// FlatType is passed to the constructor.
    /// </summary>
    public override FlatType StrongType => DefaultArrayType;

    /// <summary>
    /// Starts with a cleared pointer, so IsNull holds and Count is 0; the first PrepareUpdate or
    /// PrepareSet allocates a block of myFlatType.
    /// </summary>
    public TFlatArray() {
      myFlatType = DefaultArrayType;
      Ptr.Clear();
    }

    /// <summary>
    /// Stores the given type as is; IsMyType, AllocArray, IsValue, IsBlockArray and ItemType all
    /// read it afterwards.
    /// </summary>
    public TFlatArray(FlatType flatType) {
      var okArray = flatType.IsArray && flatType.ArrayItemSize == TFlatArray<TItem, TItemView, TXItem>.DefaultArrayItemSize;
      myFlatType = flatType;
      Ptr.Clear();
    }
    /// <summary>
    /// Decides which blocks SetPtr accepts, what AllocArray creates, and whether slots are treated
    /// as handles that need releasing.
    /// </summary>
    private FlatType myFlatType;

    #endregion

    #region LinkArrayType; Debug.Count 

    public FlatType ItemType => myFlatType.ArrayItemType;

    public bool IsValue => myFlatType.IsValue;
    public bool IsBlockArray => myFlatType.IsBlockArray;
    /// <summary>
    /// A null array reports 0 without reading a header, so Count, IsEmpty and the bounds checks
    /// built on them work before anything is allocated.
    /// </summary>
    public unsafe uint Count => IsNull ? 0 : Ptr.ArrayPtr->Count;

    public bool IsEmpty => Count == 0;
    /// <summary>
    /// A null pointer is never a match; otherwise the block's own FlatType must match myFlatType.
    /// </summary>
    public unsafe bool IsMyType(FlatBlock* blk) => blk != null && myFlatType.IsMatch(blk->FlatType);
    public unsafe bool IsMyType(FlatArray* arr) => IsMyType((FlatBlock*)arr);
    #endregion

    #region Prepare Append Set
    /// <summary>
    /// totalCount is the whole target size, not an addition: Reserve(10) on an array of 4 items
    /// makes room for 6 more. It also unshares the block and leaves Count unchanged.
    /// </summary>
    public bool Reserve(uint totalCount) {
      return PrepareUpdate(totalCount);
    }
    /// <summary>
    /// PrepareSet either empties the block or allocates a fresh one, so the returned pointer is
    /// slot 0 and Count is 0. The caller writes up to setCount items and then makes them count, for
    /// example with CommitAppend(setCount). A null return means the allocation failed.
    /// </summary>
    public unsafe TItem* BeginSet(uint setCount) {
      if (!PrepareSet(setCount)) {
        return null;
      }
      return (TItem*)FlatArray.PtrBegin(Ptr.ArrayPtr);
    }
    /// <summary>
    /// Returns the first free slot after capacity is ensured. Writes through it are not counted
    /// until CommitAppend; for example, Count 3 and appendCount 2 give slot 3, and CommitAppend(2)
    /// then sets Count to 5.
    /// </summary>
    public unsafe TItem* BeginAppend(uint appendCount) {
      if (!PrepareAppend(appendCount)) {
        return null;
      }
      return (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);
    }
    /// <summary>
    /// The capacity check keeps Count from ever claiming more slots than the block holds, even if
    /// the caller passes a larger count than it reserved.
    /// </summary>
    public unsafe bool CommitAppend(uint appendCount) {
      if (IsNull) {
        return false;
      }

      var nextCount = Count + appendCount;
      if (nextCount > CurrentMaxCount) {
        return false;
      }
      Ptr.ArrayPtr->Count = nextCount;
      OnChanged();
      return true;
    }
    #endregion
    #region Convert ToItem(value) 
    /// <summary>
    /// scalar types: TItem is unmanaged value type. ConvertToItem<TValue> is just an unsafe cast and no additional ref
    /// handle types: Block types are unmanaged but normally are treated as managed types: to do that need to convert
    /// managed types that do it self reference add count.
    /// </summary>
    public static TItem ConvertToItem<TValue>(TValue value) => TFlatConverter<TValue>.ToArrayItem<TItem>(value);
    /// <summary>
    /// The inverse of ConvertToItem, using the same converter keyed on TValue.
    /// </summary>
    public static TValue ConvertToValue<TValue>(TItem item) => TFlatConverter<TValue>.FromArrayItem<TItem>(item);

    /// <summary>
    /// When the view type is the item type, the item's bits are reinterpreted directly; otherwise
    /// TConstructor builds the view from the item.
    /// </summary>
    public static unsafe TItemView ConstructItemView(TItem item) { 
      return (typeof(TItemView) == typeof(TItem)) ? *(TItemView*)&item : TConstructor<TItemView, TItem>.Construct(item);
    }
    #endregion

    #region ForEach Family Methods

    /// <summary>
    /// Counts the items for which dAction returns true, and runs the whole loop inside one
    /// ThrottleOnChanged scope.
    /// </summary>
    delegate bool DAction<T>(T t);
    int ForEach<T>(IEnumerable<T> items, DAction<T> dAction) {
      using (ThrottleOnChanged(false)) {
        var count = 0;
        foreach (var item in items) {
          if (dAction(item)) {
            count++;
          }
        }
        return count;
      }
    }

    #endregion

    #region Append Items

    #region Append Item

    /// <summary>
    /// Append: memcopy back the given item. 
    /// If TItem is block type then item is treated as a scalar handle i.e. "raw handle" semantics.
    /// Raw handle semantics only adds the handle.AddRef() but does not memory copy the block contents. 
    /// Use block array types to append new blocks (with or without payload)
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public unsafe bool Append(TItem item) {
      // PrepareAppend runs before the end pointer is taken, because it may replace the block. The
      // item's bits are stored as given and no reference is added here; addRefAppend adds one
      // before it calls Append.
      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend(1)) {
          return false;
        }

        TItem* pItem = (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);
        *pItem = item;
        Ptr.ArrayPtr->Count++;
        OnChanged();
        return true;
      }
    }

    /// <summary>
    /// The variant is unpacked as a TItem with no converter involved, so its stored type must
    /// already match TItem.
    /// </summary>
    public bool AppendV(TVarValueView value) {
      return Append(value.GetValue<TItem>());
    }

    /// <summary>
    /// Converts with TFlatConverter&lt;TValue&gt; first; AppendX is the same with TValue fixed to
    /// TXItem.
    /// </summary>
    public bool AppendT<TValue>(TValue value) {
      return Append(ConvertToItem(value));
    }

    public bool AppendX(TXItem xitem) {
      return AppendT<TXItem>(xitem);
    }

    #endregion

    #region AppendRange

    /// <summary>
    /// Uses a three-step protocol: BeginAppend reserves space and returns the end slot, the range
    /// is copied in, and CommitAppend adds to Count. A null pointer from BeginAppend means the
    /// reservation failed and nothing is copied.
    /// </summary>
    public unsafe bool AppendRange(TRange<TItem> range) {
      using (ThrottleOnChanged(false)) {
        TItem* pAppend = BeginAppend(range.Count);
        if (pAppend == null) {
          return false;
        }
        range.UncheckedCopyTo(pAppend);
        return CommitAppend(range.Count);
      }
    }

    public unsafe bool AppendRange(TItem[] arr) {
      // For a null array, fixed yields a null pointer and the length falls back to 0, so the range
      // passed on is empty.
      fixed (TItem* pArr = arr) {
        var range = new TRange<TItem>(pArr, arr?.Length ?? 0);
        return AppendRange(range);
      }
    }

    /// <summary>
    /// The item count is either appendCount or found by enumerating items once. Space is reserved
    /// once, and then each value is converted and appended. The decrement stops the loop after that
    /// many items: with appendCount 2 and five items, the third pass takes remCount to -1 and
    /// breaks.
    /// </summary>
    public bool AppendRangeT<TValue>(IEnumerable<TValue> items, int appendCount = -1) {
      var remCount = appendCount >= 0 ? appendCount : (int)items.Count<TValue>();
      // A zero count returns true before any reservation, so the block is neither allocated nor
      // cloned.
      if (remCount == 0) {
        return true;
      }

      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend((uint)remCount)) {
          return false;
        }
        foreach (var value in items) {
          if ((--remCount) < 0) {
            break;
          }
          AppendT(value);
        }
        return true;
      }
    }

    /// <summary>
    /// Passes the array length explicitly, which saves a Count() pass over the values.
    /// </summary>
    public bool AppendRangeT<TValue>(TValue[] values) {
      return AppendRangeT<TValue>(values, values.Length);
    }

    public bool AppendRangeX(IEnumerable<TXItem> items, int appendCount = -1) {
      return AppendRangeT(items, appendCount);
    }

    public bool AppendRangeX(TXItem[] values) {
      return AppendRangeT(values);
    }



    #endregion

    #region AppendList
    /// <summary>
    /// These params forms only bundle their arguments into an array and forward to the matching
    /// range method.
    /// </summary>
    public bool AppendList(params TItem[] values) {
      return AppendRange(values);
    }

    public bool AppendListT<TValue>(params TValue[] values) {
      return AppendRangeT(values);
    }

    public bool AppendListX(params TXItem[] values) {
      return AppendRangeX(values);
    }

    #endregion
    #endregion

    #region Set 

    /// <summary>
    /// RemoveAll and Append share one ThrottleOnChanged scope, and the result is an array holding
    /// exactly the one item.
    /// </summary>
    public bool Set(TItem item) {
      using (ThrottleOnChanged(false)) {
        RemoveAll();
        return Append(item);
      }
    }

    public bool SetV(TVarValueView value) {
      return Set(value.GetValue<TItem>());
    }

    public bool SetT<TValue>(TValue value) {
      return Set(ConvertToItem(value));
    }

    public bool SetX(TXItem item) {
      return SetT<TXItem>(item);
    }

    /// <summary>
    /// The reader over the other array is disposed by the using block. Each item goes through
    /// addRefAppend, so every handle gains a reference because both arrays now hold it. Reserve
    /// sizes the block once for other.Count.
    /// </summary>
    public bool Set(TFlatArrayView<TItem, TItemView, TXItem> other) {
      using (var reader = other.GetReader()) {
        RemoveAll();

        if (!Reserve(other.Count)) {
          return false;
        }

        foreach (var item in reader) {
          addRefAppend(item.Item);
        }

        return true;
      }
    }

    /// <summary>
    /// Empties the array first, then appends; a failed append leaves the array empty rather than
    /// restoring its old contents.
    /// </summary>
    public bool SetRange(TRange<TItem> range) {
      using (ThrottleOnChanged(false)) {
        RemoveAll();
        return AppendRange(range);
      }
    }

    public bool SetRange(TItem[] arr) {
      using (ThrottleOnChanged(false)) {
        RemoveAll();
        return AppendRange(arr);
      }
    }

    /// <summary>
    /// Follows the same appendCount rules as AppendRangeT: a negative value enumerates values to
    /// count them.
    /// </summary>
    public bool SetRangeT<T>(IEnumerable<T> values,int appendCount = -1) {
      using (ThrottleOnChanged(false)) {

        RemoveAll();
        return AppendRangeT<T>(values, appendCount);
      }
    }

    public bool SetRangeT<T>(T[] values) {
      return SetRangeT(values, values.Length);
    }

    public bool SetRangeX(IEnumerable<TXItem> items, int setCount = -1) {
      return SetRangeT(items, setCount);
    }

    public bool SetRangeX(TXItem[] values) {
      return SetRangeT(values, values.Length);
    }

    public bool SetList(params TItem[] values) {
      return SetRange(values);
    }

    public bool SetListT<TValue>(params TValue[] values) {
      return SetRangeT(values);
    }

    public bool SetListX(params TXItem[] values) {
      return SetRangeX(values);
    }

    /// <summary>
    /// Empties the array and hands the whole count to AppendDefault.
    /// </summary>
    public bool SetDefault(uint count) {
      RemoveAll();
      return AppendDefault(count);
    }

    #endregion

    #region Insert Items 

    /// <summary>
    /// The by-value parameter lives on the stack for the whole call, so its address is valid as a
    /// one-item range while InsertRange copies it.
    /// </summary>
    public unsafe bool Insert(uint insertPos, TItem item) {
      return InsertRange(insertPos, new TRange<TItem>(&item, 1));
    }

    public bool InsertV(uint insertPos, TVarValueView value) {
      return Insert(insertPos, value.GetValue<TItem>());
    }

    public bool InsertT<TValue>(uint insertPos, TValue value) {
      return Insert(insertPos, ConvertToItem(value));
    }

    public bool InsertX(uint insertPos, TXItem item) {
      return InsertT(insertPos, item);
    }

    /// <summary>
    /// insertPos may equal Count, which inserts at the end; any larger position fails before
    /// anything changes.
    /// </summary>
    public unsafe bool InsertRange(uint insertPos, TRange<TItem> insertRange) {
      using (ThrottleOnChanged(false)) {
        if (insertPos > Count)
          return false;

        var insertCount = insertRange.Count;
        // The block is unshared and grown before any pointer is taken, because PrepareAppend may
        // move the items to a new block.
        if (!PrepareAppend(insertCount)) {
          return false;
        }

        // Opens a gap: the tail moves up by insertCount, and the move handles the overlap. For
        // example, Count 5 with 2 inserted at 1 moves items 1..4 to 3..6, the new items fill 1..2,
        // and CommitAppend makes Count 7.
        var pItem = PtrAt(insertPos);
        var moveCount = Count - insertPos;
        var moveRange = new TRange<TItem>(pItem, moveCount);
        moveRange.UncheckedMoveTo(pItem + insertCount);

        insertRange.UncheckedCopyTo(pItem);

        return CommitAppend(insertCount);
      }
    }

    public unsafe bool InsertRange(uint insertPos, TItem[] arr) {
      fixed (TItem* pArr = arr) {
        var range = new TRange<TItem>(pArr, arr.Length);
        return InsertRange(insertPos, range);
      }
    }

    /// <summary>
    /// Converts the values into a temporary array first, so they form one contiguous TRange that
    /// can be shifted in with a single move. The temporary array is disposed on exit.
    /// </summary>
    public bool InsertRangeT<TValue>(uint insertPos, IEnumerable<TValue> values, int insertCount = -1) {
      using (var linkArr = new TFlatArray<TItem, TItemView, TXItem>()) {
        linkArr.AppendRangeT(values, insertCount);
        var range = linkArr.GetRange();
        return InsertRange(insertPos, range);
      }
    }

    public bool InsertRangeT<TValue>(uint insertPos, TValue[] values) {
      return InsertRangeT(insertPos, values, values.Length);
    }

    public bool InsertRangeX(uint insertPos, IEnumerable<TXItem> items, int insertCount = -1) {
      return InsertRangeT(insertPos, items, insertCount);
    }

    public bool InsertRangeX(uint insertPos, TXItem[] items) {
      return InsertRangeX(insertPos, items, items.Length);
    }

    public bool InsertList(uint insertPos, params TItem[] values) {
      return InsertRange(insertPos, values);
    }

    public bool InsertListT<TValue>(uint insertPos, params TValue[] values) {
      return InsertRangeT(insertPos, values);
    }

    public bool InsertListX(uint insertPos, params TXItem[] values) {
      return InsertRangeX(insertPos, values);
    }

    #endregion

    #region Remove Methods


    /// <summary>
    /// Removes the single item at removePos with the same checks as RemoveRange.
    /// </summary>
    public bool Remove(uint removePos) {
      return RemoveRange(removePos, 1);
    }

    /// <summary>
    /// Removing zero items always succeeds. Otherwise the whole span must lie inside Count, and the
    /// block is unshared before any slot is touched.
    /// </summary>
    public unsafe bool RemoveRange(uint removePos, uint removeCount = 1) {
      if (removeCount == 0) {
        return true;
      }
      using (ThrottleOnChanged(false)) {
        var move = removePos + removeCount;
        if (move > Count) {
          return false;
        }

        if (!Separate()) {
          return false;
        }

        // Handles in the removed slots are released before they are overwritten by the shifted
        // tail.
        if (IsBlockArray) {
          UncheckedReleaseItems(removePos, removeCount);
        }
        // from move shift down move count items
        var pItem = PtrAt(removePos) + removeCount;
        var ptrEnd = Count - move;

        // will move back after remove range if it is not at the end.
        var moveRange = new TRange<TItem>(pItem, ptrEnd);
        moveRange.UncheckedMoveTo(PtrAt(removePos));
        Ptr.ArrayPtr->Count = Count - removeCount;
        return true;
      }
    }

    /// <summary>
    /// Wraps the by-value item as a one-item range, exactly as Insert does.
    /// </summary>
    public unsafe bool Replace(uint replacePos, TItem item) {
      return ReplaceRange(replacePos, new TRange<TItem>(&item, 1));
    }

    public bool ReplaceV(uint replacePos, TVarValueView value) {
      return Replace(replacePos, value.GetValue<TItem>());
    }

    public bool ReplaceT<TValue>(uint replacePos, TValue value) {
      return Replace(replacePos, ConvertToItem<TValue>(value));
    }

    public bool ReplaceX(uint replacePos, TXItem value) {
      return ReplaceT(replacePos, value);
    }

    /// <summary>
    /// EnsureMinCount lets a replacement run past the end by extending the array first. For
    /// example, Count 3 with 3 items at position 2 grows the array to 5 and then overwrites slots
    /// 2..4.
    /// </summary>
    public unsafe bool ReplaceRange(uint replacePos, TRange<TItem> replaceRange) {
      using (ThrottleOnChanged(true)) {
        if (!Separate()) {
          return false;
        }

        if (!EnsureMinCount(replacePos + replaceRange.Count)) {
          return false;
        }

        // Old handles in the target slots are released before the raw copy overwrites them.
        if (IsBlockArray) {
          UncheckedReleaseItems(replacePos, replaceRange.Count);
        }

        replaceRange.UncheckedCopyTo(PtrAt(replacePos));
        return true;
      }
    }

    public unsafe bool ReplaceRange(uint replacePos, TItem[] values) {
      fixed (TItem* pArr = values) {
        var range = new TRange<TItem>(pArr, values.Length);
        return ReplaceRange(replacePos, range);
      }
    }

    /// <summary>
    /// Replaces one slot at a time with converted values, moving pos forward each time. It stops
    /// when replaceCount items are done or the enumerator runs out, whichever comes first.
    /// </summary>
    public bool ReplaceRangeT<TValue>(uint replacePos, IEnumerable<TValue> values, int replaceCount = -1) {
      var remCount = replaceCount < 0 ? (int)values.Count() : replaceCount;
      if (remCount == 0) {
        return true;
      }

      using (ThrottleOnChanged(false)) {
        var pos = replacePos;
        var it = values.GetEnumerator();
        while ((remCount--) > 0 && it.MoveNext()) {
          ReplaceT(pos++, it.Current);
        }
        return true;
      }
    }

    public bool ReplaceRangeT<TValue>(uint replacePos, TValue[] values) {
      return ReplaceRangeT(replacePos, values, values.Length);
    }

    public bool ReplaceRangeX(uint replacePos, IEnumerable<TXItem> items, int replaceCount = -1) {
      return ReplaceRangeT(replacePos, items, replaceCount);
    }
    public bool ReplaceRangeX(uint replacePos, TXItem[] items) {
      return ReplaceRangeT(replacePos, items);
    }

    public bool ReplaceList(uint insertPos, params TItem[] values) {
      return ReplaceRange(insertPos, values);
    }

    public bool ReplaceListT<TValue>(uint insertPos, params TValue[] values) {
      return ReplaceRangeT(insertPos, values);
    }

    public bool ReplaceListX(uint insertPos, params TXItem[] values) {
      return ReplaceRangeX(insertPos, values);
    }
    /// <summary>
    /// Trims from the front by shifting the remaining items down through RemoveRange.
    /// </summary>
    public bool RemoveFront(uint trimCount) {
      return RemoveRange(0, trimCount);
    }

    /// <summary>
    /// Unlike RemoveRange, a zero count returns false here. For example, Count 5 with trimCount 2
    /// releases slots 3..4 in a block array and sets Count to 3.
    /// </summary>
    public unsafe bool RemoveBack(uint trimCount) {
      using (ThrottleOnChanged(false)) {
        if (trimCount == 0 || trimCount > Count) {
          return false;
        }

        if (!Separate()) {
          return false;
        }

        if (IsBlockArray) {
          UncheckedReleaseItems(Count - trimCount, trimCount);
        }

        Ptr.ArrayPtr->Count -= trimCount;
        return true;
      }
    }

    /// <summary>
    /// An empty array returns at once. For a shared block, Release only drops this array's
    /// reference, so other holders keep their contents. For a block this array owns alone, the
    /// items are released and Count is set to 0, and the block and its capacity are kept.
    /// </summary>
    public void RemoveAll() {
      if (IsEmpty) {
        return;
      }

      if (IsShared) {
        // detach
        Release();
      } else {
        UncheckedRemoveAllItems();
      }
    }

    /// <summary>
    /// Grows through AppendDefault and shrinks through RemoveBack; when nextCount equals Count, the
    /// &gt;= test returns true without calling RemoveBack.
    /// </summary>
    public bool SetCount(uint nextCount) {
      if (nextCount > Count) {
        return AppendDefault(nextCount - Count);
      }

      return nextCount >= Count || RemoveBack((Count - nextCount));
    }

    /// <summary>
    /// Never shrinks the array; it only pads it with AppendDefault up to minCount.
    /// </summary>
    public bool EnsureMinCount(uint minCount) {
      return Count >= minCount || AppendDefault(minCount - Count);
    }
    #endregion

    #region Direct Item Access (GetAt; GetRange; SetXXX; this[index])

    /// <summary>
    /// Direct read only access to const Range of items reader must not modify array size or contents
    /// </summary>


    public unsafe TItem* PtrBegin => (TItem*)FlatArray.PtrBegin(Ptr.ArrayPtr);
    /// <summary>
    /// These raw pointers stay valid only until the next call that can replace the block, such as
    /// an append, an insert or Separate.
    /// </summary>
    public unsafe TItem* PtrEnd => (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);

    public unsafe TItem* PtrAt(uint index) => (TItem*)FlatArray.PtrAt(Ptr.ArrayPtr, index);


    /// <summary>
    /// Spans the Count items now in the block; GetMaxRange gives the wider range that
    /// CommitWriteRange checks a written range against.
    /// </summary>
    public unsafe TRange<TItem> GetRange() {
      return FlatArray.GetRange<TItem>(Ptr.ArrayPtr);
    }

    public unsafe TRange<TItem> GetMaxRange() {
      return FlatArray.GetMaxRange<TItem>(Ptr.ArrayPtr);
    }

    /// <summary>
    /// UNSAFE writer can modify the block range size and contents. Requires following steps in sequence: <br/>
    /// 1) write into array - sets FlatBlock changed magic, incr write count, returns origin pointer for block <br/>
    /// 2) CommitWriteRange(range) - sets valid count; aborts if modified range is no longer a sub-range of origin<br/>
    /// 3) FlatMap Root use Append, Assign, or Release to detect changes and make a copy to preserve original state.
    /// </summary>
    public unsafe bool CommitWriteRange(TRange<TItem> range) {
      // A written range must start at the block's first slot and end within the max range. For
      // example, with a capacity of 8, a range from slot 0 of 5 items sets Count to 5, while a
      // range starting at slot 1 is rejected.
      var maxRange = GetMaxRange();
      if (range.PtrBegin != maxRange.PtrBegin || range.PtrEnd > maxRange.PtrEnd) {
        return false; // invalid assignment resulted in "acquire != assign" invariant
      }
      Ptr.ArrayPtr->Count = range.Count;
      return true;
    }

    /// <summary>
    /// ConstructView wraps a handle, whereas GetView wraps this array's current block pointer.
    /// </summary>
    public TFlatArrayView<TItem, TItemView, TXItem> ConstructView(FlatHandle h) => new TFlatArrayView<TItem, TItemView, TXItem>(h);
    public unsafe TFlatArrayView<TItem, TItemView, TXItem> GetView() => new TFlatArrayView<TItem, TItemView, TXItem>(Ptr.ArrayPtr);


    /// <summary>
    /// Copies the current items into a new managed array; GetList does the same into a List.
    /// </summary>
    public TItem[] GetArray() {
      return GetRange().GetArray();
    }

    public System.Collections.Generic.List<TItem> GetList() {
      return GetRange().GetList();
    }
    
    #region Typed GetAt/SetAt (TItem; TItemView; Generic T; XItem) methods

    /// <summary>
    /// An out-of-range index returns default(TItem) instead of throwing; the typed getters below
    /// all build on this.
    /// </summary>
    public unsafe TItem GetAt(uint index) {
      if (index >= Count) {
        return default(TItem);
      }
      return *PtrAt(index);
    }

    public TVarValueView GetVAt(uint index) {
      return TVarValueView.FromValue(GetAt(index));
    }

    public T GetTAt<T>(uint index) {
      return ConvertToValue<T>(GetAt(index));
    }

    public TXItem GetXAt(uint index) {
      return GetTAt<TXItem>(index);
    }

    /// <summary>
    /// Converts the stored item with ConstructItemView, which reinterprets its bits when the view
    /// type equals the item type.
    /// </summary>
    public TItemView GetViewAt(uint index) {
      return ConstructItemView(GetAt(index));
    }

    public TVarView GetVarViewAt(uint index) {
      return TVarView.FromScalarOrHandle(GetAt(index));
    }

    /// <summary>
    /// Resolves the handle against rootHandle and wraps the result with ConstructView.
    /// </summary>
    public TFlatArrayView<TItem, TItemView, TXItem> GetRecordItemView(FlatHandle rootHandle) {
      return ConstructView(ResolveHandle(rootHandle));
    }

    /// <summary>
    /// There is no bounds check here, unlike GetAt, so index must be below Count. In block arrays
    /// the setter releases the handle already in the slot before writing the new value.
    /// </summary>
    public unsafe TItem this[uint index] {
      get => *PtrAt(index);
      set {
        if (IsBlockArray) {
          UncheckedReleaseItems(index, 1);
        }
        *PtrAt(index) = value;
      }
    }
    #endregion

    #endregion

    #region Item Swap 

    /// <summary>
    /// Both positions must be inside Count, and the block is unshared before any bits move.
    /// </summary>
    public bool Swap(uint p1, uint p2) {
      if (p1 >= Count || p2 >= Count) {
        return false;
      }
      if (!Separate()) {
        return false;
      }
      UncheckedSwap(p1, p2);
      return true;
    }

    /// <summary>
    /// A swap with the same index returns without raising OnChanged. The swap exchanges raw bits,
    /// so handle reference counts are unchanged.
    /// </summary>
    public unsafe void UncheckedSwap(uint p1, uint p2) {
      if (p1 == p2) {
        return;
      }

      var t1 = *PtrAt(p1);
      *PtrAt(p1) = *PtrAt(p2);
      *PtrAt(p2) = t1;
      OnChanged();
    }

    #endregion

    #region TSortUtil : SortUtil methods

    /// <summary>
    /// Binds the shared sort helper to this array's type parameters, so the calls below read as
    /// TSortUtil.X.
    /// </summary>
    class TSortUtil : CU.ShMem.TSortUtil<TItem, TItemView, TXItem> {
    }

    /// <summary>
    /// Returns the shared comparer instance for this item and view type pair, compared against T1
    /// and T2.
    /// </summary>
    public static IFlatValueComparer<T1, T2> GetDefaultComparer<T1, T2>() {
      return TFlatValueComparer<TItem, TItemView, T1, T2>.Instance;
    }

    public static DCompare<TItem> GetDefaultCompareItem() {
      return new DCompare<TItem>(GetDefaultComparer<TItem, TItem>().Compare);
    }

    public static DXCompare<TItem, TX> GetDefaultCompareItem<TX>() {
      return new DXCompare<TItem, TX>(GetDefaultComparer<TItem, TX>().Compare);
    }

    /// <summary>
    /// Falls back to the default item comparer when the caller passes none.
    /// </summary>
    private static DCompare<TItem> defaultIfNull(DCompare<TItem> dCompare) {
      return dCompare ?? GetDefaultCompareItem();
    }

    private static DXCompare<TItem, TX> defaultIfNull<TX>(DXCompare<TItem, TX> dxCompare) {
      return dxCompare ?? GetDefaultCompareItem<TX>();
    }



    #region SortedIndexOf Methods
    /// <summary>
    /// All the SortedIndexOf and SortedContains methods search the current range through TSortUtil,
    /// so the array must already be sorted under the comparer that is passed.
    /// </summary>
    public bool IsSorted(DCompare<TItem> compareItem = null) {
      return TSortUtil.IsSorted(GetRange(), compareItem);
    }
    /// <summary>
    /// The V form unpacks the variant as TItem, the T form compares TItem with T through a
    /// DXCompare, and the X form is the T form with T set to TXItem.
    /// </summary>
    public int SortedIndexOfLE(TItem value, DCompare<TItem> compareItem = null) {
      return TSortUtil.IndexOfLE(GetRange(), value, compareItem);
    }
    public int SortedIndexOfLEV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedIndexOfLE(value.GetValue<TItem>(), compareItem);
    }
    public int SortedIndexOfLET<T>(T value, DXCompare<TItem, T> compareItem = null) {
      return TSortUtil.IndexOfLET(GetRange(), value, compareItem);
    }
    public int SortedIndexOfLEX(TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedIndexOfLET(value, compareItem);
    }

    public int SortedIndexOfGE(TItem value, DCompare<TItem> compareItem = null) {
      return TSortUtil.IndexOfGE(GetRange(), value, compareItem);
    }
    public int SortedIndexOfGEV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedIndexOfGE(value.GetValue<TItem>(), compareItem);
    }
    public int SortedIndexOfGET<T>(T value, DXCompare<TItem, T> compareItem = null) {
      return TSortUtil.IndexOfGET(GetRange(), value, compareItem);
    }
    public int SortedIndexOfGEX(TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedIndexOfGET(value, compareItem);
    }

    public int SortedIndexOfEQ(TItem value, DCompare<TItem> compareItem = null) {
      return TSortUtil.IndexOfEQ(GetRange(), value, compareItem);
    }
    public int SortedIndexOfEQV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedIndexOfEQ(value.GetValue<TItem>(), compareItem);
    }
    public int SortedIndexOfEQT<T>(T value, DXCompare<TItem, T> compareItem = null) {
      return TSortUtil.IndexOfEQT(GetRange(), value, compareItem);
    }
    public int SortedIndexOfEQX(TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedIndexOfEQT(value, compareItem);
    }
    /// <summary>
    /// An empty array always gives position 0. Otherwise IndexOfII decides, and SortedAddNew
    /// inserts nothing when the result is negative.
    /// </summary>
    public int SortedIndexOfAddNew(TItem value, DCompare<TItem> compareItem = null) {
      if (Count == 0) {
        return 0;
      }
      return TSortUtil.IndexOfII(GetRange(), value, compareItem);
    }
    #endregion

    #region SortedContains Family Methods
    public bool SortedContains(TItem value, DCompare<TItem> compareItem = null) {
      return TSortUtil.Contains(GetRange(), value, compareItem);
    }
    public bool SortedContainsV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedContains(value.GetValue<TItem>(), compareItem);
    }
    public bool SortedContainsT<T>(T value, DXCompare<TItem, T> compareItem = null) {
      return TSortUtil.ContainsT(GetRange(), value, compareItem);
    }
    public bool SortedContainsX(TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedContainsT(value, compareItem);
    }

    /// <summary>
    /// Stops at the first value found, so an empty input returns false; SortedContainsAll returns
    /// true for an empty input.
    /// </summary>
    public bool SortedContainsAny(IEnumerable<TItem> values, DCompare<TItem> compareItem = null) {
      foreach (TItem value in values) {
        if (SortedContains(value)) {
          return true;
        }
      }
      return false;
    }
    public bool SortedContainsAnyT<T>(IEnumerable<T> values, DXCompare<TItem, T> compareItem = null) {
      foreach (var value in values) {
        if (SortedContainsT(value, compareItem)) {
          return true;
        }
      }
      return false;
    }

    public bool SortedContainsAnyX(IEnumerable<TXItem> values, DXCompare<TItem, TXItem> compareItem = null) {
      foreach (var value in values) {
        if (SortedContainsT(value, compareItem)) {
          return true;
        }
      }
      return false;
    }

    public bool SortedContainsAll(IEnumerable<TItem> values, DCompare<TItem> compareItem = null) {
      foreach (TItem value in values) {
        if (!SortedContains(value)) {
          return false;
        }
      }
      return true;
    }
    public bool SortedContainsAllT<T>(IEnumerable<T> values, DXCompare<TItem, T> compareItem = null) {
      foreach (var value in values) {
        if (!SortedContainsT(value, compareItem)) {
          return false;
        }
      }
      return true;
    }

    public bool SortedContainsAllX(IEnumerable<TXItem> values, DXCompare<TItem, TXItem> compareItem = null) {
      foreach (var value in values) {
        if (!SortedContainsT(value, compareItem)) {
          return false;
        }
      }
      return true;
    }
    #endregion

    #region Sort; SortLastItem; SortedAddNew; SortedInsert

    /// <summary>
    /// Separate runs first so that the in-place sort only reorders this array's own copy of the
    /// block.
    /// </summary>
    public void Sort(DCompare<TItem> compareItem = null) {
      using (ThrottleOnChanged(true)) {
        Separate();
        TSortUtil.Sort(GetRange(), compareItem);
      }
    }

    /// <summary>
    /// Moves the last item into its sorted place and returns its final index; OnChanged is raised
    /// only when the item actually moved away from Count - 1.
    /// </summary>
    public int SortLastItem(DCompare<TItem> compareItem = null) {
      using (ThrottleOnChanged(false)) {
        Separate();
        var insertPos = TSortUtil.SortLastItem(GetRange(), compareItem);
        if (insertPos != (Count - 1)) {
          OnChanged();
        }
        return insertPos;
      }
    }

    /// <summary>
    /// Only insert when item is GE than all existing items in sort order. 
    /// Resulting array is sorted and unique
    /// </summary>
    public int SortedAddNew(TItem item, DCompare<TItem> compareItem = null) {
      // Finds the slot through SortedIndexOfAddNew; a negative position means the item is not
      // added, and -1 is returned.
      using (ThrottleOnChanged(false)) {
        var insertPos = SortedIndexOfAddNew(item, compareItem);
        if (insertPos < 0) {
          return -1;
        } else {
          if (!Insert((uint)insertPos, item)) {
            return -1;
          }
        }
        return insertPos;
      }
    }

    /// <summary>
    /// Appends the item and then sorts that last item into place, so duplicates are kept. The
    /// return value is the item's final index, or -1 if the append failed.
    /// </summary>
    public int SortedInsert(TItem item, DCompare<TItem> compareItem = null) {
      using (ThrottleOnChanged(false)) {
        if (!Append(item)) {
          return -1;
        }
        return SortLastItem(compareItem);
      }
    }

    public int SortedInsertV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedInsert(value.GetValue<TItem>(), compareItem);
    }

    public int SortedInsertT<T>(T value, DCompare<TItem> compareItem = null) {
      return SortedInsert(ConvertToItem<T>(value), compareItem);
    }

    public int SortedInsertX(TXItem value, DCompare<TItem> compareItem = null) {
      return SortedInsertT(value, compareItem);
    }

    /// <summary>
    /// Reserves room for count items once, then inserts them one at a time. On success it returns
    /// count, not their positions. At the first failure it returns -1, and the items already
    /// inserted stay in the array.
    /// </summary>
    public int SortedInsertRange(IEnumerable<TItem> items, int count = -1, DCompare<TItem> compareItem = null) {
      if (count < 0) {
        count = (int)items.Count<TItem>();
      }
      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend((uint)count)) {
          return -1;
        }

        foreach (var item in items) {
          if (SortedInsert(item, compareItem) < 0) {
            return -1;
          }
        }
        return count;
      }
    }

    public int SortedInsertRangeT<T>(IEnumerable<T> items, int count = -1, DCompare<TItem> compareItem = null) {
      if (count < 0) {
        count = (int)items.Count<T>();
      }
      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend((uint)count)) {
          return -1;
        }

        foreach (var item in items) {
          if (SortedInsertT(item, compareItem) < 0) {
            return -1;
          }
        }
        return count;
      }
    }

    public int SortedInsertRangeX(IEnumerable<TXItem> items, int count = -1, DCompare<TItem> compareItem = null) {
      return SortedInsertRangeT(items, count, compareItem);
    }

    public int SortedInsertRange(TItem[] items, DCompare<TItem> compareItem = null) {
      return SortedInsertRange(items, items.Length, compareItem);
    }
    public int SortedInsertRangeT<T>(T[] items, DCompare<TItem> compareItem = null) {
      return SortedInsertRangeT(items, items.Length, compareItem);
    }
    public int SortedInsertRangeX(TXItem[] items, DCompare<TItem> compareItem = null) {
      return SortedInsertRangeX(items, items.Length, compareItem);
    }

    public int SortedInsertList(params TItem[] items) {
      return SortedInsertRange(items);
    }

    public int SortedInsertListT<T>(params T[] items) {
      return SortedInsertRangeT(items);
    }

    public int SortedInsertListX(params TXItem[] items) {
      return SortedInsertRangeX(items);
    }
    #endregion

    #region SortedReplace family methods

    /// <summary>
    /// Returns the index of the item once it is in the array. When IndexOfGE reports no greater or
    /// equal item (a negative result), the item is appended. An equal item, judged by
    /// TSortUtil.IsEqual, is left as it is. Otherwise the item is inserted before the larger one.
    /// For example, in [1,3,5] the value 4 goes in at 2, the value 3 returns 1 with no change, and
    /// 7 is appended at 3.
    /// </summary>
    public int SortedReplace(TItem item, DCompare<TItem> compareItem = null) {
      using (ThrottleOnChanged(false)) {
        var insertPos = SortedIndexOfGE(item, compareItem);

        if (insertPos < 0) {
          if (!Append(item)) {
            return -1;
          }
          return ((int)Count - 1); // last item
        }

        TItem foundItem = GetAt((uint)insertPos);
        if (!TSortUtil.IsEqual(item, foundItem)) {
          if (!Insert((uint)insertPos, item)) {
            return -1;
          }
        }

        return insertPos;
      }
    }

    public int SortedReplaceV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedReplace(value.GetValue<TItem>(), compareItem);
    }

    /// <summary>
    /// Does the same as SortedReplace for a foreign value: T is compared with the stored items, and
    /// T is converted only when it has to be added.
    /// </summary>
    public int SortedReplaceT<T>(T value, DXCompare<TItem, T> compareItem = null) {
      using (ThrottleOnChanged(false)) {
        var insertPos = SortedIndexOfGET<T>(value, compareItem);

        if (insertPos < 0) {
          if (!AppendT(value)) {
            return -1;
          }
          return ((int)Count - 1); // last item
        }

        if (!TSortUtil.IsEqual(GetAt((uint)insertPos), value)) {
          if (!InsertT((uint)insertPos, value)) {
            return -1;
          }
        }

        // ready to commit
        return insertPos;
      }
    }

    public int SortedReplaceX(TXItem value, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedReplaceT(value, compareItem);
    }

    /// <summary>
    /// The return value is the number of input items, not how many were new, because existing equal
    /// items are left in place.
    /// </summary>
    public int SortedReplaceRange(IEnumerable<TItem> items, int count = -1, DCompare<TItem> compareItem = null) {
      if (count < 0) {
        count = (int)items.Count<TItem>();
      }
      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend((uint)count)) {
          return -1;
        }
        foreach (var item in items) {
          if (SortedReplace(item, compareItem) < 0) {
            return -1;
          }
        }
        // fully sorted and unique
        return count;
      }
    }

    public int SortedReplaceRangeT<T>(IEnumerable<T> items, int count = -1, DXCompare<TItem, T> compareItem = null) {
      if (count < 0) {
        count = (int)items.Count<T>();
      }
      using (ThrottleOnChanged(false)) {
        if (!PrepareAppend((uint)count)) {
          return -1;
        }
        foreach (var item in items) {
          if (SortedReplaceT(item, compareItem) < 0) {
            return -1;
          }
        }
        return count;
      }
    }

    public int SortedReplaceRangeX(IEnumerable<TXItem> items, int count = -1, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedReplaceRangeT(items, count, compareItem);
    }

    public int SortedReplaceRange(TItem[] items, DCompare<TItem> compareItem = null) {
      return SortedReplaceRange(items, items.Length, compareItem);
    }
    public int SortedReplaceRangeT<T>(T[] items, DXCompare<TItem, T> compareItem = null) {
      return SortedReplaceRangeT(items, items.Length, compareItem);
    }
    public int SortedReplaceRangeX(TXItem[] items, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedReplaceRangeX(items, items.Length, compareItem);
    }

    public int SortedReplaceList(params TItem[] items) {
      return SortedReplaceRange(items);
    }

    public int SortedReplaceListT<T>(params T[] items) {
      return SortedReplaceRangeT(items);
    }

    public int SortedReplaceListX(params TXItem[] items) {
      return SortedReplaceRangeX(items);
    }

    #endregion

    #region SortedRemove methods


    /// <summary>
    /// Removes one matching item found by IndexOfEQ; a value that is not present returns false and
    /// leaves the array unchanged.
    /// </summary>
    public bool SortedRemove(TItem item, DCompare<TItem> compareItem = null) {
      var removePos = SortedIndexOfEQ(item, compareItem);
      return removePos >= 0 && Remove((uint)removePos);
    }

    public bool SortedRemoveV(TVarValueView value, DCompare<TItem> compareItem = null) {
      return SortedRemove(value.GetValue<TItem>(), compareItem);
    }

    public bool SortedRemoveT<T>(T value, DXCompare<TItem, T> compareItem = null) {
      var removePos = SortedIndexOfEQT<T>(value, compareItem);
      return removePos >= 0 && Remove((uint)removePos);
    }

    public bool SortedRemoveX(TXItem item, DXCompare<TItem, TXItem> compareItem = null) {
      return SortedRemoveT(item, compareItem);
    }

    /// <summary>
    /// Counts only the successful removals, so values that are missing from the array do not raise
    /// the count.
    /// </summary>
    public int SortedRemoveRange(IEnumerable<TItem> items, DCompare<TItem> compareItem = null) {
      var removeCount = 0;
      using (ThrottleOnChanged(false)) {
        foreach (var item in items) {
          if (SortedRemove(item, compareItem)) {
            removeCount++;
          }
        }
        return removeCount;
      }
    }

    public int SortedRemoveRangeT<T>(IEnumerable<T> items, DXCompare<TItem, T> compareItem = null) {
      var removeCount = 0;
      using (ThrottleOnChanged(false)) {
        foreach (var item in items) {
          if (SortedRemoveT(item, compareItem)) {
            removeCount++;
          }
        }
        return removeCount;
      }
    }

    public int SortedRemoveRangeX(IEnumerable<TXItem> items, DXCompare<TItem, TXItem> compareItem = null) {
      var removeCount = 0;
      using (ThrottleOnChanged(false)) {
        foreach (var item in items) {
          if (SortedRemoveX(item, compareItem)) {
            removeCount++;
          }
        }
        return removeCount;
      }
    }

    public int SortedRemoveList(params TItem[] items) {
      return SortedRemoveRange(items);
    }

    public int SortedRemoveListT<T>(params T[] items) {
      return SortedRemoveRangeT(items);
    }

    public int SortedRemoveListX(params TXItem[] items) {
      return SortedRemoveRangeX(items);
    }

    #endregion

    /// <summary>
    /// Array must be sorted and may contain duplicates. Result Array is not preserved sort order. <br/>
    /// Sorts the result array. <br/>
    /// simply overwrite inserted into unused. <br/>
    /// if only one iteration required and only a small% is Removed can simply assign null. <br/>
    /// but for highly duplicated lists will often RemoveRange at the end.
    /// </summary>
    public int SortedRemoveDuplicates(DCompare<TItem> compareItem = null) {
      // nextPos holds the last kept unique value and curPos scans ahead. An equal item is
      // overwritten with default through Replace, which releases its handle. A larger item is
      // swapped down next to nextPos, which pushes the default slots toward the end, and
      // RemoveBack trims them. For example, [1,1,2] becomes [1,default,2], then [1,2,default],
      // then [1,2], and the method returns 1.
      uint numDuplicates = 0;
      var dCompare = TSortUtil.SafeComparer(compareItem);

      for (uint nextPos = 0, curPos = 1; curPos < Count;) {
        var next = GetAt(curPos);
        var cur = GetAt(nextPos);

        var cmp = dCompare(next, cur);
        // Returns -1 as soon as it finds an item smaller than the last kept value, and slots
        // already rewritten up to that point stay rewritten.
        if (cmp < 0) {
          return -1; // not sorted
        } else if (cmp == 0) {
          // duplicate = reserve it as null
          Replace(curPos, default(TItem));
          curPos++;
          numDuplicates++;
          continue;
        } else {

          if (++nextPos < curPos) {
            Swap(nextPos, curPos);
          }

          curPos++;
          continue;
        }
      }
      if (numDuplicates > 0) {
        RemoveBack(numDuplicates);
      }
      return (int)numDuplicates;
    }
    #endregion

    #region SortedUnion; SortedDifferecnce; SortedIntersection

    /// <summary>
    /// In a block array the result now shares each copied handle with its source, so the handle
    /// gains a reference before its raw bits are appended.
    /// </summary>
    private bool addRefAppend(TItem item) {
      if (IsBlockArray) {
        FlatHandle handle = TUnmanagedConverter<FlatHandle, TItem>.Cast(item);
        handle.AddRef();
      }
      return Append(item);
    }

    /// <summary>
    /// Merges two sorted readers into result. An item present in both inputs is taken once, from
    /// rd1, while duplicates within one input are kept; for example, [1,3] and [2,3,4] give
    /// [1,2,3,4]. The reservation is only the larger input's size, and later appends grow the block
    /// as needed.
    /// </summary>
    public static bool SortedUnion(TFlatArray<TItem, TItemView, TXItem> result, TFlatArrayReader<TItem, TItemView, TXItem> rd1, TFlatArrayReader<TItem, TItemView, TXItem> rd2, DCompare<TItem> compareItem = null) {
      result.RemoveAll();
      var resMaxCount = Math.Max(rd1.Count, rd2.Count);
      result.Reserve((uint)resMaxCount);

      if (compareItem == null) {
        compareItem = TSortUtil.GetDefaultCompareItem();
      }
      rd1.MoveTo(0); rd2.MoveTo(0);
      while (rd1.IsValidIndex && rd2.IsValidIndex) {
        var cmp = compareItem(rd1.CurrentItem, rd2.CurrentItem);
        if (cmp < 0) {
          if (!result.addRefAppend(rd1.CurrentItem)) return false;
          rd1.MoveNext();
        } else if (cmp > 0) {
          if (!result.addRefAppend(rd2.CurrentItem)) return false;
          rd2.MoveNext();
        } else {
          if (!result.addRefAppend(rd1.CurrentItem)) return false;
          rd1.MoveNext(); rd2.MoveNext();
        }
      }
      while (rd1.IsValidIndex) {
        if (!result.addRefAppend(rd1.CurrentItem)) return false;
        rd1.MoveNext();
      }
      while (rd2.IsValidIndex) {
        if (!result.addRefAppend(rd2.CurrentItem)) return false;
        rd2.MoveNext();
      }
      return true;
    }

    /// <summary>
    /// Keeps the items of rd1 that have no equal item in rd2, advancing whichever side is smaller.
    /// For example, [1,2,3,5] minus [2,5,6] gives [1,3]. The capacity is reserved only when rd1 is
    /// the longer input.
    /// </summary>
    public static bool SortedDifference(TFlatArray<TItem, TItemView, TXItem> result, TFlatArrayReader<TItem, TItemView, TXItem> rd1, TFlatArrayReader<TItem, TItemView, TXItem> rd2, DCompare<TItem> compareItem = null) {
      result.RemoveAll();
      var resMaxCount = 0;
      if (rd1.Count > rd2.Count) {
        resMaxCount = (int)(rd1.Count - rd2.Count);
        result.Reserve((uint)resMaxCount);
      }


      if (compareItem == null) {
        compareItem = TSortUtil.GetDefaultCompareItem();
      }
      rd1.MoveTo(0); rd2.MoveTo(0);
      while (rd1.IsValidIndex && rd2.IsValidIndex) {
        var cmp = compareItem(rd1.CurrentItem, rd2.CurrentItem);
        if (cmp < 0) {
          if (!result.addRefAppend(rd1.CurrentItem)) return false;
          rd1.MoveNext();
        } else if (cmp > 0) {
          rd2.MoveNext();
        } else {
          rd1.MoveNext(); rd2.MoveNext();
        }
      }
      while (rd1.IsValidIndex) {
        if (!result.addRefAppend(rd1.CurrentItem)) return false;
        rd1.MoveNext();
      }
      return true;
    }

    /// <summary>
    /// Keeps only the items present in both inputs, taken from rd1; for example, [1,2,3] and
    /// [2,3,4] give [2,3].
    /// </summary>
    public static bool SortedIntersection(TFlatArray<TItem, TItemView, TXItem> result, TFlatArrayReader<TItem, TItemView, TXItem> rd1, TFlatArrayReader<TItem, TItemView, TXItem> rd2, DCompare<TItem> compareItem = null) {
      result.RemoveAll();
      if (compareItem == null) {
        compareItem = TSortUtil.GetDefaultCompareItem();
      }
      rd1.MoveTo(0); rd2.MoveTo(0);
      while (rd1.IsValidIndex && rd2.IsValidIndex) {
        var cmp = compareItem(rd1.CurrentItem, rd2.CurrentItem);
        if (cmp < 0) {
          rd1.MoveNext();
        } else if (cmp > 0) {
          rd2.MoveNext();
        } else {
          if (!result.addRefAppend(rd1.CurrentItem)) return false;
          rd1.MoveNext(); rd2.MoveNext();
        }
      }
      return true;
    }

    /// <summary>
    /// These instance forms delegate to the static methods, passing this array as result and
    /// GetReader() as rd1.
    /// </summary>
    public bool SortedUnion(TFlatArrayReader<TItem, TItemView, TXItem> other, DCompare<TItem> compareItem = null) {
      return TFlatArray<TItem, TItemView, TXItem>.SortedUnion(this, GetReader(), other, compareItem);
    }
    public bool SortedDifference(TFlatArrayReader<TItem, TItemView, TXItem> other, DCompare<TItem> compareItem = null) {
      return TFlatArray<TItem, TItemView, TXItem>.SortedDifference(this, GetReader(), other, compareItem);
    }
    public bool SortedIntersection(TFlatArrayReader<TItem, TItemView, TXItem> other, DCompare<TItem> compareItem = null) {
      return TFlatArray<TItem, TItemView, TXItem>.SortedIntersection(this, GetReader(), other, compareItem);
    }

    #endregion
    #region private implementation details (Allocate; Separate; Release;)

    /// <summary>
    /// CurrentMaxCount is the item capacity of the current block, and CurrentRemCount is the number
    /// of free slots after Count.
    /// </summary>
    unsafe uint CurrentMaxCount => FlatArray.GetMaxCountFor(Ptr.ArrayPtr);
    uint CurrentRemCount => CurrentMaxCount - Count;

    /// <summary>
    /// A block of the wrong type makes the array drop its current block and return false. The same
    /// pointer is a no-op, so the old reference is never released first. addRef is for callers that
    /// do not hand over their own reference.
    /// </summary>
    private unsafe bool SetPtr(FlatArray* flatArray, bool addRef) {
      if (!IsMyType(flatArray)) {
        Release(); return false;
      }

      if (flatArray == Ptr.ArrayPtr)
        return true;

      Release();
      Ptr.ArrayPtr = flatArray;
      if (addRef) {
        AddRef();
      }
      return true;
    }

    /// <summary>
    /// Calls PrepareAppend with zero extra items, which only clones a shared block and never grows
    /// one this array owns.
    /// </summary>
    bool Separate() {
      return PrepareAppend(0);
    }
    bool PrepareAppend(uint appendCount) {
      return PrepareUpdate(Count + appendCount);
    }

    /// <summary>
    /// The fast path applies when the block is owned and already large enough. Otherwise the
    /// existing items are cloned into a block sized for nextCount, or a new block is allocated. If
    /// that fails, the old block stays and false is returned. For example, a shared block with
    /// Count 4 under Separate becomes a private clone sized for 4, and the shared reference is
    /// released.
    /// </summary>
    unsafe bool PrepareUpdate(uint nextCount) {
      using (ThrottleOnChanged(false)) {
        if (!IsShared && nextCount <= CurrentMaxCount)
          return true;

        var nextPtr = Ptr.NotNull ? FlatArray.Clone(Ptr.ArrayPtr, nextCount) : AllocArray(nextCount);
        if (nextPtr == null) {
          return false;
        }
        Release();
        Ptr.ArrayPtr = nextPtr;
        OnChanged();
        return true;
      }
    }
    /// <summary>
    /// Used only when all contents are about to be replaced. A null array gets a new block; a sole
    /// owner with enough capacity is emptied in place; any other block is released and a fresh
    /// block is allocated, with nothing copied over.
    /// </summary>
    unsafe bool PrepareSet(uint nextCount) {
      using (ThrottleOnChanged(true)) {
        if (IsNull) {
          Ptr.ArrayPtr = AllocArray(nextCount);
          return Ptr.NotNull;
        }

        if (Ptr.RefCount == 1 && nextCount <= CurrentMaxCount) {
          UncheckedRemoveAllItems();
          return true;
        }

        Release();
        Ptr.ArrayPtr = AllocArray(nextCount);
        return Ptr.NotNull;
      }
    }

    /// <summary>
    /// Handles are released before Count is zeroed, so no slot is dropped while still holding a
    /// reference; the block's capacity is kept.
    /// </summary>
    unsafe void UncheckedRemoveAllItems() {
      if (IsBlockArray) {
        UncheckedReleaseItems(0, Count);
      }
      Ptr.ArrayPtr->Count = 0;
      OnChanged();
    }
    /// <summary>
    /// Reads the slots as FlatHandles regardless of TItem, so callers only use it on block arrays,
    /// with the range inside Count.
    /// </summary>
    unsafe void UncheckedReleaseItems(uint fromPos, uint count) {
      var pItemAt = (FlatHandle*)PtrAt(fromPos);
      FlatBlock.Release(new TRange<FlatHandle>(pItemAt, count));
    }
    /// <summary>
    /// Allocates a block of this array's own flat type, so IsMyType accepts it later.
    /// </summary>
    unsafe FlatArray* AllocArray(uint reservedCount) {
      return FlatArray.Alloc(myFlatType, reservedCount);
    }

    #endregion

    #region static Alloc coders

    /// <summary>
    /// Builds a standalone block from the given items without touching any instance; AllocHandle
    /// wraps the result through Allocator.GetHandle.
    /// </summary>
    public static unsafe FlatBlock* Alloc(TRange<TItem> r) {
      return (FlatBlock*)FlatArray.Alloc<TItem>(r);
    }

    public static unsafe FlatBlock* Alloc(TItem[] arr) {
      return (FlatBlock*)FlatArray.Alloc<TItem>(arr);
    }

    public static unsafe FlatHandle AllocHandle(TRange<TItem> r) {
      return Allocator.GetHandle(Alloc(r));
    }

    public static unsafe FlatHandle AllocHandle(TItem[] arr) {
      return Allocator.GetHandle(Alloc(arr));
    }
    #endregion

    #region public GetReader; GetEnumerator enumerable support.

    /// <summary>
    /// Wraps the current Ptr in a reader; the set operations walk arrays through readers with
    /// MoveTo and MoveNext.
    /// </summary>
    public TFlatArrayReader<TItem, TItemView, TXItem> GetReader() {
      return new TFlatArrayReader<TItem, TItemView, TXItem>(Ptr);
    }

    /// <summary>
    /// Iterates the range captured when GetEnumerator is called, so the item count seen is the
    /// Count at that moment.
    /// </summary>
    public IEnumerator<TItem> GetEnumerator() => GetRange().GetIterator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
    #endregion

    #region TLinkable: Load
    /// <summary>
    /// Clears the array, then lets the string loader parse each item as TXItem and append it
    /// through AppendX, which converts it to TItem.
    /// </summary>
    public override bool Load(StrReader rd) {
      RemoveAll();
      return StrLoadSaveProxy<TXItem>.LoadList(rd, item => AppendX(item));
    }

    /// <summary>
    ///  support for IFlatArray interfaces so is this interface bound to contained ItemType;
    /// </summary>
    public static byte DefaultArrayItemSize = DefaultArrayType.ArrayItemSize;
    #endregion

    #region static ArrayItemSize support

    /// <summary>
    /// sizeof(TItem) is computed once per closed generic type and stored as a byte count.
    /// </summary>
    private static readonly unsafe uint ItemSize = (uint)(sizeof(TItem));


    #endregion
  }
}
