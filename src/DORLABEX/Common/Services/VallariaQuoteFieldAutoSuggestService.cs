/*
 * Binds the Vallaria quote field auto-suggest service type to its request types and a reply that
 * is a flat list of fields. One constructor sets only the type; the other also passes request data
 * and a change callback to the base.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class VallariaQuoteFieldAutoSuggestService : NodeSvcT<XLVallariaQuoteFieldAutoSuggestParams, XLVallariaQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>
    {
        public VallariaQuoteFieldAutoSuggestService()
            : base((TSvcType)ESvcType.Quote_VallariaQuoteFieldAutoSuggest) { }

        public VallariaQuoteFieldAutoSuggestService(XLVallariaQuoteFieldAutoSuggestParams rqData, Action<INodeSvcT<XLVallariaQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base((TSvcType)ESvcType.Quote_VallariaQuoteFieldAutoSuggest, rqData, onChanged) { }
    }
}
