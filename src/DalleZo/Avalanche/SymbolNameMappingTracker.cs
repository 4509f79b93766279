/*
 * While started, collects each symbol mapping reported by SymbolName.SymbolNameMappedEvent into a
 * table keyed by the upper-cased, trimmed original name, with the decoded mapped name as value.
 * Start subscribes once however often it is called, Stop and Dispose unsubscribe, and the table
 * survives stopping until Clear.
 */
using System;
using System.Collections;
using System.Globalization;

namespace DalleZo.Avalanche
{
    public class SymbolNameMappingTracker : IDisposable
    {
        private bool myIsStarted = false;
        private Hashtable myMap = new Hashtable();

        public SymbolNameMappingTracker(bool start)
        {
            if (start) {
                Start(false);
            }
        }

        public void Dispose()
        {
             Stop();
        }

        public void Start(bool clear)
        {
              if (clear) {
                  Clear();
              }

              if (myIsStarted) {
                  return;
              }

              // The event is static, so a started tracker stays referenced until Stop.
              SymbolName.SymbolNameMappedEvent += new SymbolNameEventHandler(OnSymbolNameMapped);
              myIsStarted = true;
        }

        public void Stop()
        {
           if (!myIsStarted) {
              return;
           }

           // A new delegate for the same instance and method removes the earlier subscription,
           // since delegates compare by target and method.
           SymbolName.SymbolNameMappedEvent -= new SymbolNameEventHandler(OnSymbolNameMapped);
           myIsStarted = false;
        }

        public void Clear()
        {
           myMap.Clear();
        }

        public bool IsStarted
        {
           get { return myIsStarted; }
        }

        private void OnSymbolNameMapped(SymbolName symbolName)
        {
            // Because We are using a Hashtable, we need to make sure the equals is
            // case insensitive while the key is still case sensitive
            var key = (symbolName.Original.Trim()).ToUpper(CultureInfo.InvariantCulture);

            // The first mapping seen for a key wins; later ones for the same original are ignored.
            if (!myMap.ContainsKey(key)) {
                var value = symbolName.Decoded;
                myMap[key] = value;
            }
        }

        public Hashtable Map
        {
            get { return myMap; }
        }
    }
}
