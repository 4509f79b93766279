using System;
using CU.ShMem;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.CompositeProvider;
using Xunit;

namespace BackEnd.Tests.Providers
{
    /// <summary>
    /// The publisher's provider node, started once for all the tests that talk to it, as
    /// CompositeProviderRunner starts it once a process (no sign-in, no data server), and stopped at the end.
    /// </summary>
    public sealed class ProviderNodeFixture : IDisposable
    {
        public ProviderNodeFixture() => Assert.True(ProviderNode.Instance.Start(CompositeProvider.Construct), Node.LastError);
        public void Dispose() => ProviderNode.Instance.Stop(1000);
    }

    [CollectionDefinition(Name)]
    public class ProviderNodeCollection : ICollectionFixture<ProviderNodeFixture>
    {
        public const string Name = "ProviderNode";
    }
}
