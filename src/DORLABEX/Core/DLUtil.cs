/*
 * Small identifier enums for options, aggregation, and tick, time-and-sales and time-series field
 * kinds; each has None as 0 except EDLOptionsTypeID, where 0 is Stock.
 */
using CU;

namespace DORLABEX.Core
{
	public enum EDLOptionsTypeID: byte
	{
		Stock = 0,
		Futures = 1
	}

	public enum EDLAggregationID
	{
		None = 0,
		Tick = 1,
		Second = 2,
		Minute = 3,
		Day = 4,
		Week = 5,
		Month = 6,
		Year = 7,
	}

	public enum EDLTickFieldTypeID
	{
		None = 0,
		Tick = 1,
		TimeAndSales = 2,
	}

	public enum EDLTimeAndSalesFieldTypeID
	{
		None = 0,
		Tick = 1,
		Short = 2,
		Long = 3,
	}

	public enum EDLTimeSeriesFieldTypeID
	{
		None = 0,
		Intraday = 1,
		DWM = 2,
		Flex = 3,
	}
}
