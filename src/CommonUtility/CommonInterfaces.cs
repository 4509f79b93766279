/*
 * Declares the shared enums, interfaces, delegates and one struct for connection state, connection
 * tests, credential sources, server connection options, host states and parser buffers. Many enum
 * members carry a Description attribute whose text is a readable label that often differs from the
 * member name. IConnectionStatus pairs a current status with a ConnectionStatusChanged event, and
 * the delegate passes both the raising source and the new status. None of these types contain
 * behavior; implementers supply it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CommonUtility
{
    /// <summary>
    /// Normal is explicitly 0, so an uninitialized field of this type reads as Normal.
    /// </summary>
    public enum EReferenceDataIconState
    {
        Normal = 0, // Does not exceed any threshold
        WarningYellow, // Exceeds WarningYellow threshold
        WarningRed // Exceeds WarningRed threshold. Overrules WarningYellow
    }

	/// <summary>
	/// Normal is explicitly 0, so a default value of this type is Normal.
	/// </summary>
	public enum ESettingsIconState
	{
        Normal = 0, // Normal state
		Hibernating, // Integration is Standing by
		Warning, // There is one or more possible issue
		Error, // Integration is Not Connecting or Not Connected or have errors
        TokenExpiring // SSO Token is about to expire
	}
	/// <summary>
	/// Values are implicit and count up from 0 in declaration order, so inserting a member mid-list
	/// renumbers every later member. Members from NotConnected through ShuttingDown have a
	/// Description label; the ones after ShuttingDown have none.
	/// </summary>
	public enum EConnectionStatus
	{
		[Description("Not Connected")]
		NotConnected,
		[Description("Not Connected / Alt Login")]
		NotConnectedAltLogin,
		[Description("Not Connected / Bad Credentials")]
		NotConnectedBadCredentials,
		[Description("Connecting")]
		Connecting,
		[Description("Connected")]
		Connected,
		[Description("Error")]
		Error,
        [Description("Partially Connected")]
        PartiallyConnected,
        [Description("Not Connected - Standing By")]
        NotConnectedStandingBy,
        [Description("Not Connected / Token Expired")]
        NotConnectedTokenExpired,
        [Description("No Credentials")]
        NoCredentials,
        [Description("Initializing")]
        Initializing,
		[Description("Shutting down")]
		ShuttingDown,
		// The settings dialog's connection-test states (UI.Settings' SettingsDialog.GetEnabled/GetImage).
		ConnectionInit,
		ConnectionRestarting,
		UpdatingConnection,
		ConnectionSuccess,
		ConnectionSuccessResilient,
		ConnectionNoFallback,
		ConnectionBlocked,
		ConnectionCredError,
	}

    /// <summary>
    /// A test outcome of this type is passed to ConnectionTestedResult together with a user key, a
    /// message and an attribute map.
    /// </summary>
    public enum EConnectionTestResult
    {
        ECTRSuccess,
        ECTRInvalidParameters,
        ECTRError,
        ECTRNetworkError,
        ECTRRequireTFACode
    }

    /// <summary>
    /// ECSUnknown comes first, so it is the default (0) value.
    /// </summary>
    public enum ECredentialsSource
    {
        [Description("Unknown")]
        ECSUnknown,
        [Description("Direct")]
        ECSDirect,
        [Description("DirectSSO")]
        ECSDirectSSO,
        [Description("Launcher")]
        ECSLauncher,
        [Description("Connect")]
        ECSConnect,
        [Description("ConnectSSO")]
        ECSConnectSSO
    }

    /// <summary>
    /// ESCTDefault is 0 and its label marks it as recommended; the other members each pick a
    /// specific port or transport.
    /// </summary>
    public enum EServerConnectionType
    {
        [Description("Enable automatic connection (recommended)")]
        ESCTDefault,
        [Description("Use port 2812")]
        ESCTPort2812,
        [Description("Use port 80")]
        ESCTPort80,
        [Description("Use port 443")]
        ESCTPort443,
        [Description("Use HTTP tunneling port")]
        ESCTHTTP,
        [Description("Broadcast")]
        ESCTBroadcast,
        [Description("Use secure WebSocket")]
        ESCTWSS
    }

    /// <summary>
    /// Holds the settable connection identity, an SSO token and three independent authorization
    /// flags.
    /// </summary>
    public interface IConnectionSettings
    {
        string Environment { get; set; }
        string Username { get; set; }
		string SSOToken { get; set; }
        bool CScreenAuthorized { get; set; }
        bool LorreTorAuthorized { get; set; }
        bool IPAAuthorized { get; set; }
    }

	/// <summary>
	/// The handler receives the IConnectionStatus that raised the event, so one handler can serve
	/// several sources and tell them apart.
	/// </summary>
	public delegate void ConnectionStatusChangedEvent(IConnectionStatus source, EConnectionStatus status);

    /// <summary>
    /// Reports a test outcome with a user key, a message and a string-to-string map of SSO
    /// attributes.
    /// </summary>
    public delegate void ConnectionTestedResult(EConnectionTestResult testResult, string userKey, string message, Dictionary<string, string> ssoAttributes);

    /// <summary>
    /// Exposes the status in three forms: the enum value and two separate strings.
    /// </summary>
    public interface IConnectionStatus
    {
        EConnectionStatus ConnectionStatus { get; }
        string ConnectionStatusString { get; }
        string ConnectionStatusDescription { get; }

        event ConnectionStatusChangedEvent ConnectionStatusChanged;
    }

    /// <summary>
    /// Several labels differ from member names, e.g. EFPSNotConnected is labeled "Invalid
    /// Credentials" and EFPSNotRunning "Restart Service", so a search by displayed text will not
    /// find the member name.
    /// </summary>
    public enum EFPStates {
        [Description("Unknown")]     EFPSUnknown,               // host is unknown
        [Description("Not Entitled for Product")]     EFPSNotEntitled,
        [Description("Restart Service")]     EFPSNotRunning,            // host is not running
        [Description("Invalid Credentials")]     EFPSNotConnected,          // host is not connected
        [Description("Partially Connected")]     EFPSPartiallyConnected,    // host is not fully connected
        [Description("Service Not Responding")]     EFPSStalled,               // host data are not coming in
        [Description("Logged in Elsewhere, Reconnect")]     EFPSAltLogin,
        [Description("Connecting")]     EFPSConnecting,            // host connection in progress
        [Description("Ok")]     EFPSOk,                    // all is ok
        [Description("Restarting")]     EFPSRestarting,            // host is restarting
        [Description("Standing By")]     EFPSStandingBy,            // host is off
        [Description("Connection Token Expiring Soon")]     EFPSTokenExpiringSoon,     // host will expiry soon
        [Description("Connection Token Expired, Reconnect")]     EFPSTokenExpired,          // host has expiried
        [Description("Not running")]     EFPSTerminated,            // host is down or in shutdown
        [Description("Initializing")]     EFPSInitializing
    };

    /// <summary>
    /// Three states with implicit values 0, 1 and 2; OK is the default.
    /// </summary>
    public enum RepositoryStatus { OK, Downloading, Error };

	/// <summary>
	/// Movement members come in forward and backward sets (Get, Peek, Skip), with IsBOS and IsEOS
	/// as bounds tests. GetPos and SetPos let a caller record a position and return to it.
	/// </summary>
	public interface IParserBuffer
	{
		char EosChar{get;}

		bool IsOK();
		bool IsBOS();
		bool IsEOS();
		char GetChar();
		char PeekChar();
		bool SkipChar();
		char GetBackChar();
		char PeekBackChar();
		bool SkipBackChar();
		int GetPos();
		void SetPos(int pos);
	}

    public interface IConnectionStatistics
    {
        SConnectionStatistics ConnectionStatistics { get; }
    }

    /// <summary>
    /// Four 64-bit counters. Because this is a struct, the ConnectionStatistics property returns a
    /// copy, and changing fields on that copy leaves the source unchanged.
    /// </summary>
    public struct SConnectionStatistics
    {
        public Int64 InMessages;
        public Int64 InBytes;
        public Int64 OutMessages;
        public Int64 OutBytes;
    }
}
