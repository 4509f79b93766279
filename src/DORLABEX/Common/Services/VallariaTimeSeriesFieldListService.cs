/*
 * Lists time-series fields, returning a flat list of TField entries viewed through TFieldView.
 * Both constructors use service code 76.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesFieldListService : NodeSvcT<XLVallariaTimeSeriesFieldListParams, XLVallariaTimeSeriesFieldListParamsView, TFlatListView<TField, TFieldView>> {
        public VallariaTimeSeriesFieldListService()
            : base(new TSvcType((ushort)76))
        {}
        /// <summary>
        /// Passes the request parameters and the change callback along with code 76.
        /// </summary>
        public VallariaTimeSeriesFieldListService(XLVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType((ushort)76), rqData, onChanged)
        {}
    }
}
