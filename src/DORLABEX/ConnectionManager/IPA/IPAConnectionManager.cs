/*
 * Runs a polled state machine over the shared IPA SessionManager. Initialize or WakeUp sets
 * Initializing, and the next Step call connects. Session status events are posted to the worker,
 * which moves the state to Connected, reconnects or disconnects. While Connected, each Step
 * invalidates expired data. Sleep sets Sleeping, and the next Step disconnects and parks the
 * manager in SleptIn until WakeUp.
 */
using CommonUtility;
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.IPA.Entities;
using DORLABEX.ConnectionManager.IPA.Interfaces;
using DORLABEX.Common.Processors;
using DORLABEX.IPA;

namespace DORLABEX.ConnectionManager.IPA
{
    public class IPAConnectionManager : Common.ConnectionManager, IIPAConnector, Factory.IPA.IIPAConnector
    {
        public Input Input { get; }
        public Output Output { get; }

        public override bool IsConnected => Output.Status is Status.Connected;

        protected override bool IsInitialized => Input.IsInitialized;

        /// <summary>
        /// True for both the requested state (Sleeping) and the reached state (SleptIn).
        /// </summary>
        public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

        /// <summary>
        /// The session connection currently being watched. Events from any other source are
        /// ignored.
        /// </summary>
        private volatile IConnectionStatus _connectionStatus;
        private readonly IWorker _connectionProcessor;

        public IPAConnectionManager(IWorker connectionProcessor)
        {
            Input = new Input();
            Output = new Output(this);
            _connectionProcessor = connectionProcessor;
        }

        public void Initialize(string url, bool useToken, string username, string token, string password)
        {
            Input.Initialize(url, useToken, username, token, password);
            Initialize();
        }

        protected override void Initialize()
        {
            // A pending or finished sleep is not overridden by setting new credentials.
            if (!IsSleeping)
            {
                Output.Status = Status.Initializing;
            }
        }

        public override void Connect()
        {
            // If WakeUp set Initializing before credentials exist, each Step comes back here and
            // the status stays Initializing.
            if (!IsInitialized)
            {
                return;
            }

            Output.Status = Status.Connecting;

            // Unsubscribes and deinitializes any earlier session before the new one starts.
            DisposeDataSource();

            var sm = GetSessionManager();

            IConnectionStatus connectionStatus;

            if (Input.UseToken)
            {
                connectionStatus = sm.Initialize(Input.Url, Input.Token);
            }
            else
            {
                connectionStatus = sm.Initialize(Input.Url, Input.Username, Input.Password);
            }

            // Stored before subscribing, so the handler's reference check can recognise this
            // source.
            _connectionStatus = connectionStatus;

            connectionStatus.ConnectionStatusChanged += OnConnectionStatusChanged;
            // Handles the status the session already has, in case it changed before the event was
            // attached.
            OnConnectionStatusChanged(connectionStatus, connectionStatus.ConnectionStatus);
        }

        private void Reconnect()
        {
            Output.Status = Status.Connecting;

            var sm = GetSessionManager();

            if (Input.UseToken)
            {
                sm.Reconnect(Input.Url, Input.Token);
            }
            else
            {
                sm.Reconnect(Input.Url, Input.Username, Input.Password);
            }
        }

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (status is EConnectionStatus.Connected)
            {
                _connectionProcessor.Post(() =>
                {
                    // A Connected event from a session that was since replaced or disposed leaves
                    // the status alone.
                    if (ReferenceEquals(_connectionStatus, source))
                    {
                        Output.Status = Status.Connected;
                    }
                });
            }
            else if (status is EConnectionStatus.Connecting)
            {
                // Avoids starting a second reconnect while this manager is already connecting.
                if (Output.Status is not Status.Connecting)
                {
                    _connectionProcessor.Post(Reconnect);
                }
            }
            else
            {
                _connectionProcessor.Post(Disconnect);
            }
        }

        private bool DisposeDataSource()
        {
            // The field is cleared first, so posted Connected callbacks from the old source fail
            // their reference check.
            var csd = _connectionStatus;
            _connectionStatus = null;

            if (csd is not null)
            {
                csd.ConnectionStatusChanged -= OnConnectionStatusChanged;

                var sm = GetSessionManager();

                sm?.Deinitialize();

                return true;
            }

            return false;
        }

        public override void Disconnect()
        {
            // From any other state, Idle included, the status passes through Disconnecting to
            // Disconnected.
            if (Output.Status is Status.Disconnected)
            {
                return;
            }

            Output.Status = Status.Disconnecting;

            DisposeDataSource();

            Output.Status = Status.Disconnected;
        }

        public override void WakeUp()
        {
            if (!IsDisposed)
            {
                Output.Status = Status.Initializing;
            }
        }

        public override void Sleep()
        {
            Output.Status = Status.Sleeping;
        }

        private void FallAsleep()
        {
            // Disconnect sets Disconnected first. SleptIn then takes over, and Step has no case
            // for it.
            Disconnect();
            Output.Status = Status.SleptIn;
        }

        public override string GetStatus()
        {
            return Output.Status.ToString();
        }

        public override void Step(int now)
        {
            // States without a case, such as Connecting or SleptIn, make Step do nothing.
            switch (Output.Status)
            {
                case Status.Initializing:
                    {
                        Connect();
                    }
                    break;

                case Status.Connected:
                    {
                        GetSessionManager().GetDataProvider()?.InvalidateExpired(now);
                    }
                    break;

                case Status.Sleeping:
                    {
                        FallAsleep();
                    }
                    break;
            }
        }

        public SessionManager GetSessionManager() => SessionManager.Instance;

        public DataProvider GetDataProvider() => GetSessionManager().GetDataProvider();
    }
}
