/*
 * Keeps name/value attribute pairs for a function in insertion order. Each attribute prints as
 * "name = value", and the collection prints them comma-separated inside parentheses, e.g. "(a = 1,
 * b = x)".
 */
using System;
using System.Collections;
using System.Text;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable]
	public class FunctionAttribute
	{
		public readonly Identifier AttributeName;
		public Expression AttributeValue;

		public FunctionAttribute(Identifier attributeName, Expression attributeValue)
		{
			this.AttributeName = attributeName;
			this.AttributeValue = attributeValue;
		}

		public override string ToString()
		{
			return AttributeName.Name + " = " + AttributeValue.ToString();
		}
	}

	[Serializable]
	public class FunctionAttributes : CollectionBase
	{
		public void Add(FunctionAttribute f)
		{
			List.Add(f);
		}

		public FunctionAttribute this[int index]
		{
			get
			{
				return (FunctionAttribute)List[index];
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append('(');
			// Append(object) calls each item's ToString; the first item needs no separator, and an
			// empty collection gives "()".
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
