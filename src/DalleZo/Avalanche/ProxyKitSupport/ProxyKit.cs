using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using DalleZo.Utility;
using DalleZo.Utility.CommonCollections;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.ProxyKitSupport {
    #region RecordSuite
    public class ProxyRecordFacet :  IDisposable, RecordFacet {
        private RecordFacet myBaseRecordFacet;

        private bool myIsSnapshot_ForceDefault = false;
        private bool myIsSnapshot_Default = false;

        /// <summary>
        /// Holds every ProxyRecord this facet has handed out or taken back through deserialization.
        /// Dispose releases them all, so a caller that never drops its count still lets go of the
        /// base record once the facet goes.
        /// </summary>
        private HashSet<ProxyRecord> myRecords = new HashSet<ProxyRecord>(); // track what we've got

        public ProxyRecordFacet(RecordFacet baseRecordFacet) {
            this.myBaseRecordFacet = baseRecordFacet;
            myBaseRecordFacet.FieldsChanged += this.OnBaseRecordFacetFieldsChanged;
        }

        /// <summary>
        /// The clone wraps the same base facet but starts empty, with both snapshot flags false.
        /// Records and flag settings are not carried over, and it subscribes to FieldsChanged on
        /// its own.
        /// </summary>
        public ProxyRecordFacet Clone() {
            return new ProxyRecordFacet(this.myBaseRecordFacet);
        }

        /// <summary>
        /// Unsubscribes first so no FieldsChanged arrives while tracked records are being torn
        /// down. Disposing a record leaves its count alone, so RefCountChanged isn't called during
        /// this loop.
        /// </summary>
        public void Dispose() {
            myBaseRecordFacet.FieldsChanged -= this.OnBaseRecordFacetFieldsChanged;

            foreach (var r in myRecords) {
                r.Dispose();
            }

            myRecords.Clear();
        }

        #region RecordFacet
        public Record GetRecordFor(SymbolName symbol) {
            // This overload always asks the base for the default mode, whether or not ForceDefault
            // is set, so a caller can't pick the mode here.
            var baseRecord = this.myBaseRecordFacet.GetRecordFor(symbol, this.myIsSnapshot_Default);

            // make a new proxy record - it'll increment the ref count...
            var result = new ProxyRecord(this, baseRecord);

            // remember that it's ours...
            myRecords.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base record facet
            baseRecord.DecrementRefCount();

            // The proxy's own count is 1 and belongs to the caller. When the caller's
            // DecrementRefCount takes it to 0, RefCountChanged removes and disposes it.
            return result; // no matter what, ref count starts at 1 for this object...
        }

        public Record GetRecordFor(SymbolName symbol, bool isSnapshot) {
            // With ForceDefault set, the caller's isSnapshot is ignored and every new record
            // follows the default mode. Without it the caller's value passes straight through.
            if (this.myIsSnapshot_ForceDefault) {
                isSnapshot = this.myIsSnapshot_Default;
            }

            var baseRecord = this.myBaseRecordFacet.GetRecordFor(symbol, isSnapshot);

            // make a new proxy record - it'll increment the ref count...
            var result = new ProxyRecord(this, baseRecord);

            // remember that it's ours...
            myRecords.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base record facet
            baseRecord.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen,
                                                        Aggregation ag, bool exactTime) {
            // Historic and bid/ask records have no snapshot flag, so ForceDefault and the default
            // mode don't affect how they are fetched. They are still tracked, so
            // forceDefaultIsSnapshotIfNeeded and Refresh reach them too.
            var baseRecord = this.myBaseRecordFacet.GetHistoricRecordFor(symbol, forWhen, ag, exactTime);

            // make a new proxy record - it'll increment the ref count...
            var result = new ProxyRecord(this, baseRecord);

            // remember that it's ours...
            myRecords.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base record facet
            baseRecord.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag,
                                                                    DateTime forWhen,
                                                                    int index, bool fillForward) {
            var baseRecord = this.myBaseRecordFacet.GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward);

            // make a new proxy record - it'll increment the ref count...
            var result = new ProxyRecord(this, baseRecord);

            // remember that it's ours...
            myRecords.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base record facet
            baseRecord.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public RecordField[] GetFields() {
            return this.myBaseRecordFacet.GetFields();
        }

        public event Action FieldsChanged;
        private void OnBaseRecordFacetFieldsChanged() {
            // The null check avoids a NullReferenceException when nothing has subscribed. The base
            // facet's event is re-raised here with no arguments.
            if (this.FieldsChanged != null) {
                this.FieldsChanged();
            }
        }

        public bool ThrottleRecordUpdates {
            get { return this.myBaseRecordFacet.ThrottleRecordUpdates; }
            set { this.myBaseRecordFacet.ThrottleRecordUpdates = value; }
        }
        #endregion RecordFacet

        #region Updates from ProxyRecord
        internal void RefCountChanged(ProxyRecord source, int prevRefCount, int nextRefCount) {
            // Zero is reached either when the caller's last DecrementRefCount lands or when the
            // facet itself releases the proxy. The Contains check makes this act once per proxy: a
            // second drop to zero, or one for a proxy this facet never handed out, does nothing.
            if (nextRefCount == 0 && myRecords.Contains(source)) { // ignore if calling Dispose
                myRecords.Remove(source); // remove
                source.Dispose(); // and dispose
            }
        }

        // called upon deserialization
        internal void JustDeserialized(ProxyRecord source) {
            myRecords.Add(source); // remember that we've got one
        }
        #endregion Updates from ProxyRecord

        #region IsSnapshot Mgt
        public bool IsSnapshot_Default {
            get { return this.myIsSnapshot_Default; }
            set {
                // Setting the current value does nothing. This keeps a repeat assignment from
                // pushing the mode onto every tracked record again.
                if (value == this.myIsSnapshot_Default) { return; }

                this.myIsSnapshot_Default = value;
                // This reaches existing records only while ForceDefault is on. With it off, a new
                // default affects only later GetRecordFor calls that take no isSnapshot argument.
                forceDefaultIsSnapshotIfNeeded();
            }
        }

        public bool IsSnapshot_ForceDefault {
            get { return this.myIsSnapshot_ForceDefault; }
            set {
                if (value == this.myIsSnapshot_ForceDefault) { return; }

                this.myIsSnapshot_ForceDefault = value;
                // Turning ForceDefault on at once pushes the current default onto every tracked
                // record. Turning it off leaves each record in whatever mode it was last set to.
                forceDefaultIsSnapshotIfNeeded();
            }
        }

        /// <summary>
        /// Asks every tracked record to refresh through its base. Calling this on an empty facet
        /// does nothing.
        /// </summary>
        public void Refresh() {
            // update anything that cares about IsSnapshot
            foreach (var f in myRecords) {
                f.Refresh();
            }
        }

        /// <summary>
        /// Setting IsSnapshot on each tracked proxy passes through to the base object. The
        /// collection is not changed while it is being walked.
        /// </summary>
        private void forceDefaultIsSnapshotIfNeeded() {
            if (this.myIsSnapshot_ForceDefault) {
                foreach (var f in myRecords) {
                    f.IsSnapshot = this.myIsSnapshot_Default;
                }
            }
        }
        #endregion IsSnapshot Mgt
    }
    #endregion RecordSuite

    #region SymbolInfo - LiveFormatDef

    /// <summary>
    /// Proxy around a base LiveFormatDef. It holds exactly one reference on the base for as long as
    /// it lives and re-raises the base's change and status events with itself as sender.
    /// </summary>
    [Serializable]
    public class ProxyLiveFormatDef : IDisposable, LiveFormatDef, StatusSource, RefCounted, ISerializable, IDeserializationCallback {
        private ProxySymbolInfoFacet myParent;
        private LiveFormatDef myBaseObject; // we get "first reference from base, which we passed as constructor arg"

        private int myRefCount;

        #region local management
        internal ProxyLiveFormatDef(ProxySymbolInfoFacet parent, LiveFormatDef baseLiveFormatDef) {
            this.myParent = parent;
            this.myBaseObject = baseLiveFormatDef;
            // The base count goes up once per proxy. The matching release happens only in Dispose,
            // so it stays up until the proxy is disposed.
            baseLiveFormatDef.IncrementRefCount(); // our first (and only) reference to baseLiveFormatDef
            // The proxy's own count is separate from the base's. The caller owns this 1, and
            // taking it to 0 makes the parent drop and dispose the proxy.
            this.myRefCount = 1; // returned to caller as a reference (so when/if caller releases, we want this to go to 0)

            this.SubscribeToBaseEvents();
        }

        // use only during serialization pipeline
        public LiveFormatDef BaseObject { get { return this.myBaseObject; } }
        #endregion local management

        #region serialization
        /// <summary>
        /// Deserialization needs a ProxyKit in the StreamingContext, because the parent comes from
        /// the kit's SymbolInfoFacet. The base object is restored, but no reference is taken and no
        /// events are subscribed yet.
        /// </summary>
        public ProxyLiveFormatDef(SerializationInfo info, StreamingContext context) {
            ProxyKit theKit = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

            this.myParent = theKit.SymbolInfoFacet;
            // Only the base object is stored, so the parent link and the count are rebuilt, not
            // restored.
            this.myBaseObject = (LiveFormatDef)info.GetValue("BaseObject", typeof(object));

            this.myRefCount = 1; // set to 1 - deserialized ProxyStuffs are returned to caller (need Deserialize to know we're already gotten)
        }

        /// <summary>
        /// This runs after the whole graph is deserialized, so the base object is complete before
        /// we reference it and subscribe. The parent starts tracking the proxy only here.
        /// </summary>
        public void OnDeserialization(object sender) {
            this.myBaseObject.IncrementRefCount(); // but do need to incrementRC from our deserialization
            SubscribeToBaseEvents();

            this.myParent.JustDeserialized(this);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("BaseObject", this.myBaseObject);
        }
        #endregion serialization

        #region RefCount mgt
        /// <summary>
        /// Nulling the base makes a second Dispose do nothing. Members that read the base without a
        /// null check will throw after disposal.
        /// </summary>
        public void Dispose() {
            if (this.myBaseObject != null) {
                UnsubscribeFromBaseEvents();

                this.myBaseObject.DecrementRefCount(); // since no longer interested in this
                this.myBaseObject = null;
            }
        }
        #endregion RefCount mgt

        #region LiveFormatDef
        public FormatDefinition FormatDef {
            get {
                return this.myBaseObject.FormatDef;
            }
        }
        public event FormatDefChanged FormatDefChanged;

        public bool IsSnapshot {
            get {
                return this.myBaseObject.IsSnapshot;
            }
            set {
                this.myBaseObject.IsSnapshot = value;
            }
        }

        public void Refresh() {
            this.myBaseObject.Refresh();
        }

        // StatusSource pieces passed to BaseObject
        public StatusCode StatusCode {
            get { return this.myBaseObject.StatusCode; }
        }
        public StatusDescription StatusDescription {
            get { return this.myBaseObject.StatusDescription; }
        }

        public event StatusChanged StatusChangedEvent;

        // RefCount needs special support
        public void IncrementRefCount() {
            var prev = myRefCount;
            this.myRefCount++;

            // Every change is reported to the parent, but only one that reaches 0 has any effect
            // there.
            myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public void DecrementRefCount() {
            var prev = myRefCount;
            this.myRefCount--;

            myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public int RefCount {
            get { return this.myRefCount; }
        }
        #endregion LiveFormatDef

        #region event management
        private void SubscribeToBaseEvents() {
            this.myBaseObject.FormatDefChanged += this.BaseObject_FormatDefChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        private void UnsubscribeFromBaseEvents() {
            this.myBaseObject.FormatDefChanged -= this.BaseObject_FormatDefChanged;
            myBaseObject.StatusChangedEvent -= this.BaseObject_StatusChangedEvent;
        }

        private void BaseObject_FormatDefChanged(LiveFormatDef d) {
            if (this.FormatDefChanged != null) {
                this.FormatDefChanged(this);
            }
        }

        /// <summary>
        /// Events are re-raised with the proxy as sender, not the base object. Subscribers can then
        /// compare the sender with what they were given.
        /// </summary>
        private void BaseObject_StatusChangedEvent(StatusSource source) {
            if (this.StatusChangedEvent != null) {
                this.StatusChangedEvent(this);
            }
        }
        #endregion event management
    }

    #endregion SymbolInfo - LiveFormatDef

    #region SymbolInfo - ErgonomicName

    /// <summary>
    /// Same ownership scheme as ProxyLiveFormatDef. Names and status read safely after disposal,
    /// but IsSnapshot and Refresh still need a live base.
    /// </summary>
    [Serializable]
    public class ProxyErgonomicName : IDisposable, ErgonomicName, RefCounted, StatusSource, ISerializable, IDeserializationCallback {
        private ProxySymbolInfoFacet myParent;
        private ErgonomicName myBaseObject; // we get "first reference from base, which we passed as constructor arg"

        private int myRefCount;

        #region local management
        internal ProxyErgonomicName(ProxySymbolInfoFacet parent, ErgonomicName baseErgonomicName) {
            this.myParent = parent;
            this.myBaseObject = baseErgonomicName;

            baseErgonomicName.IncrementRefCount(); // our first (and only) reference to baseErgonomicName

            this.myRefCount = 1; // returned to caller as a reference (so when/if caller releases, we want this to go to 0)

            this.myBaseObject.ErgonomicNameChanged += this.BaseObject_ErgonomicNameChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        // use only during serialization pipeline
        public ErgonomicName BaseObject { get { return this.myBaseObject; } }
        #endregion local management

        #region serialization
        public ProxyErgonomicName(SerializationInfo info, StreamingContext context) {
            ProxyKit theKit = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

            this.myParent = theKit.SymbolInfoFacet;
            // The "as" cast turns a stored object of the wrong type into null. OnDeserialization
            // would then throw when it tries to increment the count.
            this.myBaseObject = info.GetValue("BaseObject", typeof(object)) as ErgonomicName;

            this.myRefCount = 1; // set to 1 - deserialized ProxyStuffs are returned to caller (need Deserialize to know we're already gotten)
        }

        public void OnDeserialization(object sender) {
            this.myBaseObject.IncrementRefCount(); // but do need to incrementRC from our deserialization
            SubscribeToBaseEvents();

            this.myParent.JustDeserialized(this);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("BaseObject", this.myBaseObject);
        }
        #endregion serialization

        #region RefCount mgt
        public void Dispose() {
            if (this.myBaseObject != null) {
                UnsubscribeFromBaseEvents();
                this.myBaseObject.DecrementRefCount(); // since no longer interested in this
                this.myBaseObject = null;
            }
        }
        #endregion RefCount mgt

        #region LiveFormatDef
        // ProxyErgonomicName info from base objects...
        public string ShortName {
            get {
                // Returns null once disposed, not throwing.
                return this.myBaseObject?.ShortName;
            }
        }
        public string LongName {
            get {
                return this.myBaseObject?.LongName;
            }
        }
        public event ErgonomicNameChanged ErgonomicNameChanged;

        public bool IsSnapshot {
            get {
                return this.myBaseObject.IsSnapshot;
            }
            set {
                this.myBaseObject.IsSnapshot = value;
            }
        }

        public void Refresh() {
            this.myBaseObject.Refresh();
        }

        // RefCounted implementation
        public void IncrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount++;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public void DecrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount--;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public int RefCount {
            get { return this.myRefCount; }
        }

        // from StatusSource
        public StatusCode StatusCode {
            // After Dispose the status reports Error with a "Disposed" description, so status
            // watchers still get an answer.
            get {
                if (this.myBaseObject != null) {
                    return this.myBaseObject.StatusCode;
                }

                // Return an error code if the object is disposed.
                return StatusCode.Error;
            }
        }
        public StatusDescription StatusDescription {
            get {
                if (this.myBaseObject != null) {
                    return this.myBaseObject.StatusDescription;
                }

                // Return a generic status description if the object has been disposed.
                var result = new DalleZo.Avalanche.Utility.SimpleStatusDescription("Disposed");
                return result;
            }
        }

        public event StatusChanged StatusChangedEvent;
        #endregion LiveFormatDef

        #region event management
        private void SubscribeToBaseEvents() {
            this.myBaseObject.ErgonomicNameChanged += this.BaseObject_ErgonomicNameChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        private void UnsubscribeFromBaseEvents() {
            this.myBaseObject.ErgonomicNameChanged -= this.BaseObject_ErgonomicNameChanged;
            myBaseObject.StatusChangedEvent -= this.BaseObject_StatusChangedEvent;
        }

        private void BaseObject_ErgonomicNameChanged(ErgonomicName n) {
            if (this.ErgonomicNameChanged != null) {
                this.ErgonomicNameChanged(this);
            }
        }

        private void BaseObject_StatusChangedEvent(StatusSource source) {
            if (this.StatusChangedEvent != null) {
                this.StatusChangedEvent(this);
            }
        }
        #endregion event management
    }

    #endregion SymbolInfo - ErgonomicName
    #region SymbolInfo - CurrencyCode

    /// <summary>
    /// Same ownership scheme again. After disposal only the status members still answer, while
    /// Currency, IsSnapshot and Refresh need the base.
    /// </summary>
    [Serializable]
    public class ProxyCurrencyCode : IDisposable, CurrencyCode, RefCounted, StatusSource, ISerializable, IDeserializationCallback {
        private ProxySymbolInfoFacet myParent;
        private CurrencyCode myBaseObject; // we get "first reference from base, which we passed as constructor arg"

        private int myRefCount;

        #region local management
        internal ProxyCurrencyCode(ProxySymbolInfoFacet parent, CurrencyCode baseCurrencyCode) {
            this.myParent = parent;
            this.myBaseObject = baseCurrencyCode;

            baseCurrencyCode.IncrementRefCount(); // our first (and only) reference to baseCurrencyCode

            this.myRefCount = 1; // returned to caller as a reference (so when/if caller releases, we want this to go to 0)

            this.myBaseObject.CurrencyCodeChanged += this.BaseObject_CurrencyCodeChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        // use only during serialization pipeline
        public CurrencyCode BaseObject { get { return this.myBaseObject; } }
        #endregion local management

        #region serialization
        public ProxyCurrencyCode(SerializationInfo info, StreamingContext context) {
            ProxyKit theKit = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

            this.myParent = theKit.SymbolInfoFacet;
            this.myBaseObject = info.GetValue("BaseObject", typeof(object)) as CurrencyCode;

            this.myRefCount = 1; // set to 1 - deserialized ProxyStuffs are returned to caller (need Deserialize to know we're already gotten)
        }

        public void OnDeserialization(object sender) {
            this.myBaseObject.IncrementRefCount(); // but do need to incrementRC from our deserialization
            SubscribeToBaseEvents();

            this.myParent.JustDeserialized(this);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("BaseObject", this.myBaseObject);
        }
        #endregion serialization

        #region RefCount mgt
        public void Dispose() {
            if (this.myBaseObject != null) {
                UnsubscribeFromBaseEvents();
                this.myBaseObject.DecrementRefCount(); // since no longer interested in this
                this.myBaseObject = null;
            }
        }
        #endregion RefCount mgt

        #region LiveFormatDef
        // ProxyCurrencyCode info from base objects...
        public string Currency {
            get {
                return this.myBaseObject.Currency;
            }
        }
        public event CurrencyCodeChanged CurrencyCodeChanged;

        public bool IsSnapshot {
            get {
                return this.myBaseObject.IsSnapshot;
            }
            set {
                this.myBaseObject.IsSnapshot = value;
            }
        }

        public void Refresh() {
            this.myBaseObject.Refresh();
        }

        // RefCounted implementation
        public void IncrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount++;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public void DecrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount--;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public int RefCount {
            get { return this.myRefCount; }
        }

        // from StatusSource
        public StatusCode StatusCode {
            get {
                if (this.myBaseObject != null) {
                    return this.myBaseObject.StatusCode;
                }

                // Return an error code if the object is disposed.
                return StatusCode.Error;
            }
        }
        public StatusDescription StatusDescription {
            get {
                if (this.myBaseObject != null) {
                    return this.myBaseObject.StatusDescription;
                }

                // Return a generic status description if the object has been disposed.
                var result = new DalleZo.Avalanche.Utility.SimpleStatusDescription("Disposed");
                return result;
            }
        }

        public event StatusChanged StatusChangedEvent;
        #endregion LiveFormatDef

        #region event management
        private void SubscribeToBaseEvents() {
            this.myBaseObject.CurrencyCodeChanged += this.BaseObject_CurrencyCodeChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        private void UnsubscribeFromBaseEvents() {
            this.myBaseObject.CurrencyCodeChanged -= this.BaseObject_CurrencyCodeChanged;
            myBaseObject.StatusChangedEvent -= this.BaseObject_StatusChangedEvent;
        }

        private void BaseObject_CurrencyCodeChanged(CurrencyCode n) {
            if (this.CurrencyCodeChanged != null) {
                this.CurrencyCodeChanged(this);
            }
        }

        private void BaseObject_StatusChangedEvent(StatusSource source) {
            if (this.StatusChangedEvent != null) {
                this.StatusChangedEvent(this);
            }
        }
        #endregion event management
    }

    #endregion SymbolInfo - CurrencyCode

    #region SymbolInfo - TimeZoneOffset

    /// <summary>
    /// Same scheme, but none of its members guard against a disposed base, status included.
    /// </summary>
    [Serializable]
    public class ProxyTimeZoneOffset : IDisposable, TimeZoneOffset, RefCounted, StatusSource, ISerializable, IDeserializationCallback {
        private ProxySymbolInfoFacet myParent;
        private TimeZoneOffset myBaseObject; // we get "first reference from base, which we passed as constructor arg"

        private int myRefCount;

        #region local management
        internal ProxyTimeZoneOffset(ProxySymbolInfoFacet parent, TimeZoneOffset baseTimeZoneOffset) {
            this.myParent = parent;
            this.myBaseObject = baseTimeZoneOffset;

            baseTimeZoneOffset.IncrementRefCount(); // our first (and only) reference to baseTimeZoneOffset

            this.myRefCount = 1; // returned to caller as a reference (so when/if caller releases, we want this to go to 0)

            this.SubscribeToBaseEvents();
        }

        // use only during serialization pipeline
        public TimeZoneOffset BaseObject { get { return this.myBaseObject; } }
        #endregion local management

        #region serialization
        public ProxyTimeZoneOffset(SerializationInfo info, StreamingContext context) {
            ProxyKit theKit = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

            this.myParent = theKit.SymbolInfoFacet;
            this.myBaseObject = info.GetValue("BaseObject", typeof(object)) as TimeZoneOffset;

            this.myRefCount = 1; // set to 1 - deserialized ProxyStuffs are returned to caller (need Deserialize to know we're already gotten)
        }

        public void OnDeserialization(object sender) {
            this.myBaseObject.IncrementRefCount(); // but do need to incrementRC from our deserialization
            SubscribeToBaseEvents();

            this.myParent.JustDeserialized(this);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("BaseObject", this.myBaseObject);
        }
        #endregion serialization

        #region RefCount mgt
        public void Dispose() {
            if (this.myBaseObject != null) {
                UnsubscribeFromBaseEvents();
                this.myBaseObject.DecrementRefCount(); // since no longer interested in this
                this.myBaseObject = null;
            }
        }
        #endregion RefCount mgt

        #region LiveFormatDef
        // ProxyTimeZoneOffset info from base objects...
        public TimeSpan GetOffsetFromUTC(DateTime t) {
            return this.myBaseObject.GetOffsetFromUTC(t);
        }
        public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        public bool IsSnapshot {
            get {
                return this.myBaseObject.IsSnapshot;
            }
            set {
                this.myBaseObject.IsSnapshot = value;
            }
        }

        public void Refresh() {
            this.myBaseObject.Refresh();
        }

        // RefCounted implementation
        public void IncrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount++;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public void DecrementRefCount() {
            var prev = this.myRefCount;
            this.myRefCount--;

            this.myParent.RefCountChanged(this, prev, this.myRefCount);
        }

        public int RefCount {
            get { return this.myRefCount; }
        }

        // from StatusSource
        public StatusCode StatusCode {
            get { return this.myBaseObject.StatusCode; }
        }
        public StatusDescription StatusDescription {
            get { return this.myBaseObject.StatusDescription; }
        }

        public event StatusChanged StatusChangedEvent;
        #endregion LiveFormatDef

        #region event management
        private void SubscribeToBaseEvents() {
            this.myBaseObject.TimeZoneOffsetChanged += this.BaseObject_TimeZoneOffsetChanged;
            myBaseObject.StatusChangedEvent += this.BaseObject_StatusChangedEvent;
        }

        private void UnsubscribeFromBaseEvents() {
            this.myBaseObject.TimeZoneOffsetChanged -= this.BaseObject_TimeZoneOffsetChanged;
            myBaseObject.StatusChangedEvent -= this.BaseObject_StatusChangedEvent;
        }

        private void BaseObject_TimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset) {
            if (this.TimeZoneOffsetChanged != null) {
                this.TimeZoneOffsetChanged(this);
            }
        }

        private void BaseObject_StatusChangedEvent(StatusSource source) {
            if (this.StatusChangedEvent != null) {
                this.StatusChangedEvent(this);
            }
        }
        #endregion event management
    }

    #endregion SymbolInfo - TimeZoneOffset

    /// <summary>
    /// Wraps a SymbolInfoFacet and hands out counted proxies for format definitions, names,
    /// currency codes and time-zone offsets. Unlike ProxyRecordFacet, it subscribes to no events on
    /// its base.
    /// </summary>
    public class ProxySymbolInfoFacet : IDisposable, SymbolInfoFacet {
        private SymbolInfoFacet myBaseSymbolInfoFacet;

        private bool myIsSnapshot_ForceDefault = false;
        private bool myIsSnapshot_Default = false;

        /// <summary>
        /// One collection per proxy kind. RefCountChanged and JustDeserialized are overloaded per
        /// kind, so each proxy lands only in its own list.
        /// </summary>
        private ObjectCollection myLiveFormatDefs = new ObjectCollection(); // track what we've got
        private ObjectCollection myErgonomicNames = new ObjectCollection();
        private ObjectCollection myCurrencyCodes = new ObjectCollection();
        private ObjectCollection myTimeZoneOffsets = new ObjectCollection();
        public ProxySymbolInfoFacet(SymbolInfoFacet baseSymbolInfoFacet) {
            this.myBaseSymbolInfoFacet = baseSymbolInfoFacet;
        }

        public ProxySymbolInfoFacet Clone() {
            return new ProxySymbolInfoFacet(this.myBaseSymbolInfoFacet);
        }

        /// <summary>
        /// Disposing a proxy leaves its count alone, so RefCountChanged is not called and the
        /// collections are not changed during these loops. Each one is cleared afterwards.
        /// </summary>
        public void Dispose() {
            foreach (var f in myLiveFormatDefs) {
                var p = f as ProxyLiveFormatDef;
                p.Dispose();
            }

            myLiveFormatDefs.Clear();

            foreach (var n in myErgonomicNames) {
                var p = n as ProxyErgonomicName;
                p.Dispose();
            }

            myErgonomicNames.Clear();

            foreach (var c in myCurrencyCodes) {
                var p = c as ProxyCurrencyCode;
                p.Dispose();
            }

            myCurrencyCodes.Clear();

            foreach (var t in myTimeZoneOffsets) {
                var p = t as ProxyTimeZoneOffset;
                p.Dispose();
            }

            myTimeZoneOffsets.Clear();
        }

        #region SymbolInfoFacet
        public bool IsQuotesOnlySymbol(SymbolName s) {
            return myBaseSymbolInfoFacet.IsQuotesOnlySymbol(s);
        }

        public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot) {
            if (this.myIsSnapshot_ForceDefault) {
                isSnapshot = this.myIsSnapshot_Default;
            }

            var baseFormatDef = this.myBaseSymbolInfoFacet.GetFormatDefFor(s, isSnapshot);

            // make a new proxy format def - it'll increment the ref count...
            var result = new ProxyLiveFormatDef(this, baseFormatDef);

            // remember that it's ours...
            myLiveFormatDefs.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseFormatDef.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public LiveFormatDef GetFormatDefFor(SymbolName s) {
            var baseFormatDef = this.myBaseSymbolInfoFacet.GetFormatDefFor(s, this.myIsSnapshot_Default);

            // make a new proxy format def - it'll increment the ref count...
            var result = new ProxyLiveFormatDef(this, baseFormatDef);

            // remember that it's ours...
            myLiveFormatDefs.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseFormatDef.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        /// <summary>
        /// Unlike the overload without isSnapshot, this one wraps error names like any other
        /// result.
        /// </summary>
        public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot) {
            if (this.myIsSnapshot_ForceDefault) {
                isSnapshot = this.myIsSnapshot_Default;
            }

            var baseErgonomicName = this.myBaseSymbolInfoFacet.GetErgonomicNameFor(s, isSnapshot);

            // make a new proxy ErgonomicName - it'll increment the ref count...
            var result = new ProxyErgonomicName(this, baseErgonomicName);

            // remember that it's ours...
            myErgonomicNames.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseErgonomicName.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        /// <summary>
        /// An ErrorErgonomicName from the base goes back to the caller unwrapped and untracked. The
        /// reference the base gave out is passed straight on, not released here.
        /// </summary>
        public ErgonomicName GetErgonomicNameFor(SymbolName s) {
            var baseErgonomicName = this.myBaseSymbolInfoFacet.GetErgonomicNameFor(s, this.myIsSnapshot_Default);

            if (baseErgonomicName is DalleZo.Avalanche.Utility.ErrorErgonomicName) {
                return baseErgonomicName;
            }

            // make a new proxy ErgonomicName - it'll increment the ref count...
            var result = new ProxyErgonomicName(this, baseErgonomicName);

            // remember that it's ours...
            myErgonomicNames.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseErgonomicName.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot) {
            if (this.myIsSnapshot_ForceDefault) {
                isSnapshot = this.myIsSnapshot_Default;
            }

            var baseTimeZoneOffset = this.myBaseSymbolInfoFacet.GetTimeZoneOffsetFor(s, isSnapshot);

            // make a new proxy TimeZoneOffset - it'll increment the ref count...
            var result = new ProxyTimeZoneOffset(this, baseTimeZoneOffset);

            // remember that it's ours...
            myTimeZoneOffsets.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseTimeZoneOffset.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s) {
            var baseTimeZoneOffset = this.myBaseSymbolInfoFacet.GetTimeZoneOffsetFor(s, this.myIsSnapshot_Default);

            // make a new proxy TimeZoneOffset - it'll increment the ref count...
            var result = new ProxyTimeZoneOffset(this, baseTimeZoneOffset);

            // remember that it's ours...
            myTimeZoneOffsets.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseTimeZoneOffset.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        /// <summary>
        /// Currency has no snapshot argument, so ForceDefault doesn't apply when it is fetched.
        /// </summary>
        public CurrencyCode GetCurrency(SymbolName s) {
            var baseCurrencyCode = this.myBaseSymbolInfoFacet.GetCurrency(s);

            // make a new proxy CurrencyCode - it'll increment the ref count...
            var result = new ProxyCurrencyCode(this, baseCurrencyCode);

            // remember that it's ours...
            myCurrencyCodes.Add(result); // don't HAVE to increment ref count since facet will Dispose when we're gone

            // release the reference we got from the base SymbolInfoFacet...
            baseCurrencyCode.DecrementRefCount();

            return result; // no matter what, ref count starts at 1 for this object...
        }

        public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots,
                                                            Action<Dictionary<string, string>> callback) {
            this.myBaseSymbolInfoFacet.RequestAliasesFor(symbols, forRoots, callback);
        }
        #endregion SymbolInfoFacet

        #region Updates from ProxyLiveFormatDef
        internal void RefCountChanged(ProxyLiveFormatDef source, int prevRefCount, int nextRefCount) {
            // Only a proxy still tracked here is removed and disposed when its count reaches 0.
            // Proxy Dispose never touches the count, so this never re-enters itself, and a later
            // stray decrement only takes the count below zero.
            if (nextRefCount == 0 && myLiveFormatDefs.Contains(source)) { // ignore if calling Dispose
                this.myLiveFormatDefs.Remove(source); // remove
                source.Dispose(); // and dispose
            }
        }

        // called upon deserialization
        internal void JustDeserialized(ProxyLiveFormatDef source) {
            myLiveFormatDefs.Add(source); // remember that we've got one
        }
        #endregion Updates from ProxyLiveFormatDef

        #region Updates from ProxyErgonomicName
        internal void RefCountChanged(ProxyErgonomicName source, int prevRefCount, int nextRefCount) {
            if (nextRefCount == 0 && myErgonomicNames.Contains(source)) { // ignore if calling Dispose
                this.myErgonomicNames.Remove(source); // remove
                source.Dispose(); // and dispose
            }
        }

        // called upon deserialization
        internal void JustDeserialized(ProxyErgonomicName source) {
            myErgonomicNames.Add(source); // remember that we've got one
        }
        #endregion Updates from ProxyErgonomicName

        #region Updates from ProxyCurrencyCode
        internal void RefCountChanged(ProxyCurrencyCode source, int prevRefCount, int nextRefCount) {
            if (nextRefCount == 0 && myCurrencyCodes.Contains(source)) { // ignore if calling Dispose
                this.myCurrencyCodes.Remove(source); // remove
                source.Dispose(); // and dispose
            }
        }

        // called upon deserialization
        internal void JustDeserialized(ProxyCurrencyCode source) {
            myCurrencyCodes.Add(source); // remember that we've got one
        }
        #endregion Updates from ProxyCurrencyCode

        #region Updates from ProxyTimeZoneOffset
        internal void RefCountChanged(ProxyTimeZoneOffset source, int prevRefCount, int nextRefCount) {
            if (nextRefCount == 0 && myTimeZoneOffsets.Contains(source)) { // ignore if calling Dispose
                this.myTimeZoneOffsets.Remove(source); // remove
                source.Dispose(); // and dispose
            }
        }

        // called upon deserialization
        internal void JustDeserialized(ProxyTimeZoneOffset source) {
            myTimeZoneOffsets.Add(source); // remember that we've got one
        }
        #endregion Updates from ProxyTimeZoneOffset

        #region IsSnapshot Mgt
        public bool IsSnapshot_Default {
            get { return this.myIsSnapshot_Default; }
            set {
                if (value == this.myIsSnapshot_Default) { return; }

                this.myIsSnapshot_Default = value;
                forceDefaultIsSnapshotIfNeeded();
            }
        }

        public bool IsSnapshot_ForceDefault {
            get { return this.myIsSnapshot_ForceDefault; }
            set {
                if (value == this.myIsSnapshot_ForceDefault) { return; }

                this.myIsSnapshot_ForceDefault = value;
                forceDefaultIsSnapshotIfNeeded();
            }
        }

        /// <summary>
        /// Currency codes are left out of Refresh, and of forceDefaultIsSnapshotIfNeeded too. Only
        /// format definitions, names and offsets follow the snapshot settings.
        /// </summary>
        public void Refresh() {
            // update anything that cares about IsSnapshot
            foreach (LiveFormatDef f in myLiveFormatDefs) {
                f.Refresh();
            }

            foreach (ErgonomicName n in myErgonomicNames) {
                n.Refresh();
            }

            foreach (TimeZoneOffset t in myTimeZoneOffsets) {
                t.Refresh();
            }
        }

        /// <summary>
        /// Existing proxies are switched only while ForceDefault is on. Setting a new default
        /// without forcing it affects only later calls that take no isSnapshot argument.
        /// </summary>
        private void forceDefaultIsSnapshotIfNeeded() {
            if (this.myIsSnapshot_ForceDefault) {
                foreach (LiveFormatDef f in myLiveFormatDefs) {
                    f.IsSnapshot = this.myIsSnapshot_Default;
                }

                foreach (ErgonomicName n in myErgonomicNames) {
                    n.IsSnapshot = this.myIsSnapshot_Default;
                }

                foreach (TimeZoneOffset t in myTimeZoneOffsets) {
                    t.IsSnapshot = this.myIsSnapshot_Default;
                }
            }
        }
        #endregion IsSnapshot Mgt
    }
}
