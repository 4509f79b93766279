/*
 * Converts dates to and from the text of seasonality timelines. Intraday cells look like "04:05"
 * under day headers, and daily cells look like "03 Feb" under year headers. Each TryGetValue reads
 * a "from;to" string followed by a header, which may be a double header split by a backslash. It
 * turns the to-part into a DateTime, choosing the first or second header by comparing from with
 * to. Month, Digits2 and Digits4 supply the shared reading and formatting on CU.StrReader.
 */
using System;

namespace DORLABEX.Base.Seasonality;



public class SeasonalityParser {

  /// <summary>
  /// Matches backslash characters, which separate the two halves of a double header.
  /// </summary>
  private static readonly CU.IStrRecognizer BackSlashRecognizer = new CU.StrRecognizer.TChar('\\', int.MaxValue);

  public static void UnitTest() {
    SeasonalityParser.Intraday.UnitTest();
    SeasonalityParser.Daily.UnitTest();
  }

  static bool skipColon(CU.StrReader rd) => rd.Skip(CU.StrRecognizer.Colon);

  static bool skipSemicolon(CU.StrReader rd) => rd.Skip(CU.StrRecognizer.SemiColon);

  static bool skipBlanks(CU.StrReader rd) => rd.Skip(CU.StrRecognizer.Blanks);

  static bool skipBackSlash(CU.StrReader rd) => rd.Skip(BackSlashRecognizer);

  /// <summary>
  /// Both digit reads always run because the results are combined only at the end. The colon skip's
  /// result is ignored, so success rests on the two two-digit reads.
  /// </summary>
  static bool TryReadHM(CU.StrReader rd, out int iHour, out int iMinute) {
    bool h = SeasonalityParser.Digits2.TryReadValue(rd, out iHour);
    skipColon(rd);
    bool d = SeasonalityParser.Digits2.TryReadValue(rd, out iMinute);
    return h && d;
  }


  /// <summary>
  /// Reads a header such as "09 Feb 2022": a two-digit day, a month name and a four-digit year,
  /// skipping blanks between them.
  /// </summary>
  static bool TryReadDMY(CU.StrReader rd, out int iDay, out int iMonth, out int iYear) {
    bool i = SeasonalityParser.Digits2.TryReadValue(rd, out iDay);
    skipBlanks(rd);
    bool d = SeasonalityParser.Month.TryReadValue(rd, out iMonth);
    skipBlanks(rd);
    bool h = SeasonalityParser.Digits4.TryReadValue(rd, out iYear);
    return i && d && h;
  }

  static bool TryReadDM(CU.StrReader rd, out int iDay, out int iMonth) {
    bool h = SeasonalityParser.Digits2.TryReadValue(rd, out iDay);
    skipBlanks(rd);
    bool d = SeasonalityParser.Month.TryReadValue(rd, out iMonth);
    return h && d;
  }

  static bool TryReadYear(CU.StrReader rd, out int iYear) => SeasonalityParser.Digits4.TryReadValue(rd, out iYear);

  public class Intraday {

    public static string GetTimelineCellStr(DateTime dt) {
      string h = SeasonalityParser.Digits2.GetStr(dt.Hour);
      string d = SeasonalityParser.Digits2.GetStr(dt.Minute);
      return h + ":" + d;
    }

    public static string GetTimelineHeaderStr(DateTime dt) {
      string d = SeasonalityParser.Digits2.GetStr(dt.Day);
      string h = SeasonalityParser.Month.GetStr(dt.Month);
      string i = SeasonalityParser.Digits4.GetStr(dt.Year);
      return d + " " + h + " " + i;
    }
    /// <summary>
    /// With isDoubleDay, the previous day and a backslash go first, so 3 Feb 2000 gives "02 Feb
    /// 2000\03 Feb 2000".
    /// </summary>
    public static string GetTimelineHeaderStr(DateTime dt, bool isDoubleDay) {
      string d = GetTimelineHeaderStr(dt);
      return !isDoubleDay ? d : d = GetTimelineHeaderStr(dt.AddDays(-1)) + "\\" + d;
    }

    /// <summary>
    /// Expects "HH:MM;HH:MM", then a "dd Mon yyyy" header, with an optional backslash; nothing
    /// after the backslash is read. Only the to-time goes into the result, and the from-time only
    /// picks the day. Returns false with value at default when a part fails to read. A day or hour
    /// out of range reaches the DateTime constructor and throws instead.
    /// </summary>
    public static bool TryGetValue(string compositeString, out DateTime value) {
      var rd = new CU.StrReader(compositeString);
      value = default(DateTime);
      if (!TryReadHM(rd, out int iFromHour, out int iFromMin))
        return false;
      if (!skipSemicolon(rd))
        return false;
      if (!TryReadHM(rd, out int iToHour, out int iToMin))
        return false;
      if (!SeasonalityParser.TryReadDMY(rd, out int iDay, out int iMonth, out int iYear))
        return false;
      bool isNextDay = skipBackSlash(rd);
      // Minutes since midnight, so 22:05 becomes 1325 and times compare as single numbers.
      int fromValue = iFromHour * 60 + iFromMin;
      int toValue = iToHour * 60 + iToMin;
      // With a double header, a to-time later than the from-time lies on the first day, and any
      // other lies on the second.
      bool shift = isNextDay && toValue > fromValue;
      int di = isNextDay ? 1 : 0;
      if (shift)
        di--;
      // Example: "22:05;22:06" with "09 Feb 2022\10 Feb 2022" gives 1326 > 1325, so di = 1 - 1 = 0
      // and the result is 9 Feb 22:06. Equal times give di = 1, which is 10 Feb. Without a
      // backslash, di is always 0.
      DateTime dt = new DateTime(iYear, iMonth, iDay, iToHour, iToMin, 0).AddDays(di);
      value = dt;
      return true;
    }

    /// <summary>
    /// The success flag is dropped, so unreadable text gives default(DateTime).
    /// </summary>
    public static DateTime GetValue(string compositeString) { TryGetValue(compositeString, out DateTime d); return d; }


    static bool VerifyTimelineCellStr(DateTime dt, string expectedResult) => GetTimelineCellStr(dt) == expectedResult;

    static bool VerifyTimelineHeaderStr(DateTime dt, bool isDoubleDay, string expectedResult)
      => GetTimelineHeaderStr(dt, isDoubleDay) == expectedResult;

    public static bool VerifyGetValue(string compositeString, DateTime expectedResult) => GetValue(compositeString) == expectedResult;


    public static void UnitTest() {
      var dt = new DateTime(2000, 2, 3, 4, 5, 6);

      VerifyTimelineCellStr(dt, "04:05");
      VerifyTimelineHeaderStr(dt, false, "03 Feb 2000");
      VerifyTimelineHeaderStr(dt, true, "02 Feb 2000\\03 Feb 2000");

      // The digit readers stop after two digits, which lets "22:0509" split into minute 05 and day
      // 09.
      string dts1 = "22:05;22:0509 Feb 2022\\10 Feb 2022";
      var dt1 = new DateTime(2022, 2, 10, 22, 5, 0);
      VerifyGetValue(dts1, dt1);

      string dts2 = "22:05;22:0609 Feb 2022\\10 Feb 2022";
      var dt2 = new DateTime(2022, 2, 9, 22, 6, 0);
      VerifyGetValue(dts2, dt2);

      string dts3 = "22:05;22:0509 Feb 2022";
      var dt3 = new DateTime(2022, 2, 9, 22, 5, 0);
      VerifyGetValue(dts3, dt3);
    }
  }

  public class Daily {

      public static string GetTimelineCellStr(DateTime dt) {
      string h = SeasonalityParser.Digits2.GetStr(dt.Day);
      string d = SeasonalityParser.Month.GetStr(dt.Month);
      return h + " " + d;
    }

    public static string GetTimelineHeaderStr(DateTime dt) {
      return Digits4.GetStr(dt.Year);
    }

    /// <summary>
    /// With isDoubleYear, the previous year goes first, so 2000 gives "1999\2000".
    /// </summary>
    public static string GetTimelineHeaderStr(DateTime dt, bool isDoubleYear) {
      string d = GetTimelineHeaderStr(dt);
      return !isDoubleYear ? d : d = GetTimelineHeaderStr(dt.AddYears(-1)) + "\\" + d;
    }


    /// <summary>
    /// Expects "dd Mon;dd Mon", then a four-digit year, with an optional backslash whose remainder
    /// is not read. The result is the to-date at 12:00 in the header year or the next one. Returns
    /// false with value at default when a part fails, and 29 Feb in a non-leap year makes the
    /// DateTime constructor throw.
    /// </summary>
    public static bool TryGetValue(string compositeString, out DateTime value) {
      var rd = new CU.StrReader(compositeString);
      value = default(DateTime);
      if (!TryReadDM(rd, out int iFromDay, out int iFromMonth))
        return false;
      if (!skipSemicolon(rd))
        return false;
      if (!TryReadDM(rd, out int iToDay, out int iToMonth))
        return false;
      if (!TryReadYear(rd, out int iYear))
        return false;
      bool isNextYear = skipBackSlash(rd);
      // Trace "10 Feb;11 Feb2021\2022": 11 Feb is later, so shift is true, di = 0, and the result
      // is 11 Feb 2021. With "09 Feb" or an equal date, di stays 1, giving 2022.
      bool shift = isNextYear && (iToMonth > iFromMonth || (iToMonth == iFromMonth && iToDay > iFromDay));
      int di = isNextYear ? 1 : 0;
      if (shift)
        di--;
      iYear += di;
      var dt = new DateTime(iYear, iToMonth, iToDay, 12, 0, 0);

      value = dt;
      return true;
    }


    public static DateTime GetValue(string compositeString) { TryGetValue(compositeString, out DateTime d); return d; }


    static bool VerifyTimelineCellStr(DateTime dt, string expectedResult) => GetTimelineCellStr(dt) == expectedResult;

    static bool VerifyTimelineHeaderStr(DateTime dt, bool isDoubleDay, string expectedResult)
      => GetTimelineHeaderStr(dt, isDoubleDay) == expectedResult;

    public static bool VerifyGetValue(string compositeString, DateTime expectedResult) => GetValue(compositeString) == expectedResult;


    public static void UnitTest() {
      var dt = new DateTime(2000, 2, 3, 4, 5, 6);

      VerifyTimelineCellStr(dt,"03 Feb");
      VerifyTimelineHeaderStr(dt, false, "2000");
      VerifyTimelineHeaderStr(dt, true, "1999\\2000");

      string dts1 = "10 Feb;10 Feb2021\\2022";
      var dt1 = new DateTime(2022, 2, 10, 12, 0, 0);
      VerifyGetValue(dts1, dt1);

      string dts2 = "10 Feb;11 Feb2021\\2022";
      var dt2 = new DateTime(2021, 2, 11, 12, 0, 0);
      VerifyGetValue(dts2, dt2);

      string dts3 = "10 Feb;09 Feb2021\\2022";
      var dt3 = new DateTime(2022, 2, 9, 12, 0, 0);
      VerifyGetValue(dts3, dt3);
    }

  }



  class Month {

    static CU.IStrRecognizer ourRecognizer;
    static string[] ourNames = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

    public static string[] AllNames => ourNames;

    /// <summary>
    /// iMonth must be 1 to 12, so 2 gives "Feb" and other values throw IndexOutOfRangeException.
    /// </summary>
    public static string GetStr(int iMonth) => ourNames[iMonth - 1];

    public static string GetStr(DateTime dt) => GetStr(dt.Month);
    public static string GetStr(CU.Date d) => GetStr(d.Day);

    /// <summary>
    /// Combines one literal per name under TFirst; it is built on first use and then kept.
    /// </summary>
    static CU.IStrRecognizer getRecognizer() {
      if (ourRecognizer == null) {
        var tFirst = new CU.StrRecognizer.TFirst();
        foreach (string name in ourNames)
          tFirst.Add(new CU.StrRecognizer.TLiteral(name, true));
        ourRecognizer = tFirst;
      }
      return ourRecognizer;
    }

    public static CU.IStrRecognizer Recognizer => getRecognizer();


    /// <summary>
    /// Prefix match under the current culture ignoring case, so "February" gives index 1; returns
    /// -1 when no name matches.
    /// </summary>
    static int indexOfName(string name) {
      for (int i = 0; i < ourNames.Length; i++)
        if (name.StartsWith(ourNames[i], StringComparison.CurrentCultureIgnoreCase))
          return i;
      return -1;
    }

    static int indexOfName(CU.StrView name) {
      for (int i = 0; i < ourNames.Length; i++)
        if (name.IsEqualTo(ourNames[i], ignoreCase: true))
          return i;
      return -1;
    }


    /// <summary>
    /// Gives 0 for an unknown name, since indexOfName returns -1.
    /// </summary>
    public static int GetValue(string name) => 1 + indexOfName(name);


    public static int GetValue(CU.StrView name) => 1 + indexOfName(name);


    /// <summary>
    /// Succeeds only for a recognized name, giving iMonth 1 to 12; an empty read leaves iMonth at
    /// 0.
    /// </summary>
    public static bool TryReadValue(CU.StrReader rd, out int iMonth) {
      var r = rd.Read(Recognizer);
      iMonth = r.NotEmpty ? GetValue(r) : 0;
      return iMonth > 0;
    }
  }

  class Digits2 {

    /// <summary>
    /// Pads to at least two characters: 4 gives "04", while 123 stays "123".
    /// </summary>
    public static string GetStr(int iDay) {
      return iDay.ToString().PadLeft(2, '0');
    }
    public static int GetValue(string s) => int.Parse(s);

    public static bool TryReadValue(CU.StrReader rd, out int value) => CU.StrUtil.TryParse(rd.Read(Recognizer), out value);

    /// <summary>
    /// A new recognizer is built on every access, and it reads two digit characters.
    /// </summary>
    public static CU.IStrRecognizer Recognizer => new CU.StrRecognizer.TCharInclude(char.IsDigit, 2, 2);

  }

  class Digits4 {

    public static string GetStr(int iDay) {
      return iDay.ToString().PadLeft(4, '0');
    }
    public static int GetValue(string s) => int.Parse(s);

    public static bool TryReadValue(CU.StrReader rd, out int value) => CU.StrUtil.TryParse(rd.Read(Recognizer), out value);

    public static CU.IStrRecognizer Recognizer => new CU.StrRecognizer.TCharInclude(char.IsDigit, 4, 4);

  }

}
