/*
 * Adapters that expose a pair of compare and equality delegates as an IFlatValueComparer carrying
 * a packed ID of context types and argument types. ProxyComparer passes arguments straight
 * through. InvertedComparer takes them in swapped order, so one (T1, T2) delegate pair also serves
 * lookups for (T2, T1).
 */
namespace CU.ShMem
  {
  internal class ProxyComparer<TC, TCView, T1, T2>: IFlatValueComparer<T1, T2> where TC: unmanaged where TCView: unmanaged
    {
    private int       myID;
    private DXCompare<T1, T2> myCompare;
    private DXIsEqual<T1, T2> myIsEqual;
    //
    public  ProxyComparer(DXCompare<T1, T2> dxCompare, DXIsEqual<T1, T2> dxIsEqual)
      {
      myID        = TComparerID.GetID<TC, TCView, T1, T2>();
      myCompare   = dxCompare;
      myIsEqual   = dxIsEqual;
      }
    //
    public int   ID                          => myID;
    public int   Compare (T1 t1, T2 t2)  => myCompare.Invoke(t1, t2);
    public bool  IsEqual (T1 t1, T2 t2)  => myIsEqual.Invoke(t1, t2);
    //
    }

  internal class InvertedComparer<TC, TCView, T1, T2>: IFlatValueComparer<T2, T1> where TC: unmanaged where TCView: unmanaged
    {
    private int                   myID;
    private DXCompare<T1, T2>     myOriginalCompare;
    private DXIsEqual <T1, T2>     myOriginalIsEqual;
    //
    public  InvertedComparer(DXCompare<T1, T2> dxCompare, DXIsEqual<T1, T2> dxIsEqual)
      {
      // The ID is built for the swapped pair (T2, T1), the order in which this instance takes its
      // arguments.
      myID                = TComparerID.GetID<TC, TCView, T2, T1>();
      myOriginalCompare   = dxCompare;
      myOriginalIsEqual   = dxIsEqual;
      }
    public  InvertedComparer(IFlatValueComparer<T1, T2> originalComparer)
      {
      myID                = TComparerID.Invert(originalComparer.ID);
      myOriginalCompare   = originalComparer.Compare;
      myOriginalIsEqual   = originalComparer.IsEqual;
      }
    //
    public int   ID                      => myID;
    /// <summary>
    /// Arguments go back in their original order and the sign flips: if the original gives 1 for
    /// (a, b), this gives -1 for (b, a).
    /// </summary>
    public int   Compare (T2 t2, T1 t1)  => -(myOriginalCompare.Invoke(t1, t2));
    public bool  IsEqual (T2 t2, T1 t1)  => myOriginalIsEqual.Invoke(t1, t2);
    //
    }
  }
