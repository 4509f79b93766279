/*
 * Creates publisher info topics for the ID "*P". The parsed request only decides whether
 * construction goes ahead, since the ConnectionInfoCellM built on success takes no request.
 */
using System;

namespace XL.Rtd {
	class PublisherInfoCellFactory : IRtdTopicFactory {
		PublisherInfoCellParser TopicParser = new PublisherInfoCellParser();

		public string RtdID {
			get { return "*P"; }
		}

		public bool IsRtdID(string rtdID) {
			return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var valueParams = TopicParser.Parse(topicArgs);
			if (valueParams==null) {
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}

			return new ConnectionInfoCellM(parent, topicID);
		}
	}
}
