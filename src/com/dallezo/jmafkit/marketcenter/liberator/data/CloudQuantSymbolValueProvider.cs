/*
 * Supplies values for CloudQuant fields on a symbol by first asking the shared LiberatorService
 * loader which datasets carry the field, then requesting that dataset's raw record data. The
 * provider listens for dataset changes on the LiberatorService singleton and, on any change,
 * unregisters and re-registers itself with the session. Each CloudQuantRequest owns a snapshot
 * record for its symbol and sends the dataset lookup once that record is OK and has a category or
 * is expired. The lookup may use a forward symbol first and retries with the original symbol on
 * failure. Results reach the subscriber through mySuccess, and each final outcome calls MarkDone.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    /// <summary>
    /// Accepts only CloudQuantActiveField fields, and passes StandardActiveFields.CloudQuantFields
    /// to the base constructor.
    /// </summary>
    public class CloudQuantSymbolValueProvider : AbstractAdditionalRecordFieldValuesProvider, IDisposable
    {
        private static readonly RenviRio.Logger sLogger = RenviRio.LoggerFactory.GetLogger(typeof(CloudQuantSymbolValueProvider));
        /// <summary>
        /// Kept in a field so that Dispose removes the same instance that the constructor added.
        /// </summary>
        private readonly LiberatorService.IGlobalCloudQuantDatasetListener myDatasetChangeListener;
        /// <summary>
        /// Forwards dataset change notifications to the owning provider.
        /// </summary>
        private class SVPDataChangeListener : LiberatorService.IGlobalCloudQuantDatasetListener
        {
            private CloudQuantSymbolValueProvider myParent;
            public SVPDataChangeListener(CloudQuantSymbolValueProvider parent) { myParent = parent; }
            public void OnDatasetChanged(LiberatorService service, HashSet<Tuple<CloudQuantDataSet, CloudQuantDataSet>> changedDatasets, HashSet<CloudQuantDataSet> deletedDatasets)
            {
                // Both sets are ignored, so any change or deletion leads to a full re-registration
                // of the provider.
                myParent.DatasetsChanged();
            }
        }


        public CloudQuantSymbolValueProvider(Session session) : base(session, StandardActiveFields.CloudQuantFields)
        {
            // The listener is registered on the process-wide singleton, so Dispose must run or the
            // singleton keeps a reference to this provider.
            myDatasetChangeListener = new SVPDataChangeListener(this);
            LiberatorService.Instance.AddDatasetListener(myDatasetChangeListener);
        }

        /// <summary>
        /// Request creation ignores touchLastAccessedTime as well, so no access-time bookkeeping
        /// happens for these fields.
        /// </summary>
        public override void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot)
        {
            // N/A for CloudQuant
        }

        protected internal override bool IsFieldSupported(ActiveField aField)
        {
            // Any field that is not a CloudQuantActiveField gets false.
            return (aField is CloudQuantActiveField);
        }

        protected internal override IRequest CreateRequest(string symbol, ActiveField field, bool touchLastAccessedTime, bool isSnapshot)
        {
            // The snapshot and touch flags are dropped; each request opens its own snapshot record
            // for the symbol.
            return new CloudQuantRequest(mySession, symbol, field);
        }

        public override void Dispose()
        {
            // The dataset listener is removed before base disposal runs.
            LiberatorService.Instance.RemoveDatasetListener(myDatasetChangeListener);
            base.Dispose();
        }

        /// <summary>
        /// Unregistering and then registering again rebuilds the provider after a dataset change;
        /// if the session is not an McSession, both calls are skipped and nothing happens.
        /// </summary>
        private void DatasetsChanged()
        {
            //Reload the providers after dataset changed
            (mySession as McSession)?.UnregisterProvider(this);
            (mySession as McSession)?.RegisterProvider(this);
        }

        /// <summary>
        /// One pending lookup for a symbol and field. It reacts to loader connect events, to field
        /// changes on the snapshot record and to that record's status.
        /// </summary>
        private class CloudQuantRequest : AbstractRequest, ICQCommunicationEventSource_ICommunicationEventListener, ActiveRecordListener, StatusListener
        {
            internal readonly ActiveField myField;
            /// <summary>
            /// Guards RequestRecordDatasets so that repeated triggers from field changes,
            /// reconnects or SendRequest send only one dataset lookup.
            /// </summary>
            internal bool myIsRequestSent;
            /// <summary>
            /// True while the forward symbol should be tried before the original symbol; it is
            /// reset to true only in OnConnected.
            /// </summary>
            internal bool myTryWithForwardSymbolFirst;

            /// <summary>
            /// Owned by this request and disposed in Dispose.
            /// </summary>
            internal readonly ActiveRecord mySnapshotRecord;

            protected internal CloudQuantRequest(Session session, string symbol, ActiveField field) : base(symbol)
            {
                myField = field;
                myIsRequestSent = false;
                myTryWithForwardSymbolFirst = true;

                LiberatorService.Instance.RecordDataLoader.AddCommunicationEventListener(this);

                // The session must be an ActiveRecordSession; the record is looked up by the raw
                // symbol name.
                mySnapshotRecord = (session as ActiveRecordSession).GetActiveRecordFor(new RawSymbolName(symbol), true);
                // With these listeners in place, later field updates and status changes can start
                // or end the request even if SendRequest finds the record not ready.
                mySnapshotRecord.AddActiveRecordListener(this);
                mySnapshotRecord.AddStatusListener(this);
            }

            public override void SendRequest()
            {
                // Read as an object and cast to bool?, so a missing value counts as not expired.
                var expired = mySnapshotRecord.ReadField(StandardActiveFields.EXPIRED);

                // For example, with status OK, CATEGORY null and EXPIRED true, the lookup is sent
                // now; with status OK, CATEGORY null and EXPIRED null, nothing is sent and
                // OnFieldsChanged must trigger it later.
                if (mySnapshotRecord.Status == StatusListener_Fields.OK && ((mySnapshotRecord.ReadField(StandardActiveFields.CATEGORY) != null) || ((bool?)expired).GetValueOrDefault()))
                {
                    //if record already active when request added, make the request NOW
                    RequestRecordDatasets();
                }
            }

            public override void Dispose()
            {
                // Base disposal runs first, then the loader listener is removed, then the record
                // listeners, and last the record itself.
                base.Dispose();

                LiberatorService.Instance.RecordDataLoader.RemoveCommunicationEventListener(this);

                mySnapshotRecord.RemoveActiveRecordListener(this);
                mySnapshotRecord.RemoveStatusListener(this);
                mySnapshotRecord.Dispose();
            }

            /// <summary>
            /// Only logs; the flags are left as they are until OnConnected.
            /// </summary>
            public void OnDisconnected()
            {
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest.onDisconnected() -> Disconnected from CloudQuant " +
                        "-> symbol: {0}, field: {1}", Symbol, myField));
                }
            }

            public void OnConnected()
            {
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest.onConnected() -> Connected to CloudQuant " +
                        "-> symbol: {0}, field: {1}", Symbol, myField));
                }

                // Resetting both flags lets SendRequest pass the sent guard again after a
                // reconnect and retry with the forward symbol first.
                myIsRequestSent = false;
                myTryWithForwardSymbolFirst = true;

                SendRequest();
            }

            public void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
            {
                // Unlike SendRequest, this does not check status or category; the sent flag alone
                // keeps repeated field updates from sending again.
                RequestRecordDatasets();
            }

            public void OnConnectedToSource(StatusSource source, int sourceStatus)
            {
                // A new connection is handled as a status change whose old and new values are both
                // sourceStatus.
                OnStatusChanged(source, sourceStatus, sourceStatus);
            }

            public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
            {
                //No action needed
            }

            public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
            {
                //only checking the snapshot record for connection
                if (source != mySnapshotRecord) return;

                // Only DISCONNECTED ends the request; any other status on the snapshot record is
                // ignored.
                if (newStatus == StatusListener_Fields.DISCONNECTED)
                {
                    //if connection is lost indicate we are done with this provider
                    MarkDone();
                }
            }

            internal virtual string ExtractRequestSymbol(bool tryWithForwardSymbol)
            {
                // For example, with Symbol "A" and forward symbol "B", passing true gives "B";
                // with forward symbol "A", empty or null, or when passing false, it gives "A".
                var forwardSymbol = (string)mySnapshotRecord.ReadField(StandardActiveFields.ForwardRetSym);
                return tryWithForwardSymbol && !string.IsNullOrEmpty(forwardSymbol) && !forwardSymbol.Equals(Symbol) ? forwardSymbol : Symbol;
            }

            internal virtual bool HasForwardSymbol()
            {
                // Uses the same test as ExtractRequestSymbol, so the two stay consistent about
                // when a forward symbol exists.
                var forwardSymbol = (string)mySnapshotRecord.ReadField(StandardActiveFields.ForwardRetSym);
                return !string.IsNullOrEmpty(forwardSymbol) && !forwardSymbol.Equals(Symbol);
            }

            /// <summary>
            /// Internal utility method to make a dataset request
            /// </summary>
            internal virtual void RequestRecordDatasets()
            {
                // The flag is cleared only in OnConnected and before the original-symbol retry. Until then, later calls send nothing.
                if (myIsRequestSent) return;
                // Set before the loader call, so any reentrant call during the send returns at the
                // guard.
                myIsRequestSent = true;

                // Each lookup gets a fresh id, including the retry with the original symbol.
                long clientDataId = AICQRecordDataLoader.GenerateClientDataId();

                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.requestRecordDatasets() -> Datasets request " +
                        "-> clientDataId: {0}, symbol: {1}, field: {2}", clientDataId, Symbol, myField));
                }

                // Once false, the AND keeps it false until OnConnected. If no forward symbol
                // exists on the first send, a failure therefore is not retried.
                myTryWithForwardSymbolFirst = myTryWithForwardSymbolFirst && this.HasForwardSymbol();

                var rd_ctx = LiberatorService.Instance.RecordDataLoader.RequestRecordDatasets(clientDataId, ExtractRequestSymbol(myTryWithForwardSymbolFirst));
                // The handlers are attached after the loader call returns, on the context object
                // it hands back.
                rd_ctx.OnSuccess += new Action<ICQRecordDataLoader_IEvent>(rd_ctx_OnSuccess);
                rd_ctx.OnFailure += new Action<ICQRecordDataLoader_IEvent>(rd_ctx_OnFailure);
            }

            private void rd_ctx_OnSuccess(ICQRecordDataLoader_IEvent dataEvent)
            {
                OnDatasetsSuccess((RecordDatasetsEvent)dataEvent);
            }

            private void rd_ctx_OnFailure(ICQRecordDataLoader_IEvent errorEvent)
            {
                OnDatasetsFailure((ErrorDataEvent)errorEvent);
            }

            /// <summary>
            /// Internal utility method to handle dataset request OnSuccess.
            /// If a dataset is found, uses that dataset name to make a data request.
            /// </summary>
            /// <param name="evt">RecordDatasetsEvent to operate on</param>
            internal virtual void OnDatasetsSuccess(RecordDatasetsEvent evt)
            {
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsSuccess() " +
                        "-> cd: {0}, symbol: {1}, field: {2}, datasets: {3}",
                        evt.ClientDataId, Symbol, myField, evt.Datasets));
                }

                // Collects the distinct names of datasets whose active fields include myField; the
                // HashSet drops repeated names.
                var datasets = evt.Datasets;
                var names = new HashSet<string>();
                foreach (var dataset in datasets)
                {
                    if (dataset.ActiveFields.Contains(myField))
                    {
                        names.Add(dataset.Name);
                    }
                }

                //Should only find one dataset with myField, requesting this field from multiple 
                //datasets should not be allowed 
                if (names.Count != 1)
                {
                    if (sLogger.DebugEnabled)
                    {
                        sLogger.debug(string.Format(
                            "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsSuccess() " +
                            "-> cd: {0}, symbol: {1}, field: {2}: Field present across 2 or more datasets",
                            evt.ClientDataId, Symbol, myField));
                    }

                    // Reached when no dataset or several datasets carry the field. It falls back
                    // to one dataset chosen by FilterLatestDataset among those marked
                    // IsMatchToExisting that contain the field.
                    CloudQuantDataSet ds = LiberatorService.FilterLatestDataset(datasets, 
                            match => match.IsMatchToExisting && match.ActiveFields.Contains(myField));
                    if (ds == null)
                    {
                        //In case of no match, send an empty event so the subscriber does not waste time waiting for their value
                        mySuccess(new AdditionalRecordValueRequestEvent(Symbol, myField, null));
                        // Returning here skips the raw data request completely.
                        MarkDone();
                        return;
                    }
                    // Replacing the set with one name makes the loop below send exactly one raw
                    // data request.
                    names.Clear();
                    names.Add(ds.Name);
                }

                // One id covers the raw data request that follows, since names holds a single
                // entry at this point.
                long clientDataId = AICQRecordDataLoader.GenerateClientDataId();
                if(sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                    "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsSuccess() " +
                    "-> Raw data request -> clientDataId: {0}, symbol: {1}, field: {2}", clientDataId, Symbol, myField));
                }

                foreach (string dsName in names)
                {
                    // Uses the same symbol choice that found the dataset, because the forward flag
                    // is not changed between the two requests.
                    var ctx = LiberatorService.Instance.RecordDataLoader.RequestRecordData(clientDataId, ExtractRequestSymbol(myTryWithForwardSymbolFirst), dsName);
                    ctx.OnSuccess += new Action<ICQRecordDataLoader_IEvent>(ctx_OnSuccess);
                    ctx.OnFailure += new Action<ICQRecordDataLoader_IEvent>(ctx_OnFailure);
                }
            }

            private void ctx_OnSuccess(ICQRecordDataLoader_IEvent dataEvent)
            {
                OnRecordDataSuccess((RawRecordDataEvent)dataEvent);
            }

            private void ctx_OnFailure(ICQRecordDataLoader_IEvent errorEvent)
            {
                OnRecordDataFailure((ErrorDataEvent)errorEvent);
            }

            /// <summary>
            /// Internal utility method to handle dataset request OnFailure.
            /// Retries with the original symbol if the forward symbol was tried first.
            /// </summary>
            /// <param name="evt">ErrorDataEvent to operate on</param>
            internal virtual void OnDatasetsFailure(ErrorDataEvent evt)
            {
                //Data provider did not find the symbol associated with the forward ref symbol, try with original one
                if (myTryWithForwardSymbolFirst)
                {
                    if (sLogger.DebugEnabled)
                    {
                        sLogger.debug(string.Format(
                            "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsFailure() - Forward symbol dataset failed, trying with original symbol " +
                            "-> cd: {0}, symbol: {1}, field: {2}, error: {3}",
                            evt.ClientDataId, Symbol, myField, evt.ErrorMessage));
                    }

                    // Setting the forward flag false makes the AND in RequestRecordDatasets keep
                    // it false, so the original Symbol is used. Clearing the sent flag lets the
                    // retry get past the guard. A second failure then falls through to the final
                    // path below.
                    myTryWithForwardSymbolFirst = false;
                    myIsRequestSent = false;
                    this.RequestRecordDatasets();
                    return;
                }

                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsFailure() " +
                        "-> cd: {0}, symbol: {1}, field: {2}, error: {3}",
                        evt.ClientDataId, Symbol, myField, evt.ErrorMessage));
                }

                // As in the no-match case, an empty value is delivered so the subscriber stops
                // waiting.
                mySuccess(new AdditionalRecordValueRequestEvent(Symbol, myField, null));
                MarkDone();
            }

            /// <summary>
            /// Internal utility method to handle record data request OnSuccess.
            /// </summary>
            /// <param name="dataEvent">RawRecordDataEvent to operate on</param>
            internal virtual void OnRecordDataSuccess(RawRecordDataEvent dataEvent)
            {
                if(sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest." +
                        "onRecordDataSuccess() -> cd: {0}, symbol: {1}, field: {2}, rawData: {3}",
                        dataEvent.ClientDataId, Symbol, myField, dataEvent.RawData));
                }

                // The value is taken from the raw data by field and passed on as it is.
                mySuccess(new AdditionalRecordValueRequestEvent(Symbol, myField, dataEvent.RawData[myField]));
                MarkDone();
            }

            /// <summary>
            /// Internal utility method to handle record data request OnFailure.
            /// </summary>
            /// <param name="evt">ErrorDataEvent to operate on</param>
            internal virtual void OnRecordDataFailure(ErrorDataEvent evt)
            {
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format(
                        "CloudQuantSymbolValueProvider.CloudQuantRequest.onDatasetsFailure() " +
                        "-> cd: {0}, symbol: {1}, field: {2}, error: {3}", 
                        evt.ClientDataId, Symbol, myField, evt.ErrorMessage));
                }

                // Unlike a dataset failure, no value event is sent here; the request is only
                // marked done.
                MarkDone();
            }
        }

    }
}
