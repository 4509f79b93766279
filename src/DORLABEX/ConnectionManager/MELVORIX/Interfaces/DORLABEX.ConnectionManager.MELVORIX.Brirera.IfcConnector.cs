/*
 * Defines the session-facing surface of the connection manager: setup through Initialize, plus
 * lookups for field lists, chains, records, time series and mappings, each forwarded to the
 * current session. In the shown implementation, these calls return empty sequences or null while
 * no session exists.
 */
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.MELVORIX.Interfaces
{
    /// <summary>
    /// Declares quotes-specific methods from MarketCenterSession JAF object
    /// </summary>
    /// <remarks>
    /// if u need more stuff, use <see cref="DORLABEX.ConnectionManager.MELVORIX.MELVORIXConnectionManager.GetMcSession"/>
    /// </remarks>
    public interface IELJConnector : Common.Interfaces.IConnector<Entities.Input, Entities.Output>
    {
        /// <summary>
        /// Stores the inputs only; connecting happens later through the connector's stepping.
        /// </summary>
        void Initialize(string sessionString, Dictionary<string, string> initParameters,
            Dictionary<string, string> loginParameters,
            Dictionary<string, string> sessionParameters, CommonUtility.EServerConnectionType connectionType);
        IEnumerable<com.dallezo.jmaf.tuple.ActiveField> GetAllFields();
        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetAllTimeSeriesFields();
        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetTimeSeriesFields(bool isIntraday);
        com.dallezo.jmaf.mapping.MappingProvider
            GetMappingProviderFor(int mappingType);
        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> GetFlexFields();
        com.dallezo.jmaf.futureschain.FuturesChain
            GetFuturesChainFor(string root);
        com.dallezo.jmaf.options.OptionChain
            GetOptionChainFor(com.dallezo.jmaf.RawSymbolName symbol, byte type);
        com.dallezo.jmaf.tuple.ActiveRecord
            GetActiveRecordFor(com.dallezo.jmaf.RawSymbolName symbol, bool isSnapshot);
        com.dallezo.jmaf.charts.TimeSeries
            GetTimeSeriesFor(com.dallezo.jmafkit.marketcenter.TimeSeriesParameters parameters);
        /// <summary>
        /// Returns the current session as is, or null between disconnect and the next Connect. A
        /// session held by the caller can be disposed by the next Connect or Disconnect.
        /// </summary>
        com.dallezo.jmafkit.marketcenter.McSession GetMcSession();
    }
}
