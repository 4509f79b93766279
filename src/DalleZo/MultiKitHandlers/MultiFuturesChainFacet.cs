/*
 * Routes IFuturesChainFacet.GetFuturesChainFor across kits. MultiSymbolSegmenter splits the symbol
 * into a target kit and the kit-local name. A named kit without the facet yields null, and with no
 * named kit the first facet kit gets the split name; other methods return null.
 */
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(IFuturesChainFacet))]
    public class MultiFuturesChainFacet
    {
        [MultiFacetHandlerMethod(typeof(IFuturesChainFacet))]
        public static object MultiFuturesChainFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "GetFuturesChainFor")
            {
                string symbol = parameters[0] as string;
                MultiSymbolSegmenter seg = new MultiSymbolSegmenter(kits, symbol);
                if (seg.Kit != null)
                {
                    IFuturesChainFacet facet = seg.Kit as IFuturesChainFacet;
                    if (facet == null)
                    {
                        return null;
                    }
                    // parameters[1] is unboxed to bool, so it must hold a boolean.
                    return facet.GetFuturesChainFor(seg.SymbolName, (bool)parameters[1]);
                }
                else
                {
                    foreach (Kit kit in kits)
                    {
                        if (kit is IFuturesChainFacet)
                        {
                            return (kit as IFuturesChainFacet).GetFuturesChainFor(seg.SymbolName, (bool)parameters[1]);
                        }
                    }
                    return null;
                }
            }
            return null;
        }
    }
}
