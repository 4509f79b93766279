/*
 * Routes IOptionChainFacet.GetOptionChainFor the same way as the futures chain handler.
 * MultiSymbolSegmenter picks the kit named in the symbol, and a named kit lacking the facet yields
 * null. Otherwise the first facet kit receives the kit-local name; other methods return null.
 */
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(IOptionChainFacet))]
    public class MultiOptionChainFacet
    {
        [MultiFacetHandlerMethod(typeof(IOptionChainFacet))]
        public static object MultiOptionChainFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "GetOptionChainFor")
            {
				string symbol = parameters[0] as string;
				// parameters[1] is unboxed to EOptionChainType, so it must hold that enum, and it
				// reaches whichever kit is chosen unchanged.
				EOptionChainType type = (EOptionChainType) parameters[1];
                MultiSymbolSegmenter seg = new MultiSymbolSegmenter(kits, symbol);
                if (seg.Kit != null)
                {
                    IOptionChainFacet facet = seg.Kit as IOptionChainFacet;
                    if (facet == null)
                    {
                        return null;
                    }
                    return facet.GetOptionChainFor(seg.SymbolName, type);
                }
                else
                {
                    foreach (Kit kit in kits)
                    {
                        if (kit is IOptionChainFacet)
                        {
                            return (kit as IOptionChainFacet).GetOptionChainFor(seg.SymbolName, type);
                        }
                    }
                    return null;
                }
            }
            return null;
        }
    }
}
