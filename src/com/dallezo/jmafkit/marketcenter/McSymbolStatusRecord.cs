/*
 * Mirrors the status of one market symbol as a shared, reference-counted active record. Its values
 * come either from its own server status subscription or from a source active record it listens
 * to. With no source record, it subscribes through the session when connected, takes symbol status
 * messages into SYMBOL, CATEGORY, MSTATUS and STATUS_ELJ, and reports downloading, errors and
 * disconnects to status listeners. With a source record, changes pass through OnFieldsChanged,
 * which copies the status fields and derives STATUS_ELJ bits from volumes and bid/ask, and EXPIRED
 * from the symbol status. Clone and Dispose share one instance, and the last Dispose detaches from
 * the session and leaves the registry.
 */
using RenviRio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Plays both sides of the record contract: other code reads and listens to it as a
    /// SymbolStatusRecord, and it listens to its own source record, so changes come in through
    /// OnFieldsChanged and go out through NotifyActiveRecordListeners.
    /// </summary>
    public class McSymbolStatusRecord : CommunicationEventsAdapter, jmaf.tuple.SymbolStatusRecord, jmaf.StatusSource, jmaf.symbolfundamentals.SymbolFundamentalsListener, jmaf.tuple.ActiveRecordListener
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McSymbolStatusRecord));

        /// <summary>
        /// Symbol names longer than this are rejected by SendSubscribeQuery as invalid, and no
        /// packet is sent.
        /// </summary>
        public const int MAX_SYMBOL_LENGTH = 31;
        protected internal McSession session;
        /// <summary>
        /// Both names start as the same string. symbol keys the session registry, the fundamentals
        /// lookups and the logs. symbolName is matched against incoming status and error messages
        /// and is written into subscribe packets.
        /// </summary>
        protected internal string symbol;
        protected internal string symbolName;
        /// <summary>
        /// State as set through SetState: the code uses 0 for OK, 1 while downloading, 2 for an
        /// error or invalid symbol, and 3 when disconnected.
        /// </summary>
        private int status;
        /// <summary>
        /// When non-null, values come from this record and no server subscription is kept; when
        /// null, the record relies on its own status subscription.
        /// </summary>
        private jmaf.tuple.ActiveRecord activeRecord;
        /// <summary>
        /// Holds the mirrored field values; the read methods treat a null read from it as an absent
        /// field.
        /// </summary>
        protected internal jmaf.tuple.ActiveFieldValueMap values = new jmaf.tuple.ActiveFieldValueMap();
        private jmaf.util.SimpleStatusDescription statusDescription = new jmaf.util.SimpleStatusDescription("OK");
        /// <summary>
        /// Starts at one for the creator. Clone adds one and Dispose removes one, and cleanup runs
        /// only when the count reaches zero.
        /// </summary>
        private int refCount = 1;
        private HashSet<jmaf.StatusListener> statusListeners = new HashSet<jmaf.StatusListener>();
        private HashSet<jmaf.tuple.ActiveRecordListener> listeners = new HashSet<jmaf.tuple.ActiveRecordListener>();
        /// <summary>
        /// Cached category, filled from the first source that supplies it so that later status
        /// messages do not work it out again.
        /// </summary>
        private int category = jmaf.tuple.StandardActiveFields.CATEGORY_UNDEFINED;

        /// <summary>
        /// Registers for session events before any subscription so that connect and disconnect
        /// events are not missed; when the session is not connected, the subscription is sent later
        /// from OnConnected.
        /// </summary>
        public McSymbolStatusRecord(McSession session, string symbol, jmaf.tuple.ActiveRecord activeRecord)
        {
            this.session = session;
            this.symbol = symbol;
            symbolName = symbol;

            this.activeRecord = activeRecord;
            session.AddCommunicationEventsListener(this);
            if (session.Connected)
            {
                if (activeRecord == null)
                {
                    SendSubscribeQuery();
                }
                else
                {
                    CopyValuesFromActiveRecord();
                }
            }

            // status is still 0 only when nothing was started above: not connected, an empty
            // symbol, or an OK source record. Otherwise the fundamentals provider fills EXPIRED,
            // CATEGORY and EXCHANGE. The cast throws if the session is not a
            // SymbolFundamentalsSession.
            if (status != 0)
            {
                jmaf.symbolfundamentals.SymbolFundamentalsProvider sfp = ((jmaf.symbolfundamentals.SymbolFundamentalsSession)session).SymbolFundamentalsProvider;
                int value = (int)sfp.GetValueFor(symbol, jmaf.tuple.StandardActiveFields.SYMBOL_STATUS, this, true);
                if (value != jmaf.util.Price.undefinedInt)
                {
                    // Bit 1 of the symbol status word marks the symbol as expired; for example, 3
                    // gives true and 2 gives false.
                    bool expired = (value & 1) != 0;
                    values[jmaf.tuple.StandardActiveFields.EXPIRED] = expired;
                }
                int symbolCategory = sfp.GetIntValueFor(symbol, jmaf.tuple.StandardActiveFields.CATEGORY);
                if (symbolCategory != jmaf.util.Price.undefinedInt)
                {
                    category = symbolCategory;
                    values[jmaf.tuple.StandardActiveFields.CATEGORY] = symbolCategory;
                }
                string exchange = (string)sfp.GetValueFor(symbol, jmaf.tuple.StandardActiveFields.EXCHANGE);
                if (exchange != null)
                {
                    values[jmaf.tuple.StandardActiveFields.EXCHANGE] = exchange;
                }
            }
        }

        /// <summary>
        /// Seeds values from the source record and then listens to it, so activeRecord must be set
        /// before this is called.
        /// </summary>
        private void CopyValuesFromActiveRecord()
        {
            int oldStatus = status;
            int newStatus = activeRecord.Status;
            // Only an OK source is copied. The status fields it has, plus RESERVED, are replayed
            // through OnFieldsChanged, where RESERVED forces the volume and quote bits of
            // STATUS_ELJ to be recomputed even though no volume or quote field is listed.
            if (newStatus == 0)
            {
                HashSet<jmaf.tuple.ActiveField> fields = new HashSet<jmaf.tuple.ActiveField>();
                foreach (jmaf.tuple.ActiveField af in STATUS_FIELDS)
                {
                    if (activeRecord.HasValue(af))
                    {
                        fields.Add(af);
                    }
                }
                fields.Add(jmaf.tuple.StandardActiveFields.RESERVED);
                OnFieldsChanged(activeRecord, fields.ToArray());
            }
            // Takes over the source's status code and description when the code differs from the
            // value captured before the replay.
            if (oldStatus != newStatus)
            {
                SetState(newStatus, activeRecord.StatusDescription.ToString());
            }
            // Listening starts only after the initial copy, so the replay above is the first data
            // taken from the source.
            activeRecord.AddActiveRecordListener(this);
        }

        /// <summary>
        /// Releases one reference. At zero it stops session events, then detaches from the source
        /// record or, when there is none and the session is connected, sends an unsubscribe, and
        /// finally drops the record from the session registry. Calls past zero drive refCount
        /// negative and do nothing further.
        /// </summary>
        public virtual void Dispose()
        {
            refCount--;
            if (refCount == 0)
            {
                session.RemoveCommunicationEventsListener(this);
                if (activeRecord != null)
                {
                    activeRecord.RemoveActiveRecordListener(this);
                }
                else if (session.Connected)
                {
                    SendUnsubscribeQuery();
                }
                RemoveRecordFromRegistry();
            }
        }

        /// <summary>
        /// Virtual so that a subclass can change how the record leaves the session registry, which
        /// is keyed by symbol.
        /// </summary>
        protected internal virtual void RemoveRecordFromRegistry()
        {
            session.RemoveSymbolStatusRecordFromRegistry(symbol);
        }

        public virtual int Status
        {
            get
            {
                return status;
            }
        }

        public virtual jmaf.StatusDescription StatusDescription
        {
            get
            {
                return statusDescription;
            }
        }

        /// <summary>
        /// The listener is told the current status at once. The set ignores a duplicate, but the
        /// callback still fires each time.
        /// </summary>
        public virtual void AddStatusListener(jmaf.StatusListener statusListener)
        {
            statusListeners.Add(statusListener);
            statusListener.OnConnectedToSource(this, status);
        }

        /// <summary>
        /// The disconnect callback fires even if the listener was never added.
        /// </summary>
        public virtual void RemoveStatusListener(jmaf.StatusListener statusListener)
        {
            statusListeners.Remove(statusListener);
            statusListener.OnDisconnectedFromSource(this, status);
        }

        /// <summary>
        /// Values stored as byte are widened to int, and any other stored type must be an int or
        /// the unboxing cast throws. An absent field returns Price.undefinedInt.
        /// </summary>
        public virtual int ReadIntField(jmaf.tuple.ActiveField field)
        {
            object value = values[field];
            if (value != null)
            {
                if (value is byte)
                {
                    return (byte)value;
                }
                return (int)value;
            }
            return jmaf.util.Price.undefinedInt;
        }

        /// <summary>
        /// The context argument is ignored because the record holds one value per field.
        /// </summary>
        public virtual int ReadIntField(jmaf.tuple.ActiveField field, object context)
        {
            return ReadIntField(field);
        }

        public virtual object ReadField(jmaf.tuple.ActiveField field)
        {
            return values[field];
        }

        public virtual object ReadField(jmaf.tuple.ActiveField field, object context)
        {
            return values[field];
        }

        /// <summary>
        /// Returns the shared static STATUS_FIELDS array itself.
        /// </summary>
        public virtual jmaf.tuple.ActiveField[] Fields
        {
            get
            {
                return STATUS_FIELDS;
            }
        }

        public virtual void AddActiveRecordListener(jmaf.tuple.ActiveRecordListener listener)
        {
            listeners.Add(listener);
        }

        public virtual void RemoveActiveRecordListener(jmaf.tuple.ActiveRecordListener listener)
        {
            listeners.Remove(listener);
        }

        public virtual bool HasValue(jmaf.tuple.ActiveField field)
        {
            return values.ContainsKey(field);
        }

        /// <summary>
        /// Tests one bit of an integer field, and an absent field counts as false. For example, a
        /// STATUS_ELJ of 0x28 gives true for bit 8 and false for bit 16.
        /// </summary>
        public virtual bool ReadStatus(jmaf.tuple.ActiveField field, int statusBit)
        {
            int status = ReadIntField(field);
            if (status == jmaf.util.Price.undefinedInt)
            {
                return false;
            }
            return (status & statusBit) != 0;
        }

        /// <summary>
        /// Lets the caller choose the result returned when the field is absent.
        /// </summary>
        public virtual bool ReadStatus(jmaf.tuple.ActiveField field, int statusBit, bool defaultValue)
        {
            int status = ReadIntField(field);
            if (status == jmaf.util.Price.undefinedInt)
            {
                return defaultValue;
            }
            return (status & statusBit) != 0;
        }

        /// <summary>
        /// Returns this same instance, not a copy, and adds a reference, so every Clone needs a
        /// matching Dispose before cleanup happens.
        /// </summary>
        public virtual object Clone()
        {
            refCount++;
            return this;
        }

        /// <summary>
        /// Copies the listener set before iterating so that listeners may add or remove themselves
        /// during the callback.
        /// </summary>
        protected internal virtual void NotifyActiveRecordListeners(HashSet<jmaf.tuple.ActiveField> changedFields)
        {
            jmaf.tuple.ActiveField[] changes = changedFields.ToArray();
            foreach (jmaf.tuple.ActiveRecordListener listener in listeners.ToArray())
            {
                listener.OnFieldsChanged(this, changes);
            }
        }

        public virtual bool AmISnapshotRecord()
        {
            return false;
        }

        /// <summary>
        /// Stores the value and marks the field as changed only when it differs; an absent old
        /// value always counts as a change.
        /// </summary>
        private void AddFieldValue(jmaf.tuple.ActiveField field, object newValue, HashSet<jmaf.tuple.ActiveField> changedFields)
        {
            object oldValue = values[field];
            if (oldValue == null || !oldValue.Equals(newValue))
            {
                changedFields.Add(field);
                values[field] = newValue;
            }
        }

        /// <summary>
        /// Handles a server status message for this symbol. Any non-OK state is reset to OK, and
        /// listeners hear only of fields whose values actually changed.
        /// </summary>
        public override void OnSymbolStatus(SymbolStatusData statusData)
        {
            if (statusData.Symbol.Equals(symbolName))
            {
                if (Status != 0)
                {
                    SetState(0, "OK");
                }
                HashSet<jmaf.tuple.ActiveField> changedFields = new HashSet<jmaf.tuple.ActiveField>();
                AddFieldValue(jmaf.tuple.StandardActiveFields.SYMBOL, statusData.Symbol, changedFields);
                // The category is worked out only once, from the message's category code as
                // checked by the session, and is kept afterwards.
                if (category == jmaf.tuple.StandardActiveFields.CATEGORY_UNDEFINED)
                {
                    int cat = CategoryCodes.GetCategory(statusData.CategoryCode);
                    category = session.CheckSymbolCategory(symbol, false, cat);
                    AddFieldValue(jmaf.tuple.StandardActiveFields.CATEGORY, category, changedFields);
                }
                AddFieldValue(jmaf.tuple.StandardActiveFields.MSTATUS, statusData.MStatus, changedFields);
                // Writes the server's STATUS_ELJ word as is, replacing the bits derived in
                // OnFieldsChanged.
                AddFieldValue(jmaf.tuple.StandardActiveFields.STATUS_ELJ, statusData.StatusELJ, changedFields);
                if (changedFields.Count > 0)
                {
                    NotifyActiveRecordListeners(changedFields);
                    if (logger.TraceEnabled) PrintFieldValues("onSymbolStatus", changedFields);
                }
            }
        }

        /// <summary>
        /// Derives the status fields from a change on the source record in several passes, each
        /// adding to one change set, then notifies listeners once. RESERVED in the field list
        /// requests a recomputation of every derived bit.
        /// </summary>
        public virtual void OnFieldsChanged(jmaf.tuple.ActiveRecord record, jmaf.tuple.ActiveField[] afields)
        {
            HashSet<jmaf.tuple.ActiveField> hashAfields = new HashSet<jmaf.tuple.ActiveField>(afields);

            bool reserved = hashAfields.Contains(jmaf.tuple.StandardActiveFields.RESERVED);
            HashSet<jmaf.tuple.ActiveField> changed = new HashSet<jmaf.tuple.ActiveField>();
            // Listed status fields are copied as is, and a listed CATEGORY also overwrites the
            // cached category.
            foreach (jmaf.tuple.ActiveField field in STATUS_FIELDS)
            {
                if (hashAfields.Contains(field))
                {
                    object oldValue = values[field];
                    object newValue = record.ReadField(field);
                    if (oldValue == null || !oldValue.Equals(newValue))
                    {
                        changed.Add(field);
                        values[field] = newValue;
                    }
                    if (field == jmaf.tuple.StandardActiveFields.CATEGORY)
                    {
                        category = (int)newValue;
                    }
                }
            }

            int? volume;
            volume = hashAfields.Contains(jmaf.tuple.StandardActiveFields.VOLUME) ?
                    record.ReadIntField(jmaf.tuple.StandardActiveFields.VOLUME) : (int?)null;
            // Bit 1 of STATUS_ELJ follows whether volume is positive, and an absent word starts
            // from 0. For example, 0x20 with volume 100 becomes 0x21, and with volume 0 it stays
            // 0x20.
            if (volume != null && volume != jmaf.util.Price.undefinedInt)
            {
                jmaf.tuple.ActiveField f = jmaf.tuple.StandardActiveFields.STATUS_ELJ;
                int _val = ReadIntField(f);
                int val = (_val == jmaf.util.Price.undefinedInt) ? 0 : _val;
                val = (volume > 0) ?
                    val | 1 : val & ~1;
                if (_val != val)
                {
                    changed.Add(f);
                    values[f] = val;
                }
            }

            int? symbolStatus;
            symbolStatus = hashAfields.Contains(jmaf.tuple.StandardActiveFields.SYMBOL_STATUS) ?
                    record.ReadIntField(jmaf.tuple.StandardActiveFields.SYMBOL_STATUS) : (int?)null;
            // Bit 1 of SYMBOL_STATUS becomes EXPIRED, stored as a boolean and marked as changed
            // only when it differs.
            if (symbolStatus != null && symbolStatus != jmaf.util.Price.undefinedInt)
            {
                object oldValue = values[jmaf.tuple.StandardActiveFields.EXPIRED];
                bool? newValue = ((symbolStatus & 1) != 0);
                if (!newValue.Equals(oldValue))
                {
                    changed.Add(jmaf.tuple.StandardActiveFields.EXPIRED);
                    values[jmaf.tuple.StandardActiveFields.EXPIRED] = newValue;
                }
            }

            // Falls back to the source's CATEGORY when the cached category equals
            // Price.undefinedInt, even if CATEGORY was not in the change list.
            if (category == jmaf.util.Price.undefinedInt && record.HasValue(jmaf.tuple.StandardActiveFields.CATEGORY))
            {
                category = record.ReadIntField(jmaf.tuple.StandardActiveFields.CATEGORY);
                values[jmaf.tuple.StandardActiveFields.CATEGORY] = category;
                changed.Add(jmaf.tuple.StandardActiveFields.CATEGORY);
            }

            bool anyVolumeFieldIsPresent = false;
            foreach (jmaf.tuple.ActiveField field in VOLUME_FIELDS)
            {
                if (hashAfields.Contains(field))
                {
                    anyVolumeFieldIsPresent = true;
                    break;
                }
            }
            // Starts from the STATUS_ELJ word as updated above. When the word was absent, the
            // working value is 0 while oldStatus stays undefined, so the stored 0 is reported as a
            // change.
            jmaf.tuple.ActiveField field_ = jmaf.tuple.StandardActiveFields.STATUS_ELJ;
            int newStatus = ReadIntField(field_);
            int oldStatus = newStatus;
            if (newStatus == jmaf.util.Price.undefinedInt)
            {
                newStatus = 0;
            }
            // The volume bits are recomputed from the held activeRecord, not the record argument,
            // with absent volumes read as 0. For example, orderbook 300, block 200, spread 500 and
            // strip 400 set bit 4, set bit 8 and clear bit 16.
            if (anyVolumeFieldIsPresent || reserved)
            {
                // determine IS_BLOCK bit
                double blockVolume = ReadVolumeField(FLD_BLOCK_VOLUME);
                newStatus = SetELJStatusBit(newStatus, (blockVolume != 0), 4);

                // determine IS_SPREAD_COMPLETE bit
                double orderbookVolume = ReadVolumeField(FLD_ORDERBOOK_VOLUME);
                double spreadVolume = ReadVolumeField(FLD_SPREAD_VOLUME);
                double stripVolume = ReadVolumeField(FLD_STRIP_VOLUME);
                // The double comparison is exact, so the sums must match exactly for the bit to be
                // set.
                newStatus = SetELJStatusBit(newStatus, (orderbookVolume + blockVolume == spreadVolume), 8);

                // determine IS_STRIP_COMPLETE bit
                newStatus = SetELJStatusBit(newStatus, (orderbookVolume + blockVolume == stripVolume), 16);

                if (logger.DebugEnabled)
                {
                    logger.debug($"{symbol} - block: {blockVolume}, orderbook: {orderbookVolume}, spread: {spreadVolume}, strip: {stripVolume}, (block + orderbook == spread): {ReadStatus(jmaf.tuple.StandardActiveFields.STATUS_ELJ, 8)}, (block + orderbook == strip): {ReadStatus(jmaf.tuple.StandardActiveFields.STATUS_ELJ, 16)}");
                }
            }
            // Bit 32 is set when either bid or ask on the record argument is defined, and cleared
            // when both are undefined.
            if (reserved || hashAfields.Contains(jmaf.tuple.StandardActiveFields.BID) ||
                hashAfields.Contains(jmaf.tuple.StandardActiveFields.ASK))
            {
                double bid = record.ReadDoubleField(jmaf.tuple.StandardActiveFields.BID);
                double ask = record.ReadDoubleField(jmaf.tuple.StandardActiveFields.ASK);

                bool hasQuote = jmaf.util.Price.IsDefined(bid) || jmaf.util.Price.IsDefined(ask);
                newStatus = SetELJStatusBit(newStatus, hasQuote, 32);
                if (logger.DebugEnabled)
                {
                    logger.debug($"{symbol} - bid: {bid}, ask: {ask}, hasQuote: {hasQuote}");
                }
            }
            // The word is stored once after all bits are applied, so one change entry covers them
            // all.
            if (newStatus != oldStatus)
            {
                changed.Add(field_);
                values[field_] = newStatus;
            }

            // Any change from the source returns a non-OK state to OK.
            if (Status != 0)
            {
                SetState(0, "OK");
            }
            if (changed.Count > 0)
            {
                NotifyActiveRecordListeners(changed);
                if (logger.TraceEnabled) PrintFieldValues("onFieldsChanged", changed);
            }
        }

        /// <summary>
        /// Looked up by name once, when the type is initialised. Static initialisers run in textual
        /// order, so these must stay above VOLUME_FIELDS, or that array would hold nulls.
        /// </summary>
        private static readonly jmaf.tuple.ActiveField FLD_ORDERBOOK_VOLUME = jmaf.tuple.StandardActiveFields.GetActiveFieldForName("Orderbook Volume");
        private static readonly jmaf.tuple.ActiveField FLD_BLOCK_VOLUME = jmaf.tuple.StandardActiveFields.GetActiveFieldForName("Block Volume");
        private static readonly jmaf.tuple.ActiveField FLD_SPREAD_VOLUME = jmaf.tuple.StandardActiveFields.GetActiveFieldForName("Spread Volume");
        private static readonly jmaf.tuple.ActiveField FLD_STRIP_VOLUME = jmaf.tuple.StandardActiveFields.GetActiveFieldForName("Strip Volume");

        /// <summary>
        /// Turns a volume stored as int, double, Price or long into a double, reading null and each
        /// type's undefined marker as 0. Any other type is logged as a warning and also read as 0.
        /// </summary>
        private double ReadVolumeField(jmaf.tuple.ActiveField field)
        {
            object val = activeRecord.ReadField(field);
            if (val == null)
            {
                return 0;
            }
            if (val is int)
            {
                int i = (int)val;
                if (i == jmaf.util.Price.undefinedInt)
                {
                    return 0;
                }
                else return i;
            }
            if (val is double)
            {
                double d = (double)val;
                if (!jmaf.util.Price.IsDefined(d))
                {
                    return 0;
                }
                else return d;
            }
            if (val is jmaf.util.Price)
            {
                double d = ((jmaf.util.Price)val).Value;
                if (!jmaf.util.Price.IsDefined(d))
                {
                    return 0;
                }
                else return d;
            }
            if (val is long)
            {
                long l = (long)val;
                if (l == jmaf.util.Price.undefinedLong)
                {
                    return 0;
                }
                else return l;
            }
            logger.warn($"{symbol}:{field.Name} is not a number: {val}, class: {val.GetType()}");
            return 0;
        }

        /// <summary>
        /// The fields this record mirrors, in the order they are copied in OnFieldsChanged and
        /// printed in trace output.
        /// </summary>
        private static readonly jmaf.tuple.ActiveField[] STATUS_FIELDS =
        {
            jmaf.tuple.StandardActiveFields.SYMBOL,
            jmaf.tuple.StandardActiveFields.EXCHANGE,
            jmaf.tuple.StandardActiveFields.CATEGORY,
            jmaf.tuple.StandardActiveFields.MSTATUS,
            jmaf.tuple.StandardActiveFields.STATUS_ELJ,
            jmaf.tuple.StandardActiveFields.EXPIRED
        };

        /// <summary>
        /// A change to any of these recomputes the block, spread-complete and strip-complete bits.
        /// </summary>
        private static readonly jmaf.tuple.ActiveField[] VOLUME_FIELDS =
        {
            FLD_ORDERBOOK_VOLUME,
            FLD_BLOCK_VOLUME,
            FLD_SPREAD_VOLUME,
            FLD_STRIP_VOLUME
        };

        /// <summary>
        /// Sets or clears the mask and returns the new word; for example, 0x0C with bit 4 and a
        /// false condition gives 0x08. It logs only when the word actually changes.
        /// </summary>
        private int SetELJStatusBit(int eljStatus, bool condition, int bit)
        {
            int newValue = condition ? (eljStatus | bit) : (eljStatus & ~bit);
            if (logger.DebugEnabled && (eljStatus != newValue))
            {
                logger.debug(symbol + ": setELJStatusBit (" + bit + ") = " + (condition ? 1 : 0));
            }
            return newValue;
        }

        /// <summary>
        /// Only errors for this symbol's name move the record into state 2, with the server's
        /// message as the description.
        /// </summary>
        public override void OnQuotesError(string symbol, string errorMessage)
        {
            if (symbol.Equals(symbolName))
            {
                logger.info("onQuotesError for " + symbol + ": " + errorMessage);
                SetState(2, errorMessage);
            }
        }

        // Debug logging
        private void PrintFieldValues(string prefix, HashSet<jmaf.tuple.ActiveField> fields)
        {
            StringBuilder sb = new StringBuilder(prefix);
            sb.Append("(" + symbol + ")");

            // A null field set prints every status field, and MSTATUS and STATUS_ELJ are shown in
            // hexadecimal.
            foreach (jmaf.tuple.ActiveField field in STATUS_FIELDS)
            {
                if (fields == null || fields.Contains(field))
                {
                    object val = ReadField(field);
                    if (field == jmaf.tuple.StandardActiveFields.MSTATUS || field == jmaf.tuple.StandardActiveFields.STATUS_ELJ)
                    {
                        sb.Append('\n').Append(field.Name).Append(": ");
                        sb.Append("0x").Append(((int)val).ToString("x"));
                    }
                    else sb.Append('\n').Append(field.Name).Append(": ").Append(val);
                }
            }
            logger.trace(sb.ToString());
        }

        /// <summary>
        /// Resubscribes after each connect only when no source record supplies the values.
        /// </summary>
        public override void OnConnected()
        {
            if (activeRecord == null)
            {
                SendSubscribeQuery();
            }
        }

        /// <summary>
        /// Marks the record as disconnected whether or not a source record is set. The next status
        /// message or source change returns it to OK.
        /// </summary>
        public override void OnDisconnected()
        {
            SetState(3, "Disconnected");
        }

        /// <summary>
        /// An empty name sends nothing and leaves the state as it is, and a name over
        /// MAX_SYMBOL_LENGTH goes to ProcessInvalidSymbol instead. Otherwise the state becomes 1
        /// before the subscribe command is sent.
        /// </summary>
        protected internal virtual void SendSubscribeQuery()
        {
            if (!"".Equals(symbolName))
            {
                if (symbolName.Length > MAX_SYMBOL_LENGTH)
                {
                    ProcessInvalidSymbol();
                    return;
                }
                SetState(1, "Downloading");

                byte[] packet = FormSubscribeUnsubscribePacket(/*TCPConstants.SUBSCRIBE_STATUS_COMMAND*/53);
                session.SendPacketToServer(packet);
                logger.info("Sending SubscribeStatus for symbol " + symbolName);
            }
        }

        /// <summary>
        /// Sends the unsubscribe command for the same name; unlike subscribe, it does not check the
        /// length.
        /// </summary>
        protected internal virtual void SendUnsubscribeQuery()
        {
            if (!"".Equals(symbolName))
            {
                byte[] packet = FormSubscribeUnsubscribePacket(/*TCPConstants.UNSUBSCRIBE_STATUS_COMMAND*/54);
                session.SendPacketToServer(packet);
                logger.info("Sending UnsubscribeStatus for symbol " + symbolName);
            }
        }

        /// <summary>
        /// Writes the command code, the values 0 and 1, and then the symbol as a byte-encoded
        /// Pascal string. The catch only rethrows, so any exception reaches the caller.
        /// </summary>
        private byte[] FormSubscribeUnsubscribePacket(byte messageCode)
        {
            System.IO.MemoryStream out_Renamed = new System.IO.MemoryStream();
            var dataOut = new LanriLia.NetworkDataHandlers.NetworkBinaryWriter(out_Renamed);
            try
            {
                dataOut.Write(messageCode);
                dataOut.Write(0);
                dataOut.Write(1);
                LanriLia.IOHelpers.IOHelpers.writeByteEncodedPascalString(dataOut, symbolName);

                byte[] res = out_Renamed.ToArray();

                out_Renamed.Close();
                out_Renamed.Dispose();
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Moves the record into state 2 without contacting the server.
        /// </summary>
        protected internal virtual void ProcessInvalidSymbol()
        {
            SetState(2, "Invalid Symbol");
            logger.info("Invalid Symbol: " + symbol);
        }

        /// <summary>
        /// Always replaces the description and passes the old and new codes to every listener, even
        /// when the code is unchanged. A listener that throws is logged, so the other listeners
        /// still receive the change.
        /// </summary>
        protected internal virtual void SetState(int code, string description)
        {
            int oldStatus = status;
            status = code;
            statusDescription = new jmaf.util.SimpleStatusDescription(description);
            foreach (var l in statusListeners.ToArray())
            {
                try
                {
                    l.OnStatusChanged(this, oldStatus, status);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Switches the source: detaches from the old record, then either copies from the new one
        /// or, when the source is cleared, subscribes with the server if connected.
        /// </summary>
        internal virtual jmaf.tuple.ActiveRecord ActiveRecord
        {
            set
            {
                if (activeRecord != null)
                {
                    activeRecord.RemoveActiveRecordListener(this);
                }
                activeRecord = value;
                if (value != null)
                {
                    CopyValuesFromActiveRecord();
                }
                else
                {
                    if (session.Connected)
                    {
                        SendSubscribeQuery();
                    }
                }
            }
        }

        public virtual bool HasActiveRecord()
        {
            return activeRecord != null;
        }

        /// <summary>
        /// These test MSTATUS masks 32768 and 65536 respectively, and both read false when MSTATUS
        /// is absent.
        /// </summary>
        public virtual bool RosPremarket
        {
            get
            {
                return ReadStatus(jmaf.tuple.StandardActiveFields.MSTATUS, 32768);
            }
        }

        public virtual bool RosPremarketQuote
        {
            get
            {
                return ReadStatus(jmaf.tuple.StandardActiveFields.MSTATUS, 65536);
            }
        }

        /// <summary>
        /// Tests mask 2 of STATUS_ELJ, reading false when the word is absent.
        /// </summary>
        public virtual bool HasVolume()
        {
            return ReadStatus(jmaf.tuple.StandardActiveFields.STATUS_ELJ, 2);
        }

        /// <summary>
        /// Empty; values change only through the event handlers.
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// No field flags are kept, so flag queries return false and flag clearing does nothing.
        /// </summary>
        public virtual bool HasGlobalFlag(jmaf.tuple.ActiveField field, jmaf.tuple.ActiveFieldFlag activeFieldFlag)
        {
            return false;
        }

        public virtual long DateOfFiredHighLow
        {
            get
            {
                return -1L;
            }
        }

        /// <summary>
        /// No double fields are held, so every double read returns Price.undefined whatever the
        /// field.
        /// </summary>
        public virtual double ReadDoubleField(jmaf.tuple.ActiveField field)
        {
            return jmaf.util.Price.undefined;
        }

        public virtual double ReadDoubleField(jmaf.tuple.ActiveField field, object context)
        {
            return jmaf.util.Price.undefined;
        }

        public virtual void ClearGlobalFlag(jmaf.tuple.ActiveField field, jmaf.tuple.ActiveFieldFlag activeFieldFlag)
        {
        }

        public virtual void RefreshClearDownFlags(jmaf.timebeacon.TimeBeaconProvider timeBeacon)
        {
        }

        /// <summary>
        /// True only when the stored EXPIRED value is boolean true; an absent value and false both
        /// read as false.
        /// </summary>
        public virtual bool Expired
        {
            get
            {
                return true.Equals(values[jmaf.tuple.StandardActiveFields.EXPIRED]);
            }
        }

        /// <summary>
        /// Updates only EXPIRED, from bit 1 of the symbol status looked up for the given symbol,
        /// and tells listeners about that one field when it changes.
        /// </summary>
        public virtual void OnSymbolFundamentalsDiscovered(jmaf.symbolfundamentals.SymbolFundamentalsProvider symbolFundamentalsProvider, string symbol)
        {
            int? symbolStatus;
            symbolStatus = (int?)symbolFundamentalsProvider.GetValueFor(symbol, jmaf.tuple.StandardActiveFields.SYMBOL_STATUS);
            if (symbolStatus != null && symbolStatus != jmaf.util.Price.undefinedInt)
            {
                object oldValue = values[jmaf.tuple.StandardActiveFields.EXPIRED];
                bool? newValue = ((symbolStatus & 1) != 0);
                if (!newValue.Equals(oldValue))
                {
                    values[jmaf.tuple.StandardActiveFields.EXPIRED] = newValue;
                    HashSet<jmaf.tuple.ActiveField> changed = new HashSet<jmaf.tuple.ActiveField>();
                    changed.Add(jmaf.tuple.StandardActiveFields.EXPIRED);
                    NotifyActiveRecordListeners(changed);
                }
            }
        }
    }
}
