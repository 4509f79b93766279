/*
 * Presents one connector record as a Record. It parses a symbol into a market key and
 * myESignalSymbol, asks the connector for the matching WELSALIORecord, and mirrors that record's
 * status and field changes. Field change events are translated to RecordFields through
 * WELSALIOFacets.Instance and raised on the message-queue posting thread. WELSALIOFacets calls
 * ConnectorStatusChanged when the connection changes, which drops or reacquires the underlying
 * record, and dispose releases that record and unregisters this one from the facets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.WELSALIO.Data;
using DORLABEX.WELSALIO.Interfaces;

namespace DORLABEX.Providers.KitProvider {
    public class WELSALIOKitRecord : RefCountedStatusSource, Record
    {
        private IITDSConnector myConnector;
        private int myMarketKey;
        private string myESignalSymbol;
        private bool myAmISnapshot;
        private static Dictionary<RecordField, WELSALIOField> ourFields = new Dictionary<RecordField, WELSALIOField>();

        private WELSALIORecord myRecord;

        public event FieldsChangedDelegate FieldsChangedEvent;

        /// <summary>
        /// Symbol "123:ABC" gives market key 123 and myESignalSymbol "ABC"; without a colon past
        /// index 0, the whole string is parsed as the key and the second part is empty. A key that
        /// doesn't parse leaves 0.
        /// </summary>
        public WELSALIOKitRecord(IITDSConnector connector, string symbol, bool isSnapshot) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading")) {
            myConnector = connector;
            int colonIdx = symbol.IndexOf(':');
            string s = colonIdx > 0 ? symbol.Substring(0, colonIdx) : symbol;
            string esym = colonIdx > 0 ? symbol.Substring(colonIdx + 1) : "";
            int valInt;
            if (Int32.TryParse(s, out valInt)) {
                myMarketKey = valInt;
            }
            myESignalSymbol = esym;
            myAmISnapshot = isSnapshot;
            // With no connector, or a record of another type, myRecord stays null and the status
            // is set to Error.
            myRecord = connector?.GetRecordFor(valInt, isSnapshot, esym) as WELSALIORecord;
            if (myRecord == null) {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
            }
            else {
                SetStatus(myRecord.StatusCode, myRecord.StatusDescription);
                myRecord.FieldsChanged += onRecordFieldsChanged;
                myRecord.StatusChangedEvent += onRecordStatusChanged;
            }
        }

        /// <summary>
        /// Off the posting thread, the call posts itself to the queue and returns, so handlers run
        /// on that thread; the early return skips posting when nobody listens.
        /// </summary>
        private void fireFieldsChanged(RecordField[] fields) {
            if (FieldsChangedEvent == null) {
                return;
            }
            if (!MessageQueuePoster.IsPostingThread) {
                MessageQueuePoster.Post(new Action<RecordField[]>(fireFieldsChanged), new object[] { fields });
                return;
            }
            var handler = FieldsChangedEvent;
            if (handler != null) handler(this, fields);
        }


        /// <summary>
        /// Only a change of status code is forwarded; a new description under the same code is
        /// dropped.
        /// </summary>
        private void onRecordStatusChanged(StatusSource source) {
            if (StatusCode == source.StatusCode) {
                return;
            }
            SetStatusAsync(source.StatusCode, source.StatusDescription);
        }

        private void onRecordFieldsChanged(IITDSRecord record, HashSet<IITDSField> changedFields) {
            // Events from any record other than the current one are ignored, and connector fields
            // without a RecordField mapping are left out.
            if (record != myRecord || FieldsChangedEvent == null) {
                return;
            }
            List<RecordField> recFields = new List<RecordField>();
            foreach (IITDSField f in changedFields) {
                if (WELSALIOFacets.Instance.FromRecordFields.ContainsKey(f)) {
                    recFields.Add(WELSALIOFacets.Instance.FromRecordFields[f]);
                }
            }
            if (recFields.Count > 0) {
                fireFieldsChanged(recFields.ToArray());
            }
        }

        public void ConnectorStatusChanged(bool isConnected) {
            // A reconnect asks for a new underlying record; both the fields and status events are
            // subscribed again here.
            if (isConnected) {
                myRecord = myConnector?.GetRecordFor(myMarketKey, myAmISnapshot, myESignalSymbol) as WELSALIORecord;
                if (myRecord == null) {
                    SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                }
                else {
                    myRecord.FieldsChanged += onRecordFieldsChanged;
                    myRecord.StatusChangedEvent += onRecordStatusChanged;
                    SetStatusAsync(myRecord.StatusCode, myRecord.StatusDescription);
                }
            }
            else {
                if (myRecord != null) {
                    myRecord.FieldsChanged -= onRecordFieldsChanged;
                    myRecord.StatusChangedEvent -= onRecordStatusChanged;
                    myRecord.DecrementRefCount();
                    myRecord = null;
                    SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                }
            }
            // Every known field is reported as changed so that readers fetch again, getting
            // undefined values while disconnected.
            fireFieldsChanged(WELSALIOFacets.Instance.ToRecordFields.Keys.ToArray());
        }

        public RecordField[] GetFields() {
            return WELSALIOFacets.Instance.ToRecordFields.Keys.ToArray();
        }

        /// <summary>
        /// Matches by name, not by reference, so an equal-named RecordField from elsewhere also
        /// reads; with no match or no record, non-bool fields give the undefined value and bool
        /// fields give null.
        /// </summary>
        public object ReadField(RecordField field) {
            RecordField searchedField = WELSALIOFacets.Instance.ToRecordFields.Keys.Where(x => x.Name == field.Name).FirstOrDefault();
            if (searchedField == null || myRecord == null) {
                return field.FieldType != typeof (bool) 
                           ? Value.GetUndefinedFor(field.FieldType)
                           : null;
            }            
            return myRecord.ReadField(WELSALIOFacets.Instance.ToRecordFields[searchedField]);
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Drops the subscriptions and the reference on the underlying record, then leaves the
        /// facets' list so connection changes stop reaching this record.
        /// </summary>
        protected override void dispose()
        {
            if (myRecord != null) {
                myRecord.FieldsChanged -= onRecordFieldsChanged;
                myRecord.StatusChangedEvent -= onRecordStatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
            WELSALIOFacets.Instance.RemoveRecord(this);
        }

        public bool Initialized {
            get {
                return true;
            }
        }


        public bool IsSnapshot {
            get {
                return myAmISnapshot;
            }
            // The new flag is used only when a record is next requested on reconnect; the current
            // record is unchanged.
            set {
                myAmISnapshot = value;
            }
        }
    }
}
