/*
 * Exposes one shared, process-wide reference-counted cache of HistoricTimeRTDRecord objects
 * through a static Instance property.
 */
using System.Collections.Concurrent;

namespace DalleZo.Avalanche.HistoricRecord
{
    public class HistoricTimeRecordCache : RefCountedCache<HistoricTimeRTDRecord>
    {
        /// <summary>
        /// Private, so Instance is the only way to reach this cache.
        /// </summary>
        private HistoricTimeRecordCache() : base(true){}
        private static HistoricTimeRecordCache instance = new HistoricTimeRecordCache();
        public static HistoricTimeRecordCache Instance { get => instance; }
    }
}
