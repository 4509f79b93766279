/*
 * Serves a single cell of an existing RTD session as a string scalar. Initialize finds the session
 * by handle and the value link at the requested row and column; when the link is not there yet, it
 * waits on session updates through OnTableUpdated, which switches to the link's change event once
 * the cell appears. UpdateValue writes the cell text on the provider thread, and Release detaches
 * both handlers for snapshots and on disposal.
 */
namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.Common.Statuses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common;
    using DORLABEX.Common.DLValues;
    using DORLABEX.Common.Processors;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenCellResponse : Response<CScreenCellRequest, ICScreenConnector, IFlatObject>
    {
        internal CScreenCellResponse(CScreenCellRequest request, ICScreenConnector dp) : base(request, dp)
        { }

        #region Response Implementation

        protected override void Initialize(ICScreenConnector dp, out IFlatObject? value, out DORLABEX.Core.IDLStatus status)
        {
            value = null;
            // Status stays busy and value stays null until UpdateValue finds a link; if the handle
            // matches no session, nothing else happens here.
            status = new BusyStatus();

            var request = Request;

            //
            //      for subscription requests underlying request ones will already be processed so we should now just 
            //      get a RTD Session with the specified "handle", and subscribe to a IValueLink instance on request
            //      specified "row" and "column" coordinates...
            //
            _session = dp.GetSessionManager().RTDSessions.GetSession(request.Handle);
            if (_session != null)
            {
                _valueLink = _session[request.Row, request.Column];

                if (!request.IsSnapshot)
                {
                    if (_valueLink != null)
                    {
                        // Removing before adding keeps a repeated Initialize from attaching the
                        // handler twice.
                        _valueLink.ValueChangedEvent -= OnValueChangedEvent;
                        _valueLink.ValueChangedEvent += OnValueChangedEvent;
                    }
                    else
                    {
                        _session.OnUpdated -= OnTableUpdated;
                        _session.OnUpdated += OnTableUpdated;
                    }
                }

                // Reads the current value at once; in snapshot mode this also releases the link,
                // and with no link yet it does nothing.
                UpdateValue();
            }
        }

        #region Private Members
        private void OnValueChangedEvent(IValueLink obj)
        {
            UpdateValue();
        }
        private bool OnTableUpdated(string workbook, string worksheet, string address, int numRows, int numColumns, int startRow, bool isSnapshot, object[,] snapshotValues = null)
        {
            var request = Request;

            // Looks the cell up again after each table update; once it exists, the session handler
            // is removed so later table updates no longer reach here.
            _valueLink = _session[request.Row, request.Column];
            if (_valueLink != null)
            {
                _session.OnUpdated -= OnTableUpdated;

                _valueLink.ValueChangedEvent += OnValueChangedEvent;

                UpdateValue();

                return true;
            }

            return false;
        }
        public void UpdateValue()
        {
            if (_valueLink is IValueLink cell)
            {
                // Re-enters itself on the provider thread so Value and Status are changed there.
                if (ProviderNode.Instance.InvokeRequired)
                {
                    ProviderNode.Instance.Invoke(new TCallback0.DCallback(UpdateValue));
                    return;
                }

                if (Value == null)
                {
                    // The first value creates the scalar and flips the BusyStatus set in
                    // Initialize to OK; later values overwrite the scalar in place.
                    Value = SMValueFactory.Instance.ConstructScalar(cell.Value?.ToString(), typeof(string));
                    ((BusyStatus)Status).SetOK();
                }
                else
                {
                    Value.Set(cell.Value?.ToString(), typeof(string));
                }

                if (Request.IsSnapshot)
                    Release();

                OnStatusChanged();
            }
        }
        private void Release()
        {
            // Each field is cleared before its handler is detached, so a later UpdateValue finds
            // no link and returns without changes.
            var swap1 = _valueLink;
            _valueLink = null;

            if (swap1 != null)
                swap1.ValueChangedEvent -= OnValueChangedEvent;

            var swap2 = _session;
            _session = null;

            if (swap2 != null)
                swap2.OnUpdated -= OnTableUpdated;
        }

        private volatile IRTDSession<IValueLink>? _session;
        private volatile IValueLink? _valueLink;
        private volatile bool _disposedValue;
        #endregion

        #endregion

        #region Dispose Pattern Implementation
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    Release();
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
