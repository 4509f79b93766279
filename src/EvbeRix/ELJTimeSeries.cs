/*
 * Combines the library's time series, status and field interfaces with a settable Key, a Disposed
 * event and reconnection to an McSession.
 */
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ExpressionFunctions;

using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit;

namespace EvbeRix
{
	public interface ELJTimeSeries : RefCounted,  TimeSeries, Timeline, StatusSource, FieldCollection, WeeklyBarDayProvider
	{
		string Key { get; set; }
		event RefCountedDisposed Disposed;

		void Reconnect(McSession session);
	}
}
