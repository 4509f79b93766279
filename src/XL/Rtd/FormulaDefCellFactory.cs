/*
 * Creates formula definition topics for the ID "*FDC", matched ignoring case. Arguments rejected
 * by the parser become an error topic carrying the parser's message; otherwise a FormulaDefCell is
 * built.
 */
using System;


namespace XL.Rtd {
	class FormulaDefCellFactory : IRtdTopicFactory {
		FormulaDefCellParser TopicParser = new FormulaDefCellParser();

		public string RtdID {
			get { return "*FDC"; }
		}

		public bool IsRtdID(string rtdID) {
			return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var valueParams = TopicParser.Parse(topicArgs);
			if (valueParams==null) {
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}
			return new FormulaDefCell(parent, topicID, valueParams);
		}
	}
}
