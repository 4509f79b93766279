/*
 * Builds, edits, converts, formats and parses the packed time of day. Constructors take a
 * DateTime, TimeSpan, millisecond count or hour/minute/second/millisecond parts, with or without a
 * kind. The Set methods return new values: each places the time on 1 Jan 1900, adds an offset and
 * keeps only the time, so results wrap around midnight. Formatting picks the shortest of HH:MM,
 * HH:MM:SS and HH:MM:SS.mmm plus a kind suffix, and TryRead parses those shapes back, rejecting
 * anything outside 00:00 to 24:00.
 */
using System;

namespace CU {
  public partial struct CUTimeOfDay: IComparable<CUTimeOfDay> {
    /// <summary>
    /// Keeps the DateTime's time of day and its Kind and drops the date.
    /// </summary>
    public static implicit operator CUTimeOfDay(DateTime dt) {
      return new CUTimeOfDay(dt);
    }

    public static CUTimeOfDay Now => new CUTimeOfDay(DateTime.Now);

    public static CUTimeOfDay UtcNow => new CUTimeOfDay(DateTime.UtcNow);

    public CUTimeOfDay(CUTimeOfDay other) {
      myData = other.myData;
    }

    public CUTimeOfDay(DateTime dt) {
      myData = join(calcTotalMS(dt), dt.Kind);
    }

    public CUTimeOfDay(int totalMS) {
      // Stores the int as given; for a count from 0 to MsPerDay the top two bits are zero, so kind
      // is Unspecified.
      myData = totalMS;
    }

    public CUTimeOfDay(int h, int m, int s, int ms) {
      // Parts out of range produce MsPerDay + 1, so the result reports IsValid false instead of
      // throwing; the kind bits stay zero, which is Unspecified.
      myData = calcTotalMS(h, m, s, ms);
    }

    public CUTimeOfDay(int h, int m, int s) : this(h, m, s, 0) {
    }

    public CUTimeOfDay(int h, int m) : this(h, m, 0, 0) {
    }

    public CUTimeOfDay(TimeSpan ts) {
      // Whole days in the TimeSpan are ignored, so 1 day 02:30 becomes 02:30.
      myData = calcTotalMS(ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
    }

    public CUTimeOfDay(DateTime dt, DateTimeKind kind) {
      myData = join(calcTotalMS(dt), kind);
    }

    public CUTimeOfDay(int totalMS, DateTimeKind kind) {
      myData = join(totalMS, kind);
    }

    public CUTimeOfDay(int h, int m, int s, int ms, DateTimeKind kind) {
      myData = join(calcTotalMS(h, m, s, ms), kind);
    }

    public CUTimeOfDay(int h, int m, int s, DateTimeKind kind): this(h, m, s, 0, kind) {
    }

    public CUTimeOfDay(int h, int m, DateTimeKind kind): this(h, m, 0, 0, kind) {
    }

    public CUTimeOfDay(TimeSpan ts, DateTimeKind kind) {
      myData = join(calcTotalMS(ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds), kind);
    }

    public void Clear() {
      myData = 0;
    }

    public static CUTimeOfDay SetOffsetMS(CUTimeOfDay tod, int ms) {
      // Wraps around midnight: 23:30 plus 3,600,000 ms lands on 00:30 of the next day and only
      // 00:30 is kept, while the kind carries through the DateTime.
      DateTime dt = tod.ToDateTime().AddMilliseconds(ms);
      return new CUTimeOfDay(dt);
    }

    public CUTimeOfDay SetOffsetMS(int ms) {
      return SetOffsetMS(this, ms);
    }

    public static int GetOffsetMS(CUTimeOfDay from, CUTimeOfDay to) {
      int dms = to.TotalMS-from.TotalMS;
      if (dms < 0) {
        // Measures forward to the next occurrence: from 23:00 to 01:00 gives 3,600,000 −
        // 82,800,000 + 86,400,000 = 7,200,000 ms.
        dms += MsPerDay;
      }
      return dms;
    }

    public int GetOffsetMS(CUTimeOfDay to) {
      return GetOffsetMS(this, to);
    }

    public CUTimeOfDay SetHour(int h) {
      // Shifts by the hour difference, so the minutes and seconds stay the same. From 10:15,
      // SetHour(7) moves back 3 hours to 07:15, and SetHour(25) moves forward 15 hours and wraps
      // to 01:15.
      return this.SetOffsetMS((h-this.Hour)*MsPerHour);
    }

    public CUTimeOfDay SetMinute(int m) {
      return this.SetOffsetMS((m-this.Minute)*MsPerMinute);
    }

    public CUTimeOfDay SetSecond(int s) {
      return this.SetOffsetMS((s-this.Second)*MsPerSecond);
    }

    public CUTimeOfDay SetMS(int ms) {
      return this.SetOffsetMS(ms-this.MS);
    }

    public CUTimeOfDay SetKind(DateTimeKind kind) {
      return new CUTimeOfDay(this.TotalMS, kind);
    }

    public CUTimeOfDay ClearHour() {
      return SetHour(0);
    }

    public CUTimeOfDay ClearMinute() {
      return SetMinute(0);
    }

    public CUTimeOfDay ClearSecond() {
      return SetSecond(0);
    }

    public CUTimeOfDay ClearMS() {
      return SetMS(0);
    }

    public CUTimeOfDay ClearKind() {
      return new CUTimeOfDay(this.TotalMS, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// For 47,107,250 ms: Hour is 13, Minute is 785 % 60 = 5, Second is 47,107 % 60 = 7 and MS is
    /// 250; end of day gives Hour 24.
    /// </summary>
    public int Hour => this.TotalMS/MsPerHour;

    public int Minute => this.TotalMS/MsPerMinute%MinutesPerHour;

    public int Second => this.TotalMS/MsPerSecond%SecondsPerMinute;

    public int MS => this.TotalMS%MsPerSecond;

    public int TotalMS => this.getTotalMs();

    public DateTimeKind Kind => getDateTimeKind();

    public bool IsKindSpecified => getDateTimeKind() != DateTimeKind.Unspecified;

    public bool IsBegin => TotalMS == 0;
    public bool IsEnd => TotalMS == MsPerDay;
    /// <summary>
    /// Both bounds are inclusive, so 24:00 is valid and Invalid (MsPerDay + 1) is not.
    /// </summary>
    public bool IsValid => 0 <= TotalMS && TotalMS <= MsPerDay;
    public bool IsEndOfDay => IsBegin || IsEnd;

    public DateTime ToDateTime(int year = 1900, int month = 1, int day = 1) {
      // The date defaults to 1 Jan 1900, and the stored kind becomes the DateTime's Kind.
      return new DateTime(year, month, day, Hour, Minute, Second, MS, this.Kind);
    }

    public DateTime ToDateTime(DateTime dt) {
      return ToDateTime(dt.Year, dt.Month, dt.Day);
    }

    public DateTime ToDateTime(Date d) {
      return ToDateTime(d.Year, d.Month, d.Day);
    }

    public TimeSpan ToTimeSpan() {
      return new TimeSpan(TimeSpan.TicksPerMillisecond*TotalMS);
    }

    /// <summary>
    /// Gives the latest occurrence of this time on or before t; if today's occurrence is later than
    /// t, the previous day's is used.
    /// </summary>
    private DateTime ToDateTimeLE(DateTime t) {
      DateTime tod = this.ToDateTime(t);
      if (tod > t) {
        tod = tod.AddDays(-1);
      }
      return tod;
    }

    private DateTime ToDateTimeGE(DateTime t) {
      DateTime tod = this.ToDateTime(t);
      if (tod < t) {
        tod = tod.AddDays(1);
      }
      return tod;
    }

    public bool IsAligned(DateTime t, int stepMS) {
      DateTime tod = this.ToDateTimeLE(t);
      // Multiplying by the long TicksPerMillisecond widens stepMS to long, so large steps do not
      // overflow int.
      long stepTicks = stepMS*TimeSpan.TicksPerMillisecond;
      return IntUtil.IsAligned(t.Ticks, stepTicks, tod.Ticks);
    }

    public DateTime AlignDown(DateTime t, int stepMS) {
      // Hands IntUtil the ticks of t, the step in ticks and the ticks of the preceding occurrence
      // of this time; the DateTime built from the result has kind Unspecified.
      DateTime tod = this.ToDateTimeLE(t);
      long stepTicks = stepMS*TimeSpan.TicksPerMillisecond;
      long ticks = IntUtil.AlignDown(t.Ticks, stepTicks, tod.Ticks);
      return new DateTime(ticks);
    }

    public DateTime AlignUp(DateTime t, int stepMS) {
      DateTime tod = this.ToDateTimeLE(t);
      long stepTicks = stepMS*TimeSpan.TicksPerMillisecond;
      long ticks = IntUtil.AlignUp(t.Ticks, stepTicks, tod.Ticks);
      return new DateTime(ticks);
    }

    public string StrHour => leftPaddedDigits(Hour, 2);

    public string StrMinute => leftPaddedDigits(Minute, 2);

    public string StrSecond => leftPaddedDigits(Second, 2);

    public string StrMS => leftPaddedDigits(this.MS, 3);

    public string StrKind => StrCodec.DateTimeKind.ToString(Kind);

    public string ToString2() {
      return StrHour+":"+StrMinute+StrKind;
    }

    public string ToString3() {
      return StrHour+":"+StrMinute+":"+StrSecond+StrKind;
    }

    public string ToString4() {
      return StrHour+":"+StrMinute+":"+StrSecond+"."+StrMS+StrKind;
    }

    public string ToStringAuto() {
      // 13:05:07.250 prints all four parts, 13:05:07 drops the fraction and 13:05:00 prints only
      // 13:05, with the kind suffix after each.
      if (this.MS != 0) {
        return ToString4();
      }
      if (this.Second != 0) {
        return ToString3();
      }
      return ToString2();
    }

    public override string ToString() {
      return ToStringAuto();
    }

    private static IStrRecognizer ourRecognizer;

    public static IStrRecognizer GetRecognizer() {
      //> HH:MM:SS
      //> HH:MM
      if (ourRecognizer == null) {
        // Built on the first call and kept in ourRecognizer: two digits, a colon and two digits,
        // then an optional colon and two digits with an optional dot and digits, then an optional
        // kind.
        StrRecognizer.TSequence rDotMS = StrRecognizer.TSequence.Join(StrRecognizer.Dot, StrRecognizer.Digits);
        StrRecognizer.TSequence rMSHHMM = StrRecognizer.TSequence.Join(StrRecognizer.Colon, StrRecognizer.Digits2).AddOptional(rDotMS);

        ourRecognizer = StrRecognizer.TSequence.Join(StrRecognizer.Digits2, StrRecognizer.Colon, StrRecognizer.Digits2).AddOptional(rMSHHMM).AddOptional(
            StrCodec.DateTimeKind);
      }
      return ourRecognizer;
    }

    public static int Recognize(StrView s) {
      return GetRecognizer().Recognize(s);
    }

    // Читать TOD из Reader.
    public static bool TryRead(StrReader rd, out CUTimeOfDay tod) {
      // The transaction is committed only after a valid value is built, and every early return
      // leaves it uncommitted.
      using (StrReaderTransaction trans = rd.Begin()) {
        tod = MinValue;
        int h = 0;
        int m = 0;
        int s = 0;
        int ms = 0;

        if (!(rd.Integer.ReadValue(out h))) {
          return false;
        }
        if (!rd.Skip(':', false)) {
          return false;
        }
        if (!(rd.Integer.ReadValue(out m))) {
          return false;
        }

        if (rd.Skip(':', false)) {
          if (!(rd.Integer.ReadValue(out s))) {
            return false;
          }

          if (rd.Skip('.', false)) {
            StrView digits = rd.Digits.Read();
            // The fraction is padded to three digits, so ".5" reads as 500 ms and ".05" as 50;
            // ".1234" reads as 1234, which makes the value invalid below.
            Int32.TryParse(digits.ToSafeString().PadRight(3, '0'), out ms);
          }
        }

        // Прочитать DateTimeKind.
        DateTimeKind kind;
        rd.Read<DateTimeKind>(StrCodec.DateTimeKind, out kind);

        // An out-of-range part such as 24:30 yields MsPerDay + 1 here, so IsValid rejects it,
        // while 24:00 passes as end of day.
        tod = new CUTimeOfDay(h, m, s, ms, kind);
        if (!tod.IsValid) {
          return false;
        }

        trans.Commit();
        return true;
      }
    }

    public static bool TryParse(StrView s, out CUTimeOfDay tod) {
      // The view is trimmed first, and the read must then reach the end, so trailing text makes
      // the parse fail.
      StrReader rd = new StrReader(s.Trim());
      if (!TryRead(rd, out tod)) {
        return false;
      }
      return rd.IsEOS;
    }

    public void Write(StrWriter wr) {
      wr.Write(ToStringAuto());
    }
  } ;
}
