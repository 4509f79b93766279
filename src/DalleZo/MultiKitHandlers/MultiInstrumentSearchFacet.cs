/*
 * Routes GetInstrumentSearchFor to the kit named by the prefix that SymbolRootMapper.ResolveRoot
 * extracts from the root, passing it the extracted symbol name. If no kit with
 * InstrumentSearchFacet has that prefix, the first such kit gets the untouched root; other methods
 * return null.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using System.Globalization;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(InstrumentSearchFacet))]
	public class MultiInstrumentSearchFacet
	{
		[MultiFacetHandlerMethod(typeof(InstrumentSearchFacet))]
		public static object MultiFuturesSearchHandler(Kit[] kits, MethodInfo method, object[] parameters)
		{
			if (method.Name == "GetInstrumentSearchFor")
			{
				return GetInstrumentSearchFor(kits, (string)parameters[0]);
			}
			return null;
		}

		private static LiveInstrumentSearch GetInstrumentSearchFor(Kit[] kits, string root)
		{
			string kitPrefix, symbolName;
			SymbolRootMapper.ResolveRoot(root, out kitPrefix, out symbolName);

			foreach (Kit kit in kits)
			{
				// The match ignores case only on the root side, since kitPrefix is upper-cased and
				// KitPrefix is not.
				if (kitPrefix.ToUpper(CultureInfo.InvariantCulture) == kit.KitPrefix
					&& kit is InstrumentSearchFacet)
				{
					return (kit as InstrumentSearchFacet).GetInstrumentSearchFor(symbolName);
				}
			}

			foreach (Kit kit in kits)
			{
				if (kit is InstrumentSearchFacet)
				{
					return (kit as InstrumentSearchFacet).GetInstrumentSearchFor(root);
				}
			}
			return null;
		}
	}
}
