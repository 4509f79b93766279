/*
 * Stands in for a history or live time series while the symbol is still being resolved, and later
 * forwards every call and event to a series obtained from ELJKit. Like the bid/ask record proxy,
 * it waits for the symbol's record to leave Downloading, which yields an optional CEP eSignal key,
 * and for the IDAPI resolver to finish. Both paths, and the calls the constructor may post to the
 * message queue, end in checkAndSubscribe. That method works out whether the symbol must be served
 * as IDAPI and which symbol to use, then creates the inner series and replays the requested
 * fields. It raises a burst of change events so subscribers drop the placeholder values they read
 * earlier. Until then most members return fixed defaults.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using AVSS = DalleZo.Avalanche.TimeSeriesSuite;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.RecordSuite;

namespace EvbeRix
{
    /// <summary>
    /// Takes a reference on the record from GetRecordFor at construction and on the inner record
    /// once it exists; dispose decrements both.
    /// </summary>
    class ELJIRHistoricBidAskRecordProxy : RefCountedStatusSource, Record
    {
        private SymbolName mySymbolName;
        private IIDAPIResolver myResolver;
        /// <summary>
        /// Null until checkAndSubscribe runs; ReadField and GetFields check for null and fall back
        /// to placeholders.
        /// </summary>
        private Record myInnerObject;
        private DateTime myForWhen;
        private ELJKit myKit;
        private IIDAPIDataSource myDataSource;
        private Record myRecord;
        /// <summary>
        /// Lets checkAndSubscribe create the inner record only once, even though the record
        /// handler, the resolver handler and posted calls can all reach it.
        /// </summary>
        private bool myAmIResolved;
        /// <summary>
        /// Set when the record leaves Downloading, whatever its final status, so a record that ends
        /// in error still lets the subscription go ahead under the original symbol.
        /// </summary>
        private bool myGotRecordFields;
        /// <summary>
        /// Stays null unless the record ended Ok and its key passed IsCEPSymbol; when set, it
        /// replaces the requested symbol.
        /// </summary>
        private string myeSignalName;
        private bool myFillForward;
        private Aggregation myAggregation;
        private int myIndex;


        public ELJIRHistoricBidAskRecordProxy(ELJKit kit, IIDAPIDataSource dataSource, SymbolName symbolName, Aggregation ag, DateTime forWhen, int index, bool fillForward)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving"))
        {
            myKit = kit;
            myDataSource = dataSource;
            mySymbolName = symbolName;
            myAggregation = ag;
            myForWhen = forWhen;
            myIndex = index;
            myFillForward = fillForward;
            myRecord = myKit.GetRecordFor(symbolName, true);

            myRecord.StatusChangedEvent += onRecord_StatusChanged;
            // The value read here is discarded; the key is read again in onRecord_StatusChanged
            // once the record has settled.
            myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY);
            // A record that has already settled may never raise another status change, so the
            // handler is queued to run after the constructor instead of waiting for an event.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new Action<StatusSource>(onRecord_StatusChanged), myRecord);
            }

            // When the symbol is already resolved, myResolver stays null, which checkAndSubscribe
            // treats as ready.
            if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
            {
                MessageQueuePoster.Post(new Action(checkAndSubscribe));
            }
            else
            {
                myResolver = myDataSource.GetIDAPIResolver(mySymbolName.Decoded);
                myResolver.StatusChangedEvent += onResolver_StatusChanged;
            }
        }

        private void onRecord_StatusChanged(StatusSource source)
        {
            if (!ReferenceEquals(source, myRecord))
            {
                return; //sono onlu per my circumstances
            }
            if (myRecord.StatusCode == StatusCode.Downloading)
            {
                return;
            }

            myGotRecordFields = true;
            if (myRecord.StatusCode == StatusCode.Ok)
            {
                string eSignalKey = myRecord.ReadField(StandardRecordFields.RESERVED_ESIGNAL_KEY)?.ToString();
                if (ELJBidAskRequester.IsCEPSymbol(eSignalKey))
                {
                    myeSignalName = eSignalKey;
                }
            }
            checkAndSubscribe();
        }

        private void onResolver_StatusChanged(StatusSource source)
        {
            checkAndSubscribe();
        }

        private void checkAndSubscribe()
        {
            // Any resolver status other than Downloading, including an error, counts as finished.
            if (myResolver != null && myResolver.StatusCode == StatusCode.Downloading)
            {
                return;
            }

            if (!myGotRecordFields)
            {
                return;
            }

            if (myAmIResolved)
            {
                return;
            }
            myAmIResolved = true;

            if (myeSignalName == null)
            {
                myInnerObject = myKit.GetHistoricBidAskRecordFor(mySymbolName, myAggregation, myForWhen, myIndex, myFillForward, false, true);
            }
            else
            {
                myInnerObject = myKit.GetHistoricBidAskRecordFor(new SymbolName(myeSignalName), myAggregation, myForWhen, myIndex, myFillForward, false, true);
            }

            // Copies the inner status at once because the inner events are only connected below;
            // existing fields are announced only if the inner record is not still downloading.
            OnInnerObjectStatusChanged(null);
            if (myInnerObject.StatusCode != StatusCode.Downloading)
            {
                OnInnerObjectFieldsChanged(myInnerObject, myInnerObject.GetFields());
            }


            ConnectEvents();
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
        }

        protected override void dispose()
        {
            if (myResolver != null)
            {
                myResolver.StatusChangedEvent -= onResolver_StatusChanged;
            }
            if (myInnerObject != null)
            {
                DisconnectEvents();
                myInnerObject.DecrementRefCount();
            }
            if (myRecord != null)
            {
                myRecord.StatusChangedEvent -= onRecord_StatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }
        private void ConnectEvents()
        {
            myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
            myInnerObject.FieldsChangedEvent += OnInnerObjectFieldsChanged;
        }
        private void OnInnerObjectFieldsChanged(Record record, RecordField[] changedFields)
        {
            // Re-raised with the proxy, not the inner record, as sender.
            FieldsChangedEvent?.Invoke(this, changedFields);
        }

        private void DisconnectEvents()
        {
            myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
            myInnerObject.FieldsChangedEvent -= OnInnerObjectFieldsChanged;
        }

        public RecordField[] GetFields()
        {
            // Before resolution, the field list is a fixed BID/ASK pair.
            if (myInnerObject == null)
            {
                return new RecordField[]
                {
                    StandardRecordFields.BID, StandardRecordFields.ASK,
                };
            }
            else
            {
                return myInnerObject.GetFields();
            }
        }

        public Object ReadField(RecordField field)
        {
            if (myInnerObject == null)
            {
                // Before resolution, every field reads as the undefined value of its type.
                return Value.GetUndefinedFor(field.FieldType);
            }
            else
            {
                return myInnerObject.ReadField(field);
            }
        }

        public void Refresh()
        {
            myInnerObject.Refresh();
        }


        public bool Initialized
        {
            get { return true; }
        }

        /// <summary>
        /// Always false; the setter ignores the value.
        /// </summary>
        public bool IsSnapshot
        {
            get
            {
                return false;
            }

            set
            {
            }
        }
    }
}
