/*
 * Converts between Unicode code points and their UTF-8, UTF-16 and UTF-32 unit sequences through
 * raw pointers. Utf8 and Utf16LE hold static classify, count, read and write helpers. Each read or
 * write takes the current pointer by ref, checks it against an end pointer, and on success moves
 * it past the units it used. Their nested Reader and Writer structs keep such a pointer pair and
 * call those helpers, while UtfCodePoint's Reader and Writer move whole uint values. Reads return
 * 0 at the end or on a bad sequence, and writes return false when the value has no encoding or the
 * space is too short.
 */
using System;
using System.Text;



namespace CU.Utf
  {
  //────────────────────────────────
  public struct Utf8
    {
    public static bool IsValid(byte ch)
      {
      // Rejects bytes 0xF8 to 0xFF, whose top five bits are all ones; these neither start nor
      // continue any sequence this code reads.
      return (ch >> 3) != 0b11111;
      }

//────────────────────────────────
    public static bool IsComplete(byte ch)
      {
      // True for single-byte values 0x00 to 0x7F.
      return (ch >> 7) == 0;
      }

//────────────────────────────────
    public static bool IsLead(byte ch)
      {
      // Top bits 11 and not rejected by IsValid, so bytes 0xC0 to 0xF7 open a multi-byte sequence.
      return (ch >> 6) == 3 && IsValid(ch);
      }

//────────────────────────────────
    public static bool IsTrail(byte ch)
      {
      // Tests the top two bits against 10; continuation bytes are 10xxxxxx.
      return (ch >> 6) == 2;
      }

//────────────────────────────────
    public static bool IsLeadOrComplete(byte ch)
      {
      return IsComplete(ch) || IsLead(ch);
      }

//────────────────────────────────
    public static bool IsLeadOrTrail(byte ch)
      {
      // True for 0x80 to 0xF7, which is any non-ASCII byte except those IsValid rejects.
      return IsValid(ch) && !IsComplete(ch);
      }

//────────────────────────────────
    public static uint ReadCount(byte chFirst)
      {
      // The sequence length comes from the lead byte's high bits, and trail bytes 0x80 to 0xBF or
      // 0xF8 to 0xFF give 0. For example, 0xE2 has top bits 1110, so it gives 3.
      if (chFirst < 0x80)
        return 1; // (chFirst >> 7) == 0;
      if ((chFirst >> 5) == 0b110)
        return 2;
      if ((chFirst >> 4) == 0b1110)
        return 3;
      if ((chFirst >> 3) == 0b11110)
        return 4;
      return 0;
      }

//────────────────────────────────
// Корректируется указатель чтения.
    private static unsafe bool ReadCodePoint(ref uint codePoint, ref byte* ptr, byte* ptrEnd)
      {
      if (ptr >= ptrEnd)
        return false;

      // A count of 0, or a sequence running past ptrEnd, returns false before any byte is
      // consumed, so the pointer stays on that byte.
      uint count = ReadCount(*ptr);
      if (ptr + count > ptrEnd)
        return false;

      switch (count)
        {
        case 0:
          { return false; }

        case 1:
          {
          codePoint = *ptr++;
          return true;
          }

        case 2:
          {
          uint chFirst = *ptr++;
          uint chSecond = *ptr++;

          // Example: 0xD0 0x96 gives (0x10 << 6) | 0x16 = 0x416.
          codePoint = ((chFirst & 0x1F) << 6)
                    |  (chSecond & 0x3F);

          // The pointer has already moved past both bytes, so a bad trail byte still consumes the
          // sequence while false is returned.
          return (chSecond >> 6) == 0b10;
          }


        case 3:
          {
          uint chFirst = *ptr++;
          uint chSecond = *ptr++;
          uint chThird = *ptr++;

          // Example: 0xE2 0x82 0xAC gives (0x2 << 12) | (0x02 << 6) | 0x2C = 0x20AC.
          codePoint = ((chFirst & 0x0F) << 12)
                    | ((chSecond & 0x3F) << 6)
                    |  (chThird & 0x3F);

          return (chSecond >> 6) == 0b10 &&
                 (chThird >> 6) == 0b10;
          }

        case 4:
          {
          uint chFirst = *ptr++;
          uint chSecond = *ptr++;
          uint chThird = *ptr++;
          uint chFourth = *ptr++;


          // Three payload bits from the lead and six from each trail byte make up to 21 bits.
          codePoint = ((chFirst & 0x7) << 18)
                    | ((chSecond & 0x3F) << 12)
                    | ((chThird & 0x3F) << 6)
                    |  (chFourth & 0x3F);

          return (chSecond >> 6) == 0b10 &&
                 (chThird  >> 6) == 0b10 &&
                 (chFourth >> 6) == 0b10;
          }

        default: // 5.. не бывает
          { return false; }
        }
      }

//────────────────────────────────
    public static unsafe uint ReadCodePoint(ref byte* ptr, byte* ptrEnd)
      {
      uint codePoint = 0;
      // A failed read yields 0, the same value an encoded U+0000 yields.
      if (!ReadCodePoint(ref codePoint, ref ptr, ptrEnd))
        return 0;

      return codePoint;
      }

//────────────────────────────────
    public static unsafe uint ReadUpperCodePoint(ref byte* ptr, byte* ptrEnd)
      {
      uint codePoint = ReadCodePoint(ref ptr, ptrEnd);
      // A 0 from a failed read stays 0 after upper-casing.
      return UtfCodePoint.ToUpper(codePoint);
      }

//────────────────────────────────
    public static uint WriteCount(uint codePoint)
      {
      // Byte count by range: below 0x80 one, below 0x800 two, below 0x10000 three, below 0x110000
      // four. Larger values give 0 and cannot be written.
      if (codePoint < 0x0080)
        return 1;

      if (codePoint < 0x0800)
        return 2;

      if (codePoint < 0x010000)
        return 3;

      if (codePoint < 0x110000)
        return 4;

      return 0;
      }

//────────────────────────────────
// Корректируется указатель записи.
    public static unsafe bool WriteCodePoint(uint codePoint, ref byte* ptr, byte* ptrEnd)
      {
      uint count = WriteCount(codePoint);
      // The whole sequence must fit before any byte is stored, so a failed write leaves both the
      // buffer and the pointer untouched.
      if (count == 0 || ptr + count > ptrEnd)
        return false;

      switch (count)
        {
        case 1:
          {
          *ptr++ = (byte)codePoint;
          return true;
          }

        case 2:
          {
          *ptr++ = (byte)((codePoint >> 6)        | 0b11000000);
          *ptr++ = (byte)((codePoint      & 0x3F)        | 0x80);
          return true;
          }


        // Example: 0x20AC writes 0xE2, 0x82, 0xAC. The lead holds bits 12 and up under marker
        // 1110, and each trail holds six bits under marker 10.
        case 3:
          {
          *ptr++ = (byte)((codePoint >> 12)              | 0b11100000);
          *ptr++ = (byte)(((codePoint >> 6) & 0x3F) | 0x80);
          *ptr++ = (byte)((codePoint        & 0x3F) | 0x80);
          return true;
          }

        case 4:
          {
          *ptr++ = (byte)( (codePoint >> 18)              | 0b11110000);
          *ptr++ = (byte)(((codePoint >> 12) & 0x3F) | 0x80);
          *ptr++ = (byte)(((codePoint >>  6) & 0x3F) | 0x80);
          *ptr++ = (byte)( (codePoint        & 0x3F) | 0x80);
          return true;
          }

        default:
          { return false; }
        }
      }


//────────────────────────────────
  public struct Reader : IUtfCodePointReader
    {
    /// <summary>
    /// Current read position, moved forward by Read and ReadUpper; myEnd is the exclusive end.
    /// </summary>
    private unsafe byte* myBegin;
    private unsafe byte* myEnd;

    public unsafe Reader(byte* ptrBegin, byte* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    /// <summary>
    /// Re-points the reader only when T is one byte wide; for any other width the range is kept and
    /// false is returned, as Current returns null.
    /// </summary>
    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(byte))
        return false;

      myBegin = (byte*)begin;
      myEnd = (byte*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(byte))
        return null;

      return (T*)myBegin;
      }

    public unsafe bool CanRead
      {
      // Only tells whether bytes remain. A byte that ReadCount rates 0 makes Read return 0 without
      // moving, so CanRead then keeps returning true.
      get{ return myBegin < myEnd; }
      }

    public unsafe uint Read()
      {
      return Utf8.ReadCodePoint(ref myBegin, myEnd);
      }

    public unsafe uint ReadUpper()
      {
      return Utf8.ReadUpperCodePoint(ref myBegin, myEnd);
      }

    public unsafe string GetString()
      {
      // Decodes the bytes from the current position to the end with Encoding.UTF8 and leaves the
      // position where it is.
      return Encoding.UTF8.GetString(myBegin, (int)(myEnd - myBegin));
      }

    }
  //────────────────────────────────

//────────────────────────────────
  public struct Writer : IUtfCodePointWriter
    {
    private unsafe byte* myBegin;
    private unsafe byte* myEnd;

    public unsafe Writer(byte* ptrBegin, byte* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(byte))
        return false;

      myBegin = (byte*)begin;
      myEnd = (byte*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(byte))
        return null;

      return (T*)myBegin;
      }

    /// <summary>
    /// Bytes left between the write position and the end.
    /// </summary>
    public unsafe uint RemSize
      {
      get{ return (uint)(myEnd - myBegin); }
      }

    public uint WriteCountFor(uint codePoint)
      {
      return Utf8.WriteCount(codePoint);
      }

    public unsafe bool CanWrite(uint codePoint)
      {
      return myBegin + Utf8.WriteCount(codePoint) <= myEnd;
      }

    public unsafe bool Write(uint codePoint)
      {
      return Utf8.WriteCodePoint(codePoint, ref myBegin, myEnd);
      }
    }
  //────────────────────────────────


//────────────────────────────────
  }
//────────────────────────────────




//────────────────────────────────────────────────────────────────
  /** Utf16 - последовательности байт для кодировки UTF-16. */
  public struct Utf16LE
    {
    /// <summary>
    /// The lead base is shifted down so that adding codePoint &gt;&gt; 10 directly gives the lead:
    /// 0xD800 + ((cp - 0x10000) &gt;&gt; 10) equals 0xD7C0 + (cp &gt;&gt; 10), because 0x10000
    /// &gt;&gt; 10 is 0x40.
    /// </summary>
    private const uint LEAD_OFFSET    = (0xD800 - (0x10000 >> 10));    // 0xD7C0
    /// <summary>
    /// Folds the 0x10000 base and both surrogate bases into one constant for CalcCodePoint. The
    /// subtraction wraps under unchecked, and the later addition wraps back to the true code point.
    /// </summary>
    private const uint SURROGATE_OFFSET = unchecked(0x10000u - (0xD800u << 10) - 0xDC00u); // 0xFCA02400 (0- в старших битов переполнение)

    public static bool IsValid(char ch)
      {
      // Every 16-bit unit is accepted here; surrogate pairing is checked only when reading.
      return true;
      }

//────────────────────────────────
    public static bool IsComplete(char ch)
      {
      // Units outside 0xD800 to 0xDFFF stand alone.
      return (ch < 0xD800 || ch >= 0xE000);
      }

//────────────────────────────────
    public static bool IsLead(char ch)
      {
      return (ch >= 0xD800 && ch < 0xDC00);
      }

//────────────────────────────────
    public static bool IsTrail(char ch)
      {
      return (ch >= 0xDC00 && ch < 0xE000);
      }

//────────────────────────────────
    public static uint ReadCount(char chFirst)
      {
      // Leads 0xD800 to 0xDBFF start a two-unit pair. A trail 0xDC00 to 0xDFFF cannot start a
      // sequence, so it gives 0.
      if (chFirst < 0xD800)
        return 1;

      if (chFirst < 0xDC00)
        return 2;

      if (chFirst < 0xE000)
        return 0;


      return 1;
      }

//────────────────────────────────
// Корректируется указатель чтения.
    private static unsafe bool ReadCodePoint(ref uint codePoint, ref char* ptr, char* ptrEnd)
      {
      if (ptr >= ptrEnd)
        return false;

      uint count = ReadCount(*ptr);
      // A lone trail, or a lead in the last unit before ptrEnd, fails here without moving the
      // pointer.
      if (count == 0 || ptr + count > ptrEnd)
        return false;

      switch (count)
        {
        case 1:
          {
          codePoint = *ptr++;
          return true;
          }

        case 2:
          {
          uint chLead = *ptr++;
          // A lead not followed by a trail surrogate is rejected; the next unit is left unread.
          if (!IsTrail(*ptr))
            return false;
          uint chTrail = *ptr++;

          codePoint = CalcCodePoint(chLead, chTrail);
          return true;
          }

        default:
          { return false; }
        }
      }

//────────────────────────────────
    public static unsafe uint ReadCodePoint(ref char* ptr, char* ptrEnd)
      {
      uint codePoint = 0;
      if (!ReadCodePoint(ref codePoint, ref ptr, ptrEnd))
        return 0;

      return codePoint;
      }

//────────────────────────────────
    public static unsafe uint ReadUpperCodePoint(ref char* ptr, char* ptrEnd)
      {
      uint codePoint = ReadCodePoint(ref ptr, ptrEnd);
      return UtfCodePoint.ToUpper(codePoint);
      }


//────────────────────────────────
    public static uint WriteCount(uint codePoint)
      {
      // One unit below 0x10000, a surrogate pair up to 0x10FFFF, and 0 beyond that.
      if (codePoint < 0x10000)
        return 1;

      if (codePoint < 0x110000)
        return 2;

      return 0;
      }

//────────────────────────────────
// Корректируется указатель записи.
    public static unsafe bool WriteCodePoint(uint codePoint, ref char* ptr, char* ptrEnd)
      {
      if (ptr >= ptrEnd)
        return false;

      uint count = WriteCount(codePoint);
      // For a value above 0x10FFFF the count is 0. It passes this check and falls to the default
      // case, which returns false with nothing written.
      if (ptr + count > ptrEnd)
        return false;

      switch (count)
        {
        // A one-unit value is stored as its low 16 bits.
        case 1:
          {
          *(ushort*)ptr++ = (ushort)codePoint;
          return true;
          }

        case 2:
          {
          *ptr++ = CalcLead(codePoint);
          *ptr++ = CalcTrail(codePoint);
          return true;
          }

        default:
          { return false; }
        }
      }

//────────────────────────────────
    public static char CalcLead(uint codePoint)
      {
      // Example: 0x1F600 >> 10 = 0x7D, and 0xD7C0 + 0x7D = 0xD83D.
      return (char)(LEAD_OFFSET + (codePoint >> 10));
      }

//────────────────────────────────
    public static char CalcTrail(uint codePoint)
      {
      // The low ten bits go into the trail: 0x1F600 & 0x3FF = 0x200, which gives 0xDE00.
      return (char)(0xDC00 + (codePoint & 0x3FF));
      }

//────────────────────────────────
    public static uint CalcCodePoint(uint lead, uint trail)
      {
      // Example: 0xD83D << 10 = 0x360F400. Adding 0xDE00 and SURROGATE_OFFSET, which is 0x10000 -
      // 0x3600000 - 0xDC00 modulo 2^32, yields 0x1F600.
      return (lead << 10) + trail + SURROGATE_OFFSET;
      }


//────────────────────────────────
  public struct Reader : IUtfCodePointReader
    {
    /// <summary>
    /// Read position counted in 16-bit units, moved forward by Read and ReadUpper.
    /// </summary>
    private unsafe char* myBegin;
    private unsafe char* myEnd;

    public unsafe Reader(char* ptrBegin, char* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(char))
        return false;

      myBegin = (char*)begin;
      myEnd = (char*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(char))
        return null;

      return (T*)myBegin;
      }

    public unsafe bool CanRead
      {
      get{ return myBegin < myEnd; }
      }

    public unsafe uint Read()
      {
      return Utf16LE.ReadCodePoint(ref myBegin, myEnd);
      }

    public unsafe uint ReadUpper()
      {
      return Utf16LE.ReadUpperCodePoint(ref myBegin, myEnd);
      }

    public unsafe string GetString()
      {
      // Copies the remaining units as they are, pairs and lone surrogates alike, without moving
      // the position.
      return new string(myBegin, 0, (int)(myEnd - myBegin));
      }

    }
  //────────────────────────────────

//────────────────────────────────
  public struct Writer : IUtfCodePointWriter
    {
    private unsafe char* myBegin;
    private unsafe char* myEnd;

    public unsafe Writer(char* ptrBegin, char* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(char))
        return false;

      myBegin = (char*)begin;
      myEnd = (char*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(char))
        return null;

      return (T*)myBegin;
      }

    public unsafe uint RemSize
      {
      get{ return (uint)(myEnd - myBegin); }
      }

    public unsafe bool CanWrite(uint codePoint)
      {
      return myBegin + Utf16LE.WriteCount(codePoint) <= myEnd;
      }

    public uint WriteCountFor(uint codePoint)
      {
      return Utf16LE.WriteCount(codePoint);
      }

    public unsafe bool Write(uint codePoint)
      {
      return Utf16LE.WriteCodePoint(codePoint, ref myBegin, myEnd);
      }
    }
  //────────────────────────────────


//────────────────────────────────
  }
//────────────────────────────────

//────────────────────────────────────────────────────────────────
  public struct UtfCodePoint
    {
    public static bool IsValid(uint cp)
      {
      // Accepts values below 0x110000 that lie outside the surrogate range 0xD800 to 0xDFFF.
      return cp < 0xD800 || (cp >= 0xE000 && cp < 0x110000);
      }

//────────────────────────────────
    public static bool IsAscii(uint cp)
      {
      return cp < 0x80;
      }

//────────────────────────────────
    public static bool IsBmp(uint cp)
      {
      // True for 0 to 0xD7FF and for 0xE000 to 0xFFFE.
      return cp < 0xD800 || (cp >= 0xE000 && cp < 0xFFFF);
      }

//────────────────────────────────
    public static uint ToUpper(uint cp)
      {
      // Values above 0xFFFF do not fit in a char and come back unchanged. The rest are mapped with
      // the invariant culture.
      if (cp > 0xFFFF)
        return cp;

      return Char.ToUpperInvariant((char)cp);
      }

//────────────────────────────────
    public static uint ToLower(uint cp)
      {
      if (cp > 0xFFFF)
        return cp;

      return Char.ToLowerInvariant((char)cp);
      }

//────────────────────────────────
    public static bool CompareCS(uint cp1, uint cp2)
      {
      return cp1 == cp2;
      }

//────────────────────────────────
    public static bool CompareCI(uint cp1, uint cp2)
      {
      // When both values pass IsBmp, they are compared after culture-sensitive Char.ToUpper; any
      // other pair must match exactly.
      if (IsBmp(cp1) && IsBmp(cp2))
        return Char.ToUpper((char)cp1) == Char.ToUpper((char)cp2);

      return cp1 == cp2;
      }


//────────────────────────────────
  public struct Reader : IUtfCodePointReader
    {
    /// <summary>
    /// Each element holds one whole code point, so Read takes one uint per step.
    /// </summary>
    private unsafe uint* myBegin;
    private unsafe uint* myEnd;

    public unsafe Reader(uint* ptrBegin, uint* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(uint))
        return false;

      myBegin = (uint*)begin;
      myEnd = (uint*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(uint))
        return null;

      return (T*)myBegin;
      }

    public unsafe bool CanRead
      {
      get{ return myBegin < myEnd; }
      }

    public unsafe uint Read()
      {
      // The end of data gives 0, the same as a stored 0.
      if (!CanRead)
        return 0;

      return *myBegin++;
      }

    public uint ReadUpper()
      {
      return ToUpper( Read() );
      }

    public unsafe string GetString()
      {
      // A reader never linked to memory has a null position and yields null.
      if (myBegin == null)
        return null;

      // Capacity is one char per remaining element, which is exact unless pairs are needed.
      StringBuilder builder = new StringBuilder((int)(myEnd - myBegin));

      uint codePoint;
      // Reading stops at the end or at the first stored 0. Either way this advances the reader
      // itself.
      while ( (codePoint = Read()) != 0)
        {
        // Values that IsBmp rejects are written as a lead and trail pair from Utf16LE.CalcLead and
        // CalcTrail.
        if (IsBmp(codePoint))
          builder.Append( (char)codePoint );
        else
          {
          var chars = new char[]
            {
            Utf16LE.CalcLead(codePoint),
            Utf16LE.CalcTrail(codePoint)
            };
          builder.Append(chars);
          }
        }

      return builder.ToString();
      }
    }
  //────────────────────────────────

//────────────────────────────────
  public struct Writer : IUtfCodePointWriter
    {
    private unsafe uint* myBegin;
    private unsafe uint* myEnd;

    public unsafe Writer(uint* ptrBegin, uint* ptrEnd)
      {
      myBegin = ptrBegin;
      myEnd = ptrEnd;
      }

    public unsafe bool Link<T>(T* begin, T* end) where T : unmanaged
      {
      if (sizeof(T) != sizeof(uint))
        return false;

      myBegin = (uint*)begin;
      myEnd = (uint*)end;
      return true;
      }

    public unsafe T* Current<T>() where T : unmanaged
      {
      if (sizeof(T) != sizeof(uint))
        return null;

      return (T*)myBegin;
      }

    public unsafe bool CanWrite(uint codePoint)
      {
      // One slot holds any value, so the argument is not looked at.
      return myBegin < myEnd;
      }

    public uint WriteCountFor(uint codePoint)
      {
      return 1;
      }

    public unsafe bool Write(uint codePoint)
      {
      // A full buffer returns false. Otherwise the value is stored as given and the position moves
      // one slot.
      if (!CanWrite(codePoint))
        return false;

      *myBegin++ = codePoint;
      return true;
      }
    }
  //────────────────────────────────

  }
//────────────────────────────────────────────────────────────────
  }
