using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// Emits the IL that leaves the value of a normalized expression on the stack. Names are read
	/// from where the resolver (or, for values the VectorFunctionCallExtractor stored in fields,
	/// the ExpressionToVariableLocation map) says they live, then from the script's global
	/// variables. A bounded vector is read bars back through VectorFunction's indexer. A call to a
	/// vector function passes the creation list first: the one already on the stack when the
	/// extractor compiles the call in a vector function's constructor, a new one elsewhere.
	/// </summary>
	public class ExpressionCompiler : ExpressionVisitor
	{
		private static readonly MethodInfo ourVectorItem = typeof(VectorFunction).GetMethod("get_Item", new Type[] { typeof(int) });
		private static readonly MethodInfo ourPow = typeof(Math).GetMethod("Pow", new Type[] { typeof(double), typeof(double) });

		private readonly ILGenerator gen;
		private IdentifierResolver myIdentifierResolver;
		private readonly FunctionFinder myFunctionFinder;
		private readonly VariableFinder myVariableFinder;
		private readonly EnumFinder myEnumFinder;
		private readonly ExpressionTypeMap myTypeMap;
		private readonly FunctionCallOrIndexedAccessDataMap myCallDataMap;
		private readonly ExpressionToVariableLocation myExpressionToVariableLocation;

		public ExpressionCompiler(ILGenerator gen, IdentifierResolver identifierResolver, FunctionFinder functionFinder,
			VariableFinder variableFinder, EnumFinder enumFinder, ExpressionTypeMap typeMap,
			FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap, ExpressionToVariableLocation expressionToVariableLocation)
		{
			this.gen = gen;
			myIdentifierResolver = identifierResolver;
			myFunctionFinder = functionFinder;
			myVariableFinder = variableFinder;
			myEnumFinder = enumFinder;
			myTypeMap = typeMap;
			myCallDataMap = functionCallOrIndexedAccessDataMap;
			myExpressionToVariableLocation = expressionToVariableLocation;
		}

		/// <summary>
		/// Pushes the value held at a location: a method argument, a local, or a field (static, or
		/// of the instance in argument 0).
		/// </summary>
		public static void EmitLoadInstructionsFor(ILGenerator gen, VariableLocation location)
		{
			if (location.Value is ParameterNumber)
			{
				int n = ((ParameterNumber)location.Value).Number;
				switch (n)
				{
					case 0: gen.Emit(OpCodes.Ldarg_0); break;
					case 1: gen.Emit(OpCodes.Ldarg_1); break;
					case 2: gen.Emit(OpCodes.Ldarg_2); break;
					case 3: gen.Emit(OpCodes.Ldarg_3); break;
					default:
						if (n <= byte.MaxValue)
							gen.Emit(OpCodes.Ldarg_S, (byte)n);
						else
							gen.Emit(OpCodes.Ldarg, (short)n);
						break;
				}
			}
			else if (location.Value is LocalBuilder)
			{
				gen.Emit(OpCodes.Ldloc, (LocalBuilder)location.Value);
			}
			else if (location.Value is FieldBuilder)
			{
				FieldBuilder fb = (FieldBuilder)location.Value;
				if (fb.IsStatic)
				{
					gen.Emit(OpCodes.Ldsfld, fb);
				}
				else
				{
					gen.Emit(OpCodes.Ldarg_0);
					gen.Emit(OpCodes.Ldfld, fb);
				}
			}
			else
			{
				throw new ArgumentException("No location to load from");
			}
		}

		/// <summary>
		/// A value computed beforehand into a field (see VectorFunctionCallExtractor) is loaded
		/// from there instead of being computed again.
		/// </summary>
		private bool LoadStored(Expression e)
		{
			if (myExpressionToVariableLocation == null)
				return false;
			VariableLocation location = myExpressionToVariableLocation[e];
			if (location.Value == null)
				return false;
			EmitLoadInstructionsFor(gen, location);
			return true;
		}

		private bool IsDouble(Expression e)
		{
			return myTypeMap[e] == typeof(double);
		}

		public Expression Visiting(Identifier id)
		{
			if (LoadStored(id))
				return null;
			VariableLocation location = myIdentifierResolver.Resolve(id.Name);
			if (location.Value != null)
			{
				EmitLoadInstructionsFor(gen, location);
				return null;
			}
			FieldDescriptor fd = myVariableFinder.Find(id.Name, id.SourceLocation);
			gen.Emit(OpCodes.Ldsfld, fd.FieldInfo);
			return null;
		}

		public Expression Visiting(ConstantEnum en)
		{
			Type enumType = myEnumFinder.Find(en.EnumName, en.SourceLocation);
			gen.Emit(OpCodes.Ldc_I4, Convert.ToInt32(Enum.Parse(enumType, en.EnumValue)));
			return null;
		}

		public Expression Visiting(ConstantInteger i)
		{
			gen.Emit(OpCodes.Ldc_I4, i.Value);
			return null;
		}

		public Expression Visiting(ConstantBool b)
		{
			gen.Emit(b.Value ? OpCodes.Ldc_I4_1 : OpCodes.Ldc_I4_0);
			return null;
		}

		public Expression Visiting(ConstantDouble d)
		{
			gen.Emit(OpCodes.Ldc_R8, d.Value);
			return null;
		}

		public Expression Visiting(IntToDouble itd)
		{
			itd.IntExpression.Visit(this);
			gen.Emit(OpCodes.Conv_R8);
			return null;
		}

		public Expression Visiting(IfExpression expr)
		{
			Label ifFalse = gen.DefineLabel();
			Label end = gen.DefineLabel();
			if (!LoadStored(expr.Condition))
				expr.Condition.Visit(this);
			gen.Emit(OpCodes.Brfalse, ifFalse);
			expr.IfTrue.Visit(this);
			gen.Emit(OpCodes.Br, end);
			gen.MarkLabel(ifFalse);
			expr.IfFalse.Visit(this);
			gen.MarkLabel(end);
			return null;
		}

		/// <summary>
		/// The bound value lives in the field the extractor stored it in, or else in a new local;
		/// the name resolves to it in the body only.
		/// </summary>
		public Expression Visiting(WithExpression expr)
		{
			VariableLocation location = myExpressionToVariableLocation != null
				? myExpressionToVariableLocation[expr.Value]
				: new VariableLocation();
			if (location.Value == null)
			{
				expr.Value.Visit(this);
				LocalBuilder local = gen.DeclareLocal(BoundVectorTypeTranslator.Translate(myTypeMap[expr.Value]));
				gen.Emit(OpCodes.Stloc, local);
				location = new VariableLocation(local);
			}
			IdentifierResolver before = myIdentifierResolver;
			myIdentifierResolver = new IdentifierResolverImpl(expr.Identifier, location, myIdentifierResolver, expr.SourceLocation);
			expr.Expression.Visit(this);
			myIdentifierResolver = before;
			return null;
		}

		public Expression Visiting(UnaryMinusExpression expr)
		{
			expr.Argument.Visit(this);
			gen.Emit(OpCodes.Neg);
			return null;
		}

		public Expression Visiting(NotExpression expr)
		{
			expr.Argument.Visit(this);
			gen.Emit(OpCodes.Ldc_I4_0);
			gen.Emit(OpCodes.Ceq);
			return null;
		}

		public Expression Visiting(ArithmeticExpression expr)
		{
			expr.Argument1.Visit(this);
			expr.Argument2.Visit(this);
			switch (expr.Operator)
			{
				case "+": gen.Emit(OpCodes.Add); break;
				case "-": gen.Emit(OpCodes.Sub); break;
				case "*": gen.Emit(OpCodes.Mul); break;
				case "/": gen.Emit(OpCodes.Div); break;
				case "^": gen.Emit(OpCodes.Call, ourPow); break;
				default: throw new CompileException("Unknown operator " + expr.Operator, expr.SourceLocation);
			}
			return null;
		}

		/// <summary>
		/// Comparisons with NaN are false, so &lt;= and &gt;= on doubles use the unordered forms
		/// before negating.
		/// </summary>
		public Expression Visiting(LogicExpression expr)
		{
			expr.Argument1.Visit(this);
			expr.Argument2.Visit(this);
			bool isDouble = IsDouble(expr.Argument1);
			switch (expr.Operator)
			{
				case "and": gen.Emit(OpCodes.And); break;
				case "or": gen.Emit(OpCodes.Or); break;
				case "=": gen.Emit(OpCodes.Ceq); break;
				case "<>":
					gen.Emit(OpCodes.Ceq);
					gen.Emit(OpCodes.Ldc_I4_0);
					gen.Emit(OpCodes.Ceq);
					break;
				case "<": gen.Emit(OpCodes.Clt); break;
				case ">": gen.Emit(OpCodes.Cgt); break;
				case "<=":
					gen.Emit(isDouble ? OpCodes.Cgt_Un : OpCodes.Cgt);
					gen.Emit(OpCodes.Ldc_I4_0);
					gen.Emit(OpCodes.Ceq);
					break;
				case ">=":
					gen.Emit(isDouble ? OpCodes.Clt_Un : OpCodes.Clt);
					gen.Emit(OpCodes.Ldc_I4_0);
					gen.Emit(OpCodes.Ceq);
					break;
				default: throw new CompileException("Unknown operator " + expr.Operator, expr.SourceLocation);
			}
			return null;
		}

		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			if (LoadStored(expr))
				return null;

			FunctionCallOrIndexedAccessData data = myCallDataMap[expr];
			if (!data.IsFunctionCall)
			{
				// v(n): the value n bars back.
				expr.Expression.Visit(this);
				expr.Parameters[0].Visit(this);
				gen.Emit(OpCodes.Callvirt, ourVectorItem);
				return null;
			}

			if (myTypeMap[expr] == typeof(VectorFunction) && myExpressionToVariableLocation == null)
			{
				// Outside a vector function nothing shares created functions: a list of its own.
				gen.Emit(OpCodes.Newobj, typeof(ArrayList).GetConstructor(Type.EmptyTypes));
			}
			foreach (Expression parameter in expr.Parameters)
			{
				parameter.Visit(this);
			}
			gen.Emit(OpCodes.Call, data.MethodInfo);
			return null;
		}

		/// <summary>
		/// At run time a bounded vector is the VectorFunction itself; the bound only matters to
		/// SetInputRequirements (VectorBoundingCompiler).
		/// </summary>
		public Expression Visiting(VectorBounding expr)
		{
			expr.VectorExpression.Visit(this);
			return null;
		}
	}

	/// <summary>
	/// Emits, for every "v # n" in an expression, the call that makes v keep n bars beyond what
	/// the compiled function's own callers need: VectorFunction.RequreHistoryByCaller(v, n, this).
	/// </summary>
	public class VectorBoundingCompiler : ExpressionVisitor
	{
		private static readonly MethodInfo ourRequireHistory = typeof(VectorFunction).GetMethod("RequreHistoryByCaller");

		private readonly ILGenerator gen;
		private IdentifierResolver myIdentifierResolver;
		private readonly FunctionFinder myFunctionFinder;
		private readonly VariableFinder myVariableFinder;
		private readonly EnumFinder myEnumFinder;
		private readonly ExpressionTypeMap myTypeMap;
		private readonly FunctionCallOrIndexedAccessDataMap myCallDataMap;
		private readonly ExpressionToVariableLocation myExpressionToVariableLocation;

		public VectorBoundingCompiler(ILGenerator gen, IdentifierResolver identifierResolver, FunctionFinder functionFinder,
			VariableFinder variableFinder, EnumFinder enumFinder, ExpressionTypeMap typeMap,
			FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap, ExpressionToVariableLocation expressionToVariableLocation)
		{
			this.gen = gen;
			myIdentifierResolver = identifierResolver;
			myFunctionFinder = functionFinder;
			myVariableFinder = variableFinder;
			myEnumFinder = enumFinder;
			myTypeMap = typeMap;
			myCallDataMap = functionCallOrIndexedAccessDataMap;
			myExpressionToVariableLocation = expressionToVariableLocation;
		}

		private ExpressionCompiler NewCompiler()
		{
			return new ExpressionCompiler(gen, myIdentifierResolver, myFunctionFinder, myVariableFinder, myEnumFinder, myTypeMap,
				myCallDataMap, myExpressionToVariableLocation);
		}

		public Expression Visiting(VectorBounding expr)
		{
			expr.VectorExpression.Visit(this);
			expr.BoundingExpression.Visit(this);

			expr.VectorExpression.Visit(NewCompiler());
			expr.BoundingExpression.Visit(NewCompiler());
			gen.Emit(OpCodes.Ldarg_0);
			gen.Emit(OpCodes.Call, ourRequireHistory);
			return null;
		}

		/// <summary>
		/// A with-value stored in a field is reachable here under its name; one that was not (it
		/// reads vectors bars back) is a number, so bounds in its body never name it.
		/// </summary>
		public Expression Visiting(WithExpression expr)
		{
			expr.Value.Visit(this);
			VariableLocation location = myExpressionToVariableLocation != null
				? myExpressionToVariableLocation[expr.Value]
				: new VariableLocation();
			if (location.Value == null)
			{
				expr.Expression.Visit(this);
				return null;
			}
			IdentifierResolver before = myIdentifierResolver;
			myIdentifierResolver = new IdentifierResolverImpl(expr.Identifier, location, myIdentifierResolver, expr.SourceLocation);
			expr.Expression.Visit(this);
			myIdentifierResolver = before;
			return null;
		}

		public Expression Visiting(Identifier id) { return null; }
		public Expression Visiting(ConstantEnum en) { return null; }
		public Expression Visiting(ConstantInteger i) { return null; }
		public Expression Visiting(ConstantBool b) { return null; }
		public Expression Visiting(ConstantDouble d) { return null; }

		public Expression Visiting(IntToDouble itd)
		{
			itd.IntExpression.Visit(this);
			return null;
		}

		public Expression Visiting(IfExpression expr)
		{
			expr.Condition.Visit(this);
			expr.IfTrue.Visit(this);
			expr.IfFalse.Visit(this);
			return null;
		}

		public Expression Visiting(UnaryMinusExpression expr)
		{
			expr.Argument.Visit(this);
			return null;
		}

		public Expression Visiting(NotExpression expr)
		{
			expr.Argument.Visit(this);
			return null;
		}

		public Expression Visiting(ArithmeticExpression expr)
		{
			expr.Argument1.Visit(this);
			expr.Argument2.Visit(this);
			return null;
		}

		public Expression Visiting(LogicExpression expr)
		{
			expr.Argument1.Visit(this);
			expr.Argument2.Visit(this);
			return null;
		}

		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			if (!(expr.Expression is Identifier))
				expr.Expression.Visit(this);
			foreach (Expression parameter in expr.Parameters)
				parameter.Visit(this);
			return null;
		}
	}
}
