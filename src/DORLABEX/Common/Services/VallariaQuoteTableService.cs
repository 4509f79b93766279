/*
 * Requests a quote table, returning a flat list of TVarRecord rows viewed through TVarRecordView.
 * Both constructors use service code 73.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaQuoteTableService : NodeSvcT<XLVallariaQuoteTableParams, XLVallariaQuoteTableParamsView, TFlatListView<TVarRecord, TVarRecordView>> {
        public VallariaQuoteTableService()
            : base(new TSvcType((ushort)73))
        {}
        /// <summary>
        /// Forwards the request data and the onChanged callback with code 73.
        /// </summary>
        public VallariaQuoteTableService(XLVallariaQuoteTableParams rqData, Action<INodeSvcT<XLVallariaQuoteTableParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged)
            : base(new TSvcType((ushort)73), rqData, onChanged)
        {}
    }
}
