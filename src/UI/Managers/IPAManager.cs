/*
 * Fetches bond analytics through a BaseManager subclass and writes the reply table to Excel. When
 * the service reply status changes, the reply matrix is copied cell by cell into nested lists,
 * with date-like strings marked as text, and the lists are passed to WriteToExcelAndCloseView.
 * Before retrieval the request view is queued for usage tracking. The static Execute runs one
 * manager against a TestResultRecord.
 */
using System.Collections.Generic;
using CU;
using CU.Core.Test;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Common;
using UI.BondAnalytics;
using UI.Common.Data;
using UI.Common.Services;
using XL.Services;

namespace UI.Managers
{
    public class IPAManager : BaseManager<UI.BondAnalytics.BondAnalytics, BondAnalyticsXL, XLIPATableParams, XLIPATableParamsView, TVarMatrixView>
    {
        public IPAManager() : base("BondAnalyticsDefaultParams.json", FieldType.BondAnalytics)
        {
        }

        /// <summary>
        /// Builds the rows in matrix order, with the row index outer and the column index inner. A
        /// 2 by 3 reply yields two lists of three objects each.
        /// </summary>
        protected override void ServiceReplyStatusChanged()
        {
            TVarMatrixView matrix = (_service as INodeSvcT<XLIPATableParamsView, TVarMatrixView>).RpView;
            IList<IList<object>> rows = new List<IList<object>>();
            for (uint rowIdx = 0; rowIdx < matrix.NRows; rowIdx++)
            {
                List<object> row = new List<object>();
                for (uint colIdx = 0; colIdx < matrix.NCols; colIdx++)
                {
                    object value = GetValueObject(matrix.Get(rowIdx, colIdx));
                    row.Add(value);
                }
                rows.Add(row);
            }
            WriteToExcelAndCloseView(rows, null);
        }
        private static object GetValueObject(TVarView varView)
        {
            object value = varView.ToValueObject(true, false);
            string strValue = value as string;
            // A leading apostrophe makes Excel store the cell as literal text, so a string that
            // parses as a date stays as the service sent it instead of being converted.
            if (strValue != null && isDateString(strValue))
            {
                // prepend any date string with an apostrophy
                return "'" + strValue;
            }
            return value;
        }

        private static bool isDateString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            StrReader strReader = new StrReader(s);
            IStrTokenReader dtParser = strReader.Date;
            // Uses the date token reader of StrReader, and a non-null read result counts as a
            // date. Null or empty input returns false before any parsing.
            if (dtParser.Read().NotNull)
            {
                return true;
            }
            return false;
        }

        protected override void DoAfterSuccessfullRead(XLIPATableParams parameters)
        {
        }

        protected override void ReadDefaultParams(Dictionary<string, object> values, XLIPATableParams parameters)
        {
            object val;
            // Only the Title key is read. When it is absent, the parameter keeps its current
            // value.
            if (values.TryGetValue("Title", out val))
            {
                parameters.Title.Set(val);
            }
        }

        protected override void DoBeforeRetrieveData()
        {
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        protected override void DoAfterWriteExcelData()
        {
        }

        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLIPATableParams rq, int toutMs)
        {
            using (IPAManager man = new IPAManager())
            {
                // TestResultRecord.Current points at the destination record only while
                // GetResultMatrix runs, and it is reset to null afterwards.
                TestResultRecord.Current = dstMatrix;
                bool result = man.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;
                return result;
            }
        }
    }
}
