/*
 * Manages one connection through a JalriVia kit. Connect builds a kit from the stored Input
 * settings and the Zephyr workspace, hands it to Output, then starts it. Output relays the kit's
 * status changes to this manager's status listeners. Step reconnects whenever there is no kit, so
 * the first Step after Disconnect creates a fresh one. Dispose disconnects once and then disposes
 * Output.
 */
using CommonUtility;
using RenviRio;
using DalleZo.Utility.NetworkProxies;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Loggers;
using DradaVo.ConnectionManager.ZE.Entities;
using DradaVo.ConnectionManager.ZE.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using System;
using ValraTix;

namespace DradaVo.ConnectionManager.ZE
{
    public class ZEConnectionManager : Common.ConnectionManager, IZEConnectionManager
    {
        private readonly Input _input;
        private readonly Output _output;
        private volatile bool _isDisposed;

        public ZEConnectionManager(IZephyrConnectionManager zephyr, string url, string clientId, string username, string password, NetworkProxyHandler networkProxy = null)
        {
            // Wraps any logger already registered for JalriVia so its output also reaches this
            // manager; registering first means the kit created in Connect logs through the
            // wrapper.
            LoggerFactory.RegisterLogger(typeof(JalriVia), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(JalriVia)) ? LoggerFactory.GetLogger(typeof(JalriVia)) : null));

            _input = new Input(url, clientId, username, password, networkProxy) { Zephyr = zephyr };
            // Output keeps this manager so that kit status changes reach NotifyStatusListeners
            // here.
            _output = new Output(this);
        }

        public Input Input => _input;

        public Output Output => _output;

        /// <summary>
        /// False until a kit exists and reports Connected; a null kit or null status counts as
        /// disconnected.
        /// </summary>
        public override bool IsConnected => Output?.Status?.ConnectionStatus == EConnectionStatus.Connected;

        public override void Connect()
        {
            // Assigning the kit before calling its Connect lets Output subscribe first, so status
            // changes raised during the connect reach listeners.
            Output.Kit = new JalriVia(Input.Url, Input.ClientId, Input.Username, Input.Password, Input.Zephyr.GetWorkspace(), Input.NetworkProxy);
            Output.Kit.Connect();
        }

        public override void Disconnect()
        {
            Output.Kit?.Dispose();
            Output.Kit = null;
        }

        public override string GetStatus() => Output.Status?.ConnectionStatusString;

        public override string GetStatusDescription() => Output.Status?.ConnectionStatusDescription;

        /// <summary>
        /// now is not used. A null Status means there is no kit, as at start or after Disconnect.
        /// </summary>
        public override void Step(int now)
        {
            if (Output.Status == null)
                Connect();
        }

        /// <summary>
        /// _isDisposed stops a second Disconnect, but base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                    ((IDisposable)Output)?.Dispose();
                }

                _isDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
