/*
 * Builds a crash report in two stages. The constructor copies a snapshot of machine details from a
 * UsageTrackingDataMachineInfo, and HandleCrash later fills in the exception text, stack trace,
 * current memory and a UTC time stamp, then passes the report to
 * DataCollector.Instance.SaveCrashReport. Until HandleCrash runs, Exception, StackTrace and this
 * class's TimeStamp are null.
 */
using System;
using CrashReporting;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Globalization;


namespace DradaVo.UsageTracking.Data
{
    /// <summary>
    /// Implements CrashReportHandler through HandleCrash; the machine details are fixed at
    /// construction, while the crash details change on each HandleCrash call.
    /// </summary>
    public class UsageTrackingDataCrashReport : UsageTrackingData, CrashReportHandler
    {
        private const string CRASHREPORT_INFO_TYPE = "DataCollection";

        private const string CRASHREPORT_INFO_ID = "CrashInfo";

        private readonly string _osName;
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
        /// <summary>
        /// Unlike the other machine details this has a public setter, because HandleCrash replaces
        /// the value taken from the snapshot with the memory figure reported at crash time.
        /// </summary>
        public string AvailableMemory { get; set; }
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
        public string Exception { get; private set; }
        public string StackTrace { get; private set; }
        /// <summary>
        /// Declares its own TimeStamp, which hides the base class property of the same name; it
        /// holds the crash time set in HandleCrash, not the construction time kept by the base
        /// class.
        /// </summary>
        public string TimeStamp { get; private set; }

        /// <summary>
        /// Copies each machine detail field by field, so a value added to
        /// UsageTrackingDataMachineInfo is not reported here until it is also copied in this
        /// constructor.
        /// </summary>
        public UsageTrackingDataCrashReport(UsageTrackingDataMachineInfo machineInfo) : base(CRASHREPORT_INFO_TYPE, CRASHREPORT_INFO_ID)
        {
            _application = machineInfo.Application;
            _version = machineInfo.ApplicationVersion;
            _locale = machineInfo.Locale;
            _timeZone = machineInfo.TimeZone;
            _excelVersion = machineInfo.ExcelVersion;
            _oSVersion = machineInfo.OSVersion;
            _osName = machineInfo.OsName;
            _manufacturer = machineInfo.Manufacturer;
            _processorSpeed = machineInfo.ProcessorSpeed;
            _videoCard = machineInfo.VideoCard;
            AvailableMemory = machineInfo.AvailableMemory;
            _vstoInformation = machineInfo.VstoInformation;
            _netFrameworkInformation = machineInfo.NetFrameworkInformation;
            _installationType = machineInfo.InstallationType;
            _autoUpgrade = machineInfo.AutoUpgrade;
            _autoUpgradeVersion = machineInfo.AutoUpgradeVersion;
        }

        /// <summary>
        /// Overwrites any previous crash details, so calling it twice on one object saves the
        /// second crash's values.
        /// </summary>
        public void HandleCrash(string exceptionText, string stackTrace, string availableMemory)
        {
            TimeStamp = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Exception = exceptionText;
            StackTrace = stackTrace;
            AvailableMemory = availableMemory;

            // Saving happens after all crash fields are set, so the saved report already carries
            // the exception, stack trace and time stamp.
            DataCollector.Instance.SaveCrashReport(this);
        }
    }

}
