/*
 * Fixes ignoreCase to true over the ShMemStringComparer overloads and registers the results as
 * comparers, so the string comparers this class adds ignore case. Each Compare and IsEqual pair
 * mirrors one ShMemStringComparer pair. The delegate's argument types at registration choose which
 * overload each Add binds to.
 */
using System;

namespace CU.ShMem
  {
  internal class StringComparerCI
    {
    // TStringView vs TStringView
    public static int  Compare(TStringView s1, TStringView s2)  => ShMemStringComparer.Compare(s1, s2, true);
    public static bool IsEqual(TStringView s1, TStringView s2)  => ShMemStringComparer.IsEqual(s1, s2, true);
    //
    // String vs String
    public static int  Compare(string s1, string s2)            => ShMemStringComparer.Compare(s1, s2, true);
    public static bool IsEqual(string s1, string s2)            => ShMemStringComparer.IsEqual(s1, s2, true);
    //
    // Handle vs Handle
    public static int  Compare(FlatHandle h1, FlatHandle h2)    => ShMemStringComparer.Compare(h1, h2, true);
    public static bool IsEqual(FlatHandle h1, FlatHandle h2)    => ShMemStringComparer.IsEqual(h1, h2, true);
    //
    // TStringView vs String [union]
    public static int  Compare(TStringView s1, string s2)       => ShMemStringComparer.Compare(s1, s2, true);
    public static bool IsEqual(TStringView s1, string s2)       => ShMemStringComparer.IsEqual(s1, s2, true);
    //
    // TStringView vs Handle [union]
    public static int  Compare(TStringView s1, FlatHandle h2)   => ShMemStringComparer.Compare(s1, h2, true);
    public static bool IsEqual(TStringView s1, FlatHandle h2)   => ShMemStringComparer.IsEqual(s1, h2, true);
    // 
    // Handle vs String [union]
    public static int  Compare(FlatHandle h1, string s2)        => ShMemStringComparer.Compare (h1, s2,   true);
    public static bool IsEqual(FlatHandle h1, string s2)        => ShMemStringComparer.IsEqual (h1, s2,   true);
    //
    public static void AddToRepository()
      {
      // Unlike the scalar registrars, the context here is (FlatHandle, TStringView), not the value
      // type paired with its view.
      var ctx = new TValueComparerContext<FlatHandle, TStringView>();
      //
      // TStringView
      ctx.Add<TStringView>(Compare, IsEqual);
      ctx.Add<string>     (Compare, IsEqual);
      ctx.Add<FlatHandle> (Compare, IsEqual);
      //
      ctx.Add<TStringView, string>    (Compare, IsEqual);
      // Each cross-type Add also stores the swapped pair, so (string, TStringView), (FlatHandle,
      // TStringView) and (string, FlatHandle) resolve without methods of their own.
      ctx.Add<TStringView, FlatHandle>(Compare, IsEqual);
      ctx.Add<FlatHandle,     string> (Compare, IsEqual);
      }
    }
  }
