/*
 * Binds the quote field tree service type to its request types and a reply that is a flat list of
 * tree entries. One constructor sets only the type; the other also passes request data and a
 * change callback.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class QuoteFieldTreeService : NodeSvcT<XLQuoteFieldTreeParams, XLQuoteFieldTreeParamsView, TFlatListView<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK>>
    {
        public QuoteFieldTreeService()
            : base((TSvcType)ESvcType.Quote_QuoteFieldTree) { }

        public QuoteFieldTreeService(XLQuoteFieldTreeParams rqData, Action<INodeSvcT<XLQuoteFieldTreeParamsView, TFlatListView<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK>>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteFieldTree, rqData, onChanged) { }
    }
}
