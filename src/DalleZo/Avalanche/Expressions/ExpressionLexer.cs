/*
 * Splits expression text into tokens one at a time and rewrites stored expressions through a
 * global symbol-name mapper. Create strips a leading '=' and widens the symbol checker; plain text
 * is instead trimmed and normalized. The constructor reads the first token, so Current is valid at
 * once. MoveToNext sorts the next characters into whitespace, end, symbol or identifier,
 * comparison operator, number or single character, using the input source's save point to back out
 * of a lookahead. The static update functions lex with whitespace kept and re-join every token's
 * text, mapping only symbol tokens, so the rewritten text keeps the original spacing.
 */
namespace DalleZo.Avalanche.Expressions
{
	using System;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Globalization;

	public class ExpressionLexer
	{
		/// <summary>
		/// When false, runs of blanks come back as WhitespaceToken, so joining the tokens' text
		/// reproduces the input; the update functions build their lexers this way.
		/// </summary>
		public bool IgnoreWhitespace;

		private PositionTrackingInputSource myInputSource;
		private LexerToken myCurrentToken;
		private readonly DalleZo.Utility.SymbolValidityChecker mySymbolValidityChecker;

		/// <summary>
		/// Shared by every instance; while it is null no name counts as mapped and every name stays
		/// unchanged.
		/// </summary>
		public static DalleZo.Utility.SymbolNameMapperDelegate GlobalSymbolNameMapper;
		/// <summary>
		/// Global switch read by UpdateExpression and shouldUpdateExpression to choose converting
		/// plain legacy text to '=' form over only renaming symbols.
		/// </summary>
		public static bool ConvertExpressionsOnUpdate;

		private ExpressionLexer(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker) :
			this(expression, symbolValidityChecker, true)
		{

		}

		private ExpressionLexer(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker, bool ignoreWhitespace)
		{
			CommonUtility.Param.NotNull(expression, symbolValidityChecker);

			InputSource source = new TextReaderInputSource(new System.IO.StringReader(expression));

			myInputSource = new PositionTrackingInputSource(source);
			mySymbolValidityChecker = symbolValidityChecker;
			IgnoreWhitespace = ignoreWhitespace;

			// Priming here means Current is never null after construction; an empty expression
			// gives an EofToken straight away.
			MoveToNext();
		}

		public LexerToken Current => myCurrentToken;

		public void MoveToNext()
		{
			myCurrentToken = MoveToNextImpl();
		}

		/// <summary>
		/// Consumes input and returns the next token without storing it; only MoveToNext keeps
		/// Current in step.
		/// </summary>
		public LexerToken MoveToNextImpl()
		{
			// The position is taken before the blanks, so a whitespace token reports where the
			// first blank sits.
			InputPosition p = GetInputPosition();
			ReadResult r = PeekChar();

			var wsData = new StringBuilder();

			while (!r.IsAtEof && Char.IsWhiteSpace(r.Char))
			{
				wsData.Append(ReadChar().Char);
				r = PeekChar();
			}

			if (!IgnoreWhitespace && wsData.Length > 0)
			{
				return new WhitespaceToken(wsData.ToString(), p);
			}

			// Taken again after the blanks so the next token reports where its own text begins.
			p = GetInputPosition();

			if (r.IsAtEof)
			{
				return new EofToken(p);
			}
			else if (char.IsLetter(r.Char) || char.IsDigit(r.Char) || r.Char == '_' ||
				mySymbolValidityChecker.IsValidSymbolBeginning(r.Char.ToString()))
			{
				// Save point so that characters scanned as a name can be given back and lexed
				// again as a number or character when no symbol rule fits.
				SaveInputPosition();

				var symbol = "";
				bool hasCharLetter = false;

				// Besides letters, digits and '_', the loop accepts '!' and any extension the
				// checker approves as a symbol beginning, so punctuated symbols are collected
				// whole.
				while (!r.IsAtEof && (char.IsLetter(r.Char) || char.IsNumber(r.Char) ||
									  r.Char == '_' || r.Char == '!' ||
									  mySymbolValidityChecker.IsValidSymbolBeginning(symbol + r.Char)))
				{
					if (char.IsLetter(r.Char))
						hasCharLetter = true;

					symbol = symbol + r.Char;
					ReadChar();
					r = PeekChar();
				}

				// A checker-valid symbol also needs a letter: "12" has none and fails the
				// identifier pattern, so it is given back and lexed again as an int.
				bool isValidSymbol = (Regex.IsMatch(symbol, "^[a-zA-Z_][a-zA-Z0-9_]*$"));
				bool isValidAvalancheSymbol = hasCharLetter && (mySymbolValidityChecker.IsValidSymbol(symbol));
				// If this is a front month symbol then it should be a valid symbol as well.
				bool isFrontMonthSymbol = Regex.IsMatch(symbol, @"^%?[1-9][0-9]?!$") ||
										  Regex.IsMatch(symbol, @"^[FGHJKMNQUVXZ][0-9][0-9]?$") ||
										  Regex.IsMatch(symbol, @"^[0-9][0-9]?[FGHJKMNQUVXZ]$");

				// Order of choice: a name valid both ways gets the dual token, then identifier
				// only, then checker only, then front-month patterns such as "5H" or "12!".
				if (isValidSymbol && isValidAvalancheSymbol)
				{
					DropSavedPosition();
					return new SymbolOrIdentifierTokenImpl(symbol, p);
				}
				else if (isValidSymbol)
				{
					DropSavedPosition();
					return new IdentifierTokenImpl(symbol, p);
				}
				else if (isValidAvalancheSymbol)
				{
					DropSavedPosition();
					return new SymbolTokenImpl(symbol, p);
				}
				else if (isFrontMonthSymbol)
				{
					DropSavedPosition();
					return new SymbolTokenImpl(symbol, p);
				}
				else
				{
					// Nothing matched: rewind to the save point so the same characters go through
					// the branches below.
					RestoreSavedPosition();
					r = PeekChar(); // explicitly get the first character otherwise a generic character will be returned and it will blow up at the of the next if storm
				}
			}
			// After a failed name attempt control falls through to here, with r holding the first
			// character again.
			if (r.Char == '=')
			{
				ReadChar();
				return new OperatorToken("=", p);
			}
			else if (r.Char == '>' || r.Char == '<')
			{
				var op = r.Char.ToString() ?? "";

				ReadChar();
				r = PeekChar();
				if (!r.IsAtEof && r.Char == '=')
				{
					op += r.Char;
					ReadChar();
					r = PeekChar();
				}
				return new OperatorToken(op, p);
			}
			else if (char.IsDigit(r.Char) || r.Char == '.')
			{
				StringBuilder sb = new StringBuilder();

				// A leading '.' skips the integer part, so ".5" lexes as the double 0.5.
				if (r.Char != '.')
				{
					for (; !r.IsAtEof && char.IsDigit(r.Char); r = PeekChar())
					{
						sb.Append(r.Char);
						ReadChar();
					}
				}

				if (!r.IsAtEof && r.Char == '.')
				{
					// Save before the dot so that a dot which turns out not to be a decimal point
					// can be handed back.
					SaveInputPosition();

					sb.Append(r.Char);
					ReadChar();
					r = PeekChar();

					for (; !r.IsAtEof && char.IsDigit(r.Char); r = PeekChar())
					{
						sb.Append(r.Char);
						ReadChar();
					}

					var val = sb.ToString();

					// A lone '.' with no digits on either side is returned as a character token,
					// not a number.
					if (val == ".")
					{
						DropSavedPosition();
						return new CharToken('.', p);
					}
					else if (val.EndsWith(".") && char.IsLetter(r.Char))
					{
						RestoreSavedPosition();
						try
						{
							val = val.Substring(0, val.Length - 1);
							int x = int.Parse(val);

							return new IntToken(x, val, p);
						}
						catch (Exception)
						{
							// Values outside the int range, such as "3000000000" above 2147483647,
							// surface as ExpressionException at the token's start.
							throw new ExpressionException("Number too big or too small to be parsed", p);
						}
					}
					else
					{
						DropSavedPosition();
						try
						{
							// The invariant culture makes '.' the decimal separator whatever the
							// current culture is.
							double x = double.Parse(val, CultureInfo.InvariantCulture);

							return new DoubleToken(x, val, p);
						}
						catch (Exception)
						{
							throw new ExpressionException("Number too big or too small to be parsed", p);
						}
					}
				}
				else
				{
					try
					{
						var val = sb.ToString();
						int x = int.Parse(val);

						return new IntToken(x, val, p);
					}
					catch (Exception)
					{
						throw new ExpressionException("Number too big or too small to be parsed", p);
					}
				}
			}
			else
			{
				// Every other character, such as '+' or '(', becomes a single CharToken.
				ReadChar();

				return new CharToken(r.Char, p);
			}
		}

		/// <summary>
		/// Reads raw text from the character source up to the next ')' outside single or double
		/// quotes, skipping one leading '(' and leaving the ')' unread. For "(x ')' y)z" it returns
		/// "x ')' y". Current is not changed.
		/// </summary>
		public string ReadRaw()
		{
			SaveInputPosition();

			StringBuilder result = new StringBuilder();
			ReadResult r;

			r = PeekChar();
			if (r.Char == '(')
			{
				ReadChar();
				r = PeekChar();
			}

			// Each quote character toggles its flag, so a ')' inside quotes does not end the read.
			bool inSingleQuote = false, inDoubleQuote = false;

			for (; !r.IsAtEof && (r.Char != ')' || inSingleQuote || inDoubleQuote); r = PeekChar())
			{
				if (r.Char == '\'')
				{
					inSingleQuote = !inSingleQuote;
				}

				if (r.Char == '"')
				{
					inDoubleQuote = !inDoubleQuote;
				}

				result.Append(ReadChar().Char);
			}

			// If input ends first, rewinding also puts back the '(' read after the save point, and
			// null signals failure.
			if (r.IsAtEof)
			{
				RestoreSavedPosition();
				return null;
			}
			else
			{
				DropSavedPosition();
				return result.ToString();
			}
		}

		public DalleZo.Utility.SymbolValidityChecker ValidityChecker => mySymbolValidityChecker;

		private ReadResult PeekChar()
		{
			return myInputSource.PeekNext();
		}

		private ReadResult ReadChar()
		{
			return myInputSource.ReadNext();
		}

		private InputPosition GetInputPosition()
		{
			return new InputPosition(myInputSource.Line, myInputSource.Column);
		}

		/// <summary>
		/// Save points do not nest: BeginSave drops any earlier one, so a lookahead must drop or
		/// restore its save before another starts.
		/// </summary>
		private void SaveInputPosition()
		{
			myInputSource.BeginSave();
		}

		private void RestoreSavedPosition()
		{
			myInputSource.RestoreSaved();
		}

		private void DropSavedPosition()
		{
			myInputSource.DropSaved();
		}

		/// <summary>
		/// Text starting with '=' (after any blanks) is lexed without the '=' using the widened
		/// checker; other text is trimmed and normalized first.
		/// </summary>
		public static ExpressionLexer Create(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			bool shouldUpdate = shouldUpdateExpression(expression, symbolValidityChecker);

			if (startsWithEqSign(expression))
			{
				string expr = removeEqExpressionMark(expression);
				var svc = getExpressionSymbolValidityChecker(symbolValidityChecker);

				return new ExpressionLexer(expr, svc);
			}
			else
			{
				string val = DalleZo.Utility.SymbolNameEncoder.Normalize(expression.Trim());
				return new ExpressionLexer(val, symbolValidityChecker);
			}
		}

		public static bool IsExpression(string expression)
		{
			CommonUtility.Param.NotNull(expression);

			return startsWithEqSign(expression);
		}

		/// <summary>
		/// A generic checker is returned unchanged; any other is combined with a new generic one in
		/// SymbolValidityChecker_AllOf.
		/// </summary>
		private static DalleZo.Utility.SymbolValidityChecker getExpressionSymbolValidityChecker(DalleZo.Utility.SymbolValidityChecker inner)
		{
			if (inner is DalleZo.Utility.SymbolValidityChecker_Generic) return inner;

			return new DalleZo.Utility.SymbolValidityChecker_AllOf(inner, new DalleZo.Utility.SymbolValidityChecker_Generic());
		}

		public static string UpdateExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			if (ConvertExpressionsOnUpdate)
			{
				return ConvertExpression(expression, symbolValidityChecker);
			}
			else
			{
				return UpdateSymbolNames(expression, symbolValidityChecker);
			}
		}

		public static string UpdateSymbolNames(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			return updateExpression(expression, symbolValidityChecker);
		}

		public static string ConvertExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			return convertExpression(expression, symbolValidityChecker);
		}

		public static string ConvertExpression(string expression)
		{
			return convertExpression(expression, new DalleZo.Utility.SymbolValidityChecker_Generic());
		}

		/// <summary>
		/// True when plain legacy text will be converted, or when any token's text, whitespace
		/// included, is known to the mapper.
		/// </summary>
		private static bool shouldUpdateExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			if (!startsWithEqSign(expression) && ConvertExpressionsOnUpdate && isLegacyExpression(expression, symbolValidityChecker))
				return true;

			string exprWithoutEqSign = removeEqExpressionMark(expression);
			var svc = getExpressionSymbolValidityChecker(symbolValidityChecker);
			var lexer = new ExpressionLexer(exprWithoutEqSign, svc, false);

			while (!(lexer.Current is EofToken))
			{
				if (IsSymbolNameMapped(lexer.Current.OriginalString))
				{
					return true;
				}

				lexer.MoveToNext();
			}

			return false;
		}

		/// <summary>
		/// Always uses a generic checker, and plain text that counts as a legacy expression gets a
		/// '=' prefix before its symbols are mapped; a single bare symbol stays plain.
		/// </summary>
		private static string convertExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			if (!(symbolValidityChecker is DalleZo.Utility.SymbolValidityChecker_Generic)) symbolValidityChecker = new DalleZo.Utility.SymbolValidityChecker_Generic();

			bool needEqSignPrefix = !startsWithEqSign(expression) && isLegacyExpression(expression, symbolValidityChecker);
			string exprWithEqSign = needEqSignPrefix ? "=" + expression.Trim() : expression;

			return updateExpression(exprWithEqSign, symbolValidityChecker);
		}

		/// <summary>
		/// For '=' text the output starts with "=" followed by every token's text in order. If A is
		/// lexed as a symbol that maps to C, "= A+B" becomes "= C+B". Blanks before the '=' are
		/// lost, and plain text is mapped whole as one name, then normalized.
		/// </summary>
		private static string updateExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			bool isExpression = startsWithEqSign(expression);

			if (isExpression)
			{
				var result = new StringBuilder("=");
				string exprWithoutEqSign = removeEqExpressionMark(expression);
				var svc = getExpressionSymbolValidityChecker(symbolValidityChecker);
				var lexer = new ExpressionLexer(exprWithoutEqSign, svc, false);

				while (!(lexer.Current is EofToken))
				{
					result.Append(MapLexerTokenString(lexer.Current));
					lexer.MoveToNext();
				}

				return result.ToString();
			}
			else
			{
				string expr = MapSymbolNameIfNeeded(expression.Trim());

				return DalleZo.Utility.SymbolNameEncoder.Normalize(expr);
			}
		}

		/// <summary>
		/// Blanks are ignored here: an empty text or a single symbol gives false, while a second
		/// symbol or any non-symbol token gives true. "ABC" is false and "ABC DEF" is true.
		/// </summary>
		private static bool isLegacyExpression(string expression, DalleZo.Utility.SymbolValidityChecker symbolValidityChecker)
		{
			if (startsWithEqSign(expression))
				return true;

			var lexer = new ExpressionLexer(expression, symbolValidityChecker, true);
			bool haveSymbol = false;

			while (true)
			{
				if (lexer.Current is EofToken)
					return false;
				else if (lexer.Current is SymbolToken)
				{
					if (!haveSymbol)
					{
						haveSymbol = true;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return true;
				}
				lexer.MoveToNext();
			}
		}

		/// <summary>
		/// Only the first character that is not a blank decides the result; null, empty or
		/// all-blank text gives false.
		/// </summary>
		private static bool startsWithEqSign(string expression)
		{
			if (expression == null)
				return false;

			for (int i = 0; i < expression.Length; i++)
			{
				char c = expression[i];

				if (!char.IsWhiteSpace(c))
				{
					return c == '=';
				}
			}

			return false;
		}

		/// <summary>
		/// Drops everything up to and including the first '='; when that '=' is the last character,
		/// the input is returned as it is, '=' included.
		/// </summary>
		private static string removeEqExpressionMark(string expression)
		{
			if (startsWithEqSign(expression))
			{
				int pos = expression.IndexOf('=') + 1;
				if (pos >= expression.Length)
					return expression;
				else
					return expression.Substring(pos);
			}
			else
				return expression;
		}

		private static string addEqExpressionMark(string expression)
		{
			if (expression != null && !startsWithEqSign(expression))
				return "=" + expression;
			return expression;
		}

		private static bool IsSymbolNameMapped(string originalSymbolName)
		{
			if (GlobalSymbolNameMapper != null)
			{
				// The mapped name is discarded; only whether a mapping exists matters here.
				GlobalSymbolNameMapper(originalSymbolName, out var isMapped, out _);

				return isMapped;
			}
			else
			{
				return false;
			}
		}

		private static string MapSymbolNameIfNeeded(string originalSymbolName)
		{
			if (GlobalSymbolNameMapper != null)
			{
				GlobalSymbolNameMapper(originalSymbolName, out var isMapped, out string result);

				return !isMapped ? originalSymbolName : result;
			}
			else
			{
				return originalSymbolName;
			}
		}

		private static string MapLexerTokenString(LexerToken token)
		{
			// Tokens that are symbols, dual symbol-identifier tokens included, are mapped;
			// identifiers and every other token pass through verbatim.
			if (token is SymbolToken)
			{
				return MapSymbolNameIfNeeded(token.OriginalString);
			}
			else
			{
				return token.OriginalString;
			}
		}
	}
}
