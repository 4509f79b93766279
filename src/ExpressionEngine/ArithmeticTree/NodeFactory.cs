/*
 * Turns parsed spreadsheet-style formulas into shared node trees. The parse tree is walked
 * recursively: each term picks an IFunction from the engine or a constant function and builds its
 * arguments from child parse nodes, each argument wrapped as an Expression. Nodes are keyed by a
 * creation string made from the function name and the arguments' creation strings, and
 * GetOrCreateNode looks that key up in NodeContainer under a lock, so identical sub-formulas share
 * one node. The public CreateProxyNode overloads wrap the resulting node in an Expression that
 * callers hold.
 */
using System.Linq;
using System.Collections.Generic;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Expressions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using Irony.Parsing;
using XLParser;

namespace ExpressionEngine.ArithmeticTree
{
	internal static class NodeFactory
	{
		#region Static fields and constants

		/// <summary>
		/// Shared read-only argument list for leaves such as constants and named ranges; their
		/// creation strings end in "()".
		/// </summary>
		private static readonly IList<INode> _emptyList = new System.Collections.Generic.List<INode>().AsReadOnly();

		/// <summary>
		/// Guards the lookup and registration of a node, so threads building the same formula at once share one node.
		/// </summary>
		private static readonly object _syncObj = new object();

		#endregion

		#region CreateProxyNode

		public static INValue CreateProxyNode(IFunction function, IList<INode> arguments)
		{
			var creationString = GenerateCreationString(function, arguments);

			// When a node with this creation string already exists, it is returned and this
			// function and these arguments are not used.
			var node = GetOrCreateNode(creationString, function, arguments);

			return new Expression(node, creationString);
		}

		public static INValue CreateProxyNode(string expression, IExpressionEngine engine)
		{
			var parseTree = engine.Parse(expression);
			// Text that does not parse yields a constant NULL node instead of an error.
			if (parseTree == null)
			{
				return CreateProxyNode(FunctionFactory.CreateConstantFunction(NULL.Instance), _emptyList);
			}

			return CreateProxyNode(parseTree.Root, parseTree.SourceText, engine);
		}

		public static INValue CreateProxyNode(ParseTreeNode parseTreeNode, string creationString,
			IExpressionEngine engine)
		{
			var node = CreateNode(parseTreeNode, engine);
			return new Expression(node, creationString);
		}

		#region CreateNode

		private static INode CreateNode(string expression, IExpressionEngine engine)
		{
			var parseTree = engine.Parse(expression);
			if (parseTree == null)
			{
				return GetOrCreateNode(FunctionFactory.CreateConstantFunction(NULL.Instance), _emptyList);
			}

			return CreateNode(parseTree.Root, engine);
		}

		private static INode CreateNode(ParseTreeNode parseTreeNode, IExpressionEngine engine)
		{
			IFunction function;
			IList<INode> arguments = null;
			try
			{
				parseTreeNode = ExcelFormulaParser.SkipFormula(parseTreeNode);
				var termName = parseTreeNode.GetTermName();

				// A Reference term is unwrapped to its first child before the switch; a Reference
				// still present after that is handled by the recursive case below.
				if (ExcelFormulaParser.Is(parseTreeNode, "Reference"))
				{
					parseTreeNode = parseTreeNode.ChildNodes[0];
				}

				termName = parseTreeNode.GetTermName();
				switch (termName)
				{
					case "FunctionCall":
					case "UDFunctionCall":
						function = engine.GetFunction(ExcelFormulaParser.GetFunction(parseTreeNode),
							ExcelFormulaParser.IsBinaryOperation(parseTreeNode));
						arguments = new System.Collections.Generic.List<INode>();
						foreach (var argument in ExcelFormulaParser.GetFunctionArguments(parseTreeNode))
						{
							// Each argument becomes its own Expression wrapper with no creation
							// string, so the wrapper reports the node's creation string instead.
							arguments.Add((INode) CreateProxyNode(argument.ChildNodes[0], null, engine));
						}

						break;
					// Example: for a parse node with children [left, op, right], the arguments are
					// left, right and a constant string holding op's term name, in that order,
					// passed to ElementAt.
					case "ReferenceFunctionCall":
						function = engine.GetFunction(ElementAt.ID);
						arguments = new System.Collections.Generic.List<INode>(3);
						arguments.Add((INode) CreateProxyNode(parseTreeNode.ChildNodes[0], null, engine));
						arguments.Add((INode) CreateProxyNode(parseTreeNode.ChildNodes[2], null, engine));
						arguments.Add((INode) CreateProxyNode(
							FunctionFactory.CreateConstantFunction(parseTreeNode.ChildNodes[1].GetTermName()
								.ToStringParameter()), _emptyList));
						break;
					case "Constant":
						function = FunctionFactory.CreateConstantFunction(parseTreeNode.FindToken().Value.ToParameter());
						arguments = _emptyList;
						break;
					case "StructureReference":
						var reference = parseTreeNode.FindToken().ValueString;
						// Bracket stripping: ["x+1"] has 7 characters and Substring(2, 3) gives
						// x+1, while [x] gives x; the inner text is then parsed as a new
						// expression.
						if (reference.StartsWith("[\"") && reference.EndsWith("\"]"))
						{
							reference = reference.Substring(2, reference.Length - 4);
						}
						else if (reference.StartsWith("[") && reference.EndsWith("]"))
						{
							reference = reference.Substring(1, reference.Length - 2);
						}

						return CreateNode(reference, engine);
					case "NamedRange":
						var item = parseTreeNode.FindToken().ValueString;
						// A named range must match a function registered with the engine.
						function = engine.GetFunction(item);
						if (function == null)
						{
							throw new CreationNodeEEException(string.Format("Not supported token \"{0}\".", item),
								null);
						}

						arguments = _emptyList;
						break;
					case "Cell":
						// The function named Cell gets one constant argument, the cell's token
						// text.
						function = engine.GetFunction(termName);
						arguments = new System.Collections.Generic.List<INode>
						{
							(INode) CreateProxyNode(
								FunctionFactory.CreateConstantFunction(parseTreeNode.FindTokenAndGetText()
									.ToStringParameter()), _emptyList)
						};
						break;
					case "EmptyArgumentToken":
					case "EmptyArgument":
						return CreateProxyNode(FunctionFactory.CreateConstantFunction(NULL.Instance), _emptyList);
					case "Formula":
					case "Reference":
						return CreateNode(parseTreeNode.ChildNodes[0], engine);
					default:
						throw new CreationNodeEEException(string.Format("Not supported term \"{0}\".", parseTreeNode),
							null);
				}

				// The message names the function when the parser can give a name, and otherwise
				// falls back to the parse node itself, with the lookup failure as inner exception.
				if (function == null)
				{
					string funcName = null; 
					try
					{
						funcName = ExcelFormulaParser.GetFunction(parseTreeNode);
					}
					catch (System.Exception e)
					{
						throw new CreationNodeEEException(string.Format("Not supported function \"{0}\".", parseTreeNode),
							e);
					}

					throw new CreationNodeEEException(string.Format("Not supported function \"{0}\".", funcName),
						null);
				}

				return GetOrCreateNode(function, arguments);
			}
			catch
			{
				// Any failure, including an unknown function, releases one reference on each
				// argument built so far before the exception propagates.
				if (arguments != null)
				{
					foreach (var bug in arguments)
					{
						bug.DecrementReferenceCounter();
					}
				}

				throw;
			}
		}

		#endregion

		#endregion

		#region Private static methods

		private static string GenerateCreationString(IFunction function, IEnumerable<INode> arguments)
		{
			// Example: function F with arguments whose creation strings are a and b gives F(a,b);
			// null or empty arguments give F().
			return $"{function.Name}({(arguments != null ? string.Join(",", arguments.Select(it => it.CreationString)) : string.Empty)})";
		}

		private static INode GetOrCreateNode(IFunction function, IList<INode> arguments)
		{
			var creationString = GenerateCreationString(function, arguments);
			return GetOrCreateNode(creationString, function, arguments);
		}

		private static INode GetOrCreateNode(string creationString, IFunction function, IList<INode> arguments)
		{
			// Lookup and registration form one step under the lock, so two threads building the
			// same creation string get the same node.
			lock (_syncObj)
			{
				var node = NodeContainer.Instance.TryGetNode(creationString);
				if (node == null)
				{
					node = function.CreateNode(creationString, arguments);
					NodeContainer.Instance.Register(node);
				}

				return node;
			}
		}

		#endregion
	}
}
