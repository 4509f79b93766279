using System;
using CU;

namespace DORLABEX.Base.Enums
{
  /// <summary>
  /// Range of time-of-day
  /// </summary>
  public struct DLTodRange : IEquatable<DLTodRange>
  {
    /// <summary>
    /// An empty range (corresponds to a function returning an empty result).
    /// </summary>
    public static readonly DLTodRange Empty = new DLTodRange(DLTod.MinValue, DLTod.MinValue);
    /// <summary>
    /// A complete range (corresponds to a function returning a full continuum of day).
    /// </summary>
    public static readonly DLTodRange Complete = new DLTodRange(DLTod.MinValue, DLTod.MaxValue);

    public DLTod Begin;
    /// <summary>
    /// End is &apos;non-inclusive&apos;.
    /// </summary>
    public DLTod End;

    //Constructors
    public DLTodRange(DLTod begin, DLTod end) { Begin = begin; End = end; }
    public DLTodRange(DateTime begin, DateTime end) { Begin = new DLTod(begin); End = new DLTod(end); }
    public DLTodRange(DLTodRange other) { Begin = other.Begin; End = other.End; }
    //Equitable
    public bool Equals(DLTodRange other) { return Begin.Equals(other.Begin) && End.Equals(other.End); }
    //Overall state.
    public void Clear() { Begin.Clear(); End.Clear(); }
    public bool IsValid { get { return Begin.IsValid && End.IsValid; } }
    /// <summary>
    /// Any range with equal ends is empty, not only 00:00-00:00.
    /// </summary>
    public bool IsEmpty { get { return Begin.Equals(End); } }
    public bool IsComplete { get { return Begin.IsBegin && End.IsEnd; } }

    //Contains
    public bool IsGEBegin(DLTod tod) { return (tod.CompareTo(Begin) >= 0); }
    /// <summary>
    /// End is exclusive, so a range ending at 24:00 includes 23:59:59.999.
    /// </summary>
    public bool IsLTEnd(DLTod tod) { return (tod.CompareTo(End) < 0); }
    /// <summary>
    /// True if End is numerically smaller than Begin.
    /// In that case the interval represents a wrap over the 23.999 next day begin moment.
    /// </summary>
    public bool IsWrapped { get { return (End.CompareTo(Begin) < 0); } }
    /// <summary>
    /// In a wrapped range such as 22:00-02:00 times at or after Begin match, and so do times after
    /// midnight before End, e.g. 01:00.
    /// </summary>
    public bool Contains(DLTod tod) { return IsWrapped ? (IsGEBegin(tod) || IsLTEnd(tod)) : (IsGEBegin(tod) && IsLTEnd(tod)); }
    public bool Contains(DateTime dt) { return Contains(new DLTod(dt)); }

    //Filtering.
    /// <summary>
    /// For usage in a standard filtering/scheduler.
    /// </summary>
    public bool Accept(DateTime dt) { return IsEmpty || Contains(dt); }
    /// <summary>
    /// Initial implementation - always accept.
    /// Cause DLTodRange can be compared as time-of-day moments only.
    /// </summary>
    public bool Accept(Date d) { return true; }

    //Serialization/deserialization:
    //The task is to implement a sub-expression parser within a larger expression parser.

    public static bool TryRead(StrReader rd, out DLTodRange todRange)
    {
      using (var tr = rd.Begin())
      {
        // On failure the out value is Complete, not Empty.
        todRange = DLTodRange.Complete;
        DLTod begin;
        if (!DLTod.TryRead(rd, out begin))
          return false;
        // No spaces are skipped around the dash in this code, so the form is "HH:MM-HH:MM".
        if (!rd.Skip('-', false))
          return false;
        DLTod end;
        if (!DLTod.TryRead(rd, out end))
          return false;

        todRange = new DLTodRange(begin, end);
        tr.Commit();
        return true;
      }
    }
    public static bool TryParse(StrView s, out DLTodRange todRange)
    {
      StrReader rd = new StrReader(s.Trim());
      if (!TryRead(rd, out todRange))
        return false;
      return rd.IsEOS;
    }
    public static DLTodRange Parse(StrView s)
    {
      DLTodRange parsedValue;
      TryParse(s, out parsedValue);
      // A failed parse returns Complete, meaning the whole day.
      return parsedValue;
    }
    public void Write(StrWriter wr) { wr.Write(ToString()); }
    public override string ToString() { return string.Format("{0}-{1}", Begin, End); }

    //+++ Interop methods.
    /// <summary>
    /// Copy constructor. От типа CU.CUTimeOfDayRange.
    /// </summary>
    public DLTodRange(CUTimeOfDayRange cuTodRange)
    {
      Begin = new DLTod(cuTodRange.Begin);
      End = new DLTod(cuTodRange.End);
    }

    /// <summary>
    /// Конвертер в тип CU.CUTimeOfDayRange.
    /// </summary>
    public CUTimeOfDayRange ToCUTimeOfDayRange()
    {
      var cuTodB = Begin.ToCUTimeOfDay();
      var cuTodE = End.ToCUTimeOfDay();
      return new CUTimeOfDayRange(cuTodB, cuTodE);
    }
  }
}
