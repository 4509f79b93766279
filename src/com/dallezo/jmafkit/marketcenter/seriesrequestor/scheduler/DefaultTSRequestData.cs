/*
 * Base for time-series request data handled by the request scheduler. It fixes direction and
 * start/end bounds at construction and builds an id from the supplied class name plus a counter
 * that every subclass shares. Subclasses decide, through CanConsume and Consume, whether and how
 * one request absorbs another.
 */
using System;
using com.dallezo.jmafkit.marketcenter.requestscheduler;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler
{
    public abstract class DefaultTSRequestData : ITSRequestData
    {
        /// <summary>
        /// A single static counter serves every subclass and increases once per construction.
        /// </summary>
        private static long sCounter = 0;
        //--------------------------
        private readonly string myUniqueId;
        private readonly bool myIsForward;
        private readonly DateTime myRequestStart;
        private readonly DateTime myRequestEnd;

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        protected internal DefaultTSRequestData ( string className, bool isForward, DateTime requestStart, DateTime requestEnd )
        {
            // The counter is global, not per class. For example, a first instance built with
            // "Simple" gets "Simple0", and the next instance of any class gets suffix 1.
            myUniqueId = className + sCounter++;
            myIsForward = isForward;
            myRequestStart = requestStart;
            myRequestEnd = requestEnd;
        }

        //-----------------------------------------------------------------
        public virtual string UniqueId => myUniqueId;
        //-----------------------------------------------------------------
        public virtual bool Forward => myIsForward;

        //-----------------------------------------------------------------
        public virtual DateTime RequestStart () => myRequestStart;

        //-----------------------------------------------------------------
        public virtual DateTime RequestEnd () => myRequestEnd;

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public abstract bool CanConsume ( IRequestScheduler_IData otherReqData );

        //-----------------------------------------------------------------
        public abstract void Consume ( IRequestScheduler_IData otherReqData );
    }
}
