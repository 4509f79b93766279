/*
 * Turns "*OBST" RTD topic arguments into a live option strike cell. A factory parses the arguments
 * with OptionsStrikeCellParser and, if parsing fails, returns an error topic carrying the parser's
 * text. Otherwise it builds an OptionsStrikeCell, which owns the request and an
 * OptionStrikeService created from it. Each service callback fires a change on the cell, and the
 * host then reads getValue, which gives error text, the strike or null.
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
	internal class OptionsStrikeCellFactory : IRtdTopicFactory
	{
		/// <summary>
		/// One parser serves every topic this factory builds, and its flags describe only the
		/// latest Parse, so GetErrorText is read straight after Parse.
		/// </summary>
		private OptionsStrikeCellParser TopicParser = new OptionsStrikeCellParser();

		public String RtdID
		{
			get { return "*OBST"; }
		}

		/// <summary>
		/// Example: "*obst" matches, since case is ignored.
		/// </summary>
		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new OptionsStrikeCell(parent, topicID, rq);
		}
	}

	/// <summary>
	/// Same RtdID and behaviour as OptionsStrikeCellFactory.
	/// </summary>
	internal class OptionsStrikeCellFactory_BetaOnly : IRtdTopicFactory
	{
		private OptionsStrikeCellParser TopicParser = new OptionsStrikeCellParser();

		public String RtdID
		{
			get { return "*OBST"; }
		}

		public bool IsRtdID(String rtdID) { return RtdID.Equals(rtdID, StringComparison.InvariantCultureIgnoreCase); }

		public IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, String[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new OptionsStrikeCell(parent, topicID, rq);
		}
	}

	internal class OptionsStrikeCell : RtdTopicBase
   {
		private XLOptionStrikeParams myRq;
		private OptionStrikeService mySvc;

		/// <summary>
		/// No change is fired here, so the host first hears of this cell when the service invokes
		/// onChanged.
		/// </summary>
		public OptionsStrikeCell(IRtdTopicManager parent, Int32 topicID, XLOptionStrikeParams rq) : base(parent, topicID)
		{
			myRq = rq;
			mySvc = new OptionStrikeService(myRq, onChanged);
		}

		public override void Dispose()
		{
			// The service is disposed before the request it was built from.
			if (mySvc != null) { mySvc.Dispose(); mySvc = null; }
			if (myRq != null) { myRq.Dispose(); myRq = null; }
			base.Dispose();
		}

		private void onChanged(INodeSvcT<XLOptionStrikeParamsView, TScalarView<Double>> src) { FireChanged(); }

		protected override Object getValue()
		{
			// Errors take priority over readiness, so a failed service shows its error text in the
			// cell.
			if (mySvc.IsError) return mySvc.ErrorView.ToString();
			// Value is a double strike; null until the service is ready.
			if (mySvc.IsReady) return mySvc.RpView.Value;
			return null;
		}

		protected override FlatHandle getValueHandle(bool addRef) { return mySvc.RpHandle.AddRefIf(addRef); }
	}

   internal class OptionsStrikeCellParser : RtdTopicParser
   {
   	public bool IsValid = true;
   	private bool isValidCount = true;
   	private bool isValidSymbol = true;
		private bool isValidIndex = true;

   	public OptionsStrikeCellParser() { }

   	public XLOptionStrikeParams Parse(string[] args)
   	{
   		Args = args;

   		// Three or more arguments are accepted; anything after the index is ignored.
   		isValidCount = Count >= 3;
		   isValidSymbol = NotNullOrEmptyAt(1);
		   // This emptiness result is overwritten below; an empty or non-numeric index fails only
		   // through TryParse.
		   isValidIndex = NotNullOrEmptyAt(2);
		   // The index is deliberately left out here so a bad index is reported after the count
		   // and symbol checks.
		   IsValid = isValidCount && isValidSymbol;
			if (!IsValid) return null;

			int index;
		   // Example: arguments id, "ABC", "2" give Symbol "ABC" and Index 2; "2.5" or an empty
		   // index fails TryParse.
		   if (int.TryParse(StringAt(2), out index))
		   {
			   var rq = new XLOptionStrikeParams();
			   rq.Symbol.Set(StringAt(1));
			   rq.Index.Set(index);
			   return rq;
		   }

			IsValid = isValidIndex = false;
			return null;
   	}

   	/// <summary>
   	/// The first failed check wins, in the same order as Parse runs them; "OK" means no check
   	/// failed.
   	/// </summary>
   	public String GetErrorText()
   	{
			if(!isValidCount) return "Unexpected RTD arguments count";
			if(!isValidSymbol) return "Missing Symbol";
			if(!isValidIndex) return "Invalid Index";
			return "OK";
   	}
   }
}
