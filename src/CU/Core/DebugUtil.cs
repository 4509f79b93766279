/*
 * Routes informational messages to a host-supplied DShowInfoBox delegate, doing nothing when it is
 * unset. Also offers a disposable timer that reports elapsed milliseconds through the same path.
 */
using System;

namespace CU.Core
{
    public class DebugUtil
    {
        public static Action<string, string> DShowInfoBox;
        public static void ShowInfo(string text, string title)
        {
            DShowInfoBox?.Invoke(text, title);
        }
        public static void ShowInfo(string text)
        {
            ShowInfo(text, "Info");
        }
        /// <summary>
        /// Meant for a using block: the elapsed-time message is shown when the returned object is
        /// disposed.
        /// </summary>
        public static IDisposable ShowElapsedTime(string name)
        {
            return new TProfile(name);
        }
        private class TProfile : IDisposable
        {
            private TStopWatch mySW;
            private string myTitle;
            public TProfile(string name)
            {
                myTitle = "Time measurement for " + name;
                mySW = new TStopWatch();
            }
            public void Dispose()
            {
                double e = mySW.ElapsedMs;
                string info = $"{e} ms";
                DebugUtil.ShowInfo(info, myTitle);
            }
        }
        /// <summary>
        /// Returns condition unchanged; a false condition passes through Failed, which returns
        /// false.
        /// </summary>
        public static bool Verify(bool condition, string message = null)
        {
            if (condition)
            {
                return true;
            }
            return Failed(message);
        }
        public static bool Failed(string message = null)
        {
            return false;
        }
        public static void ReportException(Exception ex)
        {
        }
    }
}
