/*
 * Parses an expression string into either its result type or its evaluated value, by recursive
 * descent over tokens from ExpressionLexer. ParserImpl holds each grammar level twice: a
 * Read...Type method that resolves every operator to a Function and takes its return type, and a
 * Read...Object method that calls that Function on real operands. Operators, indexing, date ranges
 * and brace blocks are all looked up by name and argument types in the current FunctionFinder,
 * which aggregation modifiers temporarily replace. On failure, partially built operands go to the
 * free callback before the exception propagates, and leftover input after the top level is
 * rejected.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Text;
using System.Reflection;

using CommonUtility;
using DalleZo.Utility;



namespace DalleZo.Avalanche.Expressions
{
	/// <summary>
	/// Parses all or part of an expression according to the following grammar.
	/// Returns the type of the resulting expression or throws an excpetion 
	/// if the expression does not obey the grammar.
	///  
	/// TOP_LEVEL := LOGICAL ("|" LOGICAL)*
	/// LOGICAL  := LEVEL00 (("AND" | "OR") LEVEL00)*
	/// LEVEL00  := LEVEL0  ("," LEVEL0)*
	/// LEVEL0   := COMPARISON (("<=" | ">=" | "<" | ">" | "=") COMPARISON)*
	/// COMPARISON := PLUSMINUS (('+' | '-') PLUSMINUS)* 
	/// PLUSMINUS := LEVEL1 (('*' | '/') LEVEL1)*
	/// LEVEL1    := LEVEL2 ('^' LEVEL2)*
	/// LEVEL2    := LEVEL3 | ('-' | '+') LEVEL3
	/// LEVEL3    := LEVEL4 | "NOT" LEVEL4
	/// LEVEL4    := LEVEL5 ('.' LEVEL5)*
	/// LEVEL5    := LEVEL55 '[' Integer ']'
	/// LEVEL55   := '{' LEVEL56 AggregationParameters ('}' | '/' FixedConstituents '/' ContractRange '/') Aggregation
	///            | LEVEL56
	/// LEVEL56   := '(' LEVEL0 ')' | LEVEL6
	/// FUNATION  :=((ident | oper) '(' [LEVEL0] (',' LEVEL0)* ')') 
	/// LEVEL6    := Number 
	///            | FUNCTION
	///            | ('('  LEVEL0 ')')
	///            | ('GROUPBY' ident LEVEL0 (',' LEVEL0)*')' )
	/// 
	/// The additional distinction between identifiers and operator identifiers is that
	/// the latter can be looked up using the '<data source>::<operator name>' syntax.
	/// </summary>
	public class ExpressionParser
	{

		/// <summary>
		/// Parses the given expression, without evaluating it - just figuring out the type.
		/// </summary>
		/// <param name="expression">The expression that is to be parsed</param>
		/// <param name="symbolValidityChecker">Object that checks whether identifiers are 
		/// valid symbols.</param>
		/// <param name="functionFinder">FunctionFinder used to look up functions.</param>
		/// <returns>The type of the resulting expression.</returns>
		public static Type GetExpressionType(string expression, SymbolValidityChecker symbolValidityChecker,
			FunctionFinder functionFinder)
		{
			ExpressionLexer lexer = ExpressionLexer.Create(expression, symbolValidityChecker);

			// Type checking builds no intermediate objects, so the no-op callback is passed as the
			// free function.
			ParserImpl impl = new ParserImpl(lexer, functionFinder, new FreeObjectFunction(DontDoAnything));
			Type t = impl.GetExpressionType();
			
			// Input left after a complete expression is an error; for "1 2" the message reads
			// "Number 2 does not make sense here." with the position of the 2.
			if (!(lexer.Current is EofToken))
			{
				TokenDoesntMakeSense(lexer.Current);
			}

			return t;
		}

		/// <summary>
		/// No-op free callback for callers with nothing to release: GetExpressionType and the
		/// four-argument GetExpressionResult pass it.
		/// </summary>
		private static void DontDoAnything(object o)
		{
		}

		/// <summary>
		/// Parsing state for one expression: the lexer, whose Current token is the single token of
		/// lookahead, the function finder used for every name lookup, and the callback that
		/// releases intermediate results. Every grammar level has a Type method and an Object
		/// method that must consume the same tokens in the same order; a syntax change made to only
		/// one of them makes type checking accept what evaluation rejects, or the reverse.
		/// </summary>
		private class ParserImpl
		{
			public ParserImpl(ExpressionLexer lexer, FunctionFinder functionFinder, FreeObjectFunction freeObjectFunction)
			{
				Param.NotNull(lexer, functionFinder, freeObjectFunction);
				myLexer = lexer;
				myFunctionFinder = functionFinder;
				myFreeObjectFunction = freeObjectFunction;
			}

			/// <summary>
			/// Called after the top level returns; any token other than end of input means the
			/// grammar stopped early, for example at an unmatched ')'.
			/// </summary>
			private void ThrowIfNotEof()
			{
				if (!(myLexer.Current is EofToken))
				{
					TokenDoesntMakeSense(myLexer.Current);
				}
			}

			/// <summary>
			/// Type mode: each operator is resolved to a Function but only its return type is read,
			/// so no operator function runs here.
			/// </summary>
			public Type GetExpressionType()
			{
				Type result = ReadTopLevelType();
				ThrowIfNotEof();
				return result;
			}

			/// <summary>
			/// If trailing tokens remain, the finished result is released through the free callback
			/// before the exception is rethrown, so the caller gets either a complete value or an
			/// exception.
			/// </summary>
			public object GetExpressionResult(bool fullCreation)
			{
				object result = ReadTopLevelObject(fullCreation);
				
				try
				{
					ThrowIfNotEof();
				}
				catch
				{
					myFreeObjectFunction.Invoke(result);
					throw;
				}

				return result;
			}

			/// <summary>
			/// Joins logical-level operands with ',' from left to right, resolving each comma as a
			/// two-argument function named ","; "a, b, c" therefore resolves ","(","(a, b), c).
			/// </summary>
			private Type ReadLevel00Type()
			{
				Type result = ReadLogicalType();
				while (IsNext(','))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLogicalType();
					Function f = FindFunction(token.Value.ToString(), result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			/// <summary>
			/// If the right operand throws, the left result is freed before rethrowing; once both
			/// operands exist, Call owns freeing them if the function fails.
			/// </summary>
			private object ReadLevel00Object(bool fullCreation)
			{
				object result = ReadLogicalObject(fullCreation);
				while (IsNext(','))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLogicalObject(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value.ToString(), result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// Outermost level: '|' binds loosest, so "a, b | c" resolves "|"(","(a, b), c), with
			/// chained bars folded left to right.
			/// </summary>
			private Type ReadTopLevelType()
			{
				Type result = ReadLevel00Type();
				while (IsNext('|'))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLevel00Type();
					Function f = FindFunction(token.Value.ToString(), result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			/// <summary>
			/// Same cleanup contract as the comma level: the left value is freed only while the
			/// right one is still being parsed.
			/// </summary>
			private object ReadTopLevelObject(bool fullCreation)
			{
				object result = ReadLevel00Object(fullCreation);
				while (IsNext('|'))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLevel00Object(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value.ToString(), result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// AND and OR share one precedence and fold left to right, so "a OR b AND c" resolves
			/// AND(OR(a, b), c). The keyword is matched case-insensitively but looked up
			/// upper-cased with the invariant culture, so "and" finds the function named "AND".
			/// </summary>
			private Type ReadLogicalType()
			{
				Type result = ReadUnaryLogicalType();
				while (IsNextOperatorIdentifier("AND") || IsNextOperatorIdentifier("OR")) 
				{
					IdentifierToken token = ReadNextOperatorIdentifier();
					Type right = ReadUnaryLogicalType();
					Function f = FindFunction(token.Value.ToUpper(CultureInfo.InvariantCulture), result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			private object ReadLogicalObject(bool fullCreation)
			{
				object result = ReadUnaryLogicalObject(fullCreation);
				while (IsNextOperatorIdentifier("AND") || IsNextOperatorIdentifier("OR"))
				{
					IdentifierToken token = ReadNextOperatorIdentifier();
					object right;
					try
					{
						right = ReadUnaryLogicalObject(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value.ToUpper(CultureInfo.InvariantCulture), result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// NOT takes a whole comparison as its operand, so "NOT a = b" resolves NOT("="(a, b)).
			/// Only one NOT is consumed at this point.
			/// </summary>
			private Type ReadUnaryLogicalType()
			{
				if (IsNextOperatorIdentifier("NOT"))
				{
					IdentifierToken token = ReadNextOperatorIdentifier();
					Type left = ReadComparisonType();
					Function f = FindFunction(token.Value.ToUpper(CultureInfo.InvariantCulture), left, token.Position);
					left = f.GetReturnType();
					return left;
				}
				return ReadComparisonType();
			}

			/// <summary>
			/// No try block is needed: there is a single operand, and Call frees it if the NOT
			/// function fails.
			/// </summary>
			private object ReadUnaryLogicalObject(bool fullCreation)
			{
				if (IsNextOperatorIdentifier("NOT"))
				{
					IdentifierToken token = ReadNextOperatorIdentifier();
					object left = ReadComparisonObject(fullCreation);
					Function f = FindFunction(token.Value.ToUpper(CultureInfo.InvariantCulture), left.GetType(), token.Position);
					left = Call(f, new object[] { left }, token.Position);
					return left;
				}
				return ReadComparisonObject(fullCreation);
			}

			/// <summary>
			/// Comparison operators arrive as OperatorToken values whose text is the function name;
			/// they fold left to right, so "a &lt; b &lt; c" compares the result of "a &lt; b" with
			/// c.
			/// </summary>
			private Type ReadComparisonType()
			{
				Type result = ReadPlusMinusType();
				while (
					IsNextOperator("=") ||
					IsNextOperator(">") ||
					IsNextOperator("<") ||
					IsNextOperator(">=") ||
					IsNextOperator("<=")
					)
				{
					OperatorToken token = ReadNextOperator();
					Type right = ReadPlusMinusType();
					Function f = FindFunction(token.Value, result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			/// <summary>
			/// The left operand is freed only while the right one is being parsed; afterwards Call
			/// handles cleanup.
			/// </summary>
			private object ReadComparisonObject(bool fullCreation)
			{
				object result = ReadPlusMinusObject(fullCreation);
				while (
					IsNextOperator("=") ||
					IsNextOperator(">") ||
					IsNextOperator("<") ||
					IsNextOperator(">=") ||
					IsNextOperator("<=")
					)
				{
					OperatorToken token = ReadNextOperator();
					object right;
					try
					{
						right = ReadPlusMinusObject(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value, result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// '+' and '-' fold left to right and bind looser than '*' and '/': "8 - 3 - 2"
			/// resolves "-"("-"(8, 3), 2) and "1 + 2 * 3" resolves "+"(1, "*"(2, 3)).
			/// </summary>
			private Type ReadPlusMinusType()
			{
				Type result = ReadLevel1Type();
				while (IsNext('+') || IsNext('-'))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLevel1Type();
					Function f = FindFunction(token.Value.ToString(), result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			private object ReadPlusMinusObject(bool fullCreation)
			{
				object result = ReadLevel1Object(fullCreation);
				while (IsNext('+') || IsNext('-'))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLevel1Object(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value.ToString(), result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// Runs a resolved function on boxed arguments. Any exception releases every argument
			/// through the free callback and is rethrown as an ExpressionException at pos, so
			/// callers must not free those arguments again.
			/// </summary>
			private object Call(Function f, object[] parameters, InputPosition pos)
			{
				try
				{
					return f.Call(parameters);
				}
				catch (Exception e)
				{
					foreach (object param in parameters)
					{
						myFreeObjectFunction.Invoke(param);
					}
					// When the failure surfaces as a TargetInvocationException, its inner
					// exception's message is reported instead of the wrapper's.
					if (e is TargetInvocationException)
					{
						e = ((TargetInvocationException)e).InnerException;
					}
					throw new ExpressionException(e.Message, pos);
				}
			}

			/// <summary>
			/// '*' and '/' fold left to right, each resolved as a two-argument function named by
			/// the character.
			/// </summary>
			private Type ReadLevel1Type()
			{
				Type result = ReadLevel2Type();
				while (IsNext('*') || IsNext('/'))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLevel2Type();
					Function f = FindFunction(token.Value.ToString(), result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			private object ReadLevel1Object(bool fullCreation)
			{
				object result = ReadLevel2Object(fullCreation);
				while (IsNext('*') || IsNext('/'))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLevel2Object(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(token.Value.ToString(), result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// The right operand is parsed by recursing into this level, which makes '^' right
			/// associative: "2 ^ 3 ^ 2" resolves "^"(2, "^"(3, 2)). Since the recursion consumes
			/// every later '^', the loop body runs at most once per call.
			/// </summary>
			private Type ReadLevel2Type()
			{
				Type result = ReadLevel3Type();
				while (IsNext('^'))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLevel2Type();
					Function f = FindFunction("^", result, right, token.Position);
					result = f.GetReturnType();
				}
				return result;
			}

			/// <summary>
			/// Same right-associative recursion as the type version; the left value is freed if the
			/// nested right side fails to parse.
			/// </summary>
			private object ReadLevel2Object(bool fullCreation)
			{
				object result = ReadLevel3Object(fullCreation);
				while (IsNext('^'))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLevel2Object(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction("^", result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				return result;
			}

			/// <summary>
			/// Unary '+' and '-' recurse, so signs may repeat ("--x" resolves "-"("-"(x))), and
			/// they bind tighter than '^': "-2 ^ 2" resolves "^"("-"(2), 2). Each sign is looked up
			/// as a one-argument function named by the character.
			/// </summary>
			private Type ReadLevel3Type()
			{
				if (IsNext('-') || IsNext('+'))
				{
					CharToken token = ReadNextChar();
					Type left = ReadLevel3Type();
					Function f = FindFunction(token.Value.ToString(), left, token.Position);
					return f.GetReturnType();
				}
				return ReadLevel4Type();
			}

			private object ReadLevel3Object(bool fullCreation)
			{
				if (IsNext('-') || IsNext('+'))
				{
					CharToken token = ReadNextChar();
					object left = ReadLevel3Object(fullCreation);
					Function f = FindFunction(token.Value.ToString(), left.GetType(), token.Position);
					left = Call(f, new object[] { left }, token.Position);
					return left;
				}
				return ReadLevel4Object(fullCreation);
			}

			/// <summary>
			/// Folds a '.' chain left to right, then accepts one optional suffix "(n)" where n must
			/// be an integer literal, looked up through the two-argument "()" function on (left
			/// type, int). "x.y(3)" resolves "()"("."(x, y), 3); a missing "()" overload reports
			/// the '(' token.
			/// </summary>
			private Type ReadLevel4Type()
			{
				Type result = ReadLevel5Type();
				while (IsNext('.'))
				{
					CharToken token = ReadNextChar();
					Type right = ReadLevel5Type();
					Function f = FindFunction(".", result, right, token.Position);
					result = f.GetReturnType();
				}
				if(IsNext('('))
				{
					CharToken token = ReadNextChar();

					LexerToken myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer", myToken.Position);
					}

					ReadExpected(')');
					Function f = FindFunctionIfItExists("()", new Type[] { result, typeof(int) }, token.Position);
					if (f != null)
					{
						return f.GetReturnType();
					}

					TokenDoesntMakeSense(token);
				}
				return result;
			}

			private object ReadLevel4Object(bool fullCreation)
			{
				object result = ReadLevel5Object(fullCreation);
				while (IsNext('.'))
				{
					CharToken token = ReadNextChar();
					object right;
					try
					{
						right = ReadLevel5Object(fullCreation);
					}
					catch
					{
						myFreeObjectFunction.Invoke(result);
						throw;
					}
					Function f = FindFunction(".", result.GetType(), right.GetType(), token.Position);
					result = Call(f, new object[] { result, right }, token.Position);
				}
				if (IsNext('('))
				{
					CharToken token = ReadNextChar();

					LexerToken myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer", myToken.Position);
					}
					int index = ((IntToken)myToken).Value;
					// Negative literal indices are rejected here, before the closing ')' is read.
					if (index < 0)
					{
						throw new ExpressionException("Expected a non-negative integer", myToken.Position);
					}

					ReadExpected(')');
					Function f = FindFunctionIfItExists("()", new Type[] { result.GetType(), typeof(int) }, token.Position);
					if (f != null)
					{
						result = Call(f, new object[] { result, index }, token.Position);
					}
					else
					{
						TokenDoesntMakeSense(token);
					}
				}
				return result;
			}

			/// <summary>
			/// Handles an optional bracket suffix in three forms: "[i]" looks up "#SR"(type, int),
			/// "[i/m1-m2]" looks up "#SR" with three ints, and "[i/m1/d1-m2/d2]" looks up "#SDR"
			/// with five ints. Each number must be an integer token, but months and days are not
			/// range-checked in this mode.
			/// </summary>
			private Type ReadLevel5Type()
			{
				Type result = ReadLevel55Type();
				if (IsNext('['))
				{
					Function f = null;
					CharToken bToken = ReadNextChar();
					LexerToken myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer", myToken.Position);
					}

					// After the month, a '-' selects the month range and a second '/' selects the
					// day range; anything else reports the '['.
					if (IsNext('/'))
					{
						ReadExpected('/');
						myToken = MoveToNextToken();
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer", myToken.Position);
						}

						if (IsNext('-'))
						{
							// Month range
							ReadExpected('-');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							f = FindFunctionIfItExists("#SR",
								new Type[] { result, typeof(int), typeof(int), typeof(int) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
						}
						else if (IsNext('/'))
						{
							// Day range
							ReadExpected('/');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							ReadExpected('-');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							ReadExpected('/');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							f = FindFunctionIfItExists("#SDR",
								new Type[] { result, typeof(int), typeof(int), typeof(int), typeof(int), typeof(int) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
						}
						else
						{
							TokenDoesntMakeSense(bToken);
						}
					}

					ReadExpected(']');
					// f is still null only for the plain "[i]" form, which is looked up after the
					// closing bracket.
					if (f == null)
					{
						f = FindFunctionIfItExists("#SR", new Type[] { result, typeof(int) }, bToken.Position);
						if (f != null)
						{
							return f.GetReturnType();
						}
						TokenDoesntMakeSense(bToken);
					}
				}
				return result;
			}

			/// <summary>
			/// Evaluating twin of ReadLevel5Type that also range-checks every number and passes the
			/// values to the range function, so "[0/3-5]" calls "#SR"(operand, 0, 3, 5).
			/// </summary>
			private object ReadLevel5Object(bool fullCreation)
			{
				object result = ReadLevel55Object(fullCreation);
				if (IsNext('['))
				{
					Function f = null;
					CharToken bToken = ReadNextChar();
					LexerToken myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer", myToken.Position);
					}
					int index = ((IntToken)myToken).Value;
					if (index < 0)
					{
						throw new ExpressionException("Expected a non-negative integer", myToken.Position);
					}

					if (IsNext('/'))
					{
						ReadExpected('/');
						myToken = MoveToNextToken();
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer", myToken.Position);
						}
						int fromMonth = ((IntToken)myToken).Value;
						// Months must be 1 to 12 in both range forms.
						if ((fromMonth < 1) || (fromMonth > 12))
						{
							throw new ExpressionException("Invalid month", myToken.Position);
						}

						if (IsNext('-'))
						{
							// Month range
							ReadExpected('-');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							int toMonth = ((IntToken)myToken).Value;
							if ((toMonth < 1) || (toMonth > 12))
							{
								throw new ExpressionException("Invalid month", myToken.Position);
							}
							f = FindFunctionIfItExists("#SR",
								new Type[] { result.GetType(), typeof(int), typeof(int), typeof(int) },
								bToken.Position);
							if (f != null)
							{
								result = Call(f, new object[] { result, index, fromMonth, toMonth }, bToken.Position);
							}
							else
							{
								TokenDoesntMakeSense(bToken);
							}
						}
						else if (IsNext('/'))
						{
							// Day range
							ReadExpected('/');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							int fromDay = ((IntToken)myToken).Value;
							// Feb 29 is mapped to 28 in non-leap years before the check, and days
							// are checked against the current year's month length, so
							// "[0/2/29-3/31]" passes in any year and calls "#SDR" with 28 or 29 as
							// the February day.
							fromDay = correctDayForNonLeapYear(fromDay, fromMonth);
							if ((fromDay < 1) || (fromDay > DateTime.DaysInMonth(DateTime.Now.Year, fromMonth)))
							{
								throw new ExpressionException("Invalid day", myToken.Position);
							}

							ReadExpected('-');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							int toMonth = ((IntToken)myToken).Value;
							if ((toMonth < 1) || (toMonth > 12))
							{
								throw new ExpressionException("Invalid month", myToken.Position);
							}

							ReadExpected('/');
							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer", myToken.Position);
							}
							int toDay = ((IntToken)myToken).Value;
							toDay = correctDayForNonLeapYear(toDay, toMonth);
							if ((toDay < 1) || (toDay > DateTime.DaysInMonth(DateTime.Now.Year, toMonth)))
							{
								throw new ExpressionException("Invalid day", myToken.Position);
							}

							f = FindFunctionIfItExists("#SDR",
								new Type[] { result.GetType(), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int) },
								bToken.Position);
							if (f != null)
							{
								result = Call(f, new object[] { result, index, fromMonth, fromDay, toMonth, toDay }, bToken.Position);
							}
							else
							{
								TokenDoesntMakeSense(bToken);
							}
						}
						else
						{
							TokenDoesntMakeSense(bToken);
						}
					}

					ReadExpected(']');
					if (f == null)
					{
						f = FindFunctionIfItExists("#SR", new Type[] { result.GetType(), typeof(int) }, bToken.Position);
						if (f != null)
						{
							result = Call(f, new object[] { result, index }, bToken.Position);
						}
						else
						{
							TokenDoesntMakeSense(bToken);
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Returns 28 for day 29 of month 2 when the current calendar year is not a leap year,
			/// and otherwise returns day unchanged, so the following range check accepts Feb 29
			/// whatever the year.
			/// </summary>
			private int correctDayForNonLeapYear(int day, int month)
			{
				if ((day == 29) && (month == 2))
				{
					if (!DateTime.IsLeapYear(DateTime.Now.Year))
					{
						return 28;
					}
				}
				return day;
			}

			/// <summary>
			/// Per-element suffix inside braces: either an alignment number, or an explicit date
			/// override, with DateTime.MaxValue meaning no override.
			/// </summary>
			private struct AlignmentOrExpDateOverride
			{
				public readonly int Alignment;
				public readonly DateTime ExpDateOverride;

				public AlignmentOrExpDateOverride(int alignment, DateTime expDateOverride)
				{
					Alignment = alignment;
					ExpDateOverride = expDateOverride;
				}
			}
			/// <summary>
			/// Contract number bounds from the root form of a brace block; parseContractRange uses
			/// 0 for a bound that was not written.
			/// </summary>
			private struct ContractRange
			{
				public readonly int MinContractNum;
				public readonly int MaxContractNum;

				public ContractRange(int min, int max)
				{
					MinContractNum = min;
					MaxContractNum = max;
				}
			}

			/// <summary>
			/// Parses an optional ":n" or ":(y/m/d)" after a brace element. ":2" gives alignment 2
			/// with no override, ":(y/m/d)" gives that date with alignment 0, and no colon gives
			/// alignment 0 with DateTime.MaxValue, which callers test to see whether an override
			/// was written.
			/// </summary>
			private AlignmentOrExpDateOverride parseAlignmentOrExpDateOverride()
			{
				int alignment;
				DateTime expDateOverride;
				if (IsNext(':'))
				{
					ReadExpected(':');
					LexerToken myToken = MoveToNextToken();
					if (myToken is IntToken)
					{
						alignment = ((IntToken)myToken).Value;
						expDateOverride = DateTime.MaxValue;
					}
					else if ((myToken is CharToken) && (((CharToken)myToken).Value == '('))
					{
						myToken = MoveToNextToken();
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer year", myToken.Position);
						}
						int year = ((IntToken)myToken).Value;

						ReadExpected('/');

						myToken = MoveToNextToken();
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer month", myToken.Position);
						}
						int month = ((IntToken)myToken).Value;

						ReadExpected('/');

						myToken = MoveToNextToken();
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer day", myToken.Position);
						}
						int day = ((IntToken)myToken).Value;

						ReadExpected(')');
						
						try
						{
							// The DateTime constructor throws for impossible dates such as month
							// 13 or day 31 in April; that becomes "Invalid date" at the position
							// of the day token.
							DateTime dt = new DateTime(year, month, day);
							expDateOverride = dt;
							alignment = 0;  // Actual value is not important
						}
						catch
						{
							throw new ExpressionException("Invalid date", myToken.Position);
						}
					}
					else
					{
						throw new ExpressionException("Expected expiry date alignment or override", myToken.Position);
					}
				}
				else
				{
					alignment = 0;
					expDateOverride = DateTime.MaxValue;
				}

				return new AlignmentOrExpDateOverride(alignment, expDateOverride);
			}
			
			/// <summary>
			/// Parses the optional contract range just before '}'. "3-5" gives (3, 5), "5" gives
			/// (0, 5), "-5" gives (0, 5), "3-" gives (3, 0), and an immediate '}' gives (0, 0);
			/// other tokens throw.
			/// </summary>
			private ContractRange parseContractRange()
			{
				if (!IsNext('}'))
				{
					LexerToken myToken = MoveToNextToken();
					if (myToken is IntToken)
					{
						int first = ((IntToken)myToken).Value;

						if (IsNext('-'))
						{
							ReadExpected('-');
							// The token after '-' is only peeked: when it is not an integer it
							// stays in the lexer for the closing '}' check.
							myToken = myLexer.Current;
							if (myToken is IntToken)
							{
								int second = ((IntToken)myToken).Value;
								MoveToNextToken();
								return new ContractRange(first, second);
							}
							else
							{
								return new ContractRange(first, 0);
							}
						}
						else
						{
							return new ContractRange(0, first);
						}
					}
					else if ((myToken is CharToken) && (((CharToken)myToken).Value == '-'))
					{
						myToken = MoveToNextToken();
						if (myToken is IntToken)
						{
							int max = ((IntToken)myToken).Value;
							return new ContractRange(0, max);
						}
						else
						{
							throw new ExpressionException("Expected contract range", myToken.Position);
						}
					}
					else
					{
						throw new ExpressionException("Expected contract range", myToken.Position);
					}
				}
				else
				{
					return new ContractRange(0, 0);
				}
			}


			/// <summary>
			/// Parses an optional ":y/m/d" date without surrounding parentheses; with no colon it
			/// returns DateTime.MaxValue as the no-date value.
			/// </summary>
			private DateTime parseDateAt()
			{
				if (IsNext(':'))
				{
					ReadExpected(':');

					LexerToken myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer year", myToken.Position);
					}
					int year = ((IntToken)myToken).Value;

					ReadExpected('/');

					myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer month", myToken.Position);
					}
					int month = ((IntToken)myToken).Value;

					ReadExpected('/');

					myToken = MoveToNextToken();
					if (!(myToken is IntToken))
					{
						throw new ExpressionException("Expected an integer day", myToken.Position);
					}
					int day = ((IntToken)myToken).Value;

					try
					{
						return new DateTime(year, month, day);
					}
					catch
					{
						throw new ExpressionException("Invalid date", myToken.Position);
					}
				}
				else
				{
					return DateTime.MaxValue;
				}
			}

			/// <summary>
			/// Result of the trailer after '}': either an absolute date or a relative offset in a
			/// unit, plus an optional aggregation name. The absolute constructor leaves Unit empty
			/// and the relative one always receives "D", "W" or "M" from the parser, so an empty
			/// Unit is what distinguishes the two.
			/// </summary>
			private struct AtDateAndAggregationName
			{
				public readonly DateTime AtDate;
				public readonly string AggregationName;

				public readonly string Unit;
				public readonly int Offset;

				public AtDateAndAggregationName(DateTime atDate, string aggName)
				{
					AtDate = atDate;
					AggregationName = aggName;
					Unit = "";
					Offset = 0;
				}

				public AtDateAndAggregationName(string unit, int offset, string aggName)
				{
					AtDate = DateTime.MaxValue;
					AggregationName = aggName;
					Unit = unit;
					Offset = offset;
				}

				public bool IsAbsolute
				{
					get { return Unit == ""; }
				}

				public bool IsRelative
				{
					get { return Unit != ""; }
				}
			}
			
			/// <summary>
			/// Parses the optional trailer after '}': ':' then an optional "name(" ... ")" around a
			/// date. The date is '-' with an offset and unit D, W or M (relative), "0" or "0 W" for
			/// a zero offset, or "y/m/d" (absolute). With no colon the result is absolute with
			/// DateTime.MaxValue and a null aggregation name.
			/// </summary>
			private AtDateAndAggregationName parseAtDateAndAggregationName()
			{
				if (IsNext(':'))
				{
					ReadExpected(':');

					LexerToken myToken = MoveToNextToken();
					string name = null;
					if (myToken is IdentifierToken)
					{
						name = ((IdentifierToken)myToken).Value;

						ReadExpected('(');

						myToken = MoveToNextToken();
					}

					AtDateAndAggregationName result;
					if (myToken is CharToken)
					{
						// Relative date
						if (((CharToken)myToken).Value != '-')
						{
							throw new ExpressionException(
								"Expected either integer year or '-' followed by offset",
								myToken.Position);
						}
						myToken = MoveToNextToken();
						// After '-' the lexer may deliver either a bare integer with the unit as a
						// separate identifier, or one symbol token holding number and unit
						// together; both shapes are accepted.
						if ((!(myToken is IntToken)) && (!(myToken is SymbolToken)))
						{
							throw new ExpressionException("Expected an integer offset", myToken.Position);
						}
						if (myToken is IntToken)
						{
							int n = ((IntToken)myToken).Value;
							// A zero offset with no unit following means today, recorded as zero
							// days; any other offset requires a unit.
							if ((n == 0) &&
								(!(myLexer.Current is IdentifierToken)))
							{
								result = new AtDateAndAggregationName("D", 0, name);	// Today
							}
							else
							{
								myToken = MoveToNextToken();
								if (!(myToken is IdentifierToken))
								{
									throw new ExpressionException("Expected D, W or M", myToken.Position);
								}

								// Units from identifiers are upper-cased, so "-2 w" is accepted as
								// unit W with offset 2.
								string unit = ((IdentifierToken)myToken).Value.ToUpper();
								if ((unit != "D") && (unit != "W") && (unit != "M"))
								{
									throw new ExpressionException("Expected D, W or M", myToken.Position);
								}

								result = new AtDateAndAggregationName(unit, n, name);
							}
						}
						else
						{
							// For a symbol such as "3W" the last character is the unit and the
							// rest the number, giving unit "W" and offset 3. This unit is compared
							// case-sensitively, and a number part Convert.ToInt32 cannot parse, as
							// in "W" alone, is reported as "Expected an integer offset".
							string str = ((SymbolToken)myToken).Value;
							string numPart = str.Substring(0, str.Length - 1);
							string unitPart = str.Substring(str.Length - 1);
							try
							{
								int n = Convert.ToInt32(numPart);
								if ((unitPart != "D") && (unitPart != "W") && (unitPart != "M"))
								{
									throw new ExpressionException("Expected D, W or M", myToken.Position);
								}

								result = new AtDateAndAggregationName(unitPart, n, name);
							}
							catch (FormatException)
							{
								throw new ExpressionException("Expected an integer offset", myToken.Position);
							}
						}
					}
					else
					{
						if (!(myToken is IntToken))
						{
							throw new ExpressionException("Expected an integer year", myToken.Position);
						}
						int year = ((IntToken)myToken).Value;
						// A year of 0 is read as today; an identifier right after it turns it into
						// a zero offset in that unit.
						if (year == 0)
						{
							// Shorthand for today
							result = new AtDateAndAggregationName("D", 0, name);
							if (myLexer.Current is IdentifierToken)
							{
								myToken = MoveToNextToken();
								string unit = ((IdentifierToken)myToken).Value.ToUpper();
								if ((unit != "D") && (unit != "W") && (unit != "M"))
								{
									throw new ExpressionException("Expected D, W or M", myToken.Position);
								}

								result = new AtDateAndAggregationName(unit, 0, name);
							}
						}
						else
						{
							ReadExpected('/');

							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer month", myToken.Position);
							}
							int month = ((IntToken)myToken).Value;

							ReadExpected('/');

							myToken = MoveToNextToken();
							if (!(myToken is IntToken))
							{
								throw new ExpressionException("Expected an integer day", myToken.Position);
							}
							int day = ((IntToken)myToken).Value;

							try
							{
								DateTime dt = new DateTime(year, month, day);
								result = new AtDateAndAggregationName(dt, name);
							}
							catch
							{
								throw new ExpressionException("Invalid date", myToken.Position);
							}
						}
					}

					// A named aggregation opened with "name(" and must be closed here, after the
					// date.
					if (name != null)
					{
						ReadExpected(')');
					}
					return result;
				}
				else
				{
					return new AtDateAndAggregationName(DateTime.MaxValue, null);
				}
			}

			/// <summary>
			/// Parses a brace block with its trailer, in three forms: a single element, a comma
			/// list of elements each with its own ':' suffix, or a root form "{R/months/range}"
			/// whose root comes from the first token inside the braces. Element lists look up
			/// "#SFC" and the root form "#DFC", each with an absolute or relative signature chosen
			/// by the trailer; the block's type is that function's return type. Without '{' this
			/// level is just ReadLevel56Type.
			/// </summary>
			private Type ReadLevel55Type()
			{
				if (IsNext('{'))
				{
					CharToken bToken = ReadNextChar();
					// The first token inside the braces is kept before parsing the element,
					// because the root form takes its root from that token rather than from the
					// parsed value.
					LexerToken myToken = myLexer.Current;
					ArrayList elems = new ArrayList();
					ArrayList aligns = new ArrayList();
					ArrayList expOvr = new ArrayList();

					Type result = ReadLevel56Type();
					InputPosition pos2 = myLexer.Current.Position;
					AlignmentOrExpDateOverride aeodo = parseAlignmentOrExpDateOverride();
					int alignment = aeodo.Alignment;
					DateTime expDateOverride = aeodo.ExpDateOverride;

					if (IsNext('/'))
					{
						string root = "";
						if (myToken is SymbolToken)
						{
							root = ((SymbolToken)myToken).Value;
						}
						else
						{
							throw new ExpressionException("Expected root", myToken.Position);
						}

						// The root form allows an alignment but not a date override.
						if (!expDateOverride.Equals(DateTime.MaxValue))
						{
							throw new ExpressionException("Invalid alignment", pos2);
						}

						// Default months set, replaced when a symbol appears between the two
						// slashes and kept for "{R//...}".
						string months = "FGHJKMNQUVXZ";

						ReadExpected('/');
						if (!IsNext('/'))
						{
							LexerToken myToken2 = MoveToNextToken();
							if (myToken2 is SymbolToken)
							{
								months = ((SymbolToken)myToken2).Value;
							}
							else
							{
								throw new ExpressionException("Expected months set", myToken2.Position);
							}
						}
						ReadExpected('/');

						// Consumes the contract range so that '}' is the next token.
						ContractRange ctr = parseContractRange();
					}
					else if (IsNext(','))
					{
						// More than one contract to be frozen together

						elems.Add(result);
						// Each element's alignment and override are stored at the same index as
						// the element, so the three lists stay parallel.
						aligns.Add(alignment);
						expOvr.Add(expDateOverride);
						
						while (IsNext(','))
						{
							ReadExpected(',');
							result = ReadLevel56Type();
							elems.Add(result);
							aeodo = parseAlignmentOrExpDateOverride();
							aligns.Add(aeodo.Alignment);
							expOvr.Add(aeodo.ExpDateOverride);
						}
					}
					else
					{
						elems.Add(result);
						aligns.Add(alignment);
						expOvr.Add(expDateOverride);
					}

					ReadExpected('}');

					AtDateAndAggregationName dname = parseAtDateAndAggregationName();
					string aggName = dname.AggregationName;
					if (dname.IsAbsolute)
					{
						DateTime atDate = dname.AtDate;


						// Pass this off to the aggregation function now	

						if (elems.Count > 0)
						{
							Function f = FindFunctionIfItExists("#SFC",
								new Type[] {
									typeof(SymbolToken[]), typeof(int[]), typeof(DateTime[]),
									typeof(DateTime), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								// TokenDoesntMakeSense always throws, so f is non-null where
								// GetReturnType is called.
								TokenDoesntMakeSense(bToken);
							}
							return f.GetReturnType();
						}
						else
						{
							Function f = FindFunctionIfItExists("#DFC",
								new Type[] {
									typeof(string), typeof(int),
									typeof(string), typeof(int), typeof(int),
									typeof(DateTime), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							return f.GetReturnType();
						}
					}
					else
					{
						string unit = dname.Unit;
						int n = dname.Offset;

						// Pass this off to the aggregation function now	

						if (elems.Count > 0)
						{
							Function f = FindFunctionIfItExists("#SFC",
								new Type[] {
									typeof(SymbolToken[]), typeof(int[]), typeof(DateTime[]),
									typeof(int), typeof(string), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							return f.GetReturnType();
						}
						else
						{
							Function f = FindFunctionIfItExists("#DFC",
								new Type[] {
									typeof(string), typeof(int),
									typeof(string), typeof(int), typeof(int),
									typeof(int), typeof(string), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							return f.GetReturnType();
						}
					}
				}
				return ReadLevel56Type();
			}

			/// <summary>
			/// Evaluating twin of ReadLevel55Type: collects root, months and contract range for the
			/// root form, or elements, alignments and overrides for element lists, and passes them
			/// with the trailer's date or offset and fullCreation to "#SFC" or "#DFC".
			/// </summary>
			private object ReadLevel55Object(bool fullCreation)
			{
				if (IsNext('{'))
				{
					CharToken bToken = ReadNextChar();
					LexerToken myToken = myLexer.Current;
					ArrayList elems = new ArrayList();
					ArrayList aligns = new ArrayList();
					ArrayList expOvr = new ArrayList();

					object result = ReadLevel56Object(fullCreation);

					InputPosition pos2 = myLexer.Current.Position;
					AlignmentOrExpDateOverride aeodo = parseAlignmentOrExpDateOverride();
					int alignment = aeodo.Alignment;
					DateTime expDateOverride = aeodo.ExpDateOverride;


					
					string root="";
					string months = "FGHJKMNQUVXZ";
					// Root-form defaults: the default months set and range (0, 0) when none is
					// written.
					ContractRange ctr = new ContractRange(0,0);

					if (IsNext('/'))
					{
						if (myToken is SymbolToken)
						{
							root = ((SymbolToken)myToken).Value;
						}
						else
						{
							throw new ExpressionException("Expected root", myToken.Position);
						}

						if (!expDateOverride.Equals(DateTime.MaxValue))
						{
							throw new ExpressionException("Invalid alignment", pos2);
						}

						ReadExpected('/');
						if (!IsNext('/'))
						{
							LexerToken myToken2 = MoveToNextToken();
							if (myToken2 is SymbolToken)
							{
								months = ((SymbolToken)myToken2).Value;
							}
							else
							{
								throw new ExpressionException("Expected months set", myToken2.Position);
							}
						}
						ReadExpected('/');

						ctr = parseContractRange();
						
					}
					else if (IsNext(','))
					{
						// More than one contract to be frozen together

						elems.Add(result);
						aligns.Add(alignment);
						expOvr.Add(expDateOverride);
						
						while (IsNext(','))
						{
							ReadExpected(',');
							result = ReadLevel56Object(fullCreation);
							elems.Add(result);
							aeodo = parseAlignmentOrExpDateOverride();
							aligns.Add(aeodo.Alignment);
							expOvr.Add(aeodo.ExpDateOverride);
						}
					}
					else
					{
						elems.Add(result);
						aligns.Add(alignment);
						expOvr.Add(expDateOverride);
					}

					ReadExpected('}');

					AtDateAndAggregationName dname = parseAtDateAndAggregationName();
					string aggName = dname.AggregationName;
					if (dname.IsAbsolute)
					{
						DateTime atDate = dname.AtDate;
						// Pass this off to the aggregation function now	

						if (elems.Count > 0)
						{
							Function f = FindFunctionIfItExists("#SFC",
								new Type[] {
									typeof(SymbolToken[]), typeof(int[]), typeof(DateTime[]),
									typeof(DateTime), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}

							int i;
							SymbolToken[] syms = new SymbolToken[elems.Count];
							for (i = 0; i < syms.Length; i++)
							{
								// Elements must be bare symbols: ReadLevel6Object returns a symbol
								// token unchanged, but any computed value here is reported at the
								// '{'.
								if (elems[i] is SymbolToken)
								{
									syms[i] = (SymbolToken)(elems[i]);
								}
								else
								{
									TokenDoesntMakeSense(bToken);
								}
							}

							// ArrayList.ToArray(Type) builds typed int[] and DateTime[] arrays
							// that match the "#SFC" signature looked up above.
							int[] params_i = (int[])aligns.ToArray(typeof(int));
							DateTime[] params_d = (DateTime[])expOvr.ToArray(typeof(DateTime));
							// Absolute form: symbols, alignments, overrides, the date
							// (DateTime.MaxValue when no trailer was written), the aggregation
							// name (null when none) and fullCreation.
							return Call(f,
								new object[] {
									syms, params_i, params_d,
									atDate, aggName, fullCreation },
								bToken.Position);
						}
						else
						{
							Function f = FindFunctionIfItExists("#DFC",
								new Type[] {
									typeof(string), typeof(int),
									typeof(string), typeof(int), typeof(int),
									typeof(DateTime), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							// Root form: "{R/months/3-5}" passes root R, its alignment, the months
							// set, 3, 5, then the date, aggregation name and fullCreation.
							return Call(f,
								new object[] {
									root, alignment, months, ctr.MinContractNum, ctr.MaxContractNum,
									atDate, aggName, fullCreation },
								bToken.Position);
						}
					}
					else
					{
						string unit = dname.Unit;
						int n = dname.Offset;

						// Pass this off to the aggregation function now	

						if (elems.Count > 0)
						{
							Function f = FindFunctionIfItExists("#SFC",
								new Type[] {
									typeof(SymbolToken[]), typeof(int[]), typeof(DateTime[]),
									typeof(int), typeof(string), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							
							int i;
							SymbolToken[] syms = new SymbolToken[elems.Count];
							for (i = 0; i < syms.Length; i++)
							{
								if (elems[i] is SymbolToken)
								{
									syms[i] = (SymbolToken)(elems[i]);
								}
								else
								{
									TokenDoesntMakeSense(bToken);
								}
							}

							int[] params_i = (int[])aligns.ToArray(typeof(int));
							DateTime[] params_d = (DateTime[])expOvr.ToArray(typeof(DateTime));
							// Relative form passes offset, then unit, then aggregation name,
							// matching the order in the "#SFC" signature above.
							return Call(f,
								new object[] {
									syms, params_i, params_d,
									n, unit, aggName, fullCreation },
								bToken.Position);
						}
						else
						{
							Function f = FindFunctionIfItExists("#DFC",
								new Type[] {
									typeof(string), typeof(int),
									typeof(string), typeof(int), typeof(int),
									typeof(int), typeof(string), typeof(string), typeof(bool) },
								bToken.Position);
							if (f == null)
							{
								TokenDoesntMakeSense(bToken);
							}
							return Call(f,
								new object[] {
									root, alignment, months, ctr.MinContractNum, ctr.MaxContractNum,
									n, unit, aggName, fullCreation },
								bToken.Position);
						}
					}
				}
				return ReadLevel56Object(fullCreation);
			}


			/// <summary>
			/// Parentheses contain a logical-level expression, so AND and OR are allowed inside but
			/// a ',' or '|' fails with "Expected the ) character.". A one-argument "()" function on
			/// the inner type, when one exists, wraps the grouped value; otherwise the inner type
			/// passes through.
			/// </summary>
			private Type ReadLevel56Type()
			{
				if (IsNext('('))
				{
					CharToken bToken = ReadNextChar();
					Type t = ReadLogicalType();
					ReadExpected(')');
					Function f = FindFunctionIfItExists("()", new Type[] { t }, bToken.Position);
					if (f != null)
					{
						return f.GetReturnType();
					}
					return t;
				}
				return ReadLevel6Type();
			}

			private object ReadLevel56Object(bool fullCreation)
			{
				if (IsNext('('))
				{
					CharToken bToken = ReadNextChar();
					object result = ReadLogicalObject(fullCreation);
					ReadExpected(')');
					Function f = FindFunctionIfItExists("()", new Type[] { result.GetType() }, bToken.Position);
					if (f != null)
					{
						result = Call(f, new object[] { result }, bToken.Position);
					}
					return result;
				}
				return ReadLevel6Object(fullCreation);
			}

			/// <summary>
			/// Primary terms: integer and double literals, function calls "name(args)", or any
			/// other token, whose own token class becomes the expression type. A bare character
			/// such as ')' where an operand belongs is an error.
			/// </summary>
			private Type ReadLevel6Type()
			{
				LexerToken token = MoveToNextToken();
				if (token is IntToken)
				{
					return typeof(int);
				}
				else if (token is DoubleToken)
				{
					return typeof(double);
				}
				else if (token is CharToken)
				{
					TokenDoesntMakeSense(token);
					return null;
				}
				else if (token is IdentifierToken && IsNext('('))
				{
					// avalanche#getHie is special in that it uses the raw-view syntax to
					// group things.  But that syntax is also the same as function application
					// syntax.
					RawParametersFunction rpf = FindRawParametersFunctionIfItExists(((IdentifierToken)token).Value, token.Position);
					// Raw-parameter functions take their argument text unparsed via ReadRaw; in
					// type mode that text is checked with the lexer's symbol validity checker,
					// then the parser steps past the current token and requires ')'.
					if (rpf != null)
					{
						string rawParams = myLexer.ReadRaw();
						rpf.CheckParameters(rawParams, token.Position, myLexer.ValidityChecker);
						MoveToNextToken();
						ReadExpected(')');
						return rpf.GetReturnType();
					}

					// Consumes the '('; an immediately following ')' means a call with no
					// arguments.
					MoveToNextToken();
					ArrayList paramTypes = new ArrayList();
					if (IsNext(')'))
					{
						MoveToNextToken();
					}
					else
					{
						// An aggregation modifier takes the current finder, and optionally a
						// count, and returns a new FunctionFinder that is used only while parsing
						// its single logical-level argument. It applies only when the current
						// finder reports IsAggregationModifiable; otherwise the name is parsed as
						// an ordinary call.
						AggregationModifierFunction amf = FindAggregationModifierFunctionIfItExists(((IdentifierToken)token).Value, token.Position);
						if ((amf != null) && myFunctionFinder.IsAggregationModifiable)
						{
							ArrayList@params = new ArrayList();
							@params.Add(myFunctionFinder);
							FunctionFinder prevFinder = myFunctionFinder;
							// A modifier with more than one parameter needs a positive integer
							// literal and a ',' before its argument, as in "name(3, expr)".
							if (amf.GetParameterTypes().Length > 1)
							{
								if (!(myLexer.Current is IntToken)) 
								{
									throw new ExpressionException("Expected an integer", token.Position);
								}
								if (((IntToken)(myLexer.Current)).Value <= 0)
								{
									throw new ExpressionException("Expected a positive integer", token.Position);
								}
								@params.Add(((IntToken)(myLexer.Current)).Value);
								MoveToNextToken();
								ReadExpected(',');
							}
							// The modifier is called even in type mode, because the nested
							// argument must be type-checked against the finder it returns.
							myFunctionFinder = Call(amf, @params.ToArray(), token.Position) as FunctionFinder;
							Type result = ReadLogicalType();
							myFunctionFinder = prevFinder;
							ReadExpected(')');
							return result;
						}
						// Ordinary arguments are parsed at comparison level and separated by ',';
						// an AND or OR inside an argument therefore needs its own parentheses.
						while (true)
						{
							paramTypes.Add(ReadComparisonType());
							if (IsNext(')'))
							{
								MoveToNextToken();
								break;
							}
							else
							{
								ReadExpected(',');
							}
						}
					}
					string funcName = ((IdentifierToken)token).Value;
					Function f = FindFunctionIfItExists(funcName, (Type[])paramTypes.ToArray(typeof(Type)), token.Position);
					if (f != null)
					{
						return f.GetReturnType();
					}
					// When no function matches a single int argument, the call is read as indexing
					// the name token through "()"(token class, int), so "x(2)" works on a name
					// that is not a function.
					if ((paramTypes.Count == 1) && (paramTypes[0] == typeof(int)))
					{
						f = FindFunctionIfItExists("()", new Type[] { token.GetType(), typeof(int) }, token.Position);
						if (f != null)
						{
							return f.GetReturnType();
						}
					}
					throw new ExpressionException("Could not find function " + funcName, token.Position);
				}
				else
				{
					// Any other token, such as a symbol or an identifier not followed by '(', is
					// typed as its token class; ReadLevel6Object returns the token itself.
					return token.GetType();
				}
			}

			/// <summary>
			/// Evaluating twin of ReadLevel6Type: literals become unboxed values, calls run the
			/// resolved function, and other tokens are returned as objects.
			/// </summary>
			private object ReadLevel6Object(bool fullCreation)
			{
				LexerToken token = MoveToNextToken();
				if (token is IntToken)
				{
					return ((IntToken)token).Value;
				}
				else if (token is DoubleToken)
				{
					return ((DoubleToken)token).Value;
				}
				else if (token is CharToken)
				{
					TokenDoesntMakeSense(token);
					return null;
				}
				else if (token is IdentifierToken && IsNext('('))
				{
					// avalanche#getHie is special in that it uses the raw-view syntax to
					// group things.  But that syntax is also the same as function application
					// syntax.
					RawParametersFunction rpf = FindRawParametersFunctionIfItExists(((IdentifierToken)token).Value, token.Position);
					if (rpf != null)
					{
						string rawParams = myLexer.ReadRaw();
						MoveToNextToken();
						ReadExpected(')');
						return Call(rpf, new object[] { rawParams }, token.Position);
					}

					MoveToNextToken();
					ArrayList paramTypes = new ArrayList();
					if (IsNext(')'))
					{
						MoveToNextToken();
					}
					else
					{
						AggregationModifierFunction amf = FindAggregationModifierFunctionIfItExists(((IdentifierToken)token).Value, token.Position);
						if ((amf != null) && myFunctionFinder.IsAggregationModifiable)
						{
							// paramTypes here carries argument values, not types: the current
							// finder first, and the count second when the modifier takes one.
							paramTypes.Add(myFunctionFinder);
							FunctionFinder prevFinder = myFunctionFinder;
							int param = 0;
							if (amf.GetParameterTypes().Length > 1)
							{
								// The count is evaluated as an additive expression and unboxed to
								// int.
								param = (int)ReadPlusMinusObject(fullCreation);
								ReadExpected(',');
								paramTypes.Add(param);
							}
							myFunctionFinder = Call(amf, paramTypes.ToArray(), token.Position) as FunctionFinder;
							object ret = ReadLogicalObject(fullCreation);
							// Detect if we need to shim the object for a raw-view presentation
							Function shim = FindFunctionIfItExists("ModifierShim", new Type[] { typeof(string), ret.GetType() }, token.Position);
							object shimmedRet = null;
							if (shim != null)
							{
								shimmedRet = Call(shim, new object[] { amf.GetDisplayName() + "(" + (param == 0 ? "" : param.ToString() + ", "), ret }, token.Position);
							}
							myFunctionFinder = prevFinder;
							ReadExpected(')');
							if (shimmedRet != null)
							{
								return shimmedRet;
							}
							else
							{
								return ret;
							}
						}
						// If an argument fails, every argument parsed so far is freed before
						// rethrowing.
						while (true)
						{
							object o;
							try
							{
								o = ReadComparisonObject(fullCreation);
							}
							catch
							{
								foreach (object o2 in paramTypes)
								{
									myFreeObjectFunction.Invoke(o2);
								}
								throw;
							}
							paramTypes.Add(o);
							if (IsNext(')'))
							{
								MoveToNextToken();
								break;
							}
							else
							{
								ReadExpected(',');
							}
						}
					}
					string funcName = ((IdentifierToken)token).Value;
					// The overload is chosen from the runtime types of the evaluated arguments.
					Type[] paramTypeArray = new Type[paramTypes.Count];
					for (int i = 0; i < paramTypeArray.Length; ++i)
					{
						paramTypeArray[i] = paramTypes[i].GetType();
					}
					Function f = FindFunctionIfItExists(funcName, paramTypeArray, token.Position);
					if (f != null)
					{
						return Call(f, paramTypes.ToArray(), token.Position);
					}
					// Same fallback as type mode: a single int argument indexes the name token via
					// "()".
					if ((paramTypeArray.Length == 1) && (paramTypeArray[0] == typeof(int)))
					{
						f = FindFunctionIfItExists("()", new Type[] { token.GetType(), typeof(int) }, token.Position);
						if (f != null)
						{
							return Call(f, new object[] { token, paramTypes[0] }, token.Position);
						}
					}
					throw new ExpressionException("Could not find function " + funcName, token.Position);
				}
				// Unhandled tokens, such as symbols, are returned as values; brace blocks rely on
				// receiving symbols this way.
				return token;
			}

			/// <summary>
			/// Peeks at the lookahead token without consuming it.
			/// </summary>
			private bool IsNext(char c)
			{
				LexerToken token = myLexer.Current;
				return (token is CharToken) && (((CharToken)token).Value == c);
			}

			private bool IsNextOperator(string s)
			{
				LexerToken token = myLexer.Current;
				return (token is OperatorToken) && (((OperatorToken)token).Value == s);
			}

			/// <summary>
			/// Uses the invariant case-insensitive comparer, so "Or" and "OR" both match.
			/// </summary>
			private bool IsNextOperatorIdentifier(string s)
			{
				LexerToken token = myLexer.Current;
				return (token is IdentifierToken) && 
					CaseInsensitiveComparer.DefaultInvariant.Compare(((IdentifierToken)token).Value, s) == 0;
			}

			/// <summary>
			/// Consumes and returns the current token when it is any character; callers check which
			/// character first with IsNext.
			/// </summary>
			private CharToken ReadNextChar()
			{
				LexerToken token = myLexer.Current;
				CharToken result = token as CharToken;
				if (result != null)
				{
					MoveToNextToken();
					return result;
				}
				throw new ExpressionException("Expected a character", token.Position);
			}

			private OperatorToken ReadNextOperator()
			{
				LexerToken token = myLexer.Current;
				OperatorToken result = token as OperatorToken;
				if (result != null)
				{
					MoveToNextToken();
					return result;
				}
				throw new ExpressionException("Expected an operator", token.Position);
			}

			private IdentifierToken ReadNextOperatorIdentifier()
			{
				LexerToken token = myLexer.Current;
				IdentifierToken result = token as IdentifierToken;
				if (result != null)
				{
					MoveToNextToken();
					return result;
				}
				throw new ExpressionException("Expected an operator", token.Position);
			}

			/// <summary>
			/// Consumes a required character, throwing "Expected the c character." for a different
			/// character and "Expected a character" for any other token kind, without advancing in
			/// either case.
			/// </summary>
			private CharToken ReadExpected(char c)
			{
				LexerToken token = myLexer.Current;
				CharToken result = token as CharToken;
				if (result != null)
				{
					if (result.Value != c)
					{
						throw new ExpressionException("Expected the " + c + " character.", token.Position);
					}

					MoveToNextToken();
					return result;
				}
				throw new ExpressionException("Expected a character", token.Position);
			}

			/// <summary>
			/// Returns the token that was current and advances the lexer, so the result is the
			/// token just consumed and myLexer.Current is the next one.
			/// </summary>
			private LexerToken MoveToNextToken()
			{
				LexerToken result = myLexer.Current;
				myLexer.MoveToNext();
				return result;
			}

			private Function FindFunction(string name, Type param, InputPosition position)
			{
				return FindFunction(name, new Type[] {param}, position);
			}

			private Function FindFunction(string name, Type param1, Type param2, InputPosition position)
			{
				return FindFunction(name, new Type[] { param1, param2 }, position);
			}

			/// <summary>
			/// Lists every candidate as "ReturnType Name (P1, P2)"; firstTime becomes true after
			/// the first entry and adds the separator before each later one.
			/// </summary>
			private void ThrowOnMultipleFunctionsFoundSearchResult(MultipleFunctionsFoundSearchResult result2, 
				InputPosition position)
			{
				StringBuilder functionNames = new StringBuilder();
				bool firstTime = false;
				foreach(Function ep in result2.Functions)
				{
					if (firstTime)
					{
						functionNames.Append(", ");
					}
					firstTime = true;
					functionNames.Append(FunctionToString(ep));
				}
				string functionNamesAll = functionNames.ToString();
				throw new ExpressionException(
					"Could not discern which of the following functions should be called: " + functionNamesAll,
					position);
			}

			/// <summary>
			/// Resolves name against parameter types and throws when nothing fits. If the exact
			/// types fail, the trailing run of equal types is folded into one array parameter:
			/// (string, int, int) is retried as (string, int[]) and (int, int) as (int[]). When
			/// folding leaves a single array parameter, one more try keeps the first argument
			/// separate: (int, int) becomes (int, int[]). Ambiguity on the first search throws with
			/// all candidates listed.
			/// </summary>
			private Function FindFunction(string name, Type[] parameters, InputPosition position)
			{
				FunctionSearchResult result = myFunctionFinder.FindMatchingFunction(name, parameters);
				if (result is FunctionFoundSearchResult)
				{
					FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
					return result2.Function;
				}
				else if (result is FunctionNotFoundSearchResult)
				{
					if (parameters.Length != 0)
					{
						Type paramType = parameters[parameters.Length - 1];
						int lastIndex = parameters.Length-1;
						// Walks back over the trailing parameters equal to the last one; lastIndex
						// ends on the last differing position, or -1 when all are equal.
						for (; (lastIndex >= 0) && (paramType == parameters[lastIndex]); lastIndex--);

						Type[] parameters2 = new Type[lastIndex + 2];
						Array.Copy(parameters, parameters2, lastIndex + 1);
						// Array.CreateInstance(T, 1).GetType() yields the array type T[] used for
						// the folded parameter.
						parameters2[parameters2.Length - 1] = Array.CreateInstance(parameters[parameters.Length - 1], 1).GetType();

						result = myFunctionFinder.FindMatchingFunction(name, parameters2);
						if (result is FunctionFoundSearchResult)
						{
							FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
							return result2.Function;
						}
						else if ((result is FunctionNotFoundSearchResult)
							&& (parameters2.Length == 1))
						{
							parameters2 = new Type[] { parameters[0], parameters2[0]};
							result = myFunctionFinder.FindMatchingFunction(name, parameters2);
							if (result is FunctionFoundSearchResult)
							{
								FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
								return result2.Function;
							}
						}
					}
					// Every failed retry, including an ambiguous one, ends in "Could not find
					// function".
					throw new ExpressionException("Could not find function " + name, position);
				}
				else
				{
					MultipleFunctionsFoundSearchResult result2 = (MultipleFunctionsFoundSearchResult)result;
					ThrowOnMultipleFunctionsFoundSearchResult(result2, position);
					return null;
				}
			}
		
			/// <summary>
			/// Same search and fallbacks as FindFunction, but returns null when nothing matches;
			/// ambiguity on the first search still throws.
			/// </summary>
			private Function FindFunctionIfItExists(string name, Type[] parameters, InputPosition position)
			{
				FunctionSearchResult result = myFunctionFinder.FindMatchingFunction(name, parameters);
				if (result is FunctionFoundSearchResult)
				{
					FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
					return result2.Function;
				}
				else if (result is FunctionNotFoundSearchResult)
				{
					if (parameters.Length != 0)
					{
						Type paramType = parameters[parameters.Length - 1];
						int lastIndex = parameters.Length-1;
						for (; (lastIndex >= 0) && (paramType == parameters[lastIndex]); lastIndex--);

						Type[] parameters2 = new Type[lastIndex + 2];
						Array.Copy(parameters, parameters2, lastIndex + 1);
						parameters2[parameters2.Length - 1] = Array.CreateInstance(parameters[parameters.Length - 1], 1).GetType();

						result = myFunctionFinder.FindMatchingFunction(name, parameters2);
						if (result is FunctionFoundSearchResult)
						{
							FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
							return result2.Function;
						}
						else if ((result is FunctionNotFoundSearchResult)
							&& (parameters2.Length == 1))
						{
							parameters2 = new Type[] { parameters[0], parameters2[0]};
							result = myFunctionFinder.FindMatchingFunction(name, parameters2);
							if (result is FunctionFoundSearchResult)
							{
								FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
								return result2.Function;
							}
						}
					}
					return null;
				}
				else
				{
					MultipleFunctionsFoundSearchResult result2 = (MultipleFunctionsFoundSearchResult)result;
					ThrowOnMultipleFunctionsFoundSearchResult(result2, position);
					return null;
				}
			}

			/// <summary>
			/// Looks for an AggregationModifierFunction under name, first taking
			/// (FunctionCollection), then (FunctionCollection, int). A match that is some other
			/// kind of function is treated as not found, and ambiguity on either search throws.
			/// </summary>
			private AggregationModifierFunction FindAggregationModifierFunctionIfItExists(string name, InputPosition position)
			{
				FunctionSearchResult result = myFunctionFinder.FindMatchingFunction(name, new Type[] { typeof(FunctionCollection) });
				if (result is FunctionFoundSearchResult)
				{
					FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
					if (result2.Function is AggregationModifierFunction)
					{
						return result2.Function as AggregationModifierFunction;
					}
					result = new FunctionNotFoundSearchResult();
				}
				if (result is FunctionNotFoundSearchResult)
				{
					result = myFunctionFinder.FindMatchingFunction(name, new Type[] { typeof(FunctionCollection), typeof(int) });
					if (result is FunctionFoundSearchResult)
					{
						FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
						if (result2.Function is AggregationModifierFunction)
						{
							return result2.Function as AggregationModifierFunction;
						}
					}
					else if (result is MultipleFunctionsFoundSearchResult)
					{
						MultipleFunctionsFoundSearchResult result2 = (MultipleFunctionsFoundSearchResult)result;
						ThrowOnMultipleFunctionsFoundSearchResult(result2, position);
						return null;
					}
					return null;
				}
				else
				{
					MultipleFunctionsFoundSearchResult result2 = (MultipleFunctionsFoundSearchResult)result;
					ThrowOnMultipleFunctionsFoundSearchResult(result2, position);
					return null;
				}
			}

			/// <summary>
			/// Returns the function registered under name for a single string parameter only when
			/// it is a RawParametersFunction; any other match counts as absent, while ambiguity
			/// throws.
			/// </summary>
			private RawParametersFunction FindRawParametersFunctionIfItExists(string name, InputPosition position)
			{
				FunctionSearchResult result = myFunctionFinder.FindMatchingFunction(name, new Type[] { typeof(string) });
				if (result is FunctionFoundSearchResult)
				{
					FunctionFoundSearchResult result2 = (FunctionFoundSearchResult)result;
					if (result2.Function is RawParametersFunction)
					{
						return result2.Function as RawParametersFunction;
					}
					return null;
				}
				else if (result is FunctionNotFoundSearchResult)
				{
					return null;
				}
				else
				{
					MultipleFunctionsFoundSearchResult result2 = (MultipleFunctionsFoundSearchResult)result;
					ThrowOnMultipleFunctionsFoundSearchResult(result2, position);
					return null;
				}
			}

			/// <summary>
			/// Formats a candidate as return type name, function name and parenthesised parameter
			/// type names, such as "Int32 f (Int32, Double)".
			/// </summary>
			private static string FunctionToString(Function f)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(f.GetReturnType().Name);
				sb.Append(" ");
				sb.Append(f.GetName());
				sb.Append(" (");
				bool firstTime = false;
				foreach(Type t in f.GetParameterTypes())
				{
					if (firstTime)
					{
						sb.Append(", ");
					}
					firstTime = true;
					sb.Append(t.Name);
				}
				sb.Append(')');
				return sb.ToString();
			}

			/// <summary>
			/// One lexer per parse; every Read method advances this shared lexer.
			/// </summary>
			private readonly ExpressionLexer myLexer;
			/// <summary>
			/// Not readonly: aggregation modifiers swap in a nested finder while their argument is
			/// parsed, then restore the previous one.
			/// </summary>
			private FunctionFinder myFunctionFinder;
			private FreeObjectFunction myFreeObjectFunction;
		}

		/// <summary>
		/// Always throws an ExpressionException at the token's position; callers rely on it never
		/// returning.
		/// </summary>
		private static void TokenDoesntMakeSense(LexerToken t)
		{
			throw new ExpressionException(DescribeToken(t, true) + " does not make sense here.", t.Position);
		}

		/// <summary>
		/// Describes a token for error messages: a CharToken is labelled letter, number, symbol or
		/// character by its Unicode category, so '+' reads "Symbol '+'" and ')' reads "Character
		/// ')'"; integer and double tokens read like "Number 5". End of input is never capitalized,
		/// and kinds not listed, such as identifiers, get the generic unknown-token text.
		/// </summary>
		private static string DescribeToken(LexerToken token, bool capitalLetter)
		{
			if (token is CharToken)
			{
				CharToken charToken = (CharToken)token;
				string description;
				if (Char.IsLetter(charToken.Value))
				{
					description = "letter";
				}
				else if (Char.IsDigit(charToken.Value))
				{
					description = "number";
				}
				else if (Char.IsSymbol(charToken.Value))
				{
					description = "symbol";
				}
				else
				{
					description = "character";
				}
				return Capitalize(description, capitalLetter) + " '" + charToken.Value.ToString() + "'";
			}
			else if (token is IntToken)
			{
				IntToken intToken = (IntToken)token;
				return Capitalize("number ", capitalLetter) + intToken.Value.ToString();
			}
			else if (token is DoubleToken)
			{
				DoubleToken doubleToken = (DoubleToken)token;
				return Capitalize("number ", capitalLetter) + doubleToken.Value.ToString();
			}
			else if (token is StringValueToken)
			{
				StringValueToken strToken = (StringValueToken)token;
				return Capitalize("string ", capitalLetter) + strToken.Value;
			}
			else if (token is EofToken)
			{
				return "end of input";
			}
			return Capitalize("uknown token", capitalLetter);
		}

		/// <summary>
		/// Upper-cases only the first character; every caller passes a non-empty literal.
		/// </summary>
		private static string Capitalize(string s, bool capitalLetter)
		{
			if (capitalLetter)
			{
				return Char.ToUpper(s[0]).ToString() + s.Substring(1);
			}
			return s;
		}



		/// <summary>
		/// Evaluates a given expression by computing an API from which we can
		/// extract a value at later stage by passing in a date and an instrument.
		/// 
		/// Note that in order to not leave the graph partially evaluated, whether to 
		/// freeze any contract or not is predetermined through some alignmentSpec; other root 
		/// contracts not touched by alignmentSpec will always be rolled. A consequence of
		/// this is that you must explicitly indicate if all contracts of a root are frozen.
		/// </summary>
		/// <param name="expression">The expression that is to be evaluated.</param>
		/// <param name="symbolValidityChecker">Object that checks whether identifiers are 
		/// valid symbols.</param>
		/// <param name="functionFinder">FunctionFinder used to look up functions.</param>
		/// <returns>The result of evaluating the expression.</returns>
		public static object GetExpressionResult(
			bool fullCreation, string expression,
			SymbolValidityChecker symbolValidityChecker,
			FunctionFinder functionFinder
			)
		{
			// Evaluates with the no-op free callback, so intermediate results of a failed
			// evaluation are simply dropped.
			return GetExpressionResult(fullCreation, expression, symbolValidityChecker, 
				functionFinder, new FreeObjectFunction(DontDoAnything));
		}

		/// <summary>
		/// Evaluates expression, handing intermediate objects abandoned on a parse or call failure
		/// to freeObjectFunction before the error propagates.
		/// </summary>
		public static object GetExpressionResult(
			bool fullCreation, string expression,
			SymbolValidityChecker symbolValidityChecker,
			FunctionFinder functionFinder,
			FreeObjectFunction freeObjectFunction
			)
		{
			ExpressionLexer lexer =
				ExpressionLexer.Create(expression, symbolValidityChecker);
			ParserImpl impl = new ParserImpl(lexer, functionFinder, freeObjectFunction);
			object result = impl.GetExpressionResult(fullCreation);

			// A leftover token means the expression was not fully consumed; the result is released
			// before the error is thrown.
			if (!(lexer.Current is EofToken))
			{
				freeObjectFunction.Invoke(result);
				TokenDoesntMakeSense(lexer.Current);
			}

			return result;
		}
	}
}
