/*
 * Splits a user-typed symbol of the form "PREFIX@name" into the kit with that prefix and the
 * decoded name. Text without a matching prefix is kept whole with no kit. Validation is delegated
 * to a shared static MultiSymbolValidator.
 */
using System.Globalization;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	internal class MultiSymbolSegmenter
	{
		public MultiSymbolSegmenter(Kit[] kits,string s)
		{
			initMultiSymbolValidator(kits);
			string symbolName = s.Trim();
			// The "@" search starts at index 1, so a leading "@" is never a separator. Example: "
			// es@ABC " trims to "es@ABC", whose prefix upper-cases to "ES" and must equal a
			// KitPrefix exactly.
			int slashIndex = symbolName.Length>0 ? symbolName.IndexOf("@",1) : -1;
			if (slashIndex>0)
			{
				string kitIdUpper = symbolName.Substring(0,slashIndex).ToUpper(CultureInfo.InvariantCulture);
				foreach(Kit k in kits)
					if (k.KitPrefix==kitIdUpper)
					{
						myKit = k;
						mySymbolName = SymbolNameEncoder.DecodePart(symbolName.Substring(slashIndex+1));
						return;
					}
			} 
			// A missing or unknown prefix leaves Kit null, so validity checks use the combined
			// any-kit checker.
			myKit = null;
			mySymbolName = symbolName;
			return;
		}
		public Kit Kit {get {return myKit;}}
		public Kit[] AllKits {get {return ourMultiSymbolValidator.Kits;}}
		public string KitId 
		{
			get 
			{
				if (myKit!=null)
					return myKit.KitPrefix;
				return null;
			}
		}
		public string SymbolName {get {return mySymbolName;}}

		public bool IsValidSymbolBeginning 
		{
			get {return ourMultiSymbolValidator.IsValidSymbolBeginning(KitId,SymbolName);}
		}

		public bool IsValidSymbol 
		{
			get {return ourMultiSymbolValidator.IsValidSymbol(KitId,SymbolName);}
		}
  
		/// <summary>
		/// The static validator is rebuilt only when the kits' prefixes, in order, differ from the
		/// cached set.
		/// </summary>
		private static void initMultiSymbolValidator(Kit[] kits)
		{
			if (ourMultiSymbolValidator!=null && ourMultiSymbolValidator.IsKitSet(kits))
				return;
			ourMultiSymbolValidator = new MultiSymbolValidator(kits);
		}

		private Kit myKit;
		private string mySymbolName;
		static private MultiSymbolValidator ourMultiSymbolValidator = null;
	}
}
