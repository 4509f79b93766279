/*
 * Supplies futures contract counts per root. The count GetFutures returns caps forward and spread
 * ranges in the controller, and GetCountForRoot reads per-root counts from myResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace UI.Common.Contollers.Implementations
{
    public class FutureslInfoProvider
    {
        public event EventHandler FutureslInfoReady;

        public async Task<int> GetFutures(System.Collections.Generic.List<string> futureRoots)
        {
            int myMaxCount = 0;

            return myMaxCount;
        }

        private void FireFuturesInfoReady()
        {
            FutureslInfoReady?.Invoke(this, null);
        }

        /// <summary>
        /// Returns the stored count for the root, or -1 when the root has no entry.
        /// </summary>
        public int GetCountForRoot(string root)
        {
            int res = -1;

            if (myResult.TryGetValue(root, out res))
            {
                return res;
            }
           
            return -1;
        }

        Dictionary<string, int> myResult = new Dictionary<string, int>();
    }
}
