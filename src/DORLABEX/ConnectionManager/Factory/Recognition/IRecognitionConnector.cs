/*
 * Declares a connector that exposes a recognition context, record, time-series and time-and-sales
 * facets, and quote and time-series field lists.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeAndSales;
using DORLABEX.Recognition.TimeSeries;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.Recognition
{
    public interface IRecognitionConnector : Common.IConnector, IDisposable
    {
        /// <summary>
        /// The new modifier hides the inherited OnStatusChanged, OnConnected, IsConnected and
        /// GetStatus. A caller typed as this interface binds to these members, one typed as
        /// Common.IConnector binds to the inherited ones, and an implementation can satisfy each
        /// pair separately.
        /// </summary>
        new event StatusChanged OnStatusChanged;
        new event StatusChanged OnConnected;
        new bool IsConnected { get; }
        new string GetStatus();
        VallariaContext GetVallariaContext();
        RecognitionRecordFacet GetVallariaFacet();
        TimeSeriesFacet GetTimeSeriesFacet();
        TimeAndSalesFacet GetTimeAndSalesFacet();
        IEnumerable<RecognitionRecordField> GetQuoteFields();
        IEnumerable<RecognitionTimeSeriesField> GetTimeSeriesFields();
    }
}
