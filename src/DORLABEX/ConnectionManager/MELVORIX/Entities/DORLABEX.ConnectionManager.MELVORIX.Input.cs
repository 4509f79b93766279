/*
 * Holds the connection inputs: the session string, three parameter dictionaries and the connection
 * type. Initialize sets them all at once, and IsInitialized then lets the manager report itself as
 * initialized.
 */
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.MELVORIX.Entities
{
    public class Input : Common.Interfaces.IInput
    {
        public string SessionString { get; private set; }

        public Dictionary<string, string> InitParameters { get; private set; }

        public Dictionary<string, string> LoginParameters { get; private set; }

        public Dictionary<string, string> SessionParameters { get; private set; }

        public CommonUtility.EServerConnectionType ConnectionType { get; private set; }

        internal bool IsInitialized { get; private set; }

        internal void Initialize(string sessionString, Dictionary<string, string> initParameters,
            Dictionary<string, string> loginParameters,
            Dictionary<string, string> sessionParameters, CommonUtility.EServerConnectionType connectionType)
        {
            SessionString = sessionString;
            // The dictionaries are stored as given, not copied, so later changes by the caller
            // show up when Connect reads them.
            InitParameters = initParameters;
            LoginParameters = loginParameters;
            SessionParameters = sessionParameters;
            ConnectionType = connectionType;

            IsInitialized = true;
        }
    }
}
