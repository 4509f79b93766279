/*
 * Steps through periods of 12/dataPointsPerYear months counted from January, snapping t to the
 * first day of its period before moving one period; the cookie is left untouched.
 */
using System;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class MonthlyBasedTraverser : TimeTraverser
	{
		int myDataPointsPerYear;

		public MonthlyBasedTraverser(int dataPointsPerYear) 
		{
			myDataPointsPerYear = dataPointsPerYear;
		}

        public void Increment(ref DateTime t, ref int cookie)
        {
			// With 4 points per year the period is 3: month 8 snaps to 8 - (7 % 3) = 7, then moves
			// to 10, while Decrement gives 4. Because of integer division, 0 or more than 12
			// points throws DivideByZeroException.
			t = new DateTime(t.Year, t.Month - (t.Month - 1)%(12/myDataPointsPerYear), 1).AddMonths(12/myDataPointsPerYear);
		}

        public void Decrement(ref DateTime t, ref int cookie)
        {
			t = new DateTime(t.Year, t.Month - (t.Month-1)%(12/myDataPointsPerYear), 1).AddMonths(-12/myDataPointsPerYear);
		}

		public int SetToSmallerOrEqualTime(out DateTime t, DateTime reference)
        {
			t = new DateTime( reference.Year, reference.Month - (reference.Month-1)%(12/myDataPointsPerYear), 1);
			return 0;
		}
	}
}
