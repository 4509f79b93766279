using System;
using System.Collections.Generic;
using CommonUtility;
using DradaVo.ConnectionManager.Launcher.Interfaces;
using DradaVo.ConnectionManager.ELJ.Interfaces;
using DradaVo.ConnectionManager.CScreen.Interfaces;
using DradaVo.ConnectionManager.IPA.Interfaces;
using DradaVo.ConnectionManager.WELSALIO.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.IDAPI.Interfaces;
using DradaVo.ConnectionManager.ZE.Interfaces;

namespace DradaVo.ConnectionManager.Interfaces
{
    // This interface manages all the services supplies by DRM.
    public interface IConnectionManager : DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager<DradaVo.ConnectionManager.Entities.Input, DradaVo.ConnectionManager.Entities.Output>, DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager, IDisposable
    {
        // [1] Information only (i.e. READ ONLY)

        // Exposes the Launcher Service Connection Manager (if it is instantiated)
        ILauncherConnectionManager LauncherConnectionManager { get; }

        // Exposes the SSO Service Connection Manager (if it is instantiated)
        ISSOConnectionManager SSOConnectionManager { get; }

        // Exposes the Zephyr Service Connection Manager (if it is instantiated)
        IZephyrConnectionManager ZephyrConnectionManager { get; }

        // Exposes the ELJ Service Connection Manager (if it is instantiated)
        IELJConnectionManager ELJConnectionManager { get; }

        // Exposes the CScreen Service Connection Manager (if it is instantiated)
        ICScreenConnectionManager CScreenConnectionManager { get; }

        // Exposes the IPA Service Connection Manager (if it is instantiated)
        IIPAConnectionManager IPAConnectionManager { get; }

        // Exposes the WELSALIO Service Connection Manager (if it is instantiated)
        IITDSConnectionManager WELSALIOConnectionManager { get; }

        // Exposes the IDAPI Service Connection Manager (if it is instantiated)
        IIDAPIConnectionManager IDAPIConnectionManager { get; }

        // Exposes the ZE Service Connection Manager (if it is instantiated)
        IZEConnectionManager ZEConnectionManager { get; }

        #region Initialization

        /// <summary>
        /// Supplies connection details from a SAML login as a flat key/value set.
        /// </summary>
        void SetSAMLConnectionInfo(Dictionary<string, object> connInfo);

        // Set the recurring device refresh frequency.
        // Valid values: -1 (disabled), 0 (every time a new connection is established), > 0 (time in minutes, value is clipped to a minimum of 15 min)
        void SetRecurringRefreshFrequency(int recurringRefreshFrequency);

        #endregion // Initialization

        #region Run-time Operations

        // This method will instruct the ConnectionManager to start establishing a connection with
        // the ICE and SSO backend servers. Each of these two kinds of service connections is initiated
        // asynchronously and the connection status can be observed by using this connection manager's
        // connection status observer method.
        void Start();

        // Instructs the ConnectionManager to issue signout request to its services and then to
        // stop all background operations. If the ConnectionManager has not been previously started once,
        // this method has no effect.
        void Stop();

        #region Wake Up / Fall Asleep

        // Asynchronous wake up call. Does nothing if the call returns false and the service does not
        // need to be asleep. Calls back (with a 'true') as soon as the connection is restored. The call is non-blocking.
        // Refresh is also triggered in the process. See NotifyCredentialsExpired for credentials re-entry upon
        // the user's waking up the service if needed.
        // This method returns the wake-up necessity flag that reflects sleep / wake-up status.
        bool WakeUp();

        // Asynchronous fall asleep call. Services are NOT destroyed but just merely fall asleep.
        // Disabled while a notifications request is still pending - pass `force = true` to fall
        // asleep even with an outstanding request, in which case the pending notification request
        // is cancelled and its callback invoked with a null result.
        // The method returns false if the fall asleep request was inconsequential.
        // This method returns the wake-up necessity flag that reflects sleep / wake-up status.
        bool FallAsleep(bool force = false);

        #endregion // Wake Up / Fall Asleep

        #region Usage Rights

        // Poke the DRM (force re-validation etc. in a separate thread).
        void Poke();

        #endregion

        #endregion // Run-time Operations

        #region Notifications (Admin Messages)

        // Schedules an asynchronous request for the application's notifications list. The
        // connection manager picks the target itself: the Zephyr server URL when a Zephyr session
        // is in effect, otherwise the configured SSO notifications URL. Both endpoints serve the
        // same Alert/AlertList/AlertRecipient JSON payload, authenticate via the SSO cookie or
        // the Zephyr username/key respectively, and are still responding in situations where
        // everything else is unreachable.
        //
        // options is a flat set of (key, value) request parameters following the
        // ICEFormEncodedData convention - use the keys declared in AlertsApiParameters.
        // IgnoreActiveState triggers the fresh-fetch path and forces WhenActive to be omitted:
        // the user has explicitly opted in to a pull. Mode-specific keys (UserNeuronIds and
        // WhenActive for personal mode; Profiles and CollectionId for admin mode) are only
        // valid on the SSO path - the Zephyr server is single-form. Custom defined parameters
        // (in UserDefinedParameters JS object) are not supported.
        //
        // Returns a unique integer ID immediately. The callback is invoked once when the request
        // settles, with the same thread-affinity guarantee as the credentials observer:
        // on failure (no server URL, network error, etc.) the json argument is null and the error
        // argument carries the error string.
        int PostNotificationsRequest(
            Dictionary<string, object> options,
            Action<int /*requestId*/, string /*json*/, string /*error*/> callback);

        // Cancels a in-progress request returned from PostNotificationsRequest.
        // Returns true if the request was found and cancelled; false if the ID was
        // unknown
        bool CancelNotificationsRequest(int notificationId);
        #endregion
    }
}
