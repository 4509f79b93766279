/*
 * Declares the quote field list service, whose reply is a flat list of fields, plus a struct that
 * pairs that service's request view with a field-list view over the reply handle.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    /// <summary>
    /// Builds both views from the raw request and reply handles passed in.
    /// </summary>
    public struct TQuoteFieldListView
    {
        public TQuoteFieldListView(FlatHandle rqHandle, FlatHandle rpHandle)
        {
            RQ = new XLQuoteFieldListParamsView(rqHandle);
            RP = new TFlatListView<TField, TFieldView>(rpHandle);
        }

        public readonly XLQuoteFieldListParamsView RQ;
        public readonly TFlatListView<TField, TFieldView> RP;
    }

    public class QuoteFieldListService : NodeSvcT<XLQuoteFieldListParams, XLQuoteFieldListParamsView, TFlatListView<TField, TFieldView>>
    {
        public QuoteFieldListService()
            : base((TSvcType)ESvcType.Quote_QuoteFieldList) { }

        public QuoteFieldListService(XLQuoteFieldListParams rqData, Action<INodeSvcT<XLQuoteFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteFieldList, rqData, onChanged) { }
    }
}
