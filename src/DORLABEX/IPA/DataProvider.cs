/*
 * Hands out value links for symbol and field pairs through one shared instance. Single-cell
 * requests for the same symbol share one RTD proxy, keyed by the symbol's extended string with the
 * calculated flag forced to true. Field positions are loaded lazily from the session data source
 * and looked up by name, ignoring case. Calculated cells are also registered under "symbol.field",
 * so a non-calculated request can take a starting value from them before the shared proxy is
 * initialized. Refresh and Invalidate act on proxies by that same key, and InvalidateExpired
 * sweeps both maps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CU;
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    public class DataProvider : IDisposable
    {
        #region Singleton

        /// <summary>
        /// Created by the static initializer; construction does no data-source work because both
        /// field tables below are lazy.
        /// </summary>
        private static readonly DataProvider _instance = new DataProvider();

        public static DataProvider Instance => _instance;

        #endregion Singleton

        /// <summary>
        /// Full field list from the session data source, fetched on first use; the true flag makes
        /// the initialization thread-safe.
        /// </summary>
        private readonly Lazy<IIPAField[]> _allFields;
        /// <summary>
        /// Maps a field name to its position in _allFields, ignoring case; if two names differ only
        /// by case, the later index wins, e.g. "Bid" at 0 and "bid" at 3 give 3.
        /// </summary>
        private readonly Lazy<IDictionary<string, int>> _fieldIndices;

        /// <summary>
        /// One proxy per symbol string from ToIPAStringExtended(true), so calculated and
        /// non-calculated requests for one symbol share it.
        /// </summary>
        private readonly ConcurrentDictionary<string, RTDValueLinkProxy> _rtdLinks;
        /// <summary>
        /// Latest calculated cell link per "symbolString.fieldName"; non-calculated requests read
        /// it for a starting value.
        /// </summary>
        private readonly ConcurrentDictionary<string, RTDCellValueLink> _calculatedLinks;

        private DataProvider()
        {
            _rtdLinks = new ConcurrentDictionary<string, RTDValueLinkProxy>();
            _calculatedLinks = new ConcurrentDictionary<string, RTDCellValueLink>();
            _allFields = new Lazy<IIPAField[]>(() => SessionManager.Instance.DataSource.GetFields(), true);
            _fieldIndices = new Lazy<IDictionary<string, int>>(() =>
            {
                var result = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                var fs = _allFields.Value;
                for (var i = 0; i < fs.Length; i++)
                {
                    result[fs[i].Name] = i;
                }
                return result;
            }, true);
        }

        /// <summary>
        /// Builds a new link on every call; nothing is cached or counted here.
        /// </summary>
        public IValueLink GetSnapshotValue(IIPASymbol[] symbols, IIPAField[] fields, string creationString = null)
        {
            return new SnapshotValueLink(SessionManager.Instance.DataSource, creationString, symbols, fields);
        }

        public IValueLink GetRTDValue(IIPASymbol[] symbols, IIPAField[] fields, string creationString = null)
        {
            return new RTDValueLink(SessionManager.Instance.DataSource, creationString, symbols, fields);
        }

        /// <summary>
        /// Returns null when the field is null, its name is blank or the name is not in the field
        /// table. Otherwise every call adds one reference to the symbol's shared proxy.
        /// </summary>
        public IValueLink GetRTDValue(IIPASymbol symbol, IIPAField field)
        {
            if (!string.IsNullOrWhiteSpace(field?.Name) && _fieldIndices.Value.TryGetValue(field.Name, out var index))
            {
                // The key always uses true, whatever symbol.Calculate holds, so both kinds of
                // request meet on one proxy.
                var symbolString = symbol.ToIPAStringExtended(true);
                var rtdLink = _rtdLinks.GetOrAdd(symbolString, _ => new RTDValueLinkProxy());
                // Invalidate removes a proxy only while this counter is zero.
                rtdLink.IncrementReferenceCounter();

                if (symbol.Calculate)
                {
                    var link = new RTDCellValueLink(field, index, rtdLink, symbolString);
                    // TryInitializeFromRecord runs only when the proxy already holds a record; the
                    // proxy is started only if neither step yields a value.
                    if (!rtdLink.TryGetValue(out string[,] record) || !link.TryInitializeFromRecord(record))
                    {
                        if (!rtdLink.IsInitialized)
                        {
                            // The request covers every field, so one subscription serves every
                            // cell of the symbol; each cell finds its column through index.
                            rtdLink.Initialize(
                                GetRTDValue(new[] { symbol }, _allFields.Value, symbolString)
                            );
                        }
                    }

                    // Both factories return the new link, so a later request for the same cell
                    // replaces the earlier registration.
                    return _calculatedLinks.AddOrUpdate($"{symbolString}.{field.Name}", link, (key, oldValue) => link);
                }
                else
                {
                    var link = new RTDCellValueLink(field, index, rtdLink, symbolString);
                    // The seed is used only while the proxy has no data yet; the key is built the
                    // same way as symbolString.
                    if (!rtdLink.IsInitialized && _calculatedLinks.TryGetValue($"{symbol.ToIPAStringExtended(true)}.{field.Name}", out var calculatedOtherField))
                    {
                        link.TrySetValue(calculatedOtherField?.Value);
                    }
                    return link;
                }
            }

            return null;
        }

        /// <summary>
        /// Expects the extended calculated string used as the proxy key; it is parsed back into a
        /// symbol for the new request. Returns false for null or an unknown key and creates no
        /// proxy.
        /// </summary>
        public bool Refresh(string symbol)
        {
            if (symbol != null && _rtdLinks.TryGetValue(symbol, out var link))
            {
                // Re-initializes the proxy with a fresh request for all fields, even if it was
                // already initialized.
                link.Initialize(GetRTDValue(new[] { symbol.GetIPASymbol() }, _allFields.Value, symbol));
                return true;
            }

            return false;
        }

        public bool Refresh(IIPASymbol symbol)
        {
            // Uses the calculated form, the same key under which proxies are stored, so a symbol
            // with Calculate false finds the shared proxy.
            return Refresh(symbol?.ToIPAStringExtended(true));
        }

        public bool Invalidate(string symbol)
        {
            if (symbol != null && _rtdLinks.TryGetValue(symbol, out var link))
            {
                link.Invalidate();

                // After the removal, the counter is read again: if a request added a reference in
                // the meantime, the proxy must go back into the map.
                if (link.ReferenceCounter == 0 && _rtdLinks.TryRemove(symbol, out link) && link.ReferenceCounter > 0)
                {
                    // If another proxy was added under the key in the meantime, the removed one is
                    // attached to it and the newer one is kept.
                    _rtdLinks.AddOrUpdate(symbol, link, (_, oldValue) =>
                    {
                        oldValue.Attach(link);
                        return oldValue;
                    });
                }
                return true;
            }

            return false;
        }

        public bool Invalidate(IIPASymbol symbol)
        {
            // Uses the calculated form, the key under which proxies are stored, as Refresh does.
            return Invalidate(symbol?.ToIPAStringExtended(true));
        }

        /// <summary>
        /// Expired calculated cells are removed directly; expired proxies go through Invalidate, so
        /// a proxy that still has references stays. ConcurrentDictionary allows removal while it is
        /// being enumerated.
        /// </summary>
        public void InvalidateExpired(int now)
        {
            foreach (var cellLink in _calculatedLinks)
            {
                if (cellLink.Value.IsExpired(now))
                {
                    _calculatedLinks.TryRemove(cellLink.Key, out _);
                }
            }
            foreach (var rtdLink in _rtdLinks)
            {
                if (rtdLink.Value.IsExpired(now))
                {
                    Invalidate(rtdLink.Key);
                }
            }
        }

        #region IDisposed Support

        private bool _disposedValue;

        /// <summary>
        /// Only the first call does work: it clears the cell map and disposes and clears every
        /// proxy.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _calculatedLinks?.Clear();
                    if (_rtdLinks != null)
                    {
                        foreach (var it in _rtdLinks.Values)
                        {
                            it?.Dispose();
                        }
                        _rtdLinks.Clear();
                    }
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposed Support
    }
}
