using System;
using System.Globalization;
using System.IO;
using System.Text;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
{
	/// <summary>
	/// Splits study language source into tokens with one token of lookahead: TokenType, TokenValue
	/// and SourceLocation describe the current token, Read moves on to the next one.
	/// Identifiers are letters, digits and '_' (not starting with a digit); the keywords if, then,
	/// else, with, do, and, or, not, this and enum have token types of their own. Numbers with a
	/// fraction or an exponent are Double, others Integer. "text" is a String; any other character
	/// is a Char token.
	/// </summary>
	public class StudyLanguageLexer
	{
		private readonly TextReader mySource;
		private readonly SourceLocationExtractor myLocationExtractor;
		private TokenType myTokenType;
		private object myTokenValue;
		private SourceLocation mySourceLocation;

		public StudyLanguageLexer(TextReader sourceCode, SourceLocationExtractor sourceLocationExtractor)
		{
			mySource = sourceCode;
			myLocationExtractor = sourceLocationExtractor;
		}

		public TokenType TokenType
		{
			get { return myTokenType; }
		}

		public object TokenValue
		{
			get { return myTokenValue; }
		}

		/// <summary>
		/// Location of the current token's first character.
		/// </summary>
		public SourceLocation SourceLocation
		{
			get { return mySourceLocation; }
		}

		/// <summary>
		/// Returns the current token's value and moves on to the next token.
		/// </summary>
		public object ExtractTokenValue()
		{
			object value = myTokenValue;
			Read();
			return value;
		}

		public void Read()
		{
			SkipWhiteSpace();
			mySourceLocation = myLocationExtractor(mySource);

			int next = mySource.Peek();
			if (next < 0)
			{
				myTokenType = TokenType.EOF;
				myTokenValue = null;
				return;
			}

			char c = (char)next;
			if (char.IsLetter(c) || c == '_')
				ReadIdentifierOrKeyword();
			else if (char.IsDigit(c))
				ReadNumber();
			else if (c == '"')
				ReadString();
			else
			{
				mySource.Read();
				myTokenType = TokenType.Char;
				myTokenValue = c;
			}
		}

		private void SkipWhiteSpace()
		{
			while (mySource.Peek() >= 0 && char.IsWhiteSpace((char)mySource.Peek()))
				mySource.Read();
		}

		private void ReadIdentifierOrKeyword()
		{
			StringBuilder sb = new StringBuilder();
			while (mySource.Peek() >= 0 && (char.IsLetterOrDigit((char)mySource.Peek()) || mySource.Peek() == '_'))
				sb.Append((char)mySource.Read());

			string word = sb.ToString();
			myTokenValue = word;
			switch (word)
			{
				case "if": myTokenType = TokenType.If; break;
				case "then": myTokenType = TokenType.Then; break;
				case "else": myTokenType = TokenType.Else; break;
				case "with": myTokenType = TokenType.With; break;
				case "do": myTokenType = TokenType.Do; break;
				case "and": myTokenType = TokenType.And; break;
				case "or": myTokenType = TokenType.Or; break;
				case "not": myTokenType = TokenType.Not; break;
				case "this": myTokenType = TokenType.This; break;
				case "enum": myTokenType = TokenType.Enum; break;
				default: myTokenType = TokenType.Identifier; break;
			}
		}

		private void ReadNumber()
		{
			StringBuilder sb = new StringBuilder();
			bool isDouble = false;
			ReadDigits(sb);
			if (mySource.Peek() == '.')
			{
				isDouble = true;
				sb.Append((char)mySource.Read());
				ReadDigits(sb);
			}
			if (mySource.Peek() == 'e' || mySource.Peek() == 'E')
			{
				isDouble = true;
				sb.Append((char)mySource.Read());
				if (mySource.Peek() == '+' || mySource.Peek() == '-')
					sb.Append((char)mySource.Read());
				ReadDigits(sb);
			}

			string text = sb.ToString();
			int intValue;
			if (!isDouble && int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out intValue))
			{
				myTokenType = TokenType.Integer;
				myTokenValue = intValue;
				return;
			}

			double doubleValue;
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
				throw new ParseException("Malformed number " + text, mySourceLocation);
			myTokenType = TokenType.Double;
			myTokenValue = doubleValue;
		}

		private void ReadDigits(StringBuilder sb)
		{
			while (mySource.Peek() >= 0 && char.IsDigit((char)mySource.Peek()))
				sb.Append((char)mySource.Read());
		}

		private void ReadString()
		{
			mySource.Read();
			StringBuilder sb = new StringBuilder();
			int ch;
			while ((ch = mySource.Read()) != '"')
			{
				if (ch < 0)
					throw new ParseException("Unterminated string", mySourceLocation);
				sb.Append((char)ch);
			}
			myTokenType = TokenType.String;
			myTokenValue = sb.ToString();
		}
	}
}
