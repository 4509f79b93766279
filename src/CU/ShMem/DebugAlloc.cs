using System;
using System.Collections.Generic;

namespace CU.ShMem
{
    /// <summary>
    /// Debug record of the blocks TAllocMonitor was told about, kept per thread like the monitor.
    /// </summary>
    internal static unsafe class DebugAlloc
    {
        [ThreadStatic]
        private static HashSet<IntPtr> ourBlocks;

        public static void AddBlock(FlatBlock* blk)
        {
            (ourBlocks ??= new HashSet<IntPtr>()).Add((IntPtr)blk);
        }
    }
}
