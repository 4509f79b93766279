using System.Windows.Forms;

using DalleZo.Utility;

using DalleZo.Avalanche.InstrumentSuite;

namespace DalleZo.Avalanche.PlugIn
{
	/// <summary>
	/// Validates symbols carrying an analytics suffix by checking only the stripped base symbol
	/// with the inner checker.
	/// </summary>
	class SymbolValidityChecker_RecordAnalytics : SymbolValidityChecker {
		private SymbolValidityChecker myInner;
		public SymbolValidityChecker_RecordAnalytics(SymbolValidityChecker inner) {
			myInner = inner;
		}
		/// <summary>
		/// A partial symbol that already has analytics must have a complete base symbol, since the
		/// suffix follows the base name.
		/// </summary>
		public bool IsValidSymbolBeginning(string s) { // there is no way to check for valid beginnings without allowing invalid endings..
			string strippedVersion = AnalyticsSignatureParser.StripAnalyticsFromSymbolName(s);
			if (strippedVersion == s) {
				return myInner.IsValidSymbolBeginning(strippedVersion); // default
			} else { // if it is recordanalytics..
				return myInner.IsValidSymbol(strippedVersion); // consider it invalid unless it is fully correct
			}
		}
		public bool IsValidSymbol(string s) {
			string strippedVersion = AnalyticsSignatureParser.StripAnalyticsFromSymbolName(s);
			return myInner.IsValidSymbol(strippedVersion); // if stripping the analytics out gives a symbol that the originator would consider correct, we say it is valid.
		}
	}

}
