/*
 * Holds the auto-upgrade preferences and stores them as attributes of one UpgradeSettings element
 * in an XML file under the Data folder. The constructor sets defaults and the file path.
 * LoadAutoUpgradeSettings creates the file from those defaults when it is absent, overlays each
 * value it can parse, and rewrites the file when attributes are missing. SaveAutoUpgradeSettings
 * writes all eight properties at once. The nested Current class builds a fresh instance, loads it
 * and copies three values into static properties for process-wide reads, while the constants name
 * update folders, log files, URLs and a registry key.
 */
using System;

using System.Xml.Linq;
using static CU.Core.Branding;
using System.IO;

namespace CommonUtility
{
    /// <summary>
    /// Class that handle logic regarding getting auto upgrade manager settings s
    /// auto upgrade manager settings are stored in Data folder.
    /// </summary>
    public class AutoUpgradeManagerSettings
    {
        public const string UPDATES_FOLDER_NAME = "updates";
        public const string UPDATES_ERROR_LOG_NAME = "version_update_errors.txt";

        /// <summary>
        /// Public and writable, so any caller can replace the marker-file result after the static
        /// constructor has set it.
        /// </summary>
        public static bool UseAltUpdatesPath = false;
        private const string ALT_UPDATES_PATH_SWITCH_FILE_NAME = "UsePTUpdates";

        private const string UPDATES_SETTINGS_FILE_NAME= "UpgradeSettings.xml";

        private string _settingsFolderPath { get; set; }

        /// <summary>
        /// 1.8E+06 ms is 30 * 60 * 1000, i.e. 30 minutes; it is also the floor applied when
        /// loading.
        /// </summary>
        private const double UPDATES_TIMER_TICK = 1.8E+06;//30 * 60 * 1000; 30 min

        /// <summary>
        /// The alternate updates path is chosen only by the presence of a marker file in the Data
        /// folder, checked once per process.
        /// </summary>
        static AutoUpgradeManagerSettings()
        {
            // Only existence counts and the marker's content is never read; a directory with that
            // name does not count, because FileInfo.Exists is false for directories.
            UseAltUpdatesPath = new FileInfo(System.IO.Path.Combine(Folder.Data, ALT_UPDATES_PATH_SWITCH_FILE_NAME)).Exists;
        }

        public const string UPDATES_DOWNLOAD_SUCCESSFULLY_FINISHED     = "New installer successfully downloaded.";
        public const string DOWNLOAD_FINISHED_BETA_VERSION             = "Version type: beta";

        /// <summary>
        /// The four URLs pair a standard and an alternate host with install and beta paths; nothing
        /// in this class chooses among them.
        /// </summary>
        public const string AUTO_UPDATES_PUBLIC_URL                    = @"https://download.vendor.example/products/addin/install";
        public const string AUTO_UPDATES_PUBLIC_URL_BETA               = @"https://download.vendor.example/products/addin/beta";
        public const string AUTO_UPDATES_PUBLIC_URL_PT                 = @"https://download.pt.vendor.example/products/addin/install";
        public const string AUTO_UPDATES_PUBLIC_URL_BETA_PT            = @"https://download.pt.vendor.example/products/addin/beta";

        public const string AUTO_UPDATES_URL_PATH_DIRECTORY            = @"directory";
        public const string AUTO_UPDATES_URL_PATH_INFO                 = @"info";

        public const string AUTO_UPDATES_CURRENT_ENVIRONMENT           = @"DEFAULT";

        /// <summary>
        /// Milliseconds; a loaded value replaces the default only if it is strictly greater than
        /// 1.8E+06, so 600000 (10 minutes) or exactly 1800000 keeps the default, while 3600000 (one
        /// hour) is taken.
        /// </summary>
        public double UpdatesTimerTick { get; set; }

        public bool EnableUpdatesDownload { get; set; }

        /// <summary>
        /// Empty by default and kept empty when the file's value is blank or whitespace; it is
        /// stored under the attribute DownloadLinkMainPart.
        /// </summary>
        public string AutoUpdatePublicUrl { get; set; }
        /// <summary>
        /// The property name as spelled here is also the XML attribute name, so changing either
        /// spelling stops existing files from loading it.
        /// </summary>
        public bool OveridePublicUrl { get; set; }

        public bool AllowAutomaticInstall { get; set; }

        public bool ShowNotifications { get; set; }

        public bool AllowAutomaticDownload { get; set; }

        /// <summary>
        /// Defaults to "PROD"; on load any non-whitespace string is accepted unchecked.
        /// </summary>
        public string VersionSelection { get; set; }

        /// <summary>
        /// A path relative to a registry hive; which hive it is opened under is not decided in this
        /// class.
        /// </summary>
        public const string REG_RUN_ONCE                       = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
        public const string REG_RUN_ONCE_INSTALLER_KEY         = "DordazoAutoUpdate";

        public const string MOCK_FOLDER_NAME = @"C:\temp\mockautoupdate";
        /// <summary>
        /// These defaults stay in place for any attribute that is absent or unparsable, and they
        /// are what gets written when the file is first created.
        /// </summary>
        public AutoUpgradeManagerSettings()
        {
            // Despite the name this holds the full path of the settings file, not a folder.
            _settingsFolderPath = System.IO.Path.Combine(Folder.Data, UPDATES_SETTINGS_FILE_NAME);
            UpdatesTimerTick        = UPDATES_TIMER_TICK;
            EnableUpdatesDownload   = true;
            AutoUpdatePublicUrl     = System.String.Empty;
            OveridePublicUrl        = false;
            ShowNotifications       = false;
            AllowAutomaticInstall   = true;
            AllowAutomaticDownload  = true;
            VersionSelection        = "PROD";
        }

        public void SaveAutoUpgradeSettings()
        {
            XDocument doc = new XDocument();
            // XAttribute formats bools as "true" and "false", which bool.TryParse reads back
            // during loading.
            XElement updateSettings = new XElement("UpgradeSettings",
                                    new XAttribute("UpdatesTimerTick", UpdatesTimerTick),
                                    new XAttribute("EnableUpdatesDownload", EnableUpdatesDownload),
                                    new XAttribute("OveridePublicUrl", OveridePublicUrl),
                                    new XAttribute("DownloadLinkMainPart", AutoUpdatePublicUrl),
                                    new XAttribute("ShowNotifications", ShowNotifications),
                                    new XAttribute("AllowAutomaticInstall", AllowAutomaticInstall),
                                    new XAttribute("AllowAutomaticDownload", AllowAutomaticDownload),
                                    new XAttribute("VersionSelection", VersionSelection)
                                    );
            doc.Add(updateSettings);
            // Replaces any existing file whole. Exceptions here, such as a missing Data folder, go
            // to the caller, but when called from Load they are caught and turn into false.
            doc.Save(_settingsFolderPath);
        }

        /// <summary>
        /// Creates the file with defaults when absent, then overlays each attribute that parses;
        /// unparsable values keep the default silently. Returns false on any exception, such as
        /// malformed XML or a missing root element.
        /// </summary>
        public bool LoadAutoUpgradeSettings()
        {
            bool isChanged = false;
            try
            {
                if (!File.Exists(_settingsFolderPath))
                {
                    // The new file holds every attribute, so on a first run isChanged stays false
                    // and no second save happens.
                    SaveAutoUpgradeSettings();
                }
                XDocument doc = XDocument.Load(_settingsFolderPath);
                // If the root element has another name this is null, the next line throws, and the
                // method returns false before any property has changed.
                XElement updatesSetting = doc.Element("UpgradeSettings");
                XAttribute att = updatesSetting.Attribute("EnableUpdatesDownload");
                if (att != null)
                {
                    bool value;
                    if (bool.TryParse(att.Value, out value))
                    {
                        EnableUpdatesDownload = value;
                    }
                }
                else
                {
                    // A missing attribute (not an unparsable one) marks the file for rewriting, so
                    // older files gain the new attributes with current values.
                    isChanged = true;
                }

                att = updatesSetting.Attribute("UpdatesTimerTick");
                if (att != null)
                {
                    double value;
                    if (double.TryParse(att.Value, out value))
                    {
                        //30 min min.
                        if (value > UPDATES_TIMER_TICK)
                        {
                            UpdatesTimerTick = value;
                        }
                    }
                }
                else
                {
                    isChanged = true;
                }

                att = updatesSetting.Attribute("OveridePublicUrl");
                if (att != null)
                {
                    bool value;
                    if (bool.TryParse(att.Value, out value))
                    {
                        OveridePublicUrl = value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                // DownloadLinkMainPart is the file's name for AutoUpdatePublicUrl; renaming either
                // breaks existing files.
                att = updatesSetting.Attribute("DownloadLinkMainPart");
                if (att != null)
                {
                    //To prevent empty link specification.
                    if (!string.IsNullOrWhiteSpace(att.Value))
                    {
                        AutoUpdatePublicUrl = att.Value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                att = updatesSetting.Attribute("ShowNotifications");
                if (att != null)
                {
                    bool value;
                    if (bool.TryParse(att.Value, out value))
                    {
                        ShowNotifications = value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                att = updatesSetting.Attribute("AllowAutomaticInstall");
                if (att != null)
                {
                    bool value;
                    if (bool.TryParse(att.Value, out value))
                    {
                        AllowAutomaticInstall = value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                att = updatesSetting.Attribute("AllowAutomaticDownload");
                if (att != null)
                {
                    bool value;
                    if (bool.TryParse(att.Value, out value))
                    {
                        AllowAutomaticDownload = value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                att = updatesSetting.Attribute("VersionSelection");
                if (att != null)
                {
                    // Same rule as the link: whitespace leaves "PROD" or the previous value in
                    // place.
                    if (!string.IsNullOrWhiteSpace(att.Value))
                    {
                        VersionSelection = att.Value;
                    }
                }
                else
                {
                    isChanged = true;
                }

                // Rewriting saves every property, including values just loaded, so only missing
                // attributes change on disk.
                if (isChanged)
                {
                    SaveAutoUpgradeSettings();
                }

                // True means the file was read, whether or not it was rewritten.
                return true;
            }
            catch (System.Exception) { return false; }


        }

        /// <summary>
        /// Process-wide snapshot of three settings, updated only by Refresh.
        /// </summary>
        public static class Current
        {
            /// <summary>
            /// Only Refresh sets these, so before its first call they read false, false and null.
            /// </summary>
            public static bool AllowAutomaticInstall { get; private set; }
            public static bool AllowAutomaticDownload { get; private set; }
            public static string VersionSelection { get; private set; }
            public static bool Refresh() 
            { 
                // Every call creates a new instance and reads the disk again; nothing is cached
                // between calls.
                AutoUpgradeManagerSettings aums = new AutoUpgradeManagerSettings();
                // The value is whether loading succeeded, not whether the file was rewritten.
                bool isChanged = aums.LoadAutoUpgradeSettings();

                // These are copied even when loading failed, so after an exception partway
                // through, the published values mix file values read before the failure with
                // constructor defaults.
                AllowAutomaticInstall = aums.AllowAutomaticInstall;
                AllowAutomaticDownload = aums.AllowAutomaticDownload;
                VersionSelection = aums.VersionSelection;
                return isChanged;
            }
        }
    }
}
