/*
 * Fills a fresh record with the key-value pairs a caller-supplied reader returns for a path, and
 * sets it as the reply; unlike the scalar replies, the constructor does not dispose itself.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using static DORLABEX.Common.Extensions;
using static DORLABEX.Common.DLValues.SMValueFactory;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class SnapshotReadFileSvc<T> : ProxyService
    {
        public SnapshotReadFileSvc(NodeSvcLink service, Func<string, IEnumerable<KeyValuePair<string, T>>> fileReader, string path) : base(service)
        {
            var record = Instance.ConstructVarRecord();

            ReadFileSvc.Update(record, fileReader(path));

            SetReply(record);
        }
    }

    internal static class ReadFileSvc
    {
        public static void Update<T>(TVarRecord record, IEnumerable<KeyValuePair<string, T>> items)
        {
            foreach (var kv in items)
            {
                // Each value is converted with GetFlatHandle before being stored under its key.
                record.Set(kv.Key, kv.Value.GetFlatHandle());
            }
        }
    }
}
