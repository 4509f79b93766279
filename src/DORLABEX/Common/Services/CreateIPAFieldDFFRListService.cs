/*
 * Declares the node service for the ServiceType.CreateDefaultIPAFieldList request. Its
 * constructors pass that service type to the NodeSvcT base, and the second also passes the request
 * data and change callback.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class CreateIPAFieldDFFRListService : NodeSvcT<XLCreateDefaultIPAFieldListParams, XLCreateFileView, TScalarView<int>>
    {
        #region constructors
        public CreateIPAFieldDFFRListService() : base(new TSvcType(ServiceType.CreateDefaultIPAFieldList))
        { }

        public CreateIPAFieldDFFRListService(XLCreateDefaultIPAFieldListParams rqData, System.Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.CreateDefaultIPAFieldList), rqData, onChanged)
        { }
        #endregion
    }
}
