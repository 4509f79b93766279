using System;
using CU.Core;
using DORLABEX.Core;
using DORLABEX.Providers.ELJProvider;

namespace DL.ElmeLor
{
    /// <summary>
    /// Process-wide single instance that owns one Provider; its lifetime is controlled by
    /// GetInstance and Release.
    /// </summary>
    public class ProxyProvider
    {
        private Provider _quoteProvider;
        
        #region Singletone
        private static ProxyProvider ourInstance = null;


        #region Replies

        /// <summary>
        /// Builds the reply for an unrecognised request type, pairing an Error status with an error
        /// value for the same request.
        /// </summary>
        private IDLReply ExecuteUnknown(IDLRequest rq)
        {
            IDLStatus rqStatus = DLValueFactory.Instance.ConstructStatus(EDLStatusCode.Error, "Unknonw RqTypeID");
            IDLValue rqData = DLValueFactory.Instance.ConstructError("Unknown RqTypeID");
            return DLValueFactory.Instance.ConstructReply(rq, rqStatus, rqData);
        }

        #endregion


        /// <summary>
        /// Calls the static Release, so it tears down the shared instance.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

        /// <summary>
        /// Creates the Provider only when none exists, so repeated calls raise StatusChanged at
        /// most once.
        /// </summary>
        private void init()
        {
            if (null == _quoteProvider)
            {
                _quoteProvider = new Provider();
                fireStatusChanged();
            }
        }
        /// <summary>
        /// Clears the field before notifying, so handlers receive IsConnected as false.
        /// </summary>
        private void deinit()
        {
            if (null != _quoteProvider)
            {
                _quoteProvider.Dispose();
                _quoteProvider = null;
                fireStatusChanged();
            }
        }

        public bool IsInitialized => null != _quoteProvider;

        /// <summary>
        /// Being connected means the same as holding a Provider.
        /// </summary>
        public bool IsConnected => IsInitialized;

        public event EventHandler<bool> StatusChanged;
        private void fireStatusChanged()
        {
            if (null != StatusChanged)
                StatusChanged(this, IsConnected);
        }

        /// <summary>
        /// When initIfNeeded is false and no instance exists, returns null instead of creating one.
        /// </summary>
        public static ProxyProvider GetInstance(bool initIfNeeded)
        {
            if (null == ourInstance)
            {
                if (!initIfNeeded)
                    return null;
                ourInstance = new ProxyProvider();
                ourInstance.init();
            }

            return ourInstance;
        }

        /// <summary>
        /// Returns false when there is no instance to release.
        /// </summary>
        public static bool Release()
        {
            if (null == ourInstance)
                return false;

            ourInstance.deinit();
            ourInstance = null;

            return true;
        }


        #endregion
    }
}
