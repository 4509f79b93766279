/*
 * Keeps a capped, case-insensitive list of recently used keys with the latest updates first, and
 * reads it back limited by the configured recent maximum.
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
    public class RecentsProvider : FileProvider<long>
    {
        /// <summary>
        /// Updates keep their own values, while stored keys not among them get -1, -2 and so on in
        /// file order. They therefore follow any update with a nonnegative value and keep their old
        /// relative order. E.g. file [a, b, c] with update b=10 yields b, a, c.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, long>> Update(IEnumerable<KeyValuePair<string, long>> file, IEnumerable<KeyValuePair<string, long>> updates)
        {
            var dict = updates.
                       Distinct(StringKeyValuePairEqualityComparer<long>.Instance).
                       ToDictionary(it => it.Key, it => it.Value, System.StringComparer.OrdinalIgnoreCase);
            var val = 0L;
            foreach (var it in file)
            {
                if (!dict.ContainsKey(it.Key)) dict[it.Key] = --val; //важно!
            }

            var ordered = dict.OrderByDescending(it => it.Value);
            if (dict.Count > MAX_CAPACITY) return ordered.Take(MAX_CAPACITY);
            return ordered;
        }

        /// <summary>
        /// The requested count is ignored: settings are reloaded and MaxRecent is used on every
        /// read.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, long>> Read(string path, string startsWith, IEnumerable<KeyValuePair<string, long>> defaults, int count)
        {
   
                 CommonPluginSettings.CurrentSettings.LoadPluginSettings();
            int maxcount=CommonPluginSettings.CurrentSettings.MaxRecent;
            return base.Read(path, startsWith, defaults, maxcount);
        }

        [ServiceMethod(ServmitaVik.ReadRecents)]
        public override ISMService ReadFile(NodeSvcLink svc) => base.ReadFile(svc);

        [ServiceMethod(ServmitaVik.UpdateRecents)]
        public override ISMService UpdateFile(NodeSvcLink svc) => base.UpdateFile(svc);
    }
}
