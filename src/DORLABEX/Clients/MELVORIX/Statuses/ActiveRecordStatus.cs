/*
 * Status view over an ActiveRecord. The overrides only defer to SourceStatus, so it reports the
 * same values.
 */
using com.dallezo.jmaf.tuple;

namespace DORLABEX.Clients.MELVORIX.Statuses
{
	public class ActiveRecordStatus : SourceStatus
	{
		public override bool IsOK => base.IsOK;
		public override bool IsBusy => base.IsBusy;
		public ActiveRecordStatus(ActiveRecord activeRecord) : base(activeRecord) { }
	}
}
