/*
 * Streams a subscribed table into a string matrix. Initialize starts with an empty 0 by 0 matrix
 * and OK status, then subscribes with Update as the callback; Update resizes the matrix to each
 * incoming block, copies the cells as strings and raises a status change. In snapshot mode the
 * link is disposed after the first filled update.
 */
namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.Common.Statuses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common.DLValues;
    using DORLABEX.Common.Processors;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenTableResponse : Response<CScreenTableRequest, ICScreenConnector, TVarMatrix>
    {
        internal CScreenTableResponse(CScreenTableRequest request, ICScreenConnector dp) : base(request, dp)
        { }

        #region Response Implementation

        protected override void Initialize(ICScreenConnector dp, out TVarMatrix? value, out DORLABEX.Core.IDLStatus status)
        {
            var sessionManager = dp.GetSessionManager();
            _valueLink?.Dispose();

            value = SMValueFactory.Instance.ConstructVarMatrix(0, 0);
            status = OKStatus.Instance;

            _valueLink = sessionManager.SubscribeTo(Request.WorkbookName, Request.Worksheet, Request.CellAddress, Request.UnderlyingFilter, Request.StrategyFilter, Request.Fields, Request.SortOrder, Request.IsSnapshot, Request.Precision, Update, true);
        }

        #region Private Members

        public bool Update(string workbook, string worksheet, string address, int numRows, int numColumns, int startRow, bool isSnapshot, object[,] values = null)
        {
            bool retValue;

            // A call without values leaves the matrix untouched and reports false.
            if (values == null)
                return false;

            // Marshals to the provider thread; the lambda stores the nested call's result in
            // retValue, which is then returned.
            if (ProviderNode.Instance.InvokeRequired)
            {
                retValue = false;
                ProviderNode.Instance.Invoke(new TCallback0.DCallback(() => { retValue = Update(workbook, worksheet, address, numRows, numColumns, startRow, isSnapshot, values); }));
                return retValue;
            }

            var nRows = values.GetLength(0);
            var nCols = values.GetLength(1);

            // Columns only grow, while rows grow or shrink to match: a 5 by 3 matrix receiving 3
            // by 4 values gains one column and loses rows 3 and 4, ending 3 by 4.
            if (Value.NCols < nCols)
                Value.AppendColumnRange((uint)nCols - Value.NCols);

            if (Value.NRows < nRows)
                Value.AppendRowRange((uint)nRows - Value.NRows);
            else
            if (Value.NRows > nRows)
                Value.DeleteRowRange((uint)nRows, (uint)(Value.NRows - nRows));

            // Only the incoming area is written, so after the matrix has grown wider, columns
            // beyond the new width keep their earlier contents; null cells become FlatHandle.Null.
            for (uint i = 0; i < nRows; i++)
                for (uint j = 0; j < nCols; j++)
                {
                    var cell = values[i, j];
                    Value.Set(i, j, cell != null ? FlatHandle.AllocString(cell.ToString()) :
                                           FlatHandle.Null);
                }

            if (Request.IsSnapshot)
            {
                // The field is cleared before disposal so Dispose will not dispose the link again.
                var swap = _valueLink;
                _valueLink = null;
                swap?.Dispose();
            }

            OnStatusChanged();
            return true;
        }

        #region Dispose Pattern Implementation

        private volatile IValueLink? _valueLink;
        private volatile bool _disposedValue;

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                    _valueLink?.Dispose();

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
        #endregion
    }
}
