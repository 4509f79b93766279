/*
 * Manages single-value data-point requests from Excel on top of BaseManager, loading defaults from
 * a JSON file and building one service per request. When producing a result matrix, it writes into
 * cell (0,0) instead of the sheet: the root formula string during real-time retrieval, or the
 * reply's value once it arrives. After writing a value for a snapshot request, it releases the
 * service. Otherwise both steps fall through to the base behaviour.
 */
using System;
using System.Collections.Generic;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.DataPoint;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using UI.Common;
using UI.Common.Data;

using XL.Common.Interfaces;

using ServiceType = DORLABEX.Base.DataPoint.DataPointSvc;
using XLDataPointParams = DORLABEX.Base.XLDataPointParams;
using XLDataPointParamsView = DORLABEX.Base.XLDataPointParamsView;
using XLDataPoint = XL.Services.DataPointXL;
using XlManagerType = UI.DataPoint.DataPoint;

namespace UI.Managers
{
    public class DataPointManager : BaseManager<XlManagerType, XL.Services.DataPointXL, DORLABEX.Base.XLDataPointParams, DORLABEX.Base.XLDataPointParamsView, CU.ShMem.TFlatListView<CU.ShMem.TVarRecord, CU.ShMem.TVarRecordView>>
    {
        public DataPointManager() : base("DataPointDefaultParams.json", FieldType.TimeSeries)
        {
        }

        /// <summary>
        /// Only keys that are present are applied. FormatNumbers sets UsePrecision, NudMinutes sets
        /// Minutes and DataType sets TimeRefType; a Date key sets Time to the current local time,
        /// ignoring the stored value.
        /// </summary>
        protected override void ReadDefaultParams(Dictionary<string, object> values, XLDataPointParams parameters)
        {
            object value;
            if (values.TryGetValue("Title", out value)) parameters.Title.Set(value);
            if (values.TryGetValue("Field", out value)) parameters.Field.Set(value);
            if (values.TryGetValue("Index", out value)) parameters.Index.Set(Convert.ToInt32(value));
            if (values.TryGetValue("Interval", out value)) parameters.Interval.Set((EAggregation)Convert.ToInt32(value));
            if (values.TryGetValue("FormatNumbers", out value)) parameters.UsePrecision.Set(value);
            if (values.TryGetValue("TimeType", out value)) parameters.TimeType.Set((EDPTimeType)Convert.ToInt32(value));
            if (values.TryGetValue("NudMinutes", out value)) parameters.Minutes.Set(Convert.ToInt32(value));
            if (values.TryGetValue("Fill", out value)) parameters.Fill.Set((EFill)Convert.ToInt32(value));
            if (values.TryGetValue("DataType", out value)) parameters.TimeRefType.Set((ETimeRefType)Convert.ToInt32(value));
            if (values.TryGetValue("Date", out value)) parameters.Time.Set(DateTime.Now);
        }

        protected override void DoBeforeRetrieveData()
        {
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        /// <summary>
        /// Every service change is forwarded to the base status handling.
        /// </summary>
        void svc_OnChanged(ServiceType src)
        {
            ServiceReplyStatusChanged();
        }

        /// <summary>
        /// Built from myRq rather than _params.
        /// </summary>
        protected override INodeSvc ConstructActiveService()
        {
            return new ServiceType(myRq, svc_OnChanged, null);
        }

        protected override void RetrieveRealTimeData() 
        {
            if (IsResultMatrix)
            {
                using (var contextFactory = new XL.Common.XLContextFactory())
                {
                    var xl = new XLDataPoint(contextFactory);
                    XLDataPointParamsView rqView = myRq.GetView();
                    string rootFormulaString = xl.GetRootFormulaString(rqView);
                    myResultMatrix.SetCell(0, 0, rootFormulaString);
                    myResultMatrix.SetDataCompleted();
                }
            }
            else
            {
                base.RetrieveRealTimeData();
            }
        }
        protected override void WriteExcelData(IList<IList<object>> dt = null, DateTime[] timeline = null) 
        {
            if (IsResultMatrix)
            {
                var value = _service.RpVarView.ToValueObject(false, false);
                myResultMatrix.SetCell(0, 0, value);
                myResultMatrix.SetDataCompleted();

                // Snapshot requests release the service once the value is written; other requests
                // keep it running.
                if (myRq.GetView().Base.IsSnapshot.Value)
                {
                    DeinitService();
                }
            }
            else
            {
                base.WriteExcelData(dt, timeline);
            }
        }

        /// <summary>
        /// The temporary manager is disposed once GetResultMatrix returns.
        /// </summary>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, DORLABEX.Base.XLDataPointParams rq, int toutMs)
        {
            using (DataPointManager manager = new DataPointManager())
            {
                return manager.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
            }
        }
    }
}
