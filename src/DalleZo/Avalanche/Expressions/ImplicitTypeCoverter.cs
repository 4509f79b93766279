/*
 * Converts a value from a source type to a target type, and exposes a discriminator string.
 */
using System;

namespace DalleZo.Avalanche.Expressions
{
	public interface ImplicitTypeCoverter
	{
		Type GetTargetType();
		Type GetSourceType();
		object Convert(object o);
		string GetDiscriminator();
	}
}
