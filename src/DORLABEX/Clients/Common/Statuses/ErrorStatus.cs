/*
 * An immutable error status whose text is the description given at construction, which may be
 * null. It reports no other state.
 */
using DORLABEX.Core;

namespace DORLABEX.Clients.Common.Statuses
{
    public class ErrorStatus : IDLStatus
    {
        #region IDLStatus implementation
        public bool IsBusy => false;
        public bool IsIdle => false;
        public bool IsOK => false;
        public bool IsError => true;
        public string StatusText { get; }
        #endregion

        #region Constructors
        public ErrorStatus(string description) => StatusText = description;
        #endregion
    }
}
