/*
 * Turns an expression string into tokens one at a time. The constructor reads the first token, and
 * each advance call replaces it with the next; currentToken and currentTokenType expose it.
 * Whitespace between tokens is skipped, and numbers, identifiers and quoted strings each form one
 * token. Any other character is a one-character token, and end of input gives type NONE with empty
 * text.
 */
using System;
using System.IO;

namespace DalleZo.Avalanche.Langugage
{
	public class StringLexer : Lexer
	{
		private string myExpression;
		private int myReadPosition;
		private string myCurrentToken;	// Keep it simple for now. Put string here. No need to create Token objects.
		private TokenType myCurrentTokenType;

		public StringLexer(string expression)
		{
			myExpression = expression;
			advance();
		}

		public void advance()
		{
			while (myReadPosition != myExpression.Length && Char.IsWhiteSpace(myExpression, myReadPosition))
			{
				++myReadPosition;
			}

			if (myReadPosition == myExpression.Length)
			{
				myCurrentTokenType = TokenType.NONE;
				myCurrentToken = "";
				return;
			}

			char currentCharacter = myExpression[myReadPosition++];
			myCurrentToken = currentCharacter.ToString();

			if (Char.IsDigit(currentCharacter))
			{
				myCurrentTokenType = TokenType.NUMBER;

				while (myReadPosition != myExpression.Length && Char.IsDigit(myExpression, myReadPosition))
				{
					myCurrentToken += myExpression[myReadPosition++];
				}

				// A single dot after the integer digits starts a fraction, so "12.50" is one
				// token; a dot with no digits after it still joins, giving "7.".
				if (myReadPosition != myExpression.Length && myExpression[myReadPosition] == '.')
				{
					myCurrentToken += '.';
					++myReadPosition;
					while (myReadPosition != myExpression.Length && Char.IsDigit(myExpression, myReadPosition))
					{
						myCurrentToken += myExpression[myReadPosition++];
					}
				}

				return;
			}

			bool dollarPrefix = currentCharacter == '$';
			// Identifiers start with a letter, '%' or '$', then take letters and apostrophes, then
			// digits, e.g. "ab'c12".
			if (Char.IsLetter(currentCharacter) || currentCharacter == '%' || dollarPrefix)
			{
				myCurrentTokenType = TokenType.IDENTIFIER;

				while (myReadPosition != myExpression.Length && (Char.IsLetter(myExpression, myReadPosition) || myExpression[myReadPosition]=='\''))
				{
					myCurrentToken += myExpression[myReadPosition++];
				}

				int digits = 0;
				while (myReadPosition != myExpression.Length && Char.IsDigit(myExpression[myReadPosition]))
				{
					myCurrentToken += myExpression[myReadPosition++];
					++digits;
				}

				// A '!' joins only after at most two trailing digits, so "x12!" is one token, but
				// in "x123!" the '!' is left for the next token.
				if (digits <= 2 && myReadPosition != myExpression.Length && myExpression[myReadPosition] == '!')
				{
					myCurrentToken += myExpression[myReadPosition];
					++myReadPosition;
				}

				if (myReadPosition != myExpression.Length && myExpression[myReadPosition] == ';')
				{
					myCurrentToken += myExpression[myReadPosition];
					++myReadPosition;
					while (myReadPosition != myExpression.Length && (Char.IsDigit(myExpression, myReadPosition) || Char.IsLetter(myExpression, myReadPosition) || myExpression[myReadPosition] == ';'))
					{
						myCurrentToken += myExpression[myReadPosition++];
						++digits;
					}

				}

				// For a '$' token not at the end, the next character is appended whatever it is,
				// then any letters and digits, so "$a:b2" lexes as one token.
				if (!dollarPrefix || myReadPosition == myExpression.Length)
				{
					return;
				}

				myCurrentToken += myExpression[myReadPosition];
				++myReadPosition;

				while (myReadPosition != myExpression.Length && (Char.IsDigit(myExpression, myReadPosition) || Char.IsLetter(myExpression, myReadPosition)))
				{
					myCurrentToken += myExpression[myReadPosition++];
					++digits;
				}
				
			    return;
			}

            if (currentCharacter == '\'')
            {
                // The quotes are dropped, leaving only the text between them; input that ends
                // before a closing quote throws InterpreterException.
                myCurrentTokenType = TokenType.STRING;
                myCurrentToken = "";

                while (myReadPosition != myExpression.Length && myExpression[myReadPosition] != '\'')
                {
                    myCurrentToken += myExpression[myReadPosition++];
                }

                if (myReadPosition == myExpression.Length)
                {
                    throw new InterpreterException("Unterminated string constant", this);
                }

                ++myReadPosition;
                return;
            }

			myCurrentTokenType = TokenType.CHARACTER;
		}

		#region Lexer Members

		public string currentToken
		{
			get
			{
				return myCurrentToken;
			}
		}

		public TokenType currentTokenType
		{
			get
			{
				return myCurrentTokenType;
			}
		}

        public void describeCurrentPosition(TextWriter writer)
        {
            // The token's start column is the read position minus its length; for "1 + x" with
            // current token "x", that is 5 - 1 = 4, and '^' is indented under it.
            int currentPosition = myReadPosition - myCurrentToken.Length;
            writer.WriteLine("Column: " + currentPosition);
            writer.WriteLine(myExpression);
            for (int i = 0; i < currentPosition; ++i)
            {
                writer.Write(' ');
            }
            writer.WriteLine('^');
        }

		#endregion
	}
}
