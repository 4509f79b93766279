using System;
using System.Collections.Generic;
using System.Text;
using CU;

namespace DORLABEX.Base.Enums
{
  /// <summary>
  /// Abstraction of a set of days of week.
  /// Today (17/03/2016) it's convenient to represent this datastructure as a view and not as a normal struct NOR a person class
  /// that can be added to a collection that provides own storage for persitance
  /// because it is implicitly convertible from DateTime.
  /// One possibility would be to remove the constructor from DateTime and the implicit cast &apos;from DateTime&apos; to make
  /// DLDowSet a per non-class array storage, but fetching from such an array would be slow.  
  /// </summary>
  public struct DLDowSet : IEquatable<DLDowSet>
  {
    /// <summary>
    /// The default value has a zero mask, so an uninitialised DLDowSet is the empty set.
    /// </summary>
    public static readonly DLDowSet Empty = default(DLDowSet);
    /// <summary>
    /// Each day is one bit at position (int)DayOfWeek, so Sunday is bit 0 and Saturday is bit 6;
    /// Monday is 1 &lt;&lt; 1 = 2.
    /// </summary>
    public static readonly DLDowSet Monday = DayOfWeek.Monday;
    public static readonly DLDowSet Tuesday = DayOfWeek.Tuesday;
    public static readonly DLDowSet Wednesday = DayOfWeek.Wednesday;
    public static readonly DLDowSet Thursday = DayOfWeek.Thursday;
    public static readonly DLDowSet Friday = DayOfWeek.Friday;
    public static readonly DLDowSet Saturday = DayOfWeek.Saturday;
    public static readonly DLDowSet Sunday = DayOfWeek.Sunday;
    /// <summary>
    /// All is 0x7F (127); the seven bits fit in the byte mask with bit 7 always unused.
    /// </summary>
    public static readonly DLDowSet All = Union(Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday);

    public static readonly DLDowSet Workdays = Union(Monday, Tuesday, Wednesday, Thursday, Friday);
    public static readonly DLDowSet Weekend = Union(Saturday, Sunday);

    //Conversions.
    public static implicit operator DLDowSet(DayOfWeek dow) { return new DLDowSet(dow); }
    public static implicit operator DLDowSet(DateTime dt) { return new DLDowSet(dt); }
    //
    //+++ Static methods.
    //
    public static DLDowSet Union(params DLDowSet[] masks)
    {
      // With no arguments the loop does nothing and the result is Empty.
      byte unionMask = 0;
      foreach (var mask in masks)
      {
        unionMask = Union(unionMask, mask.myDowMask);
      }
      return new DLDowSet(unionMask);
    }
    public static DLDowSet Intersection(DLDowSet m1, DLDowSet m2) { return new DLDowSet(Intersection(m1.myDowMask, m2.myDowMask)); }
    public static DLDowSet Difference(DLDowSet m1, DLDowSet m2) { return new DLDowSet(Difference(m1.myDowMask, m2.myDowMask)); }
    //
    //+++ End of static methods.
    //
    public DLDowSet(DayOfWeek dow) { myDowMask = CalcMask(dow); }
    public DLDowSet(DLDowSet other) { myDowMask = other.myDowMask; }
    public DLDowSet(DateTime dt) : this(dt.DayOfWeek) { }

    //The constructor is private, so that additional fields can be safely added to this struct 
    //without breaching backward compatibility, i.e. not requiring re-compilation.
    private DLDowSet(byte maskValue) { myDowMask = maskValue; }
    public bool Equals(DLDowSet other) { return myDowMask == other.myDowMask; }
    public void Clear() { myDowMask = 0; }
    public bool IsEmpty { get { return myDowMask == 0; } }

    //Contains(...)
    public bool Contains(DayOfWeek dow) { return Intersection(myDowMask, CalcMask(dow)) != 0; }
    public bool Contains(DateTime dt) { return Contains(dt.DayOfWeek); }
    public bool Contains(Date d) { return Contains(d.DayOfWeek); }

    //ContainsAny(...)
    public bool ContainsAny(DLDowSet other) { return Intersection(myDowMask, other.myDowMask) != 0; }
    public bool ContainsAny(IEnumerable<DayOfWeek> list)
    {
      foreach (var dow in list)
      {
        if (Contains(dow))
          return true;
      }
      return false;
    }

    //ContainsAll(...)
    public bool ContainsAll(DLDowSet mask)
    {
      // True when every bit of mask is also set here; an empty mask is contained in any set.
      return Intersection(myDowMask, mask.myDowMask) == mask.myDowMask;
    }
    public bool ContainsAll(IEnumerable<DayOfWeek> list)
    {
      foreach (var dow in list)
      {
        if (!Contains(dow)) 
          return false;
      }
      return true;
    }

    /// <summary>
    /// For usage in a standard scheduler.
    /// </summary>
    public bool Accept(DateTime dt) { return IsEmpty || Contains(dt); }
    public bool Accept(Date d) { return IsEmpty || Contains(d); }

    /// <summary>
    /// Add.
    /// </summary>
    public DLDowSet Add(DLDowSet other) { return Union(this, other); }
    /// <summary>
    /// Remove.
    /// </summary>
    public DLDowSet Remove(DLDowSet other) { return Difference(this, other); }

    /// <summary>
    /// Enumerate days of week. Good for iternation.
    /// </summary>
    public IEnumerable<DayOfWeek> EnumerateDaysOfWeek()
    {
      // Order is Sunday first, following DayOfWeek numbering, which fixes the digit order of
      // ToString.
      if (Contains(DayOfWeek.Sunday))
        yield return DayOfWeek.Sunday;
      if (Contains(DayOfWeek.Monday))
        yield return DayOfWeek.Monday;
      if (Contains(DayOfWeek.Tuesday))
        yield return DayOfWeek.Tuesday;
      if (Contains(DayOfWeek.Wednesday))
        yield return DayOfWeek.Wednesday;
      if (Contains(DayOfWeek.Thursday))
        yield return DayOfWeek.Thursday;
      if (Contains(DayOfWeek.Friday))
        yield return DayOfWeek.Friday;
      if (Contains(DayOfWeek.Saturday))
        yield return DayOfWeek.Saturday;
    }

    //+++ String representation/parsing (by DLSchedulerPredefProtocol).

    public override string ToString() { return ToString_Digits(); }
    public static bool TryParse(string s, out DLDowSet dowMask) { return TryParseString_Digits(s, out dowMask); }
    /// <summary>
    /// A failed parse is not reported; the result is whatever days were read before the bad
    /// character, possibly Empty.
    /// </summary>
    public static DLDowSet Parse(string s) { DLDowSet dowMask; TryParse(s, out dowMask); return dowMask; }

    //+++ Интеграция с CU.CUDayOfWeekSet

    /// <summary>
    /// Copy constructor
    /// </summary>
    public DLDowSet(CUDayOfWeekSet cuDayOfWeekSet) { myDowMask = cuDayOfWeekSet.Mask; }
    /// <summary>
    /// Конвертер в CUDayOfWeekSet.
    /// </summary>
    public CUDayOfWeekSet ToCUDayOfWeekSet() { return CUDayOfWeekSet.FromMask(myDowMask); }

    //+++ Serialization [auxiliary] ++++
    private string ToString_Digits()
    {
      StringBuilder buf = new StringBuilder();
      foreach (var dow in EnumerateDaysOfWeek())
      {
        // Each day is written as its DayOfWeek digit, so Monday and Friday give "15" and Empty
        // gives "".
        buf.Append((char)('0' + (int)dow));
      }
      return buf.ToString();
    }
    private static bool TryParseString_Digits(string s, out DLDowSet dowMask)
    {
      dowMask = DLDowSet.Empty;
      // A null string throws here; an empty string parses to Empty and returns true.
      var chars = s;
      for (int i = 0; i < chars.Length; i++)
      {
        int dowNumber = chars[i] - '0';
        // Only the characters '0' through '6' are accepted; any other character, including a
        // space, fails the parse.
        if (dowNumber < 0 || dowNumber > (int)DayOfWeek.Saturday)
          return false;
        // Repeated digits are harmless since adding a day already present leaves the mask
        // unchanged.
        dowMask = dowMask.Add((DayOfWeek)dowNumber);
      }
      return true;
    }
    //--- Serialization [auxiliary] ----

    private static byte CalcMask(DayOfWeek dow) { return (byte)(1 << (int)dow); }
    private static byte CalcMask(IEnumerable<DayOfWeek> dows)
    {
      int unionMask = 0;
      foreach (var dow in dows)
        unionMask = unionMask | CalcMask(dow);
      return (byte)unionMask;
    }
    private static byte CalcMask(IEnumerable<DLDowSet> masks)
    {
      int unionMask = 0;
      foreach (var other in masks)
        unionMask = unionMask | other.myDowMask;
      return (byte)unionMask;
    }
    private static byte Union(byte m1, byte m2) { return (byte)(m1 | m2); }
    private static byte Intersection(byte m1, byte m2) { return (byte)(m1 & m2); }
    private static byte Difference(byte m1, byte m2) { return (byte)(m1 & ~m2); }

    private byte myDowMask;
  }
}
