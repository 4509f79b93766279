/*
 * Steps through the timestamps of a tick data supplier, using the tick index as the cookie.
 * Outside the data the cookie becomes AFTER_TICKS or BEFORE_TICKS and time moves in one-minute
 * steps. Iteration can therefore run past either end of the series and re-enter at the first or
 * last tick. SetToSmallerOrEqualTime places a caller either on a tick through Finder's search or
 * in one of the two outside regions. A cookie that is neither a valid index nor a sentinel gets
 * ERROR_COOKIE.
 */
using System;
using CommonUtility;
using com.dallezo.util;

namespace com.dallezo.jmaf.charts.util
{
	/**
	 * A TimeTraverser for Tick data series.
	 */
	public class TickTraverser : TimeTraverser
	{
	  private TickTraverserDataSupplier myDataSupplier;
	  private System.DateTime myTmpDateTime = new System.DateTime();

	  /// <summary>
	  /// CompareElementAt returns 1 when the tick at pos is earlier than the target, 2 when it is
	  /// later and 0 when they are equal.
	  /// </summary>
	  private class Finder : FindSmallerOrEqual
	  {
		  private readonly TickTraverser outerInstance;

		  public Finder(TickTraverser outerInstance)
		  {
			  this.outerInstance = outerInstance;
		  }

		  internal System.DateTime myTarget;

		  protected internal override int CompareElementAt(int pos)
		  {
			System.DateTime t = outerInstance.myDataSupplier.GetDateTimeOf(pos);
			if (t < myTarget)
			{
			  return 1;
			}
			else if (t > myTarget)
			{
			  return 2;
			}
			else
			{
			  return 0;
			}
		  }

		public virtual System.DateTime Target
		{
			set
			{
				myTarget = value;
			}
		}
	  }
	  private Finder myFinder;

	  /// <summary>
	  /// The sentinels are negative, so they can never collide with a tick index, which is 0 or
	  /// greater.
	  /// </summary>
	  private const int AFTER_TICKS = -1;

	  private const int BEFORE_TICKS = -2;

	  private const int ERROR_COOKIE = - 3;

	  public TickTraverser(TickTraverserDataSupplier dataSupplier)
	  {
		myFinder = new Finder(this);

		myDataSupplier = dataSupplier;
	  }

	  public virtual int Increment(ref System.DateTime t, int cookie)
	  {
		Param.Check(true);
		Param.Check(this.IsValidCookie(cookie));

		int count = myDataSupplier.BarCount;

		// With no ticks the traverser acts as a plain one-minute clock.
		if (count == 0)
		{
		  t = t + System.TimeSpan.FromMinutes(1);
		  return AFTER_TICKS;
		}
		else if (0 <= cookie && cookie < count - 1)
		{
			cookie++;
			t = myDataSupplier.GetDateTimeOf(cookie);
			return cookie;
		}
		else if (cookie == count - 1)
		{
		  // Stepping past the last tick adds a minute and then truncates: a last tick of 10:15:42
		  // gives 10:16:00, so the clock after the data runs on whole minutes.
		  t = t + System.TimeSpan.FromMinutes(1);
		  t = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(t);
		  return AFTER_TICKS;
		}
		else if (cookie == AFTER_TICKS)
		{
		  t = t + System.TimeSpan.FromMinutes(1);
		  return AFTER_TICKS;
		}
		else if (cookie == BEFORE_TICKS)
		{
		  // Before the data, minutes are added until the clock reaches the first tick. The
		  // iterator then lands exactly on that tick with cookie 0.
		  t = t + System.TimeSpan.FromMinutes(1);
			myTmpDateTime = myDataSupplier.GetDateTimeOf(0);
		  if (t >= myTmpDateTime)
		  {
			t = myTmpDateTime;
			return 0;
		  }
		  else
		  {
			return BEFORE_TICKS;
		  }
		}
		else
		{
		  return ERROR_COOKIE;
		}
	  }

	  public virtual int Decrement(ref System.DateTime t, int cookie)
	  {
		Param.Check(true);
		Param.Check(this.IsValidCookie(cookie));

		int count = myDataSupplier.BarCount;

		if (count == 0)
		{
		  t = t - System.TimeSpan.FromMinutes(1);
		  return AFTER_TICKS;
		}
		else if (0 < cookie && cookie < count)
		{
		  --cookie;
		  t = myDataSupplier.GetDateTimeOf(cookie);
		  return cookie;
		}
		else if (cookie == 0)
		{
		  // Leaving the first tick backwards: 09:30:20 truncates to 09:30:00, while a tick already
		  // on a whole minute such as 09:30:00 moves to 09:29:00. Either way the new time is
		  // strictly earlier.
		  myTmpDateTime = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(t);
		  if (myTmpDateTime == t)
		  {
			t = t - System.TimeSpan.FromMinutes(1);
		  }
		  else
		  {
			t = myTmpDateTime;
		  }
		  return BEFORE_TICKS;
		}
		else if (cookie == BEFORE_TICKS)
		{
		  t = t - System.TimeSpan.FromMinutes(1);
		  return BEFORE_TICKS;
		}
		else if (cookie == AFTER_TICKS)
		{
		  t = t - System.TimeSpan.FromMinutes(1);
		  // Moving back from after the data re-enters at the last tick once the clock drops to it
		  // or below.
		  myTmpDateTime = myDataSupplier.GetDateTimeOf(count - 1);
			if (t <= myTmpDateTime)
			{
				t = myTmpDateTime;
				return count - 1;
			}
			else
			{
				return AFTER_TICKS;
			}
		}
		else
		{
		  return ERROR_COOKIE;
		}
	  }

	  public virtual int SetToSmallerOrEqualTime(ref System.DateTime t, System.DateTime reference)
	  {
		Param.Check(true);
		Param.Check(true);

		int count = myDataSupplier.BarCount;

		if (count == 0)
		{
		  t = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(reference);
		  return AFTER_TICKS;
		}

		// The last tick is rounded up to the next whole minute, and a reference at or beyond that
		// boundary counts as after the data. For example, a last tick of 15:59:30 gives 16:00:00,
		// so a reference of 15:59:50 still searches the ticks.
		myTmpDateTime = myDataSupplier.GetDateTimeOf(count - 1);
		myTmpDateTime += System.TimeSpan.FromMinutes(1); //Round up to prevent off by second errors
		myTmpDateTime = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(myTmpDateTime);
		if (myTmpDateTime <= reference)
		{
		  t = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(reference);
		  return AFTER_TICKS;
		}

		t = myDataSupplier.GetDateTimeOf(0);
		if (reference < t)
		{
		  t = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(reference);
		  return BEFORE_TICKS;
		}

		myFinder.Target = reference;
		// Reached only when the reference lies between the first tick and the boundary, so the
		// search covers every index.
		int pos = myFinder.Find(0, count - 1);

		t = myDataSupplier.GetDateTimeOf(pos);

		return (pos);
	  }

	  private bool IsValidCookie(int cookie)
	  {
		if (cookie == AFTER_TICKS || cookie == BEFORE_TICKS)
		{
		  return true;
		}
		int count = myDataSupplier.BarCount;
		return 0 <= cookie && cookie < count;
	  }
	}
}
