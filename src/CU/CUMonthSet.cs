using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


namespace CU
{
  /// <summary>
  /// Represents a set of months of the year, where each month is
  /// represented as an integral value in the range of [1..12].
  /// </summary>
  public struct CUMonthSet : IEquatable<CUMonthSet>
  {
    /// <summary>
    /// A monthCode instance containing no months
    /// </summary>
    public static readonly CUMonthSet Empty = default;
    /// <summary>
    /// This sets bits 1 through 12 (mask 0x1FFE); bit 0 is never used.
    /// </summary>
    public static readonly CUMonthSet All = new CUMonthSet(1, 12);
    public static readonly IStrCodec<CUMonthSet> Codec = new TCodec();

    private class TCodec : IStrCodec<CUMonthSet>
    {
      public int Recognize(StrView s)
      {
        // This counts leading characters that are valid month letters, case-insensitive, with no
        // upper limit.
        return s.LeftCount(CUMonth.IsValidMonthChar, int.MaxValue);
      }
      public int Decode(StrView s, out CUMonthSet value)
      {
        CUMonthSet mset = new CUMonthSet();
        int n = 0;
        while (true)
        {
          // The loop depends on CharAt returning a character that is not a month letter once it
          // runs past the end; otherwise the loop would not stop. Repeated letters only set the
          // same bit again.
          char ch = s.CharAt(n); CUMonth m = new CUMonth(ch);
          if (!m.IsValid) break;
          ++n;
          mset = mset.Add(m);
        }
        value = mset; return n;
      }
      public int Encode(IStrWriter wr, CUMonthSet value)
      {
        int n = 0;
        // Months always come out in calendar order, so encoding "ZH" gives "HZ".
        foreach (CUMonth m in value.EnumerateMonths())
        {
          n += wr.Append(m.MonthChar);
        }
        return n;
      }
    }

    /// <summary>
    /// Represents the bit-mask of all months set
    /// </summary>
    private ushort myMonthMask;

    public static CUMonthSet FromMask(ushort mask)
    {
      // The mask is not checked, so bit 0 or bits 13 to 15 can be stored; then Contains, IsAll and
      // Equals see those extra bits.
      return new CUMonthSet(mask);
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    public CUMonthSet(CUMonthSet other)
    {
      myMonthMask = other.myMonthMask;
    }

    /// <summary>
    /// Builds a MonthCode instance from an 
    /// integer representing a month.
    /// The integer should be in the range of [1..12].
    /// </summary>
    /// <param name="iMonth">the month, an integer in the range of [1..12]</param>
    public CUMonthSet(int iMonth)
    {
      this.myMonthMask = CalcMask(iMonth);
    }

    /// <summary>
    /// Builds a MonthCode instance from a range of months, where each
    /// month is an integer, numbered according to their place within
    /// the calendar year, that is from 1 to 12.
    /// </summary>
    /// <param name="iMonthFrom">the month the range starts from
    /// , an integer in the range of [1..12]</param>
    /// <param name="iMonthTo">month the range goes to (inclusively),
    /// an integer in the range of [1..12].</param>
    public CUMonthSet(int iMonthFrom, int iMonthTo)
    {
      myMonthMask = 0;
      // Months outside 1..12 add nothing, and if the start is after the end the set is empty.
      // There is no wrap-around, so (11, 2) gives an empty set.
      for (int m = iMonthFrom; m <= iMonthTo; m++)
      {
        this.myMonthMask |= CalcMask(m);
      }
    }

    /// <summary>
    /// Builds a MonthCode instance containing a single month.
    /// </summary>
    /// <param name="m">the month to include</param>
    public CUMonthSet(CUMonth m)
    { this.myMonthMask = CalcMask(m); }


    private CUMonthSet(ushort monthMask)
    {
      myMonthMask = monthMask;
    }

    /// <summary>
    /// Strongly-typed equality comparison
    /// </summary>
    public bool Equals(CUMonthSet other)
    {
      return (this.myMonthMask == other.myMonthMask);
    }

    /// <summary>
    /// Modifies this MonthCode structure to represent the empty set
    /// </summary>
    public void Clear()
    {
      this.myMonthMask = 0;
    }

    /// <summary>
    /// Extends this MonthCode object to include a Union of itself 
    /// and another MonthCode object.
    /// </summary>
    public CUMonthSet Add(CUMonthSet other)
    { return Union(this, other); }

    /// <summary>
    /// Extends this MonthCode object to include another month
    /// </summary>
    public CUMonthSet Add(CUMonth m)
    { return this.Add(new CUMonthSet(m)); }

    /// <summary>
    /// Extends this MonthCode object to include another month
    /// </summary>
    public CUMonthSet Add(int iMonth)
    { return this.Add(new CUMonthSet(iMonth)); }

    /// <summary>
    /// Extends this MonthCode object to include another range of months
    /// </summary>
    public CUMonthSet AddRange(int iMonthFrom, int iMonthTo)
    { return this.Add(new CUMonthSet(iMonthFrom, iMonthTo)); }

    /// <summary>
    /// Returns the months of this MonthCode object that are not
    /// in another MonthCode object.
    /// </summary>
    public CUMonthSet Remove(CUMonthSet other)
    { return Difference(this, other); }

    /// <summary>
    /// Returns this MonthCode object without a given month
    /// </summary>
    public CUMonthSet Remove(CUMonth m)
    { return this.Remove(new CUMonthSet(m)); }

    /// <summary>
    /// Returns this MonthCode object without a given month
    /// </summary>
    public CUMonthSet Remove(int iMonth)
    { return this.Remove(new CUMonthSet(iMonth)); }


    /// <summary>
    /// Checks if the set is empty (no months included)
    /// </summary>
    public bool IsEmpty { get { return (this.myMonthMask == 0); } }

    /// <summary>
    /// Checks if the set includes all months
    /// </summary>
    public bool IsAll { get { return this.Equals(All); } }


    /// <summary>
    /// Checks if this MonthCode object contains a given month
    /// </summary>
    public bool Contains(CUMonth m)
    {
      // CalcMask gives 0 for an invalid month, so None is never contained.
      return Intersection(this.myMonthMask, CalcMask(m)) != 0;
    }

    /// <summary>
    /// Checks if this MonthCode object contains a given month
    /// </summary>
    public bool Contains(int iMonth)
    {
      return Intersection(this.myMonthMask, CalcMask(iMonth)) != 0;
    }

    /// <summary>
    /// Checks if this MonthCode object contains a given month
    /// </summary>
    public bool Contains(DateTime dt)
    {
      return this.Contains(dt.Month);
    }

    /// <summary>
    /// Checks if this MonthCode object contains a given month
    /// </summary>
    public bool Contains(Date d)
    {
      return this.Contains(d.Month);
    }

    public bool Accept(DateTime dt)
    {
      // An empty set works as "no filter" and accepts every date.
      return this.IsEmpty || this.Contains(dt);
    }

    public bool Accept(Date d)
    {
      return this.IsEmpty || this.Contains(d);
    }



    public IEnumerable<int> EnumerateIntMonths()
    {
      for (int i = 1; i <= 12; i++)
      {
        if (this.Contains(i))
          yield return i;
      }
    }

    public IEnumerable<CUMonth> EnumerateMonths()
    {
      for (int i = 1; i <= 12; i++)
      {
        if (this.Contains(i))
          yield return new CUMonth(i);
      }
    }


    #region strings
    public static bool TryRead(StrReader rd, out CUMonthSet mset)
    {
      CUMonthSet ms = CUMonthSet.Empty;
      CUMonth m;
      while (CUMonth.TryReadChar(rd, out m))
        ms = ms.Add(m);
      // Reading stops at the first character that is not a month letter, and the call reports
      // failure if no letters were read.
      mset = ms; return !mset.IsEmpty;
    }

    public static bool TryParse(StrView s, out CUMonthSet mset)
    {
      StrReader rd = new StrReader(s.Trim());
      return TryRead(rd, out mset);
    }
    
    public static CUMonthSet Parse(StrView s)
    { CUMonthSet mset; TryParse(s, out mset); return mset; }

    public void Write(StrWriter wr)
    {
      foreach (CUMonth m in this.EnumerateMonths())
        wr.Write(m.MonthChar);
    }

    public string GetMonthLetters()
    {
      StringBuilder sb = new StringBuilder();
      foreach (CUMonth m in this.EnumerateMonths())
        sb.Append(m.MonthChar);
      return sb.ToString();
    }

    public string[] GetMonthNames()
    {
      List<string> names = new List<string>();
      foreach (CUMonth m in this.EnumerateMonths())
        names.Add(m.MonthName);
      return names.ToArray();
    }

    public override string ToString()
    {
      return this.GetMonthLetters();
    }
    #endregion



    /// <summary>
    /// Returns the bit-mask representing the month codes in this set
    /// </summary>
    public ushort Mask { get { return this.myMonthMask; } }

    private static ushort CalcMask(int iMonth)
    {
      if (iMonth < 1 || 12 < iMonth) return 0;
      // Bit n stands for month n, e.g. March gives 1<<3 = 0x0008. This keeps values up to 1<<12,
      // inside a ushort.
      return (ushort)(1 << iMonth);
    }

    private static ushort CalcMask(DateTime dt)
    { return CalcMask(dt.Month); }

    private static ushort CalcMask(Date d)
    { return CalcMask(d.Month); }

    private static ushort CalcMask(CUMonth m)
    { return CalcMask(m.MonthInt); }

    private static ushort Union(ushort m1, ushort m2)
    { return (ushort)(m1 | m2); }
    private static ushort Intersection(ushort m1, ushort m2)
    { return (ushort)(m1 & m2); }
    private static ushort Difference(ushort m1, ushort m2)
    { return (ushort)(m1 & ~m2); }

    private static CUMonthSet Union(CUMonthSet s1, CUMonthSet s2)
    {
      return new CUMonthSet(Union(s1.myMonthMask, s2.myMonthMask));
    }
    private static CUMonthSet Difference(CUMonthSet s1, CUMonthSet s2)
    {
      return new CUMonthSet(Difference(s1.myMonthMask, s2.myMonthMask));
    }

  }
}
