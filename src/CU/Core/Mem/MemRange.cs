/*
 * Presents a raw block of memory as a byte range by forwarding every call to a private
 * MemRangeT<byte>, so all offsets and counts here are in bytes. Slicing methods return new
 * MemRange values over the same memory, and no bytes are copied. AsRangeT and FillT reinterpret
 * the same two pointers as a typed range when the caller needs whole elements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CU.Core.Mem
{
    public unsafe struct MemRange
    {
        /// <summary>
        /// Default value: both pointers are null, so IsNull and IsEmpty are both true and Count is
        /// 0.
        /// </summary>
        public static readonly MemRange Null = default;
        
        public MemRange(void* ptrBegin, int byteCount)
        {
            myByteRange = new MemRangeT<byte>((byte*)ptrBegin, byteCount);
        }

        public MemRange(void* ptrBegin, uint byteCount)
        {
            myByteRange = new MemRangeT<byte>((byte*)ptrBegin, byteCount);
        }

        public MemRange(void* ptrBegin, void* ptrEnd)
        {
            myByteRange = new MemRangeT<byte>((byte*)ptrBegin, (byte*)ptrEnd);
        }
        
        private MemRange(in MemRangeT<byte> byteRange)
        {
            myByteRange = byteRange;
        }


        public bool IsNull => myByteRange.IsNull;
        public bool NotNull => myByteRange.NotNull;
        
        public bool IsEmpty => myByteRange.IsEmpty;
        public bool NotEmpty => myByteRange.NotEmpty;

        public void* Begin => myByteRange.PtrBegin;
        public void* End => myByteRange.PtrEnd;
        
        /// <summary>
        /// Casts the raw pointer difference with no empty check, so a range whose end lies 4 bytes
        /// before its begin gives -4 here, while Count gives 0.
        /// </summary>
        public int UncheckedByteCount => myByteRange.UncheckedCount;
        public int Count => myByteRange.Count;
        public int ByteCount => myByteRange.Count;

        public void* Front => myByteRange.PtrFront;
        public void* Back => myByteRange.PtrBack;
        public void* At(int offset) => myByteRange.PtrAt(offset);
        public bool Contains(void* ptr) => myByteRange.ContainsPtr((byte*)ptr);
        public void* SafeAt(int offset) => myByteRange.SafePtrAt(offset);
        public bool ContainsExt(void* ptr) => myByteRange.ContainsPtrExt((byte*)ptr);
        public void* SafeAtExt(int offset) => myByteRange.SafePtrAtExt(offset);
        
        public bool Contains(MemRange other) => myByteRange.Contains(other.myByteRange);

        public MemRange Left(int count) => new(myByteRange.Left(count));
        public MemRange Right(int count) => new(myByteRange.Right(count));

        public MemRange Mid(int from, int count) => new(myByteRange.Mid(from, count));
        public MemRange Mid(int from) => new(myByteRange.Mid(from));
        
        public MemRange TrimLeft(int count) => new(myByteRange.TrimLeft(count));
        public MemRange TrimRight(int count) => new(myByteRange.TrimRight(count));

        /// <summary>
        /// Copies at most dstMaxByteCount bytes and returns how many were copied; overlapping
        /// source and destination are handled by the typed copy.
        /// </summary>
        public int CopyTo(void* dst, int dstMaxByteCount) => myByteRange.CopyTo((byte*)dst, dstMaxByteCount);
        /// <summary>
        /// Passes the range's own size as the limit, so the whole range is always copied; the
        /// destination must have room for ByteCount bytes.
        /// </summary>
        public int UncheckedCopyTo(void* dst) => myByteRange.CopyTo((byte*)dst, myByteRange.Count);
        
        public void Reverse() => myByteRange.Reverse();
        
        public int CompareTo(MemRange other) => myByteRange.CompareTo(other.myByteRange);
        public bool Equals(MemRange other) => myByteRange.Equals(other.myByteRange);

        /// <summary>
        /// Pointer arithmetic on T divides the byte span by sizeof(T); a 12-byte range viewed as
        /// int gives Count 3.
        /// </summary>
        public MemRangeT<T> AsRangeT<T>() where T : unmanaged => new MemRangeT<T>((T*)this.Begin, (T*)this.End);
        
        public void Fill(byte value) => myByteRange.Fill(value);
        public void FillT<T>(T value) where T : unmanaged => AsRangeT<T>().Fill(value);
        
        private MemRangeT<byte> myByteRange;
    }
}
