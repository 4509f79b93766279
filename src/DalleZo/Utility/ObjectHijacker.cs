using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DalleZo.Utility
{
	/// <summary>
	/// The call target of a DynamicProxy over a real object: a method found in the map (MethodInfo
	/// to HijackedMethodImplementation) runs the hijacking implementation, every other method is
	/// called on the real object.
	/// </summary>
	public class ObjectHijacker
	{
		private readonly object myRealObject;
		private readonly IDictionary myHijackedMethods;

		public ObjectHijacker(object realObject, IDictionary hijackedMethods)
		{
			myRealObject = realObject;
			myHijackedMethods = hijackedMethods;
		}

		public DynamicProxyTarget Target
		{
			get { return new DynamicProxyTarget(Invoke); }
		}

		private object Invoke(object proxy, MethodInfo method, object[] parameters)
		{
			HijackedMethodImplementation implementation;
			lock (myHijackedMethods.SyncRoot)
			{
				implementation = (HijackedMethodImplementation)myHijackedMethods[method];
			}
			if (implementation != null)
				return implementation(myRealObject, proxy, parameters);
			try
			{
				return method.Invoke(myRealObject, parameters);
			}
			catch (TargetInvocationException e)
			{
				// The caller sees the real object's exception, not the reflection wrapper.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
