/*
 * Stores a time of day as milliseconds since midnight plus a DateTimeKind, packed into one int:
 * the low 30 bits hold the milliseconds and the top two bits hold the kind. The private get and
 * set helpers go through join and the encode/decode pairs, so either field can change without
 * disturbing the other. Equality, hashing, ordering and the comparison operators look only at the
 * milliseconds, so two values that differ only in kind compare equal. The hour/minute/second
 * checks accept any real time plus exactly 24:00:00.000 as end of day, and calcTotalMS reports
 * anything else as MsPerDay + 1, the same count that Invalid holds.
 */
using System;

namespace CU {
  public partial struct CUTimeOfDay {
    private const int HoursPerDay = 24;
    private const int MinutesPerHour = 60;
    private const int SecondsPerMinute = 60;
    private const int MsPerSecond = 1000;
    private const int MsPerMinute = 60000;
    private const int MsPerHour = 3600000;
    /// <summary>
    /// This is 24 × 3,600,000, which fits the 30-bit field because 2^30 is 1,073,741,824; MaxValue
    /// holds exactly this count and Invalid holds one more.
    /// </summary>
    internal const int MsPerDay = 86400000;

    private int myData;

    public static readonly CUTimeOfDay MinValue = new CUTimeOfDay(0);
    public static readonly CUTimeOfDay MaxValue = new CUTimeOfDay(MsPerDay);
    /// <summary>
    /// One millisecond past end of day, so it fails IsValid, which accepts 0 through MsPerDay
    /// inclusive.
    /// </summary>
    public static readonly CUTimeOfDay Invalid = new CUTimeOfDay(MsPerDay + 1);
    public static readonly IStrCodec<CUTimeOfDay> Codec = new TCodec();

    #region CodecImplementation

    private sealed class TCodec: IStrCodec<CUTimeOfDay> {
      public int Recognize(StrView s) {
        return CUTimeOfDay.Recognize(s);
      }

      public int Decode(StrView s, out CUTimeOfDay value) {
        StrReader rd = new StrReader(s);
        if (!CUTimeOfDay.TryRead(rd, out value)) {
          return 0;
        }
        // Returns how many characters the read consumed, as the view's length minus the reader's
        // length afterwards; 0 means nothing was decoded.
        return s.Length-rd.Length;
      }

      // Length of an encoded part.
      public int Encode(IStrWriter wr, CUTimeOfDay value) {
        string strValue = value.ToStringAuto();
        return wr.Append(strValue);
      }
    }

    #endregion

    #region Objecct

    public int CompareTo(CUTimeOfDay other) {
      return getTotalMs().CompareTo(other.getTotalMs());
    }

    /// <summary>
    /// Kind is ignored here, so 10:00 Utc equals 10:00 Local.
    /// </summary>
    public bool Equals(CUTimeOfDay other) {
      return getTotalMs() == other.getTotalMs();
    }

    public override bool Equals(object obj) {
      if (obj is CUTimeOfDay) {
        CUTimeOfDay other = (CUTimeOfDay)obj;
        return Equals(other);
      }
      return false;
    }

    public override int GetHashCode() {
      return getTotalMs().GetHashCode();
    }
    #endregion

    #region Operators

    public static bool operator ==(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() == t2.getTotalMs();
    }

    public static bool operator !=(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() != t2.getTotalMs();
    }

    public static bool operator <(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() < t2.getTotalMs();
    }

    public static bool operator >(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() > t2.getTotalMs();
    }

    public static bool operator <=(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() <= t2.getTotalMs();
    }

    public static bool operator >=(CUTimeOfDay t1, CUTimeOfDay t2) {
      return t1.getTotalMs() >= t2.getTotalMs();
    }

    #endregion

    #region PrivateProperties

    private void setTotalMs(int totalMs) {
      setData(totalMs, getDateTimeKind());
    }

    // Get total milliseconds of Time.
    private int getTotalMs() {
      return decodeTotalMs(myData);
    }

    private void setDateTimeKind(DateTimeKind dateTimeKind) {
      setData(getTotalMs(), dateTimeKind);
    }

    private DateTimeKind getDateTimeKind() {
      return decodeDateTimeKind(myData);
    }

    /// <summary>
    /// Rebuilds the whole int, so setTotalMs keeps the old kind and setDateTimeKind keeps the old
    /// milliseconds.
    /// </summary>
    private void setData(int totalMs, DateTimeKind dateTimeKind) {
      myData = CUTimeOfDay.join(totalMs, dateTimeKind);
    }

    private static int join(int totalMs, DateTimeKind dateTimeKind) {
      int m1 = encodeTotalMs(totalMs);
      int m2 = encodeDateTimeKind(dateTimeKind);
      return m1|m2;
    }
    #endregion

    #region PrivateMethods

    // Маски.
    private const int TOTALMS_MASK = 1073741823; // 0x3FFFFFFF

    private const int DATETIMEKIND_SHIFT = 30;
    private const int DATETIMEKIND_MASK = 3;

    private static int encodeTotalMs(int totalMs) {
      return CUTimeOfDay.TOTALMS_MASK&totalMs;
    }

    private static int decodeTotalMs(int data) {
      return CUTimeOfDay.TOTALMS_MASK&data;
    }

    private static int encodeDateTimeKind(DateTimeKind dateTimeKind) {
      int ikind = (int)dateTimeKind;
      // Utc (1) becomes 0x40000000 and Local (2) becomes 0x80000000, which is a negative int.
      int datum = (ikind&DATETIMEKIND_MASK)<<DATETIMEKIND_SHIFT;
      return datum;
    }

    private static DateTimeKind decodeDateTimeKind(int data) {
      // The right shift is arithmetic, so a Local value sign-extends; masking with 3 drops the
      // extra bits and leaves 2.
      int datum = (data>>CUTimeOfDay.DATETIMEKIND_SHIFT)&CUTimeOfDay.DATETIMEKIND_MASK;
      return (DateTimeKind)datum;
    }

    private static string leftPaddedDigits(int value, int nDigits) {
      // For example, 5 with two digits gives "05".
      return value.ToString().PadLeft(nDigits, '0');
    }

    private static int calcTotalMS(int h, int m = 0, int s = 0, int ms = 0) {
      if (!isValidOrEndHMS(h, m, s, ms)) {
        // Any out-of-range part, such as (24, 1), yields one past end of day instead of throwing.
        return MsPerDay + 1;
      }

      // 13:05:07.250 gives 46,800,000 + 300,000 + 7,000 + 250 = 47,107,250, and 24:00 gives
      // exactly MsPerDay.
      return h*MsPerHour+m*MsPerMinute+s*MsPerSecond+ms;
    }

    private static int calcTotalMS(DateTime dt) {
      return calcTotalMS(dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
    }

    private static bool isValidHMS(int h, int m = 0, int s = 0, int ms = 0) {
      if (h < 0 || h >= HoursPerDay) {
        return false;
      }
      if (m < 0 || m >= MinutesPerHour) {
        return false;
      }
      if (s < 0 || s >= SecondsPerMinute) {
        return false;
      }
      if (ms < 0 || ms >= MsPerSecond) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Accepts only the exact end of day, 24:00:00.000; hour 24 with any nonzero minute, second or
    /// millisecond is rejected.
    /// </summary>
    private static bool isEndHMS(int h, int m = 0, int s = 0, int ms = 0) {
      if (h != HoursPerDay) {
        return false;
      }
      if (m != 0) {
        return false;
      }
      if (s != 0) {
        return false;
      }
      if (ms != 0) {
        return false;
      }
      return true;
    }

    private static bool isValidOrEndHMS(int h, int m = 0, int s = 0, int ms = 0) {
      return isValidHMS(h, m, s, ms)||isEndHMS(h, m, s, ms);
    }
    #endregion
  }
} // namespace DORVEVO
