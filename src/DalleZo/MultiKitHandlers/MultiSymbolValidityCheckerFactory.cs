/*
 * Handles SymbolValidityCheckerFactory calls made against a group of kits, presumably reached
 * through the MultiFacetHandler attributes.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(SymbolValidityCheckerFactory))]
	public class MultiSymbolValidityCheckerFactory
	{
		[MultiFacetHandlerMethod(typeof(SymbolValidityCheckerFactory))]
		public static object SymbolValidityCheckerFactoryHandler(Kit[] kits,MethodInfo method,Object[] parameters)
		{
			// Only GetSymbolValidityChecker is answered for all kits together; every other method
			// is forwarded to the first kit.
			if(method.Name=="GetSymbolValidityChecker")
				return new MultiSymbolValidityChecker(kits);
			else
				return method.Invoke(kits[0],parameters);
		}
	}
}
