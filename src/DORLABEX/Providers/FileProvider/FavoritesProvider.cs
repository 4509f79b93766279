/*
 * Keeps a usage tally of named entries. On update, the stored file and the incoming updates are
 * summed per key, ignoring case. The totals are ordered from highest down and cut to MAX_CAPACITY
 * before saving. Read and delete pass through to FileProvider<long>; create and exists are not
 * overridden here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU.ShMem;

using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;

namespace DORLABEX.Providers.FileProvider
{
    public class FavoritesProvider :
        FileProvider<long>
    {
        #region _

        public const int DEFAULT_VALUE = 1;

        protected override IEnumerable<KeyValuePair<string, long>> Update(IEnumerable<KeyValuePair<string, long>> file, IEnumerable<KeyValuePair<string, long>> updates)
        {
            // Stored entries are concatenated first, so when "Foo" and "foo" merge into one entry,
            // the stored spelling keeps the key.
            var counter = new Dictionary<string, long>(System.StringComparer.OrdinalIgnoreCase);

            foreach (var item in file.Concat(updates))
            {
                // Non-positive values count as DEFAULT_VALUE for both stored and incoming entries.
                // For example, an update {a: 0} against a stored a: 4 gives a: 5.
                var points = item.Value > 0 ? item.Value : DEFAULT_VALUE;

                if (counter.ContainsKey(item.Key))
                {
                    counter[item.Key] += points;
                }
                else
                {
                    counter[item.Key] = points;
                }
            }

            // Sorting by total before the Take keeps the highest-scoring keys when the cap is
            // exceeded.
            var result = counter.OrderByDescending(it => it.Value);

            return counter.Count > MAX_CAPACITY ? result.Take(MAX_CAPACITY) : result;
        }
        
        #endregion

        #region PS: c-tor

        #endregion

        #region ServiceRequests

        [ServiceMethod(AdmServiceId.FileProviderReadFavorites)]
        public override ISMService ReadFile(NodeSvcLink svc)
        {
            return base.ReadFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderUpdateFavorites)]
        public override ISMService UpdateFile(NodeSvcLink svc)
        {
            return base.UpdateFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderDeleteFavorites)]
        public override ISMService DeleteFile(NodeSvcLink svc)
        {
            return base.DeleteFile(svc);
        }

        #endregion
    }
}
