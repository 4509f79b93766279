/*
 * Two factories parse topic arguments with QuoteCellParser and build a QuoteCellS. They differ
 * only in their ids, "*QBS" and "*Q", and both match an id without regard to case. The first
 * factory also holds helpers that reshape an options argument list into a two-element array: an
 * analytics record signature followed by the field.
 */
using System;
using CU;
using CU.Core;
using CU.ShMem;
using static XL.Common.XLUdfInfo;
using XL.Services;
using DORLABEX.Common.Services;
using DORLABEX.Base;

namespace XL.Rtd
{
	internal class OptionsCellFactory : IRtdTopicFactory
	{
		private QuoteCellParser TopicParser = new QuoteCellParser();

		public String RtdID
		{
			get { return "*QBS"; }
		}

		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new QuoteCellS(parent, topicID, rq);
		}

		private static string[] adjustTopicArgs(string[] topicArgs)
		{
			// Positions 1 to 6 are read as symbol, field, interest rate, dividend rate, option
			// volatility price and underlying volatility price. An array shorter than 7 elements
			// throws IndexOutOfRangeException.
			var indexParamPos = 1;
			var symbol = topicArgs[indexParamPos + 0];
			var field = topicArgs[indexParamPos + 1];
			var interestRate = topicArgs[indexParamPos + 2];
			var dividendRate = topicArgs[indexParamPos + 3];
			var optionImpVolPrice = topicArgs[indexParamPos + 4];
			var underlyingImpVolPrice = topicArgs[indexParamPos + 5];

			//and compose out signature
			var analyticsRecordSignature = composeAnalyticsRecordSignature(symbol,
				interestRate, dividendRate, optionImpVolPrice, underlyingImpVolPrice);

			// The field is left out of the signature and returned as the second element.
			return new[] { analyticsRecordSignature, field };
		}

		private static string composeAnalyticsRecordSignature(
			string symbol, string interestRate, string dividendRate,
			string optionImpVolPrice, string underlyingImpVolPrice)
		{
			// For example, "ABC" with "0.05", "0.01", "0.2" and "0.3" gives "ABC[Black
			// Scholes(0.05,0.01,0.2,0.3)]". The inputs are concatenated without trimming or
			// validation.
			return symbol + "[Black Scholes("
			       + interestRate + "," + dividendRate + "," + optionImpVolPrice + "," + underlyingImpVolPrice + ")]";
		}
	}

	internal class OptionsCellFactory_BetaOnly : IRtdTopicFactory
	{
		private QuoteCellParser TopicParser = new QuoteCellParser();

		public String RtdID
		{
			get { return "*Q"; }
		}

		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new QuoteCellS(parent, topicID, rq);
		}
	}
}
