/*
 * Represents a name in the Error state: it starts with the Error status and description, reports
 * "Error" as both its short and long name, and throws NotSupportedException from IsSnapshot and
 * Refresh. Its dispose has nothing to release.
 */
using System;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Utility
{
	[Serializable]
	public class ErrorErgonomicName : RefCountedStatusSource, ErgonomicName
	{
		public ErrorErgonomicName() : base(StatusCode.Error, new SimpleStatusDescription("Error"))
		{}

		protected override void dispose()
		{
		}

		#region ErgonomicName Members

		public bool IsSnapshot
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public event ErgonomicNameChanged ErgonomicNameChanged;

		public string LongName
		{
			get
			{
				return "Error";
			}
		}

		public string ShortName
		{
			get
			{
				return "Error";
			}
		}

		#endregion

		#region StatusSource Members

		public event StatusChanged StatusChangedEvent;

		#endregion

		#region ChartDataSource Members

		public void Refresh()
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
