/*
 * Presents one symbol's recognition record as a Record, translating fields through the
 * RecognitionFacets maps: ToRecordFields for reading and FromRecordFields for change events. The
 * constructor fetches the underlying record; when there is none the status becomes Error
 * "Disconnected". ConnectorStatusChanged fetches a fresh record or drops the current one, and then
 * raises FieldsChangedEvent for every mapped field. Change events from the underlying record are
 * filtered and translated before being passed on.
 */
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using System.Linq;
using DalleZo.Avalanche;
using DORLABEX.Recognition.Data;
using System.Collections.Generic;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.KitProvider
{
    public class VallariaRecord : RefCountedStatusSource, Record
    {
        private IRecognitionConnector myConnector;
        private string mySymbolName;
        private bool myAmISnapshot;

        private RecognitionRecord myRecord;
        private static Dictionary<RecordField, RecognitionRecordField> ourFields = new Dictionary<RecordField, RecognitionRecordField>();
        public event FieldsChangedDelegate FieldsChangedEvent;

        public VallariaRecord(IRecognitionConnector connector, string symbol, bool isSnapshot)
        {
            myConnector = connector;
            mySymbolName = symbol;
            myAmISnapshot = isSnapshot;

            // The null-conditional chain yields null for a missing connector or facet, which ends
            // in the Disconnected status below.
            myRecord = connector?.GetVallariaFacet()?.GetRecordFor(symbol, isSnapshot);
            if (myRecord == null)
            {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected")); // disconnected
                return;
            }

            myRecord.FieldsChangedEvent += onRecordFieldsChanged;
        }
        private void onRecordFieldsChanged(RecognitionRecord record, RecognitionRecordField[] changedFields)
        {
            // Events from any record other than the current one are ignored, and without
            // subscribers the translation is skipped.
            if (record != myRecord || FieldsChangedEvent == null)
                return;

            var changedRecordFields = new List<RecordField>();
            foreach (var field in changedFields)
            {
                // Fields with no mapping are dropped: if three fields change and one is mapped,
                // the event carries that one, and if none are mapped no event fires.
                if (RecognitionFacets.Instance.FromRecordFields.ContainsKey(field))
                    changedRecordFields.Add(RecognitionFacets.Instance.FromRecordFields[field]);
            }

            if (changedRecordFields.Count > 0)
            {
                FieldsChangedEvent(this, changedRecordFields.ToArray());
            }
        }
        public void ConnectorStatusChanged(bool isConnected)
        {
            if (isConnected)
            {
                // If no record comes back, the status is left as it was.
                myRecord = myConnector?.GetVallariaFacet()?.GetRecordFor(mySymbolName, myAmISnapshot);
                if (myRecord != null)
                {
                    myRecord.FieldsChangedEvent += onRecordFieldsChanged;
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                }
            }
            else if (myRecord != null)
            {
                myRecord.FieldsChangedEvent -= onRecordFieldsChanged;
                myRecord.Dispose();
                myRecord = null;
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
            }
            // Raised after either branch with every mapped field, so readers re-read all values;
            // with no record, ReadField then returns undefined values.
            if (FieldsChangedEvent != null) FieldsChangedEvent(this, RecognitionFacets.Instance.ToRecordFields.Keys.ToArray());
        }
        protected override void dispose()
        {
            if (myRecord != null)
            {
                myRecord.Dispose();
                myRecord = null;
            }
            // Also removes this record from the facets' registry.
            RecognitionFacets.Instance.RemoveRecord(this);
        }
        public RecordField[] GetFields()
        {
            return RecognitionFacets.Instance.ToRecordFields.Keys.ToArray();
        }
        /// <summary>
        /// An unmapped field or a missing record gives Value.GetUndefinedFor the field type for
        /// non-bool fields and null for bool fields.
        /// </summary>
        public object ReadField(RecordField field)
        {
            if (!RecognitionFacets.Instance.ToRecordFields.ContainsKey(field) ||
                myRecord == null)
            {
                if (field.FieldType != typeof(bool))
                    return Value.GetUndefinedFor(field.FieldType);
                else
                    return null;
            }
                return myRecord.ReadField(RecognitionFacets.Instance.ToRecordFields[field]);
        }

        public void Refresh()
        {
        }

        public bool Initialized
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The setter changes only the flag, which the next fetch in ConnectorStatusChanged uses;
        /// the current record is not fetched again.
        /// </summary>
        public bool IsSnapshot
        {
            get
            {
                return myAmISnapshot;
            }
            set
            {
                myAmISnapshot = value;
            }
        }
    }
}
