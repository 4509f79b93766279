/*
 * Holds a list of symbol strings that starts empty; only the reference is read-only, so callers
 * can add to the list.
 */
using System.Collections.Generic;

namespace JaltaZa.Implementation.ForwardCurves
{
    public class FCNodeStatistics
    {
        public FCNodeStatistics()
        {
            AllSymbols = new List<string>();
        }

        public List<string> AllSymbols { get; private set; }
    }
}
