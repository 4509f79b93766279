/*
 * Holds one process-wide set of product enablements and related settings, filled from a
 * connection-parameter dictionary. The dictionary overload of SetEnablementsFromDict builds an
 * ELJAuthenticationHandler from the dictionary and reads each boolean enablement and the enabled
 * code list from it. It then copies the dictionary, derives the Python exchange filters and the
 * templates address, and raises EnablementsChanged. The sender-checking overload forwards to it
 * only when the sender passes its checks; otherwise it resets some fields and raises nothing.
 * CheckPythonSymbol uses the parsed exchange lists to decide whether a Python symbol is allowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonUtility;
using DalleZo.Avalanche.Authentication;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility.NetworkProxies;

namespace DalleZo.Avalanche {
    public class EnablementsHandler {
        /// <summary>
        /// The single shared instance; the private constructor keeps other instances from being
        /// created outside the class, so every caller reads the same enablements.
        /// </summary>
        public static readonly EnablementsHandler Instance = new EnablementsHandler();

        public enum EnablementsResult {
            Ok = 0,
            Cancelled = 1,
            CancelledAltLogin = 2,
            ReviseCredentials = 3,
        }

        /// <summary>
        /// Enabled codes from the last accepted dictionary; null until then, which IsCodeEnabled
        /// treats as nothing enabled, and an empty array after a rejected sender.
        /// </summary>
        private string[] myAllCodes;

        private const bool IS_DEBUG_BUILD = false;

        private bool myAllowAllDebug;
        private bool myAllowFSXL;
        private bool myAllowXLLITE;
        private bool myAllowQuoteTable;
        private bool myAllowDataPoint;
        private bool myAllowTimeSeries;
        private bool myAllowFormulaBuilder;
        private bool myAllowForwardCurves;
        private bool myAllowOptions;
        private bool myAllowTimeAndSales;
        private bool myAllowWaterfall;
        private bool myAllowMarketDepth;
        private bool myAllowICETheos;
        private bool myAllowWebICE;
        private bool myAllowZEConnection;
        private bool myAllowDotNetApi;
        private bool myAllowVBA;
        private bool myAllowPythonS2F;
        private bool myAllowIDFX;
        private bool myAllowConnectPlus;
        private bool myAllowConnectPlusPython;
        private bool myIsCEPUser;
        private bool myAllowS2F;
        private bool myAllowBasicXL;
        private bool myAllowNYSEConnect;

        /// <summary>
        /// True only when the Python exchange list is exactly the single wildcard entry, letting
        /// CheckPythonSymbol accept non-CQ symbols without parsing them.
        /// </summary>
        private bool myPythonSkipChecking;

        /// <summary>
        /// Copy of the last accepted connection parameters, exposed through InitProps.
        /// </summary>
        private Dictionary<string,string> myInitProps = new Dictionary<string,string>();

        /// <summary>
        /// Raw comma list in which entries starting with '-' are symbol suffixes and the rest are
        /// exchange codes; the PythonExchanges setter splits it into the two lists below.
        /// </summary>
        private string myPythonExchanges = "-ICE,ICEX";
        private List<string> myPythonSuffixes = new List<string>();
        private List<string> myPythonExchangeCodes = new List<string>();

        private string myTemplatesURL = "";

        private AuthenticationHandler myAuthHandler;
        private NetworkProxyHandler myNetworkProxy;

        /// <summary>
        /// Volatile so a reference stored by FireEnablementsChanged on one thread is seen by reads
        /// on another.
        /// </summary>
        private volatile IConnectionSettings myConnectionSettings;

        public delegate void EnablementsChangedEventType();
        /// <summary>
        /// Raised after every accepted dictionary and by FireEnablementsChanged; never raised when
        /// a sender is rejected.
        /// </summary>
        public event EnablementsChangedEventType EnablementsChanged;

        private EnablementsHandler() { }

        public void SetEnablementsFromDict(object sender, Dictionary<string, string> connParams) {
            // Every test must pass: the sender must be a Kit with prefix EJ that is also a
            // RecordFacet and a TimeSeriesFacet. Its assembly code base must end in the fixed DLL
            // name or equal this assembly's, and its assembly must sit in the same directory as
            // this one.
            if (!(sender is Kit) || (((Kit)sender).KitPrefix != "EJ")
                || !(sender is RecordFacet) || !(sender is TimeSeriesFacet)
                || ((!(sender.GetType().Assembly.GetName().CodeBase.ToLower().EndsWith("/eljkit.dll")))
                && !(sender.GetType().Assembly.GetName().CodeBase == GetType().Assembly.GetName().CodeBase))
                || Path.GetDirectoryName(GetType().Assembly.Location) != Path.GetDirectoryName(sender.GetType().Assembly.Location)) {
                // Rejected sender: turn off the main product flags, empty the code list and
                // properties, and return without raising EnablementsChanged; the per-component
                // flags keep their previous values.
                myAllowDotNetApi = false;
                myAllowZEConnection = false;
                myAllCodes = new string[0];
                myAllowXLLITE = false;
                myAllowFSXL = false;
                myIsCEPUser = false;
                myAllowVBA = false;
                myAllowPythonS2F = false;
                myAllowIDFX = false;
                myInitProps = new Dictionary<string, string>();
                return;
            }
            SetEnablementsFromDict(connParams);
        }

        public void SetEnablementsFromDict(Dictionary<string, string> connParams) {
            // A new handler is built on every call and kept in AuthHandler, so each flag below
            // comes from this dictionary alone.
            myAuthHandler = new ELJAuthenticationHandler(connParams);
            myAllowDotNetApi = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECDotNetApi);
            myAllowZEConnection = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECZE);
            myAllowXLLITE = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECXLLITE);
            // The two spreadsheet modes are exclusive: when ECXLLITE is enabled, FSXL is forced
            // off even if ECFSXL is also enabled.
            myAllowFSXL = !myAllowXLLITE && myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECFSXL);
            myAllowVBA = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECVBA);
            myAllowPythonS2F = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECPYS2F);
            myAllowS2F = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECS2F);
            myAllowBasicXL = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECBASICXL);
            myAllowNYSEConnect = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECNYSECONNECT);
            myAllowIDFX = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECIDFX);

            myIsCEPUser = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECFSXLCEP);
            myAllCodes = myAuthHandler.GetEnabledCodes();
            myAllowQuoteTable = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCQuoteTable);
            myAllowDataPoint = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCDataPoint);
            myAllowTimeSeries = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCTimeSeries);
            myAllowFormulaBuilder = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCFormulas);
            myAllowForwardCurves = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCForwardCurves);
            myAllowOptions = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCOptions);
            myAllowTimeAndSales = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCTimeAndSales);
            myAllowWaterfall = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCWaterfall);
            myAllowMarketDepth = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCMarketDepth);
            myAllowICETheos = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCICETheos);
            myAllowWebICE = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCWebICE);
            myAllowConnectPlus = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCConnectPlus);
            myAllowConnectPlusPython = myAuthHandler.GetBoolEnablementFor(EnablementsCategories.ECCConnectPlusPython);
            // Copied so later changes to the caller's dictionary do not alter InitProps.
            myInitProps = new Dictionary<string, string>(connParams);

            // Example: if the key holds "-AB,CD" and Python S2F is on with no permissioned list,
            // exchanges becomes "-AB,CD,"; the setter drops the trailing empty entry, leaving
            // suffix -AB and code CD.
            var exchanges = connParams.SafeGetString("fsxl.python.exchanges", "-ICE,ICEX");
            // A bare wildcard is left alone, since appending would add a second entry and stop the
            // setter from treating the list as skip-all.
            if (myAllowPythonS2F && (exchanges != "*")) {
                exchanges = exchanges + "," + connParams.SafeGetString("fsxl.python.permissionedexchanges.S2F", "");
            }
            // Assigned through the property so the suffix list, code list and skip flag are
            // rebuilt together.
            PythonExchanges = exchanges;

            // Templates address precedence: the enablement-specific key when that enablement is
            // on, then the general key, then a fixed default.
            if (myAllowNYSEConnect
                && connParams.ContainsKey("rtd.templates.nyseconnect.url")) {
                myTemplatesURL = connParams["rtd.templates.nyseconnect.url"];
            } else if (connParams.ContainsKey("rtd.templates.url")) {
                myTemplatesURL = connParams["rtd.templates.url"];
            } else {
                myTemplatesURL = "http://download.vendor.example/products/excel/templates/web/default.html";
            }

            // Raised last so handlers see every field already updated.
            if (EnablementsChanged != null) {
                EnablementsChanged();
            }
        }

        public Dictionary<string, string> InitProps {
            // Returns the stored dictionary itself, not a copy.
            get { return (myInitProps); }
        }

        public string[] AllCodes {
            get { return myAllCodes; }
        }

        public bool AllowZEConnection {
            get { return myAllowZEConnection; }
        }

        public bool AllowDotNetApi {
            get { return myAllowDotNetApi; }
        }

        public bool AllowFSXL {
            get { return myAllowFSXL; }
        }

        public bool AllowXLLITE {
            get { return myAllowXLLITE;  }
        }

        public bool AllowVBA {
            get { return myAllowVBA; }
        }

        public bool AllowPython {
            get { return myAllowVBA || myAllowAllDebug; }
        }

        public bool AllowPythonS2F {
            get { return myAllowPythonS2F; }
        }

        public bool AllowIDFX {
            get { return myAllowIDFX; }
        }

        public bool AllowQuoteTable {
            get { return myAllowQuoteTable || myAllowAllDebug; }
        }

        public bool AllowDataPoint {
            get { return myAllowDataPoint || myAllowAllDebug; }
        }

        public bool AllowTimeSeries {
            get { return myAllowTimeSeries || myAllowAllDebug; }
        }

        public bool AllowFormulaBuilder {
            get { return myAllowFormulaBuilder || myAllowAllDebug; }
        }

        public bool AllowForwardCurves {
            get { return myAllowForwardCurves || myAllowAllDebug; }
        }

        public bool AllowWaterfall {
            get { return myAllowWaterfall || myAllowAllDebug; }
        }

        public bool AllowOptions {
            get { return myAllowOptions || myAllowAllDebug; }
        }

        public bool AllowMarketDepth {
            get { return myAllowMarketDepth || myAllowAllDebug; }
        }

        public bool AllowTimeAndSales {
            get { return myAllowTimeAndSales || myAllowAllDebug; }
        }

        public bool AllowICETheos {
            get { return myAllowICETheos; }
        }

        public bool AllowWebICE {
            get { return myAllowWebICE || myAllowAllDebug; }
        }

        public bool AllowConnectPlus {
            get { return myAllowConnectPlus || myAllowAllDebug; }
        }

        public bool AllowConnectPlusPython {
            get { return myAllowConnectPlusPython || myAllowAllDebug; }
        }

        public bool IsCEPUser {
            get { return myIsCEPUser; }
        }

        public bool AllowS2F {
            get { return myAllowS2F; }
        }

        public bool AllowBasicXL {
            get { return myAllowBasicXL; }
        }

        public bool AllowNYSEConnect {
            get { return myAllowNYSEConnect; }
        }

        public string TemplatesURL {
            get { return myTemplatesURL; }
        }

        public bool IsCodeEnabled(string code) {
            // Exact, case-sensitive match of the upper-cased code, so only upper-case entries in
            // the list can match; code must not be null since ToUpper is called on it.
            return ((myAllCodes != null) && (Array.IndexOf(myAllCodes, code.ToUpper()) >= 0));
        }

        public void FireEnablementsChanged(IConnectionSettings connectionSettings) {
            // Stored before raising the event so handlers reading ConnectionSettings see the new
            // value.
            myConnectionSettings = connectionSettings;
            if (EnablementsChanged != null) {
                EnablementsChanged();
            }
        }

        public string PythonExchanges {
            get { return myPythonExchanges; }
            private set {
                myPythonExchanges = value;
                // RemoveEmptyEntries drops blanks from doubled or trailing commas, e.g. "a,,b,"
                // gives two entries.
                var entries = myPythonExchanges.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                myPythonSuffixes = entries.Where(x => x.StartsWith("-")).ToList();
                myPythonExchangeCodes = entries.Where(x => !x.StartsWith("-")).ToList();
                // Example: "*" yields no suffixes and one code "*", so checking is skipped;
                // "-AB,*" has a suffix and is still checked entry by entry.
                myPythonSkipChecking = (myPythonSuffixes.Count == 0) && (myPythonExchangeCodes.Count == 1) && (myPythonExchangeCodes[0] == "*");
            }
        }

        /// <summary>
        /// Blank symbols fail, CQ-prefixed symbols follow the ConnectPlus Python enablement, and a
        /// wildcard list accepts the rest. Otherwise the symbol passes when its dash suffix is in
        /// the suffix list or the given exchange is in the code list.
        /// </summary>
        public bool CheckPythonSymbol(string symbol, string exchange) {
            // this now assumes that you will disallow symbols based on the exchange
            // which is not the case for CQ specifically... so they need to be dealt with separately
            if (string.IsNullOrWhiteSpace(symbol)) {
                return false;
            }
            // Prefix check ignores case, and the result here does not include the debug override
            // used by AllowConnectPlusPython.
            if ((symbol.StartsWith("cq^", StringComparison.OrdinalIgnoreCase))
                || (symbol.StartsWith("cq@", StringComparison.OrdinalIgnoreCase))) {
                return myAllowConnectPlusPython;
            }
            if (myPythonSkipChecking) {
                return true;
            }

            // look for the exchange suffix
            int dashPos = symbol.LastIndexOf('-');
            // Example: for "XYZ-AB=2" dashPos is 3 and equalPos is 7; '2' is in the accepted set,
            // so both positions are kept.
            int equalPos = symbol.LastIndexOf('=');

            if ((equalPos > 0) 
                && (equalPos < (symbol.Length-1)) 
                && ("12345A".IndexOf(symbol[equalPos+1]) < 0)) {
                // ignore equal pos fields we don't understand... like default import markers
                dashPos = -1;
                // Clearing dashPos skips the suffix test below, so a symbol such as "XYZ-AB=Q" can
                // pass only by its exchange.
                equalPos = -1;
            }

            // The semicolon tail is cut only when it follows the dash, and the '=' test then uses
            // the shortened length. Example: "XYZ-AB;q" becomes "XYZ-AB", so dashPart is "-AB".
            int scPos = symbol.IndexOf(';');
            // A dash at index 0 is not treated as a suffix.
            if (dashPos > 0) {
                if (scPos > dashPos) {
                    symbol = symbol.Substring(0, scPos);
                }
                if ((equalPos > dashPos) && (equalPos < (symbol.Length - 1))) {
                    symbol = symbol.Substring(0, equalPos);
                }
                var dashPart = symbol.Substring(dashPos);
                // List.Contains compares case-sensitively, so the suffix must match the configured
                // text exactly, dash included.
                if (myPythonSuffixes.Contains(dashPart)) {
                    return true;
                }
            }
            if (string.IsNullOrWhiteSpace(exchange)) {
                return false;
            }
            // Exchange codes are matched exactly as well; a blank exchange fails once no suffix
            // matched.
            return myPythonExchangeCodes.Contains(exchange);
        }

        public AuthenticationHandler AuthHandler {
            // Null until the dictionary overload has run at least once.
            get { return myAuthHandler; }
        }

        public IConnectionSettings  ConnectionSettings {
            get { return myConnectionSettings; }
        }
    }
}
