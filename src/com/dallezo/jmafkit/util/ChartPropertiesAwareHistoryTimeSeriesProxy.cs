/*
 * Keeps an always-current history time series for one symbol by asking a HistoryTimeSeriesFetcher
 * for it and rebuilding it each time the observed chart properties change. In most cases the first
 * series is fetched in the constructor. When ShouldWaitForExchange holds, an empty placeholder is
 * shown first while symbol fundamentals and then CloudQuant datasets load through chained
 * callbacks, and the real series is built once all three completion bits are set. A rebuild can
 * merge the main series with matching dataset series into a CompositeTimeSeries and reapplies
 * saved field requests. Clone and Dispose share one instance through a reference count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using CommonUtility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator;
using com.dallezo.jmafkit.marketcenter.liberator.objects;

namespace com.dallezo.jmafkit.util
{
/// <summary>
/// HistoryTimeSeriesProxy implementation, that dynamically adapts to changes in ChartProperties object.
/// It just makes a remote method call on the specified HistoryTimeSeriesFetcher object, with the specificed
/// chart properties and the time parameters...
/// </summary>
	public class ChartPropertiesAwareHistoryTimeSeriesProxy : HistoryTimeSeriesProxy, IDisposable
	{
		/// <summary>
		/// Starts at 1 for the creating owner. Clone returns this same object and increments it,
		/// Dispose decrements it, and teardown happens only on reaching 0. ApplyNewTimeSeries also
		/// checks it to skip rebuilds after the last release.
		/// </summary>
		private int myReferenceCount = 1;
		/// <summary>
		/// Case-insensitive, so "Close" and "close" are one entry. Kept so every rebuild can apply
		/// the requests again to the new series.
		/// </summary>
		private HashSet<string> myFieldsToRequest = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Read once at construction. It is the first condition in ShouldWaitForExchange, so
		/// turning the static flag on later does not affect this instance.
		/// </summary>
		private bool myWaitForExchange = FlexDictionaryManager.TryToBreakLegacySymbols;

		/// <summary>
		/// Request field 
		/// </summary>
		/// <param name="fldName"></param>
		public void AddFieldRequest(string fldName)
		{
			// Saved before forwarding, so a request made while the current series supports neither
			// type (such as the empty placeholder) still reaches the series built later.
			myFieldsToRequest.Add(fldName);
			if (myTimeSeries is McFlexTimeSeries)
			{
				((McFlexTimeSeries) myTimeSeries).AddFieldRequest(fldName);
				return;
			}
			if (myTimeSeries is CompositeTimeSeries)
			{
				((CompositeTimeSeries) myTimeSeries).AddFieldRequest(fldName);
				return;
			}
		}

		/// <summary>
		/// Shortcut with no cumulative VOI, all sessions shown, no gapless intraday, no settle as
		/// close and tick filter 0.
		/// </summary>
		public ChartPropertiesAwareHistoryTimeSeriesProxy(HistoryTimeSeriesFetcher timeSeriesFetcher, jmaf.RawSymbolName symbol,
									   jmaf.charts.ChartProperties chartProperties, DateTime startTime,
									   DateTime endTime, int nBars)
			: this(timeSeriesFetcher, symbol, chartProperties, false, true, false, false, 0, startTime, endTime, nBars)
		{
		}

		/// <summary>
		/// Construct adapter.
		/// </summary>
		/// <param name="timeSeriesFetcher"> remote service to be called for the new time series</param>
		/// <param name="symbol"> time series symbol</param>
		/// <param name="chartProperties">(observed) chart properties object that control crucial properties of time series object</param>
		/// <param name="isCumulativeVOI"> is cumulative voi</param>
		/// <param name="showAllSessions">  do we want to show all sessions?</param>
		/// <param name="gaplessIntraday"> gapless intraday</param>
		/// <param name="settleAsClose"> do we want settle as close</param>
		/// <param name="tickFilterType"> tick intraday type (PTS, filter, FilterAdjP&F ....)</param>
		/// <param name="startTime"> start time</param>
		/// <param name="endTime"> end time</param>
		/// <param name="nBars">(reference) number of bars</param>
		public ChartPropertiesAwareHistoryTimeSeriesProxy(HistoryTimeSeriesFetcher timeSeriesFetcher, jmaf.RawSymbolName symbol,
									  jmaf.charts.ChartProperties chartProperties, bool isCumulativeVOI,
									  bool showAllSessions, bool gaplessIntraday, bool settleAsClose,
									  int tickFilterType, DateTime startTime, DateTime endTime, int nBars)
			: this(timeSeriesFetcher, symbol, chartProperties, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, true, chartProperties.TimeTemplate, startTime, endTime, nBars, chartProperties.TimeRefType)
		{
		}

		/// <summary>
		/// gaplessIntraday, settleAsClose and timeTemplate are used only for the first fetch.
		/// CreateTimeSeriesParameters takes those values, plus sessions and tick filter, from the
		/// chart properties on every rebuild.
		/// </summary>
		public ChartPropertiesAwareHistoryTimeSeriesProxy(HistoryTimeSeriesFetcher timeSeriesFetcher, jmaf.RawSymbolName symbol,
										   jmaf.charts.ChartProperties chartProperties, bool isCumulativeVOI,
										   bool showAllSessions, bool gaplessIntraday, bool settleAsClose,
										   int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate, DateTime startTime,
										   DateTime endTime, int nBars, string timeRefField)
		{
			myChartPropertiesListener = new MyChartPropertiesListener(this);
			mySymbol = symbol;
			myTimeSeriesFetcher = timeSeriesFetcher;
			myChartProperties = chartProperties;
			isMyCumulativeVOI = isCumulativeVOI;
			myShowAllSessions = showAllSessions;
			myTickFilterType = tickFilterType;
			myShowAllInfo = showAllInfo;
			myStartTime = startTime;
			myEndTime = endTime;
			myNBars = nBars;
			myTimeReferenceField = timeRefField;

			// Falls back to the chart's TimeRefType when none is given, e.g. timeRefField "" with
			// TimeRefType "T" uses "T". The result is reused by every rebuild.
			if (string.IsNullOrWhiteSpace(myTimeReferenceField) && !string.IsNullOrWhiteSpace(myChartProperties.TimeRefType))
			{
				myTimeReferenceField = myChartProperties.TimeRefType;
			}
			// Waiting symbols get a placeholder until fundamentals and datasets arrive. The direct
			// fetch passes the chart's SearchForward, while rebuilds pass false, and it adds no
			// CloudQuant series.
			if (ShouldWaitForExchange())
			{
				TimeSeries = new MyEmptyTimeSeries(1, chartProperties, startTime, endTime, nBars);
			}
			else
			{
				TimeSeries = timeSeriesFetcher.GetHistoryTimeSeriesFor(symbol, chartProperties.Aggregation,
																   chartProperties.IntradayAggregation, isCumulativeVOI,
																   showAllSessions, gaplessIntraday,
																   settleAsClose, tickFilterType, showAllInfo, timeTemplate, startTime,
																   endTime, nBars, myChartProperties.SearchForward, myTimeReferenceField);
			}

			// Attached after the first series is set. From here on, any property change rebuilds
			// through ApplyNewTimeSeries without checking the completion mask, even during the
			// wait.
			myChartProperties.AddListener(myChartPropertiesListener);
			// The load starts only after the listener is attached. If fundamentals are already
			// cached, the first steps run synchronously inside this call.
			if (ShouldWaitForExchange())
			{
				loadAdditionalInformation();
			}
		}

		private void loadAdditionalInformation()
		{
			// Clears all bits so the series is built only after the fundamentals and dataset steps
			// below report again.
			myAdditionalInformationReceived = 0L;
			// Fundamentals come first, with the CloudQuant step as the continuation, because that
			// step reads the forward-return symbol from the fundamentals.
			loadAdditionalInformationFromELJ(loadAdditionalInformationFromCloudQuant);
		}

		private void loadAdditionalInformationFromELJ(Action executeOnFundamentals)
		{
			// Requires the fetcher's session to be a SymbolFundamentalsSession. Otherwise the as
			// cast yields null and reading the provider throws.
			var fundaProvider = (myTimeSeriesFetcher.Session as SymbolFundamentalsSession).SymbolFundamentalsProvider;
			//check if fundamentals are allready there..
			if (fundaProvider.AreFundamentalsAvailable(mySymbol.ToString()))
			{
				// Cached fundamentals are handled at once, with no listener registered.
				SymbolFundamentalsDiscovered(executeOnFundamentals);
				return;
			}
			//setup listener for fundamentals
			fundaProvider.RequestSymbolFundamentalsFor(mySymbol.ToString(), new FundamentalsListenerHelper(this, executeOnFundamentals));
		}

		/// <summary>
		/// Sets bit 1 and tries a rebuild before the continuation runs. On a fresh load the mask
		/// goes 0 → 1, so the attempt does nothing and the CloudQuant step supplies bits 2 and 4.
		/// </summary>
		public void SymbolFundamentalsDiscovered(Action executeOnFundamentals)
		{
			myAdditionalInformationReceived |= 1L;
			InitializeInnerTimeSeries();
			executeOnFundamentals();
		}

		private void loadAdditionalInformationFromCloudQuant()
		{
			// With Liberator off or not initialized, bits 2 and 4 are set together (1 | 6 = 7), so
			// the series is rebuilt at once from the main symbol alone.
			if (!LiberatorService.Enabled || !LiberatorService.Instance.Initialized)
			{
				myAdditionalInformationReceived |= 6L;
				InitializeInnerTimeSeries();
				return;
			}
			var fundaProvider = (myTimeSeriesFetcher.Session as SymbolFundamentalsSession).SymbolFundamentalsProvider;
			// Forward-return symbol from the fundamentals. A value that is not a string becomes
			// null and counts as absent.
			var fwdRetSym = fundaProvider.GetValueFor(mySymbol.ToString(), (StandardActiveFields.ForwardRetSym)) as string;
			//go for forward return
			if (!string.IsNullOrEmpty(fwdRetSym) && mySymbol.ToString() != fwdRetSym)
			{
				// A separate forward-return symbol is cached first. Callbacks may finish in either
				// order, e.g. forward 1 → 5 then main 5 → 7, and whichever one completes the mask
				// triggers the rebuild.
				LiberatorService.Instance.CacheDatasetsFor(fwdRetSym, () =>
				{
					myAdditionalInformationReceived |= 4L;
					InitializeInnerTimeSeries();
				});
			}
			else
			{
				// With no distinct forward-return symbol, bit 4 is marked done here, so only the
				// main-symbol callback is still pending.
				myAdditionalInformationReceived |= 4L;
			}
			//go for main symbol
			LiberatorService.Instance.CacheDatasetsFor(mySymbol.ToString(), () =>
			{
				// Bit 2 marks the main symbol's datasets as cached.
				myAdditionalInformationReceived |= 2L;
				InitializeInnerTimeSeries();
			});
		}

		private void InitializeInnerTimeSeries()
		{
			//we need to wait for fundamentals, and for new instance check..and we need to make sure we don't render twice..
			if (myAdditionalInformationReceived != 7L)
			{
				return;
			}
			ApplyNewTimeSeries();
		}

		/// <summary>
		/// Returns the same instance rather than a copy. Every holder shares the current series and
		/// must call Dispose once.
		/// </summary>
		public override object Clone()
		{
			++myReferenceCount;
			return this;
		}

		public override void Dispose()
		{
			// Only the release that brings the count to 0 disposes the base and detaches the
			// listener. Extra calls push the count below 0 and do nothing.
			--myReferenceCount;
			if (myReferenceCount == 0)
			{
				base.Dispose();

				// After this, chart changes no longer rebuild the series.
				myChartProperties.RemoveListener(myChartPropertiesListener);
			}
		}

		public override bool DbgIsDisposed()
		{
			// Reports disposal purely from the reference count.
			return myReferenceCount == 0;
		}

		/// <summary>
		/// Create new instance based on new chart properties..
		/// </summary>
		private void ApplyNewTimeSeries()
		{
			// Stops late callbacks, such as a dataset cache finishing after the final Dispose,
			// from fetching a new series.
			if (myReferenceCount > 0)
			{ 
				TimeSeries = createTimeSeries(myTimeSeriesFetcher, CreateTimeSeriesParameters());
				// Saved field requests are applied again on every rebuild, because each rebuild
				// replaces the series object.
				if (TimeSeries is McFlexTimeSeries)
				{
					foreach (var fld in myFieldsToRequest)
					{
						((McFlexTimeSeries) TimeSeries).AddFieldRequest(fld);
					}
				}
				else if (TimeSeries is CompositeTimeSeries)
				{
					foreach (var fld in myFieldsToRequest)
					{
						((CompositeTimeSeries)TimeSeries).AddFieldRequest(fld);
					}
				}
			}
		}

		/// <summary>
		/// Create currently valid time series parameters object..
		/// </summary>
		/// <returns></returns>
		private TimeSeriesParameters CreateTimeSeriesParameters()
		{
			//we update the parameters, that are only dependent on ChartProperties, other ones are from initialization
			return new TimeSeriesParameters(
				mySymbol, myChartProperties.Aggregation, myChartProperties.IntradayAggregation,
				isMyCumulativeVOI,
				myChartProperties.ShowAllSessions, myChartProperties.GaplessIntraday,
				myChartProperties.ShowSettleAsClose, myChartProperties.TickFilterType,
				myShowAllInfo, myChartProperties.TimeTemplate, myStartTime, myEndTime,
				myNBars, myTimeReferenceField, (TimeSeriesField) null);
		}

		private TimeSeries createTimeSeries(HistoryTimeSeriesFetcher timeSeriesFetcher, TimeSeriesParameters tsp)
		{
			// Passes false for SearchForward, unlike the constructor's direct fetch.
			TimeSeries main = timeSeriesFetcher.GetHistoryTimeSeriesFor(tsp.Symbol, tsp.Aggregation,
															 tsp.IntradayAggregation, tsp.CumulativeVOI,
															 tsp.ShowAllSessions, tsp.GaplessIntraday,
															 tsp.SettleAsClose, tsp.TickFilterType,
															tsp.ShowAllInfos, tsp.TimeTemplate,
															 tsp.StartTime, tsp.EndTime, tsp.NBars, false, tsp.TimeRefFieldInternalName);
			// Filled by createCloudQuantTimeSeries. It stays empty, or holds main first and then
			// one series per matching dataset.
			var availableSeries = new List<TimeSeries>();
			createCloudQuantTimeSeries(main, timeSeriesFetcher, tsp, availableSeries);
			// Example: two matching datasets give a count of 3 and a composite of main plus both.
			// With no match the count is at most 1 and main is returned alone.
			if (availableSeries.Count > 1)
			{
				main = new CompositeTimeSeries(availableSeries).Initialize();
			}
			return main;
		}

		private bool ShouldWaitForExchange()
		{
			string reqSymbol = mySymbol.ToString();
			// True only when the flag is on, the symbol is non-blank, it lacks the UNADJUSTED@ and
			// EODBIDASK@ prefixes (any case), and it is neither a flex nor a CloudQuant symbol.
			// For example, "unadjusted@ABC" is fetched directly.
			return myWaitForExchange
				&& (!string.IsNullOrWhiteSpace(reqSymbol))
				&& (!reqSymbol.StartsWith("UNADJUSTED@", StringComparison.InvariantCultureIgnoreCase))
				&& (!reqSymbol.StartsWith("EODBIDASK@", StringComparison.InvariantCultureIgnoreCase))
				&& (!FlexDictionaryManager.Instance.IsValidFlexSymbol(reqSymbol))
				&& (!LiberatorService.IsCloudQuantSymbol(reqSymbol));
		}

		private void createCloudQuantTimeSeries(TimeSeries main, HistoryTimeSeriesFetcher timeSeriesFetcher, TimeSeriesParameters tsp, List<TimeSeries> availableSeries)
		{
			// No dataset series is added while the service is unavailable or when the main symbol
			// is itself a CloudQuant symbol.
			if (!LiberatorService.Enabled || !LiberatorService.Instance.Initialized || LiberatorService.IsCloudQuantSymbol(tsp.Symbol.ToString()))
			{
				return;
			}
			var fundaProvider = (myTimeSeriesFetcher.Session as SymbolFundamentalsSession).SymbolFundamentalsProvider;
			// Uses mySymbol, which equals tsp.Symbol because CreateTimeSeriesParameters builds tsp
			// from it.
			var fwdRetSym = fundaProvider.GetValueFor(mySymbol.ToString(), (StandardActiveFields.ForwardRetSym)) as string;


			var requestedFwdRetDsets = LiberatorService.Instance.GetDatasetsFor(fwdRetSym);
			var requestedDsets = LiberatorService.Instance.GetDatasetsFor(tsp.Symbol.ToString());
			// Forward-return datasets win whenever there are any. serverMainSym follows the same
			// choice, so dataset symbol names derive from the symbol whose datasets are used.
			// Example: 2 forward datasets gives those 2 with fwdRetSym as the base.
			var dsets = requestedFwdRetDsets.Count == 0 ? requestedDsets : requestedFwdRetDsets;
			var serverMainSym = requestedFwdRetDsets.Count == 0 ? tsp.Symbol.ToString() : fwdRetSym;
			if (dsets.Count == 0)
			{
				return;
			}

			// Main goes first so the composite is built with it at the head of the list.
			if (availableSeries.Count == 0)
			{
				availableSeries.Add(main);
			}

			foreach (var dset in dsets)
			{
				// Only datasets flagged IsMatchToExisting become extra series; the others are
				// ignored.
				if (dset.IsMatchToExisting)
				{
					// Copies every parameter except the symbol, which becomes the dataset's
					// CloudQuant name for serverMainSym.
					var modTsp = new TimeSeriesParameters(new RawSymbolName(dset.ServerToCloudQuantSymbolName(serverMainSym)),
						tsp.Aggregation, tsp.IntradayAggregation, tsp.CumulativeVOI, tsp.ShowAllSessions, tsp.GaplessIntraday,
						tsp.SettleAsClose, tsp.TickFilterType, tsp.ShowAllInfos, tsp.TimeTemplate, tsp.StartTime, tsp.EndTime,
						tsp.NBars, tsp.TimeRefFieldInternalName, tsp.FlexRequestField, tsp.ConditionFilter);
					// Fetched with SearchForward false, the same as the main series.
					availableSeries.Add(timeSeriesFetcher.GetHistoryTimeSeriesFor(modTsp.Symbol, modTsp.Aggregation,
						modTsp.IntradayAggregation, modTsp.CumulativeVOI, modTsp.ShowAllSessions, modTsp.GaplessIntraday,
						modTsp.SettleAsClose, modTsp.TickFilterType, modTsp.ShowAllInfos, modTsp.TimeTemplate, modTsp.StartTime,
						modTsp.EndTime, modTsp.NBars, false, modTsp.TimeRefFieldInternalName));
				}
			}
		}

		/// <summary>
		/// Carries the continuation from loadAdditionalInformationFromELJ until the provider
		/// reports the fundamentals.
		/// </summary>
		private class FundamentalsListenerHelper : SymbolFundamentalsListener
		{
			private readonly ChartPropertiesAwareHistoryTimeSeriesProxy myParent;
			private readonly Action myExecuteOnFundamentals;

			public FundamentalsListenerHelper(ChartPropertiesAwareHistoryTimeSeriesProxy parent, Action executeOnFundamentals)
			{
				myParent = parent;
				myExecuteOnFundamentals = executeOnFundamentals;
			}

			public void OnSymbolFundamentalsDiscovered(SymbolFundamentalsProvider symbolFundamentalsProvider, string symbol)
			{
				// Sets the fundamentals bit in the parent and runs the CloudQuant step.
				myParent.SymbolFundamentalsDiscovered(myExecuteOnFundamentals);
			}
		}

		/// <summary>
		/// Rebuilds on every property change. The after-change hook is left empty.
		/// </summary>
		private class MyChartPropertiesListener:ChartPropertiesListener
		{
			private readonly ChartPropertiesAwareHistoryTimeSeriesProxy myParent;

			public MyChartPropertiesListener(ChartPropertiesAwareHistoryTimeSeriesProxy outerInstance)
			{
				this.myParent = outerInstance;
			}

			public virtual void OnChartPropertiesChanged(jmaf.charts.ChartProperties p)
			{
				// Rebuilds immediately, with no completion-mask check.
				myParent.ApplyNewTimeSeries();
			}

			public virtual void AfterChartPropertiesChanged(jmaf.charts.ChartProperties p)
			{
			}
		}

		private class SymbolFundamentalsListenerAnonymousInnerClassHelper : SymbolFundamentalsListener
		{
			private readonly ChartPropertiesAwareHistoryTimeSeriesProxy outerInstance;

			private SymbolFundamentalsProvider symbolFundamentalsProvider;

			public SymbolFundamentalsListenerAnonymousInnerClassHelper(ChartPropertiesAwareHistoryTimeSeriesProxy outerInstance, SymbolFundamentalsProvider symbolFundamentalsProvider)
			{
				this.outerInstance = outerInstance;
				this.symbolFundamentalsProvider = symbolFundamentalsProvider;
			}

			public virtual void OnSymbolFundamentalsDiscovered(SymbolFundamentalsProvider symbolFundamentalsProvider, string symbol)
			{
				// Rebuilds directly, without touching the completion mask.
				outerInstance.ApplyNewTimeSeries();
			}
		}


		//all we need to use is to keep the time series object up to date..
		private MyChartPropertiesListener myChartPropertiesListener;

		private jmaf.RawSymbolName mySymbol;
		private HistoryTimeSeriesFetcher myTimeSeriesFetcher;
		private jmaf.charts.ChartProperties myChartProperties;
		private bool isMyCumulativeVOI;
		private bool myShowAllSessions;
		private int myTickFilterType;
		private bool myShowAllInfo;
		private string myTimeReferenceField;

		/// <summary>
		/// Bit mask: 1 means fundamentals arrived, 2 means main-symbol datasets cached and 4 means
		/// forward-return datasets cached. InitializeInnerTimeSeries rebuilds only at 7.
		/// </summary>
		private long myAdditionalInformationReceived;

		//init only parameters
		private DateTime myStartTime, myEndTime;
		/// <summary>
		/// Along with the start and end times, passed unchanged to every rebuild.
		/// </summary>
		private int myNBars;
	}
}
