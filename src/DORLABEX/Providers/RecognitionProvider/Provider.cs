/*
 * Turns each spreadsheet function call into a Recognition request and wraps it in a service object
 * that shares one client. Each `[ServiceMethod]` method reads a typed params view over
 * `svc.RqData`, builds the matching request, and returns the Snapshot service class when
 * `IsSnapshot` is true, otherwise the non-snapshot class. The two auto-suggest methods are the
 * exception: they always build a snapshot request and return a single service type. The
 * time-series methods convert the caller's interval and count with `ToDLAggregation`, and the cell
 * and table variants put the time field first in the requested fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.DLValues;

using DORLABEX.Common.Services;
using DORLABEX.Clients.Recognition;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.RecognitionProvider.Services;
using DORLABEX.Recognition.TimeSeries;

using static DORLABEX.Common.Extensions;

namespace DORLABEX.Providers.RecognitionProvider
{
	public class Provider : Common.Provider
	{
		/// <summary>
		/// Every service built by this provider gets this same client, created on first access.
		/// `Lazy&lt;T&gt;`'s default thread-safe mode runs the factory at most once, even if
		/// services are built concurrently.
		/// </summary>
		protected internal Client SMClient => this.smClient.Value;
		private readonly Lazy<Client> smClient = new(() => new(ConnectionManager.Factory.ConnectionManager.Instance.Get<IRecognitionConnector>()));

		/// <summary>
		/// The connector and the flag go to the base provider; `Initialize` then runs after the
		/// base constructor has finished.
		/// </summary>
		public Provider() : base(ConnectionManager.Factory.ConnectionManager.Instance.Get<IRecognitionConnector>(), true)
		{
			Initialize();
		}
		
		/// <summary>
		/// Lazily yields exactly two items in order. The time-series cell uses it to put the time
		/// field name first and the requested field second.
		/// </summary>
		protected static IEnumerable<string> ToEnumerable(string fst, string snd)
		{
			yield return fst;
			yield return snd;
		}

		[ServiceMethod(97)]
		public ISMService ProvideRecognitionCell(NodeSvcLink svc)
		{
			XLRecognitionCellParamsView rq = new XLRecognitionCellParamsView(svc.RqData);
			// Passes the filter list, all fields, row count, field, index and snapshot flag
			// through unchanged; nothing is checked here.
			RecognitionCellRequest request = new RecognitionCellRequest(rq.FilterList.GetStringList(), rq.AllFields.GetStringList(), rq.RowCount.Value, rq.Field.Value, rq.Index.Value, rq.IsSnapshot.Value);

			return rq.IsSnapshot.Value ? new SnapshotRecognitionCellSvc(request, svc, SMClient) :
										 new RecognitionCellSvc(request, svc, SMClient);
		}

		[ServiceMethod(101)]
		public ISMService ProvideVallariaQuoteCell(NodeSvcLink svc)
		{
			XLVallariaQuoteCellParamsView rq = new XLVallariaQuoteCellParamsView(svc.RqData);
			// The single field is wrapped in a one-element sequence so that a cell can reuse the
			// record request type that `ProvideVallariaQuoteRecord` also builds.
			RecognitionQuoteRecordRequest request = new RecognitionQuoteRecordRequest(rq.Symbol.Value, Enumerable.Repeat(rq.Field.Value, 1), rq.IsSnapshot.Value);

			return rq.IsSnapshot.Value ? new SnapshotRecognitionQuoteCellSvc(request, svc, SMClient) :
					 					 new RecognitionQuoteCellSvc(request, svc, SMClient);
		}

		[ServiceMethod(102)]
		public ISMService ProvideVallariaQuoteFieldAutoSuggest(NodeSvcLink svc)
		{
			XLVallariaQuoteFieldAutoSuggestParamsView rq = new XLVallariaQuoteFieldAutoSuggestParamsView(svc.RqData);
			// The request is marked as a snapshot whatever the caller asked, and the returned
			// service derives from `SnapshotService`, so suggestions are a one-off result.
			RecognitionQuoteFieldListRequest request = new RecognitionQuoteFieldListRequest(rq.Keyword.Value, rq.MaxNumberOfSuggestions.Value, isSnapshot: true);
			return new RecognitionQuoteFieldAutoSuggestSvc(request, svc, SMClient);
		}

		[ServiceMethod(104)]
		public ISMService ProvideVallariaQuoteFieldList(NodeSvcLink svc)
		{
			XLVallariaQuoteFieldListParamsView rq = new XLVallariaQuoteFieldListParamsView(svc.RqData);
			// Unlike auto-suggest, no keyword or caller limit is passed: the prefix is null and
			// the count is -1.
			RecognitionQuoteFieldListRequest request = new RecognitionQuoteFieldListRequest(prefix: null, count: -1, rq.IsSnapshot.Value);
			return rq.IsSnapshot.Value ? new SnapshotRecognitionQuoteFieldListSvc(request, svc, SMClient) :
										 new RecognitionQuoteFieldListSvc(request, svc, SMClient);
		}

		[ServiceMethod(105)]
		public ISMService ProvideVallariaQuoteRecord(NodeSvcLink svc)
		{
			XLVallariaQuoteRecordParamsView rq = new XLVallariaQuoteRecordParamsView(svc.RqData);
			RecognitionQuoteRecordRequest request = new RecognitionQuoteRecordRequest(rq.Symbol.Value, rq.FieldList.GetStringList(), rq.IsSnapshot.Value);

			return rq.IsSnapshot.Value ? new SnapshotRecognitionQuoteRecordSvc(request, svc, SMClient) :
										 new RecognitionQuoteRecordSvc(request, svc, SMClient);
		}

		[ServiceMethod(106)]
		public ISMService ProvideVallariaQuoteTable(NodeSvcLink svc)
		{
			XLVallariaQuoteTableParamsView rq = new XLVallariaQuoteTableParamsView(svc.RqData);
			// `Select` is lazy, so the requests are built only when the service enumerates them,
			// and `GetStringList` is called again for each symbol. Each symbol gets its own
			// request with the same field list. Repeated symbols produce repeated requests, and an
			// empty symbol list gives an empty sequence.
			IEnumerable<RecognitionQuoteRecordRequest> request = rq.SymbolList.GetStringList().Select(symbol => new RecognitionQuoteRecordRequest(symbol, rq.FieldList.GetStringList(), rq.IsSnapshot.Value));

			return rq.IsSnapshot.Value ? new SnapshotRecognitionQuoteTableSvc(request, svc, SMClient) :
					 				     new RecognitionQuoteTableSvc(request, svc, SMClient);
		}

		[ServiceMethod(98)]
		public ISMService ProvideRecognitionRow(NodeSvcLink svc)
		{
			XLRecognitionRowParamsView rq = new XLRecognitionRowParamsView(svc.RqData);
			RecognitionRowRequest request = new RecognitionRowRequest(rq.FilterList.GetStringList(), rq.Fields.GetStringList(), rq.Count.Value, rq.Index.Value, rq.IsSnapshot.Value);
				
			return rq.IsSnapshot.Value ? new SnapshotRecognitionRowSvc(request, svc, SMClient) : 
										 new RecognitionRowSvc(request, svc, SMClient);
		}

		[ServiceMethod(100)]
		public ISMService ProvideRecognitionSymbols(NodeSvcLink svc)
		{
			XLRecognitionSymbolsParamsView rq = new XLRecognitionSymbolsParamsView(svc.RqData);
			RecognitionSymbolsRequest request = new RecognitionSymbolsRequest(rq.Patterns.GetStringList(), rq.IsSnapshot.Value);
				
			return rq.IsSnapshot.Value ? new SnapshotRecognitionSymbolsSvc(request, svc, SMClient) : 
										 new RecognitionSymbolsSvc(request, svc, SMClient);
		}

		[ServiceMethod(99)]
		public ISMService ProvideRecognitionTable(NodeSvcLink svc)
		{
			XLRecognitionTableParamsView rq = new XLRecognitionTableParamsView(svc.RqData);
			RecognitionTableRequest request = new RecognitionTableRequest(rq.FilterList.GetStringList(), rq.FieldList.GetStringList(), rq.Count.Value, rq.IsSnapshot.Value);

			return rq.IsSnapshot.Value ? new SnapshotRecognitionTableSvc(request, svc, SMClient) :
										 new RecognitionTableSvc(request, svc, SMClient);
		}
		[ServiceMethod(107)]
		public ISMService ProvideVallariaTimeSeriesCell(NodeSvcLink svc)
		{
			XLVallariaTimeSeriesCellParamsView rq = new XLVallariaTimeSeriesCellParamsView(svc.RqData);
			// The window ends at `rq.Time` and starts one aggregation span earlier: the span is
			// the interval's `ToTimeSpan` for the count. The same count also goes to
			// `ToDLAggregation`, so Hour with count 2 is sent as Minute 120. `nBars` is -1.
			Base.Enums.EAggregation aggregation = rq.Interval.Value;
			string time = RecognitionTimeSeriesFieldCollection.Instance.Time.Name;

			RecognitionTimeSeriesColumnRequest request = new RecognitionTimeSeriesColumnRequest(symbol: rq.Symbol.Value,
																							    fields: ToEnumerable(time, rq.Field.Value),
																								startTime: rq.Time.Value - aggregation.ToTimeSpan(rq.IntervalCount.Value),
																								endTime: rq.Time.Value,
																									  aggregation: aggregation.ToDLAggregation(rq.IntervalCount.Value),
																									  nBars: -1,
																									  rq.IsSnapshot.Value);
			return rq.IsSnapshot.Value ? new SnapshotRecognitionTimeSeriesCellSvc(request, svc, SMClient) :
		        						 new RecognitionTimeSeriesCellSvc(request, svc, SMClient);
		}

		[ServiceMethod(108)]
		public ISMService ProvideVallariaTimeSeriesColumn(NodeSvcLink svc)
		{
			XLVallariaTimeSeriesColumnParamsView rq = new XLVallariaTimeSeriesColumnParamsView(svc.RqData);
			// The fields go as given, with no time field in front, unlike the cell and table
			// methods. The range ends, aggregation and bar count all come from the caller.
			List<string> fieldList = rq.FieldList.GetStringList();

			RecognitionTimeSeriesColumnRequest request = new RecognitionTimeSeriesColumnRequest(symbol: rq.Symbol.Value,
																								fields: fieldList,
																								rq.RangeStart.Value,
																									  rq.RangeEnd.Value,
																									  aggregation: rq.AggregationType.Value.ToDLAggregation(rq.AggregationCount.Value),
																									  nBars: rq.BarCount.Value,
																									  rq.IsSnapshot.Value);
			return rq.IsSnapshot.Value ? new SnapshotRecognitionTimeSeriesColumnSvc(request, svc, SMClient) :
		        						 new RecognitionTimeSeriesColumnSvc(request, svc, SMClient);
		}

		[ServiceMethod(109)]
		public ISMService ProvideVallariaTimeSeriesFieldAutoSuggest(NodeSvcLink svc)
		{
			XLVallariaTimeSeriesFieldAutoSuggestParamsView rq = new XLVallariaTimeSeriesFieldAutoSuggestParamsView(svc.RqData);
			// Same shape as the quote auto-suggest: the keyword and maximum count come from the
			// caller, and the request is forced to snapshot.
			RecognitionTimeSeriesFieldListRequest request = new RecognitionTimeSeriesFieldListRequest(rq.Keyword.Value, rq.MaxNumberOfSuggestions.Value, isSnapshot: true);
			
			return new RecognitionTimeSeriesFieldAutoSuggestSvc(request, svc, SMClient);
		}

		[ServiceMethod(111)]
		public ISMService ProvideVallariaTimeSeriesFieldList(NodeSvcLink svc)
		{
			XLVallariaTimeSeriesFieldListParamsView rq = new XLVallariaTimeSeriesFieldListParamsView(svc.RqData);
			RecognitionTimeSeriesFieldListRequest request = new RecognitionTimeSeriesFieldListRequest(prefix: null, count: -1, rq.IsSnapshot.Value);

			return rq.IsSnapshot.Value ? new SnapshotRecognitionTimeSeriesFieldListSvc(request, svc, SMClient) :
										 new RecognitionTimeSeriesFieldListSvc(request, svc, SMClient);
		}

		[ServiceMethod(112)]
		public ISMService ProvideVallariaTimeSeriesTable(NodeSvcLink svc)
		{
			XLVallariaTimeSeriesTableParamsView rq = new XLVallariaTimeSeriesTableParamsView(svc.RqData);
			// Computed once and shared by every per-symbol request built below.
			Core.DLAggregation rqAggr = rq.AggregationType.Value.ToDLAggregation(rq.AggregationCount.Value);

			string[] symbolist = rq.SymbolList.GetStringArray();

			IEnumerable<TStringArrayView> fieldsList = rq.FieldsList.AsEnumerable<TStringArray, TStringArrayView>();

			// The symbol list and the list of field lists are paired by position with an inner
			// `Join`. An entry with no partner at the same index is dropped. The pairs are then
			// grouped by symbol ignoring case, with the key taken from the first spelling seen.
			// Each group's fields are merged and deduplicated ignoring case, and the time field is
			// put in front. Example: symbols [A, a, B] with fields [[X], [x, Y], [Z]] give A:
			// time, X, Y and B: time, Z. The pipeline is lazy, so the `rq` values are read when it
			// is enumerated.
			IEnumerable<RecognitionTimeSeriesColumnRequest> request = symbolist.Select((symbol, index) => new { Name = symbol, Index = index })
																			   .Join(fieldsList.Select((field, index) => new { Names = field, Index = index }),
																					 symbol => symbol.Index,
																					 fields => fields.Index,
																					 (symbol, fields) => new { Symbol = symbol.Name, Fields = fields.Names.GetStringArray() })
																			   .GroupBy(it => it.Symbol, System.StringComparer.OrdinalIgnoreCase)
																			   .Select(symbolAndFields =>
																			   {
																					string symbol = symbolAndFields.Key;
																					IEnumerable<string> md = symbolAndFields.SelectMany(it => it.Fields).Distinct(System.StringComparer.OrdinalIgnoreCase);
																					IEnumerable<string> time = Enumerable.Repeat(RecognitionTimeSeriesFieldCollection.Instance.Time.Name, 1);

																					IEnumerable<string> cb = time.Concat(md);
																					return new RecognitionTimeSeriesColumnRequest(symbol,
																										  fields: cb,
																										  rq.RangeStart.Value,
																											rq.RangeEnd.Value,
																											aggregation: rqAggr,
																											nBars: rq.BarCount.Value,
																											rq.IsSnapshot.Value);
																			   });
			// The snapshot flag picks the service class, matching the other methods.
			return rq.IsSnapshot.Value ? new SnapshotRecognitionTimeSeriesTableSvc(request, svc, SMClient) :
		        						 new RecognitionTimeSeriesTableSvc(request, svc, SMClient);
		}

	}
}
