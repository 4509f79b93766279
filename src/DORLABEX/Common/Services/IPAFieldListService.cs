/*
 * Declares the node service for ServiceType.IPAFieldList, whose reply is a flat list of TField
 * entries. Its constructors forward the service type and optional request data and callback to the
 * base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class IPAFieldListService : NodeSvcT<XLIPAFieldListParams, XLIPAFieldListParamsView, TFlatListView<TField, TFieldView>>
    {
        #region constructors
        public IPAFieldListService() : base(new TSvcType(ServiceType.IPAFieldList))
        { }

        public IPAFieldListService(XLIPAFieldListParams rqData, System.Action<INodeSvcT<XLIPAFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType(ServiceType.IPAFieldList), rqData, onChanged)
        { }
        #endregion
    }
}
