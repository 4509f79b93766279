namespace DalleZo.Avalanche.Expressions
{
	public sealed class MultipleFunctionsFoundSearchResult : FunctionSearchResult
	{
		/// <summary>
		/// Holds every candidate that matched equally, leaving the choice to the caller.
		/// </summary>
		public readonly Function[] Functions;

		public MultipleFunctionsFoundSearchResult(Function[] f)
		{
			CommonUtility.Param.ArrayNotNull(f);

			Functions = f;
		}
	}
}
