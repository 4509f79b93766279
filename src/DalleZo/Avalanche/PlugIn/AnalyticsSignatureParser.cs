using System;

namespace DalleZo.Avalanche.PlugIn
{
	/// <summary>
	/// Reads an analytics record signature as AnalyticsRecordProxy.ExportSignature writes it:
	/// "SYMBOL[Name(p1,p2,...)]", "SYMBOL[Name]" or "SYMBOL[]". A symbol without the bracketed
	/// part carries no analytics.
	/// </summary>
	public class AnalyticsSignatureParser
	{
		private readonly string mySignature;

		public AnalyticsSignatureParser(string signature)
		{
			mySignature = signature;
		}

		/// <summary>
		/// Splits the signature into the base symbol, the analytics name (empty for "SYMBOL[]") and
		/// the parameter texts (none when the name has no parentheses). False when the signature
		/// carries no well formed analytics part.
		/// </summary>
		public bool ExtractRecordSignature(out string baseSymbolName, out string analyticsName, out string[] analyticsParams)
		{
			baseSymbolName = mySignature == null ? "" : mySignature.Trim();
			analyticsName = "";
			analyticsParams = new string[0];

			int open = baseSymbolName.IndexOf('[');
			if (open < 0 || !baseSymbolName.EndsWith("]"))
				return false;

			string inner = baseSymbolName.Substring(open + 1, baseSymbolName.Length - open - 2).Trim();
			baseSymbolName = baseSymbolName.Substring(0, open).Trim();

			int paren = inner.IndexOf('(');
			if (paren < 0)
			{
				analyticsName = inner;
				return true;
			}
			if (!inner.EndsWith(")"))
				return false;

			analyticsName = inner.Substring(0, paren).Trim();
			string parameters = inner.Substring(paren + 1, inner.Length - paren - 2);
			if (parameters.Trim().Length > 0)
			{
				analyticsParams = parameters.Split(',');
				for (int i = 0; i < analyticsParams.Length; i++)
					analyticsParams[i] = analyticsParams[i].Trim();
			}
			return true;
		}

		/// <summary>
		/// The symbol without its analytics part: "XXU2005[MyAnalytics(10,125)]" gives "XXU2005".
		/// </summary>
		public static string StripAnalyticsFromSymbolName(string symbolName)
		{
			string baseSymbolName, analyticsName;
			string[] analyticsParams;
			if (new AnalyticsSignatureParser(symbolName).ExtractRecordSignature(out baseSymbolName, out analyticsName, out analyticsParams))
				return baseSymbolName;
			return symbolName;
		}
	}
}
