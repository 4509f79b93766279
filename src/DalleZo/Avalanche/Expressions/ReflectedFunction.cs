/*
 * Wraps a reflected method and a target object as a plain Function. Signature queries read the
 * MethodInfo, Call invokes it on the target, and the name comes from OverrideFunctionNameAttribute
 * when one is present. Without the attribute, it falls back to the method's own name.
 */
using System;
using System.Reflection;
using CommonUtility;

namespace DalleZo.Avalanche.Expressions
{
	public class ReflectedFunction : Function
	{
		private readonly MethodInfo myMethod;
		/// <summary>
		/// Null for static methods, whose invocation ignores the target.
		/// </summary>
		private readonly object myTarget;

		public ReflectedFunction(MethodInfo method, object target)
		{
			Param.NotNull(method);

			myMethod = method;
			myTarget = target;
		}



		#region Function Members

		public System.Type GetReturnType()
		{
			return myMethod.ReturnType;
		}

		public System.Type[] GetParameterTypes()
		{
			ParameterInfo[] parameters = myMethod.GetParameters();

			Type[] result = new Type[parameters.Length];

			for (int idx = 0; idx < result.Length; idx++)
			{
				result[idx] = parameters[idx].ParameterType;
			}

			return result;
		}

		public object Call(object[] parameters)
		{
			// Arguments must match the parameter list in count and type; reflection throws on a
			// mismatch.
			return myMethod.Invoke(myTarget, parameters);
		}

		public string GetName()
		{
			object[] customAttributes = myMethod.GetCustomAttributes(typeof(OverrideFunctionNameAttribute), false);

			if(customAttributes.Length != 0)
			{
				return ((OverrideFunctionNameAttribute)customAttributes[0]).Name;
			}

			return myMethod.Name;
		}








		public string[] GetParameterDiscriminators()
		{
			// Yields one null entry per parameter, so no parameter has a discriminator.
			return new string[myMethod.GetParameters().Length];
		}

		#endregion





	}
}
