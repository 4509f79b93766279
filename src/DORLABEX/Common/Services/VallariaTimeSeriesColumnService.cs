/*
 * Requests time-series columns, returning a flat list of TVarRecord items viewed through
 * TVarRecordView. Both constructors use service code 77.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesColumnService : NodeSvcT<XLVallariaTimeSeriesColumnParams, XLVallariaTimeSeriesColumnParamsView, TFlatListView<TVarRecord, TVarRecordView>> {
        public VallariaTimeSeriesColumnService()
            : base(new TSvcType((ushort)77))
        {}
        /// <summary>
        /// Forwards the request data and the onChanged callback with code 77.
        /// </summary>
        public VallariaTimeSeriesColumnService(XLVallariaTimeSeriesColumnParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesColumnParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged)
            : base(new TSvcType((ushort)77), rqData, onChanged)
        {}
    }
}
