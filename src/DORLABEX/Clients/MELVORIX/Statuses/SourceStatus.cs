/*
 * Adapts a StatusSource's numeric Status to IDLStatus flags: 0 is OK, 1 busy, 2 error and 3 idle.
 * Each property reads the source live, so it reflects the current state. StatusText is null when
 * there is no description.
 */
using com.dallezo.jmaf;
using DORLABEX.Core;

namespace DORLABEX.Clients.MELVORIX.Statuses
{
	public class SourceStatus : IDLStatus
	{
		protected StatusSource Source { get; }

		public virtual bool IsIdle => Source.Status == 3;
		public virtual bool IsOK => Source.Status == 0;
		public virtual bool IsBusy => Source.Status == 1;
		public virtual bool IsError => Source.Status == 2;
		public virtual string StatusText => Source.StatusDescription?.ToString();

		public SourceStatus(StatusSource statusSource)
		{
			Source = statusSource;
		}
	}
}
