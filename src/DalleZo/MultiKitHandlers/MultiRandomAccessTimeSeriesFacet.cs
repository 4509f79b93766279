/*
 * Routes GetRandomAccessTimeSeriesTail to the kit named in the decoded symbol, or wraps all kits
 * in a MultiRandomAccessTimeSeriesSymbolContainmentProxy when no kit is named. Every other method
 * is invoked on the first kit in the array.
 */
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;


namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(RandomAccessTimeSeriesFacet))]
    public class MultiRandomAccessTimeSeriesFacet
    {
        [MultiFacetHandlerMethod(typeof(RandomAccessTimeSeriesFacet))]
        public static object MultiRecordFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "GetRandomAccessTimeSeriesTail")
            {
                string symbol = ((SymbolName)parameters[0]).Decoded;
                MultiSymbolSegmenter seg = new MultiSymbolSegmenter(kits, symbol);
                if (seg.Kit != null)
                {
                    // args is the caller's parameters array, not a copy, so the caller sees the
                    // kit-local SymbolName in slot 0 afterwards.
                    object[] args = parameters;
                    args[0] = new SymbolName(seg.SymbolName);
                    return method.Invoke(seg.Kit, args);
                }
                else
                {
                    // The proxy gets the original SymbolName, not the segmented name, together
                    // with the aggregation, the int argument and the listener from slots 1 to 3.
                    return new MultiRandomAccessTimeSeriesSymbolContainmentProxy(kits, ((SymbolName)parameters[0]), (Aggregation)parameters[1], (int)parameters[2],
                        (RandomAccessTimeSeriesListener)parameters[3]);
                }
            }
            return method.Invoke(kits[0], parameters);
        }

    }
}
