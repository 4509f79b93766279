/*
 * Requests time-series field suggestions, returning a flat list of TField items with the same
 * reply shape as the field list services. Both constructors use code 74.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesFieldAutoSuggestService : NodeSvcT<XLVallariaTimeSeriesFieldAutoSuggestParams, XLVallariaTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> {
        public VallariaTimeSeriesFieldAutoSuggestService()
            : base(new TSvcType((ushort)74))
        {}
        /// <summary>
        /// Forwards the request data and the onChanged callback with code 74.
        /// </summary>
        public VallariaTimeSeriesFieldAutoSuggestService(XLVallariaTimeSeriesFieldAutoSuggestParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType((ushort)74), rqData, onChanged)
        {}
    }
}
