/*
 * Four merging strategies: calendar, union, intersection and relative.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public enum MergingStrategy {
    Calendar,
    Union,
    Intersection,
    Relative
  }

}
