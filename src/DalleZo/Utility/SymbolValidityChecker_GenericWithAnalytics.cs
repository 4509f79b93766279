/*
 * Applies the generic checks without a length limit and without ~ as a first character, and also
 * accepts one bracketed suffix at the very end, as in "ABC[x]".
 */
using System;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Same as generic symbol name validity checker, but allowing analytic suffixes to be used.
	/// </summary>
	public class SymbolValidityChecker_GenericWithAnalytics : SymbolValidityChecker
	{
		public bool IsValidSymbol(string s)
		{
			assert.NotNull(s);
			bool valid, validBeg;
			TestValidity( s, out valid, out validBeg );
			return valid;
		}

		public bool IsValidSymbolBeginning(string s)
		{
			assert.NotNull(s);
			bool valid, validBeg;
			TestValidity( s, out valid, out validBeg );
			return validBeg;
		}

		private static bool IsValidFirstChar(char ch)
		{
			return char.IsLetter(ch) || "@%$".IndexOf(ch) >= 0 || ch == '\'';
		}

		private static void TestValidity(string s, out bool isValidSymbol, out bool isValidSymbolBeginning)
		{
			if( s == null )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = false;
				return;
			}
			if( s.Length == 0 )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = true;
				return;
			}

			if( !IsValidFirstChar( s[0] ) )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = false;
				return;
			}

			bool wasOpenQuote = false;
			bool wasOpenBracket = false;
			bool wasCloseBracket = false;
			foreach(char ch in s.ToCharArray())
			{
				// Any character after a closing bracket fails, so the bracket group must end the
				// name: "ABC[x]d" is rejected.
				if( wasCloseBracket )
				{
					isValidSymbol = false;
					isValidSymbolBeginning = false;
					return;
				}
				if( ch == '\'' )
					wasOpenQuote = !wasOpenQuote;
				else if( !wasOpenQuote)
				{
					if( ch == '[' )
					{
						// Nested opening brackets fail here, and a closing bracket without an
						// opening one fails below.
						if( wasOpenBracket )
						{
							isValidSymbol = false;
							isValidSymbolBeginning = false;
							return;
						}
						wasOpenBracket = true;
					}
					else if ( ch == ']' )
					{
						if( !wasOpenBracket )
						{
							isValidSymbol = false;
							isValidSymbolBeginning = false;
							return;
						}
						wasCloseBracket = true;
						wasOpenBracket = false;
					}
					else if( SymbolNameEncoder.Special.IndexOf(ch) >= 0 )
					{
						// Inside brackets, other special characters such as commas or spaces still
						// fail unless quoted.
						isValidSymbol = false;
						isValidSymbolBeginning = false;
						return;
					}
				}
			}

			// An open quote or bracket at the end, as in "ABC[x", gives a valid beginning only.
			isValidSymbol = !wasOpenQuote && !wasOpenBracket;
			isValidSymbolBeginning = true;
			return;
		}
	}
}
