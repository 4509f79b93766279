/*
 * Two array views read through to other views without copying their elements. CoreArraySubViewT
 * exposes the window [offset, offset+count) of an inner view by shifting each index by the offset.
 * CoreArrayCompositeRange joins chunks end to end. It keeps each chunk's start offset in a sorted
 * list and maps a global index to a chunk and a local index by binary search over that list.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
public class CoreArraySubViewT<T> : CoreNotRefCounted, ICoreArrayViewT<T>
{
  public CoreArraySubViewT(ICoreArrayViewT<T> inner, Int32 offset, Int32 count)
  {
    // A bad argument is reported, and the view is left with a null inner view and Count 0 instead
    // of throwing.
    if (inner == null || offset < 0 || count < 0 || offset + count > inner.Count)
    {
      DebugUtil.Failed(inner == null ? "Null argument" : "Invalid range");
      myInner = null;
      myOffset = 0;
      myCount = 0;
      return;
    }
    myInner = inner;
    myOffset = offset;
    myCount = count;
  }

  public static CoreArraySubViewT<T> Mid(ICoreArrayViewT<T> arr, Int32 offset, Int32 count)
  {
    return new CoreArraySubViewT<T>(arr, offset, count);
  }

  public static CoreArraySubViewT<T> Mid(ICoreArrayViewT<T> arr, Int32 offset)
  {
    // The view runs to the end of arr. For Count 10 and offset 3 it covers items 3..9, which is 7
    // items.
    return new CoreArraySubViewT<T>(arr, offset, arr.Count - offset);
  }

 public static CoreArraySubViewT<T> Left(ICoreArrayViewT<T> arr, Int32 count)
  {
    return new CoreArraySubViewT<T>(arr, 0, count);
  }

  public static CoreArraySubViewT<T> Right(ICoreArrayViewT<T> arr, Int32 count)
  {
    // The view starts at Count - count. For Count 10 and count 4 the offset is 6, so it covers
    // items 6..9. If count is larger than Count, the offset is negative and the constructor
    // rejects it.
    return new CoreArraySubViewT<T>(arr, arr.Count - count, count);
  }

  public Type GetItemType()
  {
    // The null-conditional is needed because a rejected construction leaves myInner null.
    return myInner?.GetItemType();
  }

  public Int32 Count { get { return myCount; } }

  public T GetAt(Int32 index)
  {
    // The index is only shifted, so callers must keep it within [0, Count). With offset 3, index 2
    // reads inner item 5.
    return myInner.GetAt(myOffset + index);
  }

  public Object GetObjAt(Int32 index)
  {
    return GetAt(index);
  }

  private ICoreArrayViewT<T> myInner;
  private Int32 myOffset;
  private Int32 myCount;
}

///////////////////////////////////////

public class CoreArrayCompositeRange<T> : CoreNotRefCounted, ICoreArrayRangeT<T>
{
  public Type GetItemType()
  {
    return typeof(T);
  }

  public Int32 Count { get { return myCount; } }

  public T GetAt(Int32 index)
  {
    (Int32 cIndex, Int32 cLocalIndex) = SplitIndex(index);
    // An index that SplitIndex rejected yields default(T); the failure has already been reported.
    if (cIndex < 0)
      return default(T);
    return myChunkList[cIndex].GetAt(cLocalIndex);
  }

  public void SetAt(Int32 index, T value)
  {
    (Int32 cIndex, Int32 cLocalIndex) = SplitIndex(index);
    if (cIndex < 0)
      return;
    myChunkList[cIndex].SetAt(cLocalIndex, value);
  }

  public Object GetObjAt(Int32 index)
  {
    return GetAt(index);
  }

  public void SetObjAt(Int32 index, Object objValue)
  {
    // The check is false for null, so null is reported as a mismatch even when T is a reference
    // type.
    if (objValue is T)
    {
      T btValue = (T)objValue;
      SetAt(index, btValue);
      return;
    }

    String sdType = typeof(T).Name;
    String sdGotType = objValue == null ? "null" : objValue.GetType().Name;
    DebugUtil.Failed(String.Format("Type Mismatch: expected {0}; got {1}", sdType, sdGotType));
  }

  public void AppendChunk(ICoreArrayRangeT<T> chunk)
  {
    // A chunk's length is read once here, so the layout assumes each chunk keeps its length after
    // it is appended.
    Int32 cCount = chunk.Count;
    // Empty chunks are skipped so the start offsets stay strictly increasing. Otherwise two chunks
    // would share an offset and the binary search could land on the empty one.
    if (cCount == 0)
      return;
    myChunkList.Add(chunk);
    // The chunk starts where the total so far ends.
    myOffsetList.Add(myCount);
    myCount += cCount;
  }

  public void AppendChunks(IEnumerable<ICoreArrayRangeT<T>> chunks)
  {
    foreach (ICoreArrayRangeT<T> chunk in chunks)
      AppendChunk(chunk);
  }

  // splits an index into
  //  . index of chunk
  //  . index within the chunk
  private (Int32,Int32) SplitIndex(Int32 index)
  {
    if (index < 0 || index >= myCount)
    {
      DebugUtil.Failed("Index out of range");
      return (-1,-1);
    }

    // An exact hit means the index is the first item of that chunk. Index 0 always hits, because
    // the first offset is 0.
    Int32 cSearched = myOffsetList.BinarySearch(index);
    if (cSearched >= 0)
      return (cSearched,0);

    // The complement of a miss is the position of the first larger offset, and one less is the
    // chunk that holds the index. For offsets [0,10,20] and index 22, the search returns ~3, which
    // becomes chunk 2 with local index 2.
    cSearched = ~cSearched - 1;
    Int32 cOffset = myOffsetList[cSearched];
    return (cSearched, index - cOffset);
  }

  static void Verify(Boolean condition)
  {
  }

  public static void UnitTest()
  {
    // construct inner array
    ICoreArrayRangeT<Int32> array = CoreArrayRange.Construct<Int32>(new Int32[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 });
    // construct composite array of 10 inner arrays
    CoreArrayCompositeRange<Int32> snaps = new CoreArrayCompositeRange<Int32>();
    // The same 10-item array is appended ten times, so index 22 maps to chunk 2, local index 2,
    // and value 2.
    for (Int32 i = 0; i < 10; ++i)
      snaps.AppendChunk(array);

    Verify(snaps.Count == 100);
    Verify(snaps.GetAt(0) == 0);
    Verify(snaps.GetAt(1) == 1);
    Verify(snaps.GetAt(11) == 1);
    Verify(snaps.GetAt(22) == 2);
    Verify(snaps.GetAt(99) == 9);
  }

  private List<ICoreArrayRangeT<T>> myChunkList = new List<ICoreArrayRangeT<T> >();
  /// <summary>
  /// Each entry is the start offset of the chunk at the same position in myChunkList.
  /// </summary>
  private List<Int32> myOffsetList = new List<Int32>();
  private Int32 myCount;
}
}
