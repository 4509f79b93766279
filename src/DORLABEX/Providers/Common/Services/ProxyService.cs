using System;
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;

namespace DORLABEX.Providers.Common.Services
{
    /// <summary>
    /// Base of the providers' services: one service answers one node link. It holds the reply
    /// value, sends it (and progress info) over the link, and registers itself with the service
    /// processor while alive. Disposing releases the value and unregisters the service.
    /// </summary>
    public class ProxyService : ISMService
    {
        private readonly NodeSvcLink _svcLink;
        private IFlatObject _value;
        private IFlatObject _svcInfo;
        private volatile bool _isDisposed;
        private volatile bool _isReleased;

        public ProxyService(NodeSvcLink service)
        {
            _svcLink = service;
            Register();
        }

        #region ISMService

        public NodeSvcLink SvcLink => _svcLink;

        public int ServiceID => (int)(_svcLink?.SvcID ?? 0U);

        public bool IsCancelled => _isDisposed && !_isReleased;

        public bool IsReleased => _isReleased;

        public bool IsDisposed => _isDisposed;

        /// <summary>
        /// Sends the current reply and info again.
        /// </summary>
        public virtual bool Refresh(IServiceProcessor svcp = null)
        {
            if (_isDisposed)
                return false;
            SetInfo();
            SetReply();
            return true;
        }

        #endregion

        #region Value and reply

        public virtual IFlatObject Value => _value;

        protected IFlatObject SvcInfo => _svcInfo;

        /// <summary>
        /// Stores the reply value without sending it; a replaced value is released.
        /// </summary>
        protected void SetValue(IFlatObject value)
        {
            var old = _value;
            _value = value;
            if (old != null && !ReferenceEquals(old, value))
                old.Dispose();
        }

        protected virtual void SetReply()
        {
            if (_isDisposed)
                return;
            _svcLink?.SetReply(Value?.GetHandle(true) ?? FlatHandle.Null);
        }

        protected void SetReply(IFlatObject value)
        {
            SetValue(value);
            SetReply();
        }

        protected void SetError(string error)
        {
            if (_isDisposed)
                return;
            using var rpData = SMValueFactory.Instance.ConstructError(error);
            _svcLink?.SetReply(rpData.GetHandle(true));
        }

        protected virtual void SetInfo()
        {
            if (_isDisposed)
                return;
            _svcLink?.SetInfo(_svcInfo?.GetHandle(true) ?? FlatHandle.Null);
        }

        /// <summary>
        /// Sends progress info as a record of Current, Total and, when given, message.
        /// </summary>
        protected void SetInfo(int current, int total, string message = null)
        {
            var info = SMValueFactory.Instance.ConstructVarRecord();
            info.Set("Current", FlatHandle.AllocScalar(current));
            info.Set("Total", FlatHandle.AllocScalar(total));
            if (message != null)
            {
                using var text = SMValueFactory.Instance.ConstructString(message);
                info.Set("message", text);
            }
            var old = _svcInfo;
            _svcInfo = info;
            old?.Dispose();
            SetInfo();
        }

        #endregion

        #region Registration

        protected virtual void Register()
        {
            ServiceProcessor.Instance.Register(this);
        }

        protected virtual void Unregister()
        {
            ServiceProcessor.Instance.Unregister(this);
        }

        #endregion

        #region IDisposable

        protected virtual void ReleaseValue()
        {
            SetValue(null);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            if (disposing)
            {
                Unregister();
                ReleaseValue();
                _svcInfo?.Dispose();
                _svcInfo = null;
                _isReleased = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
