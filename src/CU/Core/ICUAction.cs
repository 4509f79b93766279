/*
 * Declares a single parameterless Execute operation that returns nothing.
 */
namespace CU.Core
{
	public interface ICUAction
	{
		#region public methods
		void Execute();
		#endregion
	}
}
