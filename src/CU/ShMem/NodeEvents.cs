/*
 * Gives per-thread events through which Node announces init, deinit and provider changes (Init),
 * connection changes (Connection) and the start of shutdown (NodeRunnerStopping). Instance is
 * created lazily for each thread, so handlers run only for subscribers on the thread that raised
 * the event. PublisherConnectionStatus is a static flag that Node updates on every tick; it raises
 * IsConnectedChanged only when the value actually flips.
 */
using System;

namespace CU.ShMem
{
    public class NodeEvents
    {
        /// <summary>
        /// Per-thread, matching Node's own per-thread instance.
        /// </summary>
        [ThreadStatic]
        private static NodeEvents ourInstance;

        public event Action Init;
        public event Action Connection;
        public event Action NodeRunnerStopping;

        public Node Node
        {
            get
            {
                return ShMem.Node.Instance;
            }
        }

        public Boolean IsInitialized
        {
            get
            {
                return ShMem.Node.Instance != null;
            }
        }

        public Boolean IsConnected
        {
            get 
            {
                return IsInitialized && ShMem.Node.Instance.IsClientConnected;
            }
        }

        internal void FireInit()
        {
            Init?.Invoke();
        }

        internal void FireConnection()
        {
            Connection?.Invoke();
        }

        internal void FireNodeRunnerStopping()
        {
            NodeRunnerStopping?.Invoke();
        }

        public static NodeEvents Instance
        {
            get
            {
                return getInstance();
            }
        }

        private static NodeEvents getInstance()
        {
            if(ourInstance == null) {
                ourInstance = new NodeEvents();
            }

            return ourInstance;
        }
    }

    public class PublisherConnectionStatus
    {
        /// <summary>
        /// Static rather than per-thread, so every thread reads the last value written by any
        /// node's tick.
        /// </summary>
        private static volatile Boolean ourIsConnected = false;

        public static event Action IsConnectedChanged;

        public static Boolean IsConnected
        {
            get { return ourIsConnected; }
            // Handlers run on the thread that sets the value, and only when it changes.
            set {
                if(ourIsConnected == value)
                    return;
                ourIsConnected = value;
                if(IsConnectedChanged != null) {
                    IsConnectedChanged();
                }
            }
        }

        public static Boolean IsDisconnected
        {
            get { return !IsConnected; }
            set { IsConnected = !value; }
        }
    }

}
