/*
 * Plain data holder grouping a symbol list, an aggregation mode and a snapshot flag, with no
 * logic.
 */
using System.Collections.Generic;
using DORLABEX.Base.Enums;

namespace DORLABEX.Base.TimeSeries
{
    public class TTimeSeriesSymbolFieldsMultiParams
    {
        public IEnumerable<string> SymbolList;
        public EAggregation Aggregation;
        public bool IsSnapshot;
    }
}
