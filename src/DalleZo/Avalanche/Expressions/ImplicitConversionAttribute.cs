/*
 * Marks methods that the reflection finder wraps as implicit type converters.
 */
namespace DalleZo.Avalanche.Expressions
{
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class ImplicitConversionAttribute : System.Attribute
	{
		public ImplicitConversionAttribute()
		{
		}
	}
}
