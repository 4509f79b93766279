/*
 * Owns one block from Heap.Instance: the constructor allocates it, ReAlloc may move it, and
 * Dispose or the finalizer frees it through clear. clear nulls the pointer, so a second release
 * does nothing.
 */
using System;

namespace CommonUtility
{
    public class HeapBlock : IDisposable
    {
        public HeapBlock(UInt32 size)
        {
            unsafe
            {
                myPtr = Heap.Instance.Alloc(size);
            }
        }

        ~HeapBlock()
        {
            clear();
        }

        public bool ReAlloc(UInt32 newSize)
        {
            unsafe
            {
                void* ptr = Heap.Instance.ReAlloc(myPtr, newSize);
                // On failure the old pointer is kept unchanged and still owned, and false is
                // returned.
                if (ptr == null)
                {
                    return false;
                }
                myPtr = ptr;
            }

            return true;
        }

        public void Dispose()
        {
            clear();
        }

        public unsafe void* Ptr
        {
            get
            {
                return myPtr;
            }
        }

        private unsafe void clear()
        {
            if (myPtr != null)
            {
                Heap.Instance.Free(myPtr);
                myPtr = null;
            }
        }

        private unsafe void* myPtr = null;
    }
}
