/*
 * Shares one wrapper whose inner EM is built only on first use, over the shared ConnectionManager
 * singleton. Subscribe forces creation. Unsubscribe and Dispose check IsValueCreated first, so
 * they never build an inner instance just to tear it down.
 */
using CommonUtility;

using DradaVo.EnablementsManager;

using System;

using EM = DradaVo.EnablementsManager.EnablementsManager;

namespace WeldeFen
{
    internal class EnablementsManager : IEnablementsManager
    {
        private readonly Lazy<EM> _enablementsManager;

        private static readonly EnablementsManager _instance = new EnablementsManager();

        public static EnablementsManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private EnablementsManager() 
        {
            // With isThreadSafe true, concurrent first calls run this factory once and all receive
            // the same EM.
            _enablementsManager = new Lazy<EM>(() =>
            {
                return new EM(ConnectionManager.Instance);
            },
            isThreadSafe: true);
        }

        public IDisposable Subscribe(IObserver<Enablements> observer)
        {
            return _enablementsManager.Value.Subscribe(observer);
        }

        public void Unsubscribe(IObserver<Enablements> observer)
        {
            if (_enablementsManager.IsValueCreated)
            {
                _enablementsManager.Value.Unsubscribe(observer);
            }
        }

        public void Dispose()
        {
            if (_enablementsManager.IsValueCreated)
            {
                _enablementsManager.Value.Dispose();
            }
        }
    }
}
