/*
 * Represents a calendar month as a byte index from 1 for January to 12 for December, with 0
 * meaning none. Every constructor goes through CalcIndex, which turns anything out of range or
 * unrecognised into 0. Index i selects the month's letter from Letters and its name from Names.
 * Parsing from a CU.StrReader tries the full name, then the three-letter short name, then the
 * letter, then an integer. Writing emits either the name or the letter.
 */
namespace DORLABEX.Base.Enums;

using System;
using System.Linq;

using CU;

/// <summary>
/// This structure represents months of the year using typesafe values.
/// Letter representations are defined by the Letters table below.
/// </summary>

public struct DLMonth {
    public static readonly DLMonth None;
    public static readonly DLMonth January;
    public static readonly DLMonth February;
    public static readonly DLMonth March;
    public static readonly DLMonth April;
    public static readonly DLMonth May;
    public static readonly DLMonth June;
    public static readonly DLMonth July;
    public static readonly DLMonth August;
    public static readonly DLMonth September;
    public static readonly DLMonth October;
    public static readonly DLMonth November;
    public static readonly DLMonth December;

    private const int              MinIndex         = 1;
    private const int              MaxIndex         = 12;

    /// <summary>
    /// Position i holds the letter of month i, and position 0 is the placeholder used for none.
    /// </summary>
    private static readonly string Letters          = "?FGHJKMNQUVXZ";
    private static readonly string[] Names          = new string[13] {
                                                        "???",
                                                        "January",
                                                        "February",
                                                        "March",
                                                        "April",
                                                        "May",
                                                        "June",
                                                        "July",
                                                        "August",
                                                        "September",
                                                        "October",
                                                        "November",
                                                        "December"
                                                      };
    /// <summary>
    /// Built from Names, so it must stay declared after Names, because static field initializers
    /// run in textual order. Each entry is the first three characters, for example "Jan", and index
    /// 0 gives "???".
    /// </summary>
    private static readonly string[] ShortNames     = buildShortNames();

    /// <summary>
    /// Always 0 or 1..12, because every constructor clamps through CalcIndex and the default struct
    /// is 0.
    /// </summary>
    private byte   myIndex;

    /// <summary>
    /// Construct from index between 1 (January) and 12 (December).
    /// </summary>
    public DLMonth(int iMonth) {
        // Values outside 1..12, such as 0 or 13, yield None.
        myIndex = CalcIndex(iMonth);
    }
    /// <summary>
    /// Copy constructor.
    /// </summary>
    public DLMonth(DLMonth other) {
        myIndex = other.myIndex;
    }
    /// <summary>
    /// Construct by deducing the month of the System.DateTime structure.
    /// </summary>
    public DLMonth(DateTime dt) {
        myIndex = CalcIndex(dt);
    }
    /// <summary>
    /// Construct by deducing the month of the CU.Date structure.
    /// </summary>
    public DLMonth(CU.Date d) {
        myIndex = CalcIndex(d);
    }
    /// <summary>
    /// Construct by recognition of the month letter.
    /// </summary>
    public DLMonth(char ch) {
        myIndex = CalcIndex(ch);
    }
    /// <summary>
    /// Construct by recognition of the month name.
    /// </summary>
    public DLMonth(string name) {
        myIndex = CalcIndex(name);
    }

    public bool IsNone {
        get {
            return myIndex == 0;
        }
    }

    /// <summary>
    /// Because the index is always clamped, this is simply the negation of IsNone.
    /// </summary>
    public bool IsValid {
        get {
            return IsValidMonth(myIndex);
        }
    }

    public int MonthInt {
        get {
            return myIndex;
        }
    }

    /// <summary>
    /// None reads position 0 of the tables, so it yields '?' here and "???" from MonthName.
    /// </summary>
    public char MonthChar {
        get {
            return Letters[myIndex];
        }
    }

    public string MonthName {
        get {
            return Names[myIndex];
        }
    }

    private static bool IsValidMonth(int iMonth) { 
        return MinIndex <= iMonth && iMonth <= MaxIndex;
    }

    private static byte CalcIndex(int iMonth) {
        if(!IsValidMonth(iMonth)) {
            return 0;
        }
        return (byte)iMonth;
    }

    private static byte CalcIndex(DateTime dt) {
        return CalcIndex(dt.Month);
    }

    private static byte CalcIndex(CU.Date d) {
        return CalcIndex(d.Month);
    }

    private static byte CalcIndex(char ch) {
        // The character is upper-cased before lookup. IndexOf returns -1 for an unknown letter and
        // 0 for '?', and CalcIndex(int) maps both to 0. A lowercase 'f' is found at position 1 and
        // gives index 1.
        return CalcIndex(Letters.IndexOf(char.ToUpper(ch)));
    }

    /// <summary>
    /// Matches full month names only, not short names or letters. No match returns 0.
    /// </summary>
    private static byte CalcIndex(CU.StrView name) {
        for(byte i = MinIndex; i <= MaxIndex; i++) {
            if(name.IsEqualTo(Names[i], true)) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Tries the twelve full names in month order and stops at the first one rd.Skip accepts. If
    /// none is accepted, the result is None.
    /// </summary>
    public static bool TryReadName(CU.StrReader rd, out DLMonth dlMonth) {
        for(int i = MinIndex; i <= MaxIndex; i++) {
            if(rd.Skip(Names[i], true)) {
                dlMonth = new DLMonth(i);
                return true;
            }
        }

        dlMonth = DLMonth.None;
        return false;
    }

    /// <summary>
    /// Works like TryReadName but uses the three-letter ShortNames table.
    /// </summary>
    public static bool TryReadShortName(CU.StrReader rd, out DLMonth dlMonth) {
        for(int i = MinIndex; i <= MaxIndex; i++) {
            if(rd.Skip(ShortNames[i], true)) {
                dlMonth = new DLMonth( i );
                return true;
            }
        }

        dlMonth = DLMonth.None;
        return false;
    }

    /// <summary>
    /// Tries each month letter from Letters in turn. The placeholder at position 0 is never tried.
    /// </summary>
    public static bool TryReadChar(CU.StrReader rd, out DLMonth dlMonth) {
        for(int i = MinIndex; i <= MaxIndex; i++) {
            if(rd.Skip(Letters[i], true)) {
                dlMonth = new DLMonth(i);
                return true;
            }
        }
        dlMonth = None;
        return false;
    }

    public static bool TryReadInt(CU.StrReader rd, out DLMonth dlMonth) {
        // A parsed integer outside 1..12 still returns true, but dlMonth is then None.
        if(!rd.Integer.ReadValue(out int iMonth)) {
            dlMonth = None;
            return false;
        }
        dlMonth = new DLMonth(iMonth);
        return true;
    }

    public void WriteName(CU.StrWriter wr) {
        wr.Write(MonthName);
    }

    public void WriteChar(CU.StrWriter wr) {
        wr.Write(MonthChar);
    }

    public static bool TryParse(CU.StrView s, out DLMonth dlMonth) {
        CU.StrReader rd =  new CU.StrReader(s.Trim());
        // Full names are tried before short names so that "March" is consumed whole and not
        // stopped after "Mar". The input is trimmed first.
        if( !TryReadName(rd, out dlMonth) && 
            !TryReadShortName(rd, out dlMonth) && 
            !TryReadChar(rd, out dlMonth) && 
            !TryReadInt(rd, out dlMonth) ) {
            return false;
        }
        return true;
    }

    public static DLMonth Parse(CU.StrView s) {
        // The TryParse result is ignored. On failure each reader has set None, so Parse returns
        // None.
        DLMonth.TryParse(s, out DLMonth dlMonth);
        return dlMonth;
    }

    public override string ToString() {
        return MonthName;
    }

    public CU.CUMonth ToCUMonth() {
        return new CU.CUMonth(MonthInt);
    }

    /// <summary>
    /// Goes through the int constructor, so an out-of-range CUMonth index becomes None.
    /// </summary>
    public DLMonth(CU.CUMonth cuMonth)
        : this(cuMonth.MonthInt) {
    }

    private static string[] buildShortNames() {
        string[] shortNames = new string[Names.Length];
        for(int i = 0; i < shortNames.Length; i++) {
            shortNames[i] = Names[i].Substring(0, 3);
        }
        return shortNames;
    }

    /// <summary>
    /// Runs after the static field initializers, so the tables already exist. None is the default
    /// struct with index 0.
    /// </summary>
    static DLMonth() {
        None        = new DLMonth();
        January     = new DLMonth(   1);
        February    = new DLMonth(   2);
        March       = new DLMonth(   3);
        April       = new DLMonth(   4);
        May         = new DLMonth(   5);
        June        = new DLMonth(   6);
        July        = new DLMonth(   7);
        August      = new DLMonth(   8);
        September   = new DLMonth(   9);
        October     = new DLMonth(  10);
        November    = new DLMonth(  11);
        December    = new DLMonth(  12);
    }
}
