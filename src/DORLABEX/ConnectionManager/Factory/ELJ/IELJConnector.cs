/*
 * Declares a connector over jmaf types. It offers active and time-series field catalogs, a mapping
 * provider chosen by an integer mapping type, futures and option chains, records, time series
 * built from a parameters object, and a market-center session.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.options;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;
using DORLABEX.ConnectionManager.Factory.Common;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.ELJ
{
    /// <summary>
    /// Connector for the com.dallezo.jmaf library: field lists, mapping providers, chains,
    /// records and time series.
    /// </summary>
    public interface IELJConnector : Common.IConnector, IDisposable
    {
        IEnumerable<ActiveField> GetAllFields();
        IEnumerable<TimeSeriesField> GetAllTimeSeriesFields();
        IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday);
        MappingProvider GetMappingProviderFor(int mappingType);
        IEnumerable<TimeSeriesField> GetFlexFields();
        FuturesChain GetFuturesChainFor(string root);
        /// <summary>
        /// Option chains and records take a RawSymbolName, while GetFuturesChainFor takes a plain
        /// root string.
        /// </summary>
        OptionChain GetOptionChainFor(com.dallezo.jmaf.RawSymbolName symbol, byte type);
        ActiveRecord GetActiveRecordFor(com.dallezo.jmaf.RawSymbolName symbol, bool isSnapshot);
        TimeSeries GetTimeSeriesFor(TimeSeriesParameters parameters);
        McSession GetMcSession();
    }
}
