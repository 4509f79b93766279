/*
 * Builds the connection-details record once in the constructor from the reader delegate and
 * replies immediately, with no subscription and nothing further to release.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
    internal class SnapshotConnectionDetailsSvc<T> : ProxyService {
        internal SnapshotConnectionDetailsSvc(NodeSvcLink service, Func<IEnumerable<KeyValuePair<String, T>>> connectionStatusReader) : base(service) {
            TVarRecord v = SMValueFactory.Instance.ConstructVarRecord();

            ConnectionDetailsSvc.Update(v, connectionStatusReader.Invoke());

            this.SetReply(v);
        }
    }
}
