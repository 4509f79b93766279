/*
 * Hands out Excel contexts per execution context: the context made at construction belongs to the
 * constructing thread's ExecutionContext, and a caller with a different ExecutionContext gets its
 * own context, kept in a dictionary keyed by owner. The field holding the most recent context and
 * the dictionary together hold every context issued, so disposing the factory can release them
 * all. A private proxy forwards CreateXLContext to another factory until its own Dispose drops
 * that reference, after which it returns null.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using XL.Common.Interfaces;
using XL.Core;

namespace XL.Common
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class XLContextFactory : IXLContextFactory
    {
        private class XLContext : Core.XLContext, IDisposable
        {
            private readonly XLContextFactory _factory;
            /// <summary>
            /// ExecutionContext captured at construction; the factory compares it with the caller's
            /// to decide whether this context may be returned.
            /// </summary>
            private readonly ExecutionContext _owner;

            public ExecutionContext Owner => _owner;

            public XLContext(XLContextFactory factory)
            {
                _owner = Thread.CurrentThread.ExecutionContext;
                _factory = factory;
            }

            public XLContext(Application activeApplication, XLContextFactory factory)
                : base(activeApplication)
            {
                _owner = Thread.CurrentThread.ExecutionContext;
                _factory = factory;
            }

            /// <summary>
            /// Runs base disposal only when disposing is false, so a true call leaves the context
            /// alive.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (!disposing)
                {
                    base.Dispose(disposing);
                }
            }

            /// <summary>
            /// While the factory is alive this passes true and does nothing, so callers cannot tear
            /// down shared contexts; after factory disposal it unlinks itself from the factory and
            /// disposes the base.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (_factory._isDisposed)
                {
                    _factory._xlContext = null;

                    if (_factory._contextCollection.IsValueCreated)
                    {
                        _factory._contextCollection.Value.TryRemove(Owner, out XLContext _);
                    }
                }

                Dispose(!_factory._isDisposed);
            }

            /// <summary>
            /// Used by the factory's disposal to dispose the base directly, bypassing the guard in
            /// the explicit IDisposable.Dispose.
            /// </summary>
            public void Release()
            {
                Dispose(false);
                GC.SuppressFinalize(this);
            }

            ~XLContext()
            {
                Dispose(false);
            }
        }

        private volatile XLContext _xlContext;
        private volatile bool _isDisposed;
        /// <summary>
        /// The dictionary is built only when a second execution context asks, with thread-safe lazy
        /// creation.
        /// </summary>
        private readonly Lazy<ConcurrentDictionary<ExecutionContext, XLContext>> _contextCollection = new Lazy<ConcurrentDictionary<ExecutionContext, XLContext>>(() => new ConcurrentDictionary<ExecutionContext, XLContext>(), true);

        public XLContextFactory()
        {
            _xlContext = new XLContext(this);
        }

        public XLContextFactory(Application xllApplication)
        {
            _xlContext = null == xllApplication
                ? new XLContext(this)
                : new XLContext(xllApplication, this);
        }

        public Core.XLContext CreateXLContext()
        {
            var xlContext = _xlContext;
            var currentThread = Thread.CurrentThread.ExecutionContext;

            if (null == xlContext)
            {
                return _xlContext = new XLContext(this);
            }
            else if (xlContext.Owner != currentThread)
            {
                // Stores the current context under its owner before the field can be overwritten
                // below, so it is not lost.
                _contextCollection.Value.AddOrUpdate(xlContext.Owner, xlContext, (key, _) => xlContext);

                // An existing entry for this caller is returned without changing the field; only a
                // newly created context becomes the current one.
                return _contextCollection.Value.GetOrAdd(currentThread, _ => _xlContext = new XLContext(this));
            }

            return xlContext;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // Set first, so contexts disposed from here on take the unlinking path in their
                // IDisposable.Dispose.
                _isDisposed = true;

                _xlContext?.Release();

                if (_contextCollection.IsValueCreated)
                {
                    foreach (var item in _contextCollection.Value.Values)
                    {
                        item?.Release();
                    }

                    _contextCollection.Value.Clear();
                }
            }
        }

        ~XLContextFactory()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки выше, в методе Dispose(bool disposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private class XLContextFactoryProxy : IXLContextFactory
        {
            /// <summary>
            /// Becomes null on Dispose, after which CreateXLContext returns null.
            /// </summary>
            private IXLContextFactory myInner;

            public XLContextFactoryProxy(IXLContextFactory inner)
            {
                myInner = inner;
            }

            public void Dispose()
            {
                myInner = null;
            }

            public Core.XLContext CreateXLContext()
            {
                return myInner?.CreateXLContext();
            }
        }
    }
}
