/*
 * Declares comparer interfaces whose two operands may have different types, under a non-generic
 * marker base, and implements them for scalar, date, type and string values.
 */
using System;

namespace CU.ShMem
{

public interface IFlatComparer<T1, T2> : IFlatComparer
{
	int Compare(T1 p1, T2 p2);
	bool IsEqual(T1 p1, T2 p2);
}

public interface IFlatComparer<T> : IFlatComparer<T, T> {}
public interface IFlatComparer {}

//Implementation
internal class TComparableComparer<T>: IFlatComparer<T> where T: IComparable<T>, IEquatable<T>
{
	public int Compare(T t1, T t2) {return t1.CompareTo(t2);}
	public bool IsEqual(T t1, T t2) {return t1.Equals(t2);}
}

/// <summary>
/// Turns a comparer for (T2, T1) into one for (T1, T2) by swapping the arguments and negating the
/// result: if the inner Compare(b, a) gives 1, Compare(a, b) gives -1.
/// </summary>
internal class TInvertedComparerProxy<T1, T2>: IFlatComparer<T1, T2>
{
	IFlatComparer<T2, T1> myInner;	
	
	public TInvertedComparerProxy(IFlatComparer<T2, T1> inner) {myInner = inner;}
	public int Compare(T1 p1, T2 p2) {return -myInner.Compare(p2, p1);}
	public bool IsEqual(T1 p1, T2 p2) {return myInner.IsEqual(p2, p1);}
}

//---
internal class TBoolComparer: TComparableComparer<bool> {}
internal class TByteComparer: TComparableComparer<byte> {}
internal class TShortComparer: TComparableComparer<short> {}
internal class TIntComparer: TComparableComparer<int> {}
internal class TLongComparer: TComparableComparer<long> {}
/// <summary>
/// Date equality uses the == operator rather than Equals.
/// </summary>
internal class TDateComparer: IFlatComparer<Date> {public int Compare(Date t1, Date t2) {return t1.CompareTo(t2);} public bool IsEqual(Date t1, Date t2) {return t1==t2;}}
internal class TDateTimeComparer: TComparableComparer<DateTime> {}
internal class TFlatTypeComparer: TComparableComparer<FlatType> {}

internal class TDoubleComparer: TComparableComparer<double> {}
/// <summary>
/// Equality means Compare returns 0 under the invariant culture with case ignored, so "abc" and
/// "ABC" are equal here but not under TStringComparerCS.
/// </summary>
internal class TStringComparerCI: IFlatComparer<string, string> {public int Compare(string s1, string s2) {return System.StringComparer.InvariantCultureIgnoreCase.Compare(s1, s2);} public bool IsEqual(string s1, string s2) {return Compare(s1, s2) == 0;}}
internal class TStringComparerCS: IFlatComparer<string, string> {public int Compare(string s1, string s2) {return System.StringComparer.InvariantCulture.Compare(s1, s2);} public bool IsEqual(string s1, string s2) {return Compare(s1, s2) == 0;}}

}
