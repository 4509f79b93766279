/*
 * Steps a set of date-time iterators together so that they share one current time. The constructor
 * starts that time at the latest time among the iterators not at head. Increment advances the
 * lagging iterators and moves the shared time to the earliest time past the old one. Decrement
 * walks the shared time back to the latest earlier time. Null entries are skipped in every loop,
 * and the iterators are moved in place, so any other holder of the same objects sees their new
 * positions.
 */
using com.dallezo.jmaf.util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class CompositeTimeSeriesIterationAlgorithm
    {
        /// <summary>
        /// Shared current time returned by GetTime; DateTime.MinValue stands for no time, both at
        /// construction and after Decrement runs out of earlier times.
        /// </summary>
        private DateTime myTime;
        private DateTime myTmpTime;
        private DateTime myTmpPrevNextTime;
        /// <summary>
        /// The set is stored as given, not copied, so changes made to it from outside affect later
        /// calls.
        /// </summary>
        private HashSet<SimpleDateTimeIterator> mySeriesIterators;
     public CompositeTimeSeriesIterationAlgorithm()
            : this(new HashSet<SimpleDateTimeIterator>())
        {
        }
        public
     CompositeTimeSeriesIterationAlgorithm(HashSet<SimpleDateTimeIterator> seriesIterators)
        {
            mySeriesIterators = seriesIterators;
            bool initialized = false;

            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }
                // Iterators at head take no part in choosing the start time.
                if (it.AtHead)
                {
                    continue;
                }
                if (!initialized)
                {
                    myTime = it.GetTime();
                    initialized = true;
                    continue;
                }
                // if we have a value already
                // get max values
                myTmpTime = it.GetTime();
                // Keeps the maximum, e.g. iterators at 10:00 and 10:05 give a start time of 10:05,
                // so no iterator begins ahead of the shared time.
                if (myTmpTime > myTime)
                {
                    myTime = myTmpTime;
                }
            }
            // An empty or all-null set, or one where every iterator is at head, leaves the time at
            // DateTime.MinValue.
            if (!initialized)
            {
                myTime = DateTime.MinValue;
            }
        }

        // Return value : true -> something moved
        public virtual bool Increment()
        {
            // Every iterator at head, or at or behind the shared time, is incremented, and
            // iterators already past it wait; false is returned only when none of those calls
            // reports a move, and then the shared time is untouched.
            bool anythingMoved = false;

            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }
                if (it.AtHead)
                {
                    anythingMoved |= it.Increment();
                    continue;
                }
                myTmpTime = it.GetTime();
                if (myTmpTime <= myTime)
                {
                    anythingMoved |= it.Increment();
                    continue;
                }
            }

            if (!anythingMoved)
            {
                return false;
            }

            // find next time
            DateTime nextTime = DateTime.MinValue;

            // Picks the earliest time strictly after the old shared time, e.g. shared 10:00 with A
            // moved to 10:01 and B moved to 10:05 gives nextTime 10:01.
            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }
                myTmpTime = it.GetTime();
                if (myTmpTime <= myTime)
                {
                    continue;
                }
                if (nextTime == DateTime.MinValue)
                {
                    nextTime = myTmpPrevNextTime;
                    nextTime = myTmpTime;
                    continue;
                }
                if (myTmpTime < nextTime)
                {
                    nextTime = myTmpTime;
                }
                continue;
            }

            // If no iterator is past the old time, nextTime stays MinValue and the shared time
            // stays as it was.
            if (nextTime != DateTime.MinValue)
            {
                myTime = nextTime;
            }

            // Each iterator past the new shared time is decremented, so in the example B at 10:05
            // is decremented and A at 10:01 is not; true is returned even when no later time was
            // found.
            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }

                myTmpTime = it.GetTime();
                if (myTmpTime <= myTime)
                {
                    continue;
                }
                it.Decrement();
            }
            return true;
        }

        public virtual bool Decrement()
        {
            // Stays true only if every non-null iterator is strictly behind the shared time.
            bool allIteratorsBehind = true;

            // first see if iterators are still available {before current iterator time}
            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }
                myTmpTime = it.GetTime();
                if (myTmpTime < myTime)
                {
                    continue;
                }
                allIteratorsBehind = false;
                it.Decrement();
            }

            // When every iterator was already behind, only the iterators at head are decremented
            // instead.
            if (allIteratorsBehind)
            {
                // not left now new history may become available
                foreach (SimpleDateTimeIterator it in mySeriesIterators)
                {
                    if (it == null)
                    {
                        continue;
                    }
                    if (!it.AtHead)
                    {
                        continue;
                    }
                    it.Decrement();
                }
            }

            DateTime prevTime = DateTime.MinValue;

            // find previous time
            foreach (SimpleDateTimeIterator it in mySeriesIterators)
            {
                if (it == null)
                {
                    continue;
                }
                myTmpTime = it.GetTime();
                // Takes the latest time, among iterators not at head, that is at or before the
                // shared time, e.g. shared 10:05 with iterators at 10:01 and 10:03 gives 10:03.
                if (it.AtHead || myTmpTime > myTime)
                {
                    continue;
                }
                if (prevTime == DateTime.MinValue)
                {
                    prevTime = myTmpPrevNextTime;
                    prevTime = myTmpTime;
                    continue;
                }
                if (myTmpTime > prevTime)
                {
                    prevTime = myTmpTime;
                }
                continue;
            }
            // With no such time the shared time resets to MinValue, and the result is true only if
            // it was not MinValue already, so repeated calls at the start report false.
            if (prevTime == DateTime.MinValue)
            {
                bool returnValue = myTime != DateTime.MinValue;
                myTime = DateTime.MinValue;
                return returnValue;
            }

            myTime = prevTime;
            return true;
        }

        public virtual DateTime GetTime()
        {
            return myTime;
        }

        public virtual bool AtHead
        {
            get
            {
                // True only when every non-null iterator is at head; an empty or all-null set also
                // counts as at head.
                foreach (SimpleDateTimeIterator it in mySeriesIterators)
                {
                    if (it == null)
                    {
                        continue;
                    }
                    if (!it.AtHead)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Builds a new set typed by the base iterator that holds the same iterator objects, not
        /// copies of them.
        /// </summary>
        public static HashSet<SimpleDateTimeIterator> ToSimpleDateTimeIteratorSet<T>(HashSet<T> seriesIterators) where T : SimpleDateTimeIterator
        {
            HashSet<SimpleDateTimeIterator> iterSet = new HashSet<SimpleDateTimeIterator>();
            iterSet.UnionWith(seriesIterators.Select(x => (SimpleDateTimeIterator)x));
            return iterSet;
        }
    }
}
