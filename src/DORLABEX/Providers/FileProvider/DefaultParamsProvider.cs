/*
 * Exposes the generic file read, create, delete and exists requests for object-valued entries
 * under their own service ids. Each override calls straight through to FileProvider<object>, so
 * path resolution, JSON parsing and saving all happen in the base class.
 */
using CU.ShMem;

using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;

namespace DORLABEX.Providers.FileProvider
{
    public class DefaultParamsProvider :
        FileProvider<object>
    {
        #region _



        #endregion

        #region PS: c-tor



        #endregion

        #region ServiceRequests

        /// <summary>
        /// Only read, create, delete and exists are overridden here; UpdateFile is left as
        /// inherited.
        /// </summary>
        [ServiceMethod(AdmServiceId.FileProviderReadDefaultParams)]
        public override ISMService ReadFile(NodeSvcLink svc)
        {
            return base.ReadFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderCreateDefaultParams)]
        public override ISMService CreateFile(NodeSvcLink svc)
        {
            return base.CreateFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderDeleteDefaultParams)]
        public override ISMService DeleteFile(NodeSvcLink svc)
        {
            return base.DeleteFile(svc);
        }

        [ServiceMethod(AdmServiceId.FileProviderExistsDefaultParams)]
        public override ISMService ExistsFile(NodeSvcLink svc)
        {
            return base.ExistsFile(svc);
        }

        #endregion
    }
}
