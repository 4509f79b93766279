/*
 * Lookup result wrapping exactly one resolved function, which must not be null.
 */
namespace DalleZo.Avalanche.Expressions
{
	public sealed class FunctionFoundSearchResult : FunctionSearchResult
	{
		public readonly Function Function;

		public FunctionFoundSearchResult(Function f)
		{
			CommonUtility.Param.NotNull(f);

			this.Function = f;
		}
	}
}
