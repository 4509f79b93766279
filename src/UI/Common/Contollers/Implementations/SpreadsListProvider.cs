/*
 * Supplies the spread list for a "**ROOT" entry; GetSpreads returns a one-element array holding
 * the root it was given.
 */
using System;
using System.Threading.Tasks;

namespace UI.Common.Contollers.Implementations
{
    public class SpreadsListProvider
    {
        public event EventHandler SpreadsInfoReady;

        public async Task<string[]> GetSpreads(string root)
        {
            return new string[] { root };
        }

        private void FireSpreadsListReady()
        {
            SpreadsInfoReady?.Invoke(this, null);
        }
    }
}
