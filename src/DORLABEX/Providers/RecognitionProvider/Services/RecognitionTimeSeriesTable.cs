/*
 * Merges several time-series columns, one per symbol, into one table whose rows are keyed by their
 * Timeline value. Each column is read through a list reader, and a heap ordered by Compare decides
 * which reader's current record is taken next. Consecutive records with the same Timeline fill a
 * single row, with other fields named symbol.field. CreateValue packs the rows into one record-set
 * value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Common;
using DORLABEX.Common.Algorithms;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal static class RecognitionTimeSeriesTable
    {
        public static IFlatObject CreateValue(IEnumerable<string> symbols, IList<IResponse> timeSeriesColumns)
        {
            return SMValueFactory.Instance.ConstructVarRecordSet(GetRecordSet(symbols, timeSeriesColumns));
        }

        public static IEnumerable<TVarRecord> GetRecordSet(IEnumerable<string> symbols, IList<IResponse> timeSeriesColumns)
        {
            // This is deferred: each response is wrapped only when AggregateResponse enumerates
            // it, and the rows themselves are produced lazily through yield.
            IEnumerable<TFlatListView<TVarRecord, TVarRecordView>> result = timeSeriesColumns.Select(it => new TFlatListView<TVarRecord, TVarRecordView>(it.Value.GetHandle(false)));

            return AggregateResponse(symbols, result);
        }

        private static IEnumerable<TVarRecord> AggregateResponse(IEnumerable<string> symbols, IEnumerable<TFlatListView<TVarRecord, TVarRecordView>> timeSeriesTable)
        {
            // Symbols and columns are paired by position, so the nth symbol names the nth column,
            // and surplus entries on either side drop out of the join.
            IEnumerable<Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>> responseSet = symbols.Select((symbol, index) => new {Symbol = symbol, Index = index}).Join(timeSeriesTable.Select((rsp, index) => new {Values = rsp, Index = index}), it => it.Index, it => it.Index, (symbol, values) => new {values.Values, symbol.Symbol}).Select(it => new Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>(it.Symbol, it.Values.GetReader()));
            // Readers over empty lists, or whose GoFirst fails, never enter the heap and add no
            // rows, so with no readers the method yields nothing.
            MaxHeap<Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>> responseQueue = new MaxHeap<Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>>>(responseSet.Where(it => !it.Item2.IsEmpty && it.Item2.GoFirst()), Compare);
            TVarRecord result = null;
            DateTime resultTimeLine = default;
            const string timelineField = "Timeline";
            while (!responseQueue.IsEmpty)
            {
                Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>> responseHead = responseQueue.Pop();
                TVarRecordView curentValues = responseHead.Item2.Current;
                DateTime timelineAsDateTime = curentValues.GetValue(timelineField).GetDateTime();
                // A new row starts on the first record or when the Timeline changes; only
                // consecutive pops sharing a Timeline are merged into one row.
                if (resultTimeLine != timelineAsDateTime || result == null)
                {
                    if (result != null)
                    {
                        yield return result;
                    }

                    resultTimeLine = timelineAsDateTime;
                    result = SMValueFactory.Instance.ConstructVarRecord();
                    result.Set(timelineField, FlatHandle.AllocScalar(timelineAsDateTime));
                }

                TSortedStringArrayView fieldNames = curentValues.Names;
                // Skip(1) leaves out the first entry of the sorted name list, while the row's
                // Timeline was set once above. Symbol "ABC" with field "Close" is stored as
                // "ABC.Close".
                foreach (string field in fieldNames.GetStringList().Skip(1))
                {
                    result.Set(GetFieldName(responseHead.Item1, field), curentValues.GetValue(field).GetNewFlatHandle());
                }

                // The reader is pushed back only after it has advanced, so the heap ranks it by
                // its next record; an exhausted reader stays out.
                if (responseHead.Item2.GoNext())
                {
                    responseQueue.Push(responseHead);
                }
            }

            // The loop never emits the final row itself, so it is yielded here.
            if (result != null)
            {
                yield return result;
            }
        }

        private static string GetFieldName(string symbol, string field)
        {
            return symbol + "." + field;
        }

        private static int Compare(Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>> x, Tuple<string, TFlatListReader<TVarRecord, TVarRecordView>> y)
        {
            const string timelineField = "Timeline";
            DateTime xTs = x.Item2.Current.GetValue(timelineField).GetDateTime();
            DateTime yTs = y.Item2.Current.GetValue(timelineField).GetDateTime();
            // Equal Timelines fall back to an ordinal, case-insensitive symbol comparison;
            // otherwise a later x returns 1, e.g. x at 10:00 against y at 09:00.
            if (xTs == yTs)
            {
                return string.Compare(x.Item1, y.Item1, StringComparison.OrdinalIgnoreCase);
            }

            return xTs > yTs ? 1 : -1;
        }
    }
}
