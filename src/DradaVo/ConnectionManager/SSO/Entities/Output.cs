/*
 * Carries what a connection produces: tokens, user identifiers, CQ session data and connector, and
 * permission flags, set through internal setters by SSOConnectionManager. Each real change of
 * Status is pushed to the owning manager's listeners as an integer. DropToken can hide Token
 * without discarding the stored value, and the next assignment makes a token visible again. Status
 * starts as Idle because Idle is enum value zero and the field is not initialised.
 */
using System;
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.SSO.Entities
{
    public class Output : IOutput
    {
        internal Output(SSOConnectionManager connectionManager) => _connectionManager = connectionManager;

        private string _token;
        private bool _tokenDropped;

        /// <summary>
        /// SendHeartbeat calls this when the expire-token marker is present, so the heartbeat that
        /// follows sends an empty token.
        /// </summary>
        public void DropToken() => _tokenDropped = true;

        public string Token
        {
            get => _tokenDropped ? String.Empty : _token;
            // Assigning any token, even the same one, clears the dropped flag, so the token from a
            // fresh Connect is visible again.
            internal set
            {
                _token = value;
                _tokenDropped = false;
            }
        }
        public string SSOGlobalId { get; internal set; }
        public string User { get; internal set; }
        public string CQToken { get; internal set; }
        public string CQUsername { get; internal set; }
        public string CQDataURL { get; internal set; }
        
        public DORLABEX.ConnectionManager.Factory.CloudQuant.ICQConnector CQConnector { get; internal set; }
        
        /// <summary>
        /// Volatile so that a status written on one thread is read fresh by another, for example by
        /// IsConnected.
        /// </summary>
        private volatile Status _status;
        private readonly SSOConnectionManager _connectionManager;
        public Status Status
        {
            get => _status;
            // Assigning the current value again is silent. For example, Connected to Connected
            // sends nothing, while HeartbeatSent to Connected sends the integer 2.
            internal set
            {
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners((int) _status);
                }
            }
        }

        public string StatusDescription { get; set; }

        /// <summary>
        /// A single instance for the life of this Output; Connect overwrites its flags in place and
        /// does not replace it.
        /// </summary>
        public Permissions Permissions { get; private set; } = new Permissions();
    }

    public class Permissions
    {
        internal Permissions() { }

        public bool CScreenAuthorized { get; internal set; }
        public bool LorreTorAuthorized { get; internal set; }
        public bool ConnectFlexAuthorized { get; internal set; }
        public bool BAAuthorized { get; internal set; }
        public bool WELSALIOAuthorized { get; internal set; }
        public bool IDAPIAuthorized { get; internal set; }
        public bool ICERTDAuthorized { get; internal set; }
        public bool IsWebICERTDHandler { get; internal set; }
        public bool CQAuthorized { get; internal set; }
        /// <summary>
        /// Builds a brace-wrapped listing with one entry per line, where argument 8 is the line
        /// break placed between entries.
        /// </summary>
        public override string ToString()
        {
            return
                string.Format(
                    "{{ {8}  LorreTorAuthorized: {0}, {8}  ConnectFlexAuthorized: {1}, {8}  CScreenAuthorized: {2}, {8}  IPAAuthorized: {3}, {8}  WELSALIOAuthorized: {4}, {8}  IDAPIAuthorized: {5}  {8}, {8}  IsWebICERTDHandler: {6}  {8}, {8}  CQAuthorized: {7}  {8}}}",
                    LorreTorAuthorized,
                    ConnectFlexAuthorized,
                    CScreenAuthorized,
                    BAAuthorized,
                    WELSALIOAuthorized,
                    IDAPIAuthorized,
                    IsWebICERTDHandler,
                    CQAuthorized,
                    Environment.NewLine);
        }
    }
}
