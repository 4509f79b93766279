/*
 * Exposes a status source through the status interface, reading the source's code and description
 * on every query and turning exceptions into error reports. A locally set error message wins over
 * the source for both the error flag and the status text, and a failed code read sets that message
 * itself.
 */
using System;
using System.Diagnostics;

using DORLABEX.Core;

using DalleZo.Avalanche;

namespace DORLABEX.Clients.Kit.Statuses
{
    public class SourceStatus : IDLStatus
    {
        #region Pivate members

        private readonly StatusSource _source;

        private volatile string _errorMessage;

        #endregion Pivate members

        #region IDLStatus

        #region Public properties

        public virtual bool IsIdle => false;

        public virtual bool IsOK => GetStatusCode() == StatusCode.Ok;

        public virtual bool IsBusy => GetStatusCode() == StatusCode.Downloading;

        public virtual bool IsError => _errorMessage != null || GetStatusCode() == StatusCode.Error;

        public virtual string StatusText => _errorMessage ?? GetStatusDescription();

        #endregion Public properties

        #endregion IDLStatus

        #region Construction and disposal

        public SourceStatus(StatusSource source) => _source = source;

        #endregion Construction and disposal

        #region Private methods

        private StatusCode? GetStatusCode()
        {
            // A null source yields null, which matches no code, so the status is then neither OK,
            // busy nor error.
            try { return _source?.StatusCode; }
            catch (Exception ex)
            {
                var text =
                    $"[Error]: An unexpected exception ({ex}) has been thrown while reading StatusCode (source: {_source}).";
                // Storing the exception text keeps the status in error on later reads, even after
                // the source recovers, until SetError is called again.
                SetError(text);
                Trace.TraceError(text);
            }
            return StatusCode.Error;
        }

        private string GetStatusDescription()
        {
            try { return _source?.StatusDescription?.ToString(); }
            catch (Exception ex)
            {
                var text =
                    $"[Error]: An unexpected exception ({ex}) has been thrown while reading StatusDescription (source: {_source}).";
                Trace.TraceError(text);
                return text;
            }
        }

        public void SetError(string message) => _errorMessage = message;

        #endregion Private methods
    }
}
