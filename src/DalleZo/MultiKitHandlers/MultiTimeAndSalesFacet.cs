/*
 * Routes TimeAndSalesFacet calls made on a group of kits. A lone supporting kit gets every call, a
 * "PREFIX@name" symbol goes to the named kit, and other symbols are wrapped in a
 * MultiTimeAndSalesSymbolContainmentProxy that works over all kits.
 */
using System;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Reflection;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(TimeAndSalesFacet))]
	public class MultiTimeAndSalesFacet
	{
		[MultiFacetHandlerMethod(typeof(TimeAndSalesFacet))]
		public static object MultiTimeAndSalesFacetHandler(Kit[] kits,MethodInfo method,Object[] parameters)
		{
			Kit[] supportingKits = kits.Where(x => x is TimeAndSalesFacet).ToArray();
			// With exactly one kit having the facet, every method goes straight to it with the
			// unchanged parameters.
			if (supportingKits.Length==1)
				return method.Invoke(supportingKits[0],parameters);
			if (method.Name=="GetTimeAndSalesFor")
			{
				string fullSymbol = ((SymbolName)parameters[0]).Decoded;
				MultiSymbolSegmenter ss = new MultiSymbolSegmenter(kits,fullSymbol);
				if (ss.Kit!=null)
				{
					if (ss.Kit is TimeAndSalesFacet)
					{
						// This is the caller's own array, so its first element is replaced by the
						// name without the prefix.
						Object[] newParameters = parameters;
						newParameters[0] = new SymbolName(ss.SymbolName);
						return method.Invoke(ss.Kit,newParameters);
					} 
					else
					{
						// The prefix names a kit without the facet, so the first supporting kit
						// receives the original, still-prefixed symbol.
						return method.Invoke(supportingKits[0],parameters);
					}

				}
				else
				{
					// Six arguments means the overload without a TimeAndSalesFilter, so the proxy
					// gets a null filter.
					if (parameters.Length==6)
						return new MultiTimeAndSalesSymbolContainmentProxy(kits,(SymbolName)parameters[0],(DateTime)parameters[1],(DateTime)parameters[2],
							(bool)parameters[3],(bool)parameters[4],(int)parameters[5],null);
					else
						return new MultiTimeAndSalesSymbolContainmentProxy(kits,(SymbolName)parameters[0],(DateTime)parameters[1],(DateTime)parameters[2],
							(bool)parameters[3],(bool)parameters[4],(int)parameters[5],
							(TimeAndSalesFilter)parameters[6]);
				}
			}
			else if (method.Name=="GetWaterfallFor")
				return method.Invoke(supportingKits[0],parameters);
			else
				return method.Invoke(kits[0],parameters);
		}
	}
}
