/*
 * A unit-of-measure time series that reports its history request range by reading it from its
 * input series. These getters assume myInputSeries is a HistoryTimeSeries; otherwise the 'as' cast
 * gives null and they throw.
 */
using System;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.Forex;


namespace DalleZo.Avalanche
{
    public class UoMHistoryTimeSeries : UoMTimeSeries, HistoryTimeSeries
    {
        /// <summary>
        /// All arguments go straight to UoMTimeSeries.
        /// </summary>
        public UoMHistoryTimeSeries(KitSymbolNameParser symParser, TimeSeriesProperties timeSeriesProperties, UoMProxyKit parent, DateTime startTime, DateTime endTime, int nBars)
            : base(symParser, timeSeriesProperties, parent, startTime, endTime, nBars)
        {
        }

        #region Request information

        public DateTime RequestedStartTime { get { return (myInputSeries as HistoryTimeSeries).RequestedStartTime; } }

        public DateTime RequestedEndTime { get { return (myInputSeries as HistoryTimeSeries).RequestedEndTime; } }

        public int RequestedNBars { get { return (myInputSeries as HistoryTimeSeries).RequestedNBars; } }

        #endregion
    }
}
