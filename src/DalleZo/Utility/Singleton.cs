/*
 * Holds one lazily created instance per T using double-checked locking. The factory runs on the
 * first request, and runs again only while it keeps returning null; factories passed later are
 * ignored.
 */
using System;
using CommonUtility;

namespace DalleZo.Utility
{
	public static class Singleton<T> 
	{ 
		private static object creationLock = new object(); 
		private static T instance = default(T); 

		public static T GetInstance(Func<T> factory) 
		{ 
			Param.NotNull(factory); 

			if (instance == null) 
			{ 
				lock (creationLock) 
				{ 
					if (instance == null) 
					{ 
							instance = factory(); 
					} 
				} 
			} 

			return instance; 
		} 
	}
}
