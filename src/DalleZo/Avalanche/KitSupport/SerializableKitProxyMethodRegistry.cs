/*
 * Process-wide map from a MethodInfo to its HijackedMethodImplementation; AddMethod locks
 * SyncRoot, while GetMap returns the live table.
 */
using System.Collections;
using System.Reflection;
using DalleZo.Utility;


namespace DalleZo.Avalanche.KitSupport
{
	public class SerializableKitProxyMethodRegistry
	{
		public static void  AddMethod(MethodInfo m, HijackedMethodImplementation impl)
		{
			lock (ourMap.SyncRoot)
			{
				// Hashtable.Add throws on a duplicate key, so each method can be registered only
				// once.
				ourMap.Add(m, impl);
			}
		}
		
		internal static IDictionary GetMap()
		{
			return ourMap;
		}
		
		// -------
		
		private static Hashtable ourMap = new Hashtable();
	}
}
