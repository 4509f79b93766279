/*
 * Process-wide lazy singleton cache that holds two case-insensitive keyed stores: sets of
 * expression values, and live formula value services. A recurring timer disposes services that
 * have gone unused. Keys join a base key and formula text with a pipe. Disposal stops the timer
 * and is re-run through ProviderNode.Instance when that node reports InvokeRequired.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Common.Processors;
using ExpressionEngine.Interfaces;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class Cache : IDisposable
    {
        readonly Dictionary<string, HashSet<IValue>> _expressionValues = new(System.StringComparer.OrdinalIgnoreCase);
        readonly NodeTimer _gcTimer;
        readonly ConcurrentDictionary<string, LiveFormulaValueSvc> _formulaValueSvcs = new(System.StringComparer.OrdinalIgnoreCase);

        public const int GC_PERIOD = 10_000;
        public const int IDLE_PERIOD = 5_000;
        public const string CACHE_KEY_SEPARATOR = "|";

        public static Cache Instance => _instance.Value;
        static readonly Lazy<Cache> _instance = new(() => new Cache(), true);

        Cache()
        {
            // Runs Clean every GC_PERIOD milliseconds (10 seconds) for the cache's lifetime.
            _gcTimer = NodeTimer.StartAutoReset(Clean, GC_PERIOD, false);
        }

        void Clean(NodeTimer source)
        {
            var tickCount = Environment.TickCount;
            foreach (var item in _formulaValueSvcs)
            {
                var svc = item.Value;
                // A service is disposed only when unreferenced and idle for at least IDLE_PERIOD
                // ms; e.g. IdleSince 1000 qualifies once the tick count reaches 6000.
                if (svc.RefCount == 0 && svc.IdleSince + IDLE_PERIOD <= tickCount)
                    svc.Dispose();
            }
        }

        /// <summary>
        /// E.g. ("A", " x+1 ") gives "A|x+1"; a null formula gives "A|".
        /// </summary>
        public static string CreateCacheKey(string key, string formula) => $"{key}{CACHE_KEY_SEPARATOR}{formula?.Trim()}";

        public void AddValue(string key, IValue value)
        {
            HashSet<IValue> values;
            // Creates the set on the first value for a key.
            if (!_expressionValues.ContainsKey(key))
                values = _expressionValues[key] = new();
            else
                values = _expressionValues[key];

            values.Add(value);
        }

        public bool TryGetValue(string key, out HashSet<IValue> values)
            => _expressionValues.TryGetValue(key, out values);

        public bool RemoveValue(string key, IValue value)
        {
            if (_expressionValues.TryGetValue(key, out var values) && values.Remove(value))
            {
                // Drops emptied sets so TryGetValue reports no entry rather than an empty set.
                if (values.Count == 0)
                    _expressionValues.Remove(key);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sorting by trimmed text makes the key independent of formula order, but the joined
        /// strings stay untrimmed: ["b ", "A"] under key k gives "k|A|b ".
        /// </summary>
        public static string CreateCacheKey(string key, IEnumerable<string> formulas)
            => $"{key}{CACHE_KEY_SEPARATOR}{string.Join(CACHE_KEY_SEPARATOR, formulas.OrderBy(it => it?.Trim(), System.StringComparer.OrdinalIgnoreCase))}";

        /// <summary>
        /// Replacing an existing entry disposes the service it held.
        /// </summary>
        public void AddFormulaValueSvc(string key, LiveFormulaValueSvc svc)
            => _formulaValueSvcs.AddOrUpdate(key, svc, (key, oldValue) =>
            {
                oldValue?.Dispose();
                return svc;
            });

        public bool TryGetFormulaValueSvc(string key, out LiveFormulaValueSvc svc)
            => _formulaValueSvcs.TryGetValue(key, out svc);

        public bool RemoveFormulaValueSvc(string key)
            => _formulaValueSvcs.TryRemove(key, out _);

        #region IDisposable Support

        volatile bool _isDisposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            // Repeats the whole call through the provider node instead of continuing on this
            // thread.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => Dispose(disposing));
                return;
            }

            _gcTimer?.Dispose();

            _isDisposed = true;
        }

        ~Cache()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
