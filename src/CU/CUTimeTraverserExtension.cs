using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CU
{
    /// <summary>
    /// Extension methods that build enumeration and filtering on top of the four Find* searches and
    /// Accept of a traverser.
    /// </summary>
    public static class CUTimeTraverserExtension
    {
        /// <summary>
        /// Try to find minimum time that acceptable by time traverser
        /// </summary>
        /// <param name="src"></param>
        /// <param name="result"></param>
        /// <returns>true if found</returns>
        public static bool FindMin(this ICUTimeTraverser src, out DateTime result)
        {
            // DateTime.MinValue is passed so the traverser's own lower bound decides where the
            // search starts.
            return src.FindGE(DateTime.MinValue, out result);
        }

        /// <summary>
        ///  Try to find maximum time that acceptable by time traverser
        /// </summary>
        /// <param name="src"></param>
        /// <param name="result"></param>
        /// <returns>true if found</returns>
        public static bool FindMax(this ICUTimeTraverser src, out DateTime result)
        {
            return src.FindLE(DateTime.MaxValue, out result);
        }

        /// <summary>
        ///  Enumerate all times that acceptable by time traverser
        /// </summary>
        /// <param name="src"></param>
        /// <returns>enumerable collection of times</returns>
        public static IEnumerable<DateTime> Enumerate(this ICUTimeTraverser src)
        {
            DateTime dCur;

            // Each step asks FindGT for the next point strictly after the last one yielded, so the
            // order is ascending and no point repeats. If nothing is found the sequence is empty.
            if (src.FindMin(out dCur))
                do
                    yield return dCur;
                while (src.FindGT(dCur, out dCur));
        }

        /// <summary>
        /// Enumerate all times that acceptable by time traverser in reverse order
        /// </summary>
        /// <param name="src"></param>
        /// <returns>enumerable collection of times</returns>
        public static IEnumerable<DateTime> EnumerateReversed(this ICUTimeTraverser src)
        {
            DateTime dCur;

            // This mirrors Enumerate and walks down with FindLT from the largest accepted time.
            if (src.FindMax(out dCur))
                do
                    yield return dCur;
                while (src.FindLT(dCur, out dCur));
        }

        public static IEnumerable<DateTime> Enumerate(this ICUTimeTraverser src, bool reverse)
        {
            return reverse ? src.EnumerateReversed() : src.Enumerate();
        }

        public static DateTime[] ToArray(this ICUTimeTraverser src, bool reverse = false) => src.Enumerate(reverse).ToArray();

        public static List<DateTime> ToList(this ICUTimeTraverser src, bool reverse = false) => src.Enumerate(reverse).ToList();

        /// <summary>
        /// Lazy filter that keeps the input order and duplicates, and only yields items Accept
        /// approves. The input is read once, as the result is enumerated.
        /// </summary>
        public static IEnumerable<DateTime> Select(this ICUTimeTraverser src, IEnumerable<DateTime> input)
        {
            foreach (var cur in input)
                if (src.Accept(cur))
                    yield return cur;
        }

        /// <summary>
        /// This is the eager form of Select. The whole input is read before it returns.
        /// </summary>
        public static List<DateTime> SelectList(this ICUTimeTraverser src, IEnumerable<DateTime> input)
        {
            var res = new List<DateTime>();
            foreach (var cur in input)
                if (src.Accept(cur))
                    res.Add(cur);
            return res;
        }

        public static DateTime[] SelectArray(this ICUTimeTraverser src, IEnumerable<DateTime> input) => src.SelectList(input).ToArray();
    }
}
