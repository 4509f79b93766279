/*
 * Finds processes named ProcessName and asks them to stop. Stop sends a notifier message and sets
 * a GlobalStore flag, polls through WaitToStop until the timeout runs out, and then falls back to
 * Kill.
 */
using System;
using System.Diagnostics;
using System.Threading;
using CU.Core;
using CU.ShMem;
using CU.WinForms;

namespace CUPublisher {
    public class CUPublisherCommon {
        public const String NotifierWindowName = @"CUPublisherNotifier";
        public const String ProcessName = "BrariVan";

        /// <summary>
        /// If enumeration throws, it answers true, so callers assume the process may still be alive
        /// instead of reporting it stopped.
        /// </summary>
        public static bool IsRunning() {
            try {
                return Process.GetProcessesByName(ProcessName).Length != 0;
            }
            catch (Exception) {
                return true;
            }
        }

        /// <summary>
        /// Ignores processes that have already exited; any exception while enumerating or reading
        /// HasExited also yields true.
        /// </summary>
        public static bool IsRunningElevated() {
            try {
                foreach (var p in Process.GetProcessesByName(ProcessName)) {
                    if ( ! p.HasExited) {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception) {
                return true;
            }
        }

        /// <summary>
        /// Returns true at once when nothing is running; once the timeout has passed, the result is
        /// whatever Kill returns.
        /// </summary>
        public static bool Stop(int toutMs, bool generateCredentials = false) {
            if ( ! IsRunning()) {
                return true;
            }
            if (generateCredentials) {
                RequestNewCredentialsThenStop();
            }
            else {
                RequestStop();
            }

            if (WaitToStop(toutMs)) {
                return true;
            }

            return Kill();
        }

        /// <summary>
        /// Stops at the first Kill that throws and returns false; processes killed before it stay
        /// killed.
        /// </summary>
        public static bool Kill() {
            try {
                foreach (var oProcess in Process.GetProcessesByName(ProcessName)) {
                    oProcess.Kill();
                }
                return true;
            }
            catch {
                return false;
            }
        }

        private static void SendNotification(int iNotify) {
            Notifier.Notify(ProcessName, NotifierWindowName, iNotify);
        }

        public static void RequestStop() {
            SendNotification(0);
            GlobalStore.SetFlag(0);
        }

        public static void RequestNewCredentialsThenStop() {
            SendNotification(1);
            GlobalStore.SetFlag(1);
        }

        /// <summary>
        /// Polls about once a millisecond; a throwing enumeration counts as running, so it then
        /// waits out the full timeout.
        /// </summary>
        public static bool WaitToStop(int toutMs) {
            if ( ! IsRunning()) {
                return true;
            }
            var cntd = new TCountdown(toutMs);
            while ( ! cntd.IsExpired) {
                Thread.Sleep(1);
                if ( ! IsRunning()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets only the flag; unlike the stop requests, it sends no notifier message.
        /// </summary>
        public static void RequestStartOrFocusLauncher() {
            GlobalStore.SetFlag(3);
        }
    }
}
