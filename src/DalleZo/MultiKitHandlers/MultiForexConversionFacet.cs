using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
	/// <summary>
	/// Handles ForexAndUnitConversionFacet calls for multi-kit apps... for now this handler
	/// calls the first kit found that supports ForexAndUnitConversionFacet.  That handler
	/// needs to decide how to deal with multi-kit.
	/// </summary>
	[MultiFacetHandlerClass(typeof(ForexAndUnitConversionFacet))]
	public class MultiForexConversionFacet
	{
		[MultiFacetHandlerMethod(typeof(ForexAndUnitConversionFacet))]
		public static object MultiForexConversionHandler(Kit[] kits, MethodInfo method, object[] parameters)
		{
			// Only these two methods are routed. Each goes to the first kit that supports
			// conversion, and any other method returns null.
			if (method.Name == "GetForexConversion")
			{
				return GetForexConversion(kits);
			}
			else if (method.Name == "GetUnitConversion")
			{
				return GetUnitConversion(kits);
			}
			return null;
		}

		private static IForexManager GetForexConversion(Kit[] kits)
		{
			foreach (Kit kit in kits)
			{
				if (kit is ForexAndUnitConversionFacet)
				{
					return (kit as ForexAndUnitConversionFacet).GetForexConversion();
				}
			}
			return null;
		}

		private static IUnitManager GetUnitConversion(Kit[] kits)
		{
			foreach (Kit kit in kits)
			{
				if (kit is ForexAndUnitConversionFacet)
				{
					return (kit as ForexAndUnitConversionFacet).GetUnitConversion();
				}
			}
			return null;
		}
	}
}
