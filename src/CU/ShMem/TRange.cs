/*
 * Views a run of unmanaged T items as a begin pointer plus an item count, without owning the
 * memory or checking bounds on access. Sub-range methods return Null when the request does not
 * fit. The copy and move methods write straight through pointers, and the comparison, search and
 * sort helpers walk the items or pass the begin and end pointers to SortUtil. A range stays valid
 * only while the memory it points into stays allocated and pinned.
 */
using CU;
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
   public unsafe struct TRange<T> where T: unmanaged
   {
      public TRange(T*ptrBegin, uint count)
      {
         myPtrBegin = ptrBegin;
         // A null pointer always gets count 0 here, whatever count was passed.
         myItemCount = myPtrBegin == null ? 0 : count;
      }
      /// <summary>
      /// Negative counts clamp to 0, e.g. -3 gives an empty range.
      /// </summary>
      public TRange(T*ptrBegin, int iCount): this(ptrBegin, (uint)(iCount > 0 ? iCount : 0))
      {}

      public TRange(T*ptrBegin, T*ptrEnd)
      {
         myPtrBegin = ptrBegin;
         myItemCount = (uint)PtrUtil.PtrOffset(myPtrBegin, ptrEnd);
      }
      public TRange(TRange<T> other)
      {
         myPtrBegin = other.myPtrBegin;
         myItemCount = other.myItemCount;
      }
      public void Link(T*ptr, uint size)
      {
         myPtrBegin = ptr;
         myItemCount = myPtrBegin == null ? 0 : size;
      }
      public void Link(T*ptrBegin, T*ptrEnd)
      {
         myPtrBegin  = ptrBegin;
         myItemCount = (uint)PtrUtil.PtrOffset(myPtrBegin, ptrEnd);
      }
      public void Link(TRange<T> other)
      {
         // Goes through the pointer-and-count Link, so the null rule is applied again.
         Link(other.myPtrBegin, other.myItemCount);
      }
      public void Link(TVoidRange other)
      {
         T * begin = (T*)other.PtrBegin;
         T * end   = (T*)other.PtrEnd;
         // If PtrUtil rejects the pair as a T range, this range is unlinked instead of keeping a
         // partial link.
         if(!PtrUtil.VerifyAlignedRange(begin, end))
         {
            Unlink();
            return;
         }
         Link(begin, end);
      }
      public void Unlink()
      {
         myPtrBegin = null;
         myItemCount = 0;
      }

      public bool IsNull  => myPtrBegin == null;
      public bool IsEmpty => myItemCount == 0;
      public T* PtrBegin => myPtrBegin;
      public T* PtrEnd  => myPtrBegin + myItemCount;
      public T* PtrFront => myPtrBegin;
      /// <summary>
      /// On an empty range this points one item before PtrBegin.
      /// </summary>
      public T* PtrBack => myPtrBegin + myItemCount - 1;

      public T *PtrAt(uint offset)
      {
         return myPtrBegin + offset;
      }
      public int PtrOffset(T* ptr)
      {
         return (int)(ptr - myPtrBegin);
      }
      public uint Count => myItemCount;

      /// <summary>
      /// Computed in uint, e.g. 10 items of 8 bytes give 80.
      /// </summary>
      public uint ByteCount => myItemCount * (uint)sizeof(T);
      public T this[uint index] 
      { 
         get { return *PtrAt(index); } 
         set { *PtrAt(index) = value; } 
      }
      public bool Contains(T*ptr)
      {
         return myPtrBegin <= ptr && ptr < PtrEnd;
      }
      public bool Contains(uint offset)
      {
         return offset < myItemCount;
      }
      /// <summary>
      /// The Ext variants also accept the end position, e.g. offset 3 in a 3-item range.
      /// </summary>
      public bool ContainsExt(T*ptr)
      {
         return myPtrBegin <= ptr && ptr <= PtrEnd;
      }
      public bool ContainsExt(uint offset)
      {
         return offset <= myItemCount;
      }
      /// <summary>
      /// The start must lie strictly inside but the end may equal PtrEnd, so an empty range
      /// starting at PtrEnd is not contained.
      /// </summary>
      public bool Contains(TRange<T> range)
      {
         return Contains(range.PtrBegin) && ContainsExt(range.PtrEnd);
      }

      public TRange<T> Left(uint count)
      {
         if(IsNull || count > myItemCount)
         {
            // Left, Right and Mid return Null rather than a clipped range when the request exceeds
            // Count.
            return TRange<T>.Null;
         }
         return new TRange<T>(myPtrBegin, count);
      }
      public TRange<T> Right(uint count)
      {
         if (IsNull || count > myItemCount)
         {
            return TRange<T>.Null;
         }
         uint offset = myItemCount - count;
         return new TRange<T>(PtrAt(offset), PtrEnd);
      }
      public TRange<T> Mid(uint from, uint count)
      {
         // from + count is checked against Count; e.g. from 2 and count 3 on 4 items give Null.
         if (IsNull || from + count > myItemCount)
         {
            return TRange<T>.Null;
         }
         return new TRange<T>(myPtrBegin + from, count);
      }
      public TRange<T> Mid(uint from)
      {
         if (IsNull || from > myItemCount)
         {
            return TRange<T>.Null;
         }
         return new TRange<T>(myPtrBegin + from, PtrEnd);
      }

      public TRange<T> TrimLeft(uint count)
      {
         return Mid(count);
      }
      public TRange<T> TrimRight(uint count)
      {
         // A count above Count wraps the subtraction to a huge value, which Left rejects; e.g.
         // count 5 on 3 items gives Null.
         return Left(myItemCount - count);
      }


      /// <summary>
      /// Copies min(Count, maxCount) items forward with no check on the destination and returns
      /// that number.
      /// </summary>
      public uint UncheckedCopyTo(T*dstPtr, uint maxCount)
      {
         uint ret, count = Math.Min(Count, maxCount);
         ret = count;
         T *srcPtr = myPtrBegin;
         while (count-- > 0)
         {
            *dstPtr++ = *srcPtr++;
         }
         return ret;
      }
      public void UncheckedCopyTo(T*dstPtr)
      {
         uint count = Count;
         T *srcPtr = myPtrBegin;
         while (count-- > 0)
         {
            *dstPtr++ = *srcPtr++;
         }
      }

      /// <summary>
      /// Copies from the last item down to the first, as an overlapping destination above the
      /// source needs.
      /// </summary>
      public void UncheckedRevCopyTo(T*dstPtr)
      {
         T*p1 = myPtrBegin + Count;
         T*p2 = dstPtr + Count;

         while(p2 > dstPtr)
         {
            *--p2 = *--p1;
         }
      }
      public void UncheckedMoveTo(T*dstPtr)
      {
         // A source above the destination is copied front to back and otherwise back to front, so
         // overlapping ranges move without overwriting items not yet read.
         if(myPtrBegin > dstPtr)
         {
            UncheckedCopyTo(dstPtr);
         }
         else
         {
            UncheckedRevCopyTo(dstPtr);
         }
      }
      public bool CopyTo(TRange<T> other)
      {
         // Ranges of different length are refused without writing anything.
         if(Count != other.Count)
         {
            return false;
         }
         UncheckedCopyTo(other.PtrBegin);
         return true;
      }
      public bool MoveTo(TRange<T> other)
      {
         if (Count != other.Count)
         {
            return false;
         }
         UncheckedMoveTo(other.PtrBegin);
         return true;
      }
      public static TRange<T> Null => default(TRange<T>);

      /// <summary>Sets every item to value.</summary>
      public void Fill(T value)
      {
         for (uint i = 0; i < myItemCount; ++i) myPtrBegin[i] = value;
      }

      public T[] GetArray()
      {
         if(IsNull)
         {
            return null;
         }
         var ret = new T[Count];
         if(ret == null)
         {
            return null;
         }
         // fixed pins the new array only for the copy; the result holds its own copy of the items.
         fixed(T*dstPtr = ret)
         {
            UncheckedCopyTo(dstPtr);
         }
         return ret;
      }

      public List<T> GetList()
      {
         if(IsNull)
         {
            return null;
         }
         int count = (int)Count;
         var ret = new List<T>(count);
         var p = PtrBegin;
         while (count-- > 0)
         {
            ret.Add(*p++);
         }
         return ret;
      }

      public string GetString()
      {
         if(IsNull)
         {
            return null;
         }
         // One-byte items are decoded as UTF-8 and two-byte items are taken as UTF-16 chars; other
         // sizes give null.
         if(sizeof(T) == sizeof(byte))
         {
            var p = (byte*)PtrBegin;
            var c = (int)Count;
            return System.Text.Encoding.UTF8.GetString(p, c);
         }
         if (sizeof(T) == sizeof(char))
         {
            var p = (char*)PtrBegin;
            var c = (int)Count;
            return new string(p, 0, c);
         }
         return null;
      }

      public TRangeIterator<T> GetIterator(DCompare<T> dCompare = null, bool verifyIsSorted = false)
      {
         return new TRangeIterator<T>(this, dCompare, verifyIsSorted);
      }
      public TRangeIterator<T, TItemView, TXItem> GetIterator<TItemView, TXItem>(bool verifyIsSorted = false) 
      where TItemView:unmanaged
      {
         return new TRangeIterator<T, TItemView, TXItem>(this, verifyIsSorted);
      }
      /// <summary>
      /// The range wraps the pinned array only while cb runs and must not be kept after it returns.
      /// </summary>
      public TResult Execute<TResult>(T[] arr, DRange <TResult, T> cb)
      {
         fixed(T*pArr = arr)
         {
            TRange<T> range = new TRange<T>(pArr, (uint)arr.Length);
            return cb.Invoke(range);
         }
      }
      public int Compare(TRange<T> other, DCompare<T> compareItem)
      {
         uint count = Math.Min(Count, other.Count);
         T* p1 = PtrBegin;
         T* p2 = other.PtrBegin;
         while (count-- > 0)
         {
            int cmp = compareItem(*p1++, *p2++);
            // The first differing item decides, by compareItem's result.
            if(cmp != 0)
            {
               return cmp;
            }
         }
         // Equal prefixes order by length; the uint difference cast to int gives e.g. 2 - 5 = -3.
         return (int)(Count - other.Count);
      }
      public int Compare(TRange<T> other)
      {
         DCompare<T> compareItem = new DCompare<T>(UnmanagedComparer<T>.Compare);
         return Compare(other, compareItem);
      }

      public bool IsEqual(TRange<T> other, DIsEqual<T> isEqualItem)
      {
         if(Count != other.Count)
         {
            return false;
         }
         uint count = Count;
         T* p1 = PtrBegin;
         T* p2 = other.PtrBegin;
         while (count-- > 0)
         {
            if(!isEqualItem(*p1++, *p2++))
            {
               return false;
            }
         }
         return true;
      }
      public bool IsEqual(TRange<T> other)
      {
         DIsEqual<T> isEqualItem = new DIsEqual<T>(UnmanagedComparer<T>.IsEqual);
         return IsEqual(other, isEqualItem);
      }


      public int IndexOf(T item, DIsEqual<T> dIsEqual, uint fromPos = 0)
      {
         // A fromPos at or past Count finds nothing and returns -1.
         for(uint i = fromPos; i < myItemCount; ++i)
         {
            if (dIsEqual(item, *PtrAt(i)))
            {
               return (int)i;
            }
         }
         return -1;
      }
      public int IndexOf(T item, uint fromPos = 0)
      {
         DIsEqual<T> isEqual = new DIsEqual<T>(UnmanagedComparer<T>.IsEqual);
         return IndexOf(item, isEqual, fromPos);
      }

      public bool Contains(T item, DIsEqual<T> dIsEqual)
      {
         return IndexOf(item, dIsEqual) >= 0;
      }

      public bool Contains(T item)
      {
         DIsEqual<T> isEqual = new DIsEqual<T>(UnmanagedComparer<T>.IsEqual);
         return Contains(item, isEqual);
      }

      public bool IsSorted(DCompare<T> compareItem)
      {
         // Passes the half-open span from begin to begin plus Count to SortUtil.
         return SortUtil.IsSorted(myPtrBegin, myPtrBegin + myItemCount, compareItem);
      }
      public int SortedIndexOfLE(T value, DCompare<T> compareItem)
      {
         return SortUtil.IndexOfLE(myPtrBegin, myPtrBegin + myItemCount, value, compareItem);
      }
      public int SortedIndexOfLE<TX>(TX value, DXCompare<T, TX> compareItem)
      {
         return SortUtil.XIndexOfLE(myPtrBegin, myPtrBegin + myItemCount, value, compareItem);
      }
      public int SortedIndexOfGE(T value, DCompare<T> compareItem)
      {
         return SortUtil.IndexOfGE(myPtrBegin, myPtrBegin + myItemCount, value, compareItem);
      }
      public int SortedIndexOfGE<TX>(TX value, DXCompare<T, TX> compareItem)
      {
         return SortUtil.XIndexOfGE(myPtrBegin, myPtrBegin + myItemCount, value, compareItem);
      }
      public int SortedIndexOfEQ(T value, DCompare<T> compareItem)
      {
         return SortUtil.IndexOfEQ(myPtrBegin, PtrEnd, value, compareItem);
      }
      public int SortedIndexOfEQ<TX>(TX value, DXCompare<T, TX> compareItem)
      {
         return SortUtil.XIndexOfEQ(myPtrBegin, PtrEnd, value, compareItem);
      }
      public bool SortedContains(T item, DCompare<T> compareItem)
      {
         return SortedIndexOfEQ(item, compareItem) >= 0;
      }
      public bool SortedContains<TX>(TX item, DXCompare<T, TX> compareItem)
      {
         return SortedIndexOfEQ(item, compareItem) >= 0;
      }
      public void Sort(DCompare<T> compareItem)
      {
         // The count is passed as an int, unlike the pointer pairs used by the search helpers.
         SortUtil.Sort(myPtrBegin, (int)myItemCount, compareItem);
      }
      public int SortLastItem(DCompare<T> compareItem)
      {
         return SortUtil.SortLastItem(myPtrBegin, PtrEnd, compareItem);
      }

      
      public static int CompareArrays(T[] arr1, T[] arr2)
      {
         // An empty array pins to a null pointer, which gives an empty range.
         fixed(T* p1 = arr1)
         {
            fixed(T*p2 = arr2)
            {
               TRange<T> r1 =new TRange<T>(p1, arr1.Length);
               TRange<T> r2 =new TRange<T>(p2, arr2.Length);
               return r1.Compare(r2);
            }
         }
      }

      public override int GetHashCode()
      {
         // Hashes only the first four bytes of the items, zero-padded; e.g. a two-byte range 01 02
         // gives 513 on a little-endian machine.
         int retVal = 0;
         var tiny = new TRange<Byte>((byte*)myPtrBegin, ByteCount);
         tiny.UncheckedCopyTo((byte*)&retVal, sizeof(int));
         return retVal;
      }
      /// <summary>
      /// Begin pointer and item count; the struct never frees or pins the memory behind them.
      /// </summary>
      T*   myPtrBegin;
      uint myItemCount;
   }
}
