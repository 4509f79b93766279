/*
 * In its static constructor, looks up once per type combination the comparer registered for (TC,
 * TCView, T1, T2). The instance stays null when none is registered, so check IsResolved before
 * calling Compare or IsEqual.
 */
namespace CU.ShMem
  {
  public class TFlatValueComparer<TC, TCView, T1, T2>
    {
    private static IFlatValueComparer<T1, T2> ourInstance;

    public static IFlatValueComparer<T1, T2> Instance   => ourInstance;
    public static bool IsResolved                       => ourInstance != null;

    public static int  Compare(T1 t1, T2 t2)    => ourInstance.Compare(t1, t2);
    public static bool IsEqual(T1 t1, T2 t2)    => ourInstance.IsEqual(t1, t2);

    static TFlatValueComparer()
      {
      ourInstance = TValueComparerRepository.Get<TC, TCView, T1, T2>();
      }

    }
  }
