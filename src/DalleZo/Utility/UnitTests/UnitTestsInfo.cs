/*
 * Finds the methods marked with UnitTestAttribute and keeps them in the reflection cache under the
 * key "UnitTests". RCEnumerate scans every local assembly and records each marked method as its
 * declaring type and name. GetMethods asks ReflectionCache for those records, which calls
 * RCEnumerate only on a cache miss, and then resolves each record back to a static MethodInfo by
 * name.
 */
using System;
using System.Collections;
using System.Reflection;

namespace DalleZo.Utility.UnitTests
{
	public class UnitTestsInfo : ReflectionCache.IReflectionCacheUser
	{
		#region Singleton

		/// <summary>
		/// Singleton instance
		/// </summary>
		public static readonly UnitTestsInfo Instance = new UnitTestsInfo();
    		#endregion Singleton

		public UnitTestsInfo() {}

		#region IReflectionCacheUser Members

		public string RCClassName
		{
			get
			{
				return "UnitTests";
			}
		}

		public DalleZo.Utility.ReflectionCache.RCItemInfo[] RCEnumerate()
		{
			ArrayList list = new ArrayList();

			foreach (Assembly assembly in ReflectionCache.ReflectionCache.Instance.GetLocalAssemblies())
			{
				try
				{
					foreach (Module module in assembly.GetModules())
					{
						// add the global methods
						foreach (MethodInfo method in module.GetMethods())
						{
							if (method.GetCustomAttributes(typeof(UnitTestAttribute), true).Length == 0)
								continue;

							list.Add(new DalleZo.Utility.ReflectionCache.RCMemberInfo(method.DeclaringType, method.Name));
						}

						// add static methods of all the types
						foreach (Type type in module.GetTypes())
						{
							// Without FlattenHierarchy only statics declared on the type itself
							// are returned, so each method is recorded once, under its own type.
							foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
							{
								if (method.GetCustomAttributes(typeof(UnitTestAttribute), true).Length == 0)
									continue;

								list.Add(new DalleZo.Utility.ReflectionCache.RCMemberInfo(method.DeclaringType, method.Name));
							}
						}
					}
				}
				catch (Exception e)
				{
					// A failure in any assembly, such as a type that cannot be loaded, stops the
					// whole enumeration and names the assembly in the message.
					throw new Exception("Error processing " + assembly.GetName().ToString(), e);
				}
			}

			return (DalleZo.Utility.ReflectionCache.RCItemInfo[]) list.ToArray(typeof(DalleZo.Utility.ReflectionCache.RCItemInfo));
		}

		public MethodInfo[] GetMethods()
		{
			DalleZo.Utility.ReflectionCache.RCItemInfo[] items = DalleZo.Utility.ReflectionCache.ReflectionCache.Instance.GetRCItems(this);

			MethodInfo[] methods = new MethodInfo[items.Length];

			for (int i = 0; i < items.Length; i++)
			{
				DalleZo.Utility.ReflectionCache.RCMemberInfo item = items[i] as DalleZo.Utility.ReflectionCache.RCMemberInfo;

				// The lookup uses the same static, public and non-public flags as the scan in
				// RCEnumerate.
				methods[i] = item.CreateType().GetMethod(item.MemberName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			}

			return methods;
		}

		#endregion
	}
}
