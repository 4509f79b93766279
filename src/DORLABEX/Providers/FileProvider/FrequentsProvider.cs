/*
 * Keeps a capped, case-insensitive table of string keys scored by how often they are used, read
 * and updated through the base file provider and exposed under the frequents service identifiers.
 * Update blends newly reported counts into the stored scores and re-sorts them by score, highest
 * first; Read turns a negative count into the configured maximum.
 */
using CU.ShMem;
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Comparers;
namespace DORLABEX.Providers.FileProvider
{
    public class FrequentsProvider : FileProvider<double>
    {
        public const int DEFAULT_PRIORITY = 1;
        private int getMaxFrequent() {

            CommonPluginSettings.CurrentSettings.LoadPluginSettings();
            return CommonPluginSettings.CurrentSettings.MaxFrequent;
        }
        /// <summary>
        /// Subscribes a handler whose only action is to remove itself on the first node creation,
        /// so it runs at most once.
        /// </summary>
        public FrequentsProvider()
        {
            ProviderNode.Instance.OnNodeCreated += Instance_OnNodeCreated;
        }

        private void Instance_OnNodeCreated(CU.ShMem.Node obj)
        {
            ProviderNode.Instance.OnNodeCreated -= Instance_OnNodeCreated;
        }

        /// <summary>
        /// Each update becomes 1 plus its value divided by the largest update plus one, then any
        /// stored score adds its integer part. E.g. updates x=3 and y=1 give max 4, so x=1.75 and
        /// y=1.25; a stored x of 5.6 then makes x 6.75.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, double>> Update(IEnumerable<KeyValuePair<string, double>> file, IEnumerable<KeyValuePair<string, double>> updates)
        {
            var priority = 1;
            var max = updates != null && updates.Any() ? updates.Max(it => it.Value) + 1 : 1;
            var offset = 1.0 / max;
            var dict = updates.
                                          Distinct(StringKeyValuePairEqualityComparer<double>.Instance).
                                          ToDictionary(it => it.Key, it => priority + offset * it.Value, System.StringComparer.OrdinalIgnoreCase);
            
            foreach (var it in file)
            {
                // Casting to long drops the stored fraction, so only whole counts carry over and
                // the fresh fractional score is added on top.
                if (dict.ContainsKey(it.Key)) dict[it.Key] += (long)it.Value;
                else dict[it.Key] = it.Value;
            }

            var ordered = dict.OrderByDescending(it => it.Value);
            if (dict.Count > MAX_CAPACITY) return ordered.Take(MAX_CAPACITY);
            return ordered;
        }

        protected override IEnumerable<KeyValuePair<string, double>> Read(string path, string startsWith, IEnumerable<KeyValuePair<string, double>> defaults, int count)
        {
           if (count < 0) // все
           {
               int maxcount = getMaxFrequent();
               return base.Read(path, startsWith, defaults, maxcount);
           }
            else
                return base.Read(path, startsWith, defaults, count);
        }

        [ServiceMethod(ServmitaVik.ReadFrequents)]
        public override ISMService ReadFile(NodeSvcLink svc) => base.ReadFile(svc);

        [ServiceMethod(ServmitaVik.UpdateFrequents)]
        public override ISMService UpdateFile(NodeSvcLink svc) => base.UpdateFile(svc);
    }
}
