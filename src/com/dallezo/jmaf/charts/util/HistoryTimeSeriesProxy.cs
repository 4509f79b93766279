/*
 * Returns the requested history start, end and bar count of the wrapped series by casting it to
 * HistoryTimeSeries. The wrapped series must implement that interface, or each getter dereferences
 * the null cast result.
 */
using System;

namespace com.dallezo.jmaf.charts.util
{
	public class HistoryTimeSeriesProxy : TimeSeriesProxy, HistoryTimeSeries, TimeSeries, StatusSource, Schedule, IDisposable
	{
		public HistoryTimeSeriesProxy()
		{
		}

		public HistoryTimeSeriesProxy(TimeSeries inner) : base(inner)
		{
		}

		public DateTime RequestedStartTime
		{
			get
			{
			  return (TimeSeries as HistoryTimeSeries).RequestedStartTime;
			}
		}

		public DateTime RequestedEndTime
		{
			get
			{
			  return (TimeSeries as HistoryTimeSeries).RequestedEndTime;
			}
		}

		public int RequestedNBars
		{
			get
			{
			  return (TimeSeries as HistoryTimeSeries).RequestedNBars;
			}
		}
	}
}
