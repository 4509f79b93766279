/*
 * Holds a set of months as a 16-bit mask in which month i sets bit 1 << i. CalcMask only ever sets
 * bits 1 to 12. Add and Remove return new sets and leave this one unchanged, using the private
 * mask Union and Difference helpers. Sets parse from, and print as, a run of month letters via
 * DLMonth. They convert to and from CU.CUMonthSet by copying the raw mask.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CU;

namespace DORLABEX.Base.Enums;

/// <summary>
/// This structure represents a set of months held as a bit mask for testing membership.
/// It has a string representation made of month letters.
/// </summary>
public struct DLMonthSet : IEquatable<DLMonthSet> {
    public static readonly DLMonthSet Empty = new DLMonthSet();
    /// <summary>
    /// Sets bits 1 to 12, which is mask 0x1FFE (8190).
    /// </summary>
    public static readonly DLMonthSet All   = new DLMonthSet(1,12);

    private ushort myMonthMask;
    public DLMonthSet(DLMonthSet other) {
        myMonthMask = other.myMonthMask;
    }
    public DLMonthSet(int iMonth) {
        myMonthMask = CalcMask(iMonth);
    }
    public DLMonthSet(int iMonthFrom, int iMonthTo) {
        myMonthMask = 0;
        // Months outside 1..12 contribute 0, and a reversed range such as (5,3) gives the empty
        // set.
        for(int i = iMonthFrom; i <= iMonthTo; i++) {
            myMonthMask |= CalcMask(i);
        }
    }
    public DLMonthSet(DLMonth m) {
        myMonthMask = CalcMask(m);
    }
    private DLMonthSet(ushort mask) {
        myMonthMask = mask;
    }
    public bool Equals(DLMonthSet other) {
        return myMonthMask == other.myMonthMask;
    }
    public void Clear() {
        myMonthMask = 0;
    }
    /// <summary>
    /// Returns a new set, so callers must assign the result, as TryRead does.
    /// </summary>
    public DLMonthSet Add(DLMonthSet other) {
        return Union(this, other);
    }
    public DLMonthSet Add(DLMonth m) {
        return Add( new DLMonthSet(m)  );
    }
    public DLMonthSet Add(int iMonth) {
        return Add( new DLMonthSet(iMonth) );
    }
    public DLMonthSet AddRange(int iMonthFrom, int iMonthTo) {
        return Add( new DLMonthSet(iMonthFrom, iMonthTo) );
    }
    public DLMonthSet Remove(DLMonthSet other) {
        return Difference(this, other);
    }
    public DLMonthSet Remove(DLMonth m) {
        return Remove( new DLMonthSet(m) );
    }
    public DLMonthSet Remove(int iMonth) {
        return Remove( new DLMonthSet(iMonth) );
    }

    public bool IsEmpty {
        get { return myMonthMask == 0; }
    }

    public bool Contains(DLMonth m) {
        // None or a month outside 1..12 gives mask 0, so the result is false.
        return Intersection(myMonthMask, CalcMask(m)) != 0;
    }
    public bool Contains(int iMonth) {
        return Intersection(myMonthMask, CalcMask(iMonth)) != 0;
    }
    public bool Contains(DateTime dt) {
        return Contains( dt.Month );
    }
    public bool Contains(Date d) { 
        return Contains( d.Month );
    }

    public bool Accept(DateTime dt) {
        // An empty set means no restriction and accepts every date.
        return IsEmpty || Contains(dt);
    }
    public bool Accept(Date d) { 
        return IsEmpty || Contains( d );
    }

    public IEnumerable<int> EnumerateMonths() {
        for(int iMonth = 1; iMonth <= 12; iMonth++) {
            if(Contains( iMonth )) {
                yield return iMonth;
            }
        }
    }
    public IEnumerable<DLMonth> EnumerateDLMonths() {
        for(int iMonth = 1; iMonth <= 12; iMonth++) {
            if(Contains( iMonth )) {
                yield return new DLMonth( iMonth );
            }
        }
    }

    public static bool TryRead(CU.StrReader rd, out DLMonthSet mset) {
        mset = Empty;
        DLMonth m;
        // Reads letters until one is not recognised. A repeated letter sets the same bit again, so
        // duplicates collapse, and success needs at least one month.
        while( DLMonth.TryReadChar(rd, out m )) {
            mset = mset.Add( m );
        }
        return !mset.IsEmpty;
    }

    public static bool TryParse(CU.StrView s, out DLMonthSet mset) {
        return TryRead(new CU.StrReader(s.Trim()), out mset);
    }

    public static DLMonthSet Parse(CU.StrView s) {
        // On failure mset is Empty, and Accept treats that as accepting every month.
        DLMonthSet.TryParse(s, out DLMonthSet mset);
        return mset;
    }

    public void Write(CU.StrWriter wr) {
        foreach(DLMonth m in EnumerateDLMonths()) {
            wr.Write(m.MonthChar);
        }
    }

    public string GetMonthLetters() {
        var sb = new StringBuilder();
        foreach(DLMonth m in EnumerateDLMonths()) {
            sb.Append(m.MonthChar);
        }
        return sb.ToString();
    }

    public string[] GetMonthNames() {
        var list = new List<string>();
        foreach(DLMonth m in EnumerateDLMonths()) {
            list.Add(m.MonthName);
        }
        return list.ToArray();
    }

    public override string ToString() {
        return GetMonthLetters();
    }

    public DLMonthSet(CU.CUMonthSet cuMonthSet) {
        // The mask is copied bit for bit with no range check. Contains and the enumerators only
        // look at bits 1 to 12.
        myMonthMask = cuMonthSet.Mask;
    }

    public CU.CUMonthSet ToCUMonthSet() {
        return CU.CUMonthSet.FromMask(myMonthMask);
    }

    private static ushort CalcMask(int iMonth) {
        if(iMonth < 1 || iMonth > 12) {
            return 0;
        }
        // For March (3) this gives 1 << 3 = 8. Bit 0 is never set.
        return (ushort)( 1 << iMonth );
    }

    private static ushort CalcMask(DateTime dt) {
        return CalcMask( dt.Month );
    }

    private static ushort CalcMask(Date d) {
        return CalcMask( d.Month );
    }

    private static ushort CalcMask(DLMonth m) {
        return CalcMask( m.MonthInt );
    }

    private static ushort Union(ushort m1, ushort m2) {
        return (ushort)(m1 | m2);
    }

    private static ushort Intersection(ushort m1, ushort m2) {
        return (ushort)(m1 & m2);
    }

    private static ushort Difference(ushort m1, ushort m2) {
        // Clears in m1 every bit that is set in m2. For example, 0b1110 with 0b0100 removed gives
        // 0b1010.
        return (ushort)(m1 & ~m2);
    }

    private static DLMonthSet Union(DLMonthSet s1, DLMonthSet s2) {
        return new DLMonthSet( Union( s1.myMonthMask, s2.myMonthMask) );
    }

    private static DLMonthSet Difference(DLMonthSet s1, DLMonthSet s2) {
        return new DLMonthSet( Difference( s1.myMonthMask, s2.myMonthMask) );
    }
}
