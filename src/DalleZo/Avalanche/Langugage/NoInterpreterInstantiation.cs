namespace DalleZo.Avalanche.Langugage
{
	/// <summary>
	/// Marks a type the expression interpreter must not create ("new Type(...)" in an expression
	/// is refused for it).
	/// </summary>
	public interface NoInterpreterInstantiation
	{
	}
}
