/*
 * Lookup result saying that no function matched the name and argument types.
 */
namespace DalleZo.Avalanche.Expressions
{
	public sealed class FunctionNotFoundSearchResult : FunctionSearchResult
	{
		public FunctionNotFoundSearchResult()
		{
		}
	}
}
