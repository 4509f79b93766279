/*
 * Stores a string in shared memory as a 4-byte byte count followed by its UTF-8 bytes. Construct
 * allocates exactly the needed size, stamps the String type id and writes the text. The Try and
 * Safe helpers check type and space, then call the unchecked Write and Read.
 */
using System;
using System.Text;

namespace CU.Core.Mem
{
    public class MemStringType : MemValueTypeBase<string>
    {
        private const ushort TypeID = MemTypeID.String;
        private const uint StrHeaderSize = 4; // MemString : MemComposite { byteCount: int };

        private static Lazy<MemStringType> ourInstance = new Lazy<MemStringType>();

        public MemStringType() : base(TypeID)
        {
        }

        public override MemPtr Construct() => MemPtr.Null;

        public override MemPtr Construct(string s)
        {
            if (s == null)
            {
                return MemPtr.Null;
            }

            // Example: "abc" is 3 UTF-8 bytes, so 3 + 4 = 7 bytes are allocated.
            var ptr = MemPtr.AllocOrThrow(DataSizeFor(s));
            ptr.SetTypeInfo(TypeID, HasDestructor);
            Write(ptr, s);
            return ptr;
        }

        public override bool TryWriteValue(MemPtr dstPtr, string value) => TryWrite(dstPtr, value);

        public override bool TryGetValue(MemPtr src, out string value) => TryRead(src, out value);

        public static uint ByteCountFor(string s) => (uint) Encoding.UTF8.GetByteCount(s);
        public static uint DataSizeFor(string s) => ByteCountFor(s) + StrHeaderSize;

        /// <summary>
        /// A null string is never writable; space and type are judged by MemPtr.CanWrite.
        /// </summary>
        public static bool CanWrite(MemPtr ptr, string s) => s != null && ptr.CanWrite(DataSizeFor(s), TypeID);

        public static unsafe void Write(MemPtr ptr, string s)
        {
            fixed (char* pChars = s)
            {
                // Encoding is limited to DataCapacity minus the header, and the byte count
                // actually written is then stored in the header.
                var pData = (byte*) ptr.DataPtrAt(StrHeaderSize);
                var count = ptr.DataCapacity - StrHeaderSize;
                var len = (uint) Encoding.UTF8.GetBytes(pChars, s.Length, pData, (int) count);
                *(int*) ptr.DataPtr = (int) len; // MemString.byteCount is the first int
            }
        }

        public static bool TryWrite(MemPtr ptr, string s)
        {
            if (!CanWrite(ptr, s))
            {
                return false;
            }

            Write(ptr, s);
            return true;
        }

        /// <summary>
        /// Only a non-null pointer tagged with the String id is readable.
        /// </summary>
        public static bool CanRead(MemPtr ptr) => ptr.NotNull && ptr.TypeID == TypeID;

        /// <summary>
        /// No checks here: the pointer must already pass CanRead.
        /// </summary>
        public static unsafe string Read(MemPtr ptr)
        {
            var pData = (byte*) ptr.DataPtrAt(StrHeaderSize);
            var len = *(uint*) ptr.DataPtr;
            return Encoding.UTF8.GetString(pData, (int) len);
        }

        public static bool TryRead(MemPtr ptr, out string s)
        {
            if (!CanRead(ptr))
            {
                s = null;
                return false;
            }
            else
            {
                s = Read(ptr);
                return true;
            }
        }

        public static bool SafeWrite(MemPtr ptr, string s) => TryWrite(ptr, s);

        public static string SafeRead(MemPtr ptr) => CanRead(ptr) ? Read(ptr) : null;


        public static MemStringType Instance => ourInstance.Value;
    }

    internal struct MemStringView
    {
        private MemPtr myPtr;

        public MemStringView(MemPtr ptr)
        {
            // A pointer that is not a readable string is replaced with null, so Value then yields
            // null.
            myPtr = MemStringType.CanRead(ptr) ? ptr : MemPtr.Null;
        }

        public MemStringView(MemHandle h) : this(new MemPtr(h))
        {
        }

        public bool IsNull => myPtr.IsNull;
        public bool NotNull => myPtr.NotNull;
        public string Value => MemStringType.SafeRead(myPtr);
    }
}
