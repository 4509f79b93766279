/*
 * Exercises the native heap wrappers by hand. Test, the only public entry point, runs only Test3,
 * which fills and then clears HeapString objects. Test1 and Test2 call HeapAllocAPI directly on a
 * small private heap.
 */
using System;

namespace CommonUtility
{
    public class HeapAllocTest
    {
        public static void Test()
        {
            Test3();

            return;
        }

        static void Test1()
        {
            unsafe
            {
                // Allocates 200-byte blocks in a loop until HeapAlloc returns null, counting the
                // successes in i. HeapDestroy then releases the whole heap, together with every
                // block taken from it.
                IntPtr hHeap = HeapAllocAPI.HeapCreate(0, 0x400, 0x2800);

                int i = 0;
                while (true)
                {
                    void* ptr = HeapAllocAPI.HeapAlloc(hHeap, 0x00000000, 200);

                    if (ptr == null)
                    {
                        // out of memory
                        break;
                    }

                    i++;
                }

                HeapAllocAPI.HeapDestroy(hHeap);
            }
        }

        static void Test2()
        {
            unsafe
            {
                // reserves 10K bytes of address space, and then commits 1K
                IntPtr hHeap = HeapAllocAPI.HeapCreate(0, 0x400, 0x2800);

                {
                    // Allocate 8 bytes heap memory
                    string srcStr = "ABCDEFGH";
                    byte[] srcBuf = System.Text.Encoding.ASCII.GetBytes(srcStr);

                    // The block is exactly srcBuf.Length (8) bytes, so the copy loop fills it
                    // completely. The read loop then returns the same 8 bytes, which makes retStr
                    // equal to srcStr.
                    byte* ptr = (byte*)(HeapAllocAPI.HeapAlloc(hHeap, 0x00000000, (uint)(srcBuf.Length)));

                    byte* p = ptr;
                    foreach (byte b in srcBuf)
                    {
                        *p = b;

                        p++;
                    }

                    byte[] tmp = new byte[srcBuf.Length];
                    p = ptr;
                    for (int i = 0; i < srcBuf.Length; i++)
                    {
                        tmp[i] = *p;
                        p++;
                    }

                    string retStr = System.Text.Encoding.ASCII.GetString(tmp);
                }
            }
        }

        static void Test3()
        {
            int len = 100;

            HeapString[] heaps = new HeapString[len];
            for (int i = 0; i < len; i++)
            {
                heaps[i] = new HeapString(i.ToString());
            }

            // Setting Content to null disposes each string's heap block, so every one of the 100
            // allocations made in the first loop is freed here.
            for (int i = 0; i < len; i++)
            {
                heaps[i].Content = null;
            }
        }
    }
}
