/*
 * Wraps a live source obtained for a symbol, either a Record or a LiveFormatDef, and either keeps
 * that source live or, in snapshot mode, captures its value. RecordSnapshotProxy gets its inner
 * record from a facet or a delegate, passing along the snapshot flag, and forwards that record's
 * field-change and status events. Whenever the mode changes or Refresh runs in snapshot mode, it
 * drops the inner record and fetches a new one. LiveFormatDefSnapshotProxy holds the live format
 * definition until its status is Ok, then copies FormatDef and posts a deferred release. Both
 * proxies copy the inner status into their own and release the inner reference count on dispose.
 */
using System;
using System.Reflection;

using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.SnapshotSupport
{
    /// <summary>
    /// Forwards the Record members to an inner record. While no inner record is held, GetFields
    /// returns an empty array and ReadField returns the undefined value for the field's type.
    /// </summary>
    public class RecordSnapshotProxy : RefCountedStatusSource, Record
    {
        #region Fields
        /// <summary>
        /// Only one of these two sources is set by each constructor. If both were set, initRecord
        /// would prefer the facet.
        /// </summary>
        private RecordFacet myRecordFacet;
        private GetRecordForDelegate myGetRecordForDelegate;
        private SymbolName mySymbol;
        private bool myIsSnapshot;

        /// <summary>
        /// Null between deinitRecord and initRecord, and after dispose. This proxy gives up its
        /// reference count on it in deinitRecord.
        /// </summary>
        private Record myRecord;
        #endregion Fields

        #region Constructor
        public RecordSnapshotProxy(RecordFacet recordFacet, SymbolName symbol, bool isSnapshot)
        {
            myRecordFacet = recordFacet;
            myGetRecordForDelegate = null;
            mySymbol = symbol;
            myIsSnapshot = isSnapshot;

            initRecord();
        }

        public RecordSnapshotProxy(GetRecordForDelegate getRecordForDelegate, SymbolName symbol, bool isSnapshot)
        {
            myRecordFacet = null;
            myGetRecordForDelegate = getRecordForDelegate;
            mySymbol = symbol;
            myIsSnapshot = isSnapshot;

            initRecord();
        }

        /// <summary>
        /// Disposing is raised before the inner record is released, so handlers can still reach
        /// InnerRecord.
        /// </summary>
        protected override void dispose()
        {
            if (Disposing != null)
            {
                Disposing(this, null);
            }

            deinitRecord();
        }
        #endregion Constructor

        #region Public

        public SymbolName Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        public event EventHandler Disposing;
        #endregion Public

        #region Public: Record members

        public RecordField[] GetFields()
        {
            if (myRecord != null)
            {
                return myRecord.GetFields();
            }

            return new RecordField[0];
        }

        public object ReadField(RecordField field)
        {
            if (myRecord != null)
            {
                return myRecord.ReadField(field);
            }

            return Value.GetUndefinedFor(field.FieldType);
        }
        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized
        {
            get
            {
                return myRecord != null && myRecord.Initialized;
            }
        }

        public bool IsSnapshot
        {
            get
            {
                return myIsSnapshot;
            }
            set
            {
                // Changing the mode replaces the inner record with one requested under the new
                // flag, because the flag is only passed when the record is acquired.
                if (myIsSnapshot == value) { return; }

                myIsSnapshot = value;

                deinitRecord();
                initRecord();

                if (myIsSnapshot)
                {
                    myRecord.ReadField(StandardRecordFields.LAST);
                }
            }
        }

        /// <summary>
        /// Only acts in snapshot mode, where it fetches a new inner record so the values are
        /// captured again. In live mode it does nothing.
        /// </summary>
        public void Refresh()
        {
            if (myIsSnapshot)
            {
                deinitRecord();
                initRecord();
                myRecord.ReadField(StandardRecordFields.LAST);
            }
        }

        #endregion Public: Record members
        #region Public: SnaphshotAbility

        public Record InnerRecord
        {
            get
            {
                return myRecord;
            }
        }

        /// <summary>
        /// InnerRecordInitialized is raised at the end of initRecord, after subscription and status
        /// copy. InnerRecordDeinitializing is raised before unsubscribing, while InnerRecord is
        /// still set.
        /// </summary>
        public event EventHandler InnerRecordInitialized;
        public event EventHandler InnerRecordDeinitializing;

        #endregion Public: SnapshotAbility
        #region Private

        /// <summary>
        /// Re-raises the event with the proxy as sender, so subscribers never see the inner record
        /// as the source.
        /// </summary>
        private void OnRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, changedFields);
            }
        }

        private void OnRecord_StatusChangedEvent(StatusSource source)
        {
            SetStatus(source.StatusCode, source.StatusDescription);
        }

        /// <summary>
        /// Does nothing if a record is already held, so callers must call deinitRecord first to
        /// replace it.
        /// </summary>
        private void initRecord()
        {
            if (myRecord == null)
            {
                if (myRecordFacet != null)
                {
                    myRecord = myRecordFacet.GetRecordFor(mySymbol, myIsSnapshot);
                }
                else if (myGetRecordForDelegate != null)
                {
                    myRecord = myGetRecordForDelegate(mySymbol, myIsSnapshot);
                }

                myRecord.FieldsChangedEvent += OnRecord_FieldsChangedEvent;
                myRecord.StatusChangedEvent += OnRecord_StatusChangedEvent;

                // In snapshot mode the LAST field is read as soon as the record is acquired; the
                // value is discarded.
                if (myIsSnapshot)
                {
                    myRecord.ReadField(StandardRecordFields.LAST);
                }

                // The status is copied once here because the subscription above only catches later
                // changes.
                SetStatus(myRecord.StatusCode, myRecord.StatusDescription);

                if (InnerRecordInitialized != null)
                {
                    InnerRecordInitialized(this, null);
                }
            }
        }

        private void deinitRecord()
        {
            if (myRecord != null)
            {
                if (InnerRecordDeinitializing != null)
                {
                    InnerRecordDeinitializing(this, null);
                }

                myRecord.FieldsChangedEvent -= OnRecord_FieldsChangedEvent;
                myRecord.StatusChangedEvent -= OnRecord_StatusChangedEvent;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        private void deinitRecordLater()
        {
            MessageQueuePoster.Post(new VoidFunction(deinitRecord));
        }
        #endregion Private
    }

    /// <summary>
    /// Keeps a live format definition until it reaches Ok. In snapshot mode it then answers from a
    /// captured copy and releases the live object.
    /// </summary>
    public class LiveFormatDefSnapshotProxy : RefCountedStatusSource, LiveFormatDef
    {
        #region Fields
        private SymbolInfoFacet mySymbolInfoFacet;
        private SymbolName mySymbol;
        private bool myIsSnapshot;
        private LiveFormatDef myLiveFormatDef;
        /// <summary>
        /// The captured copy, filled by procSnapshotIfReady. FormatDef prefers the live object
        /// whenever one is held.
        /// </summary>
        private FormatDefinition myFormatDefinition;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Acquires the live definition and captures it at once if it is already Ok. Otherwise
        /// capture waits for a status or format-change event.
        /// </summary>
        public LiveFormatDefSnapshotProxy(SymbolInfoFacet symbolInfoFacet, SymbolName symbol, bool isSnapshot)
        {
            mySymbolInfoFacet = symbolInfoFacet;
            mySymbol = symbol;

            myIsSnapshot = isSnapshot;

            initLiveFormatDef();

            procSnapshotIfReady();
        }

        public bool IsSnapshot
        {
            get
            {
                return myIsSnapshot;
            }
            set
            {
                if (myIsSnapshot == value)
                {
                    return;
                }

                myIsSnapshot = value;

                // initLiveFormatDef is a no-op while the live definition is still held. If it was
                // already released, switching back to live acquires it again.
                initLiveFormatDef();

                procSnapshotIfReady();
            }
        }

        /// <summary>
        /// In snapshot mode this reacquires the live definition if it was released, then captures
        /// again once it is Ok, so the capture-and-release cycle repeats.
        /// </summary>
        public void Refresh()
        {
            if (myIsSnapshot)
            {
                initLiveFormatDef();

                procSnapshotIfReady();
            }
        }

        protected override void dispose()
        {
            if (Disposing != null)
            {
                Disposing(this, null);
            }

            deinitLiveFormatDef();
        }
        #endregion Constructor

        #region Public

        public SymbolName Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        public event EventHandler Disposing;
        #endregion Public

        #region Public: LiveFormatDef

        /// <summary>
        /// Returns null until either a live definition is held or a copy has been captured.
        /// </summary>
        public FormatDefinition FormatDef
        {
            get
            {
                if (myLiveFormatDef != null)
                {
                    return myLiveFormatDef.FormatDef;
                }

                return myFormatDefinition;
            }
        }
        #endregion Public: LiveFormatDef
        #region Public: RecordSnapshotAbility

        public event FormatDefChanged FormatDefChanged;

        #endregion Public: RecordSnapshotAbility
        #region Private

        /// <summary>
        /// The copy is updated before subscribers are told of the change.
        /// </summary>
        private void OnLiveFormatDef_FormatDefChanged(LiveFormatDef d)
        {
            procSnapshotIfReady();

            if (FormatDefChanged != null)
            {
                FormatDefChanged(this);
            }
        }

        /// <summary>
        /// A status change may be the move to Ok that allows the capture.
        /// </summary>
        private void OnLiveFormatDef_StatusChangedEvent(StatusSource source)
        {
            procSnapshotIfReady();

            SetStatus(source.StatusCode, source.StatusDescription);
        }

        /// <summary>
        /// The release is posted rather than done here, so the live definition stays held and
        /// subscribed until the queued call runs.
        /// </summary>
        private void procSnapshotIfReady()
        {
            if (myIsSnapshot && isLiveFormatDefReady())
            {
                myFormatDefinition = myLiveFormatDef.FormatDef;

                deinitLiveFormatDefLater();
            }
        }

        /// <summary>
        /// Ready means the live definition is held and its status is exactly Ok. Any other status,
        /// Downloading included, keeps the proxy waiting.
        /// </summary>
        private bool isLiveFormatDefReady()
        {
            if (myLiveFormatDef == null)
            {
                return false;
            }

            if (myLiveFormatDef.StatusCode != StatusCode.Ok)
            {
                return false;
            }

            return true;
        }

        private void initLiveFormatDef()
        {
            if (myLiveFormatDef == null)
            {
                myLiveFormatDef = mySymbolInfoFacet.GetFormatDefFor(mySymbol);
                myLiveFormatDef.FormatDefChanged += OnLiveFormatDef_FormatDefChanged;
                myLiveFormatDef.StatusChangedEvent += OnLiveFormatDef_StatusChangedEvent;
                SetStatus(myLiveFormatDef.StatusCode, myLiveFormatDef.StatusDescription);
            }
        }

        private void deinitLiveFormatDef()
        {
            if (myLiveFormatDef != null)
            {
                myLiveFormatDef.FormatDefChanged -= OnLiveFormatDef_FormatDefChanged;
                myLiveFormatDef.StatusChangedEvent -= OnLiveFormatDef_StatusChangedEvent;
                myLiveFormatDef.DecrementRefCount();
                myLiveFormatDef = null;
            }
        }

        private void deinitLiveFormatDefLater()
        {
            MessageQueuePoster.Post(new VoidFunction(deinitLiveFormatDefIfSnapshot));
        }

        /// <summary>
        /// Checks the mode again because it may have been switched back to live between posting and
        /// running. In that case the live definition is kept.
        /// </summary>
        private void deinitLiveFormatDefIfSnapshot()
        {
            if (myIsSnapshot)
            {
                deinitLiveFormatDef();
            }
        }
        #endregion Private
    }
}
