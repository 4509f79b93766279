/*
 * Routes IConnectionStatus calls for a set of kits to one shared MFMultiConnectionStatus. That
 * instance is created lazily on the first call and dropped by DeinitInstance, so the next call
 * builds a fresh one.
 */
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Reflection;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	[MultiFacetHandlerClass(typeof(IConnectionStatus))]
	public class MultiConnectionStatus
	{
		private static MFMultiConnectionStatus ourMCSInstance;

		[MultiFacetHandlerMethod(typeof(IConnectionStatus))]
		public static object MultiConnectionStatusHandler(Kit[] kits, MethodInfo method, object[] parameters)
		{
			// The instance keeps the kits from the first call, and later calls with a different
			// array still reach it.
			if (ourMCSInstance == null)
	        {
				ourMCSInstance = new MFMultiConnectionStatus(kits);
	        }                
			return method.Invoke(ourMCSInstance, parameters);
		}

		public static void DeinitInstance()
		{
			ourMCSInstance = null;
		}
	}
}
