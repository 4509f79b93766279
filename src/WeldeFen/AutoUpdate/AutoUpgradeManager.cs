namespace WeldeFen.AutoUpdate
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using CommonUtility;
    using CU.Core;
    using Newtonsoft.Json;

    /// <summary>
    /// Looks for a newer installer on the updates server every UpdatesTimerTick: reads the
    /// installer info, downloads a newer installer into Data\updates\&lt;version&gt;, checks its
    /// checksum, and then registers it to run at the next logon and/or offers it from the tray,
    /// as the UpgradeSettings.xml settings allow. The mock downloader is used when the mock folder
    /// exists.
    /// </summary>
    public class AutoUpgradeManager
    {
        private static readonly Lazy<AutoUpgradeManager> ourInstance = new Lazy<AutoUpgradeManager>(() => new AutoUpgradeManager(), true);
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(AutoUpgradeManager));

        private readonly object myLock = new object();
        private AutoUpgradeManagerSettings mySettings;
        private AutoUpdateDownloader myDownloader;
        private System.Timers.Timer myTimer;
        private volatile bool myIsDownloading;

        public static AutoUpgradeManager Instance { get { return ourInstance.Value; } }

        private AutoUpgradeManager() { }

        private string UpdatesFolder { get { return Path.Combine(Branding.Folder.Data, AutoUpgradeManagerSettings.UPDATES_FOLDER_NAME); } }

        /// <summary>
        /// Loads the settings, starts the timer and runs a first check in the background.
        /// </summary>
        public void Initialize()
        {
            myDownloader = Directory.Exists(AutoUpgradeManagerSettings.MOCK_FOLDER_NAME) ? new AutoUpdateDownloaderMock() : new AutoUpdateDownloader();
            SettingsChanged();
            StartUpdate();
        }

        /// <summary>
        /// Reloads the settings and restarts the timer with the interval they give.
        /// </summary>
        public void SettingsChanged()
        {
            lock (myLock)
            {
                mySettings = new AutoUpgradeManagerSettings();
                mySettings.LoadAutoUpgradeSettings();
                AutoUpgradeManagerSettings.Current.Refresh();

                if (myTimer != null)
                {
                    myTimer.Stop();
                    myTimer.Dispose();
                }
                myTimer = new System.Timers.Timer(mySettings.UpdatesTimerTick) { AutoReset = true };
                myTimer.Elapsed += (s, e) => CheckForUpdates();
                myTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Runs a check now, in the background.
        /// </summary>
        public void StartUpdate()
        {
            System.Threading.Tasks.Task.Run(() => CheckForUpdates());
        }

        private void CheckForUpdates()
        {
            AutoUpgradeManagerSettings settings;
            lock (myLock)
            {
                settings = mySettings;
                if (settings == null || !settings.EnableUpdatesDownload || !settings.AllowAutomaticDownload || myIsDownloading)
                    return;
                myIsDownloading = true;
            }

            bool downloading = false;
            try
            {
                string url = myDownloader.GetPublicUrl(settings.OveridePublicUrl, settings.VersionSelection, settings.AutoUpdatePublicUrl);
                var info = JsonConvert.DeserializeObject<InstallerInfo>(myDownloader.DownloadString(url, AutoUpgradeManagerSettings.AUTO_UPDATES_URL_PATH_INFO));
                Version available, current;
                if (info == null || string.IsNullOrWhiteSpace(info.Installer)
                    || !Version.TryParse(info.Version, out available)
                    || !Version.TryParse(Branding.Product.Version.Full, out current)
                    || available <= current)
                    return;

                // The installer is given either by name, beside the info, or by full URL.
                string sourceUrl = url;
                string fileName = info.Installer;
                int slash = info.Installer.LastIndexOf('/');
                if (Uri.IsWellFormedUriString(info.Installer, UriKind.Absolute) && slash > 0)
                {
                    sourceUrl = info.Installer.Substring(0, slash);
                    fileName = info.Installer.Substring(slash + 1);
                }

                string versionFolder = Path.Combine(UpdatesFolder, info.Version);
                string installerPath = Path.Combine(versionFolder, fileName);
                if (File.Exists(installerPath) && checksumMatches(installerPath, info.CheckSum))
                {
                    onInstallerReady(installerPath, settings);
                    return;
                }

                Directory.CreateDirectory(versionFolder);
                if (File.Exists(installerPath))
                    File.Delete(installerPath);
                downloading = true;
                myDownloader.DownloadFile(sourceUrl, fileName, versionFolder, (sender, e) => onDownloaded(e, installerPath, info, settings));
            }
            catch (Exception ex)
            {
                logError("Update check failed: " + ex.Message);
            }
            finally
            {
                if (!downloading)
                    myIsDownloading = false;
            }
        }

        private void onDownloaded(AsyncCompletedEventArgs e, string installerPath, InstallerInfo info, AutoUpgradeManagerSettings settings)
        {
            try
            {
                if (e.Error != null || e.Cancelled)
                {
                    logError("Download of " + info.Installer + " failed: " + (e.Error?.Message ?? "cancelled"));
                    return;
                }
                if (!File.Exists(installerPath) || !checksumMatches(installerPath, info.CheckSum))
                {
                    logError("Downloaded installer " + installerPath + " does not match its checksum.");
                    if (File.Exists(installerPath))
                        File.Delete(installerPath);
                    return;
                }
                logger.info(AutoUpgradeManagerSettings.UPDATES_DOWNLOAD_SUCCESSFULLY_FINISHED + " " + installerPath
                    + (settings.VersionSelection == "BETA" ? " " + AutoUpgradeManagerSettings.DOWNLOAD_FINISHED_BETA_VERSION : string.Empty));
                onInstallerReady(installerPath, settings);
            }
            catch (Exception ex)
            {
                logError("Installing the update failed: " + ex.Message);
            }
            finally
            {
                myIsDownloading = false;
            }
        }

        private static void onInstallerReady(string installerPath, AutoUpgradeManagerSettings settings)
        {
            if (settings.AllowAutomaticInstall)
                AutoUpgradeManagerRunOnce.CreateOrUpdateRunOnceRegistry(installerPath);
            if (settings.ShowNotifications)
                AutoUpdateNotification.Instance.Start(installerPath);
        }

        /// <summary>
        /// The checksum is the hex MD5 (32 digits) or SHA-256 (64 digits) of the file; an info
        /// without a checksum accepts the file.
        /// </summary>
        private static bool checksumMatches(string path, string checkSum)
        {
            if (string.IsNullOrWhiteSpace(checkSum))
                return true;
            checkSum = checkSum.Trim();
            using (HashAlgorithm hash = checkSum.Length == 32 ? (HashAlgorithm)MD5.Create() : SHA256.Create())
            using (var stream = File.OpenRead(path))
            {
                string actual = string.Concat(hash.ComputeHash(stream).Select(b => b.ToString("x2")));
                return string.Equals(actual, checkSum, StringComparison.OrdinalIgnoreCase);
            }
        }

        private void logError(string message)
        {
            logger.error(message);
            try
            {
                Directory.CreateDirectory(UpdatesFolder);
                File.AppendAllText(Path.Combine(UpdatesFolder, AutoUpgradeManagerSettings.UPDATES_ERROR_LOG_NAME), DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
