/*
 * Turns a reflected non-void method with exactly one parameter into an implicit converter. The
 * parameter type is the source type and the return type is the target type. Convert invokes the
 * method with the value as its sole argument.
 */
using System;
using System.Reflection;
using CommonUtility;

namespace DalleZo.Avalanche.Expressions
{
	public class ReflectedImplicitTypeCoverter : ImplicitTypeCoverter
	{
		private readonly MethodInfo myMethod;
		private readonly object myTarget;

		public ReflectedImplicitTypeCoverter(MethodInfo method, object target)
		{
			Param.NotNull(method);
			// These checks are what make index 0 in GetSourceType and the return type in
			// GetTargetType meaningful.
			Param.Check(method.ReturnType != typeof(void));
			Param.Check(method.GetParameters().Length == 1);

			myMethod = method;
			myTarget = target;
		}



		#region ImplicitTypeCoverter Members

		public Type GetTargetType()
		{
			return myMethod.ReturnType;
		}

		public Type GetSourceType()
		{
			return myMethod.GetParameters()[0].ParameterType;
		}

		public object Convert(object o)
		{
			// The value is wrapped in a one-element array because the method has exactly one
			// parameter.
			return myMethod.Invoke(myTarget, new object[] { o });
		}








		public string GetDiscriminator()
		{
			// Reflected converters never supply a discriminator.
			return null;
		}

		#endregion
	}
}
