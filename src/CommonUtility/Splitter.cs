using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommonUtility
{
	/// <summary>
	/// Splits a string using a delimiter, but enables preserving delimiters inside quotes
	/// and allows doubling the quote for combining with the delimiter.
	/// </summary>
	public class Splitter
	{
		/// <summary>
		/// Splits a string using a delimiter, but enables preserving delimiters inside quotes
		/// and allows doubling the quote for combining with the delimiter.
		/// <example>Assuming the string is  ," , ,a test,""cool text"," "".", the method
		/// will split the input string into the following tokens:
		/// <list type="">
		/// <item><description>"string.Empty"</description></item>
		/// <item><description>" , "</description></item>
		/// <item><description>"a test"</description></item>
		/// <item><description>"\"cool text\""</description></item>
		/// <item><description>"\" ."</description></item>
		/// </list>
		/// </example>
		/// </summary>
		/// <param name="input">The string that needs to be splitted</param>
		/// <param name="delimiter">The delimiter token</param>
		/// <param name="options">If <see cref="StringSplitOptions.RemoveEmptyEntries"/> 
		/// is passed, empty segments are left out of the result</param>
		/// <returns>An IEnumerable over the string segments that are between the delimiters
		/// and outside the quotes.</returns>
		public static IEnumerable<string> SplitQuoted(string input, string delimiter, StringSplitOptions options = StringSplitOptions.None)
		{
			// Quote characters stay in the tokens. A quoted "b,c" is returned with its quotes.
			var token = new StringBuilder(input.Length);
			var quoted = false;

			for (var i = 0; i < input.Length; i++)
			{
				if (IsQuote(input[i]))
				{
					// A doubled quote is copied as two chars and does not change the quoted state.
					// Both chars are consumed by the ++i.
					if (IsDoubleQuote(i, input))
					{
						token.Append(input[i])
							 .Append(input[++i]);
						continue;
					}

					quoted = !quoted;
					token.Append(input[i]);
					continue;
				}

				// Inside quotes, delimiters are plain text.
				if (quoted)
				{
					token.Append(input[i]);
					continue;
				}

				if (IsDelimiter(input, i, delimiter))
				{
					// With None, empty tokens between adjacent delimiters are returned too, so
					// "a,,b" gives "a", "", "b".
					if (options == StringSplitOptions.None || options == StringSplitOptions.RemoveEmptyEntries && token.Length > 0)
					{
						yield return token.ToString();
					}

					token.Clear();
					// Advances by length-1 because the for loop adds the last 1.
					JumpOverDelimiter(ref i, delimiter);
					continue;
				}

				token.Append(input[i]);
			}

			// With None, the final token is always returned, so an empty input still gives one
			// empty string.
			if (options == StringSplitOptions.RemoveEmptyEntries && token.Length == 0)
			{
				yield break;
			}

			yield return token.ToString();
		}

		private static bool IsQuote(char c)
		{
			return c == '"';
		}

		private static bool IsDoubleQuote(int i, string input)
		{
			return i < input.Length - 1 && IsQuote(input[i + 1]);
		}

		private static void JumpOverDelimiter(ref int i, string delimiter)
		{
			i += delimiter.Length - 1;
		}

		private static bool IsDelimiter(string input, int index, string delimiter)
		{
			if (input[index] != delimiter.First())
			{
				return false;
			}

			// Rejects a delimiter that would run past the end of the input.
			if (input.Length - 1 - index < delimiter.Length - 1)
			{
				return false;
			}

			for (int i = 0; i < delimiter.Length; i++)
			{
				if (input[index + i] != delimiter[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
