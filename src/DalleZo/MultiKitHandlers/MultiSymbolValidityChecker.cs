/*
 * Implements SymbolValidityChecker over several kits by parsing each string with
 * MultiSymbolSegmenter and asking it about the optional "PREFIX@" part and the name.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	public class MultiSymbolValidityChecker : SymbolValidityChecker
	{
		public MultiSymbolValidityChecker(Kit[] kits)
		{
			myKits = kits;
		}
    
		/// <summary>
		/// A new segmenter is built per call, which may also replace the shared static validator if
		/// the kit set changed.
		/// </summary>
		public bool IsValidSymbolBeginning(string s) 
		{
			MultiSymbolSegmenter ss = new MultiSymbolSegmenter(myKits,s);
			return ss.IsValidSymbolBeginning;
		}

		public bool IsValidSymbol(string s)
		{
			MultiSymbolSegmenter ss = new MultiSymbolSegmenter(myKits,s);
			return ss.IsValidSymbol;
		}

		private Kit[] myKits;
	}
}
