/*
 * Accumulates time spent between named marks, grouped by tag. Profiler.Get hands out one shared
 * instance per tag, creating it on first request. A SectionProfiler fetches that instance and
 * starts timing. Each Mark charges the time since the previous mark to that earlier mark's name,
 * and disposing the SectionProfiler adds a closing "Last" mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonUtility
{
    public class Profiler
    {
        private static Dictionary<string, Profiler> profilers = new Dictionary<string, Profiler>();

        private Profiler()
        {

        }

        /// <summary>
        /// Both are keyed by mark name: the total DateTime ticks from that mark to the next one,
        /// and how many such intervals were counted.
        /// </summary>
        private Dictionary<string, long> intervalDurations = new Dictionary<string, long>();
        private Dictionary<string, long> iterations = new Dictionary<string, long>();
        
        public static Profiler Get(string tag)
        {
            if (!profilers.ContainsKey(tag))
            {
                profilers[tag] = new Profiler();
            }

            return profilers[tag];
        }

        string lastMark;
        long timestamp;

        /// <summary>
        /// This resets the start time but keeps lastMark, so on a reused tag the first Mark of a
        /// new section charges its interval to "Last".
        /// </summary>
        internal void MarkFirst()
        {
            timestamp = DateTime.Now.Ticks;
        }

        internal void Mark(string markName)
        {
            long timestamp = DateTime.Now.Ticks;

            // The very first mark only starts an interval. For example, MarkFirst at tick 100 and
            // Mark("A") at 150 record nothing; Mark("B") at 400 then adds 250 to A and counts one
            // iteration.
            if (!String.IsNullOrEmpty(lastMark))
            {
                if (!intervalDurations.ContainsKey(lastMark))
                {
                    intervalDurations[lastMark] = 0;
                    iterations[lastMark] = 0;
                }

                intervalDurations[lastMark] += (timestamp - this.timestamp);

                iterations[lastMark]++;
            }

            this.timestamp = timestamp;

            lastMark = markName;
        }


        internal void Dump()
        {
            long totalTime = intervalDurations.Values.Sum();

            foreach (string mark in intervalDurations.Keys)
            {
                double percentage = (double)intervalDurations[mark] / totalTime;
            }

        }

        public static void Dump(string tag)
        {
            profilers[tag].Dump();
        }
    }

    public class SectionProfiler : IDisposable
    {
        Profiler profiler;
        string tag;

        public SectionProfiler(string tag)
        {
            this.tag = tag;
            this.profiler = Profiler.Get(tag);
            profiler.MarkFirst();
        }

        public void Mark(string markName)
        {
            profiler.Mark(markName);
        }

        public void Dispose()
        {
            profiler.Mark("Last");
        }

        public void Dump()
        {
            Profiler.Dump(tag);
        }
    }
}
