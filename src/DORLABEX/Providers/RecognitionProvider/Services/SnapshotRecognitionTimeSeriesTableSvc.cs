/*
 * Builds a table from several recognition column requests through SnapshotCompositeService. Its
 * only override turns the collected responses into one merged table value through
 * RecognitionTimeSeriesTable.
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
    internal class SnapshotRecognitionTimeSeriesTableSvc : SnapshotCompositeService
    {
        internal SnapshotRecognitionTimeSeriesTableSvc(IEnumerable<RecognitionTimeSeriesColumnRequest> request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        protected override IFlatObject GetValue(IList<IResponse> response)
        {
            // Each symbol is read from the response's own request, so the symbols stay in step
            // with the columns; a response of another type makes the cast throw.
            return RecognitionTimeSeriesTable.CreateValue(response.Select(it => ((IResponse<RecognitionTimeSeriesColumnRequest, IRecognitionConnector>)it).Request).Select(it => it.Symbol), response);
        }
    }
}
