/*
 * Declares the node service for ServiceType.IPATable, whose reply is a TVarMatrixView. Its
 * constructors forward the service type and optional request data to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class IPATableService : NodeSvcT<XLIPATableParams, XLIPATableParamsView, TVarMatrixView>
    {
        #region constructors
        public IPATableService() : base(new TSvcType(ServiceType.IPATable))
        { }

        public IPATableService(XLIPATableParams rqData, System.Action<INodeSvcT<XLIPATableParamsView, TVarMatrixView>> onChanged)
            : base(new TSvcType(ServiceType.IPATable), rqData, onChanged)
        { }
        #endregion
    }
}
