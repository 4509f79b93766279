/*
 * Compares an unmanaged scalar type T in three forms: raw values, TScalarView<T> views that may be
 * null, and FlatHandle values read through a new view. Mixed overloads convert to views and defer
 * to the view-vs-view or view-vs-value cases. AddToRepository registers each form pair as a
 * comparer.
 */
namespace CU.ShMem
  {
  internal class ScalarComparer<T> where T: unmanaged
    {
    public static int       Compare (T s1, T s2)        => UnmanagedComparer<T>.Compare (s1, s2);
    public static bool      IsEqual (T s1, T s2)        => UnmanagedComparer<T>.IsEqual (s1, s2);
    //
    public static int       Compare (TScalarView<T> s1, TScalarView<T> s2)  
      { 
      // A null view sorts before any non-null one, and two nulls compare as 0.
      if (s1.IsNull)
        {
        if (!s2.IsNull)
          return -1;

        return 0;
        }

      if (s2.IsNull)
        return 1;

      return Compare(s1.Value, s2.Value);
      }
    public static bool      IsEqual (TScalarView<T> s1, TScalarView<T> s2)  
      { 
      if (s1.IsNull)
        return s2.IsNull;

      if (s2.IsNull)
        return false;

      return IsEqual(s1.Value, s2.Value);
      }
    //
    public static int  Compare(FlatHandle h1, FlatHandle h2)
      {
      var s1 = new TScalarView<T>(h1);
      var s2 = new TScalarView<T>(h2);
      return Compare(s1, s2);
      }
    public static bool IsEqual(FlatHandle h1, FlatHandle h2)
      {
      var s1 = new TScalarView<T>(h1);
      var s2 = new TScalarView<T>(h2);
      return IsEqual(s1, s2);
      }
    //
    public static int  Compare(TScalarView<T> s1, T s2)
      { 
      // A raw T is never null, so a null view here always compares as less.
      if (s1.IsNull)
        return -1;

      return Compare(s1.Value, s2);
      }
    public static bool IsEqual(TScalarView<T> s1, T s2)  => s1.NotNull && IsEqual(s1.Value, s2);
    //
    public static int  Compare(TScalarView<T> s1, FlatHandle h2)
      {
      var s2 = new TScalarView<T>(h2);
      return Compare(s1, s2);
      }
    public static bool IsEqual(TScalarView<T> s1, FlatHandle h2)
      {
      var s2 = new TScalarView<T>(h2);
      return IsEqual(s1, s2);
      }
    //
    public static int  Compare (FlatHandle h1, T s2)    => Compare (new TScalarView<T>(h1), s2);
    public static bool IsEqual (FlatHandle h1, T s2)    => IsEqual (new TScalarView<T>(h1), s2);
    //
    public static void AddToRepository()
      {
      // Registered under the context (T, TScalarView<T>), which goes into each comparer ID.
      var ctx = new TValueComparerContext<T, TScalarView<T>>();
      //
      ctx.Add<T>(Compare, IsEqual);
      ctx.Add<TScalarView<T>>(Compare, IsEqual);
      ctx.Add<FlatHandle> (Compare, IsEqual);
      //
      ctx.Add<TScalarView<T>,      T>(Compare, IsEqual);
      // Mixed pairs go through the two-type Add, which also registers the swapped order; the
      // same-type pairs above register one direction only.
      ctx.Add<TScalarView<T>, FlatHandle>(Compare, IsEqual);
      ctx.Add<FlatHandle,         T>(Compare, IsEqual);
      }
    }
  }
