/*
 * Builds and shares the catalog of record fields for a WELSALIO connector, and hands out live
 * records that read through it. Assigning a connector, or setting new ELJ fields once a connector
 * is set, rebuilds static maps between RecordField and connector field by matching names against
 * the ELJ fields, then raises FieldsChanged. Each record it creates is kept in a list so that
 * connection changes reported by the connector can be passed on to it, and the record removes
 * itself from the list on dispose. Records read the field maps through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.WELSALIO.Interfaces;
using DalleZo.Avalanche.Utility;

namespace DORLABEX.Providers.KitProvider {

    public class WELSALIOFacets : RecordFacet, AdditionalFieldsRecordFacet {
        /// <summary>
        /// These maps and the field arrays below are static, so every instance, not only Instance,
        /// sees and rebuilds the same catalog.
        /// </summary>
        private static Dictionary<RecordField, IITDSField> ourToWELSALIOFields = new Dictionary<RecordField, IITDSField>();
        private static Dictionary<IITDSField, RecordField> ourFromWELSALIOFields = new Dictionary<IITDSField, RecordField>();
        private static RecordField[] ourOverlappedFields = new RecordField[0];
        private static RecordField[] ourUniqueFields = new RecordField[0];
        private static RecordField[] ourSourcedFields = new RecordField[0];
        /// <summary>
        /// ELJ fields keyed by name; a connector field with a matching name reuses the ELJ
        /// RecordField instead of getting a new one.
        /// </summary>
        private static Dictionary<string, RecordField> ourELJFields = new Dictionary<string, RecordField>();

        private static WELSALIOFacets ourInstance;

        private bool myConnectorConnected = false;
        private IITDSConnector myConnector;

        private List<WELSALIOKitRecord> myRecords = new List<WELSALIOKitRecord>();


        public WELSALIOFacets() {
        }

        public static WELSALIOFacets Instance {
            get {
                if (ourInstance == null) {
                    ourInstance = new WELSALIOFacets();
                }
                return ourInstance;
            }
        }

        /// <summary>
        /// Moves the status subscription from the old connector to the new one and rebuilds the
        /// fields; setting null only unsubscribes and leaves the maps as they are.
        /// </summary>
        public IITDSConnector WELSALIOConnector {
            set {
                if (myConnector != null) {
                    myConnector.OnStatusChanged -= onConnectorStatusChanged;
                }
                myConnector = value;
                if (myConnector != null) {
                    myConnector.OnStatusChanged += onConnectorStatusChanged;
                    RecalculateFields();
                }
            }
            get {
                return myConnector;
            }
        }

        /// <summary>
        /// A later entry with a duplicate name replaces the earlier one. Without a connector the
        /// new fields are only stored, and they take effect when a connector is assigned.
        /// </summary>
        public void SetELJFields(RecordField[] eljFields) {
            ourELJFields = new Dictionary<string, RecordField>();
            foreach (RecordField eljRecordField in eljFields) {
                ourELJFields[eljRecordField.Name] = eljRecordField;
            }
            if (myConnector != null) {
                RecalculateFields();
            }
        }

        /// <summary>
        /// Passes on only real transitions of IsConnected, so repeated events reporting the same
        /// state reach no record.
        /// </summary>
        private void onConnectorStatusChanged(IConnector sender) {
            if (myConnector.IsConnected == myConnectorConnected) {
                return;
            }
            myConnectorConnected = myConnector.IsConnected;
            foreach (WELSALIOKitRecord rec in myRecords) {
                rec.ConnectorStatusChanged(myConnectorConnected);
            }
        }

        internal void RemoveRecord(WELSALIOKitRecord rec) {
            myRecords.Remove(rec);
        }

        internal Dictionary<RecordField, IITDSField> ToRecordFields {
            get { return ourToWELSALIOFields; }
        }

        internal Dictionary<IITDSField, RecordField> FromRecordFields {
            get { return ourFromWELSALIOFields; }
        }

        /// <summary>
        /// Nothing is mapped unless ELJ fields are set, yet FieldsChanged is still raised.
        /// Connector fields split into overlapped ones, which reuse an ELJ field, and unique ones,
        /// which get a new RecordField named after the connector field.
        /// </summary>
        private void RecalculateFields() {
            ourToWELSALIOFields.Clear();
            ourFromWELSALIOFields.Clear();
            List<RecordField> doubledFields = new List<RecordField>();
            List<RecordField> uniqueFields = new List<RecordField>();
            if (ourToWELSALIOFields.Count == 0 && ourELJFields.Count > 0) {
                foreach (IITDSField f in myConnector.GetRecordFields()) {
                    RecordField rf = ourELJFields.ContainsKey(f.Name) ? ourELJFields[f.Name] : null;
                    if (rf == null) {
                        var type = f.Type;
                        Type extRefNamesType = null;
                        // A nullable DateTime becomes a plain DateTime field, with Date passed as
                        // the extra type argument.
                        if (type == typeof(DateTime?)) {
                            type = typeof(DateTime);
                            extRefNamesType = typeof(Date);
                        }
                        // The two flags after the true argument are set for double fields only.
                        rf = new RecordField(f.Name, f.Name, type, true, f.Type == typeof(double), f.Type == typeof(double), extRefNamesType);
                        uniqueFields.Add(rf);
                    }
                    else {
                        doubledFields.Add(rf);
                    }
                    ourToWELSALIOFields[rf] = f;
                    ourFromWELSALIOFields[f] = rf;
                }
                ourOverlappedFields = doubledFields.ToArray();
                ourUniqueFields = uniqueFields.ToArray();
                List<RecordField> sourcedFields = new List<RecordField>();
                // Each field known to both sides also gets two prefixed copies, welsalio. and elj., so
                // either source can be asked for by name.
                foreach (RecordField sharedField in doubledFields) {
                    RecordField prefixedField = new RecordField("welsalio." + sharedField.Name, "welsalio." + sharedField.Name, "welsalio." + sharedField.RtdName,
                        sharedField.FieldType, true, sharedField.IsForexConvertible(), sharedField.IsUnitConvertible(),
                                                                null);
                    if (sharedField.ExtRefName != null) {
                        prefixedField.ExtRefName = "welsalio." + sharedField.ExtRefName;
                    }
                    sourcedFields.Add(prefixedField);
                    prefixedField = new RecordField("elj." + sharedField.Name, "elj." + sharedField.Name, "elj." + sharedField.RtdName,
                        sharedField.FieldType, true, sharedField.IsForexConvertible(), sharedField.IsUnitConvertible(),
                                                                null);
                    if (sharedField.ExtRefName != null) {
                        prefixedField.ExtRefName = "elj." + sharedField.ExtRefName;
                    }
                    sourcedFields.Add(prefixedField);
                }
                ourSourcedFields = sourcedFields.ToArray();
            }
            // Copied to a local before the null check so that a handler removed in between can't
            // turn it null between the check and the call.
            Action handler = FieldsChanged;
            if (handler != null) {
                handler();
            }
        }

        public event Action FieldsChanged;

        #region Record


        /// <summary>
        /// Builds a new array from the map keys on each call; the other getters return the shared
        /// arrays themselves.
        /// </summary>
        public RecordField[] GetFields() {
            return ourToWELSALIOFields.Keys.ToArray();
        }

        public RecordField[] GetOverlappedFields() {
            return ourOverlappedFields;
        }

        public RecordField[] GetUniqueFields() {
            return ourUniqueFields;
        }

        public RecordField[] GetSourcedFields() {
            return ourSourcedFields;
        }

        /// <summary>
        /// Each call makes a new non-snapshot record instead of reusing one for the same symbol,
        /// and tracks it until it is disposed.
        /// </summary>
        public Record GetRecordFor(SymbolName symbol) {
            WELSALIOKitRecord r = new WELSALIOKitRecord(WELSALIOConnector, symbol.Decoded, false);
            myRecords.Add(r);
            return r;
        }

        public Record GetRecordFor(SymbolName symbol, bool isSnapshot) {
            WELSALIOKitRecord r = new WELSALIOKitRecord(WELSALIOConnector, symbol.Decoded, isSnapshot);
            myRecords.Add(r);
            return r;
        }

        /// <summary>
        /// Historic and bid-ask records and throttling are not offered by this facet; these members
        /// throw NotSupportedException.
        /// </summary>
        public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime) {
            throw new NotSupportedException();
        }

        public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward) {
            throw new NotSupportedException();
        }

        public bool ThrottleRecordUpdates {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        #endregion Record
    }
}
