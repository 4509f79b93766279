/*
 * String comparisons with an ignoreCase switch over three forms: TStringView, managed string and
 * FlatHandle. Every overload that takes a view or a handle ends in TStringView.CompareTo or
 * TStringView.IsEqual, so view and handle results follow one rule. Only the string-vs-string pair
 * uses the .NET string methods.
 */
using System;


using TStringView = CU.ShMem.TStringView;

namespace CU.ShMem
  {
  /// <summary>
  /// Case-aware string comparisons across views, managed strings and handles. Handles are read
  /// through TStringView first. (Not named StringComparer: in one assembly that name would hide
  /// System.StringComparer from every file that takes CU.ShMem.)
  /// </summary>
  internal class ShMemStringComparer
    {
    public static int  Compare(TStringView s1, TStringView s2, bool ignoreCase)  => s1.CompareTo               (s2, ignoreCase);
    public static bool IsEqual(TStringView s1, TStringView s2, bool ignoreCase)  => s1.IsEqual                 (s2, ignoreCase);
    //
    public static int  Compare(string s1, string s2, bool ignoreCase)            => string.Compare  (s1, s2,   ignoreCase);
    /// <summary>
    /// Equality is ordinal and optionally ignores case. Ordering for two strings uses
    /// string.Compare(string, string, bool), which compares with the current culture. Two nulls are
    /// equal under both.
    /// </summary>
    public static bool IsEqual(string s1, string s2, bool ignoreCase)
      {
      var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
      return string.Equals(s1, s2, comparison);
      }
    //
    public static int  Compare(FlatHandle h1, FlatHandle h2, bool ignoreCase)
      {
      var s1 = TStringView.FromHandle(h1);
      var s2 = TStringView.FromHandle(h2);
      return Compare(s1, s2, ignoreCase);
      }
    public static bool IsEqual(FlatHandle h1, FlatHandle h2, bool ignoreCase)
      {
      var s1 = TStringView.FromHandle(h1);
      var s2 = TStringView.FromHandle(h2);
      return IsEqual(s1, s2, ignoreCase);
      }
    //
    public static int  Compare(TStringView s1, string s2, bool ignoreCase)  => s1.CompareTo(s2, ignoreCase);
    public static bool IsEqual(TStringView s1, string s2, bool ignoreCase)  => s1.IsEqual(s2, ignoreCase);
    //
    public static int Compare(TStringView s1, FlatHandle h2, bool ignoreCase)
      {
      var s2 = TStringView.FromHandle(h2);
      return Compare(s1, s2, ignoreCase);
      }
    public static bool IsEqual(TStringView s1, FlatHandle h2, bool ignoreCase)
      {
      var s2 = TStringView.FromHandle(h2);
      return IsEqual(s1, s2, ignoreCase);
      }
    /// <summary>
    /// Only the handle becomes a view; the managed string goes to TStringView.CompareTo as it is.
    /// </summary>
    public static int Compare(FlatHandle h1, string s2, bool ignoreCase)  => TStringView.FromHandle(h1).CompareTo(s2, ignoreCase);
    public static bool IsEqual(FlatHandle h1, string s2, bool ignoreCase) => TStringView.FromHandle(h1).IsEqual(s2, ignoreCase);
    }
  }
