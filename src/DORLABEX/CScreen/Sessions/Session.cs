/*
 * Base of every matrix session. It holds the target cell, the field and filter settings and the
 * write callback. Callback runs under the session lock and compares the pushed rows from
 * startIndex with the stored row count. It then calls the abstract Add, Update and Delete steps
 * before NotifyExcel writes the sheet. The subscription handle lives in the inherited Value, so a
 * null Value means not subscribed, and SessionFactory picks the concrete class from the snapshot
 * and demand flags.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DORLABEX.CScreen.Sessions
{
    /// <summary>
    /// Write request sent to the sheet; real-time sessions pass null snapshotValues with isSnapshot
    /// false, snapshot sessions pass a filled matrix.
    /// </summary>
    public delegate bool WriteMatrixDelegate(string workbook, string worksheet, string address, int numRows, int numColumns, int startRow, bool isSnapshot, object[,] snapshotValues = null);

    internal abstract class Session : ValueLink, IListener
    {
        private volatile WriteMatrixDelegate _writeMatrix;
        /// <summary>
        /// The custom accessors add to and remove from the same field that the constructor seeds
        /// with the callback.
        /// </summary>
        public event WriteMatrixDelegate OnUpdated { add { _writeMatrix += value; } remove { _writeMatrix -= value; } }

        private readonly ExcelContainer.ExcelCell _excel;

        private readonly string[] _fields;
        private readonly string[] _underlyingFilter;
        private readonly string[] _strategyFilter;
        private readonly int _precision;

        private volatile bool _isDisposed;
        /// <summary>
        /// Lock shared by Callback and OnDemandSession.Refresh, so a refresh never copies a table
        /// in the middle of an update.
        /// </summary>
        private readonly object _syncObj = new object();
        protected object SyncObj { get { return _syncObj; } }

        #region syncronous methods

        public string WorkbookName { get { return _excel.WorkbookName; } }
        public string Worksheet { get { return _excel.Worksheet; } }
        public string CellAddress { get { return _excel.CellAddress; } }

        public string[] Fields { get { return _fields; } }
        public string[] UnderlyingFilter { get { return _underlyingFilter; } }
        public string[] StrategyFilter { get { return _strategyFilter; } }

        public int Precision { get { return _precision; } }

        /// <summary>
        /// Same test as IsSubscribed: a handle stored in Value means the session has been given a
        /// handle.
        /// </summary>
        public bool IsInitialized { get { return Value != null; } }
        #endregion

        #region .Ctor

        public Session(string workbookName, string worksheet, string cellAddress,
           string[] fields, string[] underlyingFilter, string[] strategyFilter, int precision, int? sessionId, bool isSnapshot, string creationString,
            WriteMatrixDelegate callback) : base(sessionId, creationString)
        {
            // A null callback becomes one that returns false, so WriteMatrix never has to be
            // checked for null.
            _writeMatrix = callback ?? new WriteMatrixDelegate((wbk, wst, addr, nr, nc, sr, snp, vls) => false);

            _fields = fields;
            _underlyingFilter = underlyingFilter;
            _strategyFilter = strategyFilter;
            _precision = precision;

            // Registers the target cell at construction; Dispose unregisters it.
            _excel = ExcelContainer.Instance.Register(workbookName, worksheet, cellAddress, this);
        }

        public virtual Session Initialize() => this;

        public virtual Session Initialize(int handle)
        {
            Handle = handle;
            return this;
        }

        #endregion

        #region syncronous methods

        public abstract int RowCount { get; }
        public abstract void Update(int startIndex, IEnumerable<object[]> rows);
        public abstract void Add(IEnumerable<object[]> rows, int count);
        public abstract void Delete(int startIndex, int count);
        public abstract void NotifyExcel(long updateIndex, long insertIndex, System.Collections.Generic.IEnumerable<object[]> rows, int length);

        protected bool IsSubscribed() => Value != null;

        /// <summary>
        /// The handle lives in the inherited Value as a boxed int, and reading it gives -1 when
        /// none is set. Setting it makes IsInitialized and IsSubscribed true.
        /// </summary>
        public int Handle { get { var value = Value; return value == null ? -1 : (int)value; } set { Value = value; } }

        public void Callback(object[][] rows)
        {
            Callback(0, rows);
        }

        public void Callback(int startIndex, object[][] rows)
        {
            lock (_syncObj)
            {
                // long.MaxValue marks an index that did not change, so the smaller of the two is
                // the first changed row.
                long updateIndex = long.MaxValue, insertIndex = long.MaxValue;

                int rowCount = RowCount;
                // Number of pushed rows from startIndex on; it is negative when startIndex lies
                // beyond the array.
                int length = rows.Length - startIndex;

                IEnumerable<object[]> remainings = startIndex > 0 ? rows.Skip(startIndex) : rows;

                // All stored rows lie before startIndex, so every pushed row is appended and the
                // insert position is 0.
                if (rowCount <= startIndex)
                {
                    Add(remainings, length);
                    insertIndex = 0;
                }
                else
                {
                    updateIndex = startIndex;
                    int oldLength = rowCount - startIndex;
                    // Example: 10 stored rows with startIndex 2 give oldLength 8. If 5 rows
                    // arrive, 5 are updated and the delete starts at index 7 with count 3.
                    if (oldLength >= length)
                    {
                        Update(startIndex, remainings);
                        if (oldLength > length) Delete(startIndex + length, oldLength - length);
                    }
                    else
                    {
                        // Example: 10 stored rows, startIndex 2 and 12 pushed rows give length 10
                        // and oldLength 8. So 8 rows are updated, 2 are added and insertIndex is
                        // 8.
                        Update(startIndex, remainings.Take(oldLength));
                        Add(remainings.Skip(oldLength), length - oldLength);
                        insertIndex = oldLength;
                    }
                }

                try
                {
                    // A negative length means startIndex lay beyond the pushed array, and no write
                    // is made. Errors while writing are traced and not rethrown.
                    if (length >= 0)
                        NotifyExcel(updateIndex, insertIndex, remainings, length);
                    return;
                }
                catch (Exception e)
                {
                    Trace.TraceError("Unable to notify/update excel (startIndex: {0}). Reason: {1}", startIndex, e.Message, e);
                    return;
                }
            }
        }

        #endregion

        #region Irregistrable
        protected WriteMatrixDelegate WriteMatrix { get { return _writeMatrix; } }

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // The cell is released on every dispose, the subscription only if a handle was
                    // set.
                    ExcelContainer.Instance.Unegister(_excel);
                    if (IsInitialized)
                        SessionManager.Instance.UnsubscribeFrom(Handle);
                }
                _isDisposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }

    internal class SessionFactory
    {
        private static readonly SessionFactory _instance = new SessionFactory();
        public static SessionFactory Instance { get { return _instance; } }

        private SessionFactory() { }

        /// <summary>
        /// Picks the class from two flags: isSnapshot with demandSession gives OnDemandSession,
        /// isSnapshot alone SnapshotSession, demandSession alone AutoDemandableSession and neither
        /// RTDSession. Only the demand classes receive sortOrder.
        /// </summary>
        public Session CreateNewSession(string workbookName, string worksheet, string cellAddress, int? sessionId,
            bool isSnapshot, string creationString,
            string[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, int precision, WriteMatrixDelegate callback, bool demandSession)
        {
            if (isSnapshot)
            {
                if (demandSession)
                    return new OnDemandSession(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, sortOrder, callback);
                else
                    return new SnapshotSession(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, callback);
            }
            else
            {
                if (demandSession)
                    return new AutoDemandableSession(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, sortOrder, callback);
                else
                    return new RTDSession(workbookName, worksheet, cellAddress, fields, underlyingFilter, strategyFilter, precision, sessionId, creationString, callback);
            }
        }
    }
}
