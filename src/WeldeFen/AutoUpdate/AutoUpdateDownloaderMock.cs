namespace WeldeFen.AutoUpdate
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;

    /// <summary>
    /// Mock versino of the Auto Update Downloader
    /// </summary>
    public class AutoUpdateDownloaderMock : AutoUpdateDownloader
    {

        /// <summary>
        /// Overriden to Return the Mock Public URL path for Auto Update
        /// </summary>
        /// <returns></returns>
        public override string GetPublicUrl(bool overidePublicUrl, string versionSelection, string autoUpdatePublicUrl)
        {
            // DownloadFile and DownloadString combine this folder with their file names through
            // Path.Combine.
            return @"C:\temp\mockautoupdate";
        }

        /// <summary>
        /// Overriden to use file system files
        /// </summary>
        public override void DownloadFile(string environmentUrl, string fileName, string versionFolderPath, Action<object, AsyncCompletedEventArgs> downloadFileCallback, Action<object, DownloadProgressChangedEventArgs> downloadProgressCallback)
        {
            var sourceFile = Path.Combine(environmentUrl, fileName);
            var destinationFile = Path.Combine(versionFolderPath, fileName);

            // A missing source file is skipped without an error.
            if (File.Exists(sourceFile))
            {
                // File.Copy throws if the destination file already exists.
                File.Copy(sourceFile, destinationFile);
            }
            // Runs synchronously on the caller's thread and always reports success: no error, not
            // cancelled.
            downloadFileCallback(new object(), new AsyncCompletedEventArgs(null, false, new object()));
        }

        /// <summary>
        /// Overriden to use file system files
        /// </summary>
        public override string DownloadString(string url, string urlSufix)
        {
            // ".txt" is appended, e.g. "latest" reads C:\temp\mockautoupdate\latest.txt.
            var filePath = Path.Combine(url, $"{urlSufix}.txt");

            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }

            // A missing file yields an empty string rather than an exception.
            return string.Empty;
        }

    }
}
