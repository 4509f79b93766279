/*
 * Declares the node service for ServiceType.IPAFieldAutoSuggest, whose reply is a flat list of
 * TField entries. Its constructors only forward the service type, and optionally the request data
 * and change callback, to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class IPAFieldAutoSuggestService : NodeSvcT<XLIPAFieldAutoSuggestParams, XLIPAFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>
    {
        #region constructors
        public IPAFieldAutoSuggestService() : base(new TSvcType(ServiceType.IPAFieldAutoSuggest))
        { }

        public IPAFieldAutoSuggestService(XLIPAFieldAutoSuggestParams rqData, System.Action<INodeSvcT<XLIPAFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType(ServiceType.IPAFieldAutoSuggest), rqData, onChanged)
        { }
        #endregion
    }
}
