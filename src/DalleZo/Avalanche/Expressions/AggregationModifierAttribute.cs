/*
 * Marks methods that the reflection finder wraps as aggregation modifier functions.
 */
namespace DalleZo.Avalanche.Expressions
{
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class AggregationModifierAttribute : System.Attribute
	{
		public AggregationModifierAttribute()
		{
		}
	}
}
