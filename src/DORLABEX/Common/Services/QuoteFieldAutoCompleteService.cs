/*
 * Binds the quote field auto-complete service type to its request types and a field auto-complete
 * reply. One constructor sets only the type; the other also passes request data and a change
 * callback.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class QuoteFieldAutoCompleteService : NodeSvcT<XLQuoteFieldAutoCompleteParams, XLQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView>
    {
        public QuoteFieldAutoCompleteService()
            : base((TSvcType)ESvcType.Quote_QuoteFieldAutoComplete) { }

        public QuoteFieldAutoCompleteService(XLQuoteFieldAutoCompleteParams rqData, Action<INodeSvcT<XLQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteFieldAutoComplete, rqData, onChanged) { }
    }
}
