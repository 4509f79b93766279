using DORLABEX.Core;

namespace DORLABEX.Providers.RecognitionProvider;
internal static class Extensions
{
	/// <summary>
	/// Maps a spreadsheet interval plus a multiplier onto the client aggregation. Several intervals
	/// share a target unit, so the count passed through is not always the caller's count; Min1 and
	/// Hour4 scale it.
	/// </summary>
	public static DLAggregation ToDLAggregation(this Base.Enums.EAggregation aggregation, int count)
	{
		switch (aggregation)
		{
			case Base.Enums.EAggregation.Sec5:
				return new DLAggregation(EDLAggregationID.Second, count);

			case Base.Enums.EAggregation.Sec10:
				return new DLAggregation(EDLAggregationID.MinuteSecond, count);

			case Base.Enums.EAggregation.Min1:
				// One minute expressed in the MinuteSecond unit: count 2 gives 120.
				return new DLAggregation(EDLAggregationID.MinuteSecond, 60 * count);
				
			case Base.Enums.EAggregation.Min5:
				return new DLAggregation(EDLAggregationID.Minute, count);
				
			case Base.Enums.EAggregation.Min15:
				return new DLAggregation(EDLAggregationID.Minute15, count);
				
			case Base.Enums.EAggregation.Min30:
				return new DLAggregation(EDLAggregationID.Minute15, count);
				
			case Base.Enums.EAggregation.Hour1:
				return new DLAggregation(EDLAggregationID.Hour, count);
				
			case Base.Enums.EAggregation.Hour2:
				return new DLAggregation(EDLAggregationID.Hour, count);
				
			case Base.Enums.EAggregation.Hour4:
				// Four hours per step: count 3 gives 12 in the Hour unit.
				return new DLAggregation(EDLAggregationID.Hour, 4 * count);
				
			case Base.Enums.EAggregation.Day1:
				return new DLAggregation(EDLAggregationID.Day, count);

			case Base.Enums.EAggregation.Value:
				return new DLAggregation(EDLAggregationID.Tick, count);

			// Any interval not listed here falls back to Raw with the caller's count unchanged.
			default:
				return new DLAggregation(EDLAggregationID.Raw, count);;
		}
	}

}
