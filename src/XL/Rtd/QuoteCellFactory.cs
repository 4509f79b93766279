/*
 * Creates quote-cell topics: QuoteCellParser validates the arguments, a null result becomes an
 * error topic with the parser's message, and a valid request becomes a QuoteCellS.
 */
using CU;
using DORLABEX.Base;
using System;

namespace XL.Rtd
{
    class QuoteCellFactory : IRtdTopicFactory
    {
        private QuoteCellParser TopicParser = new QuoteCellParser();
        public string RtdID { get { return "*QC"; } }

        /// <summary>
        /// Matches the "*QC" identifier regardless of letter case.
        /// </summary>
        public bool IsRtdID(string rtdID)
        {
            return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
        }


        #region IRtdTopicFactory
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);

            if (rq == null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }
            else
            {
                return new QuoteCellS(parent, topicID, rq);
            }
        }

        #endregion
    }
}
