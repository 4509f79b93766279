/*
 * Keeps a table built from several recognition column requests. GetValue builds the table from the
 * responses, while UpdateValue rewrites the held Value in place with the newly merged rows, so
 * Value must already hold a record list.
 */
using System.Collections.Generic;
using System.Linq;

using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionTimeSeriesTableSvc : CompositeService
    {
        internal RecognitionTimeSeriesTableSvc(IEnumerable<RecognitionTimeSeriesColumnRequest> request, NodeSvcLink service, IClient<IRecognitionConnector>  provider)
            : base(request, service, provider)
        {
        }

        protected override IFlatObject GetValue(IList<IResponse> timeSeriesColumns)
        {
            // Each symbol comes from the response's own request, cast to the column request type;
            // a response of any other type makes the cast throw.
            return RecognitionTimeSeriesTable.CreateValue(timeSeriesColumns.Select(it => ((IResponse<RecognitionTimeSeriesColumnRequest, IRecognitionConnector>)it).Request).Select(it => it.Symbol), timeSeriesColumns);
        }

        protected override void UpdateValue(IList<IResponse> timeSeriesColumns)
        {
            TFlatList<TVarRecord, TVarRecordView> refValue = (TFlatList<TVarRecord, TVarRecordView>)Value;
            uint recordsCount = refValue.Count;
            uint count = 0;
            foreach (TVarRecord record in RecognitionTimeSeriesTable.GetRecordSet(timeSeriesColumns.Select(it => ((IResponse<RecognitionTimeSeriesColumnRequest, IRecognitionConnector>)it).Request).Select(it => it.Symbol), timeSeriesColumns))
            {
                // Rows are overwritten by index first and extras appended, then leftovers are
                // removed below. With 5 held rows and 3 new ones, rows 0 to 2 are replaced and 2
                // rows are removed from index 3.
                if (count < recordsCount)
                {
                    refValue.Replace(count, record);
                }
                else
                {
                    refValue.Append(record);
                }

                count++;
            }

            if (count < recordsCount)
            {
                refValue.RemoveRange(count, recordsCount - count);
            }
        }
    }
}
