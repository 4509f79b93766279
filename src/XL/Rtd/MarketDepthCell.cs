/*
 * Implements the "*MD" market depth topic. The factory passes the topic arguments to its single
 * parser, which either builds a market depth request or returns null. On null, the factory builds
 * an error topic from the parser's error text, so GetErrorText must be read after the Parse call
 * it describes. A valid request goes to MarketDepthCell, which owns the request and its service,
 * raises a change on each service notification and maps the service state to a cell value.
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
	internal class MarketDepthCell : RtdTopicBase
   {
		private XLMarketDepthCellParams myRq;
		private MarketDepthCellService mySvc;

		public MarketDepthCell(IRtdTopicManager parent, int topicID, XLMarketDepthCellParams rq) : base(parent, topicID)
   	{
   		myRq = rq;
			mySvc = new MarketDepthCellService(myRq, onChanged);
		   FireChanged();
		}

		public override void Dispose()
		{
			if (mySvc != null) { mySvc.Dispose(); mySvc = null; }
			if (myRq != null) { myRq.Dispose(); myRq = null; }
			base.Dispose();
		}

		private void onChanged(INodeSvcT<XLMarketDepthCellParamsView, TVarView> src) { FireChanged(); }

		protected override Object getValue()
		{
			if (mySvc.IsError) return mySvc.ErrorView.ToString();
			if (mySvc.IsReady)
			{
				var bbgView = mySvc.RpView;
				var val = bbgView.ToValueObject();
				if (!XllUtil.isUndefined(val))
				{
					// Only the "Time" field, matched in any case, is converted to local time;
					// every other field's value is returned unchanged.
					if ("Time".Equals(myRq.Field.Value, StringComparison.OrdinalIgnoreCase))
						return RtdValueDecoder.EnsureLocalTimeIfDateTime(val);
					return val;
				}
			}
			return null;
		}

		protected override FlatHandle getValueHandle(bool addRef) { return mySvc.RpHandle.AddRefIf(addRef); }
	}

   internal class MarketDepthCellParser : RtdTopicParser
   {
   	public bool IsValid = true;
   	private bool isValidCount = true;
   	private bool isValidSymbol = true;
	   private bool isValidField = true;
		private bool isValidIndex = true;

   	public MarketDepthCellParser() { }

   	public XLMarketDepthCellParams Parse(string[] args)
   	{
   		Args = args;

   		// The layout read here is [1] symbol, [2] field, [3] depth type, [4] side, [5] row, with
   		// position 0 never read. Only symbol and field are checked for content, so an empty depth
   		// type or side passes.
   		isValidCount = Count == 6;
		   isValidSymbol = NotNullOrEmptyAt(1);
		   isValidField = NotNullOrEmptyAt(2);
		   IsValid = isValidCount && isValidSymbol && isValidField;
			if (!IsValid) return null;

			Int32 row;
		   // The row must parse as an Int32. For example, "3" becomes 3, while "x" or a value past
		   // Int32 range fails with "Invalid Index".
		   if (!Int32.TryParse(StringAt(5), out row))
		   {
				IsValid = isValidIndex = false;
				return null;
		   }

			var rq = new XLMarketDepthCellParams();
			rq.Symbol.Set(StringAt(1));
			rq.Field.Set(StringAt(2));
			rq.MDType.Set(StringAt(3));
			rq.Side.Set(StringAt(4));
			rq.Row.Set(row);
			return rq;
   	}

   	public String GetErrorText()
   	{
			// The checks run in a fixed order and only the first failed check is reported. A count
			// error therefore hides a missing symbol.
			if(!isValidCount) return "Unexpected RTD arguments count";
			if(!isValidSymbol) return "Missing Symbol";
			if(!isValidField) return "Missing Field";
			if(!isValidIndex) return "Invalid Index";
			return "OK";
   	}
   }

	internal class MarketDepthCellFactory : IRtdTopicFactory
	{
		private MarketDepthCellParser TopicParser = new MarketDepthCellParser();

		public string RtdID { get { return "*MD"; } }

		/// <summary>
		/// The match ignores case, so "*md" is also accepted.
		/// </summary>
		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new MarketDepthCell(parent, topicID, rq);
		}
	}
}
