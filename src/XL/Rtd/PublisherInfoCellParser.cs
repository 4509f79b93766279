/*
 * Accepts arguments whose first entry passes IsRtdIDAt(0), with exactly two entries and a second
 * entry equal to CONNSTS ignoring case. It returns connection status params with IsSnapshot off;
 * anything else returns null.
 */
using DORLABEX.Base;

namespace XL.Rtd {
	class PublisherInfoCellParser : RtdTopicParser {
		public bool IsValid;
		bool isValidCount;
		bool isValidParameter;

		public PublisherInfoCellParser() { }

		public XLConnectionStatusParams Parse(string[] args) {
			Args = args;
		
			if (IsRtdIDAt(0)) {
				isValidCount = Count == 2;
				// The && keeps Equals from running when NotNullOrEmptyAt(1) fails.
				isValidParameter = NotNullOrEmptyAt(1) &&
					StringAt(1).Equals(@"CONNSTS", System.StringComparison.InvariantCultureIgnoreCase);
				IsValid = isValidCount &&
					isValidParameter;

				if (!IsValid) {
					return null;
				}

				return new XLConnectionStatusParams() {
					IsSnapshot = { Value = false }
				};
			}
			return null;
		}

		public string GetErrorText() {
			if (!isValidCount) {
				return @"Unexpected RTD arguments count";
			}
			if (!isValidParameter) {
				return @"Invalid RTD parameter";
			}

			return @"OK";
		}
	}
}
