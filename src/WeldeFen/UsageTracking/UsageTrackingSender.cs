using System;
using System.IO;
using System.Net;
using CommonUtility;
using DradaVo.UsageTracking;
using ServerInfoConfigurations;

namespace WeldeFen.UsageTracking
{
    /// <summary>
    /// Sends the activity-log files the DataCollector has rolled over (ReadyToBeSent_*.txt in the
    /// log folder's "Activity log") to the usage-tracking server, gzip-compressed, and deletes each
    /// file once the server accepted it. Runs at Init and then every hour. Without a configured
    /// "UsageTracking" server, or with usage tracking disabled, the files stay where they are.
    /// </summary>
    public class UsageTrackingSender : IDisposable
    {
        private const string USAGE_TRACKING_FOLDER_NAME = "Activity log";
        private const string READY_FILES_PATTERN = "ReadyToBeSent_*.txt";
        private const double SEND_TIMER_TICK = 60 * 60 * 1000;

        private static readonly Lazy<UsageTrackingSender> ourInstance = new Lazy<UsageTrackingSender>(() => new UsageTrackingSender(), true);
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(UsageTrackingSender));
        private readonly object myLock = new object();
        private System.Timers.Timer myTimer;

        public static UsageTrackingSender Instance { get { return ourInstance.Value; } }

        private UsageTrackingSender() { }

        /// <summary>
        /// Calling Init again replaces the timer, so only one keeps firing.
        /// </summary>
        public void Init()
        {
            Dispose();
            myTimer = new System.Timers.Timer(SEND_TIMER_TICK) { AutoReset = true };
            myTimer.Elapsed += (s, e) => SendPending();
            myTimer.Enabled = true;
            System.Threading.Tasks.Task.Run(() => SendPending());
        }

        /// <summary>
        /// Sends the files oldest first and stops at the first failure, so the rest are retried on
        /// the next run.
        /// </summary>
        public void SendPending()
        {
            lock (myLock)
            {
                try
                {
                    if (FSSettingsManager.Instance.FSSettings?.DisableUT == true)
                        return;

                    string url = ServerInfoConfigurationManager.GetServerInfo("UsageTracking", FSSettingsManager.Instance.FSSettings?.Environment ?? "Default").Url;
                    string folder = Path.Combine(CU.Core.Branding.Folder.Log, USAGE_TRACKING_FOLDER_NAME);
                    if (string.IsNullOrWhiteSpace(url) || !Directory.Exists(folder))
                        return;

                    var files = Directory.GetFiles(folder, READY_FILES_PATTERN);
                    Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                    foreach (var file in files)
                    {
                        // The files hold a comma-led list of JSON objects; the leading comma goes
                        // and the whole becomes one JSON array.
                        string content = File.ReadAllText(file).Trim().TrimStart(',');
                        using (var client = new WebClient())
                        {
                            client.Headers[HttpRequestHeader.ContentType] = "application/json";
                            client.Headers[HttpRequestHeader.ContentEncoding] = "gzip";
                            client.UploadData(url, "POST", GzipCompresser.Compress("[" + content + "]"));
                        }
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    logger.warn("Usage tracking upload failed: " + ex.Message);
                }
            }
        }

        public void Dispose()
        {
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
        }
    }
}
