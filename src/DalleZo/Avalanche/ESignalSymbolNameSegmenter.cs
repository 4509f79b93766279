/*
 * Splits an uppercased symbol string into segments in one pass in the constructor: root, month,
 * quarter, year, forward marker, spread, put/call and strike, exchange code and trailing text.
 * Each segment is then exposed as a read-only property. The constructor moves a Parser cursor
 * forward and picks a branch by suffix. -AMP and -AMG use fixed-offset paths and -IDIR takes a
 * shortcut. Every other symbol is read as month-then-year or, for suffixes listed in
 * RevMYExchanges, as year-then-month. Derived properties such as ExpYear, ExpMonth and IsExpired
 * are recomputed from the stored segments and the clock on every read, and static helpers build
 * fresh instances to compare, rebuild or split other symbol strings.
 */
using System;

using CommonUtility;

namespace DalleZo.Avalanche
{
  // This parser has to be aware of exchanges that reversed MY convention for forwards.Instead of MonthYear they use YearMonth.
  public class ESignalSymbolNameSegmenter
  {
    /// <summary>
    /// Segments are kept as raw strings; any segment the constructor returns before reaching stays
    /// null.
    /// </summary>
    string mySymbol;
    string myRoot;
    string myMonthChar, myQuarterChar, myYearChar;
    string myForwardChar;
    string mySpreadSegment;
    string myCallPutChar, myStrikeInt;
    string myExchangeCode, myRemaining;

    // For AMP or AMG --YM-YMD & YM-YM
    bool myIsAmerex;
    bool myHasSession;

    /// <summary>
    /// Parser position where the year digits start, or -1 when no year was read; it moves forward
    /// by one when a quarter digit is split off the year.
    /// </summary>
    int myYearPos;
    bool myRevMonthYear;

    /// <summary>
    /// Twelve month-code letters; C is also accepted where a month is expected, and that case is
    /// handled separately in the constructor.
    /// </summary>
    static CharacterSet ourMonthCodes;
    static CharacterSet ourPutCall;
    static LiteralSet ourRootExtLitSet;

    static ESignalSymbolNameSegmenter()
    {
      ourMonthCodes = new CharacterSet("FGHJKMNQUVXZ");
      ourPutCall = new CharacterSet("PC");
      ourRootExtLitSet = new LiteralSet(false);
      ourRootExtLitSet.Add("A0");
      // RevMYExchanges is a public settable property, so callers may replace this list;
      // IsRevMYSuffix and IsRevMYSymbol read it on every call.
      RevMYExchanges = new string[] { "EEX", "ICE", "ICN", "LME", "OMC", "SGX", "SGC", "SGF" };
    }

    public ESignalSymbolNameSegmenter(string aSym, bool isOption = false)
    {
      // Input is uppercased and trimmed before the kit parser sees it, and its Symbol is
      // normalised again, so every later EndsWith and set test works on uppercase text.
      KitSymbolNameParser symbolParser = KitSymbolNameParser.Parse(aSym.ToUpper().Trim());
      string sym = symbolParser.Symbol.ToUpper().Trim();
      mySymbol = sym;
      myRoot = null;
      myMonthChar = null;
      myQuarterChar = null;
      myYearChar = null;
      myYearPos = -1;
      mySpreadSegment = null;
      myCallPutChar = null;
      myStrikeInt = null;
      myExchangeCode = null;
      myRemaining = null;

      myHasSession = false;
      // YearChar uses this flag to strip the century that the -AMP and -AMG paths add.
      myIsAmerex = (sym.Length > 4 && (sym.EndsWith("-AMP") || sym.EndsWith("-AMG")));
      
      Parser p = new Parser(sym);

      // Decided once from the suffix; it selects the year-then-month branch further down.
      myRevMonthYear = IsRevMYSymbol(sym, isOption);

      // For these suffixes month and year are parsed as usual and then cleared after parsing.
      bool isSpecial = sym.Length > 4 && (sym.EndsWith("-FX") || sym.EndsWith("-BA") || sym.EndsWith("-PX") || sym.EndsWith("-GB") || sym.EndsWith("-CL") || sym.EndsWith("-CE") || sym.EndsWith("-GT"));
      // for AMP and AMG , parse year MonthYear-Month
      if (sym.Length > 16 && sym.EndsWith("-AMP"))
      {
        // The -AMP path skips a fixed six-character prefix, then a month letter and a number, and
        // keeps only the second month letter and number. That two-digit year gets 2000 added, e.g.
        // 24 becomes 2024. Any unexpected character returns early and leaves root and the later
        // segments null.
        p.GetLiteral(6, false);
        if (!p.IsNextCharFromSet(ourMonthCodes, false))
          return;
        p.GetLiteral(1, false);
        if (!p.IsNextDigit(false))
          return;
        p.GetNumToken(false);

        if (!p.IsNextCharFromSet(ourMonthCodes, false))
          return;

        myMonthChar = p.GetLiteral(1, false);
        if (!p.IsNextDigit(false))
          return;

        myYearChar = p.GetNumToken(false);
        myYearChar = (int.Parse(myYearChar) + 2000).ToString();
        return;
      }
      else if (sym.Length > 15 && sym.EndsWith("-AMG"))
      {
        // Same layout as the -AMP path, but with a five-character prefix.
        p.GetLiteral(5, false);
        if (!p.IsNextCharFromSet(ourMonthCodes, false))
          return;
        p.GetLiteral(1, false);
        if (!p.IsNextDigit(false))
          return;
        p.GetNumToken(false);

        if (!p.IsNextCharFromSet(ourMonthCodes, false))
          return;

        myMonthChar = p.GetLiteral(1, false);
        if (!p.IsNextDigit(false))
          return;

        myYearChar = p.GetNumToken(false);
        myYearChar = (int.Parse(myYearChar) + 2000).ToString();
        return;
      }
      else if (sym.EndsWith("-IDIR"))
      {
        // Everything before the five-character -IDIR suffix is the root; nothing further is
        // parsed.
        myExchangeCode = "IDIR";
        myRoot = sym.Substring(0, sym.Length - 5);
        return;
      }

      // The root runs up to the first space; with no space the whole symbol is the root and
      // nothing else is parsed.
      myRoot = p.GetUpToDelimiter(' ', false);
      if (myRoot == null)
      {
        myRoot = p.GetRemainingContent(false);
        return;
      }
      // Roots starting with O: take the rest of the string verbatim, so no month, year or strike
      // segments are produced.
      if (myRoot.StartsWith("O:"))
      {
        myRoot = myRoot + p.GetRemainingContent(false);
        return;
      }

      // There can be a root extension after the root after a space
      if (p.IsNextLiteralFromSet(ourRootExtLitSet, false))
      {
        string rootExt = p.GetLiteralFromSet(ourRootExtLitSet, false);
        myRoot = myRoot + " " + rootExt;
      }

      // There can be a month and a year... or just a year
      string yearNoSep = null;
      // Digits right after the root are read ahead and their start position saved. Followed by '!'
      // they are a forward marker; otherwise they may turn out to be the year of a layout with
      // digits before the month letter.
      int yearPosNoSep = p.GetPos();
      bool foundForwardMarker = false;
      if (p.IsNextDigit(false))
      {
        yearNoSep = p.GetNumToken(false);
        if (p.PeekChar() == '!')
        {
          foundForwardMarker = true;
          myForwardChar = yearNoSep;
          p.GetChar();
        }
      }

      // If we already found a forward character, the other symbol segments haven't been installed, so skip this part
      if (!foundForwardMarker)
      {
        // Month and Year expected
        if (!myRevMonthYear)
        {
          // Month and Year expected
          if (!p.IsNextCharFromSet(ourMonthCodes, false) && !p.IsNextChar('C', true, false))
          {
            // Unparseable text stops segmentation here: the rest goes to Remaining, and exchange
            // code, spread and strike stay null.
            myRemaining = p.GetRemainingContent(false);
            return;
          }
          myMonthChar = p.GetLiteral(1, false); // accept C

          if (!p.IsNextDigit(false))
          {
            myRemaining = p.GetRemainingContent(false);
            return;
          }

          // If digits came before the month letter, they become the year and the digits after the
          // letter are skipped, so the earlier number wins.
          if (yearNoSep != null)
          {
            myYearPos = yearPosNoSep;
            myYearChar = yearNoSep;
            p.SkipNumToken(false);
          }
          else
          {
            myYearPos = p.GetPos();
            myYearChar = p.GetNumToken(false);
          }

          // Quarters...
          if (myMonthChar.ToUpperInvariant() == "Q")
          {
            // A three- or five-digit number after Q carries a leading quarter digit: Q325 gives
            // quarter 3 and year 25, and YearPos moves past the quarter digit. Other lengths leave
            // Q as a month letter.
            if (myYearChar.Length == 3 || myYearChar.Length == 5)
            {
              myQuarterChar = myYearChar.Substring(0, 1);
              myMonthChar = null;
              myYearChar = myYearChar.Substring(1);
              myYearPos++;
            }
          }

          // A recognized quarter skips the marker checks
          if (myMonthChar != null)
          {
            // Ambiguity of the bare M and C markers
            if (myMonthChar.ToUpperInvariant() == "M" && myYearChar.Length == 1)
            {
              // In this case, the bare "M" is the marker for month as a data type request
              myMonthChar = myYearChar = null;
            }
            // Check for the C! and Q! markers
            else
            {
              // C or Q followed directly by '!' turns the number into a forward marker; Q also
              // clears the year.
              if (myMonthChar.ToUpperInvariant() == "C" && p.PeekChar() == '!')
              {
                p.GetChar();
                foundForwardMarker = true;
                myForwardChar = myYearChar;
                myMonthChar = null;
              }
              else if (myMonthChar.ToUpperInvariant() == "Q" && p.PeekChar() == '!')
              {
                p.GetChar();
                foundForwardMarker = true;
                myForwardChar = myYearChar;
                myMonthChar = null;
                myYearChar = null;
              }
            }
          }
        }
        // Reversed Year-Month convention

        else
        {
          // In the reversed layout the year digits come first, taken from the look-ahead if
          // present, then one month letter; e.g. 25Z yields year 25 and month Z.
          if (yearNoSep != null)
          {
            myYearPos = yearPosNoSep;
            myYearChar = yearNoSep;
          }
          else
          {
            if (!p.IsNextDigit(false))
            {
              myRemaining = p.GetRemainingContent(false);
              return;
            }

            myYearPos = p.GetPos();
            myYearChar = p.GetNumToken(false);
          }

          if (!p.IsNextCharFromSet(ourMonthCodes, false))
          {
            myRemaining = p.GetRemainingContent(false);
            return;
          }

          myMonthChar = p.GetLiteral(1, false); // accept C
        } 
      }

      // Foreign Exchange symbols
      if (isSpecial)
      {
        myMonthChar = myYearChar = null;
      }

      // A spread segment overrides the month and year, so both are cleared. Without one, an
      // optional P or C followed by a number is read as put/call and strike.
      mySpreadSegment = GetSpreadSegment(p);
      if (mySpreadSegment == null)
      {
        if (p.IsNextCharFromSet(ourPutCall, false))
        {
          myCallPutChar = p.GetLiteral(1, false);
          myStrikeInt = p.GetNumToken(false);
        }
      }
      else
      {
        myMonthChar = null;
        myYearChar = null;
      }

      // An exchange code is taken only from a '-' followed by a symbol token; whatever is left,
      // trimmed, becomes Remaining.
      myExchangeCode = GetExchangeCode(p);
      myRemaining = p.GetRemainingContent(false).Trim();
      // Remaining of exactly =1 to =4 counts as a session, which Root then appends after the
      // exchange code.
      myHasSession = myRemaining != null && ((string.Compare(myRemaining, "=1") == 0) || (string.Compare(myRemaining, "=2") == 0) || string.Compare(myRemaining, "=3") == 0 || string.Compare(myRemaining, "=4") == 0);
    }

    public static string[] RevMYExchanges { get; set; }

    // helper method
    public static bool IsRevMYSuffix(string suffix)
    {
      if (string.IsNullOrWhiteSpace(suffix))
      {
        return false;
      }
      // A leading dash is dropped, so both -ICE and ICE match; the comparison uses the uppercased
      // text.
      string s = suffix.Trim().StartsWith("-") ? suffix.Trim().ToUpperInvariant().Substring(1) : suffix.Trim().ToUpperInvariant();
      return Array.IndexOf(RevMYExchanges , s) >= 0;
    }

    public static bool IsRevMYSymbol(string symbol, bool isOption = false)
    {
      if (string.IsNullOrWhiteSpace(symbol))
      {
        return false;
      }

      string s = symbol.Trim().ToUpperInvariant();

      // Extract suffix and see if it's one of the known ones
      int dashPos = s.IndexOf('-');
      if (dashPos < 0)
      {
        return false;
      }
      // The suffix is everything after the first dash, cut at any '=' session part, so SYM-ICE=2
      // checks ICE; LME options keep the month-then-year order.
      string sfx = s.Substring(dashPos + 1);
      int sessionPos = sfx.IndexOf('=');
      if (sessionPos >= 0)
      {
        sfx = sfx.Substring(0, sessionPos);
      }
      if(sfx == "LME" && isOption)
      {
        return false;
      }
      return Array.IndexOf(RevMYExchanges, sfx) >= 0;
    }

    public static string AdjustMYBySuffix(string my, string suffix)
    {
      if (string.IsNullOrWhiteSpace(my))
      {
        return my;
      }
      if(my.Length < 2)
      {
        return my;
      }
      if(!IsRevMYSuffix(suffix))
      {
        return my;
      }
      // Moves the first character to the end, e.g. Z5 becomes 5Z; values shorter than two
      // characters, or with a suffix that is not reversed, come back unchanged.
      return my.Substring(1) + my[0];
    }


    public string Symbol => mySymbol;

    public string BareRoot => myRoot;

    // Returns the root plus the exchange code, formatted as "ROOT-EXCH"
    public string Root
    {
      get
      {
        // A null root makes Root null; the session text is appended only when the constructor
        // recognised a session.
        if (myRoot == null)
        {
          return null;
        }
        if (myExchangeCode == null)
        {
          return myHasSession ? myRoot + myRemaining : myRoot;
        }
        return myHasSession ? myRoot + "-" + myExchangeCode + myRemaining : myRoot + "-" + myExchangeCode;
      }
    }
    public string MonthChar => myMonthChar;
    public string QuarterChar => myQuarterChar;
    public string YearChar
    {
      get
      {
        if (!myIsAmerex) // in case of -AMP or -AMG, strip the century
        {
          return myYearChar;
        }
        // For -AMP and -AMG the stored four-digit year loses its first two characters, so 2024
        // returns 24; values of three characters or fewer pass through.
        return myYearChar == null || myYearChar.Length <= 3 ? myYearChar : myYearChar.Substring(2);
      }
    }

    public string ForwardChar => myForwardChar;
    public bool ReverseMonthYear => myRevMonthYear;

    public string SpreadSegment => mySpreadSegment;

    public string CallPutChar => myCallPutChar;

    public string StrikeInt => myStrikeInt;

    public string ExchangeCode => myExchangeCode;

    public string Remaining => myRemaining;

    public int YearPos => myYearPos;

    #region Other "Kit" derived (sugar) properties
    /// <summary>
    /// Standard expiration year property such as "2009".
    /// If there is no year char available, the year will be returned -1.
    /// </summary>
    public int ExpYear
    {
      get
      {
        if (myYearChar == null) return -1;

        // Four-digit years are taken as written.
        if (myYearChar.Length == 4)
          return int.Parse(myYearChar);

        if (myYearChar.Length == 2)
        {  // this is the normal 2 digit year code
          DateTime dt = DateTime.UtcNow;
          int currentYear = dt.Year;
          int currentCentury = currentYear - (currentYear % 100);
          // Trace for the current year 2024: 25 is not below 24, so it stays 25 and gives 2025. 23
          // becomes 123, and the check below subtracts 100 again, giving 2023.
          int yearChar = int.Parse(myYearChar);

          // flip to next century if the yearchar is smaller than the current year
          int probableFullYear = yearChar >= (currentYear % 100) ? yearChar : yearChar + 100;

          if (probableFullYear >= 100 && currentCentury + probableFullYear >= 2018)
            probableFullYear = probableFullYear - 100;

          return currentCentury + probableFullYear;

        }
        else
        {
          // this is a single digit year code
          DateTime dt = DateTime.UtcNow;
          int currentYear = dt.Year;
          // Single digit in 2024 (decade 2020): 5 gives 2025. 3 becomes 13, which stays because
          // the decade is above 2010, giving 2033.
          int currentDecade = currentYear - (currentYear % 10);
          int yearChar = int.Parse(myYearChar);
          // flip to next decade if the yearchar is smaller than the current year
          int probableFullYear = yearChar >= (currentYear % 10) ? yearChar : yearChar + 10;

          if (currentDecade <= 2010 && currentDecade + probableFullYear >= 2018)
            probableFullYear = probableFullYear - 10;

          return currentDecade + probableFullYear;
        }
      }
    }

    /// <summary>
    /// Standard expiration month property such as "1" or "2" or "10"
    /// </summary>
    public int ExpMonth
    {
      get
      {
        if (myQuarterChar != null && myQuarterChar.Length > 0)
        {
          // Quarter wins over month: quarters 1 to 4 map to the last month of that quarter by
          // index*3+3, so 3 gives 9.
          int index = "1234".IndexOf(myQuarterChar);
          if (index < 0) return -1;
          return index * 3 + 3;
        }
        else
        {
          if (myMonthChar == null || myMonthChar.Length == 0) return -1;
          // The index in this string gives F=1 through Z=12; a bare C maps to 0 and an unknown
          // letter to -1.
          int index = "CFGHJKMNQUVXZ".IndexOf(myMonthChar);
          if (index < 0) return -1;
          return index;
        }
      }
    }

      public int ExpQuarter
      {
          get
          {
              // Quarter digits 1 to 4 map to themselves; with no quarter, or any other character,
              // the result is -1.
              if (myQuarterChar != null && myQuarterChar.Length > 0)
              {
                  int index = "1234".IndexOf(myQuarterChar);
                  if (index < 0) return -1;
                  return index+1;
              }
              else
                  return -1;
          }
      }
    /// <summary>
    /// Answers if the current expiration month is earlier or equal to the current month or earlier in the case of years.
    /// </summary>
    public bool IsExpired
    {
      get
      {
        // Compares the year first, then the month, against the current UTC date; an expiry in the
        // current month counts as not expired.
        int mYear = DateTime.UtcNow.Year, year = this.ExpYear;
        if (mYear < year) return false;
        if (mYear > year) return true;
        int mMonth = DateTime.UtcNow.Month, month = this.ExpMonth;
        return mMonth > month;
      }
    }

    /// <summary>
    /// Four-digit form of the year, with missing leading digits taken from the current year.
    /// </summary>
    public string Y4YearChar => YearChar != null ? adjustedYearChar(YearChar, 4) : string.Empty;

    /// <summary>
    /// Year char with four digits when expired, one digit otherwise
    /// </summary>
    public string AdjustedYearChar => YearChar == null ? string.Empty : IsExpired ? adjustedYearChar(YearChar, 4) : adjustedYearChar(YearChar, 1);

    /// <summary>
    /// Symbol name rebuilt from its segments with the adjusted year char
    /// </summary>
    public string AdjustedSymbolName =>
            SafeString(BareRoot) + " " + SafeString(MonthChar) + AdjustedYearChar + SafeString(SpreadSegment) +
            SafeString(CallPutChar) + SafeString(StrikeInt) + (ExchangeCode != null ? "-" + ExchangeCode : "") + SafeString(Remaining);

    /// <summary>
    /// Symbol name rebuilt from its segments with a four digit year
    /// </summary>
    public string Y4SymbolName =>
            SafeString(BareRoot) + " " + SafeString(MonthChar) + Y4YearChar + SafeString(CallPutChar) + SafeString(StrikeInt) + (ExchangeCode != null ? "-" + ExchangeCode : "") + SafeString(Remaining);
    #endregion
    #region Internal static helper methods

    /// <summary>
    /// Orders by Root, ExpYear, month letter, strike, put/call and spread. Strike is compared as
    /// text, so 100 sorts before 95, and a null segment sorts before any value.
    /// </summary>
    private static int CompareSymbolNames(string s1, string s2)
    {
      ESignalSymbolNameSegmenter g1 = new ESignalSymbolNameSegmenter(s1);
      ESignalSymbolNameSegmenter g2 = new ESignalSymbolNameSegmenter(s2);
      int i1 = SafeCompareSegment(g1.Root, g2.Root);
      if (i1 != 0) return i1;

      i1 = g1.ExpYear - g2.ExpYear;
      if (i1 != 0) return i1;

      i1 = SafeCompareSegment(g1.MonthChar, g2.MonthChar);
      if (i1 != 0) return i1;

      i1 = SafeCompareSegment(g1.StrikeInt, g2.StrikeInt);
      if (i1 != 0) return i1;

      i1 = SafeCompareSegment(g1.CallPutChar, g2.CallPutChar);
      if (i1 != 0) return i1;

      i1 = SafeCompareSegment(g1.SpreadSegment, g2.SpreadSegment);
      if (i1 != 0) return i1;

      return 0; // it's a perfect match!
    }

    private static string ExtractRoot(string sym)
    {
      ESignalSymbolNameSegmenter g1 = new ESignalSymbolNameSegmenter(sym);
      return g1.Root;
    }
    private static string AdjustSymbolName(string sym)
    {
      ESignalSymbolNameSegmenter g1 = new ESignalSymbolNameSegmenter(sym);
      return g1.AdjustedSymbolName;
    }

    private bool IsMatch(string root, int month, int year)
    {
      // A null root, a zero month or a zero year acts as a wildcard for that part.
      if (root != null && string.Compare(Root, root) != 0) return false;
      if (month > 0 && ExpMonth != month) return false;
      if (year > 0 && ExpYear != year) return false;
      return true;
    }
    private bool IsMatch(string root, char monthChar, int year)
    {
      if (root != null && string.Compare(Root, root) != 0) return false;
      if (monthChar != 0 && MonthChar[0] != monthChar) return false;
      if (year > 0 && ExpYear != year) return false;
      return true;
    }

    public virtual bool ProcessSymbolName(string symbolName, out string root, out string bareRoot, out string callOrPut, out string strikeIntStr, out string monthString, out string yearString, out int monthInt, out int yearInt)
    {
      // Ignores the current instance and parses symbolName afresh; the result is always true.
      ESignalSymbolNameSegmenter g1 = new ESignalSymbolNameSegmenter(symbolName);
      root = g1.Root;
      bareRoot = g1.BareRoot;
      callOrPut = g1.CallPutChar;
      strikeIntStr = g1.StrikeInt;
      monthString = g1.MonthChar;
      yearString = g1.YearChar;
      monthInt = g1.ExpMonth;
      yearInt = g1.ExpYear;
      return true;
    }

    private static string GetExchangeCode(Parser p)
    {
      if (p.IsEOS())
      {
        return null;
      }
      // The position is saved so that a '-' with no token after it leaves the cursor untouched for
      // Remaining.
      int save = p.GetPos();
      if (p.SkipChar('-', false, false))
      {
        string code = p.GetCSymToken(false);
        if (code != null)
        {
          return code;
        }
      }
      p.SetPos(save);
      return null;
    }

    private static string GetSpreadSegment(Parser p)
    {
      if (p.IsEOS())
      {
        return null;
      }
      int save = p.GetPos();
      // Reads an optional name token, a ':', a second name token and an optional '!', returning
      // e.g. A:B!. With no first token the result is :B. Without the colon and second token the
      // cursor is restored and null returned.
      string sl = p.GetNameToken(false);
      if (p.SkipChar(':', false, false))
      {
        string ss = p.GetNameToken(false);
        if (ss != null)
        {
          bool fm = p.SkipChar('!', false, false);
          string strout = sl != null ? sl + ":" + ss + (fm ? "!" : "") : ":" + ss + (fm ? "!" : "");
          return strout;
        }
      }
      p.SetPos(save);
      return null;
    }

    private static int SafeCompareSegment(string s1, string s2)
    {
      if (s1 == null && s2 == null) return 0;
      if (s1 == null) return -1;
      if (s2 == null) return 1;
      return s1.CompareTo(s2);
    }

    private static string SafeString(string s)
    {
      return s != null ? s : string.Empty;
    }

    #endregion

    private string adjustedYearChar(string yearChar, int length)
    {
      // Takes the last length characters of the four-digit year: 25 in 2024 becomes 2025, and
      // length 1 gives 5.
      return fullYearChar(yearChar).Substring(4 - length, length);
    }

    private string fullYearChar(string yearChar)
    {
      int yearCharLength = yearChar.Length;
      // Leading digits come from the local current year, so a two-character year 25 is prefixed
      // with 20.
      string fullYearString = DateTime.Now.Year.ToString().PadLeft(4, '0');
      return fullYearString.Substring(0, 4 - yearCharLength) + yearChar;
    }
  }
}
