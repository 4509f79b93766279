/*
 * Adapts a reflected method and its target object into an aggregation modifier function. Type
 * queries read the method signature, and Call invokes the method on the stored target. Names come
 * from attributes before falling back to the method name, and the display name has its own
 * attribute that takes precedence.
 */
using System;
using System.Reflection;
using CommonUtility;

namespace DalleZo.Avalanche.Expressions
{
	public class ReflectedAggregationModifierFunction : AggregationModifierFunction, Function
	{
		private readonly MethodInfo myMethod;
		/// <summary>
		/// May be null for static methods, since MethodInfo.Invoke ignores the target for them.
		/// </summary>
		private readonly object myTarget;

		public ReflectedAggregationModifierFunction(MethodInfo method, object target)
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
			// Argument count and types must match the method's parameters; reflection throws on a
			// mismatch.
			return myMethod.Invoke(myTarget, parameters);
		}

		public string GetName()
		{
			// With inherit set to false, only attributes declared on this method count; for
			// example, Add marked "+" reports "+".
			object[] customAttributes = myMethod.GetCustomAttributes(typeof(OverrideFunctionNameAttribute), false);

			if(customAttributes.Length != 0)
			{
				return ((OverrideFunctionNameAttribute)customAttributes[0]).Name;
			}

			return myMethod.Name;
		}




		public string[] GetParameterDiscriminators()
		{
			// An array of nulls, one per parameter, so no parameter has a discriminator.
			return new string[myMethod.GetParameters().Length];
		}

		#endregion


		#region AggregationModifierFunction Members

		public string GetDisplayName()
		{
			// Lookup order is FunctionDisplayName, then OverrideFunctionName, then the plain
			// method name.
			object[] customAttributes = myMethod.GetCustomAttributes(typeof(FunctionDisplayNameAttribute), false);

			if (customAttributes.Length != 0)
			{
				return ((FunctionDisplayNameAttribute)customAttributes[0]).Name;
			}

			customAttributes = myMethod.GetCustomAttributes(typeof(OverrideFunctionNameAttribute), false);

			if (customAttributes.Length != 0)
			{
				return ((OverrideFunctionNameAttribute)customAttributes[0]).Name;
			}

			return myMethod.Name;
		}

		#endregion
	}
}
