/*
 * Marks a static method as the handler for one interface. MultiKitCreator routes calls on that
 * interface's methods to the marked method.
 */
using System;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// Summary description for MultiFacetHandlerMethodAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MultiFacetHandlerMethodAttribute : Attribute
	{
		public MultiFacetHandlerMethodAttribute(Type iface)
		{
			myInterface = iface;
		}

		public Type Interface
		{
			get{return myInterface;}
		}

		#region Private Members
		Type myInterface;
		#endregion
	}
}
