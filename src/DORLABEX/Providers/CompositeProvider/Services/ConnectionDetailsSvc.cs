/*
 * Publishes connection details as a variable record keyed by connection name, and refreshes it
 * whenever the ConnectionDetailsProvider reports a status change. Each change re-reads the full
 * set of pairs through the supplied reader delegate and writes every pair into the record before
 * replying. The static ConnectionDetailsSvc.Update helper does the writing and is shared with the
 * snapshot variant. Updates are moved onto the ProviderNode thread before the record is touched.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
    internal class ConnectionDetailsSvc<T> : ProxyService {
        private readonly Func<IEnumerable<KeyValuePair<String, T>>> _connectionStatusReader;
        private readonly ConnectionDetailsProvider _provider;

        internal ConnectionDetailsSvc(NodeSvcLink service, Func<IEnumerable<KeyValuePair<String, T>>> connectionStatusReader, ConnectionDetailsProvider provider) : base(service) {
            this._connectionStatusReader = connectionStatusReader;
            this._provider = provider;

            this.SetValue(SMValueFactory.Instance.ConstructVarRecord());

            // Nothing is read here, so the record stays empty until the provider raises its first
            // change event. The subscription is removed in Dispose.
            this._provider.OnConnectionStatusChanged += this.OnConnectionStatusChanged;
        }
        /// <summary>
        /// The source and status arguments are ignored, because every change triggers a full
        /// re-read.
        /// </summary>
        private void OnConnectionStatusChanged(String source, String status) {
            this.Update();
        }
        private void Update() {
            if (this.IsDisposed) return;

            // Re-enters Update on the ProviderNode thread, so that reading the statuses, writing
            // the record and SetReply all happen there.
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke(this.Update);
                return;
            }

            ConnectionDetailsSvc.Update<T>((TVarRecord)this.Value, this._connectionStatusReader.Invoke());

            this.SetReply();
        }
        protected override void Dispose(Boolean disposing) {
            if (!this.IsDisposed) {
                if (disposing && this._provider != null) {
                    // The handler is removed when disposing so the provider no longer calls into
                    // this disposed service.
                    this._provider.OnConnectionStatusChanged -= this.OnConnectionStatusChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
    internal static class ConnectionDetailsSvc {
        /// <summary>
        /// Keys are only set, never removed. A connection that the reader stops returning keeps its
        /// last value in the record.
        /// </summary>
        public static void Update<T>(TVarRecord record, IEnumerable<KeyValuePair<String, T>> items) {
            foreach (KeyValuePair<String, T> connection in items) {
                // A duplicate key in the sequence overwrites the earlier value, so the last pair
                // with that key wins.
                record.Set(connection.Key, connection.Value.GetFlatHandle());
            }
        }
    }
}
