/*
 * Pairs a position's symbol with its id and orders such pairs by id using string.Compare. Nulls
 * and objects that are not SSLSymbol sort before any symbol.
 */
using System.Collections;

namespace DalleZo.Avalanche.SharedSymbolsLists
{
	class SSLSymbol
	{
		public SSLSymbol(string symbol, string id)
		{
			mySymbol = symbol;
			myId     = id;
		}

		public string Symbols	{ get { return mySymbol; } }
		public string Id		{ get { return myId; } }

		/// <summary>
		/// Returning only the symbol is how SSLPortfoliosResponse turns the sorted entries into its
		/// plain symbol array.
		/// </summary>
		public override string ToString()
		{
			return mySymbol;
		}

		private string mySymbol;
		private string myId;
	}

	class SSLSymbolsComparer:IComparer
	{
		public int Compare(object x, object y)
		{
			SSLSymbol sym1 = x as SSLSymbol;
			SSLSymbol sym2 = y as SSLSymbol;

			if (sym1 == null)
			{
				if (sym2 == null)
					return 0;
				else
					return -1;
			}
			else if (sym2 == null)
				return 1;

			return string.Compare(sym1.Id, sym2.Id);
		}
	}
}
