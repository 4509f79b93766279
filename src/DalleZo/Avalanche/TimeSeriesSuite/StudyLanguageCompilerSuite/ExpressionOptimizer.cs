using System;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// Second pass, after ExpressionNormalizer: folds constants. Integer-to-double conversions,
	/// negations, not, arithmetic and comparisons of constants become constants; an if with a
	/// constant condition becomes the branch taken; a with-name bound to a constant is replaced by
	/// that constant in the body. Children are replaced in place and Visit returns the expression
	/// that stands for the visited one. Calls keep their node (the call data is keyed by it).
	/// </summary>
	public class ExpressionOptimizer : ExpressionVisitor
	{
		private readonly IdentifierToTypeMap myIdToTypeMap;
		private IdentifierToExpressionMap myBoundIdentifiers;
		private readonly ExpressionTypeMap myTypeMap;

		public ExpressionOptimizer(IdentifierToTypeMap idToTypeMap, IdentifierToExpressionMap boundIdentifiers, ExpressionTypeMap typeMap)
		{
			myIdToTypeMap = idToTypeMap;
			myBoundIdentifiers = boundIdentifiers;
			myTypeMap = typeMap;
		}

		private static bool IsConstant(Expression e)
		{
			return e is ConstantInteger || e is ConstantDouble || e is ConstantBool || e is ConstantEnum;
		}

		private static bool IsNumberConstant(Expression e)
		{
			return e is ConstantInteger || e is ConstantDouble;
		}

		private static double NumberOf(Expression e)
		{
			ConstantInteger i = e as ConstantInteger;
			return i != null ? i.Value : ((ConstantDouble)e).Value;
		}

		public Expression Visiting(Identifier id)
		{
			Expression bound = myBoundIdentifiers.Resolve(id.Name);
			return bound ?? id;
		}

		public Expression Visiting(ConstantEnum en)
		{
			return en;
		}

		public Expression Visiting(ConstantInteger i)
		{
			return i;
		}

		public Expression Visiting(ConstantBool b)
		{
			return b;
		}

		public Expression Visiting(ConstantDouble d)
		{
			return d;
		}

		public Expression Visiting(IntToDouble itd)
		{
			itd.IntExpression = itd.IntExpression.Visit(this);
			ConstantInteger i = itd.IntExpression as ConstantInteger;
			if (i != null)
				return new ConstantDouble(i.Value, itd.SourceLocation);
			return itd;
		}

		public Expression Visiting(IfExpression expr)
		{
			expr.Condition = expr.Condition.Visit(this);
			expr.IfTrue = expr.IfTrue.Visit(this);
			expr.IfFalse = expr.IfFalse.Visit(this);
			ConstantBool condition = expr.Condition as ConstantBool;
			if (condition != null)
				return condition.Value ? expr.IfTrue : expr.IfFalse;
			return expr;
		}

		public Expression Visiting(WithExpression expr)
		{
			expr.Value = expr.Value.Visit(this);
			if (IsConstant(expr.Value))
			{
				IdentifierToExpressionMap before = myBoundIdentifiers;
				myBoundIdentifiers = new IdentifierToExpressionMapImpl(expr.Identifier, expr.Value, myBoundIdentifiers);
				Expression body = expr.Expression.Visit(this);
				myBoundIdentifiers = before;
				return body;
			}
			expr.Expression = expr.Expression.Visit(this);
			return expr;
		}

		public Expression Visiting(UnaryMinusExpression expr)
		{
			expr.Argument = expr.Argument.Visit(this);
			ConstantInteger i = expr.Argument as ConstantInteger;
			if (i != null)
				return new ConstantInteger(-i.Value, expr.SourceLocation);
			ConstantDouble d = expr.Argument as ConstantDouble;
			if (d != null)
				return new ConstantDouble(-d.Value, expr.SourceLocation);
			return expr;
		}

		public Expression Visiting(NotExpression expr)
		{
			expr.Argument = expr.Argument.Visit(this);
			ConstantBool b = expr.Argument as ConstantBool;
			if (b != null)
				return new ConstantBool(!b.Value, expr.SourceLocation);
			return expr;
		}

		public Expression Visiting(ArithmeticExpression expr)
		{
			expr.Argument1 = expr.Argument1.Visit(this);
			expr.Argument2 = expr.Argument2.Visit(this);
			ConstantInteger i1 = expr.Argument1 as ConstantInteger;
			ConstantInteger i2 = expr.Argument2 as ConstantInteger;
			if (i1 != null && i2 != null)
			{
				switch (expr.Operator)
				{
					case "+": return new ConstantInteger(i1.Value + i2.Value, expr.SourceLocation);
					case "-": return new ConstantInteger(i1.Value - i2.Value, expr.SourceLocation);
					case "*": return new ConstantInteger(i1.Value * i2.Value, expr.SourceLocation);
				}
				return expr;
			}
			ConstantDouble d1 = expr.Argument1 as ConstantDouble;
			ConstantDouble d2 = expr.Argument2 as ConstantDouble;
			if (d1 != null && d2 != null)
			{
				switch (expr.Operator)
				{
					case "+": return new ConstantDouble(d1.Value + d2.Value, expr.SourceLocation);
					case "-": return new ConstantDouble(d1.Value - d2.Value, expr.SourceLocation);
					case "*": return new ConstantDouble(d1.Value * d2.Value, expr.SourceLocation);
					case "/": return new ConstantDouble(d1.Value / d2.Value, expr.SourceLocation);
					case "^": return new ConstantDouble(Math.Pow(d1.Value, d2.Value), expr.SourceLocation);
				}
			}
			return expr;
		}

		public Expression Visiting(LogicExpression expr)
		{
			expr.Argument1 = expr.Argument1.Visit(this);
			expr.Argument2 = expr.Argument2.Visit(this);
			ConstantBool b1 = expr.Argument1 as ConstantBool;
			ConstantBool b2 = expr.Argument2 as ConstantBool;
			if (b1 != null && b2 != null)
			{
				switch (expr.Operator)
				{
					case "and": return new ConstantBool(b1.Value && b2.Value, expr.SourceLocation);
					case "or": return new ConstantBool(b1.Value || b2.Value, expr.SourceLocation);
					case "=": return new ConstantBool(b1.Value == b2.Value, expr.SourceLocation);
					case "<>": return new ConstantBool(b1.Value != b2.Value, expr.SourceLocation);
				}
				return expr;
			}
			if (IsNumberConstant(expr.Argument1) && IsNumberConstant(expr.Argument2))
			{
				double v1 = NumberOf(expr.Argument1);
				double v2 = NumberOf(expr.Argument2);
				switch (expr.Operator)
				{
					case "=": return new ConstantBool(v1 == v2, expr.SourceLocation);
					case "<>": return new ConstantBool(v1 != v2, expr.SourceLocation);
					case "<": return new ConstantBool(v1 < v2, expr.SourceLocation);
					case ">": return new ConstantBool(v1 > v2, expr.SourceLocation);
					case "<=": return new ConstantBool(v1 <= v2, expr.SourceLocation);
					case ">=": return new ConstantBool(v1 >= v2, expr.SourceLocation);
				}
			}
			return expr;
		}

		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			if (!(expr.Expression is Identifier))
				expr.Expression = expr.Expression.Visit(this);
			for (int i = 0; i < expr.Parameters.Length; i++)
				expr.Parameters[i] = expr.Parameters[i].Visit(this);
			return expr;
		}

		public Expression Visiting(VectorBounding expr)
		{
			expr.VectorExpression = expr.VectorExpression.Visit(this);
			expr.BoundingExpression = expr.BoundingExpression.Visit(this);
			return expr;
		}
	}
}
