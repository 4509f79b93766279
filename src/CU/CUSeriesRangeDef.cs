using System;

namespace CU
{
	/// <summary>Defines a range of a series</summary>
	public struct CUSeriesRangeDef
	{
		/// <summary>Beginning border of the range</summary>
		public readonly CUSeriesBorderDef Begin;

		/// <summary>Ending border of the range</summary>
		public readonly CUSeriesBorderDef End;

		/// <summary>Initializes from other</summary>
		public CUSeriesRangeDef(
			CUSeriesRangeDef other)
		{
			// Struct copy; the borders are immutable values, so nothing is shared with the source.
			Begin = other.Begin;
			End = other.End;
		}

		/// <summary>Initializes from begin and end borders</summary>
		public CUSeriesRangeDef(
			CUSeriesBorderDef begin,
			CUSeriesBorderDef end)
		{
			Begin = begin;
			End = end;
		}

		/// <summary>Initializes from a fixed begin time and a fixed end time</summary>
		public CUSeriesRangeDef(
			DateTime begin,
			DateTime end)
		{
			Begin = new CUSeriesBorderDef(begin);
			End = new CUSeriesBorderDef(end);
		}

		/// <summary>Initializes from a fixed begin time and an end border defined by a number of bars</summary>
		public CUSeriesRangeDef(
			DateTime begin,
			int barCount)
		{
			// The end counts bars from the fixed begin time, so the range has one time border and
			// stays valid.
			Begin = new CUSeriesBorderDef(begin);
			End = new CUSeriesBorderDef(barCount);
		}

		/// <summary>Checks if the range is defined</summary>
		public bool IsDefined
			=> Begin.IsDefined && End.IsDefined;

		/// <summary>
		/// At least one time border anchors the range; two bar counts alone give no position in the
		/// series.
		/// </summary>
		private bool HasTime
			=> Begin.IsTime || End.IsTime;

		/// <summary>
		/// With HasTime this is what IsBarCount tests, e.g. a fixed begin time plus a bar count
		/// end.
		/// </summary>
		private bool HasBarCount
			=> Begin.IsBarCount || End.IsBarCount;

		/// <summary>Checks if the range is valid (defined and has a time border)</summary>
		public bool IsValid
			=> IsDefined && HasTime;

		/// <summary>Checks if both borders are time borders</summary>
		public bool IsTimeRange
			=> Begin.IsTime && End.IsTime;

		/// <summary>Checks if the range is valid and one of the borders is a fixed bar count border</summary>
		public bool IsBarCount
			=> IsValid && HasBarCount;

		/// <summary>Checks if the range has volatile borders</summary>
		public bool IsVolatile
			=> Begin.IsVolatileTime || End.IsVolatileTime;

		/// <summary>Converts volatile borders to non-volatile</summary>
		public CUSeriesRangeDef GetNonVolatile()
			=> new CUSeriesRangeDef(
				Begin.GetNonVolatile(),
				End.GetNonVolatile());
	}
}
