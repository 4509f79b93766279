/*
 * Creates forward curve definition topics for the ID "*FCDC", matched ignoring case. The parser
 * returns a plain params object, and a null result becomes an error topic with the parser's
 * message.
 */
using System;


namespace XL.Rtd {
	class ForwardCurvesDefCellFactory : IRtdTopicFactory {
		ForwardCurvesDefCellParser TopicParser = new ForwardCurvesDefCellParser();

		public string RtdID {
			get { return "*FCDC"; }
		}

		public bool IsRtdID(string rtdID) {
			return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var t = TopicParser.Parse(topicArgs);
			if (t==null) {
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}
			return new ForwardCurvesDefCell(parent, topicID, t);
		}
	}
}
