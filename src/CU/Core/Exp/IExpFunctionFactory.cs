namespace CU.Core.Exp
{
	/// <summary>
	/// Exp function creator.
	/// </summary>
	public interface IExpFunctionFactory
	{
		#region public methods
		/// <summary>
		/// Builds a function value from its name and argument values.
		/// </summary>
		IExpValue Construct(StrView fnName, IExpValue[] pList);
		#endregion
	}
}
