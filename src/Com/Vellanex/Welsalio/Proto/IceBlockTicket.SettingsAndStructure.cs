/*
 * Three message types are defined here and moved to and from the Protocol Buffers binary format: a
 * set of flags with two mutually exclusive pairs, a settings record with a timestamp and four text
 * fields, and a structure with ids, two nested decimal values and a list of legs. Each type reads
 * the same way: its static Parser makes an empty instance and fills it through
 * MergeFrom(CodedInputStream). Going the other way, WriteTo emits only the fields that are
 * present, in field-number order, and CalculateSize must predict the exact byte count WriteTo
 * produces. Clone, Equals, GetHashCode and MergeFrom(other) all treat a default scalar as absent,
 * while oneof members and nested messages are present whenever their case or reference says so.
 * Tags a type does not recognise are kept as unknown fields and written back out, so data from
 * newer senders survives a parse-and-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

#region Messages
/// <summary>
///Flags pertaining to an Ice Block Ticket (IceTicket)
/// </summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class IceBlockTicketFlags : pb::IMessage<IceBlockTicketFlags>
    {
        /// <summary>
        /// Collects fields read from the wire whose tag matches none of the cases below, including
        /// a known field number that arrives with a different wire type. It stays null until such a
        /// field is seen, and WriteTo, CalculateSize, Equals and GetHashCode all include it when
        /// present.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// One shared parser; its factory makes an empty instance, which the parser then fills
        /// through MergeFrom(CodedInputStream).
        /// </summary>
        private static readonly pb::MessageParser<IceBlockTicketFlags> _parser = new pb::MessageParser<IceBlockTicketFlags>(() => new IceBlockTicketFlags());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockTicketFlags> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 23 selects this message among the message types of the reflection descriptor,
            // which reflection and JSON formatting use to describe the fields.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[23]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketFlags() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketFlags(IceBlockTicketFlags other) : this() {
            // Plain bools copy by value. The oneof members are then replayed through their setters
            // so the copy gets both the value and the matching case marker.
            legPrices_ = other.legPrices_;
            cabinet_ = other.cabinet_;
            fromIceChat_ = other.fromIceChat_;
            // Only a set case is copied. When the source case is None, neither setter runs and the
            // copy's bypass stays unset.
            switch (other.BypassCase) {
                case BypassOneofCase.HdBypass:
                    HdBypass = other.HdBypass;
                    break;
                case BypassOneofCase.MqrBypass:
                    MqrBypass = other.MqrBypass;
                    break;
            }

            switch (other.NotifyCase) {
                case NotifyOneofCase.Pnc:
                    Pnc = other.Pnc;
                    break;
                case NotifyOneofCase.Delayed:
                    Delayed = other.Delayed;
                    break;
            }

            // The unknown set is cloned rather than shared, so later merges into the copy leave
            // the source's unknown data as it was.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketFlags Clone() {
            return new IceBlockTicketFlags(this);
        }

        /// <summary>Field number for the "leg_prices" field.</summary>
        public const int LegPricesFieldNumber = 1;
        /// <summary>
        /// A proto3 scalar has no presence: false means both unset and explicitly false. Such a
        /// value is never written, never hashed, and never merged over another value.
        /// </summary>
        private bool legPrices_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool LegPrices {
            get { return legPrices_; }
            set {
                legPrices_ = value;
            }
        }

        /// <summary>Field number for the "cabinet" field.</summary>
        public const int CabinetFieldNumber = 2;
        private bool cabinet_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Cabinet {
            get { return cabinet_; }
            set {
                cabinet_ = value;
            }
        }

        /// <summary>Field number for the "hd_bypass" field.</summary>
        public const int HdBypassFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool HdBypass {
            // Reads false both when the bypass case is None and when MqrBypass holds the oneof.
            // Check BypassCase to tell unset apart from set to false.
            get { return bypassCase_ == BypassOneofCase.HdBypass ? (bool) bypass_ : false; }
            set {
                // Setting this, even to false, claims the oneof: the case becomes HdBypass and any
                // MqrBypass value is dropped. Because WriteTo tests the case and not the value, a
                // stored false is then still written to the wire.
                bypass_ = value;
                bypassCase_ = BypassOneofCase.HdBypass;
            }
        }

        /// <summary>Field number for the "mqr_bypass" field.</summary>
        public const int MqrBypassFieldNumber = 4;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool MqrBypass {
            // Mirror of HdBypass for field 4. For example, setting HdBypass = true and then
            // MqrBypass = false leaves BypassCase as MqrBypass, and HdBypass then reads false.
            get { return bypassCase_ == BypassOneofCase.MqrBypass ? (bool) bypass_ : false; }
            set {
                bypass_ = value;
                bypassCase_ = BypassOneofCase.MqrBypass;
            }
        }

        /// <summary>Field number for the "from_ice_chat" field.</summary>
        public const int FromIceChatFieldNumber = 5;
        private bool fromIceChat_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool FromIceChat {
            get { return fromIceChat_; }
            set {
                fromIceChat_ = value;
            }
        }

        /// <summary>Field number for the "pnc" field.</summary>
        public const int PncFieldNumber = 6;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Pnc {
            // Pnc and Delayed form a second oneof stored in notify_, separate from bypass, so one
            // member of each pair can be set at the same time.
            get { return notifyCase_ == NotifyOneofCase.Pnc ? (bool) notify_ : false; }
            set {
                notify_ = value;
                notifyCase_ = NotifyOneofCase.Pnc;
            }
        }

        /// <summary>Field number for the "delayed" field.</summary>
        public const int DelayedFieldNumber = 7;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Delayed {
            get { return notifyCase_ == NotifyOneofCase.Delayed ? (bool) notify_ : false; }
            set {
                notify_ = value;
                notifyCase_ = NotifyOneofCase.Delayed;
            }
        }

        /// <summary>
        /// Shared storage for whichever bypass member is active, held as a boxed bool. Getters cast
        /// it only after checking bypassCase_, so its content is ignored while the case is None.
        /// </summary>
        private object bypass_;
        /// <summary>Enum of possible cases for the "bypass" oneof.</summary>
        public enum BypassOneofCase {
            /// <summary>
            /// Each value equals the field number of its member (3 and 4). None is 0, which is also
            /// the default of bypassCase_ on a new instance.
            /// </summary>
            None = 0,
            HdBypass = 3,
            MqrBypass = 4,
        }
        private BypassOneofCase bypassCase_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public BypassOneofCase BypassCase {
            get { return bypassCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearBypass() {
            // Resetting the case to None and dropping the boxed value means HdBypass and MqrBypass
            // both read false afterwards and neither is written.
            bypassCase_ = BypassOneofCase.None;
            bypass_ = null;
        }

        /// <summary>
        /// Same scheme as bypass_, governed by notifyCase_. Pnc and Delayed read it only while
        /// their own case is active.
        /// </summary>
        private object notify_;
        /// <summary>Enum of possible cases for the "notify" oneof.</summary>
        public enum NotifyOneofCase {
            None = 0,
            Pnc = 6,
            Delayed = 7,
        }
        private NotifyOneofCase notifyCase_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public NotifyOneofCase NotifyCase {
            get { return notifyCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearNotify() {
            // After this, Pnc and Delayed both read false, NotifyCase is None, and neither field
            // appears in WriteTo or CalculateSize.
            notifyCase_ = NotifyOneofCase.None;
            notify_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            // The as cast turns a non-matching type into null, and the typed overload returns
            // false for null.
            return Equals(other as IceBlockTicketFlags);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockTicketFlags other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Member values are compared first, then the cases. The case checks separate HdBypass
            // set to false from an unset bypass, since both getters read false in either state.
            if (LegPrices != other.LegPrices) return false;
            if (Cabinet != other.Cabinet) return false;
            if (HdBypass != other.HdBypass) return false;
            if (MqrBypass != other.MqrBypass) return false;
            if (FromIceChat != other.FromIceChat) return false;
            if (Pnc != other.Pnc) return false;
            if (Delayed != other.Delayed) return false;
            if (BypassCase != other.BypassCase) return false;
            if (NotifyCase != other.NotifyCase) return false;
            // Static object.Equals treats two null sets as equal, so instances without unknown
            // data compare on their fields alone.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // Starts at 1 and XORs in only non-default plain fields, so an instance with nothing
            // set hashes to 1. Oneof members are mixed in whenever their case is active, even at
            // false, and the case numbers themselves are XORed in (for example 3 for HdBypass).
            // This keeps equal instances at equal hashes, as Equals requires.
            int hash = 1;
            if (LegPrices != false) hash ^= LegPrices.GetHashCode();
            if (Cabinet != false) hash ^= Cabinet.GetHashCode();
            if (bypassCase_ == BypassOneofCase.HdBypass) hash ^= HdBypass.GetHashCode();
            if (bypassCase_ == BypassOneofCase.MqrBypass) hash ^= MqrBypass.GetHashCode();
            if (FromIceChat != false) hash ^= FromIceChat.GetHashCode();
            if (notifyCase_ == NotifyOneofCase.Pnc) hash ^= Pnc.GetHashCode();
            if (notifyCase_ == NotifyOneofCase.Delayed) hash ^= Delayed.GetHashCode();
            hash ^= (int) bypassCase_;
            hash ^= (int) notifyCase_;
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Produces JSON text meant for logs and debugging, not the binary wire form.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Each plain field is written only when true, tag first and then value. A tag is the
            // field number shifted left by 3 bits, ORed with the wire type, with varint being type
            // 0. For example, field 1 gives 8 and field 7 gives 56.
            if (LegPrices != false) {
                output.WriteRawTag(8);
                output.WriteBool(LegPrices);
            }
            if (Cabinet != false) {
                output.WriteRawTag(16);
                output.WriteBool(Cabinet);
            }
            // Oneof members are gated on the case rather than the value, so an explicitly set
            // false still goes out with tag 24 or 32.
            if (bypassCase_ == BypassOneofCase.HdBypass) {
                output.WriteRawTag(24);
                output.WriteBool(HdBypass);
            }
            if (bypassCase_ == BypassOneofCase.MqrBypass) {
                output.WriteRawTag(32);
                output.WriteBool(MqrBypass);
            }
            if (FromIceChat != false) {
                output.WriteRawTag(40);
                output.WriteBool(FromIceChat);
            }
            if (notifyCase_ == NotifyOneofCase.Pnc) {
                output.WriteRawTag(48);
                output.WriteBool(Pnc);
            }
            if (notifyCase_ == NotifyOneofCase.Delayed) {
                output.WriteRawTag(56);
                output.WriteBool(Delayed);
            }
            // Unknown fields are appended after all known fields, in the order they were
            // collected.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Must agree byte for byte with WriteTo. Every tag here is below 128 and so fits in
            // one varint byte, and a bool value takes one byte. For example, LegPrices and Pnc
            // both set gives 2 + 2 = 4.
            int size = 0;
            if (LegPrices != false) {
                size += 1 + 1;
            }
            if (Cabinet != false) {
                size += 1 + 1;
            }
            if (bypassCase_ == BypassOneofCase.HdBypass) {
                size += 1 + 1;
            }
            if (bypassCase_ == BypassOneofCase.MqrBypass) {
                size += 1 + 1;
            }
            if (FromIceChat != false) {
                size += 1 + 1;
            }
            if (notifyCase_ == NotifyOneofCase.Pnc) {
                size += 1 + 1;
            }
            if (notifyCase_ == NotifyOneofCase.Delayed) {
                size += 1 + 1;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockTicketFlags other) {
            // A null source is a no-op rather than an error.
            if (other == null) {
                return;
            }
            // Plain fields are copied only when the source holds true, so a merge can raise a flag
            // but never lower one back to false.
            if (other.LegPrices != false) {
                LegPrices = other.LegPrices;
            }
            if (other.Cabinet != false) {
                Cabinet = other.Cabinet;
            }
            if (other.FromIceChat != false) {
                FromIceChat = other.FromIceChat;
            }
            // Oneofs take the source's member whenever its case is set, even at false, replacing
            // whichever member this instance held. A source with case None leaves this instance's
            // oneof untouched.
            switch (other.BypassCase) {
                case BypassOneofCase.HdBypass:
                    HdBypass = other.HdBypass;
                    break;
                case BypassOneofCase.MqrBypass:
                    MqrBypass = other.MqrBypass;
                    break;
            }

            switch (other.NotifyCase) {
                case NotifyOneofCase.Pnc:
                    Pnc = other.Pnc;
                    break;
                case NotifyOneofCase.Delayed:
                    Delayed = other.Delayed;
                    break;
            }

            // Unknown fields from both sides are combined rather than replaced.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop. Fields may come in
            // any order; a repeated scalar overwrites the earlier value, and a later oneof member
            // displaces an earlier one from the same pair.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    // Any tag not listed, including a known field number with an unexpected wire
                    // type, is kept in the unknown set instead of failing the parse.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        LegPrices = input.ReadBool();
                        break;
                    }
                    case 16: {
                        Cabinet = input.ReadBool();
                        break;
                    }
                    case 24: {
                        HdBypass = input.ReadBool();
                        break;
                    }
                    case 32: {
                        MqrBypass = input.ReadBool();
                        break;
                    }
                    case 40: {
                        FromIceChat = input.ReadBool();
                        break;
                    }
                    case 48: {
                        Pnc = input.ReadBool();
                        break;
                    }
                    case 56: {
                        Delayed = input.ReadBool();
                        break;
                    }
                }
            }
        }
    }

///<summary>
///Settings/info pertaining to an Ice Block Ticket (IceTicket)
/// </summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class IceBlockTicketSettings : pb::IMessage<IceBlockTicketSettings>
    {
        /// <summary>
        /// Same role as in IceBlockTicketFlags: it holds unrecognised tags for round trips and is
        /// folded into equality, hashing and size.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        private static readonly pb::MessageParser<IceBlockTicketSettings> _parser = new pb::MessageParser<IceBlockTicketSettings>(() => new IceBlockTicketSettings());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockTicketSettings> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 24 selects this message in the reflection descriptor.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[24]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketSettings() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketSettings(IceBlockTicketSettings other) : this() {
            // Strings are immutable, so copying the references is enough to give the copy
            // independent values.
            executionEpochMillis_ = other.executionEpochMillis_;
            transactionDetails_ = other.transactionDetails_;
            comment_ = other.comment_;
            reason_ = other.reason_;
            tradeType_ = other.tradeType_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockTicketSettings Clone() {
            return new IceBlockTicketSettings(this);
        }

        /// <summary>Field number for the "execution_epoch_millis" field.</summary>
        public const int ExecutionEpochMillisFieldNumber = 1;
        /// <summary>
        /// Written as a signed 64-bit varint: 0 is omitted, small positive values take a single
        /// byte, and any negative value takes 10 bytes. The code places no range on it.
        /// </summary>
        private long executionEpochMillis_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long ExecutionEpochMillis {
            get { return executionEpochMillis_; }
            set {
                executionEpochMillis_ = value;
            }
        }

        /// <summary>Field number for the "transaction_details" field.</summary>
        public const int TransactionDetailsFieldNumber = 2;
        /// <summary>
        /// Starts as an empty string rather than null, and the setter rejects null through
        /// CheckNotNull. The Length checks in WriteTo, CalculateSize, MergeFrom and GetHashCode
        /// therefore never see null.
        /// </summary>
        private string transactionDetails_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TransactionDetails {
            get { return transactionDetails_; }
            set {
                transactionDetails_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "comment" field.</summary>
        public const int CommentFieldNumber = 3;
        private string comment_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Comment {
            get { return comment_; }
            set {
                comment_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "reason" field.</summary>
        public const int ReasonFieldNumber = 4;
        private string reason_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Reason {
            get { return reason_; }
            set {
                reason_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "trade_type" field.</summary>
        public const int TradeTypeFieldNumber = 5;
        private string tradeType_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TradeType {
            get { return tradeType_; }
            set {
                tradeType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockTicketSettings);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockTicketSettings other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (ExecutionEpochMillis != other.ExecutionEpochMillis) return false;
            // String inequality here is ordinal, so strings that differ only in letter case or
            // Unicode normalisation make the instances unequal.
            if (TransactionDetails != other.TransactionDetails) return false;
            if (Comment != other.Comment) return false;
            if (Reason != other.Reason) return false;
            if (TradeType != other.TradeType) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // Zero and empty strings are skipped, matching what WriteTo omits, so an instance with
            // nothing set hashes to 1.
            if (ExecutionEpochMillis != 0L) hash ^= ExecutionEpochMillis.GetHashCode();
            if (TransactionDetails.Length != 0) hash ^= TransactionDetails.GetHashCode();
            if (Comment.Length != 0) hash ^= Comment.GetHashCode();
            if (Reason.Length != 0) hash ^= Reason.GetHashCode();
            if (TradeType.Length != 0) hash ^= TradeType.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Tag 8 is field 1 as a varint. Tags 18, 26, 34 and 42 are fields 2 to 5 with wire
            // type 2 (length-delimited), for example (2 << 3) | 2 = 18.
            if (ExecutionEpochMillis != 0L) {
                output.WriteRawTag(8);
                output.WriteInt64(ExecutionEpochMillis);
            }
            if (TransactionDetails.Length != 0) {
                output.WriteRawTag(18);
                output.WriteString(TransactionDetails);
            }
            if (Comment.Length != 0) {
                output.WriteRawTag(26);
                output.WriteString(Comment);
            }
            if (Reason.Length != 0) {
                output.WriteRawTag(34);
                output.WriteString(Reason);
            }
            if (TradeType.Length != 0) {
                output.WriteRawTag(42);
                output.WriteString(TradeType);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (ExecutionEpochMillis != 0L) {
                // ComputeInt64Size gives the varint length, from 1 byte for 0 to 127 up to 10
                // bytes for negatives. ComputeStringSize counts the UTF-8 bytes plus their length
                // prefix, so "abc" costs 1 + 3, and with the tag byte the field totals 5.
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(ExecutionEpochMillis);
            }
            if (TransactionDetails.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(TransactionDetails);
            }
            if (Comment.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Comment);
            }
            if (Reason.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Reason);
            }
            if (TradeType.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(TradeType);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockTicketSettings other) {
            if (other == null) {
                return;
            }
            // Zero and empty strings count as absent, so merging can replace a value but cannot
            // clear one.
            if (other.ExecutionEpochMillis != 0L) {
                ExecutionEpochMillis = other.ExecutionEpochMillis;
            }
            if (other.TransactionDetails.Length != 0) {
                TransactionDetails = other.TransactionDetails;
            }
            if (other.Comment.Length != 0) {
                Comment = other.Comment;
            }
            if (other.Reason.Length != 0) {
                Reason = other.Reason;
            }
            if (other.TradeType.Length != 0) {
                TradeType = other.TradeType;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // When a string field appears more than once in the input, the last occurrence wins.
            // Unlisted tags are kept as unknown fields.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        ExecutionEpochMillis = input.ReadInt64();
                        break;
                    }
                    case 18: {
                        TransactionDetails = input.ReadString();
                        break;
                    }
                    case 26: {
                        Comment = input.ReadString();
                        break;
                    }
                    case 34: {
                        Reason = input.ReadString();
                        break;
                    }
                    case 42: {
                        TradeType = input.ReadString();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A block structure: a product hub group id, a strategy type id, an optional price and
    /// quantity as nested DecimalValue messages, and an ordered list of IceBlockLeg entries under
    /// field 15. Unlike the scalars, the nested values use null to mean absent.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class IceBlockStructure : pb::IMessage<IceBlockStructure>
    {
        private pb::UnknownFieldSet _unknownFields;

        private static readonly pb::MessageParser<IceBlockStructure> _parser = new pb::MessageParser<IceBlockStructure>(() => new IceBlockStructure());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockStructure> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 25 selects this message in the reflection descriptor.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[25]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockStructure() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockStructure(IceBlockStructure other) : this() {
            productHubGroupId_ = other.productHubGroupId_;
            strategyTypeId_ = other.strategyTypeId_;
            // Nested messages are cloned rather than shared, so editing the copy's Price leaves
            // the source's Price intact. A null stays null.
            price_ = other.price_ != null ? other.price_.Clone() : null;
            quantity_ = other.quantity_ != null ? other.quantity_.Clone() : null;
            // leg_ is readonly and initialised at construction, so it is never null and needs no
            // check here. Cloning it gives the copy its own list, so adding or removing legs on
            // one side does not affect the other.
            leg_ = other.leg_.Clone();
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockStructure Clone() {
            return new IceBlockStructure(this);
        }

        /// <summary>Field number for the "product_hub_group_id" field.</summary>
        public const int ProductHubGroupIdFieldNumber = 1;
        private long productHubGroupId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long ProductHubGroupId {
            get { return productHubGroupId_; }
            set {
                productHubGroupId_ = value;
            }
        }

        /// <summary>Field number for the "strategy_type_id" field.</summary>
        public const int StrategyTypeIdFieldNumber = 2;
        /// <summary>
        /// Written as an int32 varint; a negative value is sign-extended and takes 10 bytes on the
        /// wire.
        /// </summary>
        private int strategyTypeId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int StrategyTypeId {
            get { return strategyTypeId_; }
            set {
                strategyTypeId_ = value;
            }
        }

        /// <summary>Field number for the "price" field.</summary>
        public const int PriceFieldNumber = 3;
        /// <summary>
        /// Null means absent. WriteTo, Equals and GetHashCode test the reference, so a DecimalValue
        /// with all-default contents still counts as present and is written as a tag followed by a
        /// zero length.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.DecimalValue price_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.DecimalValue Price {
            get { return price_; }
            set {
                price_ = value;
            }
        }

        /// <summary>Field number for the "quantity" field.</summary>
        public const int QuantityFieldNumber = 4;
        private global::Com.Vellanex.Welsalio.Proto.DecimalValue quantity_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.DecimalValue Quantity {
            get { return quantity_; }
            set {
                quantity_ = value;
            }
        }

        /// <summary>Field number for the "leg" field.</summary>
        public const int LegFieldNumber = 15;
        /// <summary>
        /// The codec for legs uses tag 122, which is (15 &lt;&lt; 3) | 2, so each leg is one
        /// length-delimited entry. Field 15 is the highest field number whose tag still fits in a
        /// single byte.
        /// </summary>
        private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.IceBlockLeg> _repeated_leg_codec
            = pb::FieldCodec.ForMessage(122, global::Com.Vellanex.Welsalio.Proto.IceBlockLeg.Parser);
        /// <summary>
        /// The list is readonly and exposed without a setter. Callers add, remove or clear legs
        /// through Leg rather than replacing the list.
        /// </summary>
        private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLeg> leg_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLeg>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLeg> Leg {
            get { return leg_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockStructure);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockStructure other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (ProductHubGroupId != other.ProductHubGroupId) return false;
            if (StrategyTypeId != other.StrategyTypeId) return false;
            // object.Equals handles null on either side before deferring to DecimalValue equality.
            // Two nulls are equal, but null and an empty DecimalValue are not.
            if (!object.Equals(Price, other.Price)) return false;
            if (!object.Equals(Quantity, other.Quantity)) return false;
            // List equality requires the same count and equal legs in the same order, so reordered
            // legs make the structures unequal.
            if(!leg_.Equals(other.leg_)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (ProductHubGroupId != 0L) hash ^= ProductHubGroupId.GetHashCode();
            if (StrategyTypeId != 0) hash ^= StrategyTypeId.GetHashCode();
            if (price_ != null) hash ^= Price.GetHashCode();
            if (quantity_ != null) hash ^= Quantity.GetHashCode();
            // The leg list hash is always mixed in, even when the list is empty, since the list is
            // never null.
            hash ^= leg_.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            if (ProductHubGroupId != 0L) {
                output.WriteRawTag(8);
                output.WriteInt64(ProductHubGroupId);
            }
            if (StrategyTypeId != 0) {
                output.WriteRawTag(16);
                output.WriteInt32(StrategyTypeId);
            }
            // WriteMessage adds the nested message's length prefix before its content, which is
            // why CalculateSize uses ComputeMessageSize for these fields.
            if (price_ != null) {
                output.WriteRawTag(26);
                output.WriteMessage(Price);
            }
            if (quantity_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(Quantity);
            }
            // Each leg is written as its own tag-122 entry, in list order; an empty list writes
            // nothing.
            leg_.WriteTo(output, _repeated_leg_codec);
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (ProductHubGroupId != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(ProductHubGroupId);
            }
            if (StrategyTypeId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(StrategyTypeId);
            }
            if (price_ != null) {
                // ComputeMessageSize already includes the nested length prefix; the 1 added here
                // is the single tag byte.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Price);
            }
            if (quantity_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Quantity);
            }
            // Sums tag, length prefix and body for every leg, so the total matches what
            // leg_.WriteTo emits with the same codec.
            size += leg_.CalculateSize(_repeated_leg_codec);
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockStructure other) {
            if (other == null) {
                return;
            }
            // Zero ids are treated as absent and so never overwrite this instance's values.
            if (other.ProductHubGroupId != 0L) {
                ProductHubGroupId = other.ProductHubGroupId;
            }
            if (other.StrategyTypeId != 0) {
                StrategyTypeId = other.StrategyTypeId;
            }
            // A nested value merges field by field into the existing one, creating an empty
            // DecimalValue first when absent. Parts of this Price that the source leaves at
            // default therefore survive.
            if (other.price_ != null) {
                if (price_ == null) {
                    Price = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
                }
                Price.MergeFrom(other.Price);
            }
            if (other.quantity_ != null) {
                if (quantity_ == null) {
                    Quantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
                }
                Quantity.MergeFrom(other.Quantity);
            }
            // Legs are appended, not replaced. For example, merging a source with 2 legs into a
            // structure with 3 leaves 5, in the order original then source.
            leg_.Add(other.leg_);
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        ProductHubGroupId = input.ReadInt64();
                        break;
                    }
                    case 16: {
                        StrategyTypeId = input.ReadInt32();
                        break;
                    }
                    case 26: {
                        // Repeated occurrences of field 3 merge into the same DecimalValue rather
                        // than replacing it, matching the behaviour of
                        // MergeFrom(IceBlockStructure).
                        if (price_ == null) {
                            Price = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
                        }
                        input.ReadMessage(Price);
                        break;
                    }
                    case 34: {
                        if (quantity_ == null) {
                            Quantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
                        }
                        input.ReadMessage(Quantity);
                        break;
                    }
                    case 122: {
                        // Each tag-122 entry is parsed into one IceBlockLeg through that type's
                        // Parser and appended, so the legs keep their wire order.
                        leg_.AddEntriesFrom(input, _repeated_leg_codec);
                        break;
                    }
                }
            }
        }
    }

#endregion

}

#endregion Designer generated code
