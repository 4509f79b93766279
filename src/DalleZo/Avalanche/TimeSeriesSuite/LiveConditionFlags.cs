/*
 * Status source that also exposes a string array of condition flags.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface LiveConditionFlags : StatusSource {
    string[] ConditionFlags {
      get;
    }
  }
}
