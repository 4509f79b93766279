/*
 * Extension methods on VallariaContext that hand out field lists and facets. The context argument
 * is ignored. Each facet is created lazily on first request, and every later call from any context
 * gets that same instance.
 */
using System.Collections.Generic;
using System;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeAndSales;
using DORLABEX.Recognition.TimeSeries;

namespace DORLABEX.ConnectionManager.Recognition
{
    public static class Extensions
    {
        /// <summary>
        /// isThreadSafe true means concurrent first calls still build only one facet.
        /// </summary>
        private static readonly Lazy<TimeSeriesFacet> _timeSeriesFacet = new Lazy<TimeSeriesFacet>(() => new TimeSeriesFacet(), isThreadSafe: true);
        public static TimeSeriesFacet GetTimeSeriesFacet(this VallariaContext context) => _timeSeriesFacet.Value;
       
        private static readonly Lazy<TimeAndSalesFacet> _timeAndSalesFacet = new Lazy<TimeAndSalesFacet>(() => new TimeAndSalesFacet(), isThreadSafe: true);
        public static TimeAndSalesFacet GetTimeAndSalesFacet(this VallariaContext context) => _timeAndSalesFacet.Value;

        public static IEnumerable<RecognitionRecordField> GetQuoteFields(this VallariaContext context) => RecognitionRecordFieldCollection.Fields;
        public static IEnumerable<RecognitionTimeSeriesField> GetTimeSeriesFields(this VallariaContext context) => RecognitionTimeSeriesFieldCollection.Instance.Fields;
    }
}
