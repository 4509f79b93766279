/*
 * Passes requests from a Python-facing caller to the platform's data services on a worker node.
 * These cover quotes, time series, time and sales, symbol lists and search, aliases, deltas,
 * conditions and hibernation. Each public Get method first moves itself onto the node's thread. It
 * then stores the caller's callback under the request object, builds a params object, and
 * constructs the matching service with a reply lambda that looks the callback up again before
 * calling it. The matching Cancel method disposes that service and removes both entries, so
 * replies that arrive afterwards find no callback and are dropped.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Connection;
using DORLABEX.Base.Enums;
using DORLABEX.Base.Quotes;
using DORLABEX.Common.Services;
using TQuoteFieldListView = DORLABEX.Base.Quotes.TQuoteFieldListView;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base.SymbolSearch;
using static DORLABEX.Base.TSymbolSearch;
using static DORLABEX.Base.TSymbolSearchView;
using DORLABEX.Base.Aliases;
using DalleZo.Avalanche.TimeSeriesSuite;
using DORLABEX.Providers.KitProvider;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SeltaNia {
	/// <summary>
	/// Holds one WorkerNodeRunner plus, for most request kinds, a pair of dictionaries: one for the
	/// caller's response callback and one for the live service. Each pair uses the same key,
	/// written in the Get method and cleared in the Cancel method.
	/// </summary>
	public class PythonExecutive {
		/// <summary>
		/// Created and started in the constructor and stopped by Deinit. Its Node decides, through
		/// InvokeRequired, whether a call must be re-dispatched before any dictionary is touched.
		/// </summary>
		CU.ShMem.WorkerNodeRunner myNodeRunner;
		/// <summary>
		/// Id of the current process, captured once and sent with the quote table, quote cell and
		/// deltas params.
		/// </summary>
		int myProcessID;
		/// <summary>
		/// The reply lambdas read this dictionary when the reply arrives rather than calling the
		/// captured rspcb directly. That is what lets a Cancel call silence a pending request just
		/// by removing its entry.
		/// </summary>
		Dictionary<PyQuoteRequest, Action<DORLABEX.Base.Quotes.TQuoteTableReplyView>> myQuoteTableRequests = new Dictionary<PyQuoteRequest, Action<DORLABEX.Base.Quotes.TQuoteTableReplyView>>();
		Dictionary<PyQuoteRequest, QuoteTableSvc> myQuoteTableServices = new Dictionary<PyQuoteRequest, QuoteTableSvc>();
		Dictionary<PyTimeSeriesRequest, Action<TTimeSeriesReplyView>> myTimeSeriesRequests = new Dictionary<PyTimeSeriesRequest, Action<TTimeSeriesReplyView>>();
		Dictionary<PyTimeSeriesRequest, TimeSeriesTableSvc> myTimeSeriesServices = new Dictionary<PyTimeSeriesRequest, TimeSeriesTableSvc>();
		Dictionary<PyTimeSeriesFieldsRequest, Action<TTimeSeriesFieldListView>> myTimeSeriesFieldsRequests = new Dictionary<PyTimeSeriesFieldsRequest, Action<TTimeSeriesFieldListView>>();
		Dictionary<PyTimeSeriesFieldsRequest, TimeSeriesSymbolFieldsSvc> myTimeSeriesFieldsServices = new Dictionary<PyTimeSeriesFieldsRequest, TimeSeriesSymbolFieldsSvc>();
		Dictionary<PyTimeAndSalesRequest, Action<TTimeAndSalesReplyView>> myTimeAndSalesRequests = new Dictionary<PyTimeAndSalesRequest, Action<TTimeAndSalesReplyView>>();
		Dictionary<PyTimeAndSalesRequest, TimeAndSalesTableSvc> myTimeAndSalesServices = new Dictionary<PyTimeAndSalesRequest, TimeAndSalesTableSvc>();
		/// <summary>
		/// Quote cells have a service dictionary only, because GetQuoteCell registers no callback.
		/// </summary>
		Dictionary<PyQuoteCellRequest, PythonQuoteSvc> myQuoteCellServices = new Dictionary<PyQuoteCellRequest, PythonQuoteSvc>();
		Dictionary<PyHibernationRequest, Action<bool>> myHibernationRequests = new Dictionary<PyHibernationRequest, Action<bool>>();
		Dictionary<PyHibernationRequest, HibernationSvc> myHibernationServices = new Dictionary<PyHibernationRequest, HibernationSvc>();
		Dictionary<PySymbolListRequest, Action<TStringArrayView>> mySymbolListRequests = new Dictionary<PySymbolListRequest, Action<TStringArrayView>>();
		Dictionary<PySymbolListRequest, SymbolListSvc> mySymbolListServices = new Dictionary<PySymbolListRequest, SymbolListSvc>();
		Dictionary<PyQuoteFieldListRequest, Action<TQuoteFieldListView>> myQuoteFieldListRequests = new Dictionary<PyQuoteFieldListRequest, Action<TQuoteFieldListView>>();
		Dictionary<PyQuoteFieldListRequest, QuoteFieldListSvc> myQuoteFieldListServices = new Dictionary<PyQuoteFieldListRequest, QuoteFieldListSvc>();
		/// <summary>
		/// Keyed by the List&lt;string&gt; instance itself, and List does not override equality.
		/// CancelReplaceAliases therefore finds the entry only when given the very list object that
		/// was passed to ReplaceAliases.
		/// </summary>
		Dictionary<List<string>, Action<List<string>>> myAliasRequests = new Dictionary<List<string>, Action<List<string>>>();
		Dictionary<List<string>, AliasQuerySvc> myAliasQueryServices = new Dictionary<List<string>, AliasQuerySvc>();
		Dictionary<PySymbolSearchFacetsRequest, Action<TStringArrayView>> mySymbolSearchFacetsRequests = new Dictionary<PySymbolSearchFacetsRequest, Action<TStringArrayView>>();
		Dictionary<PySymbolSearchFacetsRequest, SymbolSearchFacetsSvc> mySymbolSearchFacetsServices = new Dictionary<PySymbolSearchFacetsRequest, SymbolSearchFacetsSvc>();
		Dictionary<PySymbolSearchFiltersRequest, Action<TFlatListView<TFilter, TFilterView>>> mySymbolSearchFiltersRequests = new Dictionary<PySymbolSearchFiltersRequest, Action<TFlatListView<TFilter, TFilterView>>>();
		Dictionary<PySymbolSearchFiltersRequest, SymbolSearchFiltersSvc> mySymbolSearchFiltersServices = new Dictionary<PySymbolSearchFiltersRequest, SymbolSearchFiltersSvc>();
		Dictionary<PySymbolSearchRequest, Action<TFlatListView<TSymbol, TSymbolView>>> mySymbolSearchRequests = new Dictionary<PySymbolSearchRequest, Action<TFlatListView<TSymbol, TSymbolView>>>();
		Dictionary<PySymbolSearchRequest, SymbolSearchSvc> mySymbolSearchServices = new Dictionary<PySymbolSearchRequest, SymbolSearchSvc>();
		Dictionary<PyDeltasRequest, Action<TStringArrayView>> myDeltasRequests = new Dictionary<PyDeltasRequest, Action<TStringArrayView>>();
		Dictionary<PyDeltasRequest, PythonDeltasSvc> myDeltasServices = new Dictionary<PyDeltasRequest, PythonDeltasSvc>();
		Dictionary<PyConditionsRequest, Action<TStringArrayView>> myConditionsRequests = new Dictionary<PyConditionsRequest, Action<TStringArrayView>>();
		Dictionary<PyConditionsRequest, ConditionsService> myConditionsServices = new Dictionary<PyConditionsRequest, ConditionsService>();

		/// <summary>
		/// Starts the node client and records the process id. Every later Get and Cancel call
		/// relies on myNodeRunner.Node being available.
		/// </summary>
		public PythonExecutive() {
			myNodeRunner = new WorkerNodeRunner();
			myNodeRunner.StartClient(true);
			myProcessID = Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// Stops the node runner, passing 5000 to Stop.
		/// </summary>
		public void Deinit() {
			myNodeRunner.Stop(5000);
		}

		// symbols: A list of root symbols to get aliases for.
		// a return list with aliased symbols. Response only called if non-null.
		public void ReplaceAliases(List<string> symbols, bool areRoots, Action<List<string>> rspcb) {
			// When called off the node's thread, the same method is handed to Node.Invoke with
			// identical arguments and this call returns. The body below only runs where
			// InvokeRequired is false, and every public Get and Cancel method repeats this guard.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback3<List<string>, bool, Action<List<string>>>.DCallback(ReplaceAliases), symbols, areRoots, rspcb);
				return;
			}
			// Stored before the service is built so the reply lambda can find it. A second call
			// with the same list instance overwrites the callback and service entries under that
			// key.
			myAliasRequests[symbols] = rspcb;
			XLAliasQueryParams rq = new XLAliasQueryParams();
			rq.Symbols.AppendRange(symbols);
			rq.AreRoots.Value = areRoots;
			// The reply view is turned into a List<string> through GetStringList before it reaches
			// the callback. Nothing is called once CancelReplaceAliases has removed the entry.
			AliasQuerySvc svc = new AliasQuerySvc(rq, svc => {
				if (myAliasRequests.ContainsKey(symbols))
					myAliasRequests[symbols](svc.RpView.GetStringList());
			}, null);
			// The params object is disposed only after the service constructor has been given it.
			rq.Dispose();
			myAliasQueryServices[symbols] = svc;
		}

		// symbols: request symbol list
		// We don't care about the response here.
		public void CancelReplaceAliases(List<string> symbols) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<List<string>>.DCallback(CancelReplaceAliases), symbols);
				return;
			}
			// Each dictionary is checked on its own, so cancelling an unknown or already cancelled
			// list does nothing. The service is disposed before its entry is removed.
			if (myAliasQueryServices.ContainsKey(symbols)) {
				myAliasQueryServices[symbols].Dispose();
				myAliasQueryServices.Remove(symbols);
			}
			if (myAliasRequests.ContainsKey(symbols))
				myAliasRequests.Remove(symbols);
		}

		//symbols: request symbols.
		//fields: request fields.
		//rspcb: Return the requested quote table. rspcb only called if valid.
		public void GetQuotes(PyQuoteRequest rq, Action<TQuoteTableReplyView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyQuoteRequest, Action<TQuoteTableReplyView>>.DCallback(GetQuotes), rq, rspcb);
				return;
			}
			// Keyed by rq, so CancelQuotes must be given an equal request object to reach this
			// entry.
			myQuoteTableRequests[rq] = rspcb;
			// Built as a snapshot request tagged with client id "python" and this process id.
			// Symbols and fields are appended in the caller's order.
			XLQuoteTableParams req = new XLQuoteTableParams();
			req.SymbolList.AppendRange(rq.Symbols);
			req.FieldList.AppendRange(rq.Fields);
			req.Base.ClientID.Value = "python";
			req.Base.IsSnapshot.Value = true;
			req.ProcessID.Value = myProcessID;
			// On each reply the callback for rq, if still registered, receives the whole reply
			// view.
			QuoteTableSvc svc = new QuoteTableSvc(req, svc => {
				if (myQuoteTableRequests.ContainsKey(rq))
					myQuoteTableRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			myQuoteTableServices[rq] = svc;
		}

		// rq: request
		//We don't really care about the response here. 
		public void CancelQuotes(PyQuoteRequest rq) {
			// Disposes the quote table service and drops its callback. Either part being absent is
			// tolerated, so repeated cancels are harmless.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyQuoteRequest>.DCallback(CancelQuotes), rq);
				return;
			}
			if (myQuoteTableServices.ContainsKey(rq)) {
				myQuoteTableServices[rq].Dispose();
				myQuoteTableServices.Remove(rq);
			}
			if (myQuoteTableRequests.ContainsKey(rq))
				myQuoteTableRequests.Remove(rq);
		}

		/*
		 * Decodes a aggregationspec string from TSLib into an aggregation type and number of items.
		 */
		(EAggregation agg, int num) DecodeAggSpec(string agg) {
			// Splits the spec into a leading run of letters and the remainder, which is read as
			// the count. i ends at the first non-letter, so it is 1 for "I15" and 2 for "WA".
			var i = 0;
			for (; i < agg.Length && Char.IsLetter(agg[i]); i++) { }
			if (i == 0)
				return (EAggregation.Day, 1);
			var strAgg = agg.Substring(0, i);
			var num = 1;
			// The count falls back to 1 when nothing follows the letters, when the rest is not a
			// whole number, or when it is zero or negative. For example "I0" gives 1, and "I15F"
			// also gives 1 because "15F" does not parse.
			if (i >= agg.Length || !int.TryParse(agg.Substring(i), out num) || num <= 0)
				num = 1;
			// Letters are matched case-insensitively, and only "I" and "S" keep the parsed count.
			// So "i15" yields Minute, 15 while "W3" yields Week, 1.
			switch (strAgg.ToUpperInvariant()) {
				case "D":
					return (EAggregation.Day, 1);
				case "W":
					return (EAggregation.Week, 1);
				case "WA":
					return (EAggregation.WeekAvg, 1);
				case "M":
					return (EAggregation.Month, 1);
				case "MA":
					return (EAggregation.MonthAvg, 1);
				case "Y":
					return (EAggregation.Year, 1);
				case "I":
					return (EAggregation.Minute, num);
				case "S":
					return (EAggregation.Second, num);
			}
			// Letter groups not listed above, such as "X", also fall back to Day, 1.
			return (EAggregation.Day, 1);
		}

		/// <summary>
		/// Maps the aggregation type produced by parseAggregation onto the request enum. Intraday
		/// becomes Minute, Tick becomes Second, and any other value falls back to Day.
		/// </summary>
		EAggregation CastAggregation(AggregationType aggregationType) {
			switch (aggregationType) {
				case AggregationType.Daily: return EAggregation.Day;
				case AggregationType.Weekly: return EAggregation.Week;
				case AggregationType.WeeklyAverage: return EAggregation.WeekAvg;
				case AggregationType.Monthly: return EAggregation.Month;
				case AggregationType.MonthlyAverage: return EAggregation.MonthAvg;
				case AggregationType.Annually: return EAggregation.Year;
				case AggregationType.Intraday: return EAggregation.Minute;
				case AggregationType.Tick: return EAggregation.Second;
				default: return EAggregation.Day;
			}
		}

		/// <summary>
		/// Maps the parsed fill option onto the request enum. Backwards becomes Backward,
		/// ForwardEnd becomes End, and any other value falls back to None.
		/// </summary>
		EFill CastFill(EFillOption eFillOption) {
			switch (eFillOption) {
				case EFillOption.None: return EFill.None;
				case EFillOption.Forward: return EFill.Forward;
				case EFillOption.Backwards: return EFill.Backward;
				case EFillOption.Interpolate: return EFill.Interpolate;
				case EFillOption.ForwardEnd: return EFill.End;
				default: return EFill.None;
			}
		}

		// rq: request to get timeseries data
		// rspcb: response callback
		public void GetTimeSeries(PyTimeSeriesRequest rq, Action<TTimeSeriesReplyView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyTimeSeriesRequest, Action<TTimeSeriesReplyView>>.DCallback(GetTimeSeries), rq, rspcb);
				return;
			}
			myTimeSeriesRequests[rq] = rspcb;
			var req = new XLTimeSeriesParams();
			// One field array is built and appended once per symbol, so SymbolFieldsList lines up
			// with SymbolList entry for entry. With symbols A and B and fields Close and Volume,
			// there are two entries, each holding both fields.
			var fieldList = new TStringArray();
			fieldList.AppendRange(rq.Fields);
			req.SymbolList.AppendRange(rq.Symbols);
			foreach (var symbol in rq.Symbols)
				req.SymbolFieldsList.Append(fieldList);
			// DateTime.MinValue marks a time the caller did not set, so only supplied times become
			// fixed range ends.
			if (rq.EndTime != DateTime.MinValue) {
				req.EndPeriod.RangeType.Value = ETimeRangeType.Fixed;
				req.EndPeriod.Time.Value = rq.EndTime;
			}
			// A fixed start time takes precedence over NBars. The bar count is used only when no
			// start time is given and it is positive, as a start relative to the other end
			// measured in "B" units. With neither, StartPeriod keeps its defaults.
			if (rq.StartTime != DateTime.MinValue) {
				req.StartPeriod.RangeType.Value = ETimeRangeType.Fixed;
				req.StartPeriod.Time.Value = rq.StartTime;
			}
			else if (rq.NBars > 0) {
				req.StartPeriod.RangeType.Value = ETimeRangeType.RelativeToOther;
				req.StartPeriod.Unit.Value = "B";
				req.StartPeriod.Bars.Value = rq.NBars;
			}
			// Aggregation spec on platform differs slightly from TSLib. Munge the
			// aggregation spec if needed.
			var aggSpec = rq.AggregationSpec;
			// Only specs that begin with "I" and are longer than one character are considered.
			// "I5" stays unchanged because its last character is not one of the four letters
			// tested below.
			if (aggSpec.StartsWith("I") && aggSpec.Length > 1) {
				// IXXF means intraday with end time anchoring.
				// XXI for TSLib.
				if (aggSpec.EndsWith("F") || aggSpec.EndsWith("B") || aggSpec.EndsWith("E") || aggSpec.EndsWith("I")) {
					var suffix = aggSpec.Last();
					// This takes everything between the leading "I" and the trailing letter. For
					// "I15F" that is "15". The bare spec "I" is left as is.
					var num = aggSpec.Substring(1, aggSpec.Length - 2);
					// The trailing letter moves in front of the number, so "I15F" becomes "IF15"
					// and "I30E" becomes "IE30". "IF" stays "IF" because the middle part is empty.
					aggSpec = $"I{suffix}{num}";
				}
			}
			TimeSeriesHelpers.parseAggregation(aggSpec, out var agg, out var fill, out var padding);
			// Only a minute aggregation sends IntradayMinutes as the count. Every other
			// aggregation, Second included, sends a count of 1.
			req.Aggregation.Value = CastAggregation(agg.AggregationType);
			if (req.Aggregation.Value == EAggregation.Minute) {
				req.AggregationCount.Value = agg.IntradayMinutes;
			}
			else {
				req.AggregationCount.Value = 1;
			}
			// A fill that parseAggregation left null becomes EFill.None.
			req.Fill.Value = fill == null ? EFill.None : CastFill(fill.Value);
			// Union is the default merge. Only the exact upper-case strings LEFTMOST, INTERSECTION
			// and CALENDAR select another option, and any other string, including a different
			// case, keeps Union.
			req.TimelineMerge.Value = EMergeOption.Union;
			if (rq.Timeline == "LEFTMOST") {
				req.TimelineMerge.Value = EMergeOption.Leftmost;
			}
			else if (rq.Timeline == "INTERSECTION") {
				req.TimelineMerge.Value = EMergeOption.Intersection;
			}
			else if (rq.Timeline == "CALENDAR") {
				req.TimelineMerge.Value = EMergeOption.Calendar;
			}
			// Starts from the value cast from -1 and keeps it when TimeRefType is outside 0 to 3.
			// Each code from 0 to 3 selects the enum member written in its branch below.
			req.DateType.Value = (ETimeRefType)(-1);
			// 0 = Eastern Time
			if (rq.TimeRefType == 0) {
				req.DateType.Value = ETimeRefType.ExchangeTime;
			}
			// 1 = Exchange Time
			else if (rq.TimeRefType == 1) {
				req.DateType.Value = ETimeRefType.IntervalStart;
			}
			// 2 = Local Time
			else if (rq.TimeRefType == 2) {
				req.DateType.Value = ETimeRefType.IntervalEnd;
			}
			// 3 = Session Time
			else if (rq.TimeRefType == 3) {
				req.DateType.Value = ETimeRefType.IntervalStartEnd;
			}
			// The intraday time range is sent only for a non-null, non-empty filter; otherwise the
			// field keeps its default.
			if (!String.IsNullOrEmpty(rq.IntradayFilter))
				req.IntradayTimeRange.Value = rq.IntradayFilter;
			// Marked as a snapshot from the "python" client, like the quote table request.
			req.Base.ClientID.Value = "python";
			req.Base.IsSnapshot.Value = true;
			var svc = new TimeSeriesTableSvc(req, svc => {
				if (myTimeSeriesRequests.ContainsKey(rq))
					myTimeSeriesRequests[rq](svc.RpView);
			}, null);
			// As in the other Get methods, the params are disposed only after the service has been
			// constructed from them.
			req.Dispose();
			myTimeSeriesServices[rq] = svc;
		}

		//Don't really care about the response here.
		public void CancelTimeSeries(PyTimeSeriesRequest rq) {
			// Releases the time series service for rq and forgets its callback. Both steps are
			// skipped silently when the key is absent.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyTimeSeriesRequest>.DCallback(CancelTimeSeries), rq);
				return;
			}
			if (myTimeSeriesServices.ContainsKey(rq)) {
				myTimeSeriesServices[rq].Dispose();
				myTimeSeriesServices.Remove(rq);
			}
			if (myTimeSeriesRequests.ContainsKey(rq))
				myTimeSeriesRequests.Remove(rq);
		}

		// rq: Time Series Request
		// rspcb: Response callback
		public void GetTimeSeriesFieldList(PyTimeSeriesFieldsRequest rq, Action<TTimeSeriesFieldListView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyTimeSeriesFieldsRequest, Action<TTimeSeriesFieldListView>>.DCallback(GetTimeSeriesFieldList), rq, rspcb);
				return;
			}
			myTimeSeriesFieldsRequests[rq] = rspcb;
			// Requests the field list for a single symbol and always asks with a daily
			// aggregation, whatever else rq holds.
			var req = new TTimeSeriesSymbolFieldsParams() { Symbol = { Value = rq.Symbol }, Aggregation = { Value = EAggregation.Day } };
			var svc = new TimeSeriesSymbolFieldsSvc(req, svc => {
				if (myTimeSeriesFieldsRequests.ContainsKey(rq))
					myTimeSeriesFieldsRequests[rq](svc.RpView);
			}, null);
			myTimeSeriesFieldsServices[rq] = svc;
		}

		/// <summary>
		/// Builds a snapshot time and sales request with the same per-symbol field layout as
		/// GetTimeSeries. Start, end, type filter, view and conditions are copied from rq
		/// unchanged.
		/// </summary>
		public void GetTimeAndSales(PyTimeAndSalesRequest rq, Action<TTimeAndSalesReplyView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyTimeAndSalesRequest, Action<TTimeAndSalesReplyView>>.DCallback(GetTimeAndSales), rq, rspcb);
				return;
			}
			myTimeAndSalesRequests[rq] = rspcb;
			var req = new XLTimeAndSalesParams();
			var fieldList = new TStringArray();
			fieldList.AppendRange(rq.Fields);
			req.SymbolList.AppendRange(rq.Symbols);
			foreach (var symbol in rq.Symbols)
				req.SymbolFieldsList.Append(fieldList);
			req.End.Value = rq.End;
			req.Start.Value = rq.Start;
			// Count is sent as a string and only when positive. Zero or a negative count leaves
			// the field at its default.
			if (rq.Count > 0) {
				req.Count.Value = rq.Count.ToString();
			}
			req.TypeFilter.Value = rq.TypeFilter;
			req.View.Value = rq.ViewType;
			req.ConditionsFilter.Value = rq.Conditions;
			req.ConditionsLogic.Value = rq.ConditionsLogicOperator;
			req.Base.ClientID.Value = "python";
			req.Base.IsSnapshot.Value = true;
			// The callback receives the full reply view each time the service reports, as long as
			// the entry is still registered.
			var svc = new TimeAndSalesTableSvc(req, svc => {
				if (myTimeAndSalesRequests.ContainsKey(rq))
					myTimeAndSalesRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			myTimeAndSalesServices[rq] = svc;
		}

		// Again, don't really care about the response.
		public void CancelTimeAndSales(PyTimeAndSalesRequest rq) {
			// Disposes the time and sales service before removing the callback. A missing key in
			// either dictionary is skipped.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyTimeAndSalesRequest>.DCallback(CancelTimeAndSales), rq);
				return;
			}
			if (myTimeAndSalesServices.ContainsKey(rq)) {
				myTimeAndSalesServices[rq].Dispose();
				myTimeAndSalesServices.Remove(rq);
			}
			if (myTimeAndSalesRequests.ContainsKey(rq))
				myTimeAndSalesRequests.Remove(rq);
		}

		// Don't care about the response
		public void CancelTimeSeriesFieldList(PyTimeSeriesFieldsRequest rq) {
			// Removes the field list service and callback for rq. Neither dictionary needs to
			// contain the key.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyTimeSeriesFieldsRequest>.DCallback(CancelTimeSeriesFieldList), rq);
				return;
			}
			if (myTimeSeriesFieldsServices.ContainsKey(rq)) {
				myTimeSeriesFieldsServices[rq].Dispose();
				myTimeSeriesFieldsServices.Remove(rq);
			}
			if (myTimeSeriesFieldsRequests.ContainsKey(rq))
				myTimeSeriesFieldsRequests.Remove(rq);
		}

		//Python uses a different service for Cell-based requests since it only considers
		//the last quote and has no callback mechanism. It's basically on a physically different "wire".
		//The quote data is served from in the node directly from the differently sourced data.
		//Underlying symbol to request quotes.
		//Doesn't have a response action. The response data just gets updated in node's memory
		//that's accessed when updating data.
		public void GetQuoteCell(PyQuoteCellRequest rq) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyQuoteCellRequest>.DCallback(GetQuoteCell), rq);
				return;
			}
			// Tagged with this process id. The service gets null for both callback arguments, so
			// nothing is reported back through this class.
			var req = new PythonQuoteParams() { Symbol = { Value = rq.Symbol }, ProcessID = { Value = myProcessID } };
			var svc = new PythonQuoteSvc(req, null, null);
			// Only the service is stored, so CancelQuoteCell has no callback entry to remove.
			myQuoteCellServices[rq] = svc;
			req.Dispose();
		}

		public void CancelQuoteCell(PyQuoteCellRequest rq) {
			// Disposing the stored service is the only cleanup a quote cell needs. An unknown rq
			// is ignored.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyQuoteCellRequest>.DCallback(CancelQuoteCell), rq);
				return;
			}
			if (myQuoteCellServices.ContainsKey(rq)) {
				myQuoteCellServices[rq].Dispose();
				myQuoteCellServices.Remove(rq);
			}
		}

		// rq: Hibernation request. Either the get or set use the same request type. Check for null NewVal
		// to determine if it's a get request.
		// rspcb: Response callback.
		public void SetHibernation(PyHibernationRequest rq, Action<bool> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyHibernationRequest, Action<bool>>.DCallback(SetHibernation), rq, rspcb);
				return;
			}
			myHibernationRequests[rq] = rspcb;
			var req = new TVarRecord();
			// The record carries a single "set" entry holding the new value only when NewVal has
			// one.
			if (rq.NewVal != null)
				req.Set("set", new TScalar<bool>(rq.NewVal.Value));
			// The reply is reduced to the bool in RpView.Value before it reaches the callback.
			var svc = new HibernationSvc(req, svc => {
				if (myHibernationRequests.ContainsKey(rq))
					myHibernationRequests[rq](svc.RpView.Value);
			}, null);
			req.Dispose();
			myHibernationServices[rq] = svc;
		}

		public void CancelHibernation(PyHibernationRequest rq) {
			// Disposes the hibernation service and removes the callback, tolerating either being
			// absent.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyHibernationRequest>.DCallback(CancelHibernation), rq);
				return;
			}
			if (myHibernationServices.ContainsKey(rq)) {
				myHibernationServices[rq].Dispose();
				myHibernationServices.Remove(rq);
			}
			if (myHibernationRequests.ContainsKey(rq))
				myHibernationRequests.Remove(rq);
		}

		// symbol: Specify root symbol to get list of symbols for. If it's a spread
		// it will return all the legs.
		// rspcb: response callback, response is a string list.
		public void GetSymbolList(PySymbolListRequest rq, Action<TStringArrayView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PySymbolListRequest, Action<TStringArrayView>>.DCallback(GetSymbolList), rq, rspcb);
				return;
			}
			mySymbolListRequests[rq] = rspcb;
			// The root symbol is sent wrapped in a TString, and the reply view is passed to the
			// callback unchanged.
			var req = new TString(rq.Symbol);
			var svc = new SymbolListSvc(req, svc => {
				if (mySymbolListRequests.ContainsKey(rq))
					mySymbolListRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			mySymbolListServices[rq] = svc;
		}

		// Don't really care about the response here.
		public void CancelSymbolList(PySymbolListRequest rq) {
			// Disposes the symbol list service first, then drops the callback so late replies are
			// ignored.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PySymbolListRequest>.DCallback(CancelSymbolList), rq);
				return;
			}
			if (mySymbolListServices.ContainsKey(rq)) {
				mySymbolListServices[rq].Dispose();
				mySymbolListServices.Remove(rq);
			}
			if (mySymbolListRequests.ContainsKey(rq))
				mySymbolListRequests.Remove(rq);
		}

		// rq: Request for quote field list. Doesn't ever get updates.
		// Quote field list doesn't depend on symbols.
		// rspcb: Response callback.
		public void GetQuoteFields(PyQuoteFieldListRequest rq, Action<TQuoteFieldListView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyQuoteFieldListRequest, Action<TQuoteFieldListView>>.DCallback(GetQuoteFields), rq, rspcb);
				return;
			}
			myQuoteFieldListRequests[rq] = rspcb;
			// The snapshot flag comes from rq and the client id is fixed to "python". Apart from
			// that, rq only serves as the dictionary key.
			var req = new XLQuoteFieldListParams() { IsSnapshot = { Value = rq.IsSnapshot }, ClientID = { Value = "python" } };
			var svc = new QuoteFieldListSvc(req, svc => {
				if (myQuoteFieldListRequests.ContainsKey(rq))
					myQuoteFieldListRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			myQuoteFieldListServices[rq] = svc;
		}

		// Don't really care about the response here.
		public void CancelQuoteFields(PyQuoteFieldListRequest rq) {
			// Same cleanup as the other Cancel methods: dispose the service, then remove the
			// callback, each only if present.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyQuoteFieldListRequest>.DCallback(CancelQuoteFields), rq);
				return;
			}
			if (myQuoteFieldListServices.ContainsKey(rq)) {
				myQuoteFieldListServices[rq].Dispose();
				myQuoteFieldListServices.Remove(rq);
			}
			if (myQuoteFieldListRequests.ContainsKey(rq))
				myQuoteFieldListRequests.Remove(rq);
		}

		public void GetSymbolSearchFacets(PySymbolSearchFacetsRequest rq, Action<TStringArrayView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PySymbolSearchFacetsRequest, Action<TStringArrayView>>.DCallback(GetSymbolSearchFacets), rq, rspcb);
				return;
			}
			mySymbolSearchFacetsRequests[rq] = rspcb;
			// The service is given only a TFlatNull, so rq carries no data here and is used purely
			// as the key for the callback and service.
			var svc = new SymbolSearchFacetsSvc(new TFlatNull(), svc => {
				if (mySymbolSearchFacetsRequests.ContainsKey(rq))
					mySymbolSearchFacetsRequests[rq](svc.RpView);
			}, null);
			mySymbolSearchFacetsServices[rq] = svc;
		}

		/// <summary>
		/// Disposes the facets service and removes its callback. Cancelling twice does nothing the
		/// second time.
		/// </summary>
		public void CancelSymbolSearchFacets(PySymbolSearchFacetsRequest rq) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PySymbolSearchFacetsRequest>.DCallback(CancelSymbolSearchFacets), rq);
				return;
			}
			if (mySymbolSearchFacetsServices.ContainsKey(rq)) {
				mySymbolSearchFacetsServices[rq].Dispose();
				mySymbolSearchFacetsServices.Remove(rq);
			}
			if (mySymbolSearchFacetsRequests.ContainsKey(rq))
				mySymbolSearchFacetsRequests.Remove(rq);
		}

		public void GetSymbolSearchFilters(PySymbolSearchFiltersRequest rq, Action<TFlatListView<TFilter, TFilterView>> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PySymbolSearchFiltersRequest, Action<TFlatListView<TFilter, TFilterView>>>.DCallback(GetSymbolSearchFilters), rq, rspcb);
				return;
			}
			mySymbolSearchFiltersRequests[rq] = rspcb;
			// The requested facets are sent as a string array in the caller's order.
			var req = new TStringArray();
			req.AppendRange(rq.Facets);
			var svc = new SymbolSearchFiltersSvc(req, svc => {
				if (mySymbolSearchFiltersRequests.ContainsKey(rq))
					mySymbolSearchFiltersRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			mySymbolSearchFiltersServices[rq] = svc;
		}

		/// <summary>
		/// Disposes the filters service, then drops the callback, skipping whichever entry is
		/// missing.
		/// </summary>
		public void CancelSymbolSearchFilters(PySymbolSearchFiltersRequest rq) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PySymbolSearchFiltersRequest>.DCallback(CancelSymbolSearchFilters), rq);
				return;
			}
			if (mySymbolSearchFiltersServices.ContainsKey(rq)) {
				mySymbolSearchFiltersServices[rq].Dispose();
				mySymbolSearchFiltersServices.Remove(rq);
			}
			if (mySymbolSearchFiltersRequests.ContainsKey(rq))
				mySymbolSearchFiltersRequests.Remove(rq);
		}

		public void GetSymbolSearch(PySymbolSearchRequest rq, Action<TFlatListView<TSymbol, TSymbolView>> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PySymbolSearchRequest, Action<TFlatListView<TSymbol, TSymbolView>>>.DCallback(GetSymbolSearch), rq, rspcb);
				return;
			}
			mySymbolSearchRequests[rq] = rspcb;
			// Query text, paging start, row count and filter are all copied from rq.
			var req = new XLSymbolSearchParams() {
				Query = { Value = rq.Query },
				Start = { Value = rq.Start },
				Rows = { Value = rq.Rows },
				Filter = { Value = rq.Filter }
			};
			// Only the Symbols list of the reply reaches the callback, not the whole reply view.
			var svc = new SymbolSearchSvc(req, svc => {
				if (mySymbolSearchRequests.ContainsKey(rq))
					mySymbolSearchRequests[rq](svc.RpView.Symbols);
			}, null);
			req.Dispose();
			mySymbolSearchServices[rq] = svc;
		}

		/// <summary>
		/// Disposes the search service and forgets the callback, so a reply after cancellation is
		/// dropped.
		/// </summary>
		public void CancelSymbolSearch(PySymbolSearchRequest rq) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PySymbolSearchRequest>.DCallback(CancelSymbolSearch), rq);
				return;
			}
			if (mySymbolSearchServices.ContainsKey(rq)) {
				mySymbolSearchServices[rq].Dispose();
				mySymbolSearchServices.Remove(rq);
			}
			if (mySymbolSearchRequests.ContainsKey(rq))
				mySymbolSearchRequests.Remove(rq);
		}

		// fieldnames: list of requested field names. If list is empty response sent to Python
		// is empty string.
		// rspcb: response callback.
		public void GetDeltas(PyDeltasRequest rq, Action<TStringArrayView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyDeltasRequest, Action<TStringArrayView>>.DCallback(GetDeltas), rq, rspcb);
				return;
			}
			myDeltasRequests[rq] = rspcb;
			// Sends this process id and the reset flag from rq. An empty field list leaves
			// FieldNames with no entries.
			var req = new PythonDeltasParams() { ProcessID = { Value = myProcessID }, Reset = { Value = rq.Reset } };
			req.FieldNames.AppendRange(rq.Fields);
			var svc = new PythonDeltasSvc(req, svc => {
				if (myDeltasRequests.ContainsKey(rq))
					myDeltasRequests[rq](svc.RpView);
			}, null);
			req.Dispose();
			myDeltasServices[rq] = svc;
		}

		// Don't really care about the response here.
		public void CancelDeltas(PyDeltasRequest rq) {
			// Disposes the deltas service and removes the callback; absent keys are skipped.
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyDeltasRequest>.DCallback(CancelDeltas), rq);
				return;
			}
			if (myDeltasServices.ContainsKey(rq)) {
				myDeltasServices[rq].Dispose();
				myDeltasServices.Remove(rq);
			}
			if (myDeltasRequests.ContainsKey(rq))
				myDeltasRequests.Remove(rq);
		}

		// rspcb: response callback.
		public void GetConditions(PyConditionsRequest rq, Action<TStringArrayView> rspcb) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback2<PyConditionsRequest, Action<TStringArrayView>>.DCallback(GetConditions), rq, rspcb);
				return;
			}
			myConditionsRequests[rq] = rspcb;
			// Always a snapshot request, with no data taken from rq, which acts only as the key.
			// This service is constructed with two arguments rather than three.
			var req = new XLConditionsParams() { IsSnapshot = { Value = true } };
			var svc = new ConditionsService(req, svc => {
				if (myConditionsRequests.ContainsKey(rq))
					myConditionsRequests[rq](svc.RpView);
			});
			req.Dispose();
			myConditionsServices[rq] = svc;
		}

		/// <summary>
		/// Disposes the conditions service and removes its callback, each only if the key is
		/// present.
		/// </summary>
		public void CancelConditions(PyConditionsRequest rq) {
			if (myNodeRunner.Node.InvokeRequired) {
				myNodeRunner.Node.Invoke(new TCallback1<PyConditionsRequest>.DCallback(CancelConditions), rq);
				return;
			}
			if (myConditionsServices.ContainsKey(rq)) {
				myConditionsServices[rq].Dispose();
				myConditionsServices.Remove(rq);
			}
			if (myConditionsRequests.ContainsKey(rq))
				myConditionsRequests.Remove(rq);
		}
	}
}
