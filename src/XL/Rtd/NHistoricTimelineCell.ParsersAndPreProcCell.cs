/*
 * Builds the "*HTN" and "*PHT" timeline topics. Their two parsers read the same layout: a count N
 * at [1], N symbols joined with ";" after punctuation escaping, then aggregation, time range,
 * index and an optional time reference type. The "*HTN" parser decodes the joined list with
 * TRemoteString.Decode. The "*PHT" parser stores the joined list as is and sets HasFormulas. Each
 * factory keeps one parser and reads its error text right after a Parse that returned null.
 * PreProcHistoricTimelineCell turns the timeline service's date into a local-time cell value.
 */
using System;
using System.Linq;
using CU;
using CU.Core;
using CU.ShMem;
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using Enums = DORLABEX.Base.Enums;

namespace XL.Rtd
{
	/// <summary>
	/// Parses the *HTN topic: [1] is the symbol count N, [2..N+1] are taken as symbols, then
	/// aggregation, time range, index and an optional time reference type.
	/// </summary>
	internal class NHistoricTimelineCellParser : RtdTopicParser
	{
		/// <summary>
		/// Reset to empty at the start of each Parse, so it stays empty after a successful parse.
		/// </summary>
		private string myErrorText;
		private StrReader myStrReader = new StrReader();

		public NHistoricTimelineCellParser() { }

		private XLTimeSeriesTimelineCellParams SetError(string errorText)
		{
			myErrorText = errorText;
			return null;
		}

		public XLTimeSeriesTimelineCellParams Parse(string[] args)
		{
			Args = args;
			myErrorText = String.Empty;
			var lengthTxt = StringAt(1);
			int length;
			// int.Parse throws on null, empty, non-numeric or overflowing text, and every one of
			// these cases maps to the same message.
			try { length = int.Parse(lengthTxt); }
			catch { return SetError("Invalid parameters count"); }

			// Accepts exactly N+5 or N+6 arguments; with N=2 that is 7 or 8, the last one being
			// the optional time reference type.
			if (args.Length != 2 + length + 3 && args.Length != 2 + length + 4)
				return SetError("Invalid number of parameters");

			string joinedParam;
			// Symbols are taken from position 2, right after the count slot.
			joinedParam = String.Join(";", args.Skip(2).Take(length).Select(x => x.EscapePunctuation()));

			// With N=2, aggregation is at 4, time range at 5, index at 6 and time reference type
			// at 7.
			string aggregation = StringAt(1 + length + 1);
			string timeRange = StringAt(1 + length + 2);
			string indexTxt = StringAt(1 + length + 3);
			string timeRefTypeTxt = StringAt(1 + length + 4);
			// With two or more symbols the joined text contains at least one ";". This check
			// therefore catches only an N of 0 or below, as in N=-1 with 4 arguments where Take
			// yields nothing, or a single symbol that escapes to empty text.
			if (String.IsNullOrEmpty(joinedParam))
				return SetError("Missing symbol list");
			if (String.IsNullOrEmpty(aggregation))
				return SetError("Missing aggregation");
			if (String.IsNullOrEmpty(timeRange))
				return SetError("Missing time range");
			if (String.IsNullOrEmpty(indexTxt))
				return SetError("Missing index");
			int index;
			try { index = int.Parse(indexTxt); }
			catch { return SetError("Invalid index"); }

			// New optional parameter. If not provided = -1
			Enums.ETimeRefType timeRefType = Enums.ETimeRefType.Default;
			// A present but non-numeric time reference type is ignored rather than reported, so
			// the cell still subscribes with Default.
			if (!String.IsNullOrEmpty(timeRefTypeTxt))
			{
				// The cast does not check the enum's range, so any integer, such as 99, is stored
				// even if no member has that value.
				try { timeRefType = (Enums.ETimeRefType)int.Parse(timeRefTypeTxt); }
				catch { /* keep undefined */ }
			}

			return new XLTimeSeriesTimelineCellParams()
			{
				SymbolList = {Value = TRemoteString.Decode(joinedParam)},
				Aggregation = {Value = aggregation},
				TimeRange = { Value = timeRange },
				Index = { Value = index },
				TimeRefType = { Value = timeRefType }
			};
		}

		public string GetErrorText() { return myErrorText; }
	}

	internal class NHistoricTimelineCellFactory : IRtdTopicFactory
	{
		public string RtdID { get { return "*HTN"; } }

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
		{
			// A null result means the shared parser has just recorded its error text, and that
			// text is read before any other Parse can overwrite it.
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new NHistoricTimelineCell(parent, topicID, rq);
		}

		private NHistoricTimelineCellParser TopicParser = new NHistoricTimelineCellParser();
	}

	internal class PreProcHistoricTimelineCell : RtdTopicBase
	{
		private XLTimeSeriesTimelineCellParams myRq;
		private TimeSeriesTimelineCellSvc mySvc;

		/// <summary>
		/// Unlike the market depth cell, the constructor raises no change itself; the first refresh
		/// comes from the service callback.
		/// </summary>
		public PreProcHistoricTimelineCell(IRtdTopicManager parent, int topicID
			, XLTimeSeriesTimelineCellParams rq) : base(parent, topicID)
		{
			myRq = rq;
			mySvc = new TimeSeriesTimelineCellSvc(myRq, onChanged, null);
		}

		public override void Dispose()
		{
			if (mySvc != null) { mySvc.Dispose(); mySvc = null; }
			if (myRq != null) { myRq.Dispose(); myRq = null; }
			base.Dispose();
		}

		protected override Object getValue()
		{
			// An unresolved status yields null before the error check, so an error is shown only
			// once the status is resolved.
			if (!mySvc.Status.IsResolved) return null;
			if (mySvc.IsError) return mySvc.ErrorView.ToString();
			var rView = mySvc.RpView;
			if (rView.IsNull) return null;
			var dt = rView.Value;
			// Dates before 1950 are treated as no value. For example, DateTime.MinValue (year 1)
			// produces an empty cell rather than a date.
			if (dt.Year < 1950) return null;
			return dt.ToLocalTime();
		}

		protected override FlatHandle getValueHandle(bool addRef) { return mySvc.RpHandle.AddRefIf(addRef); }

		private void onChanged(TimeSeriesTimelineCellSvc svc) { FireChanged(); }
	}

	internal class PreProcHistoricTimelineCellParser : RtdTopicParser
	{
		private string myErrorText;
		private StrReader myStrReader = new StrReader();

		public PreProcHistoricTimelineCellParser() { }

		private XLTimeSeriesTimelineCellParams SetError(string errorText)
		{
			myErrorText = errorText;
			return null;
		}

		public XLTimeSeriesTimelineCellParams Parse(string[] args)
		{
			Args = args;
			myErrorText = String.Empty;
			var lengthTxt = StringAt(1);
			int length;
			try { length = int.Parse(lengthTxt); }
			catch { return SetError("Invalid parameters count"); }

			// PHT: [0]=RtdId [1]=length [2..]=symbols + 3 metadata + optional timeRefType
			if (args.Length != 2 + length + 3 && args.Length != 2 + length + 4)
				return SetError("Invalid number of parameters");

			string joinedParam;
			joinedParam = String.Join(";", args.Skip(2).Take(length).Select(x => x.EscapePunctuation()));

			string aggregation = StringAt(1 + length + 1);
			string timeRange = StringAt(1 + length + 2);
			string indexTxt = StringAt(1 + length + 3);
			string timeRefTypeTxt = StringAt(1 + length + 4);
			if (String.IsNullOrEmpty(joinedParam))
				return SetError("Missing symbol list");
			if (String.IsNullOrEmpty(aggregation))
				return SetError("Missing aggregation");
			if (String.IsNullOrEmpty(timeRange))
				return SetError("Missing time range");
			if (String.IsNullOrEmpty(indexTxt))
				return SetError("Missing index");
			int index;
			try { index = int.Parse(indexTxt); }
			catch { return SetError("Invalid index"); }

			Enums.ETimeRefType timeRefType = Enums.ETimeRefType.Default;
			if (!String.IsNullOrEmpty(timeRefTypeTxt))
			{
				try { timeRefType = (Enums.ETimeRefType)int.Parse(timeRefTypeTxt); }
				catch { /* keep undefined */ }
			}

			// The symbol list is stored exactly as joined, without TRemoteString.Decode.
			// HasFormulas is set to true, which the "*HTN" request never sets.
			return new XLTimeSeriesTimelineCellParams()
			{
				SymbolList = { Value = joinedParam },
				Aggregation = { Value = aggregation },
				TimeRange = { Value = timeRange },
				Index = { Value = index },
				TimeRefType = { Value = timeRefType },
				HasFormulas = { Value = true }
			};
		}

		public string GetErrorText() { return myErrorText; }
	}

	internal class PreProcHistoricTimelineCellFactory : IRtdTopicFactory
	{
		public string RtdID { get { return "*PHT"; } }

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
		{
			var rq = TopicParser.Parse(topicArgs);
			if (rq == null)
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			return new PreProcHistoricTimelineCell(parent, topicID, rq);
		}

		private PreProcHistoricTimelineCellParser TopicParser = new PreProcHistoricTimelineCellParser();
	}
}
