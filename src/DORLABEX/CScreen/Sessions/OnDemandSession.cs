/*
 * Keeps raw rows pushed to a subscribed session and writes the whole table to the sheet as one
 * snapshot, on demand rather than on every push. Each NotifyExcel records the lowest changed
 * indexes, and the first push after a subscription triggers a single Refresh. Refresh subscribes
 * when there is no handle yet. Otherwise it copies the table into a rectangular array under the
 * shared lock and passes it to WriteMatrix.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace DORLABEX.CScreen.Sessions
{
    internal class OnDemandSession : RTDSession<object>, ISnapshotSession
    {
        /// <summary>
        /// How long Refresh waits for the session lock before giving up with a warning instead of
        /// writing.
        /// </summary>
        public const int REFRESH_TIMEOUT = 500; //ms

        #region private Members

        /// <summary>
        /// Set by the first push after a subscription and cleared only when Refresh has to
        /// subscribe again, so each subscription writes automatically at most once.
        /// </summary>
        private volatile bool _isRefreshed;
        private readonly string[] _sortOrder;
        protected string[] SortOrder { get { return _sortOrder; } }

        /// <summary>
        /// Smallest update and insert positions seen so far. They start at long.MaxValue so the
        /// first push always lowers them, and they are used only in the refresh error trace.
        /// </summary>
        private long _updateIndex = long.MaxValue;
        private long _insertIndex = long.MaxValue;

        #endregion

        #region .Ctor

        public OnDemandSession(string workbookName, string worksheet, string cellAddress,
            string[] fields, string[] underlyingFilter, string[] strategyFilter, int precision, int? sessionId, string creationString,
            string[] sortOrder, WriteMatrixDelegate callback) :
            base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, callback)
        {
            _sortOrder = sortOrder;
        }

        #endregion

        #region syncronous methods

        /// <summary>
        /// Stores cells unchanged, so Table holds the raw pushed values.
        /// </summary>
        protected override object CreateObject(object arg)
        {
            return arg;
        }

        public override void NotifyExcel(long updateIndex, long insertIndex, System.Collections.Generic.IEnumerable<object[]> rows, int length)
        {
            // Each compare-exchange swaps only if the field still holds the value just read, so a
            // lower value written meanwhile by another thread is not overwritten.
            if (_updateIndex > updateIndex) System.Threading.Interlocked.CompareExchange(ref _updateIndex, updateIndex, _updateIndex);
            if (_insertIndex > insertIndex) System.Threading.Interlocked.CompareExchange(ref _insertIndex, insertIndex, _insertIndex);

            // Only the first push writes the sheet; later pushes just update the table through
            // Callback and wait for an explicit Refresh.
            if (!_isRefreshed)
            {
                _isRefreshed = true;
                Refresh();
            }
        }

        public override void Refresh()
        {
            // Without a handle there is nothing to copy, so this subscribes with the sort order
            // and clears the flag; the first push for the new subscription then calls back into
            // Refresh.
            if (!IsSubscribed())
            {
                _isRefreshed = false;
                SessionManager.Instance.SubscribeTo(this, _sortOrder);
                return;
            }

            // When reached from Callback this thread already holds the lock, and Monitor is
            // reentrant, so the wait only applies to calls from other threads.
            if (Monitor.TryEnter(SyncObj, REFRESH_TIMEOUT))
            {
                try
                {
                    int numRows = RowCount;
                    if (numRows > 0)
                    {
                        var table = Table;
                        // Width is the longest row, with null rows counting as 0; e.g. rows of 3
                        // and 5 values give 5 columns, and the shorter row leaves trailing nulls.
                        int numCols = table.Count > 0 ? table.Select(it => it != null ? it.Length : 0).Max() : 0;
                        var values = new object[numRows, numCols];

                        int idx = 0;
                        foreach (var row in table)
                        {
                            int idy = 0;
                            if (row != null)
                                foreach (var val in row)
                                    values[idx, idy++] = val;
                            // Stops copying once RowCount rows are filled, so the loop never
                            // writes past the array read earlier.
                            if (++idx >= numRows) break;
                        }

                        Trace.TraceInformation("WriteMatrix (workbookName: {0}; worksheet: {1}; cellAddress: {2}; numRows {3}; numColumns: {4}; startRow: {5}) is about to be called.", WorkbookName, Worksheet, CellAddress, numRows, numCols, 0);
                        bool result = WriteMatrix(WorkbookName, Worksheet, CellAddress, numRows, numCols, 0, true, values);
                        Trace.TraceInformation("WriteMatrix call has been executed [result: {0}].", result);
                    }
                    else
                    {
                        Trace.TraceInformation("WriteMatrix (workbookName: {0}; worksheet: {1}; cellAddress: {2}; numRows {3}; numColumns: {4}; startRow: {5}) is about to be called.", WorkbookName, Worksheet, CellAddress, 0, 0, -1);
                        // With no rows an empty matrix is still written. The width reported is the
                        // field count (or -1 without fields), while the array width is kept at 0
                        // or more.
                        int numCols = Fields?.Length ?? -1;
                        bool result = WriteMatrix(WorkbookName, Worksheet, CellAddress, 0, numCols, 0, true, new object[0, numCols > 0 ? numCols : 0]);
                        Trace.TraceInformation("WriteMatrix call has been executed [result: {0}].", result);
                    }
                    return;
                }
                catch (Exception e)
                {
                    Trace.TraceError("Unable to refresh excel (startIndex: {0}). Reason: {1}", Math.Min(_updateIndex, _insertIndex), e.Message, e);
                    return;
                }
                finally { Monitor.Exit(SyncObj); }
            }
            Trace.TraceWarning("Unable to refresh excel. Reason: Timeout ({0} ms) has expired.", REFRESH_TIMEOUT);
        }

        #endregion
    }
}
