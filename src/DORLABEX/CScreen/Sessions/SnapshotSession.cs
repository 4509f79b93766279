/*
 * Writes each pushed batch straight to the sheet as values without storing the rows. Only a row
 * count is kept, raised by Add and lowered by Delete, so Session.Callback can still split pushed
 * rows into updates and inserts. NotifyExcel copies the pushed rows into a rectangular matrix and
 * writes it from the first changed row.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Sessions
{
    internal class SnapshotSession : Session, ISnapshotSession
    {
        private int _rowCount;
        public override int RowCount { get { return _rowCount; } }

        public SnapshotSession(string workbookName, string worksheet, string cellAddress,
            string[] fields, string[] underlyingFilter, string[] strategyFilter, int precision, int? sessionId, string creationString,
            WriteMatrixDelegate callback) : base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, true,
            creationString, callback)
        {
        }

        public override Session Initialize()
        {
            // The row count restarts at 0 on each initialization, so the next push is treated as a
            // full append.
            _rowCount = 0;
            return base.Initialize();
        }

        public override Session Initialize(int handle)
        {
            _rowCount = 0;
            return base.Initialize(handle);
        }

        public override void Add(System.Collections.Generic.IEnumerable<object[]> rows, int count)
        {
            _rowCount += count;
        }

        /// <summary>
        /// Nothing is stored, so updates need no work; the values reach the sheet through
        /// NotifyExcel.
        /// </summary>
        public override void Update(int startIndex, System.Collections.Generic.IEnumerable<object[]> rows)
        {
        }

        public override void Delete(int startIndex, int count)
        {
            _rowCount -= count;
        }

        public override void NotifyExcel(long updateIndex, long insertIndex, System.Collections.Generic.IEnumerable<object[]> rows, int length)
        {
            int numRows = length;
            int numCols = 0;

            // Null rows are skipped when measuring the width. A null row is left empty in the
            // copy loop below.
            foreach (var row in rows.Where(it => it != null))
                if (numCols < row.Length) numCols = row.Length;

            // Rows shorter than the widest one leave trailing nulls in the matrix.
            var matrix = new object[numRows, numCols];
            int idx = 0;
            foreach (var row in rows)
            {
                int idy = 0;
                if (row != null)
                    foreach (var h in row)
                        matrix[idx, idy++] = h;
                idx++;
            }

            // Unchanged indexes hold long.MaxValue, so the minimum is the first changed row. E.g.
            // an update-only push from row 3 gives updateIndex 3 and insertIndex MaxValue, so
            // startRow is 3. An append gives updateIndex MaxValue and insertIndex 0, so startRow
            // is 0.
            int startRow = (int)Math.Min(updateIndex, insertIndex);
            Trace.TraceInformation("WriteMatrix (workbookName: {0}; worksheet: {1}; cellAddress: {2}; numRows {3}; numColumns: {4}; startRow: {5}) is about to be called.", WorkbookName, Worksheet, CellAddress, numRows, numCols, startRow);
            bool result = WriteMatrix(WorkbookName, Worksheet, CellAddress, numRows, numCols, startRow, true, matrix);
            Trace.TraceInformation("WriteMatrix call has been executed [result: {0}].", result);
        }
    }
}
