/*
 * Caches one ergonomic name lookup per symbol string. The facet is asked only the first time a
 * string is fetched, and that lookup object is shared with every later caller. Lookups may start
 * as Downloading, so callers either poll the resolved state and long name or register a callback
 * for status changes.
 */
using System.Collections.Generic;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche
{
    public class ErgonomicNameManager
    {
        private SymbolInfoFacet facet;
        private Dictionary<string, ErgonomicName> ergonomicNames = new Dictionary<string, ErgonomicName>();

        public ErgonomicNameManager(SymbolInfoFacet facet)
        {
            this.facet = facet;
        }

        public bool IsResolved(string symbolName)
        {
            lock (ergonomicNames)
            {
                // Resolved means cached and no longer Downloading, so both Ok and Error count as
                // resolved.
                return ergonomicNames.ContainsKey(symbolName) && ergonomicNames[symbolName].StatusCode != StatusCode.Downloading;
            }
        }

        public SymbolName? GetSymbolName(string symbolName)
        {
            ErgonomicName ergonomicName;
            lock (ergonomicNames)
            {
                if (!ergonomicNames.TryGetValue(symbolName, out ergonomicName))
                    return null;
            }
            // Returns null for a string never fetched, and also for a lookup still downloading or
            // failed; only Ok yields a name.
            if (ergonomicName.StatusCode != StatusCode.Ok)
                return null;

            return new SymbolName(ergonomicName.LongName);
        }

        public void FetchErgonomicName(string symbolName, StatusChanged callback)
        {
            ErgonomicName ergonomicName;
            lock (ergonomicNames)
            {
                if (!ergonomicNames.ContainsKey(symbolName))
                {
                    ergonomicName = facet.GetErgonomicNameFor(new SymbolName(symbolName));
                    ergonomicNames[symbolName] = ergonomicName;
                }
                else
                {
                    ergonomicName = ergonomicNames[symbolName];
                }
                
            }
            // The callback is subscribed and also invoked at once when the lookup has already
            // settled, so a caller arriving late still gets a call without waiting for another
            // status change.
            ergonomicName.StatusChangedEvent += callback;
            if (ergonomicName.StatusCode != StatusCode.Downloading && callback != null)
                callback(ergonomicName);
        }

    }
}
