/*
 * Merges several time series into one sequence of times in ascending order, keeping each child
 * iterator as close to the composite's current time as the stepping rules allow. The constructor
 * starts at the latest of the children's initial times. Increment pushes every child strictly past
 * the current time and takes the earliest result. Decrement pulls every child strictly before it
 * and takes the latest result. A child reporting DateTime.MinValue stops a step early, leaving the
 * composite time unchanged.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts {
	/**
	 * <summary>
     * A composite of time iterators that assembles them in time order. Each of the 
     * underlying TimeIterator iterators is moved along until it passes the current 
     * time of the composite.
     * </summary>
	 */
    public class CompositeTimeIterator : TimeIterator
    {
        /// <summary>
        /// The child series this composite walks in step; the array is held as given, not copied.
        /// </summary>
        private readonly TimeIterator[] myIterators;
        private DateTime myTime;
        /// <summary>
        /// Indexes of children that IsRelevant rejects, rebuilt from scratch by each adjust method.
        /// </summary>
        private HashSet<int?> myNonRelevantIndexes = new HashSet<int?>();

        /// <summary>
        /// A null array fails at the first Length read, and an empty array fails at iterators[0].
        /// </summary>
        public CompositeTimeIterator(TimeIterator[] iterators)
        {
            myIterators = iterators;
            AdjustGaplessRelevantIteratorsMax();
            DateTime time = default(DateTime);
            myTime = iterators[0].GetTime();
            for (int i = 1; i < myIterators.Length; i++)
            {
                time = myIterators[i].GetTime();
                if (time > myTime)
                {
                    myTime = time;
                }
            }
        }

        internal bool IsRelevant(TimeIterator it)
        {
            return true;
        }

        /// <summary>
        /// Example: A {1,4,7}, B {3,6}. Starting at 3, A moves to 4 and B to 6, so the time becomes
        /// 4. The next call moves A to 7, B stays at 6, and the time becomes 6.
        /// </summary>
        public virtual void Increment()
        {
            DateTime time = default(DateTime);
            for (int i = 0; i < myIterators.Length; i++)
            {
                time = myIterators[i].GetTime();
                if (time == DateTime.MinValue)
                {
                    // A child at MinValue ends the call with myTime unchanged. Children before it
                    // in the array may already have been advanced.
                    return;
                }
                while (time <= myTime)
                {
                    myIterators[i].Increment();
                    time = myIterators[i].GetTime();
                    if (time == DateTime.MinValue)
                    {
                        return;
                    }
                }
            }
            AdjustGaplessRelevantIteratorsMin();
            // The earliest child time is the next step, so no time from any child is skipped.
            myTime = myIterators[0].GetTime();
            for (int i = 1; i < myIterators.Length; i++)
            {
                time = myIterators[i].GetTime();
                if (time < myTime)
                {
                    myTime = time;
                }
            }
        }

        /// <summary>
        /// Mirrors Increment. Each child is stepped back until it is strictly earlier than the
        /// current time, then the latest child time becomes the new time. MinValue is checked only
        /// before a child's first step back, not inside the loop.
        /// </summary>
        public virtual void Decrement()
        {
            DateTime time = default(DateTime);
            for (int i = 0; i < myIterators.Length; i++)
            {
                time = myIterators[i].GetTime();
                if (time == DateTime.MinValue)
                {
                    return;
                }
                while (time >= myTime)
                {
                    myIterators[i].Decrement();
                    time = myIterators[i].GetTime();
                }
            }
            AdjustGaplessRelevantIteratorsMax();
            myTime = myIterators[0].GetTime();
            for (int i = 1; i < myIterators.Length; i++)
            {
                time = myIterators[i].GetTime();
                if (time > myTime)
                {
                    myTime = time;
                }
            }
        }

        public virtual DateTime GetTime()
        {
            return myTime;
        }

        public virtual TimeIterator MakeCopy()
        {
            TimeIterator[] iteratorsCopy = new TimeIterator[myIterators.Length];
            for (int i = 0; i < myIterators.Length; i++)
            {
                // Each series is copied, so the copy moves independently. Its constructor takes
                // the maximum time again, so the copy is given the original's current time.
                iteratorsCopy[i] = myIterators[i].MakeCopy();
            }
            CompositeTimeIterator copy = new CompositeTimeIterator(iteratorsCopy);
            copy.myTime = myTime;
            return copy;
        }

        /// <summary>
        /// Finds the earliest time among relevant children. It then steps each rejected child
        /// forward until it reaches that time or becomes relevant. When no child counts as
        /// relevant, min stays MaxValue and nothing moves.
        /// </summary>
        private void AdjustGaplessRelevantIteratorsMin()
        {
            DateTime min = DateTime.MaxValue;
            DateTime time = default(DateTime);
            myNonRelevantIndexes.Clear();
            for (int i = 0; i < myIterators.Length; i++)
            {
                if (IsRelevant(myIterators[i]))
                {
                    time = myIterators[i].GetTime();
                    if (time < min)
                    {
                        min = time;
                    }
                }
                else
                {
                    myNonRelevantIndexes.Add(i);
                }
            }
            if (min < DateTime.MaxValue)
            {
                foreach (int? i in myNonRelevantIndexes)
                {
                    int ival = i.Value;
                    for (time = myIterators[ival].GetTime(); time < min && !IsRelevant(myIterators[ival]); time = myIterators[ival].GetTime())
                    {
                        myIterators[ival].Increment();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the Min version. Rejected children are stepped back to at most the latest
        /// relevant time, and nothing moves when max stays MinValue.
        /// </summary>
        private void AdjustGaplessRelevantIteratorsMax()
        {
            DateTime max = DateTime.MinValue;
            DateTime time = default(DateTime);
            myNonRelevantIndexes.Clear();
            for (int i = 0; i < myIterators.Length; i++)
            {
                if (IsRelevant(myIterators[i]))
                {
                    time = myIterators[i].GetTime();
                    if (time > max)
                    {
                        max = time;
                    }
                }
                else
                {
                    myNonRelevantIndexes.Add(i);
                }
            }
            if (max > DateTime.MinValue)
            {
                foreach (int? i in myNonRelevantIndexes)
                {
                    int ival = i.Value;
                    for (time = myIterators[ival].GetTime(); time > max && !IsRelevant(myIterators[ival]); time = myIterators[ival].GetTime())
                    {
                        myIterators[ival].Decrement();
                    }
                }
            }
        }
    }
}
