/*
 * Holds a parsed program as plain data: one tree object collects the used-class identifiers,
 * function definitions, variable and enum declarations and a class name. The typed collections
 * wrap CollectionBase, so adding and indexing cast to one element type. Function.ToString rebuilds
 * a one-line, source-like text from its attributes, return type, name, parameters and expression.
 */
using System;
using System.Collections;
using System.Text;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	#region Function + collection

	/// <summary>
	/// A function definition with the name of the function and its parameters.
	/// </summary>
	[Serializable]
	public class Function
	{
		public Identifier ReturnType;
		public Identifier FunctionName;
		public readonly ParameterCollection Parameters;
		public Expression Expression;
		public readonly FunctionAttributes Attributes;

	    /// <summary>
	    /// The attributes and parameters collections are stored as given and are not copied, so the
	    /// caller's later changes show through.
	    /// </summary>
	    public Function(FunctionAttributes attributes, Identifier returnType, Identifier functionName, ParameterCollection parameters, Expression expression)
		{
			ReturnType = returnType;
			FunctionName = functionName;
			Parameters = parameters;
			Expression = expression;
		    Attributes = attributes;
	    }

	    public override string ToString()
		{
            StringBuilder result = new StringBuilder();
		    // Attributes appear only when there are any. For example, two attributes a and b
		    // produce "[a, b] " before the signature.
		    if (Attributes.Count != 0)
		    {
                result.Append('[');
		        result.Append(Attributes[0].ToString());
                // The loop starts at 1 because the first attribute was already written without a
                // leading separator.
                for (int i = 1; i < Attributes.Count; i++)
		        {
		            result.Append(", ");
                    result.Append(Attributes[i].ToString());
                }
                result.Append("] ");
            }
            // Each part is dereferenced, so a null return type, name, parameters or expression
            // throws NullReferenceException.
            result.Append(ReturnType.Name + " " + FunctionName.Name + " " + Parameters.ToString() + " = " + Expression.ToString());
            return result.ToString();
		}
	}

	/// <summary>
	/// Collection of Function instances
	/// </summary>
	[Serializable]
	public class FunctionCollection : CollectionBase
	{
		public void Add(Function f)
		{
			List.Add(f);
		}

		public Function this[int index]
		{
			get { return ((Function)List[index]); }
		}
	}

	#endregion

	#region IdentifierCollection

	/// <summary>
	/// Collection of identifier objects
	/// </summary>
	[Serializable]
	public class IdentifierCollection : CollectionBase
	{
		public void Add(Identifier p)
		{
			List.Add(p);
		}

		public Identifier this[int index]
		{
			get { return ((Identifier)List[index]); }
		}
	}

	#endregion

	/// <summary>
	/// This is the abstract syntax tree (AST) used by parser (SourceCodeParser) and 
	/// compiler (StudyLanugageCompiler).
	/// </summary>
	[Serializable]
	public class AbstractSyntaxTree
	{
		/// <summary>
		/// These collections are created once per tree: callers fill them but cannot replace them.
		/// </summary>
		public readonly IdentifierCollection UsedClasses = new IdentifierCollection();
		public readonly FunctionCollection Functions = new FunctionCollection();
		public readonly VariableDeclarationCollection Variables = new VariableDeclarationCollection();
		public readonly EnumDeclarationCollection Enums = new EnumDeclarationCollection();
		/// <summary>
		/// This is null until assigned.
		/// </summary>
		public Identifier ClassName;
	}
}
