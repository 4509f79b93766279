/*
 * Validates symbol names by the generic rules: a letter, one of @%$~ or a quote first, at most 64
 * characters unless prefixed with agg@, and no special characters outside quotes. IsValidSymbol
 * and IsValidSymbolBeginning share one test that yields both answers.
 */
using System;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	public class SymbolValidityChecker_Generic : SymbolValidityChecker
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
			return char.IsLetter(ch) || "@%$~".IndexOf(ch) >= 0 || ch == '\'';
		}

		private static void TestValidity(string s, out bool isValidSymbol, out bool isValidSymbolBeginning)
		{
			if( s == null )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = false;
				return;
			}
			// An empty string cannot be a symbol but can still begin one.
			if( s.Length == 0 )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = true;
				return;
			}

			if( s.Length > 64 &&
				!s.StartsWith("agg@", StringComparison.InvariantCultureIgnoreCase) &&
				!s.StartsWith("'agg@", StringComparison.InvariantCultureIgnoreCase) )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = false;
				return;
			}
			if( !IsValidFirstChar( s[0] ) )
			{
				isValidSymbol = false;
				isValidSymbolBeginning = false;
				return;
			}

			// Allow "agg@" properties in symbol names, removing them
			// as they should not be checked
			bool hasAggPrefix = s.StartsWith("agg@", StringComparison.InvariantCultureIgnoreCase) ||
				s.StartsWith("'agg@", StringComparison.InvariantCultureIgnoreCase);
			string checkedString = s;
			// For agg@ names the first bracketed part is cut before the character scan, so
			// "agg@x[a,b]y" is checked as "agg@xy"; with no closing bracket everything from the
			// bracket on is cut.
			if( hasAggPrefix )
			{
				int comma = s.IndexOf('[');
				if( comma > 0 )
				{
					int end = s.IndexOf(']', comma);
					if( end > 0 )
						checkedString = s.Substring(0, comma) + s.Substring(end + 1);
					else
						checkedString = s.Substring(0, comma);
				}
			}

			bool wasOpenQuote = false;
			foreach(char ch in checkedString.ToCharArray())
			{
				if( ch == '\'' )
					wasOpenQuote = !wasOpenQuote;
				else if( !wasOpenQuote && SymbolNameEncoder.Special.IndexOf(ch) >= 0 )
				{
					isValidSymbol = false;
					isValidSymbolBeginning = false;
					return;
				}
			}
			// An unclosed quote leaves a valid beginning but not a valid symbol, as with "'a b".
			isValidSymbol = !wasOpenQuote;
			isValidSymbolBeginning = true;
			return;
		}
	}
}
