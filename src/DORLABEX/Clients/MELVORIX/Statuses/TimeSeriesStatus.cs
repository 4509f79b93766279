/*
 * Status view over a TimeSeries that reports exactly what SourceStatus reports for it.
 */
using com.dallezo.jmaf.charts;

namespace DORLABEX.Clients.MELVORIX.Statuses
{
	public class TimeSeriesStatus : SourceStatus
	{
		public override bool IsOK => base.IsOK;
		public override bool IsBusy => base.IsBusy;
		public TimeSeriesStatus(TimeSeries activeRecord) : base(activeRecord) { }
	}
}
