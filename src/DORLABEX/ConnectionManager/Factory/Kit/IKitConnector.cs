/*
 * Declares a connector built on record and time-series suite types. It hands out field lists, flex
 * field info, futures and option chains by root, and records and time series for a symbol, and it
 * exposes its ELJKit itself.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.Kit
{
    public interface IKitConnector : Common.IConnector, IDisposable
    {
        IEnumerable<RecordField> GetAllFields();
        IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday);
        IEnumerable<ELJFieldInfo> GetFlexFieldsInfo();
        IEnumerable<TimeSeriesField> GetFlexFields();
        IFuturesChain GetFuturesChainFor(string root, bool liveOnly);
        IOptionChain GetOptionChainFor(string root, byte type);
        /// <summary>
        /// Symbols here are SymbolName values, unlike the RawSymbolName used by the ELJ connector.
        /// </summary>
        Record GetRecordFor(SymbolName symbol, bool isSnapshot);
        TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps);
        ELJKit GetKit();
    }
}
