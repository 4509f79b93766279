namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using fastJSON;
	using RenviRio;
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.charts;
	using com.dallezo.jmaf.charts.timetemplate;
	using com.dallezo.jmaf.tuple;
	using com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate;
	using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;
	using com.dallezo.jmafkit.marketcenter.flexdatadictionary.sympreprocess;
	using CommonUtility;

	/// <summary>
	/// Holds what the flex data dictionary ("flex.dictionary" of the initial properties) describes:
	/// the flex exchanges, their sessions and fields. Initialize reads the flex settings of the
	/// initial properties and parses the dictionary; the flex time series are made here.
	/// </summary>
	public class FlexDictionaryManager : IDisposable
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FlexDictionaryManager));

		private static readonly FlexDictionaryManager sInstance = new FlexDictionaryManager();

		private static HashSet<string> ourVOIShiftDisabledExchanges = new HashSet<string>();

		private McSession mySession;
		private FlexDictionaryParser myParser;
		private readonly List<FlexExchange> myExchanges = new List<FlexExchange>();
		private SessionsData mySessions = new SessionsData();
		private readonly Dictionary<TimeSeriesField, BarUpdateAdditionalInfo> myBarUpdateInfos = new Dictionary<TimeSeriesField, BarUpdateAdditionalInfo>();
		private HashSet<string> myMergeTickUpdatesExchanges = new HashSet<string>();
		private HashSet<Aggregation> mySkipBarInvalidationAggregations = new HashSet<Aggregation>();

		private FlexDictionaryManager()
		{
		}

		public static FlexDictionaryManager Instance
		{
			get { return sInstance; }
		}

		/// <summary>"flex.trytobreaklegacysymbols": legacy symbols of hybrid exchanges are charted with flex fields.</summary>
		public static bool TryToBreakLegacySymbols { get; private set; }

		/// <summary>True for a symbol of an exchange listed in "flex.disablevoishift.exchanges".</summary>
		public static bool ShouldDisableVOIShiftFor(string symbol)
		{
			if (string.IsNullOrEmpty(symbol) || ourVOIShiftDisabledExchanges.Count == 0)
				return false;
			FlexExchange exchange = Instance.GetExchangeForSymbol(symbol.Trim().ToUpperInvariant());
			return exchange != null && ourVOIShiftDisabledExchanges.Contains(exchange.Name);
		}

		public virtual void Initialize(McSession session, JavaProperties props)
		{
			mySession = session;
			TryToBreakLegacySymbols = props.SafeGetBool("flex.trytobreaklegacysymbols", false);
			ourVOIShiftDisabledExchanges = props.GetPropertyAsSet("flex.disablevoishift.exchanges");
			myMergeTickUpdatesExchanges = props.GetPropertyAsSet("flex.mergetickupdates.exchanges");
			mySkipBarInvalidationAggregations = new HashSet<Aggregation>(props.GetPropertyAsSet("flex.skipbarinvalidation.aggregations")
				.Select(Aggregation.FromShortName).Where(a => a != null));

			FlexDictionaryParser.InitializeFlexFieldsRedefinitionMapping(props.SafeGetString("flex.fieldsredefinition", ""), props.SafeGetString("flex.timeseriestorecordadd", ""));
			FlexDictionaryParser.InitializeAdditionalFieldNames(props.SafeGetString("flex.additionalfieldnames", ""));
			FlexDictionaryParser.SetExchangesNotSupportingInformationFields(props.SafeGetString("flex.exchanges.noinfofields", ""));
			FlexDictionaryParser.SetDailyTypeInformationFields(props.SafeGetString("flex.dailytypeinfofields", ""));
			FlexDictionaryParser.SetTimeSeriesToActiveField(props.SafeGetString("flex.timeseriestoactivefield", ""));
			FlexDictionaryParser.SetRealTimeUpdateStatusReadConfiguration(props.SafeGetString("flex.realtimeupdatestatusread", ""));
			if (props.ContainsKey("flex.parseradditionalinfo"))
				FlexDictionaryParser.SetFlexParserAdditionalInfoConfiguration(props["flex.parseradditionalinfo"]);
			FlexDictionaryParser.SetExchangesAdditionalConfiguration(props.SafeGetString("flex.exchanges.additionalconfig", ""));
			AdditionalFlexSymbolProcessorFactory.Instance.Initialize(props.SafeGetString("flex.symbolprocessors", ""));

			Clear();
			myParser = new FlexDictionaryParser(props);
			string dictionary = props.SafeGetString("flex.dictionary", "");
			if (string.IsNullOrWhiteSpace(dictionary))
			{
				logger.warn("No flex dictionary in the initial properties");
				return;
			}
			try
			{
				if (!myParser.Parse(props, JSON.Instance.Parse(dictionary)))
					logger.error("The flex dictionary's status is not ok");
			}
			catch (Exception e)
			{
				logger.error("Cannot parse the flex dictionary", e);
			}
			LoadBarUpdateInfos(props.SafeGetString("flex.barupdaters", ""));
		}

		/// <summary>
		/// "internalName=kind[,arg...]" entries split by ';'. Kinds: deltacumulative; voi,standardField;
		/// range,open,high,low,volume (active field names); datefield,activeField.
		/// </summary>
		private void LoadBarUpdateInfos(string config)
		{
			foreach (string entry in config.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] nameAndInfo = entry.Split('=');
				TimeSeriesField field = nameAndInfo.Length == 2 ? GetTimeSeriesFieldFor(nameAndInfo[0].Trim()) : null;
				if (field == null)
				{
					logger.warn("Bar updater entry skipped: " + entry);
					continue;
				}
				string[] args = nameAndInfo[1].Split(',').Select(s => s.Trim()).ToArray();
				switch (args[0].ToLowerInvariant())
				{
					case "deltacumulative":
						myBarUpdateInfos[field] = new CumulativeDeltaBarUpdaterAdditionalInfo(args.Skip(1).ToArray());
						break;
					case "voi":
						myBarUpdateInfos[field] = new StandardVolumeOpenInterestBarUpdateAdditionalInfo(StandardFields.GetByName(args[1]));
						break;
					case "range":
						myBarUpdateInfos[field] = new StandardRangeBarUpdateAdditionalInfo(field, StandardActiveFields.GetActiveFieldForName(args[1]),
							StandardActiveFields.GetActiveFieldForName(args[2]), StandardActiveFields.GetActiveFieldForName(args[3]), StandardActiveFields.GetActiveFieldForName(args[4]));
						break;
					case "datefield":
						myBarUpdateInfos[field] = new UpdateBarBasedOnDateActiveFieldInfo(StandardActiveFields.GetActiveFieldForName(args[1]));
						break;
					default:
						logger.warn("Unknown bar updater kind: " + entry);
						break;
				}
			}
		}

		private void Clear()
		{
			myExchanges.Clear();
			mySessions = new SessionsData();
			myBarUpdateInfos.Clear();
		}

		public virtual void Dispose()
		{
			Clear();
			myParser = null;
			mySession = null;
		}

		/// <summary>An exchange whose name is already known joins that one's group.</summary>
		protected internal virtual void AddExchange(FlexExchange exchange)
		{
			int index = myExchanges.FindIndex(e => e.Name == exchange.Name);
			if (index < 0)
			{
				myExchanges.Add(exchange);
				return;
			}
			FlexExchange main = myExchanges[index];
			if (!main.GroupedExchange)
			{
				main = new GroupedFlexExchange(main);
				myExchanges[index] = main;
			}
			main.AddExchange(exchange);
		}

		protected internal virtual void PutFlexSession(FlexSession session)
		{
			mySessions.PutWithExchangeCode(session.ExchangeCode, session);
			if (!string.IsNullOrEmpty(session.ExchangeSuffix))
				mySessions.PutWithSuffix(session.ExchangeSuffix, session);
		}

		public virtual IList<FlexExchange> Exchanges
		{
			get { return myExchanges; }
		}

		public virtual FlexExchange GetExchange(string name)
		{
			return myExchanges.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The exchange that serves the record's exchange code, else the one the symbol's suffix or pattern names.</summary>
		public virtual FlexExchange GetExchangeFor(string symbol, string exchange)
		{
			if (!string.IsNullOrEmpty(exchange))
			{
				FlexExchange byExchange = myExchanges.FirstOrDefault(e => e.ContainsExchange(exchange));
				if (byExchange != null)
					return byExchange;
			}
			return GetExchangeForSymbol(symbol);
		}

		/// <summary>As GetExchangeFor(symbol, exchange), among the exchanges that serve the aggregation.</summary>
		public virtual FlexExchange GetExchangeFor(string symbol, Aggregation aggregation, string exchange)
		{
			if (!string.IsNullOrEmpty(exchange))
			{
				FlexExchange byExchange = myExchanges.FirstOrDefault(e => e.ContainsExchange(exchange) && e.IsAvailableFor(aggregation));
				if (byExchange != null)
					return byExchange;
			}
			return myExchanges.FirstOrDefault(e => e.ContainsExchangeBasedOnSymbolSuffix(symbol) && e.IsAvailableFor(aggregation))
				?? myExchanges.FirstOrDefault(e => e.HasSymbolRegex() && e.MatchSymbolRegexFor(symbol) && e.IsAvailableFor(aggregation));
		}

		/// <summary>The first exchange whose category filter takes the category and that serves the aggregation.</summary>
		public virtual FlexExchange GetExchangeForCategory(string symbol, Aggregation aggregation, int category)
		{
			return myExchanges.FirstOrDefault(e => e.HasCategoryFilter() && e.MatchCategory(category) && e.IsAvailableFor(aggregation));
		}

		private FlexExchange GetExchangeForSymbol(string symbol)
		{
			return myExchanges.FirstOrDefault(e => e.ContainsExchangeBasedOnSymbolSuffix(symbol))
				?? myExchanges.FirstOrDefault(e => e.HasSymbolRegex() && e.MatchSymbolRegexFor(symbol));
		}

		public virtual bool IsValidFlexSymbol(string symbol)
		{
			return !string.IsNullOrEmpty(symbol) && GetExchangeForSymbol(AdditionalSymbolProcessing(symbol)) != null;
		}

		public virtual string AdditionalSymbolProcessing(string symbol)
		{
			return AdditionalFlexSymbolProcessorFactory.Instance.ProcessSymbol(symbol);
		}

		public virtual TimeSeries GetTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool cumulativeVOI, bool showAllSessions,
			bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, DateTime startTime,
			DateTime endTime, int nBars, string timeRefFieldInternalName)
		{
			string symbolName = AdditionalSymbolProcessing(symbol.ToString().Trim().ToUpperInvariant());
			FlexExchange exchange = GetExchangeForSymbol(symbolName);
			if (exchange == null)
				return null;
			int dash = symbolName.LastIndexOf('-');
			exchange = exchange.ResolveExchange(aggregation, dash >= 0 ? symbolName.Substring(dash) : symbolName);
			if (TryToBreakLegacySymbols && exchange.HasFlexHybridAdditionalInfo())
				return new McSemiFlexTimeSeries(mySession, exchange, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
					gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, timeRefFieldInternalName);
			return new McFlexTimeSeries(mySession, exchange, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
				gaplessIntraday, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, timeRefFieldInternalName);
		}

		public virtual TimeSeriesField GetTimeSeriesFieldFor(string internalName)
		{
			return myParser == null ? null : myParser.GetFlexFieldFor(internalName);
		}

		public virtual bool IsInformativeField(TimeSeriesField field)
		{
			return myParser != null && myParser.IsInformativeField(field);
		}

		public virtual TimeSeriesField GetTimeSeriesReferenceField(string internalName)
		{
			return FlexExchange.GetTimeSeriesReferenceFieldForName(internalName);
		}

		public virtual FlexSession GetFlexSessionFor(string exchangeCode)
		{
			return mySessions.GetFlexSessionFor(exchangeCode);
		}

		public virtual bool HasParserAdditionalInfoFor(string exchangeName, TimeSeriesField field)
		{
			FlexExchange exchange = GetExchange(exchangeName);
			return exchange != null && exchange.HasParserAdditionalInfoFor(field);
		}

		public virtual FlexParserAdditionalInfo GetParserAdditionalInfoFor(string exchangeName, TimeSeriesField field)
		{
			FlexExchange exchange = GetExchange(exchangeName);
			return exchange == null ? null : exchange.GetParserAdditionalInfoFor(field);
		}

		public virtual bool HasBarUpdateAdditionalInfoFor(TimeSeriesField field)
		{
			return field != null && myBarUpdateInfos.ContainsKey(field);
		}

		public virtual BarUpdateAdditionalInfo GetBarUpdateAdditionalInfoFor(TimeSeriesField field)
		{
			BarUpdateAdditionalInfo info;
			return field != null && myBarUpdateInfos.TryGetValue(field, out info) ? info : null;
		}

		/// <summary>"flex.mergetickupdates.exchanges" lists the exchanges whose tick updates are merged.</summary>
		public virtual bool ShouldMergeTickUpdates(FlexExchange exchange)
		{
			return exchange != null && myMergeTickUpdatesExchanges.Contains(exchange.Name);
		}

		/// <summary>"flex.skipbarinvalidation.aggregations" lists aggregations by short name.</summary>
		public virtual bool ShouldISkipBarInvalidationForAggregation(Aggregation aggregation)
		{
			return aggregation != null && mySkipBarInvalidationAggregations.Contains(aggregation);
		}
	}
}
