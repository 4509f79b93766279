/*
 * Collects a one-time description of the user's machine and installation when constructed, typed
 * "DataCollection" with id "UserMachineInfo". The constructor reads the product version, culture
 * and time zone directly, the spreadsheet version and runtime versions from the registry, hardware
 * and OS details through WMI queries, the installation type through the registration helper, and
 * the auto-upgrade settings after asking them to refresh. Almost every reader catches its own
 * exceptions and falls back to a fixed string, so one failed probe does not stop the others. The
 * auto-upgrade reads are not wrapped, so exceptions from them propagate out of the constructor.
 * The result is also the source that UsageTrackingDataCrashReport copies.
 */
using System;
using static CU.Core.Branding;
using CU.RegUtil;
using System.Globalization;
using Newtonsoft.Json;
using System.Diagnostics;
using Microsoft.Win32;
using System.Management;
using System.IO;
using Newtonsoft.Json.Serialization;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingDataMachineInfo : UsageTrackingData
    {
        private const string MACHINE_INFO_TYPE = "DataCollection";

        private const string MACHINE_INFO_ID = "UserMachineInfo";

        private const string REG_EXCEL_32 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\EXCEL.EXE";

        private const string REG_EXCEL_64 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\EXCEL.EXE";

        private const string WMI_MAIN_QUERY = "Select * from {0}";

        private const string WMI_MAIN_OPERATING_SYSTEM_TABLE = "Win32_OperatingSystem";

        private const string WMI_MAIN_PROCESOR_TABLE = "Win32_Processor";

        private const string WMI_MAIN_VC_TABLE = "Win32_DisplayConfiguration";

        private const string WMI_MAIN_COMPUTER_SYSTEM_TABLE = "Win32_ComputerSystem";

        private const string WMI_FIELD_NAME = "Name";

        private const string WMI_FIELD_CAPTION = "Caption";

        private const string WMI_FIELD_VERSION = "Version";

        private const string WMI_FIELD_DESCRIPTION = "Description";

        private const string WMI_FIELD_MANUFACTERER = "Manufacturer";

        /// <summary>
        /// The WMI property read here is TotalVisibleMemorySize from Win32_OperatingSystem; the
        /// value is stored in AvailableMemory.
        /// </summary>
        private const string WMI_FIELD_FREE_MEMORY = "TotalVisibleMemorySize";

        private const string APPLICATION_CODE_ON_SERVER = "icexl";

        private const string REG_VSTO = @"SOFTWARE\Microsoft\VSTO Runtime Setup";

        private const string REG_NET_FRAMEWORK = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

        private readonly string _osName;
        private readonly string _availableMemory;
        private readonly string _application;
        private readonly string _version;
        private readonly string _excelVersion;
        private readonly string _locale;
        private readonly string _processorSpeed;
        private readonly string _videoCard;
        private readonly string _manufacturer;
        private readonly string _oSVersion;
        private readonly string _timeZone;
        private readonly string _vstoInformation;
        private readonly string _netFrameworkInformation;
        private readonly string _installationType;
        private readonly string _autoUpgrade;
        private readonly string _autoUpgradeVersion;

        public string OsName
        {
            get { return _osName; }
        }
        public string AvailableMemory
        {
            get { return _availableMemory; }
        }
        public string Application
        {
            get { return _application; }
        }
        public string ApplicationVersion
        {
            get { return _version; }
        }
        public string ExcelVersion
        {
            get { return _excelVersion; }
        }
        public string Locale
        {
            get { return _locale; }
        }
        public string ProcessorSpeed
        {
            get { return _processorSpeed; }
        }
        public string VideoCard
        {
            get { return _videoCard; }
        }
        public string Manufacturer
        {
            get { return _manufacturer; }
        }
        public string OSVersion
        {
            get { return _oSVersion; }
        }
        public string TimeZone
        {
            get { return _timeZone; }
        }
        public string VstoInformation
        {
            get { return _vstoInformation; }
        }
        public string NetFrameworkInformation
        {
            get { return _netFrameworkInformation; }
        }
        public string InstallationType
        {
            get { return _installationType; }
        }
        public string AutoUpgrade
        {
            get { return _autoUpgrade; }
        }
        public string AutoUpgradeVersion
        {
            get { return _autoUpgradeVersion; }
        }


        /// <summary>
        /// All work happens here, so creating an instance runs six WMI queries and several registry
        /// reads synchronously; the OS table alone is queried three times, once for each of its
        /// three properties.
        /// </summary>
        public UsageTrackingDataMachineInfo() : base(MACHINE_INFO_TYPE, MACHINE_INFO_ID)
        {
            _application = APPLICATION_CODE_ON_SERVER;
            _version = Product.Version.Full;
            _locale = CultureInfo.CurrentCulture.Name;
            // StandardName gives the zone's standard-time name even when daylight saving time is
            // in effect.
            _timeZone = System.TimeZoneInfo.Local.StandardName;

            _excelVersion = GetExcelVersion();

            _oSVersion = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_OPERATING_SYSTEM_TABLE), WMI_FIELD_VERSION);
            _osName = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_OPERATING_SYSTEM_TABLE), WMI_FIELD_CAPTION);
            _manufacturer = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_COMPUTER_SYSTEM_TABLE), WMI_FIELD_MANUFACTERER);
            _processorSpeed = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_PROCESOR_TABLE), WMI_FIELD_NAME);
            _videoCard = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_VC_TABLE), WMI_FIELD_DESCRIPTION);
            _availableMemory = RetrieveWMIInfo(string.Format(WMI_MAIN_QUERY, WMI_MAIN_OPERATING_SYSTEM_TABLE), WMI_FIELD_FREE_MEMORY);

            _vstoInformation = GetVstoVersion();
            _netFrameworkInformation = GetNetFrameworkVersion();
            _installationType = GetInstallationType();
            // Refresh runs before the two reads that follow, which take AllowAutomaticInstall and
            // VersionSelection from the same Current settings.
            RefreshAutoUpgrade();
            _autoUpgrade = GetAutoUpgrade();
            _autoUpgradeVersion = GetAutoUpgradeVersion();
        }

        /// <summary>
        /// Runs the query and returns the named property of the first object found as a string. An
        /// empty result set gives an empty string, and so does any exception, including the
        /// NullReferenceException raised when the property value is null.
        /// </summary>
        private string RetrieveWMIInfo(string queryStr, string key)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery(queryStr)))
                {
                    // Only the first object is read, so on a machine with several processors or
                    // display configurations, only the first one is reported.
                    foreach (ManagementObject obj in searcher.Get())
                        return obj[key].ToString();
                }
            }
            catch (Exception)
            {
                // Return String.Empty
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the default value of the App Paths key for the executable, tries the WOW6432Node
        /// key when that value is empty, and returns the file version of the path found. An empty
        /// string is returned when no path is set, the file does not exist or any step throws.
        /// </summary>
        private string GetExcelVersion()
        {
            try
            {
                // OpenSubKey returns null when the key is absent, and the GetValue call then
                // throws; the catch below turns that into an empty string.
                var excel = Registry.LocalMachine.OpenSubKey(REG_EXCEL_32).GetValue("", "").ToString();
                if (string.IsNullOrEmpty(excel))
                {
                    excel = Registry.LocalMachine.OpenSubKey(REG_EXCEL_64).GetValue("", "").ToString();
                }
                if (!string.IsNullOrEmpty(excel) && File.Exists(excel))
                {
                    return FileVersionInfo.GetVersionInfo(excel).FileVersion;
                }

            }
            catch (Exception)
            {
                // Return String.Empty
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the Version value under the v4 and v4R subkeys of the 32-bit registry view. Each
        /// read has its own try, so a missing v4 key does not stop the v4R read. With both values
        /// the result is "VSTO v4 version=A VSTO v4R version=B"; with only v4R it starts with a
        /// space; with neither it is empty.
        /// </summary>
        private string GetVstoVersion()
        {
            try
            {
                string vsto_v4 = string.Empty;
                string vsto_v4R = string.Empty;
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (var RegKeyVSTO = localKey.OpenSubKey(REG_VSTO))
                    {
                        try
                        {
                            using (RegistryKey RegKeyVSTOv4 = RegKeyVSTO.OpenSubKey("v4"))
                            {
                                vsto_v4 = RegKeyVSTOv4.GetValue(WMI_FIELD_VERSION).ToString();
                            }
                        }
                        catch { }
                        try
                        {
                            using (RegistryKey RegKeyVSTOv4R = RegKeyVSTO.OpenSubKey("v4R"))
                            {
                                vsto_v4R = RegKeyVSTOv4R.GetValue(WMI_FIELD_VERSION).ToString();
                            }
                        }
                        catch { }
                    }
                }
                return (string.IsNullOrWhiteSpace(vsto_v4) ? string.Empty : $"VSTO v4 version={vsto_v4}") +
                    (string.IsNullOrWhiteSpace(vsto_v4R) ? string.Empty : $" VSTO v4R version={vsto_v4R}");
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the Release value from the 32-bit view of the v4 Full key and turns it into a
        /// label followed by the raw number in parentheses, with no space between them. When the
        /// key is missing the method throws internally and returns an empty string.
        /// </summary>
        private string GetNetFrameworkVersion()
        {
            try
            {
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey RegKey = localKey.OpenSubKey(REG_NET_FRAMEWORK))
                    {
                        string NetFrameworkVersion = "No 4.5 or later version detected";
                        // Convert.ToInt32 turns a missing Release value (null) into 0, which
                        // matches no branch and gives "No 4.5 or later version detected(0)".
                        int releaseKey = Convert.ToInt32(RegKey.GetValue("Release"));

                        // Exact release numbers are checked first, then lower bounds from highest
                        // to lowest, so the first bound that matches is the most specific one. For
                        // example, 500000 matches no exact value, passes the 393273 bound and
                        // gives "4.6 RC or later(500000)".
                        if (releaseKey == 378389)
                        {
                            NetFrameworkVersion = ".NET Framework 4.5";
                        }
                        else if (releaseKey == 378675)
                        {
                            NetFrameworkVersion = ".NET Framework 4.5.1 installed with Windows 8.1 or Windows Server 2012 R2";
                        }
                        else if (releaseKey == 378758)
                        {
                            NetFrameworkVersion = ".NET Framework 4.5.1 installed on Windows 8, Windows 7 SP1, or Windows Vista SP2";
                        }
                        else if (releaseKey == 379893)
                        {
                            NetFrameworkVersion = ".NET Framework 4.5.2";
                        }
                        else if (releaseKey == 393295 || releaseKey == 393297)
                        {
                            NetFrameworkVersion = ".NET Framework 4.6";
                        }
                        else if (releaseKey == 394254 || releaseKey == 394271)
                        {
                            NetFrameworkVersion = ".NET Framework 4.6.1";
                        }
                        else if (releaseKey == 394802 || releaseKey == 394806)
                        {
                            NetFrameworkVersion = ".NET Framework 4.6.2";
                        }
                        else if (releaseKey == 460798 || releaseKey == 460805)
                        {
                            NetFrameworkVersion = ".NET Framework 4.7";
                        }
                        else if (releaseKey == 461308 || releaseKey == 461310)
                        {
                            NetFrameworkVersion = ".NET Framework 4.7.1";
                        }
                        else if (releaseKey == 461808 || releaseKey == 461814)
                        {
                            NetFrameworkVersion = ".NET Framework 4.7.2";
                        }
                        else if (releaseKey >= 393273)
                        {
                            NetFrameworkVersion = "4.6 RC or later";
                        }
                        else if (releaseKey >= 379893)
                        {
                            NetFrameworkVersion = "4.5.2 or later";
                        }
                        else if (releaseKey >= 378675)
                        {
                            NetFrameworkVersion = "4.5.1 or later";
                        }
                        else if (releaseKey >= 378389)
                        {
                            NetFrameworkVersion = "4.5 or later";
                        }
                        return NetFrameworkVersion + "(" + releaseKey.ToString() + ")";
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks IsRegisteredLM before IsRegisteredCU, so a machine registered both ways reports
        /// "LM". Returns "None" when neither check is true and "Error" when either one throws.
        /// </summary>
        private string GetInstallationType()
        {
            try
            {
                var lmReg = new TRegTarget_BrariVan();
                // TRegTarget_BrariVan is created on each call; only its two registration checks
                // are used here.
                if (lmReg.IsRegisteredLM())
                {
                    return "LM";
                }

                if (lmReg.IsRegisteredCU())
                {
                    return "CU";
                }

                return "None";
            }
            catch
            {
                return "Error";
            }
        }

        /// <summary>
        /// The bool result of Refresh is returned, but the constructor does not look at it.
        /// </summary>
        private bool RefreshAutoUpgrade()
        {
            return CommonUtility.AutoUpgradeManagerSettings.Current.Refresh();
        }

        /// <summary>
        /// Maps the AllowAutomaticInstall flag to "On" or "Off"; there is no third value and no
        /// exception handling.
        /// </summary>
        private string GetAutoUpgrade()
        {
            if (!CommonUtility.AutoUpgradeManagerSettings.Current.AllowAutomaticInstall)
                return "Off";
            else
                return "On";
        }

        /// <summary>
        /// Returns VersionSelection as stored, which may be null if the settings hold none.
        /// </summary>
        private string GetAutoUpgradeVersion()
        {
            return CommonUtility.AutoUpgradeManagerSettings.Current.VersionSelection;
        }
    }
}
