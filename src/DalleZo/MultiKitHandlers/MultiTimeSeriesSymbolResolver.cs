/*
 * Declares the callback signature for symbol-resolution notifications, carrying the symbol and a
 * kit.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.MultiKitHandlers
{
	public delegate void SymbolResolved(SymbolName symbolName, Kit kit);

}
