/*
 * Binds registrations to one context (TC, TCView), so each delegate pair is stored in the
 * repository under an ID that combines that context with its argument types.
 */
namespace CU.ShMem
  {
  internal class TValueComparerContext<TC, TCView> where TC: unmanaged where TCView: unmanaged
    {
    public void Add<T1, T2>(DXCompare<T1, T2> dxCompare, DXIsEqual<T1, T2> dxIsEqual)
      {
      addSingle  <T1, T2>(dxCompare, dxIsEqual);
      // A same-type pair is not inverted: its swapped ID equals the original, and the repository's
      // Dictionary.Add would throw on the duplicate key.
      if (typeof(T1) != typeof(T2))
        {
        addInverted<T1, T2>(dxCompare, dxIsEqual);
        }
      }
    public void Add<T>(DXCompare<T, T> dxCompare, DXIsEqual<T, T> dxIsEqual)
      {
      addSingle   <T, T>(dxCompare, dxIsEqual);
      }
    public void addSingle  <T1, T2>(DXCompare<T1, T2> dxCompare, DXIsEqual<T1, T2> dxIsEqual)
      {
      TValueComparerRepository.Add(new ProxyComparer    <TC, TCView, T1, T2>(dxCompare, dxIsEqual));
      } 
    public void addInverted<T1, T2>(DXCompare<T1, T2> dxCompare, DXIsEqual<T1, T2> dxIsEqual)
      {         
      TValueComparerRepository.Add(new InvertedComparer <TC, TCView, T1, T2>(dxCompare, dxIsEqual));
      }
    //
    public IFlatValueComparer<T1, T2> Get<T1, T2>() => TValueComparerRepository.Get<TC, TCView, T1, T2>();
    //
    }
  }
