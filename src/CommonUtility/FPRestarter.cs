using System;
using System.Diagnostics;
using System.IO;

namespace CommonUtility
{
    /// <summary>
    /// Starts the publisher from the add-in side, or asks the running one to close and starts it
    /// again. The publisher executable sits beside this assembly.
    /// </summary>
    public static class FPRestarter
    {
        private const int StopTimeoutMs = 5000;

        public static bool StartPublisher()
        {
            try
            {
                var folder = Path.GetDirectoryName(typeof(FPRestarter).Assembly.Location);
                return Process.Start(Path.Combine(folder, DradaVo.Constants.FS_PUBLISHER_URL)) != null;
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"[Warning]: Unable to start the publisher. Reason: {ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// With generateCredentials the publisher makes new credentials before it closes.
        /// </summary>
        public static bool RestartPublisher(bool generateCredentials)
        {
            CUPublisher.CUPublisherCommon.Stop(StopTimeoutMs, generateCredentials);
            return StartPublisher();
        }
    }
}
