using System;

// WARNING: A lot of code depends on TimeSeriesFields' with the same names signalling the same values of such
// TimeSeriesFields' values. In particular, formatting code checks whether a TimeSeriesField has a name like
// Open and then locates its index in order to align its format definition vs. those of other TimeSeriesFields.
// Other code expects to see time series components components that represent "generic" values by names/mime types
// predictable by the code (e.g. the scheduling code knows about Date/Dates and Time/Times by name).
// Renaming values here will likely produce incorrect results. Presence of the all of the time series field names below
// somewhat constraints implementations of TimeSeries that may present some of the aspects listed below.

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	/// <summary>
	/// Access to standard TimeSeriesField objects in a manner that prevents time series field name typos
	/// </summary>
	public class StandardSnapshotFields
	{
		/// <summary>
		/// Gets applicable TimeSeriesFields arrays for all defined periodicities, using TimeSeriesField objects.
		/// The assumption is that different periodicities may have different lists of snapshot objects, e.g.
		/// for interdaily it makes litle sense to for the time series to contain a Time value.
		/// This method is intended to provide "default" implementation of what may be expected, although actual
		/// objects may have their own specific logic associated with the time series field subsets.
		/// </summary>
		/// <param name="aggregationType"></param>
		/// <returns></returns>
		public static TimeSeriesField[] GetApplicableAspects(AggregationType aggregationType)
		{
            // Weekly and monthly, plain or averaged, all share the daily list. Any other value
            // falls back to AllAspects.
            switch (aggregationType)
            {
                case AggregationType.Tick: return TickAspects;
                case AggregationType.Intraday: return IntraDayAspects;
                case AggregationType.Daily: return DailyAspects;
                case AggregationType.Weekly: return WeeklyAspects;
                case AggregationType.WeeklyAverage: return WeeklyAspects;
                case AggregationType.Monthly: return MonthlyAspects;
                case AggregationType.MonthlyAverage: return MonthlyAspects;
                default: return AllAspects;
            }
		}

		/// <summary>
		/// Gets the TimeSeriesField object representing the subfield having the specified name of a snapshot time series object.
		/// The subfields objects are assumed to be built-in. Returns a throw-away default value with name = "unknown" and
		/// type = object in the case if referenced TimeSeriesField is not found.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public static TimeSeriesField GetAspectByName(string fieldName)
		{
			// The match ignores case by upper-casing with the current culture. A null fieldName
			// throws NullReferenceException.
			string fieldUpperCase = fieldName.ToUpper();
			foreach (TimeSeriesField aspect in AllAspects)
			{
				if (aspect.Name.ToUpper() == fieldUpperCase)
				{
					return aspect;
				}
			}
			// A new placeholder is built on every miss, so two misses never return the same
			// instance.
			return new TimeSeriesField("unknown", typeof(object), false, "");
		}

		/// <summary>
		/// Gets an array of TimeSeriesField objects for each of the strings specified in the fieldNames array.
		/// </summary>
		/// <param name="fieldNames"></param>
		/// <returns></returns>
		public static TimeSeriesField[] GetAspectsByNames(string[] fieldNames)
		{
			// One result per name, in the same order. Unknown names become placeholders, never
			// null entries.
			TimeSeriesField[] res = new TimeSeriesField[fieldNames.Length];
			for(int i = 0;i < res.Length; i++)
			{
				res[i] = GetAspectByName(fieldNames[i]);
			}
			return res;
		}

		public static readonly TimeSeriesField Date = new TimeSeriesField("Date", typeof(DateTime), "Date", false, "");
		public static readonly TimeSeriesField Time = new TimeSeriesField("Time", typeof(DateTime), "Time", false, "");
		/// <summary>
		/// Shares the third argument "Close" with Close but has a different Name. GetAspectByName
		/// matches on Name only, so the two stay distinct.
		/// </summary>
		public static readonly TimeSeriesField TickValue = new TimeSeriesField("TickValue", typeof(double), "Close", false, "");
		public static readonly TimeSeriesField Size = new TimeSeriesField("Size", typeof(int), "Size", false, "");
		public static readonly TimeSeriesField TickCount = new TimeSeriesField("TickCount", typeof(int), "Tick Count", false, "");
		public static readonly TimeSeriesField Open = new TimeSeriesField("Open", typeof(double), "Open", false, "");
		public static readonly TimeSeriesField High = new TimeSeriesField("High", typeof(double), "High", false, "");
		public static readonly TimeSeriesField Low = new TimeSeriesField("Low", typeof(double), "Low", false, "");
		public static readonly TimeSeriesField Close = new TimeSeriesField("Close", typeof(double), "Close", false, "");
		public static readonly TimeSeriesField Volume = new TimeSeriesField("Volume", typeof(int), "Volume", false, "");
		public static readonly TimeSeriesField OpenInt = new TimeSeriesField("OpenInt", typeof(int), "Open Interest", false, "");

		/// <summary>
		/// GetAspectByName searches only this array, so a field defined above is found by name only
		/// if it is also listed here.
		/// </summary>
		public static readonly TimeSeriesField[] AllAspects = new TimeSeriesField[]
		{
			Date, Time, TickValue, Size, TickCount, Open, High, Low, Close, Volume, OpenInt
		};

		public static readonly TimeSeriesField[] TickAspects = new TimeSeriesField[]
		{
			Date, Time, TickValue, Size
		};

		public static readonly TimeSeriesField[] IntraDayAspects = new TimeSeriesField[]
		{
			Date, Time, Open, High, Low, Close, Volume, TickCount
		};

		public static readonly TimeSeriesField[] DailyAspects = new TimeSeriesField[]
		{
			Date, Open, High, Low, Close, Volume, OpenInt
		};

		/// <summary>
		/// WeeklyAspects and MonthlyAspects are the same array instance as DailyAspects. Writing an
		/// element through any of the three changes all of them.
		/// </summary>
		public static readonly TimeSeriesField[] WeeklyAspects = DailyAspects;

		public static readonly TimeSeriesField[] MonthlyAspects = DailyAspects;
	}
}
