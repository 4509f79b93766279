/*
 * Outcomes for a template conflict: cancel, default, add renamed, overwrite or discard.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public enum TimeTemplatesConflictSolution {
    Cancel,
    Default,
    AddRenamed,
    Overwrite,
    Discard,
  }
}
