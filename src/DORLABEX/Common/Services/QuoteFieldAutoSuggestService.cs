/*
 * Binds the quote field auto-suggest service type to its request types and a reply that is a flat
 * list of fields. One constructor sets only the type; the other also passes request data and a
 * change callback.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class QuoteFieldAutoSuggestService : NodeSvcT<XLQuoteFieldAutoSuggestParams, XLQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>
    {
        public QuoteFieldAutoSuggestService()
            : base((TSvcType)ESvcType.Quote_QuoteFieldAutoSuggest) { }

        public QuoteFieldAutoSuggestService(XLQuoteFieldAutoSuggestParams rqData, Action<INodeSvcT<XLQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteFieldAutoSuggest, rqData, onChanged) { }
    }
}
