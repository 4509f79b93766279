/*
 * Choices a macro conflict resolver returns when an added record clashes with one already held.
 */
namespace DalleZo.Avalanche.Expressions
{
	public enum ExpressionShortcutConflictSolution
	{
		Cancel,
		Default,
		AddRenamed,
		Overwrite,
		Discard
	}
}
