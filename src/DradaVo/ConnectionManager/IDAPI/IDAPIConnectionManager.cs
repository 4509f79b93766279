/*
 * Drives one IDAPI connection through the common connection-manager life cycle. Connect asks the
 * session manager for a status object, stores it in Output, which relays its changes to listeners,
 * and subscribes a handler of its own. Step calls Connect whenever no status is held yet.
 * Disconnect unsubscribes that handler and deinitializes the session manager. Dispose runs
 * Disconnect once and then releases Output's subscription.
 */
using CommonUtility;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.IDAPI.Entities;
using DradaVo.ConnectionManager.IDAPI.Interfaces;
using System;

namespace DradaVo.ConnectionManager.IDAPI
{
    public class IDAPIConnectionManager : Common.ConnectionManager, IIDAPIConnectionManager, IDisposable
    {
        private readonly Input _input;
        private readonly Output _output;
        private volatile bool _isDisposed = false;

        public Input Input
        {
            get { return _input; }
        }

        public Output Output
        {
            get { return _output; }
        }

        public override bool IsConnected
        {
            // Gives false, not null, when Output or its status is missing, because comparing null
            // with Connected yields false.
            get => Output?.Status?.ConnectionStatus == EConnectionStatus.Connected;
        }

        public IDAPIConnectionManager(string url, string fieldCatalogrUrl, string token)
        {
            _input = new Input(url, fieldCatalogrUrl, token);
            _output = new Output(this) { SessionManager = DORLABEX.IDAPI.SessionManager.Instance };
        }

        public override void Connect()
        {
            // Assigning through the setter unsubscribes any previous status and notifies listeners
            // at once when the status value differs.
            Output.Status = Output.SessionManager.Initialize(Input.Url, Input.FieldCatalogUrl, Input.Token);
            Output.Status.ConnectionStatusChanged += Status_ConnectionStatusChanged;
        }

        private void Status_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (source == Output.Status)
            {
            }
        }

        public override void Disconnect()
        {
            var status = Output.Status;
            if (status != null)
            {
                status.ConnectionStatusChanged -= Status_ConnectionStatusChanged;
            }
            Output.SessionManager.Deinitialize();
        }

        public override string GetStatus()
        {
            return Output.Status?.ConnectionStatusString;
        }

        public override string GetStatusDescription()
        {
            return Output.Status?.ConnectionStatusDescription;
        }

        public override void Step(int now)
        {
            // Disconnect leaves Status set, so after a Disconnect this check does not call Connect
            // again on its own.
            if (Output.Status == null)
            {
                Connect();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                    ((IDisposable)Output)?.Dispose();
                }

                _isDisposed = true;
            }

            // Runs on every call, including repeated calls after the flag is set.
            base.Dispose(disposing);
        }

        public DORLABEX.IDAPI.SessionManager GetSessionManager()
        {
            // Reads the singleton directly rather than Output.SessionManager, which internal code
            // may reassign.
            return DORLABEX.IDAPI.SessionManager.Instance;
        }

        public IIDAPIDataSource GetDataSource()
        {
            return DORLABEX.IDAPI.SessionManager.Instance.DataSource;
        }
    }
}
