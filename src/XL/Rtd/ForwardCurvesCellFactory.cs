/*
 * Creates forward curve topics for the ID "*FCC", matched ignoring case. A
 * ForwardCurvesCellParser, which takes all its parsing from FormulaCellParser, supplies the
 * request, and a null result becomes an error topic with the parser's message.
 */
using System;


namespace XL.Rtd {
	class ForwardCurvesCellFactory : IRtdTopicFactory {
		ForwardCurvesCellParser TopicParser = new ForwardCurvesCellParser();

		public string RtdID {
			get { return "*FCC"; }
		}

		public bool IsRtdID(string rtdID) {
			return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var valueParams = TopicParser.Parse(topicArgs);
			if (valueParams==null) {
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}
			return new ForwardCurvesCell(parent, topicID, valueParams);
		}
	}
}
