using DalleZo.Avalanche.TimeSeriesSuite;

namespace EvbeRix
{
	/// <summary>
	/// An ELJ time series that answers a history request (requested start, end and bar count). ELJKit caches
	/// these under their Key and reconnects them with the session.
	/// </summary>
	public interface ELJHistoricTimeSeries : ELJTimeSeries, HistoryTimeSeries
	{
	}
}
