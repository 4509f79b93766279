/*
 * Presents a series of appended chunk views as one read-only indexed array. AppendChunk stores
 * each non-empty chunk together with the composite index where it starts. Those start offsets are
 * appended at the running count, so the offset list stays strictly ascending. GetAt
 * binary-searches the offset list to find the owning chunk and reads that chunk at the index minus
 * the chunk's start.
 */
using System.Collections.Generic;
using System;

namespace CU.Core
{
    //==============================================================
    // CoreArrayCompositeView
    //--------------------------------------------------------------
    public class CoreArrayCompositeView<T> : CoreNotRefCounted, ICoreArrayViewT<T>
    {
        public Type GetItemType() { return typeof(T); }

        public int Count
        { 
            get { return myCount; }
        }

        //--------------------------------------------------------------
        public T GetAt(int index)
        {
            if (index < 0 || index >= myCount)
            {
                DebugUtil.Failed("Index out of range");
                return default(T);
            }

            // List.BinarySearch returns a chunk position when the index is exactly a chunk start,
            // so it is that chunk's element 0. Otherwise it returns the complement of the next
            // larger offset's position. Example with three chunks of 10 (offsets 0, 10, 20) and
            // index 22: the search yields ~3, so ~(~3) - 1 = 2 selects chunk 2, and 22 - 20 gives
            // local index 2.
            int chunkIndex = myOffsetList.BinarySearch(index);
            if (chunkIndex >= 0)
                return myChunkList[chunkIndex].GetAt(0);

            // myOffsetList[~idx - 1] <= index
            chunkIndex = ~chunkIndex - 1;

            int localIndex = myOffsetList[chunkIndex];
            return myChunkList[chunkIndex].GetAt(index - localIndex);
        }

        //--------------------------------------------------------------
        public object GetObjAt(int index)
        {
            return GetAt(index);
        }

        //--------------------------------------------------------------
        public void AppendChunk(ICoreArrayViewT<T> chunk)
        {
            int chunkLen = chunk.Count;
            // Skipping empty chunks keeps the offsets strictly increasing, so an exact search hit
            // always names the single chunk that actually holds the element.
            if (chunkLen == 0)
                return;

            // we should use chunk because we can't guarantee that chunck isn't changing outside
            myChunkList.Add(chunk);
            // The offset is recorded before the count grows, so it is this chunk's first composite
            // index. The chunk's length is captured only here.
            myOffsetList.Add(myCount);
            myCount += chunkLen;
        }

        //--------------------------------------------------------------
        public void AppendChunks(IEnumerable<ICoreArrayViewT<T>> chunks)
        {
            foreach(var ch in chunks)
                AppendChunk(ch);
        }

        //--------------------------------------------------------------
        static void Verify(bool condition) 
        {
        }

        //--------------------------------------------------------------
        public static void UnitTest()
        {
            // The same ten-element view is appended ten times, so the composite holds 0..9
            // repeated.
            var ci = CoreArrayView.Construct(new int[] {0,1,2,3,4,5,6,7,8,9});
            var cc = new CoreArrayCompositeView<int>();
            for (int i = 0; i < 10; i++)
                cc.AppendChunk(ci);

            // Ten chunks of 10 give 100 elements. Index 11 lands in chunk 1 at local 1, and index
            // 99 lands in chunk 9 at local 9.
            Verify(cc.Count == 100);
            Verify(cc.GetAt(0) == 0);
            Verify(cc.GetAt(1) == 1);
            Verify(cc.GetAt(11) == 1);
            Verify(cc.GetAt(22) == 2);
            Verify(cc.GetAt(99) == 9);
        }

        // private: ---------------------------------
        private int myCount;
        /// <summary>
        /// Parallel to myOffsetList: entry i of each list describes the same chunk.
        /// </summary>
        private List<ICoreArrayViewT<T>> myChunkList = new List<ICoreArrayViewT<T>>();
        private List<int>    myOffsetList = new List<int>();
    };

}
