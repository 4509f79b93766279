/*
 * Compares, tests for equality, sizes and copies text held as UTF-8 bytes, UTF-16LE chars or raw
 * 32-bit code points, choosing the encoding from the element size alone. Each operation pulls code
 * points through a reader, and copies also push them through a writer, so mixed encodings are
 * compared or converted directly. A code point of 0 ends a stream. The string overloads pin the
 * string and treat it as UTF-16LE.
 */
namespace CU.Utf
{
    public unsafe struct UtfUtil
    {
        /// <summary>
        /// Orders by raw code point value. When the second stream ends, the result is 1 if the
        /// first still has text, else 0. If the first ends first, its 0 is below any code and gives
        /// -1, so ab vs abc is -1 and abc vs ab is 1.
        /// </summary>
        public static int CompareCS(IUtfCodePointReader rd1, IUtfCodePointReader rd2)
        {
            uint code1, code2;
            do
            {
                code1 = rd1.Read();
                code2 = rd2.Read();
                if (code2 == 0) return (code1 != 0) ? 1 : 0;
            } while (code1 == code2);
            return (code1 > code2) ? 1 : -1;
        }

        public static int CompareCI(IUtfCodePointReader rd1, IUtfCodePointReader rd2)
        {
            uint code1, code2;
            do
            {
                // Compares upper-cased code points, so case differences do not affect the order.
                code1 = rd1.ReadUpper();
                code2 = rd2.ReadUpper();
                if (code2 == 0) return (code1 != 0) ? 1 : 0;
            } while (code1 == code2);
            return (code1 > code2) ? 1 : -1;
        }

        public static int Compare(IUtfCodePointReader rd1, IUtfCodePointReader rd2, bool ignoreCase)
        {
            return ignoreCase ? CompareCI(rd1, rd2) : CompareCS(rd1, rd2);
        }

        /// <summary>
        /// Stops at the first difference or when the first stream ends. The strings are equal only
        /// if both streams ended together.
        /// </summary>
        public static bool IsEqualCS(IUtfCodePointReader rd1, IUtfCodePointReader rd2)
        {
            uint code1, code2;
            do
            {
                code1 = rd1.Read();
                code2 = rd2.Read();
            } while (code1 != 0 && code1 == code2);
            return code1 == code2;
        }

        public static bool IsEqualCI(IUtfCodePointReader rd1, IUtfCodePointReader rd2)
        {
            uint code1, code2;
            do
            {
                code1 = rd1.ReadUpper();
                code2 = rd2.ReadUpper();
            } while (code1 != 0 && code1 == code2);
            return code1 == code2;
        }

        public static bool IsEqual(IUtfCodePointReader rd1, IUtfCodePointReader rd2, bool ignoreCase)
        {
            return ignoreCase ? IsEqualCI(rd1, rd2) : IsEqualCS(rd1, rd2);
        }

        public static IUtfCodePointReader GetReader<T>(T* ptr, T* ptrEnd) where T : unmanaged
        {
            // Element size alone picks the encoding: 1 byte is UTF-8, 2 is UTF-16LE and 4 is raw
            // code points. Any other size gets a code point reader over a null range.
            switch (sizeof(T))
            {
                case 1: return new Utf8.Reader((byte*) ptr, (byte*) ptrEnd);
                case 2: return new Utf16LE.Reader((char*) ptr, (char*) ptrEnd);
                case 4: return new UtfCodePoint.Reader((uint*) ptr, (uint*) ptrEnd);
                default: return new UtfCodePoint.Reader(null, null);
            }
        }

        /// <summary>
        /// Writers without a buffer; CopySize uses them only to ask how many units each code point
        /// needs.
        /// </summary>
        public static IUtfCodePointWriter GetWriter<T>() where T : unmanaged
        {
            switch (sizeof(T))
            {
                case 1: return default(Utf8.Writer);
                case 2: return default(Utf16LE.Writer);
                case 4: return default(UtfCodePoint.Writer);
                default: return default(UtfCodePoint.Writer);
            }
        }

        public static IUtfCodePointWriter GetWriter<T>(T* ptr, T* ptrEnd) where T : unmanaged
        {
            switch (sizeof(T))
            {
                case 1: return new Utf8.Writer((byte*) ptr, (byte*) ptrEnd);
                case 2: return new Utf16LE.Writer((char*) ptr, (char*) ptrEnd);
                case 4: return new UtfCodePoint.Writer((uint*) ptr, (uint*) ptrEnd);
                default: return new UtfCodePoint.Writer(null, null);
            }
        }

        public static int Compare<T1, T2>(T1* s1, T1* s1End, T2* s2, T2* s2End, bool ignoreCase)
            where T1:unmanaged
            where T2 : unmanaged
        {
            return Compare(GetReader<T1>(s1, s1End), GetReader<T2>(s2, s2End), ignoreCase);
        }

        public static bool IsEqual<T1, T2>(T1* s1, T1* s1End, T2* s2, T2* s2End, bool ignoreCase)
            where T1 : unmanaged
            where T2 : unmanaged
        {
            return IsEqual(GetReader<T1>(s1, s1End), GetReader<T2>(s2, s2End), ignoreCase);
        }

        public static int Compare<T>(T* s1, T* s1End, string s, bool ignoreCase)
            where T : unmanaged
        {
            // s.Length counts UTF-16 units, which matches what the char reader expects for its end
            // pointer.
            fixed (char* s2 = s)
                return Compare(s1, s1End, s2, s2 + s.Length, ignoreCase);
        }

        public static int Compare<T>(string s, T* s1, T* s1End, bool ignoreCase)
            where T : unmanaged
        {
            fixed (char* s2 = s)
                return Compare(s2, s2 + s.Length, s1, s1End, ignoreCase);
        }

        public static int Compare(string s1, string s2, bool ignoreCase)
        {
            fixed (char* t1 = s1, t2 = s2)
                return Compare(t1, t1 + s1.Length, t2, t2 + s2.Length, ignoreCase);
        }

        public static bool IsEqual<T>(T* s1, T* s1End, string s, bool ignoreCase)
            where T : unmanaged
        {
            fixed (char* s2 = s)
                return IsEqual(s1, s1End, s2, s2 + s.Length, ignoreCase);
        }

        public static bool IsEqual<T>(string s, T* s1, T* s1End, bool ignoreCase)
            where T : unmanaged
        {
            fixed (char* s2 = s)
                return IsEqual(s2, s2 + s.Length, s1, s1End, ignoreCase);
        }

        public static bool IsEqual(string s1, string s2, bool ignoreCase)
        {
            fixed (char* t1 = s1, t2 = s2)
                return IsEqual(t1, t1 + s1.Length, t2, t2 + s2.Length, ignoreCase);
        }

        public static uint CopySize<TDst, TSrc>(TSrc* src, TSrc* srcEnd)
            where TDst : unmanaged
            where TSrc : unmanaged
        {
            // Equal element sizes mean the same encoding, so the size is just the source element
            // count; for example, 5 chars copied to chars need 5.
            if (sizeof(TDst) == sizeof(TSrc))
                return (uint)(srcEnd - src);

            var rd = GetReader<TSrc>(src, srcEnd);
            var wr = GetWriter<TDst>();
            uint size = 0;
            uint code;
            // Otherwise each code point is re-encoded for size only, and the destination units are
            // summed.
            while ((code = rd.Read()) != 0)            
                size += wr.WriteCountFor(code);

            return size;
        }


        /// <summary>
        /// Sizes a string, read as UTF-16 source, for a TDst destination.
        /// </summary>
        public static uint CopySize<TDst>(string src)
            where TDst : unmanaged
        {
            fixed (char* s1 = src)
                return CopySize<TDst, char>(s1, s1 + src.Length);
        }

        public static TDst* Copy<TDst, TSrc>(TDst* dst, TDst* dstEnd, TSrc* src, TSrc* srcEnd)
            where TDst : unmanaged
            where TSrc : unmanaged
        {
            var rd = GetReader<TSrc>(src, srcEnd);
            var wr = GetWriter<TDst>(dst, dstEnd);

            uint code;
            // If the writer rejects any code point, the result is null. On success it is the
            // writer's position after the last write.
            while ((code = rd.Read()) != 0)
                if (!wr.Write(code))
                    return default;
            return wr.Current<TDst>();
        }

        public static TDst* Copy<TDst>(TDst* dst, TDst* dstEnd, string src)
            where TDst : unmanaged
        {
            fixed (char* s = src)
                return Copy(dst, dstEnd, s, s + src.Length);
        }

        /// <summary>
        /// Decodes the range with the reader that matches TSrc's element size.
        /// </summary>
        public static string GetString<TSrc>(TSrc* src, TSrc* srcEnd) where TSrc : unmanaged
        {
            return GetReader<TSrc>(src, srcEnd).GetString();
        }
    }
}
