using DalleZo.Avalanche;

namespace EvbeRix
{
	/// <summary>
	/// Futures resolver callback.
	/// </summary>
	public interface IFuturesResolverListener
	{
		/// <summary>
		/// Receives a symbol together with the symbol it resolved to.
		/// </summary>
		void FuturesResolved(SymbolName s, SymbolName resolved);
	}
}
