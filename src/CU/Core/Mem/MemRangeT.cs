/*
 * Views unmanaged memory as a typed half-open span [begin, end) of T, held only as two raw
 * pointers with no ownership or capacity. Reads, slicing, comparison and copying work inside those
 * bounds. The Direct* members grow or shrink the span in place by moving PtrEnd, and shift items
 * with the overlap-aware CopyTo; they rely on memory past PtrEnd being writable. The verify*
 * helpers report bad arguments through DebugUtil.Failed and make the calling method return false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CU.Core.Mem
{
    public unsafe struct MemRangeT<T> : ICoreArrayRangeT<T> where T : unmanaged
    {
        /// <summary>
        /// Both pointers null: IsNull and IsEmpty are true, Count is 0.
        /// </summary>
        public static readonly MemRangeT<T> Null = new MemRangeT<T>();
        
        public static readonly IComparer<T> DefaultItemComparer = Comparer<T>.Default;
        public static readonly IEqualityComparer<T> DefaultItemEqualityComparer = EqualityComparer<T>.Default;
        
        public MemRangeT(in MemRangeT<T> other)
        {
            myPtrBegin = other.myPtrBegin;
            myPtrEnd = other.myPtrEnd;
        }
        
        public MemRangeT(T* ptrBegin, T* ptrEnd)
        {
            myPtrBegin = ptrBegin;
            myPtrEnd = ptrEnd;
        }

        public MemRangeT(T* ptrBegin, int count)
        {
            myPtrBegin = ptrBegin;
            myPtrEnd = myPtrBegin + count;
        }

        public MemRangeT(T* ptrBegin, uint count)
        {
            myPtrBegin = ptrBegin;
            myPtrEnd = myPtrBegin + count;
        }


        /// <summary>
        /// Collapses an inverted range to an empty one at myPtrEnd rather than leaving a negative
        /// span.
        /// </summary>
        private void NormalizePtrBegin()
        {
            if (myPtrBegin > myPtrEnd)
                myPtrBegin = myPtrEnd;
        }
        
        private void NormalizePtrEnd()
        {
            if (myPtrEnd < myPtrBegin)
                myPtrEnd = myPtrBegin;
        }
        
        
        public bool IsNull => myPtrBegin == null;
        public bool NotNull => myPtrBegin != null;
        
        /// <summary>
        /// Treats an inverted range (begin past end) as empty as well, so Count, PtrFront and
        /// CopyTo see it as having no items.
        /// </summary>
        public bool IsEmpty => myPtrBegin >= myPtrEnd;
        public bool NotEmpty => myPtrBegin < myPtrEnd;

        public T* PtrBegin => myPtrBegin;
        public T* PtrEnd => myPtrEnd;
        
        public int UncheckedCount => (int)(myPtrEnd - myPtrBegin);
        /// <summary>
        /// Clamps the long pointer difference into int range through validateInt, and reports 0 for
        /// empty or inverted ranges.
        /// </summary>
        public int Count => IsEmpty ? 0 : validateInt(myPtrEnd - myPtrBegin);
        public int ByteCount => sizeof(T) * Count;

        /// <summary>
        /// Returns null on an empty range instead of a pointer outside it.
        /// </summary>
        public T* PtrFront => IsEmpty ? null : myPtrBegin;
        public T* PtrBack => IsEmpty ? null : myPtrEnd - 1;
        /// <summary>
        /// No bounds check; SafePtrAt below returns null when the computed pointer falls outside
        /// [begin, end).
        /// </summary>
        public T* PtrAt(int offset) => myPtrBegin + offset;
        public bool ContainsPtr(T* ptr) => (ptr >= myPtrBegin) && (ptr < myPtrEnd);
        public T* SafePtrAt(int offset)
        {
            T* p = myPtrBegin + offset;
            return ContainsPtr(p) ? p : null;
        }
        
        /// <summary>
        /// The Ext variants also accept the one-past-end position, which is a valid target for
        /// inserting or appending.
        /// </summary>
        public bool ContainsPtrExt(T* ptr) => (ptr >= myPtrBegin) && (ptr <= myPtrEnd);
        public T* SafePtrAtExt(int offset)
        {
            T* p = myPtrBegin + offset;
            return ContainsPtrExt(p) ? p : null;
        }
        
        public bool ContainsIndex(int index) => (index >= 0) && (index < Count);
        public bool ContainsIndexExt(int index) => NotNull && (index >= 0) && (index <= Count);
        
        public bool Contains(in MemRangeT<T> other) => ContainsPtr(other.PtrBegin) && ContainsPtrExt(other.PtrEnd);
        public bool Overlaps(in MemRangeT<T> other) => ContainsPtr(other.PtrFront) || ContainsPtr(other.PtrBack) || other.ContainsPtr(this.PtrFront) || other.ContainsPtr(this.PtrBack);

        /// <summary>
        /// No bounds checks; on a 5-item range Right(2) covers items 3 and 4, and Mid(1, 2) covers
        /// items 1 and 2.
        /// </summary>
        public MemRangeT<T> Left(int count) => new (myPtrBegin, count);
        public MemRangeT<T> Right(int count) => new (myPtrEnd - count, count);
        public MemRangeT<T> Mid(int from, int count) => new(myPtrBegin + from, myPtrBegin + from + count);
        public MemRangeT<T> Mid(int from) => new(myPtrBegin + from, myPtrEnd);
        public MemRangeT<T> MoveBegin(int offset) => new(myPtrBegin + offset, myPtrEnd);
        public MemRangeT<T> MoveEnd(int offset) => new(myPtrBegin, myPtrEnd + offset);
        public MemRangeT<T> TrimLeft(int count) => MoveBegin(count);
        public MemRangeT<T> TrimRight(int count) => MoveEnd(-count);

        /// <summary>
        /// Chooses the copy direction from where the destination lies, so overlapping moves inside
        /// one buffer don't overwrite unread items. If the source is after dst, it copies front to
        /// back. If it is before, it copies back to front. If dst equals begin, nothing is written,
        /// but Count is still returned.
        /// </summary>
        public int CopyTo(T* dst)
        {
            if (IsEmpty)
                return 0;

            if (myPtrBegin > dst)
            {
                T* src = myPtrBegin;
                while (src < myPtrEnd)
                {
                    *dst++ = *src++;
                }
            }
            else if (myPtrBegin < dst)
            {
                T* src = myPtrEnd;
                T* trg = dst + Count;
            
                while (src > myPtrBegin)
                {
                    *--trg = *--src; 
                }
            }
            
            return Count;
        }
        
        /// <summary>
        /// Shifts this range's items by dstOffset positions within the same buffer: positive moves
        /// right, negative moves left. The insert and remove methods rely on this.
        /// </summary>
        public int CopyTo(int dstOffset) => CopyTo(myPtrBegin + dstOffset);
        /// <summary>
        /// Truncates to the destination's capacity. With 5 items and dstMaxCount 3, only the first
        /// 3 items are copied, and the method returns 3.
        /// </summary>
        public int CopyTo(T* dst, int dstMaxCount) => dstMaxCount < Count ? Left(dstMaxCount).CopyTo(dst) : CopyTo(dst);
        public int CopyTo(MemRangeT<T> dstRange) => CopyTo(dstRange.PtrBegin, dstRange.Count);
        
        /// <summary>
        /// Swaps from both ends toward the middle; for an empty range j starts before i, so the
        /// loop doesn't run.
        /// </summary>
        public void Reverse()
        {
            T* i = myPtrBegin;         // from the beginning
            T* j = myPtrEnd - 1;       // from the end
            while (i < j)
            {
                T tmp = *i;
                *i++ = *j;
                *j-- = tmp;
            }
        }
        
        public void Fill(T value)
        {
            T* p = myPtrBegin;
            while (p < myPtrEnd)
                *p++ = value;
        }
        
        public int CompareTo(in MemRangeT<T> other) => CompareTo(other, DefaultItemComparer);
        /// <summary>
        /// Lexicographic: the first unequal pair decides. When one range is a prefix of the other,
        /// the shorter one sorts first, so [1,2] against [1,2,3] returns a negative value.
        /// </summary>
        public int CompareTo(in MemRangeT<T> other, IComparer<T> itemComparer)
        {
            int count = Math.Min(this.Count, other.Count);

            T* a = myPtrBegin;
            T* b = other.myPtrBegin;

            while (count-- > 0)
            {
                int cmp = itemComparer.Compare(*a++, *b++);
                if (cmp != 0)
                    return cmp;
            }

            return this.Count.CompareTo(other.Count);
        }

        public bool Equals(MemRangeT<T> other) => Equals(other, DefaultItemEqualityComparer);
        /// <summary>
        /// The length check comes first, so otherPtr never reads past the other range's end.
        /// </summary>
        public bool Equals(MemRangeT<T> other, IEqualityComparer<T> itemComparer)
        {
            if (Count != other.Count)
                return false;

            T* thisPtr = myPtrBegin;
            T* otherPtr = other.myPtrBegin;

            while (thisPtr < myPtrEnd)
            {
                if (!itemComparer.Equals(*thisPtr++, *otherPtr++))
                    return false;
            }
            
            return true;
        }

        public MemRange AsVoidRange() => new MemRange(this.PtrBegin, this.PtrEnd);
        public MemRangeT<TDst> AsRangeT<TDst>() where TDst : unmanaged => AsVoidRange().AsRangeT<TDst>(); 
        
        /// <summary>
        /// Accepts only a non-null, non-inverted range as an append target.
        /// </summary>
        private bool verifyAppend()
        {
            if (NotNull && myPtrBegin <= myPtrEnd)
                return true;
            
            DebugUtil.Failed("Invalid append");
            return false;
        }

        /// <summary>
        /// Writes at the current end and then extends the range by one; the slot at PtrEnd must
        /// already be allocated.
        /// </summary>
        public void DirectAppend(T value) => *myPtrEnd++ = value;
        
        public void DirectAppend(MemRangeT<T> range)
        {
            // Copies first and then advances the end, so the copy lands in the slots just past the
            // old end.
            range.CopyTo(myPtrEnd);
            myPtrEnd += range.Count;
        }


        /// <summary>
        /// Index may equal Count (insert at end) but must not exceed it; a null range is rejected.
        /// </summary>
        private bool verifyInsert(int index)
        {
            if (ContainsIndexExt(index))
                return true;
            
            DebugUtil.Failed($"Invalid insert index {index} for range count {Count}");
            return false;
        }
        
        /// <summary>
        /// Moves the tail one slot right and writes the value into the gap. For [a,b,c],
        /// DirectInsert(1, x) shifts b,c to slots 2 and 3 and gives [a,x,b,c].
        /// </summary>
        public bool DirectInsert(int index, T value)
        {
            if (!verifyInsert(index))
                return false;

            var tail = Mid(index);
            tail.CopyTo(1);
            *tail.PtrBegin = value;
            myPtrEnd += 1;
            
            return true;
        }

        public bool DirectInsert(int index, T value, int count)
        {
            if (!verifyInsert(index))
                return false;

            var tail = Mid(index);
            // Opens a gap of count slots; the tail's first count slots then hold stale items until
            // Fill overwrites them.
            tail.CopyTo(count);
            tail.Left(count).Fill(value);

            myPtrEnd += count;
            return true;
        }
        
        public bool DirectInsert(int index, in MemRangeT<T> range)
        {
            if (!verifyInsert(index))
                return false;
            
            var tail = Mid(index);
            // The tail is shifted before the source is copied in; a source that lies inside this
            // range's own tail would be read after it has moved.
            tail.CopyTo(range.Count);
            range.CopyTo(tail.PtrBegin);

            myPtrEnd += range.Count;
            return true;
        }
        
        
        
        private bool verifyRemoveAt(int index, int count)
        {
            // The removed block [index, index+count) must lie inside the range, so index must be a
            // valid item and index+count may be at most Count.
            if (ContainsIndex(index) && ContainsIndexExt(index + count) && count >= 0)
                return true;
            
            DebugUtil.Failed($"Invalid remove index {index} and count {count} for range count {Count}");
            return false;
        }

        public bool DirectRemoveAt(int index)
        {
            if (!verifyRemoveAt(index, 1))
                return false;

            // Shifts everything after index one slot left over the removed item. For [a,b,c,d],
            // DirectRemoveAt(1) gives [a,c,d].
            Mid(index + 1).CopyTo(-1);
            myPtrEnd--;
            return true;
        }

        public bool DirectRemoveAt(int index, int count)
        {
            if (!verifyRemoveAt(index, count))
                return false;

            Mid(index + count).CopyTo(-count);
            myPtrEnd -= count;
            return true;
        }

        /// <summary>
        /// Drops the first item and returns whether any items remain.
        /// </summary>
        public bool DirectTrimLeft()
        {
            return ++myPtrBegin < myPtrEnd;
        }
        
        /// <summary>
        /// Reads the first item and advances begin; there is no empty check, so the caller checks
        /// IsEmpty first.
        /// </summary>
        public T DirectReadAndSkip()
        {
            return *myPtrBegin++;
        }


        /// <summary>
        /// Merges two sorted ranges into dst and returns the number of items written. src1 and src2
        /// are copies, so DirectReadAndSkip advances only these locals. On a tie, src1's item is
        /// taken first, so equal items keep their source order. When one input runs out, the rest
        /// of the other is copied in one block.
        /// </summary>
        public static int MergeSortedRanges(T* dst, MemRangeT<T> src1, MemRangeT<T> src2, IComparer<T> comparer)
        {
            T* dstBegin = dst;

            while (true)
            {
                if (src1.IsEmpty)
                {
                    dst += src2.CopyTo(dst);
                    break;
                }

                if (src2.IsEmpty)
                {
                    dst += src1.CopyTo(dst);
                    break;
                }
                
                
                int cmp = comparer.Compare(*src1.PtrBegin, *src2.PtrBegin);
                *dst++ = cmp > 0 ? src2.DirectReadAndSkip() : src1.DirectReadAndSkip();
            }
            
            return (int)(dst - dstBegin);
        }


        /// <summary>
        /// Writes the identity permutation 0..Count-1, for example 0,1,2 for three items.
        /// </summary>
        public int InitOriginalOrder(int* dst)
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                *dst++ = i;

            return count;
        }
        
        /// <summary>
        /// Writes Count-1 down to 0, for example 2,1,0 for three items.
        /// </summary>
        public int InitReversedOrder(int* dst)
        {
            int count = Count;
            for (int i = count - 1; i >= 0; i--)
                *dst++ = i;
            
            return count;
        }

        /// <summary>
        /// Clamps a long into int range: 3,000,000,000 becomes int.MaxValue.
        /// </summary>
        private static int validateInt(long value)
        {
            if (value >= int.MinValue && value <= int.MaxValue)
                return (int)value;
            if (value < int.MinValue)
                return int.MinValue;
            return int.MaxValue;
        }


        public Type GetItemType() => typeof(T);
        public bool IsReadOnly => false;

        public T GetAt(int index) => *PtrAt(index);
        /// <summary>
        /// Boxes the item for callers that work through object.
        /// </summary>
        public object GetObjAt(int index) => *PtrAt(index);

        public void SetAt(int index, T value) => *PtrAt(index) = value;
        
        /// <summary>
        /// Accepts only a boxed T; any other type, or null, throws InvalidCastException.
        /// </summary>
        public void SetObjAt(int index, object objValue)
        {
            if (objValue is T t)
                *PtrAt(index) = t;
            else
                throw new InvalidCastException();
        }

        private T* myPtrBegin, myPtrEnd;
    }
}
