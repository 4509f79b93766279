using System;
using System.Runtime.InteropServices;

namespace CommonUtility
{
    /// <summary>
    /// The native memory that HeapBlock (HeapString, HeapByteArray) keeps its content in, outside
    /// the managed heap. Alloc and ReAlloc return null when the memory cannot be had.
    /// </summary>
    public unsafe class Heap
    {
        public static readonly Heap Instance = new Heap();

        private Heap()
        {
        }

        public void* Alloc(UInt32 size)
        {
            try
            {
                return Marshal.AllocHGlobal((IntPtr)size).ToPointer();
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        /// <summary>On failure the old block stays valid and null is returned.</summary>
        public void* ReAlloc(void* ptr, UInt32 newSize)
        {
            try
            {
                return Marshal.ReAllocHGlobal(new IntPtr(ptr), (IntPtr)newSize).ToPointer();
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        public void Free(void* ptr)
        {
            Marshal.FreeHGlobal(new IntPtr(ptr));
        }
    }

    /// <summary>
    /// The Windows heap functions (kernel32) that HeapAllocTest tries out.
    /// </summary>
    public static unsafe class HeapAllocAPI
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr HeapCreate(uint flOptions, UIntPtr dwInitialSize, UIntPtr dwMaximumSize);

        public static IntPtr HeapCreate(uint flOptions, uint dwInitialSize, uint dwMaximumSize)
        {
            return HeapCreate(flOptions, (UIntPtr)dwInitialSize, (UIntPtr)dwMaximumSize);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern void* HeapAlloc(IntPtr hHeap, uint dwFlags, UIntPtr dwBytes);

        public static void* HeapAlloc(IntPtr hHeap, uint dwFlags, uint dwBytes)
        {
            return HeapAlloc(hHeap, dwFlags, (UIntPtr)dwBytes);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool HeapDestroy(IntPtr hHeap);
    }
}
