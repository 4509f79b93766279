/*
 * Fetches a quote record as a variable-record view. Both constructors use service code 71.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaQuoteRecordService : NodeSvcT<XLVallariaQuoteRecordParams, XLVallariaQuoteRecordParamsView, TVarRecordView> {
        public VallariaQuoteRecordService()
            : base(new TSvcType((ushort)71))
        {}
        /// <summary>
        /// Passes the request parameters and the change callback to the base with the same code,
        /// 71.
        /// </summary>
        public VallariaQuoteRecordService(XLVallariaQuoteRecordParams rqData, Action<INodeSvcT<XLVallariaQuoteRecordParamsView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)71), rqData, onChanged)
        {}
    }
}
