/*
 * Exposes the base file read and update behaviour for object-valued entries under the profiler
 * service identifiers, adding no logic of its own.
 */
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
namespace DORLABEX.Providers.FileProvider
{
    public class ProfilerProvider : FileProvider<object>
    { 
        [ServiceMethod(ServmitaVik.ReadProfiler)]
        public override ISMService ReadFile(NodeSvcLink svc) => base.ReadFile(svc);

        [ServiceMethod(ServmitaVik.UpdateProfiler)]
        public override ISMService UpdateFile(NodeSvcLink svc) => base.UpdateFile(svc);
    }
}
