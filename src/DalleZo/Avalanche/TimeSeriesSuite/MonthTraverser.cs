/*
 * Steps t by calendar month and always lands on the first day of a month at midnight, dropping any
 * time of day. Increment and Decrement leave the cookie untouched, and SetToSmallerOrEqualTime
 * returns 0.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class MonthTraverser : TimeTraverser
    {
        #region TimeTraverser Members

        public void Increment( ref DateTime t , ref int cookie )
        {
            int year = t.Year;
            int month = t.Month;

            // Month 12 rolls over to month 1 of the next year; Decrement mirrors this for month 1.
            if ( month == 12 )
            {
                t = new DateTime ( year + 1 , 1 , 1 );
            }
            else
            {
                t = new DateTime ( year , month + 1 , 1 );
            }
        }

        public void Decrement( ref DateTime t , ref int cookie )
        {
            int year = t.Year;
            int month = t.Month;

            if ( month == 1 )
            {
                t = new DateTime ( year - 1 , 12 , 1 );
            }
            else
            {
                t = new DateTime ( year , month - 1 , 1 );
            }
        }

        public int SetToSmallerOrEqualTime( out DateTime t , DateTime reference )
        {
            // Start of reference's month, never later than reference.
            t = new DateTime ( reference.Year , reference.Month , 1 );
            return 0;
        }

        #endregion
    }
}
