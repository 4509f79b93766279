/*
 * Wraps the shared ProviderNode instance: constructing Provider starts it with
 * CompositeProvider.Construct, and Dispose stops it with the default timeout.
 */
using System;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.CompositeProvider;

namespace CUPublisher
{
    internal class Provider
    {
        public Provider()
        {
            Start();
        }
        public void Dispose()
        {
            Stop();
        }

        public static bool Start()
        {
            return ProviderNode.Instance.Start(CompositeProvider.Construct);
        }

        /// <summary>
        /// The null-conditional call makes stopping a no-op when no instance exists.
        /// </summary>
        public static void Stop(int toutMs = 5000)
        {
            ProviderNode.Instance?.Stop(toutMs);
        }

        public static Boolean IsRunning => ProviderNode.Instance != null;
    }
}
