/*
 * A mutable status that starts Busy and can be moved to OK or to an error by its setters. It never
 * reports Idle.
 */
using DORLABEX.Core;

namespace DORLABEX.Clients.Common.Statuses
{
    public class BusyStatus : IDLStatus
    {
        #region IDLStatus implementation
        public bool IsBusy { get; private set; } = true;
        public bool IsIdle => false;
        public bool IsOK { get; private set; }
        public bool IsError { get; private set; }
        private string _statusText = "Busy";
        public string StatusText => _statusText;
        #endregion

        #region Public services
        public virtual void SetOK()
        {
            IsBusy = false;
            IsOK = true;
            _statusText = "OK";
        }
        public virtual void SetError(string error = null)
        {
            IsBusy = false;
            IsError = true;
            // Null or blank error text becomes ERROR; for example, SetError("  ") shows ERROR.
            _statusText = string.IsNullOrWhiteSpace(error) ? "ERROR" : error;
        }
        #endregion
    }
}
