/*
 * Adapts a date traverser to the DateTime interface by treating each accepted date as its
 * midnight. Inputs are cut to their date with Date.From, and the search kind is changed when t has
 * a time of day, so results stay consistent with the original instant.
 */
using System;

namespace CU
{
    public class CUTimeTraverserProxy : ICUTimeTraverser
    {
        private ICUDateTraverser myDateTraverser;
        public CUTimeTraverserProxy(ICUDateTraverser dateTraverser)
        {
            myDateTraverser = dateTraverser;
        }

        /// <summary>
        /// Hour, minute, second and millisecond are each non-negative, so their sum is zero only at
        /// midnight; ticks below a millisecond are not checked.
        /// </summary>
        private static bool isDateOnly(DateTime t) => 
            t.Hour+t.Minute+t.Second+t.Millisecond==0;

        public bool Accept(DateTime t)
        {
            // Instants that are not at midnight are never accepted.
            return isDateOnly(t) && myDateTraverser.Accept(Date.From(t));
        }

        public bool FindGE(DateTime t, out DateTime result)
        {
            Date dateRes;
            // The time of day of t is dropped by Date.From, so a time after midnight must search
            // strictly after that date, whose midnight is earlier than t.
            bool bRes = isDateOnly(t)
                ? myDateTraverser.FindGE(Date.From(t), out dateRes)
                : myDateTraverser.FindGT(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }

        public bool FindGT(DateTime t, out DateTime result)
        {
            Date dateRes;
            // Dropping the time is enough here, because the next accepted date's midnight lies
            // after t whether or not t had a time of day.
            bool bRes = myDateTraverser.FindGT(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }

        public bool FindLE(DateTime t, out DateTime result)
        {
            Date dateRes;
            bool bRes = myDateTraverser.FindLE(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }

        public bool FindLT(DateTime t, out DateTime result)
        {
            Date dateRes;
            // A midnight t must find an earlier date; a later time on the same date already lies
            // after that date's midnight, so LE is enough.
            bool bRes = isDateOnly(t)
                ? myDateTraverser.FindLT(Date.From(t), out dateRes)
                : myDateTraverser.FindLE(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }
    }
}
