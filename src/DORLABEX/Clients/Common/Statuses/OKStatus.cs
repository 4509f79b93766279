/*
 * A single shared, immutable OK status with the text OK. The private constructor makes Instance
 * the only object, so the responses here reuse one instance.
 */
using DORLABEX.Core;

namespace DORLABEX.Clients.Common.Statuses
{
    public class OKStatus : IDLStatus
    {
        #region IDLStatus implementation
        public bool IsBusy => false;
        public bool IsIdle => false;
        public bool IsOK => true;
        public bool IsError => false;
        public string StatusText => "OK";
        #endregion

        #region Singleton realization
        private OKStatus()
        {
        }

        public static OKStatus Instance { get; } = new OKStatus();
        #endregion
    }
}
