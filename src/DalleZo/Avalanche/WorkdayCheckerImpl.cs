using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// The workday checker used when the kit offers none: no exchange holidays, and when
	/// weekendsOff is set Saturday and Sunday are no working days.
	/// </summary>
	public class WorkdayCheckerImpl : IWorkdayChecker
	{
		private readonly bool myWeekendsOff;

		public WorkdayCheckerImpl(bool weekendsOff)
		{
			myWeekendsOff = weekendsOff;
		}

		public bool IsWorkingDay(Date d)
		{
			if (!myWeekendsOff)
				return true;
			DayOfWeek dow = d.ToDateTime().DayOfWeek;
			return dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday;
		}

		/// <summary>
		/// Working days after d1 up to and including d2; negative when d2 lies before d1.
		/// </summary>
		public int NumberOfWorkingDaysBetween(Date d1, Date d2)
		{
			if (d2.CompareTo(d1) < 0)
				return -NumberOfWorkingDaysBetween(d2, d1);
			int count = 0;
			for (Date d = d1 + 1; d.CompareTo(d2) <= 0; d = d + 1)
			{
				if (IsWorkingDay(d))
					count++;
			}
			return count;
		}

		public void Dispose()
		{
		}
	}
}
