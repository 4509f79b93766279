/*
 * Turns a flat token sequence into a tree of expression units. Parse walks the tokens, and
 * GetNextFormula picks a unit kind from each leading token. A name or literal followed by an
 * opening parenthesis becomes a function. Each run of parameter tokens in that function goes to a
 * new nested parser, so every parameter is itself a root or an empty unit. The token cursor and
 * the unit counter are per-instance state shared by all the parse methods, and each nested parser
 * has its own copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public class ExpUnitParser : IExpUnitParser
	{
		/// <summary>
		/// Read by index from FirstTokenIndex through LastTokenIndex, which is the range the cursor
		/// walks.
		/// </summary>
		private ExpTokenCollection myTokens;
		private int myCurrentTokenIndex;
		/// <summary>
		/// Numbers the units this parser finishes, in order. Nested parameter parsers count
		/// separately.
		/// </summary>
		private int myCurrentFormulaIndex;
		/// <summary>
		/// Index and text position given to the root. A nested parser receives its parameter's
		/// first token here, or the closing delimiter for an empty parameter.
		/// </summary>
		private int myInitialIndex;
		private int myInitialPosition;

		/// <summary>
		/// The stream ends once the cursor passes LastTokenIndex; a cursor of -1 also counts as the
		/// end.
		/// </summary>
		private bool isEOS { get { return myCurrentTokenIndex == -1 || myCurrentTokenIndex > myTokens.LastTokenIndex; } }

		public ExpUnitParser(IEnumerable<IExpToken> tokens, int initialIndex = 0, int initialPosition = 0)
		{
			myTokens = new ExpTokenCollection(tokens);
			myInitialIndex = initialIndex;
			myInitialPosition = initialPosition;
			myCurrentTokenIndex = myTokens.FirstTokenIndex;
		}

		private ExpUnit GetNextFormula(ExpUnitRoot parentFormula)
		{
			IExpToken nextToken = myTokens[myCurrentTokenIndex];

			ExpUnit nextFormula;

			if (nextToken is ExpTokenName || nextToken is ExpTokenLiteral)
			{
				int formulaStartIndex = myCurrentTokenIndex;

				nextFormula = ParseFunctionFormula(parentFormula);

				// ParseFunctionFormula has already moved the cursor when it returns null. The
				// cursor is rewound so the same token is read again as a plain name.
				if (nextFormula == null)
				{
					myCurrentTokenIndex = formulaStartIndex;
					nextFormula = ParseNameFormula();
	        }
      }
			else if (nextToken is ExpTokenNumeric)
			{
				nextFormula = ParseNumericFormula();
			}
			else if (nextToken is ExpTokenGrammarSymbol)
			{
				nextFormula = ParseConstFormula();
			}
			else if (nextToken is ExpTokenUnfinished)
			{
				nextFormula = ParseUnfinishedFormula();
			}
		  else
		  {
				nextFormula = ParseInvalidFormula();
			}

			return nextFormula;
		}

		private ExpUnit ParseUnfinishedFormula()
		{
			var formula = new ExpUnitUnfinished();
			int startIndex = myCurrentTokenIndex;
			int endIndex = myCurrentTokenIndex;

			var currentToken = myTokens[myCurrentTokenIndex++];
			formula.Definition = CreateValue(startIndex, endIndex);
			// Trim removes single quotes at both ends, so 'abc' yields the name abc.
			formula.Name = formula.Definition.Trim('\'');
			formula.Position = currentToken.Position;
			formula.Index = myCurrentFormulaIndex++;
			formula.Tokens = GetTokenRange(startIndex, endIndex);
			return formula;
		}

		private ExpUnit ParseNumericFormula()
		{
			var formula = new ExpUnitNumeric();
			int startIndex = myCurrentTokenIndex;
			int endIndex = myCurrentTokenIndex;

			var currentToken = myTokens[myCurrentTokenIndex++];
			formula.Definition = CreateValue(startIndex, endIndex);
			formula.Position = currentToken.Position;
			formula.Index = myCurrentFormulaIndex++;
			formula.Tokens = GetTokenRange(startIndex, endIndex);
			return formula;
		}

		private ExpUnit ParseInvalidFormula()
		{
			var formula = new ExpUnitInvalid();
			
			myCurrentTokenIndex--;
			var currentToken = myTokens[myCurrentTokenIndex];
			
			int startIndex = currentToken.Index;
			int endIndex = startIndex;

			formula.Definition = CreateValue(startIndex, endIndex);
			formula.Position = currentToken.Position;
			formula.Index = myCurrentFormulaIndex++;
			formula.Tokens = GetTokenRange(startIndex, endIndex);
			return formula;
		}

		private ExpUnit ParseFunctionFormula(ExpUnitRoot parentFormula)
		{
			ExpUnit result = null;
			int startIndex = myCurrentTokenIndex;
			int endIndex = myCurrentTokenIndex;
			var parameters = new List<ExpUnit>();
			var token = myTokens[myCurrentTokenIndex++];
			var name = string.Empty;

			if (token is ExpTokenName)
			{
				name = (token as ExpTokenName).Value;
			}
			else if (token is ExpTokenLiteral)
			{
				name = (token as ExpTokenLiteral).Value;
			}


			// A name at the very end, or one not followed by an opening parenthesis, returns null
			// so that the caller reparses it as a name.
			if (myCurrentTokenIndex <= myTokens.LastTokenIndex)
			{
				var nextSymbol = myTokens[myCurrentTokenIndex];
				if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(nextSymbol, GrammarSymbolType.OpenParenthesis))
				{
					endIndex = myCurrentTokenIndex++;

					// Parenthesis depth starts at 1 for the opening parenthesis just consumed.
					// Commas and closing parentheses at depth 1 end a parameter; at deeper levels
					// they stay in the parameter's tokens. For f(a, g(b, c)), the first comma ends
					// a. Depth rises to 2 at g's parenthesis, the inner closing parenthesis drops
					// it to 1, and the final one ends g(b, c) and drops depth to 0.
					int difference = 1;

					var parameterTokens = new List<IExpToken>();

					while (!isEOS && difference > 0)
					{
						nextSymbol = myTokens[myCurrentTokenIndex];
						endIndex = myCurrentTokenIndex++;

						if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(nextSymbol, GrammarSymbolType.OpenParenthesis))
						{
							difference++;
							if (difference > 1)
							{
								parameterTokens.Add(nextSymbol);
							}
						}
						else if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(nextSymbol, GrammarSymbolType.ClosedParenthesis) ||
						  ExpTokenGrammarSymbol.IsGrammarSymbolToken(nextSymbol, GrammarSymbolType.Comma))
						{
							if (difference > 1)
							{
								parameterTokens.Add(nextSymbol);
							}

							if (difference == 1)
							{
								int startTokenIndex = 0;
								int startPosition = 0;

								// An empty parameter, as in f() or f(,), takes its index and
								// position from the delimiter that closed it.
								if (parameterTokens.Count > 0)
								{
									var firstToken = parameterTokens.First();
									startTokenIndex = firstToken.Index;
									startPosition = firstToken.Position;
								}
								else
								{
									startTokenIndex = nextSymbol.Index;
									startPosition = nextSymbol.Position;
								}

								// A fresh parser over only this parameter's tokens returns an
								// ExpUnitEmpty when the list is empty. Otherwise it returns a root
								// positioned at the parameter's first token.
								var expUnitParser = new ExpUnitParser(parameterTokens, startTokenIndex, startPosition);
								var parameterUnit = expUnitParser.Parse();
								parameterTokens.Clear();
								parameters.Add(parameterUnit);
							}

							if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(nextSymbol, GrammarSymbolType.ClosedParenthesis))
							{
								difference--;
							}
						}
						else
						{
							parameterTokens.Add(nextSymbol);
						}
					}

					// If the tokens run out before depth returns to 0, the result is one invalid
					// unit spanning the name through the last token read. Any parameters parsed so
					// far are dropped.
					if (difference > 0)
					{
						// Missing closing parenthesis.
						return new ExpUnitInvalid
						{
							Index = myCurrentFormulaIndex++,
							Position = token.Position,
							Definition = CreateValue(startIndex, endIndex),
							Tokens = GetTokenRange(startIndex, endIndex)
						};
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}

			if (result == null)
			{
				result = new ExpUnitFunction();
				(result as ExpUnitFunction).Name = name;

				// f() yields a single empty parameter, which is removed so the call has no
				// parameters. f(,) keeps both empty parameters.
				if (parameters.Count == 1 && parameters.First() is ExpUnitEmpty)
				{
					parameters.Clear();
				}

				foreach (var parameter in parameters)
				{
					(result as ExpUnitFunction).SetParameter(parameter);
				}
			}

			// The unit spans from the name through the closing parenthesis. It is numbered only
			// after its parameters have been parsed.
			result.Definition = CreateValue(startIndex, endIndex);
			result.Index = myCurrentFormulaIndex++;
			result.Position = token.Position;
 			result.Tokens = GetTokenRange(startIndex, endIndex);
			return result;
		}

		private ExpUnit ParseConstFormula()
		{
			var formula = new ExpUnitGrammarSymbol();
			int startIndex = myCurrentTokenIndex;
			int endIndex = myCurrentTokenIndex;

			var currentToken = myTokens[myCurrentTokenIndex++];
			formula.Definition = CreateValue(startIndex, endIndex);
			formula.Position = currentToken.Position;
			formula.Index = myCurrentFormulaIndex++;
			formula.Tokens = GetTokenRange(startIndex, endIndex);
			formula.SymbolType = (currentToken as ExpTokenGrammarSymbol).Type;
 			return formula;
		}

		private ExpUnit ParseNameFormula()
		{
			var formula = new ExpUnitName();
			int startIndex = myCurrentTokenIndex;
			int endIndex = myCurrentTokenIndex;

			var currentToken = myTokens[myCurrentTokenIndex++];
			formula.Definition = CreateValue(startIndex, endIndex);
			formula.Position = currentToken.Position;
			formula.Index = myCurrentFormulaIndex++;
			formula.Tokens = GetTokenRange(startIndex, endIndex);

			formula.Name = currentToken is ExpTokenName ? (currentToken as ExpTokenName).Value :
											 currentToken is ExpTokenLiteral ? (currentToken as ExpTokenLiteral).Value : 
											 null;
			return formula;
		}

		/// <summary>
		/// Rebuilds the source text of a token range, filling each gap between one token's end and
		/// the next token's Position with spaces. Tokens "f" at 0 and "(" at 2 give "f (".
		/// Positions must not go backwards, because a negative gap makes the string constructor
		/// throw.
		/// </summary>
		private string CreateValue(int startTokenIndex, int endTokenIndex)
		{
			var result = new StringBuilder();
			int lastPosition = -1;
			for (int i = startTokenIndex; i <= endTokenIndex; i++)
			{
				var token = myTokens[i];
				if (lastPosition != -1)
				{
					result.Append(new string(' ', token.Position - lastPosition));
				}
				result.Append(token.Definition);
				lastPosition = token.Position + token.Definition.Length;
			}
			return result.ToString();
		}

		/// <summary>
		/// The range is read lazily from myTokens each time a unit's Tokens is enumerated, not when
		/// the unit is built.
		/// </summary>
		private IEnumerable<IExpToken> GetTokenRange(int startTokenIndex, int endTokenIndex)
		{
			for (int i = startTokenIndex; i <= endTokenIndex; i++)
			{
				yield return myTokens[i];
			}
		}

		private bool CheckConstant(IExpToken nextToken, string constant)
		{
			return nextToken is ExpTokenGrammarSymbol && nextToken.Definition == constant;
		}

		public ExpUnit Parse()
		{
			var result = new ExpUnitRoot { Index = myInitialIndex, Position = myInitialPosition };
			var formulas = new List<ExpUnit>();

			if (myTokens == null) return null;
			// With no tokens the result is an ExpUnitEmpty instead of a root; function parsing
			// relies on this to detect f().
			if (myTokens.Count == 0) return new ExpUnitEmpty { Index = myInitialIndex, Position = myInitialPosition, Tokens = myTokens.ToList() };

			// Any invalid token anywhere turns the whole result into a single invalid unit for the
			// first such token, with no tree.
			foreach (var token in myTokens)
			{
				if (token is ExpTokenInvalid)
				{
					return new ExpUnitInvalid
					{
						Definition = token.Definition,
						Tokens = new List<IExpToken> { token },
						Position = token.Position
					};
				}
			}
			
			// Each pass appends one top-level unit with the root as its Parent; function
			// parameters get their function as Parent instead.
			while (!isEOS)
			{
				ExpUnit tempFormula = GetNextFormula(result);
				formulas.Add(tempFormula);
				tempFormula.Parent = result;
			}

			result.SetFormulas(formulas);

			string definition = string.Empty;

			if (myTokens.Count > 0)
			{
				// Spaces pad the gap between the initial position and the first token, so Position
				// plus Definition length reaches the end of the text. With an initial position of
				// 0 and the first token at 3, the definition starts with three spaces.
				definition = new string(' ', myTokens.First().Position - myInitialPosition) + CreateValue(myTokens.FirstTokenIndex, myTokens.LastTokenIndex);
			}

			result.Definition = definition;
			result.Tokens = myTokens;

			return result;
		}
	}
}
