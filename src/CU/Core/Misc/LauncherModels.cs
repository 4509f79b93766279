/*
 * Holds process-wide launcher state: each class keeps its current instance in a static field and
 * offers a static event with a Fire method that listeners use to learn of changes. Nothing here
 * raises the events automatically, so code that replaces CurrentAutoUpdateInfo or
 * CurrentConnectionInfo or edits their properties must call the matching Fire method.
 * ConnectionInfo carries display state for the connection, settings and reference-data buttons,
 * plus single sign-on details that are readable only through ISSOInfo.
 */
namespace CU.Core.Misc
{
    using System;

    public class AutoUpdateInfo
    {
        public static AutoUpdateInfo CurrentAutoUpdateInfo;

        public static event Action AutoUpdateInfoChanged;

        public string Status { get; set; }
        public string InstallerPath { get; set; }

        /// <summary>
        /// The null check skips the call when no handler is subscribed; invoking a null event would
        /// throw.
        /// </summary>
        public static void FireAutoUpdateInfoChanged()
        {
            if (null != AutoUpdateInfoChanged)
            {
                AutoUpdateInfoChanged();
            }
        }
    }

    public class ConnectionInfo : ISSOInfo
    {
        public static ConnectionInfo CurrentConnectionInfo;

        /// <summary>
        /// RefDataIcon values as the ribbon draws them: 0 the plain icon, 1 the yellow warning;
        /// any other value (Green) also gives the plain icon.
        /// </summary>
        public static class IconType
        {
            public const int Grey = 0;
            public const int Yellow = 1;
            public const int Green = 3;
        }

        public static event Action ConnectionInfoChanged;

        public string Username { get; set; }
        public string Status { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }

        public bool UsingLauncherSSO { get; set; }

        public int SettingsIcon { get; set; }
        public string SettingsText { get; set; }
        public bool DisableAllButtons { get; set; }
        public int RefDataIcon { get; set; }
        public string RefDataText { get; set; }

        /// <summary>
        /// The SSO values are written only by InitializeSSOInfo; until it runs, the ISSOInfo
        /// members return null strings and false flags.
        /// </summary>
        private string _ssoEnvironment;
        private string _ssoUsername;
        private string _ssoToken;
        private bool _ssoCScreenAuthorized;
        private bool _ssoLorreTorAuthorized;
        private bool _ssoIPAAuthorized;
        private bool _ssoIDAPIAuthorized;

        /// <summary>
        /// Explicit interface implementations: these values are hidden from the class's public
        /// surface and can be read only after casting to ISSOInfo.
        /// </summary>
        string ISSOInfo.Environment
        {
            get { return _ssoEnvironment; }
        }

        string ISSOInfo.Username
        {
            get { return _ssoUsername; }
        }

        string ISSOInfo.Token
        {
            get { return _ssoToken; }
        }

        bool ISSOInfo.CScreenAuthorized
        {
            get { return _ssoCScreenAuthorized; }
        }

        bool ISSOInfo.LorreTorAuthorized
        {
            get { return _ssoLorreTorAuthorized; }
        }

        bool ISSOInfo.IPAAuthorized
        {
            get { return _ssoIPAAuthorized; }
        }

        bool ISSOInfo.IDAPIAuthorized
        {
            get { return _ssoIDAPIAuthorized; }
        }

        public static void FireConnectionInfoChanged()
        {
            if (null != ConnectionInfoChanged)
            {
                ConnectionInfoChanged();
            }
        }
        /// <summary>
        /// The constructor sets only the display fields; the SSO fields keep their defaults until
        /// InitializeSSOInfo is called.
        /// </summary>
        public ConnectionInfo(string username, string status, int statusCode, string statusDescription, bool usingLauncherSSO, int settingsIcon, string settingsText, int refDataIcon, string refDataText, bool disableAllButtons)
        {
            Username = username;
            Status = status;
            StatusCode = statusCode;
            StatusDescription = statusDescription;
            UsingLauncherSSO = usingLauncherSSO;
            SettingsIcon = settingsIcon;
            SettingsText = settingsText;
            RefDataIcon = refDataIcon;
            RefDataText = refDataText;
            DisableAllButtons = disableAllButtons;
        }

        public void InitializeSSOInfo(string ssoEnvironment, string ssoUsername, string ssoToken, bool ssoCScreenAuthorized, bool ssoLorreTorAuthorized, bool ssoIPAAuthorized, bool ssoIDAPIAuthorized)
        {
            _ssoEnvironment = ssoEnvironment;
            _ssoUsername = ssoUsername;
            _ssoToken = ssoToken;
            _ssoCScreenAuthorized = ssoCScreenAuthorized;
            _ssoLorreTorAuthorized = ssoLorreTorAuthorized;
            _ssoIPAAuthorized = ssoIPAAuthorized;
            _ssoIDAPIAuthorized = ssoIDAPIAuthorized;
        }

        /// <summary>
        /// Lists the type name and the connection status fields but none of the SSO values;
        /// UsingLauncherSSO is printed under a different label.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}[Username: {1}; Status: {2}; StatusCode: {3}; StatusDescription: {4}; UseICESSO: {5}]",
                this.GetType(), Username, Status, StatusCode, StatusDescription, UsingLauncherSSO);
        }
    }
}
