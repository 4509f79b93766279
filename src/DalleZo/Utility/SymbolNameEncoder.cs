using System;
using System.Text;
using System.Globalization;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// For convenience a special notation may be applied to call the symbols,
	/// which contain special characters. This class converts originally provided
	/// symbol names to encoded versions.
	/// </summary>
	public class SymbolNameEncoder
	{
		/// <summary>
		/// Special symbols, that are disallowed as names, unless
		/// encoded.
		/// </summary>
		public static readonly string Special = " +-*/[].(),|";

		/// <summary>
		/// Characters that are not allowed even after encoding.
		/// </summary>
		public static readonly char[] NotAllowed = "'".ToCharArray();

		/// <summary>
		/// Index by this.
		/// </summary>
		private static readonly char[] SpecialCA = Special.ToCharArray();

		public static bool IsEncoded( string encodedSymbolName )
		{
			assert.NotNull(encodedSymbolName);
			// A lone quote is not encoded; at least the two quotes are needed, so "''" counts as
			// encoded with an empty name.
			return encodedSymbolName.Length > 1 &&
				encodedSymbolName.StartsWith("'") &&
				encodedSymbolName.EndsWith("'");
		}

		public static bool IsEncodedBeginning(string encodedSymbolNamePart)
		{
			assert.NotNull(encodedSymbolNamePart);
			return encodedSymbolNamePart.Length >= 1 &&
				encodedSymbolNamePart.StartsWith("'");
		}

		public static bool ShouldEncode(string originalSymbolName)
		{
			assert.NotNull(originalSymbolName);
			return originalSymbolName.IndexOfAny(SpecialCA) >= 0;
		}

		public static bool CanEncode(string originalSymbolName)
		{
			assert.NotNull(originalSymbolName);
			return originalSymbolName.IndexOfAny(NotAllowed) < 0;
		}

		public static string Decode(string encodedSymbolName)
		{
			assert.NotNull(encodedSymbolName);
			return ( IsEncoded(encodedSymbolName) )?
				encodedSymbolName.Substring(1, encodedSymbolName.Length - 2):
				encodedSymbolName;
		}

		public static string DecodePart(string encodedSymbolNamePart)
		{
			assert.NotNull(encodedSymbolNamePart);
			// Handles a name still being typed: the opening quote is removed, and the closing one
			// too if present, so "'AB" and "'AB'" both give "AB".
			if( encodedSymbolNamePart.Length > 0 && encodedSymbolNamePart.StartsWith("'") )
			{
				return ( encodedSymbolNamePart.Length > 1 &&
					encodedSymbolNamePart.EndsWith("'") )?
					encodedSymbolNamePart.Substring(1, encodedSymbolNamePart.Length - 2):
					encodedSymbolNamePart.Substring(1);
			}
			else
				return encodedSymbolNamePart;
		}

		public static string Encode(string originalSymbolName)
		{
			assert.NotNull(originalSymbolName);
			// Always quotes unless already encoded or holding a quote, so "ABC" becomes "'ABC'".
			return Encode_Internal(originalSymbolName, true);
		}

		/// <summary>
		/// Upper-cases with the invariant culture, strips any quotes, then quotes again only if
		/// special characters need it: "'abc'" becomes "ABC" and "a b" becomes "'A B'".
		/// </summary>
		public static string Normalize(string originalSymbolName)
		{
			assert.NotNull(originalSymbolName);
			string s = originalSymbolName.ToUpper( CultureInfo.InvariantCulture );
			string orig = Decode(s);
			string enc = Encode_Internal(orig, false); // Ensure the correct encoding
			return enc;
		}

		private static string Encode_Internal(string symbolName, bool encodeAlways)
		{
			assert.NotNull(symbolName);
			if( IsEncoded(symbolName) ||
				!CanEncode(symbolName) ||
				!encodeAlways && !ShouldEncode(symbolName) )
				return symbolName;
			return "'" + symbolName + "'";
		}

		/// <summary>
		/// Given potential possible symbol name, cuts its current part (if encoded).
		/// </summary>
		/// <param name="startsWithSymbolName">Potential (partial) symbol name</param>
		/// <returns>Current symbol name part</returns>
		public static string CutSymbolName(string startsWithSymbolName)
		{
			assert.NotNull(startsWithSymbolName);
			StringBuilder sb = new StringBuilder();
			bool wasOpenQuote = false;
			foreach(char ch in startsWithSymbolName.ToCharArray())
			{
				if( ch == '\'' )
				{
					wasOpenQuote = !wasOpenQuote;
					sb.Append(ch);
				}
				else if( wasOpenQuote )
				{
					sb.Append(ch);
				}
				else
				{
					if( Special.IndexOf(ch) >= 0 )
						break;
					sb.Append(ch);
				}
			}
			return wasOpenQuote ? null : sb.ToString();
		}

		/// <summary>
		/// Check the string for the symbol name validity using the generic
		/// checker.
		/// </summary>
		/// <param name="s">String to check.</param>
		/// <returns>True if the string represents the valid symbol name.</returns>
		public static bool IsSymbolName(string s)
		{
			assert.NotNull( s );
			SymbolValidityChecker_Generic chk = new SymbolValidityChecker_Generic();
			return chk.IsValidSymbol(s);
		}
	}
}
