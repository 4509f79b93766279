/*
 * Adds the requested start time, end time and bar count of the wrapped series to the forwarding
 * done by TimeSeriesProxy.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	[Serializable]
	public class HistoryTimeSeriesProxy : TimeSeriesProxy, HistoryTimeSeries
	{
		public HistoryTimeSeriesProxy() : base()
		{}

		public HistoryTimeSeriesProxy(TimeSeries inner) : base ( inner )
		{}

		#region HistoryTimeSeries members
		/// <summary>
		/// Each getter casts the inner series with as, so the inner series must implement
		/// HistoryTimeSeries or the access throws NullReferenceException.
		/// </summary>
		public DateTime RequestedStartTime
        {
            get { return (this.PeekInnerSeries () as HistoryTimeSeries).RequestedStartTime; }
        }

		public DateTime RequestedEndTime
        {
            get { return (this.PeekInnerSeries () as HistoryTimeSeries).RequestedEndTime; }
        }

		public int RequestedNBars
        {
            get { return (this.PeekInnerSeries () as HistoryTimeSeries).RequestedNBars; }
		}
		#endregion
	}
}
