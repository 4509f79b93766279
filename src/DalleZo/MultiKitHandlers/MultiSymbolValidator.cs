/*
 * Answers symbol validity questions for a kit list. A known kit prefix selects that kit's checker,
 * a null prefix selects a checker that accepts what any kit accepts, and an unknown prefix is
 * always invalid.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche;

namespace DalleZo.MultiKitHandlers
{
	internal class MultiSymbolValidator
	{
		public MultiSymbolValidator(Kit[] kits)
		{
			myKits = kits;
			myUnderlyingValidityCheckers = new SymbolValidityChecker[kits.Length];
			for(int i=0;i<kits.Length;i++)
			{
				myUnderlyingValidityCheckers[i] = SymbolValidityCheckerUtility.CreateFrom(kits[i] as SymbolValidityCheckerFactory);
			}
			// Built from the same per-kit checkers, in kit order; used when no kit prefix is
			// given.
			myDefaultValidityChecker = new SymbolValidityChecker_AnyOf(myUnderlyingValidityCheckers);
		}

		public bool IsValidSymbolBeginning(string kitId,string decodedSymbolBeginning)
		{
			SymbolValidityChecker svc = getValidityChecker(kitId);
			return (svc!=null && svc.IsValidSymbolBeginning(decodedSymbolBeginning));
		}

		public bool IsValidSymbol(string kitId,string decodedSymbol)
		{
			SymbolValidityChecker svc = getValidityChecker(kitId);
			return (svc!=null && svc.IsValidSymbol(decodedSymbol));
		}

		/// <summary>
		/// Compares only KitPrefix values position by position, so the same kits in a different
		/// order count as a different set.
		/// </summary>
		public bool IsKitSet(Kit[] kits)
		{
			if (myKits.Length!=kits.Length)
				return false;
			for(int i=0;i<myKits.Length;++i)
				if (myKits[i].KitPrefix!=kits[i].KitPrefix)
					return false;
			return true;
		}

		public Kit[] Kits
		{
			get {return myKits;}
		}

		private int getKitIndex(string kitId)
		{
			for(int i=0;i<myKits.Length;++i)
				if (kitId==myKits[i].KitPrefix)
					return i;
			return -1;
		}

		/// <summary>
		/// A null kitId returns the combined checker, and an unknown prefix returns null, which
		/// makes both public checks return false.
		/// </summary>
		private SymbolValidityChecker getValidityChecker(string kitId)
		{
			if (kitId==null)
				return myDefaultValidityChecker;
			int index = getKitIndex(kitId);
			if (index<0)
				return null;
			return myUnderlyingValidityCheckers[index];
		}

		private SymbolValidityChecker[] myUnderlyingValidityCheckers; 
		private SymbolValidityChecker myDefaultValidityChecker; 
		private Kit[] myKits;
	}
}
