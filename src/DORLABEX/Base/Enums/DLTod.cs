/*
 * Stores a time of day as one int counting milliseconds since midnight, where 86,400,000 (24:00)
 * is allowed as an end-of-day value. Hour, minute, second and millisecond are derived from that
 * count by division and remainder, and the same parts drive the HH:MM[:SS[.mmm]] text form.
 * TryRead parses that form from a shared StrReader inside a transaction, so it can be embedded in
 * larger parsers. TryParse wraps TryRead for whole strings.
 */
using System;
using CU;

namespace DORLABEX.Base.Enums
{
  /// <summary>
  /// Time of day with milliseconds accuracy as a struct comprossing of a single 'int'
  /// This struct is poor in math and manipulation
  /// because its purpose is different: reduce the fooprint to only 4 bytes, so that million counters
  /// would not take too much space.
  /// </summary>
  public struct DLTod : IComparable<DLTod>, IEquatable<DLTod>
  {
    public static readonly DLTod MinValue = new DLTod(0);
    /// <summary>
    /// MsPerDay is 24 × 60 × 60 × 1000 = 86,400,000, so MaxValue reads as 24:00 and counts as
    /// valid.
    /// </summary>
    public static readonly DLTod MaxValue = new DLTod(MsPerDay);

    private const int HoursPerDay = 24;
    private const int SecondsPerMinute = 60;
    private const int MinutesPerHour = 60;

    private const int MsPerSecond = 1000;
    private const int MsPerMinute = MsPerSecond * SecondsPerMinute;
    private const int MsPerHour = MsPerMinute * MinutesPerHour;

    private const int MsPerDay = MsPerSecond * SecondsPerMinute * MinutesPerHour * HoursPerDay;

    private int myTotalMS;

    //Conversion.
    public static implicit operator DLTod(DateTime dt) { return new DLTod(dt); }

    //Constructors
    //Copy constructor.
    public DLTod(DLTod other) { myTotalMS = other.myTotalMS; }

    //From values.
    public DLTod(int totalMS) { myTotalMS = totalMS; }
    public DLTod(int h, int m, int s = 0, int ms = 0)
    {
      isValidOrEndHMS(h, m, s, ms);
      // For 13:05:30.250 the total is 46,800,000 + 300,000 + 30,000 + 250 = 47,130,250.
      myTotalMS = calcTotalMS(h, m, s, ms);
    }
    //From DateTime structure.
    public DLTod(DateTime dt) { myTotalMS = calcTotalMS(dt); }

    //From TimeSpan structure.
    public DLTod(TimeSpan ts) { myTotalMS = calcTotalMS(ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds); }

    //Overall state.
    public void Clear() { myTotalMS = 0; }

    //Parts of representation.
    public int Hour { get { return myTotalMS / MsPerHour; } }
    /// <summary>
    /// Traced on 47,130,250: 47,130,250 / 60,000 = 785, and 785 % 60 = 5 minutes. Likewise, Second
    /// gives 47,130 % 60 = 30 and MS gives 250.
    /// </summary>
    public int Minute { get { return (myTotalMS / MsPerMinute) % MinutesPerHour; } }
    public int Second { get { return (myTotalMS / MsPerSecond) % SecondsPerMinute; } }
    public int MS { get { return myTotalMS % MsPerSecond; } }
    public int TotalMS { get { return myTotalMS; } }
    public bool IsBegin { get { return myTotalMS == 0; } }
    public bool IsEnd { get { return myTotalMS == MsPerDay; } }
    /// <summary>
    /// Both ends are inclusive, so 24:00 is valid, while negative counts and anything past 24:00
    /// are not.
    /// </summary>
    public bool IsValid { get { return 0 <= myTotalMS && myTotalMS <= MsPerDay; } }

    public DateTime ToDateTime(int year = 1900, int month = 1, int day = 1)
    {
      // For the end-of-day value Hour is 24, which DateTime's constructor rejects with
      // ArgumentOutOfRangeException.
      return new DateTime(year, month, day, Hour, Minute, Second, MS);
    }
    public DateTime ToDateTime(DateTime dt) { return ToDateTime(dt.Year, dt.Month, dt.Day); }

    /// <summary>
    /// Unlike ToDateTime, this accepts 24:00 and yields exactly one day.
    /// </summary>
    public TimeSpan ToTimeSpan() { return new TimeSpan(TimeSpan.TicksPerMillisecond * myTotalMS); }

    //Serialization.

    //Parts of to-Strig()
    public string StrHour { get { return leftPaddedDigits(Hour, 2); } }
    public string StrMinute { get { return leftPaddedDigits(Minute, 2); } }
    public string StrSecond { get { return leftPaddedDigits(Second, 2); } }
    public string StrMS { get { return leftPaddedDigits(MS, 3); } }

    public string ToString2() { return StrHour + ":" + StrMinute; }
    public string ToString3() { return StrHour + ":" + StrMinute + ":" + StrSecond; }
    public string ToString4() { return StrHour + ":" + StrMinute + ":" + StrSecond + "." + StrMS; }

    public string ToStringAuto()
    {
      // Trailing zero parts are dropped: 13:05:00.000 prints "13:05", but 13:05:00.250 keeps its
      // seconds because the milliseconds are non-zero.
      if (MS != 0)
        return ToString4();
      else if (Second != 0)
        return ToString3();
      return ToString2();
    }

    public override string ToString() { return ToStringAuto(); }

    /// <summary>
    /// Tries to read HH:MM:SS.mmm where .mmm and :SS are optional.
    /// </summary>
    public static bool TryRead(StrReader rd, out DLTod tod)
    {
      using (var tr = rd.Begin())
      {
        // Set before any early return because an out parameter must be assigned on every path;
        // failures that occur before the time is built leave 00:00.
        tod = DLTod.MinValue;
        int h = 0;
        int m = 0;
        int s = 0;
        int ms = 0;

        //Read HH:MM.
        if (!rd.Integer.ReadValue(out h)) return false; 
        if (!rd.Skip(':', false)) return false;
        if (!rd.Integer.ReadValue(out m)) return false;
        //Try read optional ":SS"
        if (rd.Skip(':', false))
        {
          if (!rd.Integer.ReadValue(out s)) return false;
          //Try read optional ".mmm"
          if (rd.Skip('.', false))
          {
            var digits = rd.Digits.Read();
            // The fraction is right-padded so ".5" means 500 ms and ".05" 50 ms; more than three
            // digits make the read fail.
            if (digits.ToSafeString().Length > 3) return false;
            int.TryParse(digits.ToSafeString().PadRight(3, '0'), out ms);
          }
        }
        tod = new DLTod(h, m, s, ms);
        // Values above 24:00 fail here; for example, "25:00" totals 90,000,000 ms. Every failing
        // path returns before Commit, so the transaction is committed only for a successful read.
        if (!tod.IsValid)
          return false;

        tr.Commit();
        return true;
      }
    }
    public static bool TryParse(StrView s, out DLTod tod)
    {
      StrReader rd = new StrReader(s.Trim());
      if (!TryRead(rd, out tod))
        return false;
      // Requiring the end of input rejects trailing text such as "10:30x", even though TryRead
      // accepted its prefix.
      return rd.IsEOS;
    }
    public void Write(StrWriter wr) { wr.Write(ToStringAuto()); }
    public int CompareTo(DLTod other) { return myTotalMS.CompareTo(other.myTotalMS); }
    public bool Equals(DLTod other) { return myTotalMS == other.myTotalMS; }

    //+++ Interop.

    /// <summary>
    /// Copy constructor.
    /// </summary>
    public DLTod(CUTimeOfDay cuTod) { myTotalMS = cuTod.MS; }
    /// <summary>
    /// Converter.
    /// </summary>
    public CUTimeOfDay ToCUTimeOfDay() { return new CUTimeOfDay(myTotalMS); }

    private static string leftPaddedDigits(int value, int nDigits)
    {
      // Zero-pads on the left; for example, (5, 2) gives "05" and (7, 3) gives "007".
      return value.ToString().PadLeft(nDigits, '0');
    }

    private static int calcTotalMS(int h, int m = 0, int s = 0, int ms = 0)
    {
      return (h * MsPerHour + m * MsPerMinute + s * MsPerSecond + ms);
    }
    private static int calcTotalMS(DateTime dt) { return calcTotalMS(dt.Hour, dt.Minute, dt.Second, dt.Millisecond); }
    private static bool isValidHMS(int h, int m = 0, int s = 0, int ms = 0)
    {
      return (0 <= h && h < HoursPerDay &&
              0 <= m && m < MinutesPerHour &&
              0 <= s && s < SecondsPerMinute &&
              0 <= ms && ms < MsPerSecond);
    }
    /// <summary>
    /// Only exactly 24:00:00.000 counts as the end of day; 24:00:01 is neither valid nor the end.
    /// </summary>
    private static bool isEndHMS(int h, int m = 0, int s = 0, int ms = 0) { return h == HoursPerDay && m == 0 && s == 0 && ms == 0; }
    private static bool isValidOrEndHMS(int h, int m = 0, int s = 0, int ms = 0)
    {
      return (isValidHMS(h, m, s, ms) || isEndHMS(h, m, s, ms));
    }
  }
}
