using DORLABEX.Core;

namespace DORLABEX.Providers.RecognitionProvider;
internal static class Extensions
{
	/// <summary>
	/// Maps a spreadsheet interval plus a multiplier onto the client aggregation. The client has
	/// no hour unit, so hours go as minutes: Hour with count 2 gives Minute 120.
	/// </summary>
	public static DLAggregation ToDLAggregation(this Base.Enums.EAggregation aggregation, int count)
	{
		switch (aggregation)
		{
			case Base.Enums.EAggregation.Second:
				return new DLAggregation(EDLAggregationID.Second, count);

			case Base.Enums.EAggregation.Minute:
				return new DLAggregation(EDLAggregationID.Minute, count);

			case Base.Enums.EAggregation.Hour:
				return new DLAggregation(EDLAggregationID.Minute, 60 * count);

			case Base.Enums.EAggregation.Day:
				return new DLAggregation(EDLAggregationID.Day, count);

			case Base.Enums.EAggregation.Week:
				return new DLAggregation(EDLAggregationID.Week, count);

			case Base.Enums.EAggregation.Month:
				return new DLAggregation(EDLAggregationID.Month, count);

			case Base.Enums.EAggregation.Year:
				return new DLAggregation(EDLAggregationID.Year, count);

			case Base.Enums.EAggregation.Value:
				return new DLAggregation(EDLAggregationID.Tick, count);

			// Any interval not listed here goes without a unit, with the caller's count unchanged.
			default:
				return new DLAggregation(EDLAggregationID.None, count);
		}
	}

}
