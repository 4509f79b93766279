/*
 * Chooses how to settle a conflict between an existing time template and one being added.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate TimeTemplatesConflictSolution TimeTemplateResolverDelegate(TimeTemplate originalTimeTemplate, TimeTemplate timeTemplateToAdd);
}
