/*
 * Reads the symbol list, aggregation, time range, index and time reference type from argument
 * positions 1 to 5 into XLTimeSeriesTimelineCellParams. The first missing or invalid required item
 * sets the error text and returns null.
 */
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using CU;


namespace XL.Rtd {
	class HistoricTimelineCellParser : RtdTopicParser {
		string myErrorText;
		StrReader myStrReader = new StrReader();

		public HistoricTimelineCellParser() { }

		/// <summary>
		/// Records the message for GetErrorText and returns null, so each check can end with return
		/// SetError(...).
		/// </summary>
		XLTimeSeriesTimelineCellParams SetError(string errorText) {
			myErrorText = errorText;
			return null;
		}

		public XLTimeSeriesTimelineCellParams Parse(string[] args) {
			Args = args;

			// Cleared on each call, so text from an earlier failed parse does not carry over to a
			// later one.
			myErrorText = string.Empty;


			var symbolList = StringAt(1);
			var aggregation = StringAt(2);
			var timeRange = StringAt(3);
			var index = StringAt(4);
			var timeRefType = StringAt(5);

			// Checks run in this order, and only the first failure is reported.
			if (string.IsNullOrEmpty(symbolList)) {
				return SetError("Missing symbol list");
			}
			if (string.IsNullOrEmpty(aggregation)) {
				return SetError("Missing aggregation");
			}
			if (string.IsNullOrEmpty(timeRange)) {
				return SetError("Missing time range");
			}
			if (string.IsNullOrEmpty(index)) {
				return SetError("Missing index");
			}

			int iIndex = 1;

			try {
				// The index must parse as an integer: "2" gives 2, while "x" gives Invalid index.
				iIndex = int.Parse(index);
			} catch {
				return SetError("Invalid index");
			}

			// A missing or unparsable time reference type falls back to Default
			// without error.
			var trt = ETimeRefType.Default;
			if (!string.IsNullOrEmpty(timeRefType)) {
				try {
					// The cast accepts any integer, including one with no named ETimeRefType
					// member.
					trt = (ETimeRefType)int.Parse(timeRefType);
				} catch {
				}
			}

			// Only the symbol list is decoded; aggregation and time range are stored as given.
			return new XLTimeSeriesTimelineCellParams() {
				SymbolList = { Value = CU.ShMem.TRemoteString.Decode(symbolList) },
				Aggregation = { Value = aggregation },
				TimeRange = { Value = timeRange },
				Index = { Value = iIndex },
				TimeRefType = { Value = trt }
			};
		}

		public string GetErrorText() {
			return myErrorText;
		}

	}
}
