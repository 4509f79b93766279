/*
 * Builds TView instances from flat handles through constructors found once by reflection: one that
 * takes a single FlatHandle and one that takes two. ConstructRpView prefers the two-handle form
 * with hRq and hRp, and falls back to the single form with hRp alone.
 */
using System.Reflection;

namespace CU.ShMem
  {
  public class TViewFactory<TView>
    {
    private static ConstructorInfo ourConstructorSingle;
    private static ConstructorInfo ourConstructorDouble;
    //
    public static bool CanConstructSingle => ourConstructorSingle != null;
    public static bool CanConstructDouble => ourConstructorDouble != null;
    //
    public static TView ConstructSingle(FlatHandle h)           => (TView)ourConstructorSingle.Invoke(new object[] { h });
    public static TView ConstructDouble(FlatHandle hRq, FlatHandle hRp)   => (TView)ourConstructorDouble.Invoke(new object[] { hRq, hRp });
    //
    public static TView ConstructRpView(FlatHandle hRq, FlatHandle hRp) 
      { 
      if (CanConstructDouble)  return ConstructDouble(hRq, hRp);
      return ConstructSingle(hRp); 
      }
    //
    static TViewFactory()
      {
      // GetConstructor with a type array finds only public instance constructors. When none
      // matches, the field stays null and the matching Construct method then fails.
      ourConstructorSingle = typeof(TView).GetConstructor(new System.Type[] { typeof(FlatHandle) });
      ourConstructorDouble = typeof(TView).GetConstructor(new System.Type[] { typeof(FlatHandle), typeof(FlatHandle) });
      }
    }
  }
