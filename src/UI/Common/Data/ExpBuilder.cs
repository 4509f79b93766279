/*
 * Turns a formula, given as text or as an already parsed unit tree, into a tree of expression
 * nodes by recursive descent. The levels run from lowest to highest precedence: conditional ?:,
 * or, and, equality, relation, addition, multiplication, unary prefix, then factors. Each level
 * reads the shared unit array through one cursor, and a level that finds no operator of its own
 * puts the cursor back for the level above. Every composite node is first looked up by its
 * definition string in the factory's node manager. If no node is found, it is built by a function
 * taken by name from the factory's registry. Failures come back as ExpNodeInvalid nodes that each
 * level passes straight up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	/// <summary>
	/// The units and cursor are instance state, so one builder runs one build at a time, and nested
	/// function arguments are built by a fresh builder.
	/// </summary>
	public class ExpBuilder
	{
		/// <summary>
		/// Supplies both the NodeManager, used to look up nodes by definition and to wrap them in
		/// proxies, and the Functions registry that the operators map onto.
		/// </summary>
		private ExpNodeFactory myParentFactory;

		/// <summary>
		/// Units being walked; after BuildExpression(ExpUnitRoot) sets it, the last element is an
		/// ExpUnitEnd marker.
		/// </summary>
		private ExpUnit[] myFormulas;		
		/// <summary>
		/// Cursor into myFormulas; parse levels save it before looking ahead and restore it when
		/// the unit read is not their operator.
		/// </summary>
		private int myPos;

		public ExpBuilder(ExpNodeFactory factory)
		{
			myParentFactory = factory;
		}

		/// <summary>
		/// Tokenizes and parses the text into a unit tree, then builds nodes only when the parser
		/// produced a root; any other result becomes an invalid node carrying a message.
		/// </summary>
		public IExpNode BuildExpression(string expression)
		{
			Tokenizer tokenizer = new Tokenizer(expression, false);
			Data.ExpUnitParser parser = new Data.ExpUnitParser(tokenizer.Tokenize(), 0, 0);

			ExpUnit expressionUnit = parser.Parse();
			// An ExpUnitInvalid result keeps its definition so the caller can point at the failing
			// text; any other non-root kind only reports "Unexpected token".
			if (expressionUnit is ExpUnitRoot)
			{
				IExpNode expressionNode = BuildExpression(expressionUnit as ExpUnitRoot);
				// A null node from the root build is reported as an empty expression.
				if (expressionNode == null)
					return new ExpNodeInvalid { ErrorMessage = "Expression is empty" };
				return expressionNode;
			}
			else if (expressionUnit is ExpUnitInvalid)
				return new ExpNodeInvalid { ErrorMessage = "Invalid Expression", Definition = expressionUnit.Definition };
			else
				return new ExpNodeInvalid { ErrorMessage = "Unexpected token" };
		}

		/// <summary>
		/// Creates expression from expression unit
		/// </summary>
		public IExpNode BuildExpression(ExpUnitRoot rootExpression)
		{
			List<ExpUnit> lExpressionUnits = rootExpression.Formulas;
			// The whole root definition is checked against the node manager first, so a formula
			// that was already built is returned without parsing its units again.
			IExpNode root = myParentFactory.NodeManager.GetExpressionNode(rootExpression.Definition);
			if (root != null)
				return root;

			// A root with no unit list is treated as empty; after the end marker is added it
			// yields "Expression is empty".
			if (lExpressionUnits == null)
				lExpressionUnits = new List<ExpUnit>();

			// Adds the ExpUnitEnd marker that ParseRootExpression requires as the last unit. When
			// the root has a list, the marker goes into the root's own list, so a later build of
			// the same root finds it already there.
			if (lExpressionUnits.LastOrDefault() == null || !(lExpressionUnits.LastOrDefault() is ExpUnitEnd))
				lExpressionUnits.Add(new ExpUnitEnd() { Definition = string.Empty });

			// The array snapshot becomes the shared input for every parse level of this build.
			myFormulas = lExpressionUnits.ToArray();
			root = BuildExpression();
			return root;
		}

		#region Construction

		/// <summary>
		/// Validates whether expression unit
		/// is a constant with given value
		/// </summary>
		private bool IsConst(ExpUnit expressionUnit, GrammarSymbolType symbolType)
		{
			// A unit that is not a grammar symbol, including null, never matches, so callers can
			// test a lookahead without checking it for null first.
			if (expressionUnit is ExpUnitGrammarSymbol && (expressionUnit as ExpUnitGrammarSymbol).SymbolType == symbolType)
				return true;
			else
				return false;
		}

		private ExpUnit GetExpressionUnit(int position)
		{
			// Reading outside the array yields null, which the parse levels treat as running out
			// of units.
			if (position < 0 || position >= myFormulas.Count())
				return null;

			return myFormulas[position];
		}

		private ExpUnit GetNextExpressionUnit()
		{
			// Returns the unit under the cursor, then advances. The cursor still moves when null
			// is returned, which is why callers reset it from their saved position.
			return GetExpressionUnit(myPos++);
		}

		/// <summary>
		/// Creates expression from expression unit
		/// </summary>
		private IExpNode BuildExpression()
		{
			// The cursor is reset so that the same builder can be used again after an earlier
			// build.
			myPos = 0;
			// A single unit can only be the appended end marker, so the formula held nothing else.
			if (myFormulas.Count() == 1)
				return new ExpNodeInvalid { ErrorMessage = "Expression is empty" };

			IExpNode rootNode;
			if ((rootNode = ParseRootExpression()) != null)
				return rootNode;

			// Reached when the parse returns null rather than a node; the invalid node carries no
			// message.
			return new ExpNodeInvalid();
		}

		private IExpNode ParseRootExpression()
		{
			// After the top-level parse, the very next unit must be the end marker.
			var expression = ParseExpression();
			if (expression is ExpNodeInvalid)
				return expression;
			
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return new ExpNodeInvalid { ErrorMessage = "Expected end of expression" };
			
			// Leftover units mean no level consumed them. For example, after "a=b=c" only "a=b" is
			// parsed, and the second "=" is reported here with its own definition.
			if (!(actualExpressionUnit is ExpUnitEnd))
				return new ExpNodeInvalid { Definition = actualExpressionUnit.Definition, ErrorMessage = "Invalid Expression" };

			return expression;
		}

		private IExpNode ParseExpression()
		{
			return ParseConditionExpression();
		}

		/// <summary>
		/// The conditional is the lowest level, so its condition is a full or-expression and both
		/// of its branches are full expressions.
		/// </summary>
		private IExpNode ParseConditionExpression()
		{
			var orExpressionNode = ParseOrExpression();
			if (orExpressionNode is ExpNodeInvalid)
				return orExpressionNode;

			return ParseConditionOperatorExpression(orExpressionNode);
		}
		private IExpNode ParseConditionOperatorExpression(IExpNode leftExpression)
		{
			IExpNode expressionNode;
			// The position before the '?' is saved so that it can be restored when no conditional
			// follows.
			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			// With no '?' the or-expression is returned as it stands, and the cursor goes back so
			// the unit stays unread.
			if (actualExpressionUnit == null || !IsConst(actualExpressionUnit, GrammarSymbolType.QuestionMark))
			{
				myPos = memPos;
				return leftExpression;
			}

			var rightPart = ParseExpression();
			// A null branch after '?' is reported at the question mark.
			if (rightPart == null)
				return new ExpNodeInvalid { Definition = actualExpressionUnit.Definition, ErrorMessage = "Invalid expression" };

			actualExpressionUnit = GetNextExpressionUnit();
			// When the ':' is missing, the cursor is rewound to before the '?' and null is
			// returned instead of a node.
			if (actualExpressionUnit == null || !IsConst(actualExpressionUnit, GrammarSymbolType.Collon))
			{
				myPos = memPos;
				return null;
			}

			var rightPart2 = ParseExpression();
			if (rightPart2 == null)
				return new ExpNodeInvalid { Definition = actualExpressionUnit.Definition, ErrorMessage = "Invalid expression" };

			// The colon is written literally, while the '?' text comes from its unit. For example,
			// parts "x", "?", "1" and "2" give the definition "x?1:2".
			string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition + ":" + rightPart2.Definition;
			// The definition is the cache key; an equal formula built earlier is reused instead of
			// creating a new node.
			expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
			if (expressionNode == null)
			{
				string functionName = "If";
				IExpFunction function = myParentFactory.Functions.Get(functionName);
				if (function != null)
				{
					// The condition and both branches are passed in source order to the registry
					// function "If", and the definition is then set on the new node.
					expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart, rightPart2 });
					expressionNode.Definition = expDefinition;
					// Only concrete ExpNode results are wrapped in a node-manager proxy; other
					// IExpNode results are returned unwrapped.
					if (expressionNode is ExpNode)
						expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
				}
				else
					return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
			}
			else
			{
				// When a cached node is used, the operands that were just parsed are not needed,
				// so they are disposed.
				leftExpression.Dispose();
				rightPart.Dispose();
				rightPart2.Dispose();
			}
			return expressionNode;
		}

		private IExpNode ParseOrExpression()
		{
			IExpNode andExpressionNode = ParseAndExpression();
			if (andExpressionNode is ExpNodeInvalid)
				return andExpressionNode;

			return ParseOrListExpression(andExpressionNode);
		}

		/// <summary>
		/// Collects "or" operations from left to right on an already parsed left operand. A null
		/// left operand, or running out of units, yields null.
		/// </summary>
		private IExpNode ParseOrListExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return null;

			// Any unit other than the or-symbol ends the list; the cursor is restored at the
			// bottom and the left operand is returned.
			if (IsConst(actualExpressionUnit, GrammarSymbolType.Or))
			{
				// The right operand is parsed at "and" level, so "and" and equality bind tighter
				// than "or".
				IExpNode rightPart = ParseAndExpression();
				if (rightPart is ExpNodeInvalid)
					return rightPart;
				if (rightPart != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = "Or";
						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{
						leftExpression.Dispose();
						rightPart.Dispose();
					}
					// Feeding the combined node back in as the new left operand makes the operator
					// left-associative: x or y or z becomes Or(Or(x, y), z).
					return ParseOrListExpression(expressionNode);
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseAndExpression()
		{
			IExpNode unaryExpressionNode = ParseEqualExpression();
			if (unaryExpressionNode is ExpNodeInvalid)
				return unaryExpressionNode;

			return ParseAndListExpression(unaryExpressionNode);
		}

		/// <summary>
		/// Works like the or-list one level up: null input or running out of units yields null, and
		/// each combined node is fed back in as the next left operand.
		/// </summary>
		private IExpNode ParseAndListExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return null;

			if (IsConst(actualExpressionUnit, GrammarSymbolType.And))
			{
				// The right operand of "and" is parsed at relation level.
				IExpNode rightPart = ParseRelationExpression();
				if (rightPart is ExpNodeInvalid)
					return rightPart;
				if (rightPart != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = "And";
						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{
						leftExpression.Dispose();
						rightPart.Dispose();
					}
					// The recursion makes "and" left-associative, so x and y and z becomes
					// And(And(x, y), z).
					return ParseAndListExpression(expressionNode);
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseEqualExpression()
		{
			IExpNode multiplicationExpressionNode = ParseRelationExpression();
			if (multiplicationExpressionNode is ExpNodeInvalid)
				return multiplicationExpressionNode;

			return ParseEqualOperatorExpression(multiplicationExpressionNode);
		}

		/// <summary>
		/// Accepts at most one "=" or "!=" on the given left operand. Running out of units restores
		/// the cursor and returns the left operand unchanged.
		/// </summary>
		private IExpNode ParseEqualOperatorExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
			{
				myPos = memPos;
				return leftExpression;
			}

			if (IsConst(actualExpressionUnit, GrammarSymbolType.Equals) || IsConst(actualExpressionUnit, GrammarSymbolType.NotEquals))
			{
				// The right operand is parsed at relation level, so "a=b<c" becomes Equals(a,
				// Less(b, c)).
				IExpNode rightPart = ParseRelationExpression();
				if (rightPart is ExpNodeInvalid)
					return rightPart;
				if (rightPart != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = string.Empty;
						if (IsConst(actualExpressionUnit, GrammarSymbolType.Equals))
							functionName = "Equals";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.NotEquals))
							functionName = "NotEquals";

						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{
						leftExpression.Dispose();
						rightPart.Dispose();
					}

					// Returns without looking for a further equality operator, so a chain stops
					// after the first comparison and the rest is left for the outer levels.
					return expressionNode;
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseRelationExpression()
		{
			IExpNode additionExpressionNode = ParseAdditionExpression();
			if (additionExpressionNode is ExpNodeInvalid)
				return additionExpressionNode;

			return ParseRelationOperatorExpression(additionExpressionNode);
		}

		/// <summary>
		/// Handles &gt;=, &gt;, &lt;= and &lt;; the four symbols are told apart by their grammar
		/// symbol type, not by their text.
		/// </summary>
		private IExpNode ParseRelationOperatorExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
			{
				myPos = memPos;
				return leftExpression;
			}

			if (IsConst(actualExpressionUnit, GrammarSymbolType.GreaterEquals) ||
				IsConst(actualExpressionUnit, GrammarSymbolType.Greater) ||
				IsConst(actualExpressionUnit, GrammarSymbolType.LessEquals) ||
				IsConst(actualExpressionUnit, GrammarSymbolType.Less))
			{
				// The right operand recurses into this same level, so "a<b<c" becomes Less(a,
				// Less(b, c)).
				IExpNode rightPart = ParseRelationExpression();
				if (rightPart is ExpNodeInvalid)
					return rightPart;
				if (rightPart != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = string.Empty;
						if (IsConst(actualExpressionUnit, GrammarSymbolType.GreaterEquals))
							functionName = "GreaterEquals";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.Greater))
							functionName = "Greater";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.LessEquals))
							functionName = "LessEquals";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.Less))
							functionName = "Less";

						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{
						leftExpression.Dispose();
						rightPart.Dispose();
					}
					// After a comparison is built, parsing goes on with any "+" or "-" that
					// follows, using the comparison node as the left operand.
					return ParseAdditionListExpression(expressionNode);
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseAdditionExpression()
		{
			IExpNode multiplicationExpressionNode = ParseMultiplicationExpression();
			if (multiplicationExpressionNode is ExpNodeInvalid)
				return multiplicationExpressionNode;

			return ParseAdditionListExpression(multiplicationExpressionNode);
		}

		/// <summary>
		/// Running out of units returns the left operand without restoring the cursor; the cursor
		/// has already moved past the end, where only null can be read.
		/// </summary>
		private IExpNode ParseAdditionListExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return leftExpression;

			if (IsConst(actualExpressionUnit, GrammarSymbolType.Plus) || IsConst(actualExpressionUnit, GrammarSymbolType.Minus))
			{
				// The right operand is parsed at multiplication level, so "a+b*c" becomes Add(a,
				// Multiply(b, c)).
				IExpNode rightPart = ParseMultiplicationExpression();
				if (rightPart is ExpNodeInvalid)
					return rightPart;
				if (rightPart != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + rightPart.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = string.Empty;
						// Both operators share this code; the symbol type picks the registry name,
						// "Add" or "Substract".
						if (IsConst(actualExpressionUnit, GrammarSymbolType.Plus))
							functionName = "Add";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.Minus))
							functionName = "Substract";

						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, rightPart });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{						
						leftExpression.Dispose();
						rightPart.Dispose();
					}
					// The recursion makes the operators left-associative: "a-b-c" becomes
					// Substract(Substract(a, b), c).
					return ParseAdditionListExpression(expressionNode);
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseMultiplicationExpression()
		{
			IExpNode unaryExpressionNode = ParseUnaryExpression();
			if (unaryExpressionNode is ExpNodeInvalid)
				return unaryExpressionNode;

			return ParseMultiplicationListExpression(unaryExpressionNode);
		}

		/// <summary>
		/// Works like the addition list but with "*" and "/", and each right operand is a unary
		/// expression.
		/// </summary>
		private IExpNode ParseMultiplicationListExpression(IExpNode leftExpression)
		{
			if (leftExpression == null)
				return null;

			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return leftExpression;

			if (IsConst(actualExpressionUnit, GrammarSymbolType.Multiply) || IsConst(actualExpressionUnit, GrammarSymbolType.Divide))
			{
				// Multiply or divide
				IExpNode unaryExpressionNode = ParseUnaryExpression();
				if (unaryExpressionNode is ExpNodeInvalid)
					return unaryExpressionNode;
				if (unaryExpressionNode != null)
				{
					string expDefinition = leftExpression.Definition + actualExpressionUnit.Definition + unaryExpressionNode.Definition;
					IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expDefinition);
					if (expressionNode == null)
					{
						string functionName = string.Empty;
						if (IsConst(actualExpressionUnit, GrammarSymbolType.Multiply))
							functionName = "Multiply";
						else if (IsConst(actualExpressionUnit, GrammarSymbolType.Divide))
							functionName = "Divide";

						IExpFunction function = myParentFactory.Functions.Get(functionName);
						if (function != null)
						{
							expressionNode = function.Create(new IExpNode[] { leftExpression, unaryExpressionNode });
							expressionNode.Definition = expDefinition;
							if (expressionNode is ExpNode)
								expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
						}
						else
							return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
					}
					else
					{
						leftExpression.Dispose();
						unaryExpressionNode.Dispose();
					}
					// The recursion makes the operators left-associative: "a/b*c" becomes
					// Multiply(Divide(a, b), c).
					return ParseMultiplicationListExpression(expressionNode);
				}
			}
			myPos = memPos;
			return leftExpression;
		}

		private IExpNode ParseUnaryExpression()
		{
			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return null;

			// A prefix "+", "-" or "not" applies to another unary expression, so prefixes can
			// stack.
			if (IsConst(actualExpressionUnit, GrammarSymbolType.Plus) || IsConst(actualExpressionUnit, GrammarSymbolType.Minus)
				|| IsConst(actualExpressionUnit, GrammarSymbolType.Not))
			{
				// Recursing on the operand lets "--x" become UnaryMinus(UnaryMinus(x)), with
				// definitions "-x" and then "--x".
				IExpNode factorNode = ParseUnaryExpression();
				if (factorNode is ExpNodeInvalid)
					return factorNode;
				// A prefix with no operand after it makes this level return null.
				if (factorNode == null)
					return null;

				string expressionDefinition = actualExpressionUnit.Definition + factorNode.Definition;
				IExpNode expressionNode = myParentFactory.NodeManager.GetExpressionNode(expressionDefinition);
				if (expressionNode == null)
				{
					// Create unary operation
					string functionName = string.Empty;
					if (IsConst(actualExpressionUnit, GrammarSymbolType.Plus))
						functionName = "UnaryPlus";
					else if (IsConst(actualExpressionUnit, GrammarSymbolType.Minus))
						functionName = "UnaryMinus";
					else if (IsConst(actualExpressionUnit, GrammarSymbolType.Not))
						functionName = "Not";

					IExpFunction function = myParentFactory.Functions.Get(functionName);
					if (function != null)
					{
						expressionNode = function.Create(new IExpNode[] { factorNode });
						expressionNode.Definition = expressionDefinition;
						if (expressionNode is ExpNode)
							expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
					}
					else
						return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = actualExpressionUnit.Definition };
				}
				else
					factorNode.Dispose();

				return expressionNode;
			}
			// The unit read is not a prefix operator, so the cursor is rewound and the same unit
			// is read again as a factor.
			myPos = memPos;
			return ParseFactorExpression();
		}

		private IExpNode ParseFactorExpression()
		{
			IExpNode expressionNode;
			int memPos = myPos;
			var actualExpressionUnit = GetNextExpressionUnit();
			if (actualExpressionUnit == null)
				return null;

			// A parenthesized group is parsed as a full expression, starting again from the lowest
			// level.
			if(IsConst(actualExpressionUnit, GrammarSymbolType.OpenParenthesis))
			{
				expressionNode = ParseExpression();
				if (expressionNode is ExpNodeInvalid)
					return expressionNode;
				else if (expressionNode != null)
				{
					actualExpressionUnit = GetNextExpressionUnit();
					// The group's node is returned as it is, so the parentheses are not part of
					// its definition: "(a+b)" shares the cache key "a+b".
					if (IsConst(actualExpressionUnit, GrammarSymbolType.ClosedParenthesis))
						return expressionNode;
					else if (actualExpressionUnit is ExpUnitEnd)
						return new ExpNodeInvalid { ErrorMessage = "Missing )" };
					else
						return new ExpNodeInvalid { ErrorMessage = "Invalid Expression", Definition = actualExpressionUnit.Definition };
				}
				else
					return new ExpNodeInvalid { Definition = actualExpressionUnit.Definition, ErrorMessage = "Invalid expression" };
			}

			if (actualExpressionUnit is ExpUnitFunction)
			{
				var unparsedParameters = (actualExpressionUnit as ExpUnitFunction).Parameters.ToList();				
			}

			//Before creating a new expression check if existing with the same identifier can be returned.
			//This provide optimization and avoiding creating the same expressions over and over.
			expressionNode = myParentFactory.NodeManager.GetExpressionNode(actualExpressionUnit.Definition);
			// A cached node is returned directly. This happens before any per-kind handling, so
			// for a function unit its parameters are not built again.
			if (expressionNode != null) return expressionNode;

			if (actualExpressionUnit is ExpUnitEmpty)
			{
				expressionNode = new ExpNodeEmpty { Definition = actualExpressionUnit.Definition };
				expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNodeEmpty);
				return expressionNode;
			}

			if (actualExpressionUnit is ExpUnitName)
			{
				expressionNode = new ExpNodeName((actualExpressionUnit as ExpUnitName).Name) { Definition = actualExpressionUnit.Definition };
				expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNodeName);
				return expressionNode;
			}

			// An unfinished unit becomes a name node built from its full raw text.
			if (actualExpressionUnit is ExpUnitUnfinished)
			{
				expressionNode = new ExpNodeName((actualExpressionUnit as ExpUnitUnfinished).Definition);
				(actualExpressionUnit as ExpUnitUnfinished).Name = (actualExpressionUnit as ExpUnitUnfinished).Definition.Trim(new char[] { '\'' });
				expressionNode.Definition = actualExpressionUnit.Definition;
				expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNodeName);
				return expressionNode;
			}

			if (actualExpressionUnit is ExpUnitFunction)
			{
				var funcExpUnit = actualExpressionUnit as ExpUnitFunction;
				var unparsedParameters = funcExpUnit.Parameters.ToList();
				// Function nodes are built with their arguments through CreateFunctionNode; an
				// invalid argument comes back as an ExpNodeInvalid, which is not an ExpNode and so
				// is not wrapped in a proxy.
				expressionNode = CreateFunctionNode(funcExpUnit);
				expressionNode.Definition = actualExpressionUnit.Definition;
				if (expressionNode is ExpNode)
					expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNode);
				return expressionNode;
			}

			if (actualExpressionUnit is ExpUnitNumeric)
			{
				expressionNode = new ExpNodeConst((actualExpressionUnit as ExpUnitNumeric).Value) { Definition = actualExpressionUnit.Definition };
				expressionNode = myParentFactory.NodeManager.CreateProxyExpressionNode(expressionNode as ExpNodeConst);
				return expressionNode;
			}

			// A unit kind that cannot start a factor is left unread and null is returned, and each
			// level above treats that as "no operand".
			myPos = memPos;
			return null;
		}

		/// <summary>
		/// Looks up the function by the unit's Name and builds one node for each parameter
		/// position, keeping the parameters in order. Unknown functions, and a null result from
		/// Create, are both reported as "Function doesn't exist".
		/// </summary>
		private IExpNode CreateFunctionNode(ExpUnitFunction functionExpressionUnit)
		{
			string functionName = functionExpressionUnit.Name;
			int parCount = functionExpressionUnit.Parameters.Count();

			IExpFunction function = myParentFactory.Functions.Get(functionName);
			if (function != null)
			{
				List<ExpUnit> lParameters = functionExpressionUnit.Parameters.ToList();
				IExpNode[] parameters = new IExpNode[lParameters.Count];

				for (int functionIndex = 0; functionIndex < lParameters.Count; functionIndex++)
				{
					ExpUnit param = lParameters[functionIndex];
					if (param is ExpUnitRoot)
					{
						// A nested root gets its own builder because this builder's myFormulas and
						// myPos are still in use for the outer formula.
						ExpBuilder eb = new ExpBuilder(myParentFactory);
						var rootNode = eb.BuildExpression(param as ExpUnitRoot);
						// The first argument that fails to build ends the whole call with that
						// argument's invalid node.
						if (rootNode is ExpNodeInvalid)
							return rootNode;
						parameters.SetValue(rootNode, functionIndex);
					}
					else if (param is ExpUnitEmpty)
					{
						// An empty argument gets a fresh ExpNodeEmpty, which is not looked up in
						// the node manager or wrapped in a proxy.
						parameters.SetValue(new ExpNodeEmpty(), functionIndex);
					}
					else if (param is ExpUnitInvalid)
						return new ExpNodeInvalid { ErrorMessage = "Invalid Parameter", Definition = param.Definition };
				}

				// Parameter kinds other than root, empty or invalid leave their array slot null
				// when the array is passed to Create.
				IExpNode funcNode = function.Create(parameters);
				if (funcNode != null)
				{
					funcNode.Definition = functionExpressionUnit.Definition;
					return funcNode;
				}
			}
			return new ExpNodeInvalid { ErrorMessage = "Function doesn't exist", Definition = functionExpressionUnit.Definition };
		}
		#endregion
	}
}
