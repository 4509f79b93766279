/*
 * Process-wide holder for four settings groups that starts them together and pushes their current
 * values out. Initialize creates the groups, runs Synchronize, and only then starts each group's
 * read service. Synchronize sends one update per group and waits for all of them together.
 */
using CU.WinForms;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorneNex.ConnectionSettings
{
    internal class ConnectionSettings : IDisposable
    {
        /// <summary>
        /// Single instance; the private constructor stops any other instance from being made.
        /// </summary>
        public static ConnectionSettings Instance { get; } = new ConnectionSettings();
        private ConnectionSettings()
        {
        }
        private volatile ZephyrSettings _zephyrSettings = default;
        private volatile CScreenSettings _cScreenSettings = default;
        private volatile IPA_Settings _ipaSettings = default;
        private volatile GlobalSettings _globalSettings = default;
        private volatile bool _isInitialized = false;
        public void Initialize()
        {
            _zephyrSettings = new ZephyrSettings();
            _cScreenSettings = new CScreenSettings();
            _ipaSettings = new IPA_Settings();
            _globalSettings = new GlobalSettings();
            // The flag is set before Synchronize runs, because Synchronize returns false while it
            // is unset.
            _isInitialized = true;
            Synchronize();
            _zephyrSettings.Initialize();
            _cScreenSettings.Initialize();
            _ipaSettings.Initialize();
            _globalSettings.Initialize();
        }
        public bool Synchronize()
        {
            if(_isInitialized == false)
            {
                return false;
            }
            // Only the first group's Update is told to load settings. The other three are passed
            // false, which for CScreenSettings means the manager's current values are sent without
            // reloading.
            var zephyrSvc = _zephyrSettings.Update(true);
            var cscreenSvc = _cScreenSettings.Update(false);
            var ipaSvc = _ipaSettings.Update(false);
            var globalSvc = _globalSettings.Update(false);

            // A group with nothing to send returns null and is left out of the wait.
            List<CU.ShMem.INodeSvc> svcs = new List<CU.ShMem.INodeSvc>(4);
            if (zephyrSvc != null) svcs.Add(zephyrSvc);
            if (cscreenSvc != null) svcs.Add(cscreenSvc);
            if (ipaSvc != null) svcs.Add(ipaSvc);
            if (globalSvc != null) svcs.Add(globalSvc);
            const int WAIT_TIMEOUT_MS = 5000;//5sec
            // Returns whatever WaitForAll reports for the collected services.
            return CU.ShMem.NodeSvcUtil.WaitForAll(WAIT_TIMEOUT_MS, svcs.ToArray());
        }
        // To detect redundant calls
        private volatile bool _disposedValue = false;
        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // The null checks cover a Dispose that comes before Initialize; later calls do
                // nothing.
                _cScreenSettings?.Dispose();
                _ipaSettings?.Dispose();
                _zephyrSettings?.Dispose();
                _globalSettings?.Dispose();
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
