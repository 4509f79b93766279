/*
 * Accepts exactly three RTD arguments, with a non-empty symbol at index 1 and a non-empty field at
 * index 2, and turns them into an XLIPACellParams with IsSnapshot off. On failure it returns null,
 * and GetErrorText names the first failing check.
 */
using DORLABEX.Base;

namespace XL.Rtd {
	class BondAnalyticsCellParser : RtdTopicParser {
		public bool IsValid = true;
		bool isValidCount = true;
		bool isValidSymbol = true;
		bool isValidField = true;

		public BondAnalyticsCellParser() { }

		public XLIPACellParams Parse(string[] args) {
			Args = args;

			// Example: two arguments fail here, and GetErrorText reports the count even if a
			// symbol is present.
			isValidCount = Count == 3;
			isValidSymbol = NotNullOrEmptyAt(1);
			isValidField = NotNullOrEmptyAt(2);

			IsValid = isValidCount &&
				isValidSymbol &&
				isValidField;

			if (!IsValid) {
				return null;
			}

			var rq = new XLIPACellParams();
			rq.Symbol.Set(StringAt(1));
			rq.Field.Set(StringAt(2));
			rq.IsSnapshot.Set(false);

			return rq;
		}

		public string GetErrorText() {
			if (!isValidCount) {
				return "Unexpected RTD arguments count";
			}
			if (!isValidSymbol) {
				return "Missing Symbol";
			}
			if (!isValidField) {
				return "Missing Field";
			}

			return "OK";
		}
	}
}
