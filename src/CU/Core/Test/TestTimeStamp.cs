/*
 * Holds a time stamp both as a DateTime and as a twelve-digit string of two-digit year, month,
 * day, hour, minute and second. Setting a DateTime composes the string. Setting a string stores it
 * as given and parses it into a UTC DateTime, reading the year as 2000 plus the two digits.
 * DateTime.MinValue marks an invalid stamp, and ToString then returns an empty string.
 */
using System;

namespace CU.Core.Test {
  /// <summary>
  /// With Properties: Value:DateTime, ToString:str
  /// </summary>
  class TestTimeStamp {
    public static TestTimeStamp UtcNow { get { return new TestTimeStamp(DateTime.UtcNow); } }
    public static bool TryParse(string s, out TestTimeStamp ts) {
      ts = new TestTimeStamp(s);
      return ts.IsValid;
    }
    public TestTimeStamp() { Clear(); }
    public TestTimeStamp(System.DateTime dt) { Set(dt); }
    public TestTimeStamp(string strValue) { Set(strValue); }
    public TestTimeStamp(TestTimeStamp other) {
      myValue = other.myValue;
      myStrValue = other.myStrValue;
    }
    public TestTimeStamp Clone() { return new TestTimeStamp(this); }
    /// <summary>
    /// Clear and every failed parse leave MinValue, which is the value this test rejects.
    /// </summary>
    public bool IsValid { get { return myValue > DateTime.MinValue; } }
    public void Clear() {
      myValue = DateTime.MinValue;
      myStrValue = null;
    }
    /// <summary>
    /// The text is kept even when parsing fails, so StrValue can hold text while IsValid is false.
    /// </summary>
    public bool Set(string strValue) {
      myStrValue = strValue;
      return tryParse(myStrValue, out myValue); }
    public void Set( DateTime dt) { myValue = dt; myStrValue = compose(dt); }
    public DateTime  Value { get { return myValue; } set { Set(value); } }
    static readonly IStrRecognizer recognize2Digits = StrUtil.RDigitCount(2, 2);
    public string StrValue{get { return myStrValue; } set { Set(value); }}
    public override string ToString() { if (!IsValid) return string.Empty; return myStrValue; }
    static string compose(System.DateTime dt) {
      // DateTimes after 2100 will also have only 2 year digits. Too bad, but:
      // Not my fault if we're not dead by then.

      int y = dt.Year % 100;
      string syear = y.ToString("D2");
      int month = dt.Month;
      string smonth = month.ToString("D2");
      int day = dt.Day;
      string sday = day.ToString("D2");
      int hour = dt.Hour;
      string shour = hour.ToString("D2");
      int minute = dt.Minute;
      string sminute = minute.ToString("D2");
      int second = dt.Second;
      string ssecond = second.ToString("D2");
      return syear + smonth + sday + shour + sminute + ssecond;
    }
    static bool tryParse(string strTimeStamp, out DateTime dt) {
      StrReader rd = strTimeStamp;
      dt = DateTime.MinValue;
      int year;
      if ( !read2DigitsInt(rd, out year)) return false;
      year += 2000;
      int month;
      if ( !read2DigitsInt(rd, out month)) return false;
      int day;
      if ( !read2DigitsInt(rd, out day)) return false;
      int hour;
      if ( !read2DigitsInt(rd, out hour)) return false;
      int minute;
      if (!read2DigitsInt(rd, out minute)) return false;
      int second;
      if ( !read2DigitsInt(rd, out second)) return false;
      // Fields that are all two digits but out of range, such as month 13 or hour 25, make the
      // constructor throw. The catch turns this into a false result with MinValue.
      try { dt = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc); }
      catch (ArgumentOutOfRangeException) { dt = DateTime.MinValue; return false; }
      return true;
    }
    static bool read2DigitsInt(StrReader rd, out int value) {
      // A null view means no match was found, so the field counts as missing and the whole parse
      // fails.
      StrView t = rd.Read(recognize2Digits);
      if (t.IsNull) { value = 0; return false;}
      return StrUtil.VInteger.ReadValue(ref t, out value); // ignores view
    }
    DateTime myValue;
    string myStrValue;
  }//cl:TestTimeStamp
} // end namespace
