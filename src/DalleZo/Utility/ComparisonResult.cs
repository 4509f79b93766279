/*
 * Three outcomes of comparing a value with a target: equal, smaller or greater.
 */
namespace DalleZo.Utility {
  public enum ComparisonResult {
    EqualToTarget,
    SmallerThanTarget,
    GreaterThanTarget,
  }
}
