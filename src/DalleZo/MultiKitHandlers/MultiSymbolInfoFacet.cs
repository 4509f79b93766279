/*
 * Routes SymbolInfoFacet calls by the symbol's kit prefix. When the segmenter finds a kit, the
 * call is repeated on that kit with the prefix removed. Otherwise some methods return containment
 * proxies that wait for resolution, and the rest go to the first kit.
 */
using System.Reflection;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
	/// <summary>
	/// Summary description for MultiSymbolInfoHandler.
	/// </summary>
	[MultiFacetHandlerClass (typeof(SymbolInfoFacet))]
	public class MultiSymbolInfoFacet
	{
		[MultiFacetHandlerMethod (typeof(SymbolInfoFacet))]
		public static object MultiSymbolInfoFacetHandler (Kit[] kits, 
			MethodInfo method, object[] parameters)
		{
			string multikitSymbol = ((SymbolName)parameters[0]).Decoded;
			// The optional second argument is passed on unchanged to the kit or the proxy; null
			// means the one-argument overload.
			object objSessionFlagDate = (parameters.Length > 1? parameters[1]: null);

				MultiSymbolSegmenter multiKitSegmenter 
					= new MultiSymbolSegmenter (kits, multikitSymbol);

				if (multiKitSegmenter.Kit != null)
				{
					object[] parms;
					if (objSessionFlagDate != null)
						parms = new object[] { new SymbolName(multiKitSegmenter.SymbolName), objSessionFlagDate };
					else
						parms = new object[] { new SymbolName(multiKitSegmenter.SymbolName) };
					return method.Invoke ( multiKitSegmenter.Kit, parms);
				}
				else
				{
					if (method.Name == "GetFormatDefFor")
					{
						return new MultiFormatDefSymbolContainmentProxy 
							(kits, (SymbolName) parameters[0], objSessionFlagDate);
					}
					else if (method.Name == "GetErgonomicNameFor")
					{
						return new MultiErgonomicNameSymbolContainmentProxy
							(kits, (SymbolName) parameters[0], objSessionFlagDate);
					}
					else if (method.Name == "GetTimeZoneOffsetFor")
					{
						return new MultiTimeZoneOffsetSymbolContainmentProxy 
							(kits, (SymbolName) parameters[0], objSessionFlagDate);
					}
					else if (method.Name == "IsQuotesOnlySymbol")
					{
						// Answered only by a kit whose prefix is "ES"; if no such kit is loaded,
						// the symbol does not count as quotes-only.
						foreach (Kit kit in kits)
					    {
						    if(kit.KitPrefix == "ES")
							return method.Invoke(kit, parameters);
					    }
						return false;
					}
					else if (method.Name == "GetCurrency")
					{
						return new MultiCurrencyContainmentProxy (kits, (SymbolName) parameters[0], objSessionFlagDate);
					}
				}
				// Reached for unresolved prefixes on methods not handled above; invoked on the
				// first kit with the original, unsplit parameters.
				return method.Invoke(kits[0], parameters);
		}
	}
}
