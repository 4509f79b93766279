/*
 * Turns numbered service calls into service objects for a host node. Each method wraps svc.RqData
 * in a params view, reads the request settings from it, and builds one or more request objects for
 * a service. Many methods pick a snapshot service when IsSnapshot is true and a streaming one
 * otherwise. Request-backed services all share one client, created lazily on first use of
 * SMClient. Tick, time and sales, and waterfall field lists are served straight from static field
 * containers, and their keyword filter and limit are applied here rather than by a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.MELVORIX;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Helpers;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.ELJProvider.Services;
using com.dallezo.jmaf.tuple;
using EDLTickFieldTypeID = DORLABEX.Base.Enums.EDLTickFieldTypeID;
using EDLTimeAndSalesFieldTypeID = DORLABEX.Base.Enums.EDLTimeAndSalesFieldTypeID;
using EDLTimeSeriesFieldTypeID = DORLABEX.Base.Enums.EDLTimeSeriesFieldTypeID;

namespace DORLABEX.Providers.ELJProvider
{
    /// <summary>
    /// Each provider method reads only from the NodeSvcLink it receives and builds a new service.
    /// The only state the methods share is the lazily created client.
    /// </summary>
    public class Provider : Common.Provider
    {
        [ServiceMethod(128)]
        public ISMService ProvideConditions(NodeSvcLink svc)
        {
            var rq = new XLConditionsParamsView(svc.RqData);
            // The snapshot flag is passed to the request and also decides which service class
            // wraps it, so the two always agree.
            var request = new ConditionsRequest(rq.IsSnapshot.Value);

            // The cast gives the conditional expression a common type, because its two branches
            // are different service classes. The same pattern recurs in the methods below.
            return rq.IsSnapshot.Value ? 
                (ISMService) 
                    new SnapshotConditionsSvc(request, svc, SMClient) :
                new ConditionsSvc(request, svc, SMClient);
        }

        #region ELJ Connection Status
        [ServiceMethod(36)]
        public ISMService ProvideELJConnectionStatus(NodeSvcLink svc)
        {
            XLELJConnectionStatusParamsView rq = new XLELJConnectionStatusParamsView(svc.RqData);
            ConnectionStatusRequest request = new ConnectionStatusRequest(rq.IsSnapshot.Value);

            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotELJConnectionStatusSvc(request, svc, SMClient) :
                new ELJConnectionStatusSvc(request, svc, SMClient);
        }
        #endregion

        #region Chains
        [ServiceMethod(64)]
        public ISMService ProvideFuturesChain(NodeSvcLink svc)
        {
            XLFuturesChainParamsView rq = new XLFuturesChainParamsView(svc.RqData);
            string underlying;
            int expirationCharIdx;
            // ParseChain splits the chain symbol into its underlying and the index of the
            // expiration character.
            SymbolParser.ParseChain(rq.Symbol.Value, out underlying, out expirationCharIdx);

            // The index is treated as one-based, so an index of 1 gives offset 0 and an index of 3
            // gives offset 2.
            int monthOffset = expirationCharIdx - 1;
            FuturesChainRequest request = new FuturesChainRequest(underlying, rq.OnlyLiveContracts.Value, monthOffset, rq.ChnCount.Value);
            return new FuturesChainSvc(request, svc, SMClient);
        }

        [ServiceMethod(65)]
        public ISMService ProvideOptionsChain(NodeSvcLink svc)
        {
            XLOptionsChainParamsView rq = new XLOptionsChainParamsView(svc.RqData);

            string underlying;
            // Without a '!', the whole trimmed symbol is the underlying and the month offset stays
            // 0. Anything after the '!' is ignored.
            int i = rq.Symbol.Value.IndexOf('!');
            string monthStr = null;
            if(i < 0)
            {
                underlying = rq.Symbol.Value.Trim();
            }
            else
            {
                // The part before '!' is reversed so that its trailing digits can be read with
                // TakeWhile. The reversed sequence is deferred and is enumerated twice, once for
                // the digits and once for the rest.
                IEnumerable<char> symbolBeforeExclamation = rq.Symbol.Value.Substring(0, i).Trim().Reverse();
                // Example: "ABC12!" becomes "21CBA" after reversing. TakeWhile takes "21", and
                // reversing it back gives monthStr "12".
                monthStr = new string(symbolBeforeExclamation.TakeWhile(it => char.IsDigit(it)).Reverse().ToArray());
                // Skipping the digit count leaves "CBA", which reverses to the underlying "ABC".
                // With no digits before the '!', nothing is skipped and monthStr is empty.
                underlying = new string(symbolBeforeExclamation.Skip(monthStr.Length).Reverse().ToArray()).Trim();
            }

            // The month number is one-based, so "12" gives offset 11, and an empty month gives 0.
            int monthOffset = string.IsNullOrEmpty(monthStr) ? 0 : int.Parse(monthStr) - 1;

            OptionsChainRequest request = new OptionsChainRequest(underlying, monthOffset, (byte)rq.Type.Value);
            return new OptionsChainSvc(request, svc, SMClient);
        }
        #endregion
        #region QuoteRecord & SymbolTable
        [ServiceMethod(66)]
        public ISMService ProvideQuoteCell(NodeSvcLink svc)
        {
            var rq = new XLQuoteCellParamsView(svc.RqData);

            // A single-field request is made by wrapping the one field in a one-element sequence.
            var request = new QuoteRecordRequest(rq.Symbol.Value, Enumerable.Repeat(rq.Field.Value, 1), rq.IsSnapshot.Value);
            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotQuoteCellSvc(request, svc, SMClient) :
                new QuoteCellSvc(request, svc, SMClient);
        }

        [ServiceMethod(67)]
        public ISMService ProvideQuoteFieldAutoSuggest(NodeSvcLink svc)
        {
            var rq = new XLQuoteFieldAutoSuggestParamsView(svc.RqData);
            // Auto-suggest passes the keyword and limit into the request and always sets its last
            // flag to true. The list methods pass IsSnapshot in that position instead.
            var request = new CompleteFieldListRequest(rq.Keyword.Value, rq.MaxNumberOfSuggestions.Value, true);
            return new QuoteFieldAutoSuggestSvc(request, svc, SMClient);
        }

        [ServiceMethod(69)]
        public ISMService ProvideQuoteFieldList(NodeSvcLink svc)
        {
            var rq = new XLQuoteFieldListParamsView(svc.RqData);
            // A null keyword and a limit of -1 are the values every full-list method in this class
            // passes.
            var request = new CompleteFieldListRequest(null, -1, rq.IsSnapshot.Value);

            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotQuoteFieldListSvc(request, svc, SMClient) :
                new QuoteFieldListSvc(request, svc, SMClient);
        }

        [ServiceMethod(70)]
        public ISMService ProvideQuoteFieldTree(NodeSvcLink svc)
        {
            var rq = new XLQuoteFieldTreeParamsView(svc.RqData);
            var request = new CompleteFieldListRequest(null, -1, rq.IsSnapshot.Value);

            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotQuoteFieldTreeSvc(request, svc, SMClient) :
                new QuoteFieldTreeSvc(request, svc, SMClient);
        }

        [ServiceMethod(71)]
        public ISMService ProvideQuoteRecord(NodeSvcLink svc)
        {
            var rq = new XLQuoteRecordParamsView(svc.RqData);

            var request = new QuoteRecordRequest(rq.Symbol.Value, rq.FieldList.GetStringList(), rq.IsSnapshot.Value);
            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotQuoteRecordSvc(request, svc, SMClient) :
                new QuoteRecordSvc(request, svc, SMClient);
        }

        [ServiceMethod(10)]
        public ISMService ProvideQuoteTable(NodeSvcLink svc)
        {
            var rq = new XLQuoteTableParamsView(svc.RqData);

            // The Select is deferred, so one QuoteRecordRequest per symbol is built only when the
            // service enumerates the sequence. Each of those requests reads the field list again.
            // The snapshot flag comes from rq.Base here.
            var request = rq.SymbolList.GetStringArray()
                .Select(symbol => 
                    new QuoteRecordRequest(symbol, rq.FieldList.GetStringList(), rq.Base.IsSnapshot.Value));

            return rq.Base.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotQuoteTableSvc(request, svc, SMClient) :
                new QuoteTableSvc(request, svc, SMClient);
        }
        #endregion

        #region TickField
        [ServiceMethod(72)]
        public ISMService ProvideTickFieldAutoSuggest(NodeSvcLink svc)
        {
            var rq = new XLTickFieldAutoSuggestParamsView(svc.RqData);

            IEnumerable<IDLField> source;
            // Unknown field types give an empty source, so the service returns no suggestions
            // rather than failing.
            switch (rq.FieldType.Value)
            {
            case EDLTickFieldTypeID.Tick:
                source = TickFieldsContainer.TickFields;
                break;
            case EDLTickFieldTypeID.TimeAndSales:
                source = TimeAndSalesFieldsContainer.TimeAndSalesFields;
                break;
            default:
                source = Enumerable.Empty<IDLField>();
                break;
            }

            // The filter is a case-insensitive prefix match on the field name. For example, the
            // keyword "pr" keeps a field named "Price". An empty keyword keeps every field.
            IEnumerable<IDLField> result = string.IsNullOrEmpty(rq.Keyword.Value) ?
                source : source.Where(it => it.Name.StartsWith(rq.Keyword.Value, StringComparison.OrdinalIgnoreCase));

            // A negative limit means no cap, and 0 yields nothing. A limit of 5 with 12 matches
            // keeps the first 5 in container order. The whole chain stays lazy until the service
            // enumerates it.
            int limit = rq.MaxNumberOfSuggestions.Value;
            return new TickFieldAutoSuggestSvc(svc, limit >= 0 ? result.Take(limit) : result);
        }

        [ServiceMethod(74)]
        public ISMService ProvideTickFieldListPerSymbols(NodeSvcLink svc)
        {
            var rq = new XLTickFieldListPerSymbolsParamsView(svc.RqData);
            // Only the exchange and symbol fields are requested for each symbol, and each request
            // is built with its flag set to true.
            var fields = ToEnumerable(StandardActiveFields.EXCHANGE.Name, StandardActiveFields.SYMBOL.Name);
            return new TickFieldListPerSymbolsSvc(
                rq.SymbolList.GetStringArray().Select(symbol => new QuoteRecordRequest(symbol, fields, true)), svc, SMClient);
        }

        [ServiceMethod(75)]
        public ISMService ProvideTickFieldList(NodeSvcLink svc)
        {
            var rq = new XLTickFieldListParamsView(svc.RqData);
            // Field lists come straight from the static containers. An unrecognised type produces
            // an empty list service.
            switch (rq.FieldType.Value)
            {
            case EDLTickFieldTypeID.Tick:
                return new TickFieldListSvc(svc, TickFieldsContainer.TickFields);
            case EDLTickFieldTypeID.TimeAndSales:
                return new TickFieldListSvc(svc, TimeAndSalesFieldsContainer.TimeAndSalesFields);
            default:
                return new TickFieldListSvc(svc, Enumerable.Empty<IDLField>());
            }
        }
        #endregion
        #region TimeAndSalesField
        [ServiceMethod(76)]
        public ISMService ProvideTimeAndSalesFieldAutoSuggest(NodeSvcLink svc)
        {
            var rq = new XLTimeAndSalesFieldAutoSuggestParamsView(svc.RqData);

            IEnumerable<IDLField> source;
            switch (rq.FieldType.Value)
            {
            case EDLTimeAndSalesFieldTypeID.Tick:
                // For time and sales, the Tick type lists the tick fields.
                source = TickFieldsContainer.TickFields;
                break;
            case EDLTimeAndSalesFieldTypeID.Short:
                source = TimeAndSalesFieldsContainer.ShortFields;
                break;
            case EDLTimeAndSalesFieldTypeID.Long:
                source = TimeAndSalesFieldsContainer.LongFields;
                break;
            default:
                source = Enumerable.Empty<IDLField>();
                break;
            }

            // This uses the same case-insensitive prefix filter and negative-means-unlimited limit
            // as the tick auto-suggest above.
            IEnumerable<IDLField> result = string.IsNullOrEmpty(rq.Keyword.Value) ?
                source : source.Where(it => it.Name.StartsWith(rq.Keyword.Value, StringComparison.OrdinalIgnoreCase));

            int limit = rq.MaxNumberOfSuggestions.Value;
            return new TimeAndSalesFieldAutoSuggestSvc(svc, limit >= 0 ? result.Take(limit) : result);
        }

        [ServiceMethod(78)]
        public ISMService ProvideTimeAndSalesFieldList(NodeSvcLink svc)
        {
            var rq = new XLTimeAndSalesFieldListParamsView(svc.RqData);
            switch (rq.FieldType.Value)
            {
            // Tick maps to the tick fields here too, in line with the auto-suggest method.
            case EDLTimeAndSalesFieldTypeID.Tick:
                return new TimeAndSalesFieldListSvc(svc, TickFieldsContainer.TickFields);
            case EDLTimeAndSalesFieldTypeID.Short:
                return new TimeAndSalesFieldListSvc(svc, TimeAndSalesFieldsContainer.ShortFields);
            case EDLTimeAndSalesFieldTypeID.Long:
                return new TimeAndSalesFieldListSvc(svc, TimeAndSalesFieldsContainer.LongFields);
            default:
                return new TimeAndSalesFieldListSvc(svc, Enumerable.Empty<IDLField>());
            }
        }
        #endregion

        #region TimeSeriesCell & TimeSeriesColumn
        [ServiceMethod(9)]
        public ISMService ProvideTimeSeriesCell(NodeSvcLink svc)
        {
            var rq = new XLDataPointParamsView(svc.RqData);
            var agg = rq.Interval.Value;

            // The request covers a window that ends at rq.Time and starts the span ToTimeSpan
            // gives for IntervalCount intervals earlier. It uses a single field and a bar count of
            // -1.
            var request = new TimeSeriesColumnRequest(rq.Symbol.Value, new[] { rq.Field.Value }, rq.Time.Value - agg.ToTimeSpan(rq.IntervalCount.Value),
                rq.Time.Value, -1, agg.ToMQAggregation(), agg.ToMQIntradayCount(rq.IntervalCount.Value), true, rq.Base.IsSnapshot.Value);

            return rq.Base.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotTimeSeriesCellSvc(request, svc, SMClient) :
                new TimeSeriesCellSvc(request, svc, SMClient);
        }

        [ServiceMethod(82)]
        public ISMService ProvideTimeSeriesColumn(NodeSvcLink svc)
        {
            var rq = new XLTimeSeriesColumnParamsView(svc.RqData);
            var agg = rq.AggregationType.Value;
            // Unlike the cell method, the range and bar count are taken from the request as given,
            // and several fields can be asked for.
            var request = new TimeSeriesColumnRequest(rq.Symbol.Value, rq.FieldList.GetStringArray(), rq.RangeStart.Value, rq.RangeEnd.Value,
                rq.BarCount.Value, agg.ToMQAggregation(), agg.ToMQIntradayCount(rq.AggregationCount.Value), true, rq.IsSnapshot.Value);

            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotTimeSeriesColumnSvc(request, svc, SMClient) :
                new TimeSeriesColumnSvc(request, svc, SMClient);
        }
        #endregion
        #region TimeSeriesField
        [ServiceMethod(83)]
        public ISMService ProvideTimeSeriesFieldAutoSuggest(NodeSvcLink svc)
        {
            var rq = new XLTimeSeriesFieldAutoSuggestParamsView(svc.RqData);
            Request<IELJConnector> request;

            // Flex fields come from their own list request. Any other type uses the time-series
            // list, flagged as intraday or not.
            if(rq.FieldType.Value == EDLTimeSeriesFieldTypeID.Flex)
            {
                request = new FlexFieldListRequest(rq.Keyword.Value, rq.MaxNumberOfSuggestions.Value, true);
            }
            else
            {
                // The boolean is true only for Intraday, so every other non-Flex type is sent as
                // non-intraday.
                request = new TimeSeriesFieldListRequest(rq.FieldType.Value == EDLTimeSeriesFieldTypeID.Intraday, rq.Keyword.Value, rq.MaxNumberOfSuggestions.Value, true);
            }

            return new TimeSeriesFieldAutoSuggestSvc(request, svc, SMClient);
        }

        [ServiceMethod(85)]
        public ISMService ProvideTimeSeriesFieldListPerSymbols(NodeSvcLink svc)
        {
            var rq = new XLTimeSeriesFieldListPerSymbolsParamsView(svc.RqData);
            var fields = ToEnumerable(StandardActiveFields.EXCHANGE.Name, StandardActiveFields.SYMBOL.Name);
            return new TimeSeriesFieldListPerSymbolsSvc(
                rq.SymbolList.GetStringArray().Select(symbol => new QuoteRecordRequest(symbol, fields, true)), svc, SMClient);
        }

        public ISMService ProvideTimeSeriesFieldList(NodeSvcLink svc)
        {
            var rq = new XLTimeSeriesFieldListParamsView(svc.RqData);
            Request<IELJConnector> request;

            if(rq.FieldType.Value == EDLTimeSeriesFieldTypeID.Flex)
            {
                // A null keyword and -1 are used here, as in the other full-list methods, with the
                // snapshot flag from the request.
                request = new FlexFieldListRequest(null, -1, rq.IsSnapshot.Value);
            }
            else
            {
                // As in auto-suggest, only the Intraday type sets the intraday flag.
                request = new TimeSeriesFieldListRequest(rq.FieldType.Value == EDLTimeSeriesFieldTypeID.Intraday, null, -1, rq.IsSnapshot.Value);
            }

            // This is the same snapshot-or-streaming choice as elsewhere, written as an if
            // statement.
            if (rq.IsSnapshot.Value)
            {
                return new SnapshotTimeSeriesFieldListSvc(request, svc, SMClient);
            }
            return new TimeSeriesFieldListSvc(request, svc, SMClient);
        }

        [ServiceMethod(87)]
        public ISMService ProvideTimeSeriesFieldTree(NodeSvcLink svc)
        {
            var rq = new XLTimeSeriesFieldTreeParamsView(svc.RqData);
            // The tree uses the complete time-series field list request rather than the per-type
            // one used by the list method.
            var request = new CompleteTimeSeriesFieldListRequest(null, -1, rq.IsSnapshot.Value);

            return rq.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotTimeSeriesFieldTreeSvc(request, svc, SMClient) :
                new TimeSeriesFieldTreeSvc(request, svc, SMClient);
        }
        #endregion

        [ServiceMethod(12)]
        public ISMService ProvideTimeSeriesTable(NodeSvcLink svc)
        {
            XLTimeSeriesParamsView rq = new XLTimeSeriesParamsView(svc.RqData);
            var rqAggr = rq.Aggregation.Value;
            string[] symbols = rq.SymbolList.GetStringArray();

            // Symbols and field lists are paired by position through an inner join on their
            // indexes. Entries without a partner at the same index in the other list are dropped.
            var requests = symbols
                .Select((symbol, index) => new { Name = symbol, Index = index })
                .Join(rq.SymbolFieldsList
                    .AsEnumerable()
                    .Select((field, index) => new { Names = field, Index = index }), symbol => symbol.Index, fields => fields.Index, (symbol, fields) => new { Symbol = symbol.Name, Fields = fields.Names.GetStringArray() })
                .GroupBy(it => it.Symbol, System.StringComparer.OrdinalIgnoreCase)
                .Select(symbolAndFields => 
                {
                    string symbol = symbolAndFields.Key;
                    // Fields are merged and de-duplicated without regard to case, keeping the
                    // first spelling. Example: ["Close"] and ["close","Open"] give Close, Open.
                    var fields = symbolAndFields.SelectMany(it => it.Fields).Distinct(System.StringComparer.OrdinalIgnoreCase);

                    // A bar count is used only when the start period is relative to today with
                    // unit "B". Otherwise -1 is kept.
                    int bars = -1;
                    if(rq.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && rq.StartPeriod.Unit.Value == "B")
                    {
                        bars = rq.StartPeriod.Bars.Value;
                    }
                    // A count of 0 is normalised to -1, so it behaves like having no count.
                    if(bars == 0)
                    {
                        bars = -1;
                    }

                    // With a positive bar count, the start time is DateTime.MinValue and the count
                    // sets the range. Bars 20 gives start MinValue, while Bars 0 gives -1 and uses
                    // StartPeriod.Time.
                    return new TimeSeriesColumnRequest(symbol, fields.ToArray(), bars > 0 ? DateTime.MinValue : rq.StartPeriod.Time.Value, rq.EndPeriod.Time.Value,
                        bars, rqAggr.ToMQAggregation(), rqAggr.ToMQIntradayCount(rq.AggregationCount.Value), true, rq.Base.IsSnapshot.Value);
                });

            return rq.Base.IsSnapshot.Value ?
                (ISMService)
                    new SnapshotTimeSeriesTableSvc(requests, svc, SMClient) :
                new TimeSeriesTableSvc(requests, svc, SMClient);
        }

        #region WaterfallField
        [ServiceMethod(79)]
        public ISMService ProvideWaterfallFieldAutoSuggest(NodeSvcLink svc)
        {
            var rq = new XLWaterfallFieldAutoSuggestParamsView(svc.RqData);

            IEnumerable<IDLField> source = TimeAndSalesFieldsContainer.WaterfallFields;

            // This uses the same prefix filter and limit rules as the other local auto-suggest
            // methods, over the waterfall fields only.
            IEnumerable<IDLField> result = string.IsNullOrEmpty(rq.Keyword.Value) ?
                source : source.Where(it => it.Name.StartsWith(rq.Keyword.Value, StringComparison.OrdinalIgnoreCase));

            int limit = rq.MaxNumberOfSuggestions.Value;
            return new WaterfallFieldAutoSuggestSvc(svc, limit >= 0 ? result.Take(limit) : result);
        }

        [ServiceMethod(81)]
        public ISMService ProvideWaterfallFieldList(NodeSvcLink svc)
        {
            // The full waterfall field list is returned with no filter and no snapshot choice.
            return new WaterfallFieldListSvc(svc, TimeAndSalesFieldsContainer.WaterfallFields);
        }
        #endregion

        /// <summary>
        /// Every request-backed service receives this same client instance.
        /// </summary>
        protected internal Clients.MELVORIX.Client SMClient { get { return smClient.Value; } }
        /// <summary>
        /// The default Lazy constructor creates the client once, in a thread-safe way, on the first
        /// read of SMClient rather than during construction. The client gets its own connector from
        /// the connection manager.
        /// </summary>
        private readonly Lazy<Clients.MELVORIX.Client> smClient
            = new Lazy<Clients.MELVORIX.Client>(() => new Clients.MELVORIX.Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<IELJConnector>()));

        /// <summary>
        /// The base class receives a connector fetched separately from the one the lazy client
        /// uses. Initialize runs only after the base constructor has finished.
        /// </summary>
        public Provider() : base(ConnectionManager.Factory.ConnectionManager.Instance.Get<IELJConnector>(), true)
        {
            Initialize();
        }

        /// <summary>
        /// This is an iterator, so the sequence is deferred and yields the same two values each
        /// time it is enumerated.
        /// </summary>
        protected static IEnumerable<string> ToEnumerable(string fst, string snd)
        {
            yield return fst;
            yield return snd;
        }
    }
}
