/*
 * Marks a method with a kit identifier string, kept in the public ID field.
 */
using System;

namespace DalleZo.Avalanche.KitSupport
{
	[AttributeUsage (AttributeTargets.Method)]
	public class KitCreatorMethodAttribute : Attribute
	{
		public readonly string ID;

		public KitCreatorMethodAttribute (string kitId)
		{
			ID = kitId;
		}

	}
}
