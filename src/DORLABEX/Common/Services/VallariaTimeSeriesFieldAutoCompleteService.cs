/*
 * Requests time-series field auto-complete results, returning a dedicated TFieldAutoCompleteView
 * instead of a flat list. Both constructors use service code 75.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaTimeSeriesFieldAutoCompleteService : NodeSvcT<XLVallariaTimeSeriesFieldAutoCompleteParams, XLVallariaTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView> {
        public VallariaTimeSeriesFieldAutoCompleteService()
            : base(new TSvcType((ushort)75))
        {}
        /// <summary>
        /// Passes the request parameters and the change callback to the base with code 75.
        /// </summary>
        public VallariaTimeSeriesFieldAutoCompleteService(XLVallariaTimeSeriesFieldAutoCompleteParams rqData, Action<INodeSvcT<XLVallariaTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged)
            : base(new TSvcType((ushort)75), rqData, onChanged)
        {}
    }
}
