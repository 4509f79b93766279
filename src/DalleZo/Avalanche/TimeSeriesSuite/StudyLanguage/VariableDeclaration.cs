/*
 * Holds a variable declaration as return type, name and initializing expression, plus an ordered
 * collection of these reachable by index.
 */
using System;
using System.Collections;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable]
	public class VariableDeclaration
	{
		public Identifier ReturnType;
		public Identifier VariableName;
		public Expression Expression;
		public VariableDeclaration(Identifier returnType, Identifier variableName, Expression expression)
		{
			ReturnType = returnType;
			VariableName = variableName;
			Expression = expression;
		}

		public override string ToString()
		{
			// Renders for example "double x = (a)+(b)".
			return ReturnType.Name + " " + VariableName.Name + " = " + Expression.ToString();
		}
	}

	/// <summary>
	/// Offers no lookup by name, unlike the enum collections; callers iterate by index.
	/// </summary>
	[Serializable]
	public class VariableDeclarationCollection : CollectionBase
	{
		public void Add(VariableDeclaration f)
		{
			List.Add(f);
		}
		
		public VariableDeclaration this[int index]
		{
			get
			{
				return (VariableDeclaration)List[index];
			}
		}
	}
}
