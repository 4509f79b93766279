/*
 * Holds one object inside a MarshalByRefObject so code in another application domain can read or
 * replace it through a remote reference.
 */
using System;

namespace DalleZo.Utility.Marshaling
{
	public class ObjectHandle2 : MarshalByRefObject
	{
		private object myVal;

		public ObjectHandle2()
		{
		}

		[CommonUtility.ParametersCheckedAttribute]
		public ObjectHandle2(object val)
		{
			myVal = val;
		}

		/// <summary>
		/// Returning null gives the remoting lease no expiry, so the handle stays reachable while
		/// its domain lives.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public object GetContainedValue()
		{
			return myVal;
		}

		[CommonUtility.ParametersCheckedAttribute]
		public void SetContainedValue(object val)
		{
			myVal = val;
		}
	}

}
