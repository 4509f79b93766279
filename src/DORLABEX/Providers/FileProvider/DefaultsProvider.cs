/*
 * Stores a capped list of named long values and fills in missing values when a file is created.
 * Create gives each non-positive value its 1-based position and stops after MAX_CAPACITY items.
 * The read, delete and exists requests pass straight through to FileProvider<long>.
 */
using System.Collections.Generic;

using CU.ShMem;

using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;

namespace DORLABEX.Providers.FileProvider
{
    public class DefaultsProvider :
        FileProvider<long>
    {
        #region _

        protected override IEnumerable<KeyValuePair<string, long>> Create(IEnumerable<KeyValuePair<string, long>> items)
        {
            var counter = 0;

            foreach (var item in items)
            {
                // The counter is incremented before the check, so items 1 to 1000 pass and the
                // 1001st ends the loop.
                if (++counter > MAX_CAPACITY)
                {
                    break;
                }

                // A positive value is kept, and zero or a negative value becomes the item's
                // position. For example, a=5, b=0 yields a=5, b=2. The iterator is lazy, so this
                // runs only when Save enumerates it.
                yield return item.Value > 0 ? item : new KeyValuePair<string, long>(item.Key, counter);
            }
        }
        
        #endregion

        #region PS: c-tor

        #endregion

        #region ServiceRequests

        [ServiceMethod(AdmServiceId.FileProviderReadDefaults)]
        public override ISMService ReadFile(NodeSvcLink svc)
        {
            return base.ReadFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderCreateDefaults)]
        public override ISMService CreateFile(NodeSvcLink svc)
        {
            return base.CreateFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderDeleteDefaults)]
        public override ISMService DeleteFile(NodeSvcLink svc)
        {
            return base.DeleteFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderExistsDefaults)]
        public override ISMService ExistsFile(NodeSvcLink svc)
        {
            return base.ExistsFile(svc);
        }

        #endregion
    }
}
