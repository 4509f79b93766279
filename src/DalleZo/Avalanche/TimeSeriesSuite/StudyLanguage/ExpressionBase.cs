/*
 * Defines the expression tree of the study language. ExpressionBase stores the source location
 * that every node carries. Each concrete node implements Visit by passing itself to
 * visitor.Visiting, so the overload for its own type runs and that overload's result is returned.
 * Nodes cover identifiers, enum, integer, bool and double constants, an int-to-double conversion,
 * if and with forms, unary minus and not, binary logic and arithmetic, calls or indexed access
 * sharing one syntax, and vector bounding. ToString on each node renders a parenthesized text form
 * of its subtree.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable]
	public abstract class ExpressionBase : Expression
	{
		private SourceLocation mySourceLocation;
		
		/// <summary>
		/// Every concrete node writes its own body, because the Visiting overload is chosen from
		/// the compile-time type of this.
		/// </summary>
		public abstract Expression Visit(ExpressionVisitor visitor);

		protected ExpressionBase(SourceLocation loc)
		{
			mySourceLocation = loc;
		}

		/// <summary>
		/// Read-only after construction; IntToDouble copies its operand's location here rather than
		/// taking its own.
		/// </summary>
		public SourceLocation SourceLocation { get { return mySourceLocation; }}
	}

	[Serializable]
	public class Identifier : ExpressionBase
	{
		public readonly string Name;

		public Identifier(string name, SourceLocation location) : base(location)
		{
			CommonUtility.Param.NotNull(name,location);
			Name = name;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	[Serializable]
	public class ConstantEnum : ExpressionBase
	{
		public readonly string EnumName;
		public readonly string EnumValue;

		/// <summary>
		/// Both parts are plain strings rather than Identifier nodes, so only one location is kept
		/// for the whole reference.
		/// </summary>
		public ConstantEnum(string enumName, string enumValue, SourceLocation location)
			: base(location)
		{
			this.EnumName = enumName;
			this.EnumValue = enumValue;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}

		public override string ToString()
		{
			// Gives text such as "Color.Red".
			return this.EnumName.ToString() + "." + this.EnumValue.ToString();
		}

	}


	[Serializable] 
	public class ConstantInteger : ExpressionBase
	{
		public readonly int Value;
		public ConstantInteger(int val, SourceLocation location) : base(location)
		{
			this.Value = val;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		public override string ToString()
		{
			return this.Value.ToString();
		}
	}

	[Serializable] 
	public class ConstantBool : ExpressionBase
	{
		public readonly bool Value;
		public ConstantBool(bool val, SourceLocation location) : base(location)
		{
			this.Value = val;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		public override string ToString()
		{
			// bool.ToString gives "True" or "False", capitalized.
			return this.Value.ToString();
		}
	}
	
	[Serializable]
	public class ConstantDouble : ExpressionBase
	{
		public readonly double Value;
		public ConstantDouble(double val, SourceLocation location) : base(location)
		{
			this.Value = val;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			// Formats with the current culture, so 1.5 can print as "1,5" on some systems.
			return this.Value.ToString();
		}
	}

	[Serializable]
	public class IntToDouble : ExpressionBase
	{
		public Expression IntExpression;
		/// <summary>
		/// The location is read from the operand, so a null operand throws NullReferenceException
		/// before this constructor body runs.
		/// </summary>
		public IntToDouble(Expression intExpression) : base(intExpression.SourceLocation)
		{
			this.IntExpression = intExpression;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}

		public override string ToString()
		{
			return "ToDouble (" + IntExpression?.ToString() + ")";
		}
	}


	[Serializable]
	public class IfExpression : ExpressionBase
	{
		public Expression Condition;
		public Expression IfTrue;
		public Expression IfFalse;
		public IfExpression(Expression condition, Expression iftrue, Expression iffalse, SourceLocation location) : base(location)
		{
			this.Condition = condition;
			this.IfTrue = iftrue;
			this.IfFalse = iffalse;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			// Renders for example "if (a) then (b) else (c)"; a null part leaves its parentheses
			// empty.
			return "if (" + Condition?.ToString() + ") then (" + IfTrue?.ToString() + ") else (" + IfFalse?.ToString() + ")";
		}
	}

	[Serializable]
	public class WithExpression : ExpressionBase
	{
		/// <summary>
		/// Name bound to Value while Expression is evaluated; the compiler pass matches it by this
		/// exact string.
		/// </summary>
		public readonly string Identifier;
		public Expression Value;
		public Expression Expression;
		public WithExpression(string identifier, Expression val, Expression expression, SourceLocation location) : base(location)
		{
			this.Identifier = identifier;
			this.Value = val;
			this.Expression = expression;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			// Renders for example "with x = (v) do (e)".
			return "with " + Identifier + " = (" + Value?.ToString() + ") do (" + Expression?.ToString() + ")";
		}
	}

	[Serializable]
	public class UnaryMinusExpression : ExpressionBase
	{
		public Expression Argument;
		public UnaryMinusExpression(Expression argument, SourceLocation location) : base(location)
		{
			this.Argument = argument;
		}
	
		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			return "-(" + Argument.ToString() + ")";
		}
	}

	[Serializable]
	public class NotExpression : ExpressionBase
	{
		public Expression Argument;
		public NotExpression(Expression argument, SourceLocation location) : base(location)
		{
			this.Argument = argument;
		}
		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			return "not (" + Argument.ToString() + ")";
		}
	}

	/// <summary>
	/// Holds the operands and operator text shared by LogicExpression and ArithmeticExpression; it
	/// leaves Visit abstract, so each subclass supplies its own and visitors get a separate
	/// overload per kind.
	/// </summary>
	[Serializable]
	public abstract class BinaryExpression : ExpressionBase
	{
		public Expression Argument1;
		public Expression Argument2;
		/// <summary>
		/// Kept as raw text and printed between the operands, as in "(a)+(b)"; nothing here checks
		/// its value.
		/// </summary>
		public readonly string Operator;

		public BinaryExpression(Expression argument1, Expression argument2, string op, SourceLocation location) : base(location)
		{
			this.Argument1 = argument1;
			this.Argument2 = argument2;
			this.Operator = op;
		}

		public override string ToString()
		{
			return "(" + Argument1.ToString() + ")" + Operator + "(" + Argument2.ToString() + ")";
		}
	}

	[Serializable]
	public class LogicExpression : BinaryExpression
	{
		public LogicExpression(Expression argument1, Expression argument2, string op, SourceLocation location) : base(argument1, argument2, op, location)
		{
		}
		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
	}

	[Serializable]
	public class ArithmeticExpression : BinaryExpression
	{
		public ArithmeticExpression(Expression argument1, Expression argument2, string op, SourceLocation location) : base(argument1, argument2, op, location)
		{
		}
		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
	}

	/// <summary>
	/// One node serves both function calls and indexed access, which share a syntax; visitors tell
	/// the two apart through a separate data map, not from the node itself.
	/// </summary>
	[Serializable]
	public class FunctionCallOrIndexedAccess : ExpressionBase
	{
		public Expression Expression;
		public Expression[] Parameters;
		public FunctionCallOrIndexedAccess(Expression expression, Expression[] parameters, SourceLocation location) : base(location)
		{
			this.Expression = expression;
			this.Parameters = parameters;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}

		/// <summary>
		/// Renders for example "f (a, b)", or "f ()" when Parameters is empty; the first parameter
		/// is written without a leading separator.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(Expression.ToString());
			sb.Append(" (");
			if(Parameters.Length > 0)
			{
				sb.Append(Parameters[0].ToString());
			}
			for(int i = 1; i < Parameters.Length; i++)
			{
				sb.Append(", ");
				sb.Append(Parameters[i].ToString());
			}
			sb.Append(')');
			return sb.ToString();
		}
	}

	[Serializable]
	public class VectorBounding : ExpressionBase
	{
		public Expression VectorExpression;
		public Expression BoundingExpression;
		public VectorBounding(Expression vectorExpression, Expression boundingExpression, SourceLocation location) : base(location)
		{
			this.VectorExpression = vectorExpression;
			this.BoundingExpression = boundingExpression;
		}

		public override Expression Visit(ExpressionVisitor visitor)
		{
			return visitor.Visiting(this);
		}
		
		public override string ToString()
		{
			// Renders for example "(v) # (n)".
			return "(" + VectorExpression.ToString() + ") # (" + BoundingExpression.ToString() + ")";
		}
	}
}
