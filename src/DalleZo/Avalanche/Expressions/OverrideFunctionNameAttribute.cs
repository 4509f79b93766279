/*
 * Two method attributes, each holding one name that must be non-empty when built.
 * OverrideFunctionName replaces the name a reflected function reports. FunctionDisplayName gives
 * aggregation modifiers a separate display name.
 */
using System;
using CommonUtility;

namespace DalleZo.Avalanche.Expressions
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
	public class OverrideFunctionNameAttribute : Attribute
	{
		public readonly string Name;

		public OverrideFunctionNameAttribute(string name)
		{
			Param.Check(name != null && name.Length > 0);

			this.Name = name;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class FunctionDisplayNameAttribute : Attribute
	{
		public readonly string Name;

		public FunctionDisplayNameAttribute(string name)
		{
			Param.Check(name != null && name.Length > 0);

			this.Name = name;
		}
	}
}
