/*
 * Keeps unit rates in one static dictionary keyed by symbol and unit of measure. Every read and
 * write runs under the same lock, so concurrent callers see a consistent map. Entries are only
 * added, never replaced or removed.
 */
using DalleZo.Avalanche.Forex;
using System.Collections.Generic;

namespace DalleZo.Avalanche.Utility
{
    public static class ScaleRateCache
    {
        private static object myPadlock = new object();
        private static Dictionary<string, IUnitRate> myCachedFactorsByKey = new Dictionary<string, IUnitRate>();

        public static IUnitRate GetScaleRate(string mySymbol, string myUnitOfMeasure)
        {
            lock (myPadlock)
            {
                var key = GetKey(mySymbol, myUnitOfMeasure);
                IUnitRate myscalefactor = null;
                if (myCachedFactorsByKey.TryGetValue(key, out myscalefactor))
                {
                    return myscalefactor;
                }
                // A miss returns null, which looks the same as a stored null rate;
                // ContainsScaleRate tells the two apart.
                return null;
            }
        }

        public static bool ContainsScaleRate(string mySymbol, string myUnitOfMeasure)
        {
            lock (myPadlock)
            {
                var key = GetKey(mySymbol, myUnitOfMeasure);
                return myCachedFactorsByKey.ContainsKey(key);
            }
        }

        public static void SetScaleRate(string mySymbol, string myUnitOfMeasure, IUnitRate scaleRate)
        {
            lock (myPadlock)
            {
                var key = GetKey(mySymbol, myUnitOfMeasure);
                // The first rate stored for a key wins, and later calls with the same pair change
                // nothing.
                if (!myCachedFactorsByKey.ContainsKey(key))
                {
                    myCachedFactorsByKey.Add(key, scaleRate);
                }
            }
        }

        private static string GetKey(string mySymbol, string myUnitOfMeasure)
        {
            // Example: symbol "ABC" with unit "kg" gives the key "ABC|kg". string.Format turns a
            // null part into empty text.
            return string.Format("{0}|{1}", mySymbol, myUnitOfMeasure);
        }


    }
}
