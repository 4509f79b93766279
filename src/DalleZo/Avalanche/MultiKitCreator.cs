/*
 * Combines several kits into one dynamic proxy that implements every interface any kit implements,
 * plus IKitCollection. Create or CreateFromFactory runs Init, which first loads handler methods
 * from attributed classes found through the reflection cache. Init then records each kit's
 * interfaces and the interfaces only one kit implements, and builds the proxy. Every proxy call
 * goes to DynamicProxyTargetHandler. That method chooses a registered handler, the sole
 * implementing kit, or the lowest-indexed kit that implements the interface. All of this state
 * sits on one shared instance, so a later Create changes what earlier proxies of that instance
 * dispatch to.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Utility.ReflectionCache;
using System;
using System.Collections;
using System.Reflection;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// Summary description for MultiKitCreator.
	/// </summary>
	public class MultiKitCreator : IReflectionCacheUser
	{
		public static MultiKitCreator Instance
		{
			get
			{
				if (ourInstance == null)
				{
					ourInstance = new MultiKitCreator();
				}
				return ourInstance;
			}
		}

		/// <summary>
		/// Reuses the shared instance, re-initialises it with these kits, and returns the newly
		/// built proxy.
		/// </summary>
		public static object Create(Kit[] kits)
		{
			if (ourInstance == null)
			{
				ourInstance = new MultiKitCreator();
			}
			ourInstance.Init(kits);
			return ourInstance.Proxy;
		}

		/// <summary>
		/// Passing declaringType limits the handler search to the assembly that declares that type.
		/// </summary>
		public static object Create(Type declaringType, Kit[] kits)
		{
			if (ourInstance == null)
			{
				ourInstance = new MultiKitCreator();
			}
			ourInstance.Init(declaringType, kits);
			return ourInstance.Proxy;
		}

		/// <summary>
		/// Every defined kit is created except the one with ID "MK". The result is null when the
		/// proxy is not a Kit.
		/// </summary>
		public Kit CreateFromFactory(KitFactory factory)
		{
			string[] kitIDs = factory.DefinedKitIDs;
			ArrayList kits = new ArrayList();
			foreach (string kitID in kitIDs)
			{
				if (kitID != "MK")
				{
					kits.Add(factory.CreateKit(kitID));
				}
			}
			Init((Kit[])kits.ToArray(typeof(Kit)));
			return Proxy as Kit;
		}

		public object Proxy 
		{
			get {return myProxy;}
		}

		/// <summary>
		/// Disposes every kit, empties all dispatch tables, and drops the singleton, so the next
		/// Create builds a fresh instance. Proxies that already exist still point here, and their
		/// non-Dispose calls now return null.
		/// </summary>
		public void Dispose()
		{
			foreach (Kit kit in myKits)
			{
				kit.Dispose();
			}
			myKits = new Kit[0];
			myKitsInterfaces = new Hashtable[0];
			myInterfaceHandlers.Clear();
			myOnceImplementedInterfaces.Clear();
			ourInstance = null;
		}

		#region Private Members

		// The Singleton instance
		private static MultiKitCreator ourInstance;
		/// <summary>
		/// Entry i is used as a set of the interfaces kit i implements: the keys matter and the
		/// values are null.
		/// </summary>
		private Kit[] myKits = new Kit[0];
		private Hashtable[] myKitsInterfaces = new Hashtable[0];
		/// <summary>
		/// Maps an interface type to the static handler MethodInfo that serves all calls on it.
		/// </summary>
		private Hashtable myInterfaceHandlers = new Hashtable();
		/// <summary>
		/// Maps an interface to the single kit implementing it. An interface implemented by two or
		/// more kits is removed.
		/// </summary>
		private Hashtable myOnceImplementedInterfaces = new Hashtable();
		private Type myDeclaringType;
		private object myProxy;

		private void Init(Kit[] kits)
		{
			Init(null, kits);
		}

		private void Init(Type declaringType, Kit[] kits)
		{
			// This runs first because it stores declaringType, which RCEnumerate reads to choose
			// the assemblies to scan.
			GetInterfaceHandlers(declaringType);

			myKits = new Kit[kits.Length];
			// The caller's array is copied, so later changes to it do not affect dispatch.
			kits.CopyTo(myKits, 0);
			myKitsInterfaces = new Hashtable[kits.Length];
			for (int i = 0; i < kits.Length; i++)
			{
				myKitsInterfaces[i] = new Hashtable();
			}
			// The interfaces 
			ArrayList interfaces = new ArrayList();
			myOnceImplementedInterfaces.Clear();
			for (int kitNmbr = 0; kitNmbr < kits.Length; kitNmbr++)
			{
				// For each kit make the correspomding hashtable of interfaces
				myKitsInterfaces[kitNmbr] = new Hashtable();
				Type[] kitInterfaces = kits[kitNmbr].GetType().GetInterfaces();
				foreach (Type kitInterface in kitInterfaces)
				{
					// The first kit that shows an interface registers itself as its sole
					// implementer, and any later kit with the same interface removes that entry.
					// Example: if A and C implement IX but B does not, IX ends up not
					// once-implemented.
					if (!interfaces.Contains(kitInterface))
					{
						interfaces.Add(kitInterface);
						if (!myOnceImplementedInterfaces.ContainsKey(kitInterface))
						{
							myOnceImplementedInterfaces.Add(kitInterface, kits[kitNmbr]);
						}
					}
					else
					{
						myOnceImplementedInterfaces.Remove(kitInterface);
					}
					myKitsInterfaces[kitNmbr].Add(kitInterface, null);
				}
			}
			// IKitCollection is added even when no kit implements it, so its calls depend on a
			// registered handler or on a kit that does implement it.
			interfaces.Add(typeof(IKitCollection));
			myProxy = DynamicProxy.Create(new DynamicProxyTarget(this.DynamicProxyTargetHandler), (Type[])interfaces.ToArray(typeof(Type)));
		}

		/// <summary>
		/// Dispatch order: IDisposable, then the empty-kit case, then registered handlers, then a
		/// sole implementer, then kit 0, then the first later kit implementing the interface.
		/// </summary>
		private object DynamicProxyTargetHandler(object proxy, System.Reflection.MethodInfo method, object[] parameters)
		{
			Type interfaceType = method.DeclaringType;
			if (interfaceType == typeof(IDisposable))
			{
				// The dispose method of IDisposable is automatically raised in 
				// C# using block and the VB.NET new Dispose() when the original instance goes
				// out of scope
				// Since this behavior makes no sense whatsover in our environment
				// we just ignore any Dispose on MultiKit and dispose
				// all kits that comprise it.
				if (myInterfaceHandlers.Contains(interfaceType))
				{
					((MethodInfo)myInterfaceHandlers[interfaceType]).Invoke(null, new object[] { myKits, method, parameters });
				}
				// Disposing the proxy disposes the whole creator, after the optional IDisposable
				// handler has seen the call.
				Dispose();
				return null;
			}
			else if (myKits.Length == 0)
			{
				// After Dispose, or when built with no kits, every call except Dispose returns
				// null.
				return null;
			}
			else if (myInterfaceHandlers.Contains(interfaceType))
			{
				// Handlers are invoked with a null target, so they must be static, which is how
				// GetInterfaceHandlers collects them.
				return ((MethodInfo)myInterfaceHandlers[interfaceType]).Invoke(null, new object[] { myKits, method, parameters });
			}
			else if (myOnceImplementedInterfaces.Contains(interfaceType))
			{
				// When only one kit implements the interface, that kit receives the call directly.
				return method.Invoke((Kit)myOnceImplementedInterfaces[interfaceType], parameters);
			}
			else if (myKitsInterfaces[0].Contains(interfaceType))
			{
				// We know that some kit has to implement it because the proxy has been created from the list
				return method.Invoke(myKits[0], parameters);
			}
			else
			{
				// The search starts at 1 because kit 0 was checked above. Example: with kits [A,
				// B, C] and IY implemented by B and C, i stops at 1 and B handles the call.
				int i = 1;
				while (i < myKitsInterfaces.Length && !myKitsInterfaces[i].Contains(interfaceType))
				{
					i++;
				}
				// We know that some kit has to implement it because the proxy has been created from the list
				return method.Invoke(myKits[i], parameters);
			}
		}

		/// <summary>
		/// For each cached handler class, reads its class attribute and collects its static methods
		/// that carry a method attribute. Each such method must name a declared facet, must not
		/// duplicate a handler from another class, and must take (Kit[], MethodInfo, object[]). A
		/// declared facet left without a handler fails Param.Check.
		/// </summary>
		private void GetInterfaceHandlers(Type declaringType = null)
		{
			myDeclaringType = declaringType;

			myInterfaceHandlers.Clear();
			RCItemInfo[] ris = DalleZo.Utility.ReflectionCache.ReflectionCache.Instance.GetRCItems(this, true);

			foreach (RCItemInfo ri in ris)
			{
				Type t = ri.CreateType();

				// Index 0 is safe to read because RCEnumerate only returns types carrying exactly
				// one class attribute.
				MultiFacetHandlerClassAttribute cAttr = t.GetCustomAttributes(typeof(MultiFacetHandlerClassAttribute), false)[0] as MultiFacetHandlerClassAttribute;
				ArrayList facets = new ArrayList(cAttr.Interfaces);
				MethodInfo[] methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (MethodInfo m in methods)
				{
					Object[] attrs = m.GetCustomAttributes(typeof(MultiFacetHandlerMethodAttribute), false);
					if (attrs.Length == 1)
					{
						MultiFacetHandlerMethodAttribute mAttr = attrs[0] as MultiFacetHandlerMethodAttribute;
						// A second method in the same class for the same interface fails here,
						// because the first method already removed that facet from the list.
						CommonUtility.Param.Check(facets.Contains(mAttr.Interface), "Facet handler for " + mAttr.Interface.ToString() + " not declared in class " + t.ToString());
						if (myInterfaceHandlers.Contains(mAttr.Interface))
						{
							CommonUtility.Param.Check(false, "Facet handler for " + mAttr.Interface.ToString() + " is already defined in " + ((MethodInfo)myInterfaceHandlers[mAttr.Interface]).DeclaringType?.ToString() + ":" + ((MethodInfo)myInterfaceHandlers[mAttr.Interface]).Name);
						}
						ParameterInfo[] pars = m.GetParameters();
						CommonUtility.Param.Check(pars.Length == 3, "Wrong number of parameters in " + t.ToString() + ":" + m.Name);
						CommonUtility.Param.Check(pars[0].ParameterType == typeof(Kit[]) && pars[1].ParameterType == typeof(MethodInfo) && pars[2].ParameterType == typeof(object[]),
							"Parameters for " + t.ToString() + ":" + m.Name + "should be Kit[], MethodInfo, object[]");
						facets.Remove(mAttr.Interface);
						myInterfaceHandlers[mAttr.Interface] = m;
					}
				}
				foreach (Type facet in facets)
				{
					CommonUtility.Param.Check(false, "Facet " + facet.ToString() + " declared in class but no handler provided");
				}
			}
		}
		#endregion

		#region IReflectionCacheUser Members

		/// <summary>
		/// Without a declaring type, scans the local assemblies matching the given file name; with
		/// one, scans only that type's assembly. Types carrying exactly one handler-class attribute
		/// are collected.
		/// </summary>
		public RCItemInfo[] RCEnumerate()
		{
			ArrayList al = new ArrayList();
			Assembly[] assemblies = myDeclaringType == null?
				DalleZo.Utility.ReflectionCache.ReflectionCache.Instance.GetLocalAssemblies("DalleZo.MultiKitHandlers.dll"):
				new Assembly[]{ myDeclaringType.Assembly };
			foreach (Assembly assembly in assemblies)
			{
				try
				{
					// Types that cannot be loaded (under Mono the assembly's WPF types) are left
					// out; any other failure skips the assembly silently by the empty catch.
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, it => it != null); }
					foreach (Type t in types)
					{
						Object[] attrs = t.GetCustomAttributes(typeof(MultiFacetHandlerClassAttribute), false);
						if (attrs.Length == 1)
						{
							al.Add(new RCItemInfo(t));
						}
					}
				}
				catch (Exception) {}
			}
			return (RCItemInfo[])al.ToArray(typeof(RCItemInfo));
		}

		/// <summary>
		/// Fixed class name reported to the reflection cache.
		/// </summary>
		public string RCClassName
		{
			get { return "MultiKitCreator"; }
		}

		#endregion
	}
}
