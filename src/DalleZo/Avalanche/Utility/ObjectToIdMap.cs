/*
 * Read-only lookup from an object to its integer id, the counterpart of IdToObjectMap.
 */
using DalleZo.Utility;
namespace DalleZo.Avalanche.Utility {
  public interface ObjectToIdMap  {
    int this[object o] {
      get;
    }
  }
}
