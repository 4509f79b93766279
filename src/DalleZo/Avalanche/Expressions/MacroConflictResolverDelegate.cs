/*
 * Decides how to settle a clash between an existing macro record and one being added.
 */
namespace DalleZo.Avalanche.Expressions
{
	public delegate ExpressionShortcutConflictSolution MacroConflictResolverDelegate(MacroRecord originalRecord, MacroRecord recordToAdd);
}
