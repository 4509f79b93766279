/*
 * Steps through the individual ticks a TickTraverserDataSupplier reports, and moves in whole
 * minutes before the first tick and after the last. A non-negative cookie is a tick index;
 * BEFORE_TICKS and AFTER_TICKS mark the minute-stepping regions on either side.
 * SetToSmallerOrEqualTime picks the index or sentinel, using Finder for a time among the ticks,
 * and Increment and Decrement cross between ticks and sentinel regions at the same boundaries in
 * both directions.
 */
using System;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class TickTraverser : TimeTraverser
    {
        private readonly TickTraverserDataSupplier myDataSupplier;

        static private TimeSpan ourOneMinute = new TimeSpan( 0 , 1 , 0 );

        /// <summary>
        /// The markers are negative, so they never clash with tick indexes.
        /// </summary>
        private const int AFTER_TICKS = -1;
        private const int BEFORE_TICKS = -2;
        private const int ERROR_COOKIE = -3;

        /// <summary>
        /// Adapts the supplier to FindSmallerOrEqual: CompareElementAt orders the tick at pos
        /// against the target, which SetTarget must set before each Find.
        /// </summary>
        private class Finder : FindSmallerOrEqual
        {
            private DateTime myTarget;
            private TickTraverserDataSupplier myDataSupplier;

            public Finder(TickTraverserDataSupplier dataSupplier)
            {
                myDataSupplier = dataSupplier;
            }
            protected override ComparisonResult CompareElementAt(int pos)
            {
                DateTime currentTime = myDataSupplier.GetDateTimeOf( pos );

                if (currentTime < myTarget)
                {
                    return ComparisonResult.SmallerThanTarget;
                }
                if (currentTime > myTarget)
                {
                    return ComparisonResult.GreaterThanTarget;
                }
                return ComparisonResult.EqualToTarget;
            }

            public void SetTarget (DateTime target)
            {
                myTarget = target;
            }
        }

        private Finder myFinder;

        public TickTraverser(TickTraverserDataSupplier dataSupplier)
        {
            myDataSupplier = dataSupplier;
            myFinder = new Finder( dataSupplier );
        }

        public void Increment( ref DateTime t , ref int cookie )
        {
            // With zero bars, only the two sentinels pass this check.
            Param.check( this.IsValidCookie( cookie ) );

            int barCount = myDataSupplier.GetBarCount();

            if ( 0 == barCount )
            {
                // Without ticks the whole timeline is stepped in minutes and treated as after the
                // ticks.
                t = t + ourOneMinute;
                cookie = AFTER_TICKS;
                return;
            }

            if ( 0 <= cookie && cookie < barCount - 1)
            {
                cookie = cookie + 1;
                t = myDataSupplier.GetDateTimeOf( cookie );
                return;
            }

            if ( cookie == barCount - 1 )
            {
                // Leaving the last tick goes to the next whole minute: last tick 10:15:30 gives
                // 10:16:00, the boundary SetToSmallerOrEqualTime uses for AFTER_TICKS.
                t = t + ourOneMinute;
                Time.TruncateToMinutePrecision(ref t);
                cookie = AFTER_TICKS;
                return;
            }

            if ( cookie == AFTER_TICKS )
            {
                t = t + ourOneMinute;
                cookie = AFTER_TICKS;
                return;
            }

            if ( cookie == BEFORE_TICKS )
            {
                t = t + ourOneMinute;

                DateTime firstTickTime = myDataSupplier.GetDateTimeOf( 0 );
                // Snaps to the first tick once the minute step reaches or passes it, so that tick
                // is not skipped.
                if ( t >= firstTickTime  )
                {
                    t = firstTickTime;
                    cookie = 0;
                    return;
                }

                cookie = BEFORE_TICKS;
                return;
            }

            //should not get here

            cookie = ERROR_COOKIE;
        }

        public void Decrement( ref System.DateTime t , ref int cookie )
        {
            Param.check( this.IsValidCookie( cookie ) );

            int barCount = myDataSupplier.GetBarCount();

            if ( 0 == barCount )
            {
                t = t - ourOneMinute;

                cookie = AFTER_TICKS;
                return;
            }

            if ( 0 < cookie && cookie < barCount )
            {
                cookie = cookie - 1;
                t = myDataSupplier.GetDateTimeOf( cookie );
                return;
            }

            // Leaving tick 0 lands on a whole minute strictly before it: 10:15:30 gives 10:15:00,
            // and 10:15:00 gives 10:14:00.
            if ( 0 == cookie )
            {
                DateTime truncatedTime = t;
                Time.TruncateToMinutePrecision( ref truncatedTime );

                if ( t == truncatedTime )
                {
                    t = t - ourOneMinute;
                }
                else
                {
                    t = truncatedTime;
                }

                cookie = BEFORE_TICKS;
                return;
            }

            if ( BEFORE_TICKS == cookie )
            {
                t = t - ourOneMinute;
                cookie = BEFORE_TICKS;
                return;
            }

            if ( AFTER_TICKS == cookie )
            {
                t = t - ourOneMinute;

                DateTime lastTickTime = myDataSupplier.GetDateTimeOf( barCount - 1 );
                // Mirror of the BEFORE_TICKS case in Increment: the first minute at or below the
                // last tick snaps to that tick.
                if ( t <= lastTickTime  )
                {
                    t = lastTickTime;
                    cookie = barCount - 1;
                    return;
                }

                cookie = AFTER_TICKS;
                return;
            }

            //should not get here

            cookie = ERROR_COOKIE;
        }
        
        public int SetToSmallerOrEqualTime( out DateTime t , DateTime reference )
        {
            int barCount = myDataSupplier.GetBarCount();
            if ( 0 == barCount )
            {
                t = reference;
                Time.TruncateToMinutePrecision( ref t );
                return AFTER_TICKS;
            }

            // The AFTER_TICKS region starts at the whole minute after the last tick; with last
            // tick 10:15:30 the boundary is 10:16:00, so reference 10:15:50 still goes to the
            // search.
            DateTime lastTickTime = myDataSupplier.GetDateTimeOf ( barCount - 1 );
            lastTickTime += ourOneMinute;
            Time.TruncateToMinutePrecision( ref lastTickTime );

            if ( lastTickTime <= reference)
            {
                t = reference;
                Time.TruncateToMinutePrecision( ref t );
                return AFTER_TICKS;
            }

            DateTime firstTickTime = myDataSupplier.GetDateTimeOf ( 0 );

            // Tick 0 and tick barCount-1 are treated as the earliest and latest ticks.
            if ( reference < firstTickTime )
            {
                t = reference;
                Time.TruncateToMinutePrecision( ref t );
                return BEFORE_TICKS;
            }

            myFinder.SetTarget( reference );

            // Find searches positions 0..barCount-1 through CompareElementAt; the position it
            // returns becomes the cookie, and that tick's time becomes t.
            int cookie = myFinder.Find( 0 , barCount -1 );
            
            t = myDataSupplier.GetDateTimeOf( cookie );

            return cookie;
        }

        /// <summary>
        /// Accepts the two sentinels and any index below the current bar count, so ERROR_COOKIE and
        /// indexes beyond a shrunken bar count fail.
        /// </summary>
        private bool IsValidCookie( int cookie )
        {
            if ( AFTER_TICKS == cookie  || BEFORE_TICKS == cookie )
            {
                return true;
            }

            int barCount = myDataSupplier.GetBarCount();

            return 0 <= cookie && cookie < barCount;
        }
    }
}
