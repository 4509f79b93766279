/*
 * Starts and stops one process-wide composite provider node and the connection manager. Start
 * hands CompositeProvider.Construct to ProviderNode, raises IsRunningChanged and then connects.
 * Stop disconnects, stops the node with a timeout, raises the event and clears ServiceProcessor.
 * The running flag is static and shared by all callers.
 */
using CU.ShMem;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.Common.Processors;
using System;

namespace DORLABEX.Providers.CompositeProvider
{
    //////////////////////////////////////////////////////////////////////////////
    public static class CompositeProviderRunner
    {
        //////////////////////////////////////////////////////////////////////////////
        public static event Action IsRunningChanged;

        /// <summary>
        /// The only record of whether the node is running; Start, Stop and IsRunning all read and
        /// write it.
        /// </summary>
        private static bool ourIsRunning;

        //////////////////////////////////////////////////////////////////////////////
        public static bool Start()
        {
            // Calling Start again while running does nothing and reports success.
            if (ourIsRunning)
                return (true);

            try
            {
                // The flag takes whatever ProviderNode.Start returns, so a false result leaves the
                // runner stopped, yet the event is still raised and Connect is still attempted.
                ourIsRunning = ProviderNode.Instance.Start(CompositeProvider.Construct);
                IsRunningChanged?.Invoke();
                Connect();
            }
            catch (Exception)
            {
                // Any failure, including in Connect, leaves the runner marked stopped; a node that
                // did start is stopped again through Stop, which raises IsRunningChanged.
                if (ourIsRunning)
                    Stop();
                ourIsRunning = false;
            }

            return (ourIsRunning);
        }

        //////////////////////////////////////////////////////////////////////////////
        private static void Connect()
        {
            // Connect is reached only after the node has started.
            ConnectionManager.Factory.ConnectionManager.Instance.Connect();
        }

        //////////////////////////////////////////////////////////////////////////////
        private static void Disconnect()
        {
            // Disconnects only when a connection manager has already been created.
            if (ConnectionManager.Factory.ConnectionManager.IsCreated)
            {
                ConnectionManager.Factory.ConnectionManager.Instance.Disconnect();
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        public static bool Stop(int toutMs = 1000)
        {
            // Stopping when not running does nothing and reports success.
            if (!ourIsRunning)
                return (true);

            // Connections are closed before the node is stopped; toutMs, 1000 ms by default, goes
            // to the node's Stop.
            Disconnect();
            ProviderNode.Instance.Stop(toutMs);
            ourIsRunning = false;

            IsRunningChanged?.Invoke();

            // Runs after listeners are told, clearing the processor's state once the node is down.
            ServiceProcessor.Instance.Clear();

            return (true);
        }

        //////////////////////////////////////////////////////////////////////////////
        public static bool IsRunning
        {
            get => ourIsRunning;
            // The setter ignores the bool results of Start and Stop.
            set
            { if (value) Start(); else Stop(); }
        }
    }
}
