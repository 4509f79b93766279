/*
 * Compares binary values held as TBlobView, byte arrays or FlatHandle, and registers each
 * combination with the comparer repository. The view's CompareTo and IsEqual do the work for every
 * pair that involves a view or a handle, while array pairs use TRange<byte>.CompareArrays and LINQ
 * SequenceEqual. AddToRepository turns these overloads into delegate pairs under a FlatHandle and
 * TBlobView context, which TContextID resolves to the Blob context through the view type.
 */
using System.Linq;


namespace CU.ShMem
  {
  /// <summary>
  /// Binary comparisons across views, managed arrays and handles. Handles are wrapped in TBlobView
  /// before comparing.
  /// </summary>
  internal class BlobComparer
    {
    public static int  Compare  (TBlobView b1, TBlobView b2 ) => b1.CompareTo(b2);
    public static bool IsEqual  (TBlobView b1, TBlobView b2 ) => b1.IsEqual  (b2);
    //
    public static int  Compare  (byte[] a1, byte[] a2)         => TRange<byte>.CompareArrays (a1, a2);
    /// <summary>
    /// SequenceEqual throws on a null array argument.
    /// </summary>
    public static bool IsEqual  (byte[] a1, byte[] a2)         => a1.SequenceEqual           (a2);
    //
    public static int  Compare  (FlatHandle h1, FlatHandle h2)
      {
      var b1 = new TBlobView(h1);
      var b2 = new TBlobView(h2);
      return Compare(b1, b2);
      }
    public static bool IsEqual  (FlatHandle h1, FlatHandle h2)
      {
      var b1 = new TBlobView(h1);
      var b2 = new TBlobView(h2);
      return IsEqual(b1, b2);
      }
    //
    public static int  Compare (TBlobView b1, byte[] a2)        => b1.CompareTo(a2);
    public static bool IsEqual (TBlobView b1, byte[] a2)        => b1.IsEqual  (a2);
    public static int  Compare (TBlobView b1, FlatHandle h2)    
      { 
      var b2 = new TBlobView(h2);
      return b1.CompareTo(b2);
      }
    public static bool IsEqual (TBlobView b1, FlatHandle h2)    
      { 
      var b2 = new TBlobView(h2);
      return b1.IsEqual(b2);
      }
    /// <summary>
    /// Only the handle is wrapped; the array is passed to the view's byte[] overload.
    /// </summary>
    public static int  Compare (FlatHandle h1, byte[] a2)        
      { 
      var a1 = new TBlobView(h1);
      return a1.CompareTo(a2);
      }
    public static bool IsEqual (FlatHandle h1, byte[] a2)       
      { 
      var a1 = new TBlobView(h1);
      return a1.IsEqual(a2);
      }

    public static void AddToRepository()
      {
      // Registered under the Blob context; same-type pairs register once and mixed pairs register
      // in both orders.
      var ctx = new TValueComparerContext<FlatHandle, TBlobView>();
      // The delegate types that Add<T> expects pick the matching same-type overload, here the
      // TBlobView pair.
      ctx.Add<TBlobView>(Compare, IsEqual);
      ctx.Add<byte[]>   (Compare, IsEqual);
      ctx.Add<FlatHandle>(Compare, IsEqual);
      //
      ctx.Add<TBlobView, byte[]>    (Compare, IsEqual);
      ctx.Add<TBlobView, FlatHandle>(Compare, IsEqual);
      // No overload takes byte[] first or a handle before a view; those orders come from the
      // inverted entries, whose Compare negates these results.
      ctx.Add<FlatHandle,    byte[]>(Compare, IsEqual);
      }
    }
  }
