using System;
using System.Collections.Generic;
using DalleZo.Utility;
using DradaVo.EnablementsManager;
using Xunit;
using Enablements = WeldeFen.Enablements;
using IConnectionManager = DradaVo.ConnectionManager.Interfaces.IConnectionManager;

namespace BackEnd.Tests.Connection
{
    /// <summary>
    /// The enablements observable: the handle Subscribe gives back ends only that observer's subscription.
    /// </summary>
    public class EnablementsManagerTests
    {
        private sealed class Observer : IObserver<Enablements>
        {
            public readonly List<Enablements> Values = new List<Enablements>();
            public void OnNext(Enablements value) { Values.Add(value); }
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        [Fact]
        public void DisposingASubscriptionRemovesOnlyThatObserver()
        {
            // A connection manager with no services yet: every call does nothing and returns null.
            var cm = (IConnectionManager)DynamicProxy.Create((proxy, method, parameters) => null, new[] { typeof(IConnectionManager) });
            var manager = new EnablementsManager(cm);
            var first = new Observer();
            var second = new Observer();
            IDisposable subscription = manager.Subscribe(first);
            manager.Subscribe(second);

            subscription.Dispose();
            Assert.Single(second.Values);

            // Disposing the manager still reaches the remaining observer with a final None.
            manager.Dispose();
            Assert.Single(first.Values);
            Assert.Equal(2, second.Values.Count);
        }
    }
}
