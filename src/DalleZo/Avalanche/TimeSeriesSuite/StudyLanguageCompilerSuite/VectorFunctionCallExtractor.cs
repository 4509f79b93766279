/*
 * Runs a pass over an expression tree that emits IL into a given generator, so that each function
 * call typed as VectorFunction is evaluated once and stored in a new private field of the type
 * being built. The field is recorded in the shared ExpressionToVariableLocation map for later
 * compilation to read. If-conditions and with-values free of vector indexing are also stored in
 * fields. IfBranchStack tracks which branches enclose the current node, so a stored call is
 * evaluated only when those conditions hold and null is stored otherwise. VectorIndexingDetector
 * decides what counts as indexing, helped by IdentifiersContainingIndexingStack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// Every Visiting returns null; the pass acts only through emitted IL, new fields and map
	/// entries. Children are visited before their parent, so nested calls get fields before an
	/// outer call is compiled.
	/// </summary>
	public class VectorFunctionCallExtractor : ExpressionVisitor
	{
		private TypeBuilder							myTypeBuilder;
		private ILGenerator							gen;
        private IdentifierResolver myIdentifierResolver;
		private IdentifiersContainingIndexingStack	myIdentifiersContainingIndexingStack;
		private FunctionFinder						functionFinder;
		private ExpressionTypeMap					myTypeMap;
		private FunctionCallOrIndexedAccessDataMap	myFunctionCallOrIndexedAccessDataMap;
		/// <summary>
		/// Suffix for VectorFunction field names (VectorFunction0, VectorFunction1, and so on),
		/// unique within this extractor.
		/// </summary>
		private int									myFieldCounter;
		/// <summary>
		/// Suffix for IfConditionPlaceholder_N fields, counted separately from myFieldCounter.
		/// </summary>
		private int									myIfConditionExpressionPlaceholderVariableCounter;
		/// <summary>
		/// Owned by this extractor; each push is matched by a pop in Visiting(IfExpression).
		/// </summary>
		private IfBranchStack myIfBranchStack;
		private ExpressionToVariableLocation myExpressionToVariableLocation;
		private VariableFinder						myVariableFinder;
        private EnumFinder                          myEnumFinder;

        public VectorFunctionCallExtractor(TypeBuilder typeBuilder, ILGenerator gen, IdentifierResolver identifierResolver,
            FunctionFinder functionFinder,VariableFinder variableFinder, EnumFinder enumFinder, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap, ExpressionToVariableLocation expressionToVariableLocation)
		{
			this.myTypeBuilder = typeBuilder;
			this.gen = gen;
            this.myIdentifierResolver = identifierResolver;
            this.myIdentifiersContainingIndexingStack = new IdentifiersContainingIndexingStack();
			this.functionFinder = functionFinder;
			this.myTypeMap = typeMap;
			this.myFunctionCallOrIndexedAccessDataMap = functionCallOrIndexedAccessDataMap;
			this.myIfBranchStack = new IfBranchStack();
			this.myExpressionToVariableLocation = expressionToVariableLocation;
			this.myVariableFinder = variableFinder;
            this.myEnumFinder = enumFinder;
		}

		#region IExpressionVisitor Members

		public Expression Visiting(Identifier id)
		{
			// Only identifiers resolving to a location with a non-null Value get a map entry;
			// others get none.
			VariableLocation resolved = this.myIdentifierResolver.Resolve(id.Name);
			if (resolved.Value != null)
			{
                myExpressionToVariableLocation[id] = this.myIdentifierResolver.Resolve(id.Name);
			}
			return null;
		}

		public Expression Visiting(ConstantEnum en)
		{
			return null;
		}

		public Expression Visiting(VectorBounding expr)
		{
			expr.VectorExpression.Visit(this);
			expr.BoundingExpression.Visit(this);
			return null;
		}

		public Expression Visiting(ConstantInteger i)
		{
			return null;
		}

		public Expression Visiting(ConstantBool b)
		{
			return null;
		}

		public Expression Visiting(ConstantDouble d)
		{
			return null;
		}

		public Expression Visiting(IntToDouble itd)
		{
			itd.IntExpression.Visit(this);
			return null;
		}

		public Expression Visiting(IfExpression expr)
		{
			// The condition's own calls are visited first, so their fields are already in the
			// shared map when the compiler below, which receives that map, compiles the condition.
			expr.Condition.Visit(this);
			// Only conditions without indexing are stored once. Otherwise both branches are
			// visited without a branch entry, and calls inside them are stored with no condition
			// check.
			if(!ExpressionContainsVectorIndexing(expr.Condition))
			{
				// Loads this as the target of the Stfld that follows the condition's value.
				gen.Emit(OpCodes.Ldarg_0);
				ExpressionCompiler trnl = new ExpressionCompiler(gen, myIdentifierResolver, functionFinder, myVariableFinder, myEnumFinder, myTypeMap, myFunctionCallOrIndexedAccessDataMap, myExpressionToVariableLocation);
				expr.Condition.Visit(trnl);
				string conditionExpressionPlaceholderFieldName = "IfConditionPlaceholder_" + (myIfConditionExpressionPlaceholderVariableCounter++).ToString();
				FieldBuilder fb = myTypeBuilder.DefineField(conditionExpressionPlaceholderFieldName, BoundVectorTypeTranslator.Translate(myTypeMap[expr.Condition]), FieldAttributes.Private | FieldAttributes.InitOnly);
				gen.Emit(System.Reflection.Emit.OpCodes.Stfld, fb);
				myExpressionToVariableLocation[expr.Condition] = new VariableLocation(fb);
				// Marks the then-branch; it is flipped to the else-branch before IfFalse, so calls
				// found below know which outcome of this condition they need.
				myIfBranchStack.Push(expr.Condition, true);
				expr.IfTrue.Visit(this);
				myIfBranchStack.FlipTop();
				expr.IfFalse.Visit(this);
				myIfBranchStack.Pop();
			}
			else
			{
				expr.IfTrue.Visit(this);
				expr.IfFalse.Visit(this);
			}
			return null;
		}

		public Expression Visiting(WithExpression expr)
		{
			expr.Value.Visit(this);
			// An indexing-free value is stored in a field named after the with-identifier. The
			// body is then visited with a resolver that maps that name to the field; the new
			// resolver is chained to the previous one, and the previous one is restored
			// afterwards.
			if(!ExpressionContainsVectorIndexing(expr.Value))
			{
				gen.Emit(OpCodes.Ldarg_0);
				ExpressionCompiler trnl = new ExpressionCompiler(gen, myIdentifierResolver, functionFinder, myVariableFinder, myEnumFinder, myTypeMap, myFunctionCallOrIndexedAccessDataMap, myExpressionToVariableLocation);
				expr.Value.Visit(trnl);
				FieldBuilder fb = myTypeBuilder.DefineField(expr.Identifier, BoundVectorTypeTranslator.Translate(myTypeMap[expr.Value]), FieldAttributes.Private | FieldAttributes.InitOnly);
				gen.Emit(System.Reflection.Emit.OpCodes.Stfld, fb);
				myExpressionToVariableLocation[expr.Value] = new VariableLocation(fb);
				//need to resolve identifier in rest of with expr
                IdentifierResolver identifierResolverBefore = myIdentifierResolver;
                myIdentifierResolver = new IdentifierResolverImpl(expr.Identifier, new VariableLocation(fb), myIdentifierResolver, expr.SourceLocation);
				expr.Expression.Visit(this);
                myIdentifierResolver = identifierResolverBefore;
			}
			else
			{
				// Otherwise the name is pushed so the detector treats later uses of it in the body
				// as indexing; it is popped once the body is done.
				myIdentifiersContainingIndexingStack.Push(expr.Identifier);
				expr.Expression.Visit(this);
				myIdentifiersContainingIndexingStack.Pop();
			}
			return null;
		}
		
		private bool ExpressionContainsVectorIndexing(Expression ex)
		{
			// A fresh detector per check, sharing the current identifier stack so names bound by
			// enclosing indexed with-values count.
			VectorIndexingDetector vid = new VectorIndexingDetector(myFunctionCallOrIndexedAccessDataMap, myTypeMap, myIdentifiersContainingIndexingStack);
			ex.Visit(vid);
			return vid.ContainsVectorIndexing;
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
			expr.Expression.Visit(this);
			foreach(Expression paramEx in expr.Parameters)
			{
				paramEx.Visit(this);
			}
			// Only calls, not indexed access, whose whole result type is VectorFunction get a
			// field; this field is writable, unlike the InitOnly condition and with fields.
			if(myFunctionCallOrIndexedAccessDataMap[expr].IsFunctionCall &&
				myTypeMap[expr] == typeof(VectorFunction))
			{
				FieldBuilder fb = myTypeBuilder.DefineField("VectorFunction" + (myFieldCounter++).ToString(),
					typeof(VectorFunction), FieldAttributes.Private);

				gen.Emit(OpCodes.Ldarg_0);

				Label ifBranchesFailed = gen.DefineLabel();
				Label allBranchesSucceeded = gen.DefineLabel();

				// Snapshot of the enclosing branches, innermost first because Stack.ToArray lists
				// the top first; the copies keep later flips out of it.
				IfBranch[] ifBranchSequence = myIfBranchStack.GetSequence();

				//find branches taken
				foreach(IfBranch ifBranch in ifBranchSequence)
				{
					Expression ifConditionExpression = ifBranch.ConditionExpression;
					VariableLocation vl = myExpressionToVariableLocation[ifConditionExpression];
					ExpressionCompiler.EmitLoadInstructionsFor(gen, vl);
					// Jumps to the failure label when a condition disagrees with the branch taken.
					// For a then-branch, Brfalse leaves when the condition is false; for an
					// else-branch, Brtrue leaves when it is true.
					gen.Emit(ifBranch.WhichBranch ? OpCodes.Brfalse : OpCodes.Brtrue, ifBranchesFailed);
				}

				// Argument 1 is pushed before the call is compiled; how it is consumed is left to
				// ExpressionCompiler.
				gen.Emit(OpCodes.Ldarg_1);

				ExpressionCompiler compiler = new ExpressionCompiler(gen, myIdentifierResolver, functionFinder, myVariableFinder, myEnumFinder, myTypeMap, myFunctionCallOrIndexedAccessDataMap, myExpressionToVariableLocation);
				expr.Visit(compiler);
				// With no enclosing branches nothing jumps to the failure label, so both labels
				// fall on the Stfld and no null path is emitted.
				if(ifBranchSequence.Length > 0)
				{
					gen.Emit(OpCodes.Br, allBranchesSucceeded);
				}

				gen.MarkLabel(ifBranchesFailed);
				if(ifBranchSequence.Length > 0)
				{
					// Failure path: stores null in the field, using the this loaded at the start,
					// which is still on the stack as the target.
					gen.Emit(OpCodes.Ldnull);
				}
				gen.MarkLabel(allBranchesSucceeded);

				gen.Emit(System.Reflection.Emit.OpCodes.Stfld, fb);
				VariableLocation varLoc = new VariableLocation(fb);
				// Later compilation finds the call's value through this map entry.
				myExpressionToVariableLocation[expr] = varLoc;
			}

			return null;
		}
		#endregion
	}

	public class IfBranch
	{
		public readonly Expression ConditionExpression;
		public bool WhichBranch;

		public IfBranch(Expression conditionExpression, bool whichBranch)
		{
			this.ConditionExpression = conditionExpression;
			this.WhichBranch = whichBranch;
		}

		public void Flip()
		{
			this.WhichBranch = !this.WhichBranch;
		}

		/// <summary>
		/// GetSequence returns copies, so its snapshots do not change when FlipTop later flips the
		/// live entry.
		/// </summary>
		public IfBranch Copy()
		{
			return new IfBranch(this.ConditionExpression, this.WhichBranch);
		}
	}

	/// <summary>
	/// Holds an IfBranch for each if-expression enclosing the current node; FlipTop and Pop need a
	/// non-empty stack, since Stack throws InvalidOperationException otherwise.
	/// </summary>
	public class IfBranchStack
	{
		private Stack myStack;

		public IfBranchStack()
		{
			myStack = new Stack();
		}

		public void Push(Expression conditionExpression, bool whichBranch)
		{
			myStack.Push(new IfBranch(conditionExpression, whichBranch));
		}

		public void FlipTop()
		{
			IfBranch top = (IfBranch)myStack.Peek();
			top.Flip();
		}

		public void Pop()
		{
			myStack.Pop();
		}

		public IfBranch[] GetSequence()
		{
			object[] objs = myStack.ToArray();
			IfBranch[] output = new IfBranch[objs.Length];
			for(int i = 0; i < objs.Length; i++)
			{
				output[i] = ((IfBranch)objs[i]).Copy();
			}
			return output;
		}
	}

	/// <summary>
	/// Names bound by with-expressions whose values contain indexing; Contains scans every entry,
	/// so an outer name stays visible inside nested withs.
	/// </summary>
	public class IdentifiersContainingIndexingStack
	{
		private Stack myStack;

		public IdentifiersContainingIndexingStack()
		{
			myStack = new Stack();
		}

		public void Push(string idName)
		{
			myStack.Push(idName);
		}

		public void Pop()
		{
			myStack.Pop();
		}

		public bool Contains(string identifierName)
		{
			object[] idNames = myStack.ToArray();
			foreach(object name in idNames)
			{
				if((string)name == identifierName) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Decides whether an expression reads indexed vector data (or the per-bar "initial" flag) and so
	/// cannot be evaluated once and kept in a field. Stops walking once the flag is set.
	/// </summary>
	public class VectorIndexingDetector:
		ExpressionVisitor
	{
		private bool myContainsVectorIndexing;
		private FunctionCallOrIndexedAccessDataMap myFunctionCallOrIndexedAccessDataMap;
		private ExpressionTypeMap myTypeMap;
		private IdentifiersContainingIndexingStack myIdentifiersContainingIndexingStack;

		public VectorIndexingDetector(FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap, ExpressionTypeMap typeMap, IdentifiersContainingIndexingStack identifiersContainingIndexingStack)
		{
			this.myFunctionCallOrIndexedAccessDataMap = functionCallOrIndexedAccessDataMap;
			this.myTypeMap = typeMap;
			this.myIdentifiersContainingIndexingStack = identifiersContainingIndexingStack;
		}

		#region IExpressionVisitor Members

		public Expression Visiting(Identifier id)
		{
			// "initial" always counts as indexing, as does any name bound to an indexing
			// with-value.
			if(this.myIdentifiersContainingIndexingStack.Contains(id.Name) || id.Name == "initial")
			{
				this.myContainsVectorIndexing = true;
			}
			return null;
		}

		public Expression Visiting(ConstantEnum en)
		{
			return null;
		}

		public Expression Visiting(ConstantInteger i)
		{
			return null;
		}

		public Expression Visiting(ConstantBool b)
		{
			return null;
		}

		public Expression Visiting(ConstantDouble d)
		{
			return null;
		}

		public Expression Visiting(IntToDouble itd)
		{
			itd.IntExpression.Visit(this);
			return null;
		}

		public Expression Visiting(IfExpression expr)
		{
			expr.Condition.Visit(this);
			// Each such check stops the walk once the flag is set, since the answer can no longer
			// change.
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.IfTrue.Visit(this);
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.IfFalse.Visit(this);
			return null;
		}

		public Expression Visiting(WithExpression expr)
		{
			expr.Value.Visit(this);
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.Expression.Visit(this);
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
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.Argument2.Visit(this);
			return null;
		}

		public Expression Visiting(LogicExpression expr)
		{
			expr.Argument1.Visit(this);
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.Argument2.Visit(this);
			return null;
		}

		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			expr.Expression.Visit(this);
			if(myContainsVectorIndexing)
			{
				return null;
			}
			foreach(Expression paramEx in expr.Parameters)
			{
				paramEx.Visit(this);
				if(myContainsVectorIndexing)
				{
					return null;
				}
			}
			// Indexed access always counts. A call counts when its callee is not a VectorFunction
			// and some argument is a BoundVector; for example, f(x) with x a BoundVector and f an
			// ordinary function sets the flag, while a VectorFunction callee does not.
			if(myFunctionCallOrIndexedAccessDataMap[expr].IsFunctionCall)
			{
				if(myTypeMap[expr.Expression] != typeof(VectorFunction))
				{
					foreach(Expression paramEx in expr.Parameters)
					{
						if(myTypeMap[paramEx] == typeof(BoundVector))
						{
							this.myContainsVectorIndexing = true;
							break;
						}
					}
				}
			}
			else
			{
				myContainsVectorIndexing = true;			
			}
			return null;
		}

		public Expression Visiting(VectorBounding expr)
		{
			expr.VectorExpression.Visit(this);
			// Both the vector side and the bounding expression are checked for indexing.
			if(myContainsVectorIndexing)
			{
				return null;
			}
			expr.BoundingExpression.Visit(this);
			return null;
		}


		#endregion

		/// <summary>
		/// False until a visit sets it; one detector answers for one walk.
		/// </summary>
		public bool ContainsVectorIndexing
		{
			get
			{
				return this.myContainsVectorIndexing;
			}
		}
	}
}
