namespace WeldeFen.AutoUpdate
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Threading;
    using CU.Core;
    using CommonUtility;

    /// <summary>
    /// Supplies update URLs and performs downloads; the members are virtual so a subclass can
    /// replace them, as AutoUpdateDownloaderMock does with file-system reads.
    /// </summary>
    public class AutoUpdateDownloader
    {
        /// <summary>
        /// Instance to be used in release build.  It contains RealWebClient
        /// </summary>
        public AutoUpdateDownloader()
        {
        }

        /// <summary>
        /// Overridable virtual method that will return the custom Public Url to be used for autoupdates if we want to overwrite the one filled in the application configuration
        /// </summary>
        /// <returns></returns>
        public virtual string GetPublicUrl(bool overidePublicUrl, string versionSelection, string autoUpdatePublicUrl)
        {
            // BETA is checked first and is case-sensitive, so a beta selection always ignores any
            // override URL.
            if (versionSelection == "BETA")
            {
                return CommonUtility.AutoUpgradeManagerSettings.UseAltUpdatesPath ? "https://updates-pt.example/products/addin/beta" : "https://updates.example/products/addin/beta";
            }
            else if (!string.IsNullOrWhiteSpace(autoUpdatePublicUrl) && overidePublicUrl)
            {
                // The override applies only when the flag is set and the URL is not blank;
                // otherwise the default install path is used.
                return autoUpdatePublicUrl;
            }
            else
            {
                return CommonUtility.AutoUpgradeManagerSettings.UseAltUpdatesPath ? "https://updates-pt.example/products/addin/install" : "https://updates.example/products/addin/install";
            }

        }

        /// <summary>
        /// Overridable virtual method that will do a file download from the web server
        /// </summary>
        public virtual void DownloadFile(string environmentUrl, string fileName, string versionFolderPath, Action<object, AsyncCompletedEventArgs> downloadFileCallback, Action<object, DownloadProgressChangedEventArgs> downloadProgressCallback = null)
        {
            using (var webClient = new WebClient())
            {
                webClient.Headers.Set(HttpRequestHeader.UserAgent, $"DORDAZO {Branding.Product.Version.Full}");
                // A null completion callback throws here, before the download starts.
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadFileCallback.Invoke);
                if (downloadProgressCallback != null)
                {
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(downloadProgressCallback.Invoke);
                }

                // WebClient captures the current context when the async call starts, so clearing
                // it makes the callbacks run on pool threads instead of being posted back to the
                // calling thread. The calling thread keeps the cleared context afterwards.
                AsyncOperationManager.SynchronizationContext = null;
                // The parts are joined with a plain slash, e.g. ".../addin/install" and
                // "setup.exe" give ".../addin/install/setup.exe".
                webClient.DownloadFileAsync(new Uri(string.Join("/", environmentUrl, fileName)), Path.Combine(versionFolderPath, fileName));
            }

        }

        /// <summary>
        /// Overridable virtual method that will do a Http Get request to a specific endpoint and return its string content
        /// </summary>
        public virtual string DownloadString(string url, string urlSufix)
        {
            using (var webClient = new WebClient())
            {
                webClient.Headers.Set(HttpRequestHeader.UserAgent, $"DORDAZO {Branding.Product.Version.Full}");
                AsyncOperationManager.SynchronizationContext = null;
                return webClient.DownloadString(string.Join("/", url, urlSufix));
            }
        }

    }
}
