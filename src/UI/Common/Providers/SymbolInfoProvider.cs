using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UI.Common.Services;

namespace UI.Common.Providers
{
    /// <summary>
    /// Symbol descriptions for the views: a request gets a handle, and SymbolInfoReady brings the
    /// handle back with the symbols whose descriptions have arrived (read them with
    /// GetSymbolDescription). The descriptions come from CommonUIDataService's cache and service.
    /// </summary>
    public class SymbolInfoProvider
    {
        private static readonly Lazy<SymbolInfoProvider> instance = new Lazy<SymbolInfoProvider>(() => new SymbolInfoProvider());
        private long lastHandle;

        public static SymbolInfoProvider Instance => instance.Value;

        public event Action<long, HashSet<string>> SymbolInfoReady;

        public string GetSymbolDescription(string symbol)
        {
            return CommonUIDataService.Instance.GetSymbolDescription(symbol);
        }

        public long SearchSymbolDescription(string symbol)
        {
            return SearchSymbolDescription(new List<string> { symbol });
        }

        public long SearchSymbolDescription(List<string> listOfSymbols)
        {
            long handle = Interlocked.Increment(ref lastHandle);
            var pending = new HashSet<string>(listOfSymbols.Where(s => !string.IsNullOrWhiteSpace(s)));
            var received = new HashSet<string>();
            if (pending.Count == 0)
            {
                SymbolInfoReady?.Invoke(handle, received);
                return handle;
            }
            int remaining = pending.Count;
            foreach (string symbol in pending)
            {
                CommonUIDataService.Instance.GetSymbolDescription(symbol, (name, description) =>
                {
                    lock (received)
                    {
                        received.Add(name);
                    }
                    if (Interlocked.Decrement(ref remaining) == 0)
                        SymbolInfoReady?.Invoke(handle, received);
                });
            }
            return handle;
        }
    }
}
