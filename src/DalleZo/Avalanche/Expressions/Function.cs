/*
 * Contract for a callable with a return type, parameter types, a name and one discriminator per
 * parameter.
 */
using System;


namespace DalleZo.Avalanche.Expressions
{
	public interface Function
	{
		Type GetReturnType();
		Type[] GetParameterTypes();
		object Call(object[] parameters);
		string GetName();
		string[] GetParameterDiscriminators();
	}

	
}
