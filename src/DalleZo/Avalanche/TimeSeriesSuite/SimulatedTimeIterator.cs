using System;
using CommonUtility;
using static CommonUtility.Param;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	#region SimulatedTimeIterator

	/// <summary>
	/// A SimulatedTimeIterator class based on TimeTraverser + last time as a hint to speed up
	/// retrieval.
	/// </summary>
	public class SimulatedTimeIterator : TimeIterator
	{
		public SimulatedTimeIterator(DateTime d, TimeTraverser t)
		{
			myTimeTraverser = t;
			// The start time is snapped down to the nearest bar time, and the cookie hints the
			// position for later steps.
			myCookie = myTimeTraverser.SetToSmallerOrEqualTime(out myCurrentTime, d);
		}

		/// <summary>
		/// Use this Ctor if the iterator to be created will be used for relatively long operation
		/// accessing timeseries. The IteratorVersion class can be used as a to check for the validity of the iteration.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="t"></param>
		/// <param name="ver"></param>
		public SimulatedTimeIterator(DateTime d, TimeTraverser t, IteratorVersion ver)
			: this(d, t)
		{
			ImbueVersion(ver);
		}

		public void Increment()
		{
			DbgCheckVersion();
			myTimeTraverser.Increment(ref myCurrentTime, ref myCookie);
		}

		public void Decrement()
		{
			DbgCheckVersion();
			myTimeTraverser.Decrement(ref myCurrentTime, ref myCookie);
		}

		/// <summary>
		/// Implements TimeIterator.Time interface. Returns a DateTime instance corresponding to this iterator.
		/// </summary>
		public DateTime Time
		{
			get
			{
				DbgCheckVersion();
				return myCurrentTime;
			}
		}

		public TimeIterator MakeCopy()
		{
			DbgCheckVersion();
			// Copies the current time and cookie without snapping again.
			SimulatedTimeIterator tmp = new SimulatedTimeIterator(myCurrentTime, myTimeTraverser, myCookie);
			if (myOutsideIteratorVersion != null)
				tmp.ImbueVersion(myOutsideIteratorVersion);
			return tmp;
		}

		/// <summary>
		/// 0..1439 gives daily sessions of 1439 minutes, which leaves out the last minute of each
		/// day.
		/// </summary>
		private static readonly TradingSession[] ourDefaultTradingSessions = new[] { new TradingSession(DayOfWeek.Sunday, DayOfWeek.Saturday, 0, 1439) };
		private static readonly CanonicalSession[] ourDefaultCanonicalSessions = CanonicalSession.BreakDown(ourDefaultTradingSessions, TimeSpan.Zero);

		private static DayTraverser ourDayTraverser = new DayTraverser(DayOfWeek.Monday, DayOfWeek.Friday);
		/// <summary>
		/// Friday..Friday is a single day, so weekly bars fall on Fridays.
		/// </summary>
		private static DayTraverser ourWeekTraverser = new DayTraverser(DayOfWeek.Friday, DayOfWeek.Friday);
		private static MonthTraverser ourMonthTraverser = new MonthTraverser();
		/// <summary>
		/// The number is passed to MonthlyBasedTraverser as is. Quarterly uses 4, semiannual uses 2
		/// and annual uses 1.
		/// </summary>
		private static MonthlyBasedTraverser ourQuarterTraverser = new MonthlyBasedTraverser(4);
		private static MonthlyBasedTraverser ourSemiannualTraverser = new MonthlyBasedTraverser(2);
		private static MonthlyBasedTraverser ourAnnualTraverser = new MonthlyBasedTraverser(1);

		private static TimeSpan ourTimeZoneOffset = TimeSpan.Zero;

		public static CanonicalSession[] GetDefaultSessions()
		{
			return ourDefaultCanonicalSessions;
		}

		public static SimulatedTimeIterator NewDefaultIteratorForAggregation(DateTime d, Aggregation aggregation)
		{
			AggregationType aggregateType = aggregation.AggregationType;
			switch (aggregateType)
			{
				case AggregationType.Tick:
				case AggregationType.None:
				case AggregationType.TickBar:
					// Tick-level aggregations step through one-minute bars in the default
					// sessions.
					return new SimulatedTimeIterator(d, new IntradayTraverser(1, ourDefaultCanonicalSessions, null, ourTimeZoneOffset));
				case AggregationType.Intraday:
					return new SimulatedTimeIterator(d, new IntradayTraverser(aggregation.IntradayMinutes, ourDefaultCanonicalSessions, null, ourTimeZoneOffset));
				case AggregationType.Daily:
					return new SimulatedTimeIterator(d, ourDayTraverser);
				case AggregationType.Weekly:
					return new SimulatedTimeIterator(d, ourWeekTraverser);
				case AggregationType.WeeklyAverage:
					return new SimulatedTimeIterator(d, ourWeekTraverser);
				case AggregationType.Monthly:
					return new SimulatedTimeIterator(d, ourMonthTraverser);
				case AggregationType.MonthlyAverage:
					return new SimulatedTimeIterator(d, ourMonthTraverser);
				case AggregationType.Quarterly:
					return new SimulatedTimeIterator(d, ourQuarterTraverser);
				case AggregationType.Semiannually:
					return new SimulatedTimeIterator(d, ourSemiannualTraverser);
				case AggregationType.Annually:
					return new SimulatedTimeIterator(d, ourAnnualTraverser);
				// An aggregation type with no case here returns null.
				default:
					return null;
			}
		}

		/// <summary>
		/// Imbue the iterator with the specified iterator version. Useful to get an iterator constructed by client to be checked for validity.
		/// NOTE: While copying the iterator, the version is copied as well.
		/// </summary>
		public void ImbueVersion(IteratorVersion ver)
		{
			Param.check(ver != null);
			myOutsideIteratorVersion = ver;
			// This records the version at the time the iterator is imbued.
			myIteratorVersion = ver.GetIteratorVersion();
		}

		#region Private stuff

		private SimulatedTimeIterator(DateTime d, TimeTraverser t, Int32 cookie)
		{
			myTimeTraverser = t;
			myCurrentTime = d;
			myCookie = cookie;
		}

		/// <summary>
		/// This has an empty body, so version mismatches are currently not detected.
		/// </summary>
		private void DbgCheckVersion()
		{
		}
		#endregion
		#region Private data stuff
		private DateTime myCurrentTime;
		private TimeTraverser myTimeTraverser = null;
		private Int32 myCookie = 0; // the traverser can use it to "hint" the last out time for speeding up retrieval

		private IteratorVersion myOutsideIteratorVersion;
		private int myIteratorVersion;
		#endregion
	}
	#endregion
}
