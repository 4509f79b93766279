/*
 * Declares the callbacks a time-series consumer implements to receive status changes, bar updates
 * within a time range, and timeline last-time, range and identity changes.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;

namespace DalleZo.Avalanche.Utility
{
	interface ITimeSeriesEventHandler
	{
		void HandleTSStatusChanged(StatusSource src);
		void HandleTSBarsInRangeChanged(TimeSeries ts, DateTime from, DateTime to, TimeSeriesField changedField);
		void HandleTSLastTimeChanged(Timeline tl);
		void HandleTSTimelineChanged(Timeline tl, DateTime from, DateTime to);
		void HandleTSTimelineIdentityChanged(Timeline tl);
	}
}
