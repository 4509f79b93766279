/*
 * Holds the current connection status. A change to a different value notifies the owning manager's
 * status listeners, while assigning the same value again sends no notification.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.CScreen.Entities
{
    public class Output : IOutput
    {
        #region Fields
        /// <summary>
        /// Volatile so that reads on other threads see the latest written status.
        /// </summary>
        private volatile Status _status;

        private readonly CScreenConnectionManager _connectionManager;

        #endregion Fields

        #region Properties

        public Status Status
        {
            get => _status;
            internal set
            {
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners();
                }
            }
        }
        #endregion Properties

        #region Constructors and Destructors

        internal Output(CScreenConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        #endregion Constructors and Destructors
    }
}
