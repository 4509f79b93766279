/*
 * Merges several time-series column responses into one table in which each row holds one Timeline
 * value plus every symbol's fields for that time, named as symbol.field. The composite service
 * builds that table on its first value and later rewrites the existing record set in place. Both
 * paths cast each response to its column request to read the symbols, then pass those symbols and
 * the responses to TimeSeriesTable. TimeSeriesTable opens a reader per response, feeds the readers
 * into a heap ordered by current Timeline, and emits a new row whenever the popped Timeline
 * differs from the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.MELVORIX;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.Common.Algorithms;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class TimeSeriesTableSvc : CompositeService
    {
        internal TimeSeriesTableSvc(IEnumerable<TimeSeriesColumnRequest> request, NodeSvcLink service, IClient<IELJConnector> provider)
            : base(request.Select(it => (IRequest<IConnector>) it), service, provider) { }

        /// <summary>
        /// Symbols and responses are matched by position, so the response list order decides which
        /// symbol prefixes which column's fields.
        /// </summary>
        protected override IFlatObject GetValue(IList<IResponse> timeSeriesColumns)
        {
            var columns = timeSeriesColumns.Select(it => ((IResponse<TimeSeriesColumnRequest, IELJConnector>) it).Request);

            return TimeSeriesTable.CreateValue(columns.Select(it => it.Symbol), timeSeriesColumns);
        }

        /// <summary>
        /// The set is reused rather than rebuilt. For example, with 5 stored rows and 3 new ones,
        /// rows 0 to 2 are replaced and 2 rows from index 3 are removed. With 7 new rows, 5 are
        /// replaced and 2 are appended.
        /// </summary>
        protected override void UpdateValue(IList<IResponse> timeSeriesColumns)
        {
            var flatRecordSet = (TFlatList<TVarRecord, TVarRecordView>) Value;
            var count = flatRecordSet.Count;
            uint index = 0;

            var columns = timeSeriesColumns.Select(it => ((IResponse<TimeSeriesColumnRequest, IELJConnector>) it).Request);

            foreach (var item in TimeSeriesTable.GetRecordSet(columns.Select(it => it.Symbol), timeSeriesColumns))
            {
                if (index < count) flatRecordSet.Replace(index, item);
                else flatRecordSet.Append(item);

                index++;
            }

            // Drops stale trailing rows when the new table is shorter than the stored one.
            if (index < count) flatRecordSet.RemoveRange(index, count - index);
        }
    }

    internal static class TimeSeriesTable
    {
        public static IFlatObject CreateValue(IEnumerable<string> symbols, IList<IResponse> timeSeriesColumns)
        {
            return SMValueFactory.Instance.ConstructVarRecordSet(GetRecordSet(symbols, timeSeriesColumns));
        }

        public static IEnumerable<TVarRecord> GetRecordSet(IEnumerable<string> symbols, IList<IResponse> timeSeriesColumns)
        {
            var timeSeriesTable = timeSeriesColumns.Select(it => new TFlatListView<TVarRecord, TVarRecordView>(it.Value.GetHandle(false)));
            return AggregateResponse(symbols, timeSeriesTable);
        }

        private static IEnumerable<TVarRecord> AggregateResponse(IEnumerable<string> symbols, IEnumerable<TFlatListView<TVarRecord, TVarRecordView>> timeSeriesTable)
        {
            // The join on index pairs the nth symbol with the nth response. A symbol or response
            // with no counterpart is dropped.
            var symbolValues = symbols.Select((symbol, index) => new {Symbol = symbol, Index = index})
                .Join(timeSeriesTable.Select((rsp, index) => new {Values = rsp, Index = index}), symbol => symbol.Index, values => values.Index,
                    (symbol, values) => new Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>(symbol.Symbol, values.Values.GetReader()));

            // GoFirst runs inside the filter, so it also positions each kept reader. Readers that
            // are empty or fail GoFirst never enter the heap.
            var responseSet = new MaxHeap<Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>>(symbolValues.Where(it => !it.Item2.IsEmpty && it.Item2.GoFirst()), Compare);

            TVarRecord aggregatedValue = null;
            var lastTimelineTime = default(DateTime);
            while (!responseSet.IsEmpty)
            {
                var currentSymbolValuesPair = responseSet.Pop();
                var currentValues = currentSymbolValuesPair.Item2.Current;

                const string timelineField = "Timeline";
                var timelineAsDateTime = currentValues.GetValue(timelineField).GetDateTime();
                // The null check makes the first popped record always open a row, even when its
                // Timeline equals default(DateTime).
                if (lastTimelineTime != timelineAsDateTime || aggregatedValue == null)
                {
                    if (aggregatedValue != null) yield return aggregatedValue;
                    lastTimelineTime = timelineAsDateTime;
                    aggregatedValue = SMValueFactory.Instance.ConstructVarRecord();
                    aggregatedValue.Set(timelineField, FlatHandle.AllocScalar(timelineAsDateTime));
                }

                var names = currentValues.Names;
                // The first name in the record's name list is not copied. Timeline is set once per
                // row above.
                foreach (var fieldName in names.GetStringList().Skip(1))
                    aggregatedValue.Set(GetFieldName(currentSymbolValuesPair.Item1, fieldName), currentValues.GetValue(fieldName).GetNewFlatHandle());

                // A reader that can still advance is pushed back so its next record competes by
                // time. An exhausted reader drops out, which ends the loop once all are gone.
                if(currentSymbolValuesPair.Item2.GoNext())responseSet.Push(currentSymbolValuesPair);
            }

            // Flushes the last open row. Empty input yields no rows.
            if (aggregatedValue != null) yield return aggregatedValue;
        }

        /// <summary>
        /// For example, symbol "A" and field "Close" give "A.Close".
        /// </summary>
        private static string GetFieldName(string symbol, string field)
        {
            return symbol + "." + field;
        }

        /// <summary>
        /// Ties on Timeline fall back to a case-insensitive ordinal symbol comparison, so equal
        /// times are ordered by symbol.
        /// </summary>
        private static int Compare(Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>> x, Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>> y)
        {
            const string timelineField = "Timeline";
            var aTime = x.Item2.Current.GetValue(timelineField).GetDateTime();
            var bTime = y.Item2.Current.GetValue(timelineField).GetDateTime();

            if (aTime == bTime) return string.Compare(x.Item1, y.Item1, StringComparison.OrdinalIgnoreCase);
            return aTime < bTime ? -1 : 1;
        }
    }
}
