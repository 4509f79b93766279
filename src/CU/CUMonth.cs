using System;
using System.Collections.Generic;
using System.Linq;


namespace CU
{
  /// <summary>
  /// Articulates a commodity contract's "inner" (non-rollover) delivery month.
  /// 
  /// You may construct a CUMonth instance from integers, characters, a string or other months.
  /// </summary>
  public struct CUMonth
  {


    /// <summary>
    /// The default value has index 0, which every table here maps to "?", so None prints as "?"
    /// rather than throwing.
    /// </summary>
    public static readonly CUMonth None = default;
    public static readonly CUMonth January = new CUMonth(1);
    public static readonly CUMonth February = new CUMonth(2);
    public static readonly CUMonth March = new CUMonth(3);
    public static readonly CUMonth April = new CUMonth(4);
    public static readonly CUMonth May = new CUMonth(5);
    public static readonly CUMonth June = new CUMonth(6);
    public static readonly CUMonth July = new CUMonth(7);
    public static readonly CUMonth August = new CUMonth(8);
    public static readonly CUMonth September = new CUMonth(9);
    public static readonly CUMonth October = new CUMonth(10);
    public static readonly CUMonth November = new CUMonth(11);
    public static readonly CUMonth December = new CUMonth(12);

    private const int MinIndex = 1;
    private const int MaxIndex = 12;


    /// <summary>
    /// letters describing 12 delivery months
    /// </summary>
    public const string Letters = "FGHJKMNQUVXZ";
    /// <summary>
    /// Slot 0 holds a placeholder so that a month number indexes this string directly, e.g.
    /// IndexedLetters[3] is 'H' for March.
    /// </summary>
    public const string IndexedLetters = "?FGHJKMNQUVXZ";

    //=============================
    //member fields
    private byte myIndex;


    /// <summary>
    /// Builds delivery month from its integer id
    /// </summary>
    public CUMonth(int iMonth)
    {
      // Numbers outside 1..12 produce index 0, so a bad number gives None instead of an exception.
      myIndex = CalcIndex(iMonth);
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    public CUMonth(CUMonth other)
    {
      myIndex = other.myIndex;
    }


    /// <summary>
    /// Builds from date time
    /// </summary>
    public CUMonth(DateTime dt)
    {
      myIndex = CalcIndex(dt);
    }

    /// <summary>
    /// Builds from a date 
    /// </summary>
    public CUMonth(Date d)
    {
      myIndex = CalcIndex(d);
    }

    /// <summary>
    /// Builds delivery month from its letter
    /// </summary>
    public CUMonth(char ch)
    {
      myIndex = CalcIndex(ch);
    }

    /// <summary>
    /// Builds delivery month from its english name (case-insensitive)
    /// </summary>
    public CUMonth(string name)
    {
      myIndex = CalcIndex(name);
    }

    #region properties
    /// <summary>
    /// Checks if this contract month is None (empty)
    /// </summary>
    public bool IsNone { get { return this.myIndex == 0; } }

    /// <summary>
    /// Checks if this month instance was built correctly.
    /// </summary>
    public bool IsValid { get { return IsValidMonth(this.myIndex); } }
    #endregion


    /// <summary>
    /// Returns month number [1..12] corresponding to this month index
    /// </summary>
    public int MonthInt { get { return this.myIndex; } }

    /// <summary>
    /// Returns month letter
    /// </summary>
    public char MonthChar { get { return IndexedLetters[this.myIndex]; } }

    /// <summary>
    /// Returns month name
    /// </summary>
    public string MonthName { get { return Names[this.myIndex]; } }

    /// <summary>
    /// Returns short month name
    /// </summary>
    public string MonthShortName { get { return ShortNames[this.myIndex]; } }

    //=============================
    // static methods

    /// <summary>
    /// Checks if integer value is in range, corresponding to a valid month
    /// </summary>
    public static bool IsValidMonth(int iMonth)
    {
      return MinIndex <= iMonth && iMonth <= MaxIndex;
    }

    /// <summary>
    /// Checks if a charcter can be converted to a valid month
    /// </summary>
    public static bool IsValidMonthChar(char ch)
    {
      // Index 0 is the placeholder, so "greater than 0" rejects both the placeholder and
      // characters that are not found (-1).
      return 0 < IndexedLetters.IndexOf(char.ToUpper(ch));
    }


    //-----------------------------
    #region calculating indexes from something
    static private byte CalcIndex(int iMonth)
    {
      if (!IsValidMonth(iMonth)) return 0;
      return (byte)iMonth;
    }

    static private byte CalcIndex(DateTime dt)
    {
      return CalcIndex(dt.Month);
    }

    static private byte CalcIndex(Date d)
    {
      return CalcIndex(d.Month);
    }

    static private byte CalcIndex(char ch)
    {
      // IndexOf returns -1 for an unknown letter and 0 for the placeholder, and both fail the
      // range check and give None; the search is case-insensitive.
      int imonth = IndexedLetters.IndexOf(char.ToUpper(ch));
      return CalcIndex(imonth);
    }

    /// <summary>
    /// The match compares the whole full name only, so "Jan" gives None; a string argument reaches
    /// this overload through a conversion to StrView.
    /// </summary>
    static private byte CalcIndex(StrView name)
    {
      for (byte i = MinIndex; i <= MaxIndex; i++)
        if (name.IsEqualTo(Names[i], true)) return i;
      return 0;
    }

    #endregion


    #region reading from a StrReader

    /// <summary>
    /// Index 0 is a placeholder so that Names[month] lines up with the month number; the array is
    /// public and writable, so changing it affects every month.
    /// </summary>
    public static readonly string[] Names = {
        "?", "January", "February", "March", "April",
        "May", "June", "July", "August",
        "September", "October", "November", "December"
    };

    public static readonly string[] ShortNames = {
        "?", "Jan", "Feb", "Mar", "Apr",
        "May", "Jun", "Jul", "Aug",
        "Sep", "Oct", "Nov", "Dec"
    };

    public static int RecognizeLetter(StrView s)
    {
      // This recognizes at most one letter and returns 1 or 0, not a month.
      return (s.IsFront((IEnumerable<char>)Letters, true)) ? 1 : 0;
    }

    public static int RecognizeName(StrView s)
    {
      for (int i = MinIndex; i <= MaxIndex; i++)
      {
        string sname = Names[i];
        // This returns the number of characters matched, not the month number.
        if (s.StartsWith(sname, true)) return sname.Length;
      }
      return 0;
    }

    public static bool TryReadName(StrReader rd, out CUMonth dlMonth)
    {
      for (int i = MinIndex; i <= MaxIndex; i++)
      {
        // The full names are tried before the short names in TryParse, so "March" is not consumed
        // as "Mar" with "ch" left over.
        if (rd.Skip(Names[i], true)) { dlMonth = new CUMonth(i); return true; }
      }
      dlMonth = CUMonth.None; return false;
    }

    public static bool TryReadShortName(StrReader rd, out CUMonth dlMonth)
    {
      for (int i = MinIndex; i <= MaxIndex; i++)
      {
        if (rd.Skip(ShortNames[i], true)) { dlMonth = new CUMonth(i); return true; }
      }
      dlMonth = CUMonth.None; return false;
    }

    public static bool TryReadChar(StrReader rd, out CUMonth dlMonth)
    {
      for (int i = MinIndex; i <= MaxIndex; i++)
      {
        // Each letter is tried against the current reader position, so only one letter is consumed
        // per call.
        if (rd.Skip(IndexedLetters[i], true)) { dlMonth = new CUMonth(i); return true; }
      }
      dlMonth = CUMonth.None; return false;
    }

    public static bool TryReadInt(StrReader rd, out CUMonth dlMonth)
    {
      int iMonth;
      if (!rd.Integer.ReadValue(out iMonth))
      {
        dlMonth = CUMonth.None; return false;
      }
      // A number that was read but lies outside 1..12 still returns true, with dlMonth set to
      // None.
      dlMonth = new CUMonth(iMonth); return true;
    }


    public void WriteName(StrWriter wr)
    { wr.Write(this.MonthName); }
    public void WriteChar(StrWriter wr)
    { wr.Write(IndexedLetters[this.myIndex]); }

    #endregion


    #region Parsing strings
    public static bool TryParse(StrView s, out CUMonth dlMonth)
    {
      // The order matters: full name, then short name, then letter, then number. A name like "May"
      // must be tried before the single letter 'M'. The && chain stops at the first reader that
      // succeeds.
      StrReader rd = new StrReader(s.Trim());
      if (!TryReadName(rd, out dlMonth) &&
          !TryReadShortName(rd, out dlMonth) &&
          !TryReadChar(rd, out dlMonth) &&
          !TryReadInt(rd, out dlMonth)) { return false; }
      return true;
    }
    /// <summary>
    /// If parsing fails this returns None, because TryParse leaves dlMonth at None.
    /// </summary>
    public static CUMonth Parse(StrView s)
    { CUMonth dlMonth; TryParse(s, out dlMonth); return dlMonth; }
    #endregion


    #region conversions from values to strings

    /// <summary>
    /// Overloaded ToString() method
    /// </summary>
    public override string ToString()
    {
      return this.MonthName;
    }

    /// <summary>
    /// Returns a zoulu character corresponding to the inner
    /// month number
    /// </summary>
    public static char GetLetter(int iMonth)
    {
      // An invalid month gives '?' instead of throwing.
      byte i = CalcIndex(iMonth);
      return IndexedLetters[i];
    }

    /// <summary>
    /// Returns a month name as a string
    /// </summary>
    public static string GetName(int iMonth)
    {
      byte i = CalcIndex(iMonth);
      return Names[i];
    }

    /// <summary>
    /// Returns a short month name as a string
    /// </summary>
    public static string GetShortName(int iMonth)
    {
      byte i = CalcIndex(iMonth);
      return ShortNames[i];
    }
    #endregion
  }
}
