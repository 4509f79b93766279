/*
 * Request for one cell of an already open RTD session: Handle selects the session, Row and Column
 * the cell, and IsSnapshot decides whether the response reads the value once or keeps following
 * its changes.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenCellRequest : Request<ICScreenConnector>
    {
        public int Handle { get; }
        public int Row { get; }
        public int Column { get; }
        public bool IsSnapshot { get; }

        public CScreenCellRequest(int handle, int row, int column, bool isSnapshot)
        {
            Handle = handle;
            Row = row;
            Column = column;
            IsSnapshot = isSnapshot;
        }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenCellResponse(this, dp);
    }
}
