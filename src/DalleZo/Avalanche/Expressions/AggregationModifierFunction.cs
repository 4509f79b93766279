/*
 * A function that also supplies a name meant for display.
 */
namespace DalleZo.Avalanche.Expressions
{
	public interface AggregationModifierFunction : Function
	{
		string GetDisplayName();
	}
}
