/*
 * Read-only lookup from an integer id to its object.
 */
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
namespace DalleZo.Avalanche.Utility {
  public interface IdToObjectMap  {
    object this[int id] {
      get;
    }
  }
}
