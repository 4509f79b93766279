/*
 * Binds the Vallaria quote field auto-complete service type to its request types and a field
 * auto-complete reply. One constructor sets only the type; the other also passes request data and
 * a change callback to the base.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class VallariaQuoteFieldAutoCompleteService : NodeSvcT<XLVallariaQuoteFieldAutoCompleteParams, XLVallariaQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView>
    {
        public VallariaQuoteFieldAutoCompleteService()
            : base((TSvcType)ESvcType.Quote_VallariaQuoteFieldAutoComplete) { }

        public VallariaQuoteFieldAutoCompleteService(XLVallariaQuoteFieldAutoCompleteParams rqData, Action<INodeSvcT<XLVallariaQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged)
            : base((TSvcType)ESvcType.Quote_VallariaQuoteFieldAutoComplete, rqData, onChanged) { }
    }
}
