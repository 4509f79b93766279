/*
 * Walks a timeline of bar times generated by a TimeTraverser. It keeps the current time and an
 * integer cookie that the traverser returns from each step and expects back on the next one.
 * Construction snaps the start date to the traverser's time at or before it. Increment and
 * Decrement then pass the time by reference and store the new cookie.
 * NewDefaultIteratorForAggregation builds iterators over fixed Monday-to-Friday schedules, and an
 * IteratorVersion can be attached and carried over to copies.
 */
using CommonUtility;

namespace com.dallezo.jmaf.charts.util
{
	using HolidayChecker = com.dallezo.jmaf.charts.util.HolidayChecker;
	using com.dallezo.jmaf.util;

	public class SimulatedTimeIterator : TimeIterator, System.ICloneable
	{
		public SimulatedTimeIterator(System.DateTime d, TimeTraverser t)
	  {
		myTimeTraverser = t;
		myCurrentTime = default(System.DateTime);
		// SetToSmallerOrEqualTime writes the snapped time into myCurrentTime and returns the
		// cookie for that position.
		myCookie = myTimeTraverser.SetToSmallerOrEqualTime(ref this.myCurrentTime, d);
	  }

	  public SimulatedTimeIterator(System.DateTime d, TimeTraverser t, IteratorVersion ver) : this(d, t)
	  {
		ImbueVersion(ver);
	  }

	  public virtual void Increment()
	  {
		DbgCheckVersion();
		myCookie = myTimeTraverser.Increment(ref this.myCurrentTime, myCookie);
	  }

	  public virtual void Decrement()
	  {
		DbgCheckVersion();
		myCookie = myTimeTraverser.Decrement(ref this.myCurrentTime, myCookie);
	  }

	  public virtual System.DateTime GetTime()
	  {
		DbgCheckVersion();
		return myCurrentTime;
	  }

	   public virtual TimeIterator MakeCopy()
	   {
		 DbgCheckVersion();

		 // The private constructor takes the time and cookie as they are, so the copy resumes at
		 // the same position without a new search. Original and copy share one traverser object.
		 SimulatedTimeIterator copy = new SimulatedTimeIterator(myCurrentTime, myTimeTraverser, myCookie);
		 if (myOutsideIteratorVersion != null)
		 {
			copy.ImbueVersion(myOutsideIteratorVersion);
		 }
		 return copy;
	   }


	  /// <summary>
	  /// Delegates to MakeCopy rather than a memberwise clone, so the attached version object is
	  /// carried over.
	  /// </summary>
	  public object Clone()
	  {
		return this.MakeCopy();
	  }

	  /// <summary>
	  /// A single Monday-to-Friday session shared by every intraday iterator this factory creates.
	  /// </summary>
	  private static readonly TradingSession[] ourDefaultTradingSessions = new TradingSession[] {new TradingSession(DayMap.DOWToInt(System.DayOfWeek.Monday), DayMap.DOWToInt(System.DayOfWeek.Friday), 540, 1020)};
	  private static readonly DayTraverser ourDayTraverser = new DayTraverser(DayMap.DOWToInt(System.DayOfWeek.Monday), DayMap.DOWToInt(System.DayOfWeek.Friday), null);
	  private static readonly DayTraverser ourWeekTraverser = new DayTraverser(DayMap.DOWToInt(System.DayOfWeek.Friday), DayMap.DOWToInt(System.DayOfWeek.Friday), null);
	  private static readonly MonthTraverser ourMonthTraverser = new MonthTraverser();
	  private static readonly SimpleTimeZoneOffset ourTimeZoneOffset = new SimpleTimeZoneOffset(0);

	  public static SimulatedTimeIterator NewDefaultIteratorForAggregation(System.DateTime d, Aggregation aggregation, int intradayMinutes)
	  {
		if (aggregation == Aggregation.TICK || aggregation == Aggregation.TICKSPERBAR || aggregation == Aggregation.SECONDSPERBAR || aggregation == Aggregation.VOLUMESPERBAR || aggregation == Aggregation.PRICESPERBAR)
		{
				//Return the accurate time iterator for tick that we must return 
		  //the time but not the end of the time of bar
		  return new SimulatedTimeIterator(d, new IntradayTraverser(1, ourDefaultTradingSessions, null, ourTimeZoneOffset.OffsetFromUTCInMinutes));
		}
		else if (aggregation == Aggregation.INTRADAY)
		{
		  // intradayMinutes is read only in this branch; the other branches ignore it.
		  return new SimulatedTimeIterator(d, new IntradayTraverser(intradayMinutes, ourDefaultTradingSessions, null, ourTimeZoneOffset.OffsetFromUTCInMinutes));
		}
		else if (aggregation == Aggregation.DAILY)
		{
		  return new SimulatedTimeIterator(d, ourDayTraverser);
		}
		else if (aggregation == Aggregation.WEEKLY)
		{
		  return new SimulatedTimeIterator(d, ourWeekTraverser);
		}
		else if (aggregation == Aggregation.MONTHLY)
		{
		  return new SimulatedTimeIterator(d, ourMonthTraverser);
		}
		else
		{
		  // Any other aggregation yields null, so callers must check the result.
		  return null;
		}
	  }

	  public virtual void ImbueVersion(IteratorVersion ver)
	  {
		// Keeps the version object for later copies and records its value as it is at the time of
		// this call.
		CommonUtility.Param.Check(ver != null);
		myOutsideIteratorVersion = ver;
		myIteratorVersion = ver.IteratorVersionValue;
	  }


	  private SimulatedTimeIterator(System.DateTime d, TimeTraverser t, int cookie)
	  {
		myTimeTraverser = t;
		myCurrentTime = d;
		myCookie = cookie;
	  }

	  private void DbgCheckVersion()
	  {
	  }

	  private System.DateTime myCurrentTime;
	  private readonly TimeTraverser myTimeTraverser;
	  private int myCookie;
	  private IteratorVersion myOutsideIteratorVersion;
	  private int myIteratorVersion;
	}
}
