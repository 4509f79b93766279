/*
 * Keeps a session's rows as a list of typed cell arrays and mirrors the insert, update and delete
 * steps that Session.Callback decides on. The generic class turns each pushed value into a cell
 * through CreateObject. It tells WriteMatrix only the size and start row of a change, passing no
 * values. The non-generic class stores one value link per cell and changes the links in place, so
 * a delete clears them rather than removing rows. Both register with the container on Initialize
 * and unregister on Dispose.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Sessions
{
    internal abstract class RTDSession<T> : Session, IRTDSession<T>
    {
        private volatile bool _isDisposed;
        /// <summary>
        /// Turns one pushed value into a stored cell; called for every cell on add and update.
        /// </summary>
        protected abstract T CreateObject(object arg);

        #region private members

        private readonly List<T[]> _table = new List<T[]>();
        protected List<T[]> Table { get { return _table; } }

        #endregion

        #region public properties

        public override int RowCount { get { return _table.Count; } }
        /// <summary>
        /// An out-of-range row or column gives default(T) instead of throwing; e.g. asking for
        /// column 4 of a 3-value row returns default.
        /// </summary>
        public T this[int i, int j] { get { if (_table.Count > i) { var row = _table[i]; if (row.Length > j) return row[j]; } return default(T); } }
        #endregion

        #region .Ctor

        public RTDSession(string workbookName, string worksheet, string cellAddress,
            string[] fields, string[] underlyingFilter, string[] strategyFilter, int precision, int? sessionId, string creationString,
            WriteMatrixDelegate callback) :
            base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, false, creationString, callback)
        {
        }

        #endregion

        #region syncronous methods

        public override Session Initialize()
        {
            base.Initialize();
            RTDSessionContainer.Instance.Register(this);
            return this;
        }

        public override Session Initialize(int handle)
        {
            base.Initialize(handle);
            // Registered after the base has stored the handle, so the container sees the final
            // handle.
            RTDSessionContainer.Instance.Register(this);
            return this;
        }

        public override void Add(IEnumerable<object[]> rows, int count)
        {
            // Each row becomes its own array; the conversion runs when AddRange enumerates the
            // sequence.
            var items = rows.Select(row => row.Select(it => CreateObject(it)).ToArray());
            _table.AddRange(items);
        }

        public override void NotifyExcel(long updateIndex, long insertIndex, IEnumerable<object[]> rows, int length)
        {
            // Width is taken from the first pushed row only; with no rows, or a null sequence, it
            // is 0.
            int numCols = rows?.FirstOrDefault()?.Length ?? 0;
            Trace.TraceInformation("WriteMatrix (workbookName: {0}; worksheet: {1}; cellAddress: {2}; numRows {3}; numColumns: {4}; startRow: {5}) is about to be called.", WorkbookName, Worksheet, CellAddress, length, numCols, insertIndex);
            // The real-time write passes isSnapshot false and no values: only the row count, width
            // and start row are sent.
            bool result = WriteMatrix(WorkbookName, Worksheet, CellAddress, length, numCols, (int)insertIndex, false, null);
            Trace.TraceInformation("WriteMatrix call has been executed [result: {0}].", result);
        }

        public override void Update(int startIndex, IEnumerable<object[]> rows)
        {
            foreach (var row in rows)
            {
                // Rows are overwritten in place from startIndex on and the row count does not
                // change. Each stored row keeps its length, so only that many values are read from
                // the pushed row.
                var cols = _table[startIndex++];
                for (int i = 0; i < cols.Length; i++) cols[i] = CreateObject(row[i]);
            }
        }

        public override void Delete(int startIndex, int count)
        {
            _table.RemoveRange(startIndex, count);
        }

        /// <summary>
        /// Explicit interface implementations that only trace, so suspend and resume do nothing for
        /// these sessions.
        /// </summary>
        void IRTDSession.Suspend()
        {
            Trace.WriteLine($"{GetType()} does not support suspend action.");
        }

        void IRTDSession.Resume()
        {
            Trace.WriteLine($"{GetType()} does not support resume action.");
        }
        #endregion

        #region IDispose

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Unregisters only when a handle was set; the base Dispose then releases the
                    // sheet cell and the subscription.
                    if (IsInitialized)
                        RTDSessionContainer.Instance.Unegister(Handle, null);
                }
                _isDisposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }

    internal class RTDSession : RTDSession<IValueLink>
    {
        public RTDSession(string workbookName, string worksheet, string cellAddress,
            string[] fields, string[] underlyingFilter, string[] strategyFilter, int precision, int? sessionId, string creationString,
            WriteMatrixDelegate callback) :
            base(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, callback)
        {
        }

        /// <summary>
        /// Each cell is a value link built from the pushed value and the session's creation string.
        /// </summary>
        protected override IValueLink CreateObject(object arg)
        {
            return new ValueLink(arg, CreationString);
        }

        public override void Update(int startIndex, IEnumerable<object[]> rows)
        {
            foreach (var row in rows)
            {
                var cols = Table[startIndex++];
                // Existing link objects are kept and only their Value is set, so references to
                // them held elsewhere remain the same objects.
                for (int i = 0; i < cols.Length; i++) ((ValueLink)cols[i]).Value = row[i];
            }
        }

        public override void Delete(int startIndex, int count)
        {
            // Rows are not removed: every cell of the deleted rows gets a null Value, so RowCount
            // is unchanged after a delete.
            for (int i = 0; i < count; i++)
            {
                var cols = Table[startIndex++];
                for (int j = 0; j < cols.Length; j++) ((ValueLink)cols[j]).Value = null;
            }
        }
    }
}
