/*
 * Maps the RTD ID in a cell's arguments to a factory that builds that cell's topic. The static
 * constructor creates one instance of each factory kind and keeps it in a static field. It also
 * registers each one in a case-insensitive dictionary keyed by its RtdID. Construct parses the
 * arguments under a lock on the shared parser and sends them to the registered factory. Arguments
 * without an RTD ID go to the quote factory. Empty arguments or an unknown ID produce an error
 * topic with a short text.
 */
using System.Collections.Generic;
using DORLABEX.Base;
using XL.Common;
using System;
using XL.Core;
using DORLABEX.Common;
using DORLABEX.Base.ForwardCurves;


namespace XL.Rtd
{

	internal class RtdTopicFactory
	{
		/// <summary>
		/// Lookups ignore case, so an ID written in any mix of upper and lower case finds the same
		/// factory. Only the first factory registered for an ID is kept.
		/// </summary>
		private static Dictionary<string, IRtdTopicFactory> FactoryByRtdID = new(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Each factory is also held in its own field so code here can call it directly, as
		/// Construct does with the quote factory.
		/// </summary>
		private static CounterCellFactory CounterCellFactory;
		private static TickerCellFactory TickerCellFactory;
		private static QuoteCellFactory QuoteCellFactory;
		private static HistoricCellFactory HistoricCellFactory;
		private static HistoricTimelineCellFactory HistoricTimelineCellFactory;
		private static WaterfallCellFactory WaterfallCellFactory;
		private static MarketDepthCellFactory MarketDepthCellFactory;
		private static OptionsCellFactory_BetaOnly OptionsCellFactory;
		private static OptionsCellFactory             OptionsBSCellFactory;
		private static OptionsSymbolFactory           OptionsSymbolFactory;
		private static EquityOptionsSymbolFactory     EquityOptionsSymbolFactory;
		private static OptionsStrikeCellFactory       OptionsStrikeCellFactory;
		private static EquityOptionsStrikeCellFactory EquityOptionsStrikeCellFactory;
		private static IceChatCellFactory IceChatCellFactory;
		private static BondAnalyticsCellFactory BondAnalyticsCellFactory;
		private static ExpressionCellFactory ExpressionCellFactory;
		private static ExpressionTimelineCellFactory ExpressionTimelineCellFactory;
		private static FormulaCellFactory FormulaCellFactory;
		private static FormulaDefCellFactory FormulaDefCellFactory;
		private static ForwardCurvesCellFactory ForwardCurvesCellFactory;
		private static ForwardCurvesDefCellFactory ForwardCurvesDefCellFactory;
		private static QuoteBoardDefCellFactory QuoteBoardDefCellFactory;
		private static PreProcHistoricTimelineCellFactory PreProcHistoricTimelineCellFactory;
		private static NHistoricTimelineCellFactory NHistoricTimelineCellFactory;
		private static PublisherInfoCellFactory PublisherInfoCellFactory;
		private static XRefCellFactory XRefCellFactory;
		private static WebIceCellFactory WebIceCellFactory;
		private static FixedIncomeLimitsCellFactory FILimitsCellFactory;
		private static FixedIncomeCellFactory FixedIncomeCellFactory;

		/// <summary>
		/// One parser is shared by every call. Construct locks it because setting Args and then
		/// reading the count and ID are separate steps that a concurrent call could interleave.
		/// </summary>
		private static RtdTopicParser TopicParser = new();

		public static IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] args)
		{
			lock(TopicParser) {
				TopicParser.Args = args;
				// Returns an error topic rather than null, so the cell shows the text.
				if(TopicParser.Count == 0) return ConstructError(parent, topicID, args,"No RTD Parameters");
				// Arguments that carry no RTD ID are handed whole to the quote factory.
				if(!TopicParser.HasRtdID)  return QuoteCellFactory.Construct(parent, topicID, args);
				var rtdID = TopicParser.GetRtdID();
				var factory = Find(rtdID);
				// An ID with no registered factory yields an error topic whose text ends with that
				// ID.
				if(factory == null) return ConstructError(parent, topicID, args, "Unknown RTD ID " + rtdID);
				return factory.Construct(parent, topicID, args);
			}
        }

		/// <summary>
		/// Wraps the text in an error topic bound to the same manager and topic ID.
		/// </summary>
		public static IRtdTopic ConstructError(IRtdTopicManager parent, int topicID, string[] args, string errorText) =>
			new RtdTopic_Error(parent, topicID, errorText);

		/// <summary>
		/// Returns false and keeps the earlier factory when the ID is already present, since
		/// Dictionary.Add would throw on a duplicate key.
		/// </summary>
		private static bool Add(IRtdTopicFactory factory)
		{
			if(FactoryByRtdID.ContainsKey(factory.RtdID)) return false;
			FactoryByRtdID.Add(factory.RtdID, factory);
			return true;
		}

		private static IRtdTopicFactory Find(string rtdID)
		{
			// Returns null for an unregistered ID; Construct turns that into an error topic.
			if(!FactoryByRtdID.TryGetValue(rtdID, out var factory)) return null;
			return factory;
		}

		/// <summary>
		/// Runs once before the class is first used, so every factory is registered before
		/// Construct can look one up. Registration order decides which factory wins if two share an
		/// RtdID.
		/// </summary>
		static RtdTopicFactory()
		{
			CounterCellFactory = new CounterCellFactory();
			Add(CounterCellFactory);
			TickerCellFactory = new TickerCellFactory();
			Add(TickerCellFactory);
			QuoteCellFactory = new QuoteCellFactory();
			Add(QuoteCellFactory);
			HistoricCellFactory = new HistoricCellFactory();
			Add(HistoricCellFactory);
			HistoricTimelineCellFactory = new HistoricTimelineCellFactory();
			Add(HistoricTimelineCellFactory);
			WaterfallCellFactory = new WaterfallCellFactory();
			Add(WaterfallCellFactory);
			MarketDepthCellFactory = new MarketDepthCellFactory();
			Add(MarketDepthCellFactory);

			// The beta factory goes in the OptionsCellFactory field, while the OptionsCellFactory
			// type goes in OptionsBSCellFactory. Both are registered.
			OptionsCellFactory = new OptionsCellFactory_BetaOnly();
			Add(OptionsCellFactory);
			OptionsBSCellFactory             = new OptionsCellFactory();             Add(OptionsBSCellFactory);
			OptionsSymbolFactory             = new OptionsSymbolFactory();           Add(OptionsSymbolFactory);
			EquityOptionsSymbolFactory       = new EquityOptionsSymbolFactory();     Add(EquityOptionsSymbolFactory);
			OptionsStrikeCellFactory         = new OptionsStrikeCellFactory();       Add(OptionsStrikeCellFactory);
			EquityOptionsStrikeCellFactory   = new EquityOptionsStrikeCellFactory(); Add(EquityOptionsStrikeCellFactory);

			IceChatCellFactory = new IceChatCellFactory();
			Add(IceChatCellFactory);

			BondAnalyticsCellFactory = new BondAnalyticsCellFactory();
			Add(BondAnalyticsCellFactory);
			ExpressionCellFactory = new ExpressionCellFactory();
			Add(ExpressionCellFactory);
			ExpressionTimelineCellFactory = new ExpressionTimelineCellFactory();
			Add(ExpressionTimelineCellFactory);
			FormulaCellFactory = new FormulaCellFactory();
			Add(FormulaCellFactory);
			FormulaDefCellFactory = new FormulaDefCellFactory();
			Add(FormulaDefCellFactory);
			ForwardCurvesCellFactory = new ForwardCurvesCellFactory();
			Add(ForwardCurvesCellFactory);
			ForwardCurvesDefCellFactory = new ForwardCurvesDefCellFactory();
			Add(ForwardCurvesDefCellFactory);
			QuoteBoardDefCellFactory = new QuoteBoardDefCellFactory();
			Add(QuoteBoardDefCellFactory);
			PreProcHistoricTimelineCellFactory = new PreProcHistoricTimelineCellFactory();
			Add(PreProcHistoricTimelineCellFactory);
			NHistoricTimelineCellFactory = new NHistoricTimelineCellFactory();
			Add(NHistoricTimelineCellFactory);
			PublisherInfoCellFactory = new PublisherInfoCellFactory();
			Add(PublisherInfoCellFactory);
			XRefCellFactory = new XRefCellFactory();
			Add(XRefCellFactory);
			WebIceCellFactory = new WebIceCellFactory();
			Add(WebIceCellFactory);
			FILimitsCellFactory = new FixedIncomeLimitsCellFactory();
			Add(FILimitsCellFactory);
			FixedIncomeCellFactory = new FixedIncomeCellFactory();
			Add(FixedIncomeCellFactory);
		}
    }
}
