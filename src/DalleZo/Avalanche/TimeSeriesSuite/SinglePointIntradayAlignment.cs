using System;
using DalleZo.Utility;


namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class SinglePointIntradayAlignment : IntradayAlignment
	{
		private TimeOfDay myReferencePoint;

		public SinglePointIntradayAlignment(TimeOfDay referencePoint)
		{
			myReferencePoint = referencePoint;
		}

        public System.DateTime GetAligmentFloor(DateTime value)
        {
			// Every value maps to the reference time on its own date, or on the previous date when
			// the value's time is earlier than that reference time.
			DateTime floor = value.Date.AddMinutes(myReferencePoint.TotalMinutes);
			return floor > value ? floor.AddDays(-1) : floor;
		}
    }
}
