/*
 * Provides views over UTF-8 byte ranges and UTF-16 char ranges held behind raw pointers, and
 * helpers that compare such ranges with each other or with managed strings and turn them into
 * strings. FlatAStringView and FlatWStringView each wrap one TRange and pass comparisons to
 * FlatStringUtil, which hands the begin and end pointers to UtfUtil. The memory a view points at
 * must stay valid for as long as the view is used.
 */
using System;
using System.Text;
using CU.Utf;

namespace CU.ShMem {

    internal struct FlatStringUtil {

        /// <summary>
        /// Handles ranges of different code unit types, e.g. UTF-8 bytes against UTF-16 chars, by
        /// passing both pointer pairs to UtfUtil.
        /// </summary>
        public static unsafe bool IsEqual<T1, T2>(TRange<T1> r1, TRange<T2> r2, bool ignoreCase)
            where T1 : unmanaged
            where T2 : unmanaged
        {
            return UtfUtil.IsEqual<T1, T2>(r1.PtrBegin, r1.PtrEnd, r2.PtrBegin, r2.PtrEnd, ignoreCase);
        }

        public static unsafe bool IsEqual<T>(TRange<T> r1, string s, bool ignoreCase)
            where T : unmanaged 
        {
            return UtfUtil.IsEqual<T>(r1.PtrBegin, r1.PtrEnd, s, ignoreCase);
        }

        public static unsafe bool IsEqual<T>(string s, TRange<T> r1, bool ignoreCase)
            where T : unmanaged
        {
            // Puts the range first in the UtfUtil call, which makes no difference for an equality
            // test.
            return UtfUtil.IsEqual<T>(r1.PtrBegin, r1.PtrEnd, s, ignoreCase);
        }

        public static unsafe int Compare<T1, T2>(TRange<T1> r1, TRange<T2> r2, bool ignoreCase)
            where T1 : unmanaged
            where T2 : unmanaged
        {
            return UtfUtil.Compare<T1, T2>(r1.PtrBegin, r1.PtrEnd, r2.PtrBegin, r2.PtrEnd, ignoreCase);
        }

        public static unsafe int Compare<T>(TRange<T> r1, string s, bool ignoreCase)
            where T : unmanaged
        {
            return UtfUtil.Compare<T>(r1.PtrBegin, r1.PtrEnd, s, ignoreCase);
        }

        public static unsafe int Compare<T>(string s, TRange<T> r1, bool ignoreCase)
            where T : unmanaged
        {
            // Keeps the string first here, unlike IsEqual, so the sign of the result follows the
            // caller's argument order.
            return UtfUtil.Compare<T>(s, r1.PtrBegin, r1.PtrEnd, ignoreCase);
        }

        public static unsafe string GetString(TRange<byte> range) {
            // A null range yields null, while an empty one yields an empty string; Count is cast
            // to int, so it must fit in an int.
            if(range.IsNull) return null;
            return System.Text.Encoding.UTF8.GetString(range.PtrBegin, (int)range.Count);
        }

        public static unsafe string GetString(TRange<char> range) {
            if(range.IsNull) return null;
            return new string(range.PtrBegin, 0, (int)range.Count);
        }
    }

    /// <summary>
    /// Reads its byte range as UTF-8 text; Count, ByteAt and CharAt work in bytes, not characters.
    /// </summary>
    internal struct FlatAStringView {
        TRange<byte> myRange;
        public unsafe FlatAStringView(byte* ptrBegin, uint count) {
            myRange = new TRange<byte>(ptrBegin, count);
        }
        public unsafe FlatAStringView(byte* ptrBegin, byte* ptrEnd) {
            myRange = new TRange<byte>(ptrBegin, ptrEnd);
        }
        /// <summary>
        /// Takes over other's range, so both views address the same memory.
        /// </summary>
        public FlatAStringView(FlatAStringView other) {
            myRange = other.myRange;
        }

        public unsafe void Link(byte* ptr, uint count) { myRange.Link(ptr, count); }
        public unsafe void Link(byte* ptrBegin, byte* ptrEnd) { myRange.Link(ptrBegin, ptrEnd); }
        public void Link(FlatAStringView other) { myRange.Link(other.myRange); }

        public void Unlink() { myRange.Unlink(); }

        public bool IsNull { get { return myRange.IsNull; } }
        public bool IsEmpty { get { return myRange.IsEmpty; } }
        public uint Count { get { return myRange.Count; } }
        public unsafe byte* PtrBegin { get { return myRange.PtrBegin; } }
        public unsafe byte* PtrEnd { get { return myRange.PtrEnd; } }
        public TRange<byte> ToRange() { return myRange; }

        public override unsafe string ToString() { 
            return IsNull ? null : Encoding.UTF8.GetString(myRange.PtrBegin, (int)myRange.Count);
        }

        public unsafe byte ByteAt(uint index) { return *myRange.PtrAt(index); }
        /// <summary>
        /// Widens the single byte at index to char; the bytes of a multi-byte UTF-8 sequence come
        /// back one at a time, undecoded.
        /// </summary>
        public unsafe char CharAt(uint index) { return (char)*myRange.PtrAt(index); }

        public bool IsEqualTo(FlatAStringView other, bool ignoreCase) {
            return FlatStringUtil.IsEqual(myRange, other.myRange, ignoreCase);
        }

        public bool IsEqualTo(FlatWStringView other, bool ignoreCase) {
            // Compares bytes with chars through the mixed-type overload, without building a
            // string.
            return FlatStringUtil.IsEqual(myRange, other.ToRange(), ignoreCase);
        }

        public unsafe bool IsEqualTo(string s, bool ignoreCase) {
            // s must not be null, since s.Length is read; the pinned pointer is valid only inside
            // the fixed block, where the comparison finishes.
            fixed(char* pChar = s) {
                var r = new TRange<char>(pChar, (uint)s.Length);
                return FlatStringUtil.IsEqual(myRange, r, ignoreCase);
            }
        }
    }

    /// <summary>
    /// UTF-16 counterpart of FlatAStringView; Count and indexes are in chars.
    /// </summary>
    internal struct FlatWStringView {
        TRange<char> myRange;
        public unsafe FlatWStringView(char* ptrBegin, uint count) {
            myRange = new TRange<char>(ptrBegin, count);
        }
        public unsafe FlatWStringView(char* ptrBegin, char* ptrEnd) {
            myRange = new TRange<char>(ptrBegin, ptrEnd);
        }
        public FlatWStringView(FlatWStringView other) {
            myRange = other.myRange;
        }

        public unsafe void Link(char* ptr, uint count) { myRange.Link(ptr, count); }
        public unsafe void Link(char* ptrBegin, char* ptrEnd) { myRange.Link(ptrBegin, ptrEnd); }
        public void Link(FlatWStringView other) { myRange.Link(other.myRange); }

        public void Unlink() { myRange.Unlink(); }

        public bool IsNull { get { return myRange.IsNull; } }
        public bool IsEmpty { get { return myRange.IsEmpty; } }
        public uint Count { get { return myRange.Count; } }
        public unsafe char* PtrBegin { get { return myRange.PtrBegin; } }
        public unsafe char* PtrEnd { get { return myRange.PtrEnd; } }
        public TRange<char> ToRange() { return myRange; }

        public override unsafe string ToString() { 
            return IsNull ? null : new string(myRange.PtrBegin, 0, (int)myRange.Count);
        }

        /// <summary>
        /// Keeps only the low 8 bits of the char, e.g. U+0141 gives 0x41.
        /// </summary>
        public unsafe byte ByteAt(uint index) { return (byte)*myRange.PtrAt(index); }

        public unsafe char CharAt(uint index) { return *myRange.PtrAt(index); }

        public bool IsEqualTo(FlatWStringView other, bool ignoreCase) {
            return FlatStringUtil.IsEqual(myRange, other.myRange, ignoreCase);
        }

        public bool IsEqualTo(FlatAStringView other, bool ignoreCase) {
            return FlatStringUtil.IsEqual(myRange, other.ToRange(), ignoreCase);
        }

        public unsafe bool IsEqualTo(string s, bool ignoreCase) {
            // As in FlatAStringView, s must not be null, and the pin lasts only for the
            // comparison.
            fixed(char* pChar = s) {
                var r = new TRange<char>(pChar, (uint)s.Length);
                return FlatStringUtil.IsEqual(myRange, r, ignoreCase);
            }
        }
    }   
}
