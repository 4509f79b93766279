/*
 * Implements the "*OBSY" option symbol topic. A factory passes the arguments to an
 * OptionsSymbolParser. If the parser returns null, the factory builds an error topic from the
 * parser's text. Otherwise it builds an OptionsSymbol, which owns the request and an
 * OptionSymbolService and raises a change on each service notification. Both factory classes have
 * identical code and the same id. The cell shows error text, then the service's string once ready,
 * and null otherwise.
 */
using System;
using CU;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd
{
	internal class OptionsSymbolFactory : IRtdTopicFactory
	{
		private OptionsSymbolParser TopicParser = new OptionsSymbolParser();

		public String RtdID
		{
			get { return "*OBSY"; }
		}

		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new OptionsSymbol(parent, topicID, rq);
		}
	}

	internal class OptionsSymbolFactory_BetaOnly : IRtdTopicFactory
	{
		private OptionsSymbolParser TopicParser = new OptionsSymbolParser();

		public String RtdID
		{
			get { return "*OBSY"; }
		}

		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new OptionsSymbol(parent, topicID, rq);
		}
	}

	internal class OptionsSymbol : RtdTopicBase
   {
		private XLOptionSymbolParams myRq;
		private OptionSymbolService mySvc;

		public OptionsSymbol(IRtdTopicManager parent, Int32 topicID, XLOptionSymbolParams rq) : base(parent, topicID)
		{
			myRq = rq;
			mySvc = new OptionSymbolService(myRq, onChanged);
		}

		public override void Dispose()
		{
			if (mySvc != null) { mySvc.Dispose(); mySvc = null; }
			if (myRq != null) { myRq.Dispose(); myRq = null; }
			base.Dispose();
		}

		private void onChanged(INodeSvcT<XLOptionSymbolParamsView, TStringView> src) { FireChanged(); }

		protected override Object getValue()
		{
			if (mySvc.IsError) return mySvc.ErrorView.ToString();
			// The ready value is the service's string as is, with no undefined check or date
			// conversion.
			if (mySvc.IsReady) return mySvc.RpView.Value;
			return null;
		}

		protected override FlatHandle getValueHandle(bool addRef) { return mySvc.RpHandle.AddRefIf(addRef); }
	}

   internal class OptionsSymbolParser : RtdTopicParser
   {
   	public bool IsValid = true;
   	private bool isValidCount = true;
   	private bool isValidSymbol = true;
		/// <summary>
		/// Cleared only when an "S" marker follows the symbol; it then drives the "Wrong Request"
		/// text.
		/// </summary>
		private bool isFutures = true;

   	public OptionsSymbolParser() { }

   	public XLOptionSymbolParams Parse(string[] args)
   	{
   		Args = args;

   		// The layout is [1] symbol, then an optional "F" marker, then an optional Type and Price,
   		// for a total of 2 to 5 arguments.
   		isValidCount = Count >= 2 && Count <= 5;
		   isValidSymbol = NotNullOrEmptyAt(1);
		   IsValid = isValidCount && isValidSymbol;
			if (!IsValid) return null;

			var paramPos = 1;
			var symbol = StringAt(paramPos++);
			// The marker is trimmed and upper-cased, so " s " is rejected and "f" is skipped. For
			// example, {id,"XYZ","f","C","100"} gives symbol XYZ, type C and price 100.
			if (StringAt(paramPos)?.Trim().ToUpper() == "S")
			{
				IsValid = isFutures = false;
				return null;
			}

			if (StringAt(paramPos)?.Trim().ToUpper() == "F")
				paramPos++;

			var rq = new XLOptionSymbolParams();
			rq.Symbol.Set(symbol);
			// Without an "F" marker, Type and Price come straight after the symbol. In a
			// 5-argument list that has no marker, the value at [4] is then ignored.
			if (paramPos < Count) rq.Type.Set(StringAt(paramPos++)); 
			if (paramPos < Count) rq.Price.Set(StringAt(paramPos)); 

			return rq;
   	}

   	public String GetErrorText()
   	{
			// Only the first failed check is reported, in the order count, symbol, then the "S"
			// marker.
			if(!isValidCount) return "Unexpected RTD arguments count";
			if(!isValidSymbol) return "Missing Symbol";
			if (!isFutures) return "Wrong Request";
			return "OK";
   	}
   }
}
