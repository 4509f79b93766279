namespace DalleZo.Avalanche.Expressions
{
	/// <summary>
	/// Outcome of FunctionFinder.FindMatchingFunction: one of FunctionFoundSearchResult,
	/// FunctionNotFoundSearchResult or MultipleFunctionsFoundSearchResult.
	/// </summary>
	public abstract class FunctionSearchResult
	{
	}
}
