/*
 * Routes a snapshot-facet call across several kits. When MultiSymbolSegmenter finds a kit for the
 * decoded symbol, the call is forwarded to that kit by reflection with the rewritten symbol.
 * Otherwise a containment proxy is returned that waits for the symbol to resolve.
 */
using System;
using System.Reflection;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;

using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(TimeSeriesSnapshotFacet))]
	public class MultiTimeSeriesSnapshotFacet
	{
		[MultiFacetHandlerMethod(typeof(TimeSeriesSnapshotFacet))]
		public static object MultiTimeSeriesSnapshotFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
		{
			string symbolName = ((SymbolName)parameters[0]).Decoded;
			MultiSymbolSegmenter segmenter = new MultiSymbolSegmenter(kits, symbolName);
			if (segmenter.Kit != null) {
				// newParameters is the same array as parameters, so the caller's array also gets
				// the rewritten symbol in slot 0.
				object[] newParameters = parameters;
				newParameters[0] = new SymbolName(segmenter.SymbolName);
				return method.Invoke(segmenter.Kit, newParameters);
			}
			else
			{
				// GetTail arrives as (symbol, aggregation, count). Any other method is read as
				// (symbol, aggregation, from, to), and -1 is passed as the count so the proxy
				// picks GetRange.
				if (method.Name == "GetTail")
					return new MultiTimeSeriesSnapshotSymbolContainmentProxy(kits, 
						(SymbolName)parameters[0], (Aggregation)parameters[1], (int)parameters[2],
						DateTime.MinValue, DateTime.MinValue);
				else
					return new MultiTimeSeriesSnapshotSymbolContainmentProxy(kits,
						(SymbolName)parameters[0], (Aggregation)parameters[1], -1, (DateTime)parameters[2],
						(DateTime)parameters[3]);

			}
		}

	}
}
