/*
 * Builds bond analytics topics. The fixed ID is matched ignoring case, and arguments go through
 * one reused parser. A failed parse yields an error topic carrying the parser's message.
 */
using System;

namespace XL.Rtd {
	class BondAnalyticsCellFactory : IRtdTopicFactory {
		BondAnalyticsCellParser TopicParser = new BondAnalyticsCellParser();

		public string RtdID {
			get { return "*ICEIPACELL"; }
		}

		public bool IsRtdID(string rtdID) {
			return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var valueParams = TopicParser.Parse(topicArgs);
			if (valueParams==null) {
				// GetErrorText reads the flags set by the Parse call just above, so the two calls
				// must stay paired.
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}
			return new BondAnalyticsCell(parent, topicID, valueParams);
		}
	}
}
