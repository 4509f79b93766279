/*
 * Stores a byte array outside the managed heap, in a HeapBlock laid out as a 4-byte big-endian
 * length followed by the bytes. Setting Content frees any old block, allocates length + 4 bytes,
 * and writes the prefix and then the data. Reading Content copies the bytes back into a new
 * managed array each time, while Length reads only the prefix. A null value, disposal or a failed
 * allocation all leave no block, and IsNull reports that. Serialization round-trips through the
 * Content property.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace CommonUtility
{
    [Serializable]
    public class HeapByteArray : IDisposable, ISerializable
    {
        public HeapByteArray()
        {
            Content = null;
        }

        public HeapByteArray(byte[] bArray)
        {
            Content = bArray;
        }

        #region Serialization
        public HeapByteArray(SerializationInfo info, StreamingContext context)
        {
            object storedContent = info.GetValue("Content", typeof(byte[]));
            // A stored null leaves myHeapBlock at its initial null, so the object comes back empty
            // rather than holding a zero-length array.
            if (storedContent != null)
            {
                Content = storedContent as byte[];
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Param.NotNull(info, context);

            byte[] c = Content;

            info.AddValue("Content", Content);
        }
        #endregion

        public void Dispose()
        {
            Content = null;
        }

        public byte[] Content
        {
            get
            {
                if (myHeapBlock == null)
                {
                    return null;
                }

                unsafe
                {
                    return read(myHeapBlock.Ptr);
                }
            }
            
            [ParametersChecked]
            set
            {
                if (myHeapBlock != null)
                {
                    // The old block is released before anything else, so assigning null just frees
                    // it, and a new value never shares memory with the previous one.
                    myHeapBlock.Dispose();
                    myHeapBlock = null;
                }

                if (value == null)
                {
                    return;
                }

                myHeapBlock = new HeapBlock((UInt32)(calcBufferSize(value)));
                unsafe
                {
                    // When Heap cannot allocate, the block is dropped and the object reads as
                    // null. The assignment does not throw.
                    if ((IntPtr)(myHeapBlock.Ptr) == IntPtr.Zero)
                    {
                        // no memory
                        myHeapBlock.Dispose();
                        myHeapBlock = null;
                        return;
                    }

                    write(myHeapBlock.Ptr, value);
                }
            }
        }

        public int Length
        {
            get
            {
                if (myHeapBlock == null)
                {
                    return 0;
                }

                unsafe
                {
                    return readLength(myHeapBlock.Ptr);
                }
            }
        }

        public bool IsNull
        {
            get { return (myHeapBlock == null); }
        }

        /// <summary>
        /// Big-endian split in which the least significant byte fills the last slot. For example,
        /// 300 gives {0, 0, 1, 44}, because 300 % 256 = 44 and 300 / 256 = 1.
        /// </summary>
        private byte[] splitInt(int val)
        {
            byte[] ret = new byte[BYTES_IN_INT];
            for (int i = BYTES_IN_INT - 1; i >= 0; i--)
            {
                ret[i] = (byte)(val % BYTE_MOD);
                val /= BYTE_MOD;
            }

            return ret;
        }

        /// <summary>
        /// Inverse of splitInt: each byte shifts the running value left by one byte, so {0, 0, 1,
        /// 44} gives (1 * 256) + 44 = 300.
        /// </summary>
        private int composeInt(byte[] b)
        {
            int ret = 0;
            for (int i = 0; i < BYTES_IN_INT; i++)
            {
                ret *= BYTE_MOD;
                ret += b[i];
            }

            return ret;
        }

        private int calcBufferSize(byte[] b)
        {
            if (b == null)
            {
                return 0;
            }

            return (b.Length + BYTES_IN_INT);
        }

        private unsafe void write(void* ptr, byte[] content)
        {
            byte* p = (byte*)ptr;

            // first 4 bytes is length
            byte[] lenBytes = splitInt(content.Length);
            foreach (byte lb in lenBytes)
            {
                *p = lb;

                p++;
            }

            // then content
            for (int i = 0; i < content.Length; i++)
            {
                byte c = content[i];

                *p = c;

                p++;
            }
        }

        private unsafe byte[] read(void* ptr)
        {
            byte* p = (byte*)ptr;

            byte[] lenBytes = new byte[BYTES_IN_INT];

            // first 4 bytes is length
            for (int i = 0; i < lenBytes.Length; i++)
            {
                lenBytes[i] = *p++;
            }

            int len = composeInt(lenBytes);

            // then content
            byte[] content = new byte[len];
            // Fills a fresh array, so a caller changing the returned bytes does not alter the heap
            // block.
            for (int i = 0; i < len; i++)
            {
                content[i] = *p++;
            }

            return content;
        }

        private unsafe int readLength(void* ptr)
        {
            byte* p = (byte*)ptr;

            byte[] lenBytes = new byte[BYTES_IN_INT];

            // first 4 bytes is length
            for (int i = 0; i < lenBytes.Length; i++)
            {
                lenBytes[i] = *p++;
            }

            return composeInt(lenBytes);
        }

        const int BYTES_IN_INT = 4;

        const int BYTE_MOD = 0x100; // 256

        HeapBlock myHeapBlock = null;
    }
}
