/*
 * Requests a time-series table, returning a flat list of variable records viewed through
 * TVarRecordView. Both constructors use code 79.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesTableService : NodeSvcT<XLVallariaTimeSeriesTableParams, XLVallariaTimeSeriesTableParamsView, TFlatListView<TVarRecord, TVarRecordView>> {
        public VallariaTimeSeriesTableService()
            : base(new TSvcType((ushort)79))
        {}
        /// <summary>
        /// Forwards the request data and the onChanged callback to the base with code 79.
        /// </summary>
        public VallariaTimeSeriesTableService(XLVallariaTimeSeriesTableParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesTableParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged)
            : base(new TSvcType((ushort)79), rqData, onChanged)
        {}
    }
}
