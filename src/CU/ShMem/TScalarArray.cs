/*
 * Implements a growable array of unmanaged items kept in a flat array block, with copy-on-write
 * storage. Mutators go through Separate, PrepareAppend, PrepareUpdate or PrepareSet first; these
 * clone or reallocate the block when it is shared or lacks capacity, and only then write items or
 * Count. Change notification is grouped in ThrottleOnChanged scopes, while PrepareUpdate,
 * CommitAppend and UncheckedRemoveAllItems raise OnChanged. When the item type is FlatHandle,
 * items are reference-counted handles, so overwritten or dropped items are released first.
 * TScalarArrayView, TScalarArrayEnumerator and TScalarArrayReader give read access to such a block
 * through a FlatPtr or handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CU.Core;

namespace CU.ShMem
{

	public partial class TScalarArray<TItem> :
		TFlatObjectT<TScalarArrayView<TItem>>,
		IFlatArray,
		IEnumerable<IFlatArrayItem<TItem, TItem, TItem>>
		where TItem : unmanaged
	{
		/// <summary>
		/// Evaluated once at type initialisation, from the item-size byte of DefaultArrayType.
		/// </summary>
		static public byte DefaultArrayItemSize = DefaultArrayType.ArrayItemSize;

		public static FlatType DefaultItemType => FlatType.FromSystemValueType<TItem>();
		public static FlatType DefaultArrayType => FlatType.FromSystemArrayType<TItem>();
		public override FlatType StrongType => DefaultArrayType;

		/// <summary>
		/// Byte size of one TItem, fixed for each closed generic type.
		/// </summary>
		static readonly unsafe uint ItemSize = (uint)sizeof(TItem);
		/// <summary>
		/// True when items are FlatHandle values. RemoveRange, RemoveBack, ReplaceRange, the
		/// indexer setter and UncheckedRemoveAllItems then release the handles they drop or
		/// overwrite.
		/// </summary>
		static readonly public bool IsBlockArray = typeof(TItem) == typeof(FlatHandle);

		/// <summary>
		/// Type used for allocation and for IsMyType checks. It can differ from StrongType, which
		/// always returns DefaultArrayType, when the FlatType constructor is used.
		/// </summary>
		FlatType myFlatType;

		public TScalarArray()
		{
			myFlatType = DefaultArrayType;
			// No block is allocated here; PrepareUpdate and PrepareSet allocate one when Ptr is
			// null.
			Ptr.Clear();
		}

		public TScalarArray(FlatType flatType)
		{
			myFlatType = flatType;
			Ptr.Clear();
		}

		#region Array API

		public FlatType ItemType => myFlatType.ArrayItemType;

		public bool IsValue => myFlatType.IsValue;

		/// <summary>
		/// A null array reports 0 instead of dereferencing the pointer.
		/// </summary>
		public unsafe uint Count => IsNull ? 0 : Ptr.ArrayPtr->Count;
		public bool IsEmpty => Count == 0;

		/// <summary>
		/// A null block never matches; otherwise the block's flat type must match myFlatType
		/// through IsMatch.
		/// </summary>
		public unsafe bool IsMyType(FlatBlock* blk) => blk != null && myFlatType.IsMatch(blk->FlatType);
		public unsafe bool IsMyType(FlatArray* arr) => IsMyType((FlatBlock*)arr);

		/// <summary>
		/// Only capacity and ownership can change here: a shared or too-small block is replaced by
		/// one with room for totalCount items, and Count is not written.
		/// </summary>
		public bool Reserve(uint totalCount)
		{
			return PrepareUpdate(totalCount);
		}

		#endregion

		#region Append

		/// <summary>
		/// Returns the first slot of a block prepared by PrepareSet, or null on failure. Previous
		/// items are dropped rather than copied. The caller writes the items, then calls
		/// CommitAppend(setCount) to make them count.
		/// </summary>
		public unsafe TItem* BeginSet(uint setCount)
		{
			if (!PrepareSet(setCount))
				return null;
			return (TItem*)FlatArray.PtrBegin(Ptr.ArrayPtr);
		}
		/// <summary>
		/// Reserves appendCount extra slots and returns the address just past the last item, or
		/// null on failure. Items written there take effect only after CommitAppend with the same
		/// count.
		/// </summary>
		public unsafe TItem* BeginAppend(uint appendCount)
		{
			if (!PrepareAppend(appendCount))
				return null;
			return (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);
		}
		/// <summary>
		/// Fails without change when the new count exceeds capacity. For example, Count 3, capacity
		/// 4 and appendCount 2 give 5 &gt; 4, so it returns false.
		/// </summary>
		public unsafe bool CommitAppend(uint appendCount)
		{
			if (IsNull)
				return false;
			uint nextCount = Count + appendCount;
			if (nextCount > CurrentMaxCount)
				return false;
			Ptr.ArrayPtr->Count = nextCount;
			OnChanged();
			return true;
		}

		/// <summary>
		/// Unlike AppendRange, this raises Count directly without CommitAppend's capacity check,
		/// relying on PrepareAppend(1) having made room.
		/// </summary>
		public unsafe bool Append(TItem item)
		{
			using (ThrottleOnChanged(false))
			{
				if (!PrepareAppend(1))
					return false;
				var pEnd = (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);
				*pEnd = item;
				Ptr.ArrayPtr->Count++;
				return true;
			}
		}
		public bool AppendV(TVarValueView value) => Append(value.GetValue<TItem>());

		/// <summary>
		/// Reserve, copy, commit. If BeginAppend fails, nothing is copied and false is returned.
		/// </summary>
		public unsafe bool AppendRange(TRange<TItem> range)
		{
			using (ThrottleOnChanged(false))
			{
				var pEnd = BeginAppend(range.Count);
				if (pEnd == null)
					return false;
				range.UncheckedCopyTo(pEnd);
				return CommitAppend(range.Count);
			}
		}

		/// <summary>
		/// A null array pins as a null pointer with a count of 0. The call still runs
		/// BeginAppend(0), which can allocate or unshare the block.
		/// </summary>
		public unsafe bool AppendRange(TItem[] arr)
		{
			fixed (TItem* pSrc = arr)
			{
				int arrCount = arr?.Length ?? 0;
				var srcRange = new TRange<TItem>(pSrc, arrCount);
				return AppendRange(srcRange);
			}
		}

		/// <summary>
		/// Continues after a failed Append and returns false if any item failed, so a partial
		/// result can remain.
		/// </summary>
		public bool AppendRange(IEnumerable<TItem> items)
		{
			bool result = true;
			using (ThrottleOnChanged(false))
			{
				foreach (var item in items)
				{
					if (!Append(item))
						result = false;
				}
			}
			return result;
		}

		#endregion

		#region Set (All)

		public bool Set(TItem item)
		{
			using (ThrottleOnChanged(false))
			{
				RemoveAll();
				return Append(item);
			}
		}
		public bool SetV(TVarValueView value) => Set(value.GetValue<TItem>());

		public bool SetRange(TRange<TItem> range)
		{
			using (ThrottleOnChanged(false))
			{
				RemoveAll();
				return AppendRange(range);
			}
		}

		public bool SetRange(TItem[] arr)
		{
			using (ThrottleOnChanged(false))
			{
				RemoveAll();
				return AppendRange(arr);
			}
		}

		public bool SetRange(IEnumerable<TItem> range)
		{
			using (ThrottleOnChanged(false))
			{
				RemoveAll();
				return AppendRange(range);
			}
		}

		public bool SetList(params TItem[] values) => SetRange(values);

		#endregion

		#region Insert/Remove (Piece)

		/// <summary>
		/// The address of the by-value parameter is used as a one-item range, which is valid only
		/// for the duration of this call.
		/// </summary>
		public unsafe bool Insert(uint insertPos, TItem item) => InsertRange(insertPos, new TRange<TItem>(&item, 1));
		public bool InsertV(uint insertPos, TVarValueView value) => Insert(insertPos, value.GetValue<TItem>());

		/// <summary>
		/// insertPos may equal Count, which appends. For example, inserting [x,y] at 1 into [a,b,c]
		/// shifts b and c to slots 3..4 and copies x and y into 1..2, giving [a,x,y,b,c]. Count
		/// changes only in the final CommitAppend, so moveCount uses the old Count.
		/// </summary>
		public unsafe bool InsertRange(uint insertPos, TRange<TItem> insertRange)
		{
			using (ThrottleOnChanged(false))
			{
				if (insertPos > Count)
					return false;
				uint addCount = insertRange.Count;
				if (!PrepareAppend(addCount))
					return false;
				// Taken after PrepareAppend, because that call may have moved the items into a new
				// block.
				var pInsert = PtrAt(insertPos);
				uint moveCount = Count - insertPos;
				var moveSrcRange = new TRange<TItem>(pInsert, moveCount);
				moveSrcRange.UncheckedMoveTo(pInsert + addCount);
				insertRange.UncheckedCopyTo(pInsert);
				return CommitAppend(addCount);
			}
		}

		public unsafe bool InsertRange(uint insertPos, TItem[] arr)
		{
			fixed (TItem* ptr = arr)
			{
				TRange<TItem> fromRange = new TRange<TItem>(ptr, arr.Length);
				return InsertRange(insertPos, fromRange);
			}
		}

		public bool Remove(uint removePos) => RemoveRange(removePos, 1);

		/// <summary>
		/// The bounds check applies to the end position. Removing 2 at position 3 from 5 items
		/// gives 5 and is allowed; removing 2 at position 4 gives 6 and fails. Separate runs before
		/// any item is released or shifted.
		/// </summary>
		public unsafe bool RemoveRange(uint removePos, uint removeCount = 1)
		{
			using (ThrottleOnChanged(false))
			{
				uint removeUpperPos = removePos + removeCount;
				if (removeUpperPos > Count)
					return false;
				if (!Separate())
					return false;
				if (IsBlockArray)
					UncheckedReleaseItems(removePos, removeCount);
				// pMoveDst is the source of the move: the first item after the removed run, which
				// shifts left to removePos.
				var pMoveDst = PtrAt(removePos) + removeCount;
				uint moveCount = Count - removeUpperPos;
				var moveRange = new TRange<TItem>(pMoveDst, moveCount);
				moveRange.UncheckedMoveTo(PtrAt(removePos));

				Ptr.ArrayPtr->Count -= removeCount;
				return true;
			}
		}

		#endregion

		#region Replace (Piece)

		public unsafe bool Replace(uint replacePos, TItem item)
			=> ReplaceRange(replacePos, new TRange<TItem>(&item, 1));

		/// <summary>
		/// Grows with default items when the range reaches past the end. For example, replacing 2
		/// items at position 4 in a 5-item array first extends Count to 6. The handle release then
		/// covers the whole target range, including slots that were just added.
		/// </summary>
		public unsafe bool ReplaceRange(uint replacePos, TRange<TItem> replaceRange)
		{
			using (ThrottleOnChanged(true))
			{
				if (!Separate())
					return false;
				if (!EnsureMinCount(replacePos + replaceRange.Count))
					return false;
				if (IsBlockArray)
					UncheckedReleaseItems(replacePos, replaceRange.Count);
				replaceRange.UncheckedCopyTo(PtrAt(replacePos));
				return true;
			}
		}
		#endregion

		#region Remove (Tail/All)

		public bool RemoveFront(uint trimCount) => RemoveRange(0, trimCount);
		/// <summary>
		/// Zero, or a count above Count, fails. For example, with Count 5 a trim of 2 releases
		/// handles at 3..4 for handle arrays and sets Count to 3. No items move.
		/// </summary>
		public unsafe bool RemoveBack(uint trimCount)
		{
			using (ThrottleOnChanged(false))
			{
				if (trimCount == 0 || trimCount > Count)
					return false;
				if (!Separate())
					return false;
				if (IsBlockArray)
					UncheckedReleaseItems(Count - trimCount, trimCount);
				Ptr.ArrayPtr->Count -= trimCount;
				return true;
			}
		}

		/// <summary>
		/// Does nothing on an empty array. A shared block is released rather than separated and
		/// then cleared, so no copy is made. A private block is emptied in place.
		/// </summary>
		public void RemoveAll()
		{
			if (IsEmpty)
				return;
			if (IsShared)
			{
				// Avoid the copy, just make a new one
				Release();
				return;
			}
			UncheckedRemoveAllItems();
		}

		#endregion

		#region Size

		/// <summary>
		/// Sets current count, either by truncate or append zeros
		/// </summary>
		public bool SetCount(uint nextCount)
		{
			// For example, with Count 3: nextCount 5 appends 2 default items, 3 returns true
			// unchanged, and 1 removes the last 2.
			if (nextCount > Count)
				return AppendDefault(nextCount - Count);

			if (nextCount >= Count)
				return true;

			return RemoveBack(Count - nextCount);
		}

		/// <summary>
		/// If current count is less, extends with zeros
		/// </summary>
		public bool EnsureMinCount(uint minCount)
		{
			// Only grows the array; a larger current count is left as it is.
			if (Count >= minCount)
				return true;
			return AppendDefault(minCount - Count);
		}
		#endregion

		#region Items/Range

		/// <summary>
		/// These read Ptr.ArrayPtr with no null or bounds check. The mutators call PtrAt only after
		/// a Prepare call or Separate has ensured the block exists.
		/// </summary>
		public unsafe TItem* PtrBegin => (TItem*)FlatArray.PtrBegin(Ptr.ArrayPtr);
		public unsafe TItem* PtrEnd => (TItem*)FlatArray.PtrEnd(Ptr.ArrayPtr);
		public unsafe TItem* PtrAt(uint index) => (TItem*)FlatArray.PtrAt(Ptr.ArrayPtr, index);

		public unsafe TRange<TItem> GetRange() => FlatArray.GetRange<TItem>(Ptr.ArrayPtr);

		public TItem[] GetArray() => GetRange().GetArray();

		public List<TItem> GetList() => GetRange().GetList();

		/// <summary>
		/// An out-of-range index, which includes any index on a null array, yields default(TItem)
		/// instead of throwing.
		/// </summary>
		public unsafe TItem GetAt(uint index)
		{
			if (index >= Count)
				return default;
			return *PtrAt(index);
		}

		public TVarValueView GetVAt(uint index) => TVarValueView.FromValue(GetAt(index));
		public TVarView GetVarViewAt(uint index) => TVarView.FromScalarOrHandle(GetAt(index));

		public TItem[] Value { get => GetArray(); set => SetRange(value); }

		/// <summary>
		/// Neither accessor checks bounds or calls Separate, so callers must keep index below
		/// Count. For handle arrays, the setter releases the handle at index before storing the new
		/// one.
		/// </summary>
		public unsafe TItem this[uint index]
		{
			get => *PtrAt(index);
			set
			{
				if (IsBlockArray)
					UncheckedReleaseItems(index, 1);
				*PtrAt(index) = value;
			}
		}

		#endregion

		#region Swap

		/// <summary>
		/// Returns false when either position is out of range. UncheckedSwap itself returns
		/// silently when Separate fails.
		/// </summary>
		public bool Swap(uint p1, uint p2)
		{
			if (p1 >= Count || p2 >= Count)
				return false;
			UncheckedSwap(p1, p2);
			return true;
		}

		public unsafe void UncheckedSwap(uint p1, uint p2)
		{
			// Equal positions return early, without separating or notifying.
			if (p1 == p2)
				return;
			if (!Separate())
				return;
			var c = *PtrAt(p1);
			*PtrAt(p1) = *PtrAt(p2);
			*PtrAt(p2) = c;
			OnChanged();
		}
		#endregion

		#region Sorted

		/// <summary>
		/// These searches run over the current items as a TRange. The array must already be ordered
		/// by the same compareItem. SortedReplace treats a negative index as no match.
		/// </summary>
		public bool IsSorted(DCompare<TItem> compareItem) => GetRange().IsSorted(compareItem);

		public int SortedIndexOfLE(TItem value, DCompare<TItem> compareItem)
			=> GetRange().SortedIndexOfLE(value, compareItem);

		public int SortedIndexOfLE<TX>(TX value, DXCompare<TItem, TX> compareItem)
			=> GetRange().SortedIndexOfLE(value, compareItem);

		public int SortedIndexOfGE(TItem value, DCompare<TItem> compareItem)
			=> GetRange().SortedIndexOfGE(value, compareItem);

		public int SortedIndexOfGE<TX>(TX value, DXCompare<TItem, TX> compareItem)
			=> GetRange().SortedIndexOfGE(value, compareItem);

		public int SortedIndexOfEQ(TItem value, DCompare<TItem> compareItem)
			=> GetRange().SortedIndexOfEQ(value, compareItem);
		public int SortedIndexOfEQ<TX>(TX value, DXCompare<TItem, TX> compareItem)
			=> GetRange().SortedIndexOfEQ(value, compareItem);

		public bool SortedContains(TItem value, DCompare<TItem> compareItem)
			=> GetRange().SortedContains(value, compareItem);

		public bool SortedContains<TX>(TX value, DXCompare<TItem, TX> compareitem)
			=> GetRange().SortedContains(value, compareitem);

		public void Sort(DCompare<TItem> compareItem)
		{
			using (ThrottleOnChanged(true))
			{
				// Makes the block private first, so the sort does not reorder items still held
				// through a shared block.
				Separate();
				GetRange().Sort(compareItem);
			}
		}

		/// <summary>
		/// Moves the last item to its sorted place and returns its index. OnChanged is raised only
		/// when the item moved; for example, with 4 items, a result of 3 means it stayed last.
		/// </summary>
		public int SortLastItem(DCompare<TItem> compareItem)
		{
			using (ThrottleOnChanged(false))
			{
				Separate();
				int pos = GetRange().SortLastItem(compareItem);
				if (pos != (int)Count - 1)
					OnChanged();
				return pos;
			}
		}

		/// <summary>
		/// Appends the item, then sorts it from the end into place. Returns its final index, or -1
		/// when the append fails.
		/// </summary>
		public int SortedInsert(TItem item, DCompare<TItem> compareItem)
		{
			using (ThrottleOnChanged(false))
			{
				if (!Append(item))
					return -1;
				return GetRange().SortLastItem(compareItem);
			}
		}

		/// <summary>
		/// Looks for the first item not less than the new one. If there is none, the new item is
		/// appended. If an item is found and is greater, the new item is inserted before it. For
		/// example, in [1,3,5]: 3 replaces index 1, 4 is inserted at 2 giving [1,3,4,5], and 6 is
		/// appended at 3.
		/// </summary>
		public int SortedReplace(TItem item, DCompare<TItem> compareItem)
		{
			using (ThrottleOnChanged(false))
			{
				int indexLE = SortedIndexOfGE(item, compareItem);
				if (indexLE < 0)
				{
					if (!Append(item))
						return -1;
					return (int)Count - 1;
				}
				// An equal item is overwritten in place by the new one.
				var foundItem = this.GetAt((uint)indexLE);
				if ((compareItem(item, foundItem) != 0))
				{
					if (!Insert((uint)indexLE, item))
						return -1;
				}
				else if (!Replace((uint)indexLE, item))
					return -1;
				return indexLE;
			}
		}

		/// <summary>
		/// Removes one matching item. Returns false when there is no match or the removal fails.
		/// </summary>
		public bool SortedRemove(TItem item, DCompare<TItem> compareItem)
		{
			int index = SortedIndexOfEQ(item, compareItem);
			return index >= 0 && Remove((uint)index);
		}

		#endregion

		#region Privates

		/// <summary>
		/// Capacity of the current block, as opposed to Count, which is the number of items in use.
		/// </summary>
		unsafe uint CurrentMaxCount => FlatArray.GetMaxCountFor(Ptr.ArrayPtr);
		uint CurrentRemCount => CurrentMaxCount - Count;

		/// <summary>
		/// A block of the wrong type, or a null one, releases the current block and fails. Passing
		/// the current pointer changes nothing, so its reference is not taken twice. Otherwise the
		/// old block is released, the new one is adopted, and addRef decides whether this object
		/// takes its own reference.
		/// </summary>
		unsafe bool SetPtr(FlatArray* flatArray, bool addRef)
		{
			if (!IsMyType(flatArray))
			{
				Release();
				return false;
			}
			if ((flatArray == Ptr.ArrayPtr))
				return true;
			Release();
			Ptr.ArrayPtr = flatArray;
			if (addRef)
				AddRef();
			return true;
		}

		/// <summary>
		/// Asking for zero extra items makes PrepareUpdate clone a shared block at the current
		/// count, while a private block is left as it is.
		/// </summary>
		private bool Separate() => PrepareAppend(0);

		/// <summary>
		/// Make room for appendCount items. Previous piece of array will orphaned if count changes
		/// </summary>
		private bool PrepareAppend(uint appendCount)
		{
			// For example, Count 10, capacity 16 and appendCount 8 ask for 18, so the block is
			// cloned with room for 18.
			return PrepareUpdate(Count + appendCount);
		}

		/// <summary>
		/// A private block with enough capacity is kept. Otherwise the block is cloned with
		/// capacity nextCount, or a new block is allocated when there is none. The old reference is
		/// then released and the clone adopted. On allocation failure, false is returned before
		/// Release, and the array keeps its current block.
		/// </summary>
		private unsafe bool PrepareUpdate(uint nextCount)
		{
			using (ThrottleOnChanged(false))
			{
				if (!IsShared && nextCount <= CurrentMaxCount)
					return true;
				var pClone = Ptr.NotNull ? FlatArray.Clone(Ptr.ArrayPtr, nextCount) : AllocArray(nextCount);
				if (pClone == null)
					return false;
				Release();
				Ptr.ArrayPtr = pClone;
				OnChanged();
				return true;
			}
		}

		/// <summary>
		/// Prepares for overwriting every item, so no items are copied. A null array gets a new
		/// block. A sole-owner block with enough capacity is emptied in place. Any other block is
		/// released and replaced by one with nextCount capacity.
		/// </summary>
		private unsafe bool PrepareSet(uint nextCount)
		{
			using (ThrottleOnChanged(true))
			{
				if (IsNull)
				{
					Ptr.ArrayPtr = AllocArray(nextCount);
					return Ptr.NotNull;
				}
				if (Ptr.RefCount == 1)
				{
					// Reuse owned array
					if (nextCount <= CurrentMaxCount)
					{
						UncheckedRemoveAllItems();
						return true;
					}
				}
				Release();
				Ptr.ArrayPtr = AllocArray(nextCount);
				return Ptr.NotNull;
			}
		}
		/// <summary>
		/// Expects an existing block. For handle arrays it releases every handle, then sets Count
		/// to 0 and notifies.
		/// </summary>
		private unsafe void UncheckedRemoveAllItems()
		{
			if (IsBlockArray)
				UncheckedReleaseItems(0, Count);
			Ptr.ArrayPtr->Count = 0;
			OnChanged();
		}

		/// <summary>
		/// Reinterprets the items as FlatHandle values. Every caller checks IsBlockArray before
		/// calling.
		/// </summary>
		private unsafe void UncheckedReleaseItems(uint fromPos, uint count)
		{
			var pRelItems = (FlatHandle*)PtrAt(fromPos);
			FlatBlock.Release(new TRange<FlatHandle>(pRelItems, count));
		}

		private unsafe FlatArray* AllocArray(uint reservedCount)
			=> FlatArray.Alloc(myFlatType, reservedCount);

		#endregion

		#region Alloc/AllocHandle

		/// <summary>
		/// Build a new block straight from the given items, without touching any instance.
		/// AllocHandle turns that block into a handle through Allocator.GetHandle.
		/// </summary>
		public static unsafe FlatBlock* Alloc(TRange<TItem> r) => (FlatBlock*)FlatArray.Alloc(r);
		public static unsafe FlatBlock* Alloc(TItem[] arr) => (FlatBlock*)FlatArray.Alloc(arr);

		public static unsafe FlatHandle AllocHandle(TRange<TItem> r) => Allocator.GetHandle(Alloc(r));
		public static unsafe FlatHandle AllocHandle(TItem[] arr) => Allocator.GetHandle(Alloc(arr));

		#endregion

		#region IEnumerable<IFlatArrayItem<TItem,TItem,TItem>> Members

		public TFlatArrayReader<TItem, TItem, TItem> GetReader() => new TFlatArrayReader<TItem, TItem, TItem>(Ptr);

		public IEnumerator<IFlatArrayItem<TItem, TItem, TItem>> GetEnumerator()
		{
			return GetReader();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region Text Load/Save

		/// <summary>
		/// If parsing fails, the current content is kept; otherwise it is replaced with the parsed
		/// list.
		/// </summary>
		public override bool Load(StrReader rd)
		{
			if (!StrLoadSaveProxy<TItem>.LoadList(rd, out var lst))
				return false;
			return SetRange(lst);

		}

		public override void Save(StrWriter wr)
		{
			// The writer pulls items by index through GetAt, up to the current Count.
			StrLoadSaveProxy<TItem>.SaveList(wr, (int)Count, (int index) => GetAt((uint)index));
		}

		#endregion

		#region Other Load

		/// <summary>
		/// Rejects blocks whose type is not an array of TItem, leaving the content unchanged.
		/// Otherwise the items are copied in through SetRange.
		/// </summary>
		public override bool Load(FlatHandle handle)
		{
			var srcView = new TScalarArrayView<TItem>(handle);
			if (!srcView.FlatPtr.FlatType.IsArrayOf<TItem>())
				return false;
			return SetRange(srcView.GetRange());
		}
		#endregion

	}

	/// <summary>
	/// Read-only access to a flat array block through a stored FlatPtr. Count comes from
	/// FlatArray.GetCountFor rather than from an IsNull guard.
	/// </summary>
	public struct TScalarArrayView<TItem> : IEnumerable<IFlatArrayItem<TItem, TItem, TItem>>
		where TItem : unmanaged
	{
		FlatPtr myPtr;

		public TScalarArrayView(FlatPtr ptr) => myPtr = ptr;
		public TScalarArrayView(FlatHandle hBlk) => myPtr = new FlatPtr(hBlk);

		public FlatPtr FlatPtr => myPtr;
		public FlatHandle FlatHandle => myPtr.Handle;
		public bool IsNull => myPtr.IsNull;
		public bool NotNull => myPtr.NotNull;

		/// <summary>
		/// Both type properties return FlatType.None for a null pointer.
		/// </summary>
		public unsafe FlatType ArrayType => IsNull ? FlatType.None : myPtr.ArrayPtr->ArrayType;
		public unsafe FlatType ItemType => IsNull ? FlatType.None : (FlatType)myPtr.ArrayPtr->ItemStorageID;
		public unsafe uint ItemSize => (uint)sizeof(TItem);
		public unsafe uint Count => FlatArray.GetCountFor(myPtr.ArrayPtr);

		// Range/Item access for fixed scalar only
		public unsafe TItem* PtrBegin => (TItem*)FlatArray.PtrBegin(myPtr.ArrayPtr);
		public unsafe TItem* PtrEnd => (TItem*)FlatArray.PtrEnd(myPtr.ArrayPtr);
		public unsafe TItem* PtrAt(uint index) => (TItem*)FlatArray.PtrAt(myPtr.ArrayPtr, index);

		/// <summary>
		/// No bounds check, unlike GetAt and the indexer.
		/// </summary>
		public unsafe TItem UncheckedGetItemAt(uint index) => *PtrAt(index);

		public unsafe TItem GetAt(uint index)
		{
			if (index >= Count)
				return default;
			return *PtrAt(index);
		}

		/// <summary>
		/// Out of range returns TVarView.Null. Otherwise the item is passed through
		/// FromScalarOrHandle.
		/// </summary>
		public unsafe TVarView GetVarViewAt(uint index)
		{
			if (index >= Count)
				return TVarView.Null;
			return TVarView.FromScalarOrHandle(*PtrAt(index));
		}

		public TItem this[uint index] => GetAt(index);

		// Range access of copy of the whole scalar array
		public unsafe TRange<TItem> GetRange() => FlatArray.GetRange<TItem>(myPtr.ArrayPtr);
		public TItem[] GetArray() => GetRange().GetArray();
		public List<TItem> GetList() => GetRange().GetList();

		// IEnumerable
		public TFlatArrayReader<TItem, TItem, TItem> GetReader() => new TFlatArrayReader<TItem, TItem, TItem>(myPtr);

		#region IEnumerable<IFlatArrayItem<TItem, TItem, TItem>> Members

		public IEnumerator<IFlatArrayItem<TItem, TItem, TItem>> GetEnumerator()
		{
			return GetReader();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		public TItem[] Value => GetArray();
	}

	/// <summary>
	/// An index-based enumerator that is also its own enumerable: GetEnumerator returns this same
	/// instance and its position, so a second pass needs Reset first. The position starts at -1 and
	/// MoveNext increments before comparing; with 2 items, MoveNext returns true for 0 and 1, then
	/// false. Current reads through GetAt, so a position outside the range yields default(T).
	/// </summary>
	public class TScalarArrayEnumerator<T> : IEnumerator<T>, IEnumerable<T>
		   where T : unmanaged
	{
		TScalarArrayView<T> myView;
		int myPosition;

		public TScalarArrayEnumerator(FlatHandle h)
		{
			myView = new TScalarArrayView<T>(h);
			myPosition = -1;
		}

		public TScalarArrayEnumerator(FlatPtr ptr)
		{
			myView = new TScalarArrayView<T>(ptr);
			myPosition = -1;
		}

		public TScalarArrayEnumerator(TScalarArrayView<T> view)
		{
			myView = view;
			myPosition = -1;
		}

		public void Dispose()
		{

		}

		public bool MoveNext()
		{
			return ++myPosition < myView.Count;
		}

		public void Reset()
		{
			myPosition = -1;
		}

		public T Current => myView.GetAt((uint)myPosition);
		object IEnumerator.Current => Current;

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this;
		}
		#endregion


	}

	/// <summary>
	/// Adds only constructors; every one passes a handle or FlatPtr to the TFlatArrayReader base.
	/// </summary>
	public class TScalarArrayReader<T> : TFlatArrayReader<T, T, T> where T : unmanaged
	{
		public TScalarArrayReader(FlatHandle flatHandle) : base(flatHandle)
		{
		}
		public TScalarArrayReader(FlatPtr ptr) : base(ptr)
		{
		}
		public TScalarArrayReader(TFlatArrayView<T, T, T> other) : base(other.FlatPtr)
		{
		}
	}

}
