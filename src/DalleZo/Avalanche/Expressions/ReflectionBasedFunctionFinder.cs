/*
 * Builds a FunctionCollection by reflecting over methods and wrapping each one by its marker
 * attribute. Converters become implicit type converters and, for instances only, aggregation
 * modifiers get their own wrapper. Every remaining method becomes an ordinary function. The object
 * overload binds methods to that instance, and the Type overload uses static methods with a null
 * target.
 */
using System;
using CommonUtility;
using System.Reflection;

namespace DalleZo.Avalanche.Expressions
{
	public class ReflectionBasedFunctionFinder
	{
		public static FunctionCollection CreateFrom(object o)
		{
			FunctionCollection result = new FunctionCollection();

			// Without DeclaredOnly, inherited public methods such as ToString and GetHashCode are
			// also returned and become ordinary functions.
			MethodInfo[] methods = o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);

			foreach(MethodInfo method in methods)
			{
				// ImplicitConversion is tested first, so a method carrying both attributes becomes
				// a converter.
				if(method.GetCustomAttributes(typeof(ImplicitConversionAttribute), false).Length != 0)
				{
					// The converter constructor requires one parameter and a non-void return.
					result.Add(new ReflectedImplicitTypeCoverter(method, o));
				}
				else if(method.GetCustomAttributes(typeof(AggregationModifierAttribute), false).Length != 0)
				{
					result.Add(new ReflectedAggregationModifierFunction(method, o));
				}
				else
				{
					result.Add(new ReflectedFunction(method, o));
				}
			}

			return result;
		}

		public static FunctionCollection CreateFrom(Type t)
		{
			FunctionCollection result = new FunctionCollection();

			// Without FlattenHierarchy, only statics declared on t itself are returned.
			MethodInfo[] methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public);

			foreach(MethodInfo method in methods)
			{
				// This overload has no aggregation modifier branch, so such marked statics become
				// ordinary functions.
				if(method.GetCustomAttributes(typeof(ImplicitConversionAttribute), false).Length != 0)
				{
					result.Add(new ReflectedImplicitTypeCoverter(method, null));
				}
				else
				{
					result.Add(new ReflectedFunction(method, null));
				}
			}

			return result;
		}
	}
}
