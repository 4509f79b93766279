/*
 * Requests time-series cells, returning a flat list of variable records with the same reply shape
 * as the table and column services. Both constructors use code 78.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesCellService : NodeSvcT<XLVallariaTimeSeriesCellParams, XLVallariaTimeSeriesCellParamsView, TFlatListView<TVarRecord, TVarRecordView>> {
        public VallariaTimeSeriesCellService()
            : base(new TSvcType((ushort)78))
        {}
        /// <summary>
        /// Passes the request parameters and the change callback along with code 78.
        /// </summary>
        public VallariaTimeSeriesCellService(XLVallariaTimeSeriesCellParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesCellParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged)
            : base(new TSvcType((ushort)78), rqData, onChanged)
        {}
    }
}
