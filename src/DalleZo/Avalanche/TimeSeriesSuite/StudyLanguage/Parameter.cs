/*
 * Describes a parameter by type identifier, name identifier and an optional bounds expression, and
 * gathers parameters in order in a collection that prints them as "(int n, double x)".
 */
using System;
using System.Collections;
using System.Text;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable]
	public class Parameter
	{
		public readonly Identifier ParamType;
		public readonly Identifier ParamName;
		public Expression VectorBounds;
		public Parameter(Identifier paramType, Identifier paramName, Expression vectorBounds)
		{
			ParamType = paramType;
			ParamName = paramName;
			VectorBounds = vectorBounds;
		}

		public override string ToString()
		{
			// VectorBounds is left out, so a bounded and an unbounded parameter print the same.
			return ParamType.Name + " " + ParamName.Name;
		}
	}

	[Serializable]
	public class ParameterCollection : CollectionBase
	{
		public void Add(Parameter p)
		{
			List.Add(p);
		}
		
		public Parameter this[int index]
		{
			get
			{
				return (Parameter)List[index];
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append('(');
			if(Count > 0)
				sb.Append(this[0]);
			for(int i = 1; i < Count; i++)
			{
				sb.Append(", ");
				sb.Append(this[i]);
			}
			sb.Append(')');
			return sb.ToString();
		}
	}
}
