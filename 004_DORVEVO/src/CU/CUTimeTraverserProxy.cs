using System;

namespace CU
{
    /// <summary>
    /// Lets a date-based traverser act as a time traverser. Each date maps to its midnight.
    /// </summary>
    public class CUTimeTraverserProxy : ICUTimeTraverser
    {
        private ICUDateTraverser myDateTraverser;
        public CUTimeTraverserProxy(ICUDateTraverser dateTraverser)
        {
            myDateTraverser = dateTraverser;
        }

        /// <summary>
        /// Only midnight values can match, because every date result is exposed as midnight.
        /// </summary>
        private static bool isDateOnly(DateTime t) => 
            t.Hour+t.Minute+t.Second+t.Millisecond==0;

        public bool Accept(DateTime t)
        {
            return isDateOnly(t) && myDateTraverser.Accept(Date.From(t));
        }

        public bool FindGE(DateTime t, out DateTime result)
        {
            Date dateRes;
            // The time of day of t is dropped by Date.From, so FindGE at 10:00 can return that
            // same date's midnight, which is earlier than t.
            bool bRes = myDateTraverser.FindGE(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }

        public bool FindGT(DateTime t, out DateTime result)
        {
            Date dateRes;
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
            bool bRes = myDateTraverser.FindLT(Date.From(t), out dateRes);
            result = dateRes.ToDateTime();
            return bRes;
        }
    }
}
