using System;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// First pass over a function body or variable initializer: checks the types, records the type
	/// of every node in the ExpressionTypeMap, decides for each "x(...)" whether it calls a
	/// function or reads a bounded vector bars back (FunctionCallOrIndexedAccessDataMap), and
	/// inserts IntToDouble where an int meets a double. Children are replaced in place; a bare
	/// identifier naming a function without parameters becomes a call, which is why Visit returns
	/// the (possibly new) expression.
	/// </summary>
	public class ExpressionNormalizer : ExpressionVisitor
	{
		private IdentifierToTypeMap myIdToTypeMap;
		private readonly FunctionFinder myFunctionFinder;
		private readonly VariableFinder myVariableFinder;
		private readonly EnumFinder myEnumFinder;
		private readonly ExpressionTypeMap myTypeMap;
		private readonly FunctionCallOrIndexedAccessDataMap myCallDataMap;
		private readonly bool myIsVectorFunction;

		public ExpressionNormalizer(IdentifierToTypeMap idToTypeMap, FunctionFinder functionFinder, VariableFinder variableFinder,
			EnumFinder enumFinder, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap,
			bool isVectorFunction)
		{
			myIdToTypeMap = idToTypeMap;
			myFunctionFinder = functionFinder;
			myVariableFinder = variableFinder;
			myEnumFinder = enumFinder;
			myTypeMap = typeMap;
			myCallDataMap = functionCallOrIndexedAccessDataMap;
			myIsVectorFunction = isVectorFunction;
		}

		private Type TypeOf(Expression e)
		{
			return myTypeMap[e];
		}

		private static bool IsNumber(Type t)
		{
			return t == typeof(int) || t == typeof(double);
		}

		/// <summary>
		/// The type of a name bound in the function (parameter, "this", "initial", with-name) or
		/// of a global variable; null when neither knows it.
		/// </summary>
		private Type TypeOfName(Identifier id)
		{
			Type t = myIdToTypeMap.TypeOf(id.Name);
			if (t != null)
				return t;
			try
			{
				return myVariableFinder.Find(id.Name, id.SourceLocation).FieldType;
			}
			catch (CompileException)
			{
				return null;
			}
		}

		public Expression Visiting(Identifier id)
		{
			Type t = TypeOfName(id);
			if (t != null)
			{
				myTypeMap[id] = t;
				return id;
			}
			// A function without parameters may be named without parentheses: "close" stands for
			// "close()".
			FunctionCallOrIndexedAccess call = new FunctionCallOrIndexedAccess(id, new Expression[0], id.SourceLocation);
			return call.Visit(this);
		}

		public Expression Visiting(ConstantEnum en)
		{
			Type enumType = myEnumFinder.Find(en.EnumName, en.SourceLocation);
			if (Array.IndexOf(Enum.GetNames(enumType), en.EnumValue) < 0)
				throw new CompileException("Enum " + en.EnumName + " has no value " + en.EnumValue, en.SourceLocation);
			myTypeMap[en] = enumType;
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
			if (TypeOf(itd.IntExpression) != typeof(int))
				throw new CompileException("Only an integer can be turned into a double", itd.SourceLocation);
			return itd;
		}

		public Expression Visiting(IfExpression expr)
		{
			expr.Condition = expr.Condition.Visit(this);
			if (TypeOf(expr.Condition) != typeof(bool))
				throw new CompileException("The condition of an if must be a boolean", expr.Condition.SourceLocation);
			expr.IfTrue = expr.IfTrue.Visit(this);
			expr.IfFalse = expr.IfFalse.Visit(this);
			Expression ifTrue = expr.IfTrue;
			Expression ifFalse = expr.IfFalse;
			AutomaticTypePromotionSupport.CheckAndPromoteTypes(ref ifTrue, ref ifFalse, myTypeMap,
				"Both branches of an if must have the same type", expr.SourceLocation);
			expr.IfTrue = ifTrue;
			expr.IfFalse = ifFalse;
			myTypeMap[expr] = TypeOf(ifTrue);
			return expr;
		}

		public Expression Visiting(WithExpression expr)
		{
			expr.Value = expr.Value.Visit(this);
			Type valueType = TypeOf(expr.Value);
			if (valueType == null)
				throw new CompileException("The value bound to " + expr.Identifier + " has no type", expr.Value.SourceLocation);

			IdentifierToTypeMap before = myIdToTypeMap;
			myIdToTypeMap = new IdentifierToTypeMapImpl(expr.Identifier, valueType, myIdToTypeMap);
			expr.Expression = expr.Expression.Visit(this);
			myIdToTypeMap = before;

			myTypeMap[expr] = TypeOf(expr.Expression);
			return expr;
		}

		public Expression Visiting(UnaryMinusExpression expr)
		{
			expr.Argument = expr.Argument.Visit(this);
			Type t = TypeOf(expr.Argument);
			if (!IsNumber(t))
				throw new CompileException("Only a number can be negated", expr.SourceLocation);
			myTypeMap[expr] = t;
			return expr;
		}

		public Expression Visiting(NotExpression expr)
		{
			expr.Argument = expr.Argument.Visit(this);
			if (TypeOf(expr.Argument) != typeof(bool))
				throw new CompileException("not needs a boolean", expr.SourceLocation);
			myTypeMap[expr] = typeof(bool);
			return expr;
		}

		/// <summary>
		/// + - * keep integers integral; / and ^ always compute in double.
		/// </summary>
		public Expression Visiting(ArithmeticExpression expr)
		{
			expr.Argument1 = expr.Argument1.Visit(this);
			expr.Argument2 = expr.Argument2.Visit(this);
			if (!IsNumber(TypeOf(expr.Argument1)) || !IsNumber(TypeOf(expr.Argument2)))
				throw new CompileException("Operator " + expr.Operator + " needs numbers", expr.SourceLocation);

			if (expr.Operator == "/" || expr.Operator == "^")
			{
				if (TypeOf(expr.Argument1) == typeof(int))
					expr.Argument1 = new IntToDouble(expr.Argument1);
				if (TypeOf(expr.Argument2) == typeof(int))
					expr.Argument2 = new IntToDouble(expr.Argument2);
			}
			Expression a1 = expr.Argument1;
			Expression a2 = expr.Argument2;
			AutomaticTypePromotionSupport.CheckAndPromoteTypes(ref a1, ref a2, myTypeMap,
				"Operator " + expr.Operator + " needs operands of the same type", expr.SourceLocation);
			expr.Argument1 = a1;
			expr.Argument2 = a2;
			myTypeMap[expr] = TypeOf(a1);
			return expr;
		}

		/// <summary>
		/// and/or take booleans; = and &lt;&gt; compare values of one type (numbers after promotion,
		/// booleans, values of one enum); &lt; &gt; &lt;= &gt;= compare numbers.
		/// </summary>
		public Expression Visiting(LogicExpression expr)
		{
			expr.Argument1 = expr.Argument1.Visit(this);
			expr.Argument2 = expr.Argument2.Visit(this);
			Type t1 = TypeOf(expr.Argument1);
			Type t2 = TypeOf(expr.Argument2);

			if (expr.Operator == "and" || expr.Operator == "or")
			{
				if (t1 != typeof(bool) || t2 != typeof(bool))
					throw new CompileException(expr.Operator + " needs booleans", expr.SourceLocation);
				return expr;
			}

			bool equality = expr.Operator == "=" || expr.Operator == "<>";
			bool comparable = IsNumber(t1) && IsNumber(t2)
				|| equality && t1 != null && t1 == t2 && (t1 == typeof(bool) || t1.IsEnum);
			if (!comparable)
				throw new CompileException("Operator " + expr.Operator + " cannot compare these values", expr.SourceLocation);

			Expression a1 = expr.Argument1;
			Expression a2 = expr.Argument2;
			AutomaticTypePromotionSupport.CheckAndPromoteTypes(ref a1, ref a2, myTypeMap,
				"Operator " + expr.Operator + " needs operands of the same type", expr.SourceLocation);
			expr.Argument1 = a1;
			expr.Argument2 = a2;
			return expr;
		}

		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			for (int i = 0; i < expr.Parameters.Length; i++)
				expr.Parameters[i] = expr.Parameters[i].Visit(this);

			FunctionCallOrIndexedAccessData data = new FunctionCallOrIndexedAccessData();
			Identifier name = expr.Expression as Identifier;
			Type nameType = name != null ? TypeOfName(name) : null;

			if (name != null && nameType == null)
			{
				// A call: the function is looked up by name and argument types.
				Type[] argTypes = new Type[expr.Parameters.Length];
				for (int i = 0; i < argTypes.Length; i++)
				{
					argTypes[i] = TypeOf(expr.Parameters[i]);
					if (argTypes[i] == null)
						throw new CompileException("Argument " + (i + 1) + " of " + name.Name + " has no value", expr.Parameters[i].SourceLocation);
				}
				MethodDescriptor md = myFunctionFinder.Find(name.Name, argTypes, expr.SourceLocation);

				// Vector functions carry the leading ArrayList in their recorded signature.
				int offset = md.ParameterTypes.Length - expr.Parameters.Length;
				for (int i = 0; i < expr.Parameters.Length; i++)
				{
					if (md.ParameterTypes[i + offset] == typeof(double) && argTypes[i] == typeof(int))
						expr.Parameters[i] = new IntToDouble(expr.Parameters[i]);
				}

				data.IsFunctionCall = true;
				data.MethodInfo = md.MethodInfo;
				myTypeMap[name] = md.ReturnType;
				myTypeMap[expr] = md.ReturnType;
			}
			else
			{
				// Reading a bounded vector bars back: v(n).
				if (name == null)
					expr.Expression = expr.Expression.Visit(this);
				else
					myTypeMap[name] = nameType;
				Type vectorType = TypeOf(expr.Expression);
				if (vectorType == typeof(VectorFunction))
					throw new CompileException("A vector must be bounded with # before it is read bars back", expr.SourceLocation);
				if (vectorType != typeof(BoundVector))
					throw new CompileException("Only a function or a bounded vector can be followed by (...)", expr.SourceLocation);
				if (expr.Parameters.Length != 1 || TypeOf(expr.Parameters[0]) != typeof(int))
					throw new CompileException("A vector is read with exactly one integer: the number of bars back", expr.SourceLocation);

				data.IsFunctionCall = false;
				myTypeMap[expr] = typeof(double);
			}
			myCallDataMap[expr] = data;
			return expr;
		}

		public Expression Visiting(VectorBounding expr)
		{
			if (!myIsVectorFunction)
				throw new CompileException("Vectors can be bounded with # only inside vector functions", expr.SourceLocation);
			expr.VectorExpression = expr.VectorExpression.Visit(this);
			expr.BoundingExpression = expr.BoundingExpression.Visit(this);
			Type vectorType = TypeOf(expr.VectorExpression);
			if (vectorType != typeof(VectorFunction) && vectorType != typeof(BoundVector))
				throw new CompileException("Only a vector can be bounded with #", expr.SourceLocation);
			if (TypeOf(expr.BoundingExpression) != typeof(int))
				throw new CompileException("The bound after # must be an integer", expr.BoundingExpression.SourceLocation);
			myTypeMap[expr] = typeof(BoundVector);
			return expr;
		}
	}
}
