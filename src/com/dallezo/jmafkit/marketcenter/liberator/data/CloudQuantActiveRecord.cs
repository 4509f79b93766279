/*
 * Holds the field values of one CloudQuant record symbol in a dictionary keyed by active field and
 * serves them through typed read methods. Initialize takes the text after the symbol's last
 * hyphen, looks up the dataset with that suffix, registers a dataset listener and a communication
 * listener, and requests data. The loader's success callback fills the dictionary, copies values
 * onto mapped fields and notifies listeners; its failure callback puts the record in error. A
 * reconnect sends a new request, and an update or deletion of the record's own dataset runs
 * Initialize again. OnDispose removes both listeners and passes the symbol to the registry removal
 * callback.
 */
using System.Linq;
using com.dallezo.jmaf.tuple;
using RenviRio;
using System;
using com.dallezo.jmaf.util;
using com.dallezo.util;
using System.Collections.Generic;
using System.Windows.Forms;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent;
using com.dallezo.jmaf.session;
using static com.dallezo.jmafkit.marketcenter.liberator.LiberatorService;
using com.dallezo.jmafkit.marketcenter.liberator;

namespace com.dallezo.jmafkit.marketcenter.liberator.data {
    public class CloudQuantActiveRecord : AbstractActiveRecord {
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(CloudQuantActiveRecord));

        private readonly LiberatorService myService;
        private readonly MyCommunicationEventListener myCommunicationListener;
        /// <summary>
        /// Null until Initialize finds a dataset for the symbol suffix, and null again if a later
        /// Initialize finds none.
        /// </summary>
        private CloudQuantDataSet myCloudQuantSet;
        /// <summary>
        /// Called once from OnDispose with this record's Symbol.
        /// </summary>
        private readonly Action<string> myRemoveFromRegistry;
        /// <summary>
        /// Holds the raw values from the server, the constructed DESCRIPTION and the copies on
        /// mapped fields. Only Initialize clears it while the record is live.
        /// </summary>
        private readonly Dictionary<ActiveField, object> myValues;
        private readonly MyCloudQuantDatasetEvent myLiberatorServiceListener;
        private readonly TimerAtUTCDate myTimeZoneChangeTimer;

        public CloudQuantActiveRecord(string symbol, bool isSnapshot, LiberatorService service, Action<string> removeFunc) : base(symbol, isSnapshot)
        {
            myService = service;
            myCommunicationListener = new MyCommunicationEventListener(this);
            myCloudQuantSet = null;
            myRemoveFromRegistry = removeFunc; 
            myValues = new Dictionary<ActiveField, object>();
            myLiberatorServiceListener = new MyCloudQuantDatasetEvent(this);
            myTimeZoneChangeTimer = new TimerAtUTCDate();
        }

        /// <summary>
        /// Reads the field list from the resolved dataset, so it depends on Initialize having found
        /// one.
        /// </summary>
        public override ActiveField[] Fields {
            get {
                return myCloudQuantSet.ActiveFields.ToArray();
            }
        }

        public override int ReadIntField(ActiveField field) {
            return ReadIntField(field, null);
        }

        public override int ReadIntField(ActiveField field, object context) {
            if (field.Type == typeof(long?)
                || field.Type == typeof(int?)
                || field.Type == typeof(short?)
                || field.Type == typeof(sbyte?)) {
                // A stored long value outside the int range makes the conversion throw; missing or null
                // values read as Price.undefinedInt.
                var num = myValues.ContainsKey(field) ? myValues[field] : null;
                return num == null ? Price.undefinedInt : Convert.ToInt32(num);
            }
            // Any other field type reads as Price.undefinedInt, even when a value is stored. A
            // double? field is one example.
            return Price.undefinedInt;
        }

        public override double ReadDoubleField(ActiveField field) {
            return ReadDoubleField(field, null);
        }

        /// <summary>
        /// The context argument is ignored. Only numeric field types and Price are read.
        /// </summary>
        public override double ReadDoubleField(ActiveField field, object context) {
            if (field.Type == typeof(double?)
                || field.Type == typeof(Price)
                || field.Type == typeof(float?)
                || field.Type == typeof(long?)
                || field.Type == typeof(int?)
                || field.Type == typeof(short?)) {
                var num = (myValues.ContainsKey(field)) ? myValues[field] : null;
                // The stored numeric value is converted to double whatever its boxed numeric type.
                return (num != null) ? Convert.ToDouble(num) : Price.undefined;
            }
            // Non-numeric fields, such as strings or DateTime, always read as Price.undefined.
            return Price.undefined;
        }

        public override object ReadField(ActiveField field) {
            return ReadField(field, null);
        }

        /// <summary>
        /// DESCRIPTION falls back to the dataset title, or to an empty string when there is no
        /// dataset, until Success stores a constructed description. CATEGORY never comes from the
        /// stored values.
        /// </summary>
        public override object ReadField(ActiveField field, object context) {
            if (field == StandardActiveFields.DESCRIPTION && !myValues.ContainsKey(StandardActiveFields.DESCRIPTION)) {
                return (myCloudQuantSet != null) ? myCloudQuantSet.Title : string.Empty;
            }
            if (field == StandardActiveFields.CATEGORY) {
                return 43;
            }
            return (myValues.ContainsKey(field)) ? myValues[field] : null;
        }

        public override bool HasValue(ActiveField field) {
            return myValues.ContainsKey(field);
        }

        /// <summary>
        /// Undoes what Initialize registered and then drops the values. After this, the registry no
        /// longer lists the symbol.
        /// </summary>
        protected internal override void OnDispose() {
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.onDispose() -> Record disposed: {ToString()}");
            }
            LiberatorService.Instance.RemoveDatasetListenerFor(myCloudQuantSet, myLiberatorServiceListener);
            myValues.Clear();
            myService.RecordDataLoader.RemoveCommunicationEventListener(myCommunicationListener);
            myRemoveFromRegistry(Symbol);
            myTimeZoneChangeTimer.Dispose();
        }

        public override string ToString() {
            return string.Format($"CloudQuantActiveRecord [ id: {Id}, sym: {Symbol}, isSnap: {IsSnapshot}, rc: {RefCounter}, status: {Status}, cqSet: {myCloudQuantSet?.Name ?? "N/A"} ]");
        }

        /// <summary>
        /// Suffix example: for "ABC-xyz", LastIndexOf('-') is 3, so i is 4 and the suffix is "xyz".
        /// With no hyphen, i is 0 and the exception is logged. Either failure leaves the record in
        /// Error without listeners or a request.
        /// </summary>
        public virtual CloudQuantActiveRecord Initialize()
        {
            try {
                int i = Symbol.LastIndexOf('-') + 1;
                if (i <= 0) {
                    throw new Exception("Suffix is not present within symbol name");
                }
                string dataSetSuffix = Symbol.Substring(i);
                myCloudQuantSet = myService.GetDataSetBy(dataSetSuffix);
                if (myCloudQuantSet == null) {
                    throw new Exception("Invalid symbol suffix which resulted in non-existing CQ dataset");
                }
            } catch (Exception e) {
                sLogger.warn($"CloudQuantActiveRecord.initialize() -> Error creating CQ active record for: {this} -> error message: {e.Message}");
            }
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord() -> Creating active record: {this}");
            }
            if (null == myCloudQuantSet) {
                Error("Invalid dataset");
                return this;
            }
            LiberatorService.Instance.AddDatasetListenerFor(myCloudQuantSet, myLiberatorServiceListener);
            myService.RecordDataLoader.AddCommunicationEventListener(myCommunicationListener);
            // Clearing the values here stops values from a previous dataset from surviving a
            // re-initialization.
            myValues.Clear();
            RequestData();
            return this;
        }

        /// <summary>
        /// Each call marks the record as downloading and creates a new client data id. It then
        /// subscribes Success and Failure to the loader handle that the request returns.
        /// </summary>
        private void RequestData() {
            Downloading();
            var clientDataId = AICQRecordDataLoader.GenerateClientDataId();
            var serverSymbol = myCloudQuantSet.CloudQuantToServerSymbolName(Symbol);
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.requestData() -> clientDataId: {clientDataId}, record: {this}");
            }
            var dataLoader = LiberatorService.Instance.RecordDataLoader.RequestRecordData(clientDataId, serverSymbol, myCloudQuantSet.Name);
            dataLoader.OnSuccess += Success;
            dataLoader.OnFailure += Failure;
        }

        /// <summary>
        /// The event is cast to RawRecordDataEvent, so this handler only expects raw data results.
        /// </summary>
        private void Success(ICQRecordDataLoader_IEvent evt) {
            var rawDataEvt = (RawRecordDataEvent) evt;
            
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.success() -> clientDataId: {rawDataEvt.ClientDataId}, record: {this}, rawData: {(rawDataEvt.RawData == null ? "<null>" : string.Join(",", rawDataEvt.RawData.Keys))}");
            }
            // Keys absent from this response keep any earlier values, because only Initialize
            // clears the dictionary.
            foreach (var field in rawDataEvt.RawData.Keys) {
                myValues[field] = rawDataEvt.RawData[field];
            }
            // The description is built after the raw values are stored, so the dataset's rules can
            // read them through this record.
            myValues[StandardActiveFields.DESCRIPTION] = CloudQuantDataSet.ConstructSymbolDescriptionFromRules(myCloudQuantSet, this);
            // ToList takes a snapshot because the mapping callback adds new keys to myValues.
            // Enumerating Keys directly while it changes would throw InvalidOperationException.
            foreach (var cqActiveField in myValues.Keys.ToList()) {
                myCloudQuantSet.ForEachActiveFieldsMapping(cqActiveField, iceAField =>
                {
                    // Compatible types are copied as they are. A string source is parsed for a
                    // DateTime target, and a DateTime.MinValue result leaves that target unset.
                    // Other mismatched pairs are skipped.
                    if (CloudQuantFieldsLoader.AreFieldsCompatible(iceAField.Type, cqActiveField.Type)) {
                        myValues[iceAField] = myValues[cqActiveField];
                    } else {
                        if (iceAField.Type == typeof(DateTime) && cqActiveField.Type == typeof(string)) {
                            var datetime = CloudQuantDataSet.LoadDateTime((string) myValues[cqActiveField]);
                            if (datetime != DateTime.MinValue) {
                                myValues[iceAField] = datetime;
                            }
                        }
                    }
                });
            }
            Ok();
            // Listeners get every key, including the mapped ones and DESCRIPTION.
            NotifyActiveRecordListenersDelayed(myValues.Keys.ToArray());
        }

        private void Failure(ICQRecordDataLoader_IEvent evt) {
            var errEvt = (ErrorDataEvent)evt;
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.failure() -> Raw data not received, clientDataId: {errEvt.ClientDataId}, errorMsg: {errEvt.ErrorMessage}, record: {this}");
            }
            // An empty or null server message is replaced by a generic one.
            Error(string.IsNullOrEmpty(errEvt.ErrorMessage) ? "Error retrieving record data" : errEvt.ErrorMessage);
        }

        private void OnDisconnected() {
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.onDisconnected() -> record: {this}");
            }
            Disconnected();
        }

        /// <summary>
        /// A reconnect sends a fresh request without clearing the values, so the earlier ones stay
        /// until the response overwrites them.
        /// </summary>
        private void OnConnected() {
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.onConnected() -> record: {this}");
            }
            RequestData(); 
        }

        /// <summary>
        /// Forwards the connection callbacks to the record's private handlers.
        /// </summary>
        private class MyCommunicationEventListener : ICQCommunicationEventSource_ICommunicationEventListener
        {
            private readonly CloudQuantActiveRecord outerInstance;

            public MyCommunicationEventListener(CloudQuantActiveRecord outerInstance) {
                this.outerInstance = outerInstance;
            }

            public void OnDisconnected() {
                outerInstance.OnDisconnected();
            }

            public void OnConnected() {
                outerInstance.OnConnected();
            }
        }

        /// <summary>
        /// The datasets are compared by reference, so events for any other dataset are ignored.
        /// Initialize looks up the dataset again by suffix and puts the record in error if it no
        /// longer resolves.
        /// </summary>
        private void DatasetDeleted(DatasetDeletedEvent evt) {
            if (myCloudQuantSet != evt.DeletedSet) {
                return;
            }
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.datasetDeleted() -> dataset {myCloudQuantSet} has been deleted for record: {this}.");
            }
            Initialize();
        }

        /// <summary>
        /// The updated set is stored first, but Initialize looks up the dataset again by the symbol
        /// suffix and overwrites it whenever the symbol has a hyphen.
        /// </summary>
        private void DatasetUpdated(DatasetUpdatedEvent evt) {
            if (myCloudQuantSet != evt.SourceSet) {
                return;
            }
            if (sLogger.DebugEnabled) {
                sLogger.debug($"CloudQuantActiveRecord.datasetUpdated() -> dataset: {myCloudQuantSet} has been updated. New dataset: {evt.UpdatedSet} for record: {this}.");
            }
            myCloudQuantSet = evt.UpdatedSet;
            Initialize();
        }

        private class MyCloudQuantDatasetEvent : ICloudQuantDatasetListener {
            private readonly CloudQuantActiveRecord myRecord;

            public MyCloudQuantDatasetEvent(CloudQuantActiveRecord record) {
                myRecord = record;
            }

            /// <summary>
            /// Event types other than deleted and updated are ignored.
            /// </summary>
            public void OnDatasetChanged(ICloudQuantDatasetEvent evt)
            {
                switch (evt.EventType) {
                    case CloudQuantDatasetEventType.datasetDeleted:
                        myRecord.DatasetDeleted((DatasetDeletedEvent)evt);
                        break;
                    case CloudQuantDatasetEventType.datasetUpdated:
                        myRecord.DatasetUpdated((DatasetUpdatedEvent)evt);
                        break;
                }
            }

        }
    }
}
