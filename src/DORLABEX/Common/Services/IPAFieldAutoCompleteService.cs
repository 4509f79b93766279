/*
 * Declares the node service for ServiceType.IPAFieldAutoComplete, whose reply is a
 * TFieldAutoCompleteView. Its constructors only forward the service type, and optionally the
 * request data and callback, to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class IPAFieldAutoCompleteService : NodeSvcT<XLIPAFieldAutoCompleteParams, XLIPAFieldAutoCompleteParamsView, TFieldAutoCompleteView>
    {
        #region constructors
        public IPAFieldAutoCompleteService() : base(new TSvcType(ServiceType.IPAFieldAutoComplete))
        { }

        public IPAFieldAutoCompleteService(XLIPAFieldAutoCompleteParams rqData, System.Action<INodeSvcT<XLIPAFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged)
            : base(new TSvcType(ServiceType.IPAFieldAutoComplete), rqData, onChanged)
        { }
        #endregion
    }
}
