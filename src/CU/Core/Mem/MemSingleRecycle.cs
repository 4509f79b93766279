/*
 * Keeps released MemBlocks in a singly linked free list whose next pointer is stored in each
 * block's own data area, so no extra memory is needed; Free pushes a block and clears InUse, while
 * Alloc pops the most recent one, marks it in use with a reference count of 1, and returns null
 * when the list is empty.
 */
namespace CU.Core.Mem {

  internal class MemSingleRecycle
  {
    public unsafe void Free(MemBlock* blk) {
      if ((void*) blk == null) {
        DebugUtil.Failed("Releasing null blk");
        return;
      }
      blk->InUse = false;
      setNext(blk, myHead);
      myHead = blk;
      myCount++;
    }

    public unsafe MemBlock* Alloc() {
      var blk = myHead;
      if ((void*) blk != null) {
        blk->InUse = true;
        MemBlock.SetRefCount(blk, 1);
        --myCount;
        if (myCount == 0) {
          myHead = null;
        }
        else {
          myHead = getNext(myHead);
        }
      }

      return blk;
    }

    /// <summary>
    /// Drops the list without touching the blocks themselves.
    /// </summary>
    public unsafe void Reset() {
      myHead = null;
      myCount = 0;
    }

    public int Count { get { return myCount; } }

    private static unsafe MemBlock* getNext(MemBlock* blk) {
      var pNext = (MemBlock**) MemBlock.GetDataPtr(blk);
      return *pNext;
    }
    private static unsafe void setNext(MemBlock* blk, MemBlock* next) {
      var pNext = (MemBlock**) MemBlock.GetDataPtr(blk);
      *pNext = next;
    }

    private unsafe MemBlock* myHead = null;

    private int myCount = 0;
  }
}
