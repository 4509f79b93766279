using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.MELVORIX
{
    /// <summary>
    /// Helper extension methods for JAF token names
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Get the list of all ActiveFields from a server
        /// </summary>
        public static IList<com.dallezo.jmaf.tuple.ActiveField> GetAllFields(
            this com.dallezo.jmafkit.marketcenter.McSession mcSession) =>
            com.dallezo.jmaf.tuple.StandardActiveFields.AvailableFields;

        /// <summary>
        /// Get the list of all TimeSeries fields (since JAF 4.4)
        /// </summary>
        public static IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetAllTimeSeriesFields(
            this com.dallezo.jmafkit.marketcenter.McSession mcSession) =>
                                            com.dallezo.jmaf.charts.StandardFields.TimeSeriesAndTickAndFlexFields;

        /// <summary>
        /// Get the list of all TimeSeries fields (since JAF 4.4)
        /// </summary>
        public static IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetTimeSeriesFields(
            this com.dallezo.jmafkit.marketcenter.McSession mcSession, bool isIntraday) =>
                isIntraday
                    ? com.dallezo.jmaf.charts.StandardFields.TimeSeriesIntradayFields
                    : com.dallezo.jmaf.charts.StandardFields.TimeSeriesDWMFields;

        /// <summary>
        /// Get the list of all Flex fields (since JAF 4.4)
        /// </summary>
        public static IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetFlexFields(
            this com.dallezo.jmafkit.marketcenter.McSession mcSession) =>
                                            com.dallezo.jmaf.charts.StandardFields.FlexFields;

        /// <summary>
        /// Get a [debounced] server time facility for the session
        /// </summary>
        public static Core.ServerTime
            GetServerTime(this com.dallezo.jmafkit.marketcenter.McSession mcSession, int refreshInterval) =>
            new Core.ServerTime(mcSession, refreshInterval);

        /// <summary>
        /// Get a default [debounced] server time facility for the session
        /// </summary>
        public static Core.ServerTime
            GetServerTime(this com.dallezo.jmafkit.marketcenter.McSession mcSession) =>
            new Core.ServerTime(mcSession, Core.ServerTime.DEFAULT_INTERVAL);
    }
}
