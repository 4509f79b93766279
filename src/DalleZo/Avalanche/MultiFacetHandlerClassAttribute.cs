/*
 * Marks a class that takes over some interfaces of a combined kit. MultiKitCreator requires each
 * interface listed here to have a handler method in the same class.
 */
using System;
namespace DalleZo.Avalanche
{
	/// <summary>
	/// Summary description for MultiFacetHandlerClassAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MultiFacetHandlerClassAttribute : Attribute
	{
		public MultiFacetHandlerClassAttribute(Type iface)
		{
			myInterfaces = new Type[]{iface};
		}

		public MultiFacetHandlerClassAttribute(Type[] ifaces)
		{
			myInterfaces = ifaces;
		}

		public Type[] Interfaces
		{
			get{return myInterfaces;}
		}

		#region Private Members
		Type[] myInterfaces;
		#endregion

	}
}
