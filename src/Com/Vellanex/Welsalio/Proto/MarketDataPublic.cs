/*
 * Three message classes for public deal data. One holds a taker-side flag and a deal direction,
 * one holds a trade type string and a submission timestamp in milliseconds, and one holds a strip
 * name with begin and end millisecond values. Each reads and writes the protobuf binary form
 * through CodedInputStream and CodedOutputStream. A field at its default (false, 0, empty string,
 * DONOTUSE0) counts as unset, so it is not written, sized, hashed or copied by merge. Unrecognised
 * tags are kept and written back out. Parsing goes through the static Parser, which creates an
 * empty instance and fills it with MergeFrom.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Com.Vellanex.Welsalio.Proto
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class PublicDealScreenInfo : pb::IMessage<PublicDealScreenInfo> {
        /// <summary>
        /// Stays null until a field with an unhandled tag is merged in, which is why WriteTo,
        /// CalculateSize and GetHashCode test it before use.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<PublicDealScreenInfo> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Position 10 ties this class to the message order in the MarketDataPublicReflection
          // file descriptor; the off-exchange and strip classes below use 11 and 12.
          get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[10]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealScreenInfo() {
        }

        /// <summary>
        /// Copy constructor behind Clone: value fields are assigned directly, and the unknown-field
        /// set goes through UnknownFieldSet.Clone rather than being shared by reference.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealScreenInfo(PublicDealScreenInfo other) : this() {
          takerWasBid_ = other.takerWasBid_;
          direction_ = other.direction_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealScreenInfo Clone() {
          return new PublicDealScreenInfo(this);
        }

        /// <summary>Field number for the "takerWasBid" field.</summary>
        public const int TakerWasBidFieldNumber = 1;
        /// <summary>
        /// Field 1 is a bool; false is the default and counts as unset on the wire.
        /// </summary>
        private bool takerWasBid_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool TakerWasBid {
          get { return takerWasBid_; }
          set {
            takerWasBid_ = value;
          }
        }

        /// <summary>Field number for the "direction" field.</summary>
        public const int DirectionFieldNumber = 2;
        /// <summary>
        /// DONOTUSE0 is both the starting value and the value that WriteTo, CalculateSize,
        /// GetHashCode and MergeFrom treat as unset, so a direction left at it produces no bytes.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.DealDirection direction_ = global::Com.Vellanex.Welsalio.Proto.DealDirection.DONOTUSE0;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Com.Vellanex.Welsalio.Proto.DealDirection Direction {
          get { return direction_; }
          set {
            direction_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          // The as cast yields null for any other type, and the typed overload turns that null
          // into false.
          return Equals(other as PublicDealScreenInfo);
        }

        /// <summary>
        /// Null gives false and the same instance gives true before any field is compared. Unknown
        /// fields take part, so two messages with equal known fields but different unrecognised
        /// wire data are not equal.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(PublicDealScreenInfo other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (TakerWasBid != other.TakerWasBid) return false;
          if (Direction != other.Direction) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          // The hash starts at 1 and XORs in only fields that differ from their defaults, so an
          // all-default message with no unknown fields hashes to 1.
          int hash = 1;
          if (TakerWasBid != false) hash ^= TakerWasBid.GetHashCode();
          if (Direction != global::Com.Vellanex.Welsalio.Proto.DealDirection.DONOTUSE0) hash ^= Direction.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          // Renders the message as JSON diagnostic text.
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          // Tag 8 is field 1 with the varint wire type (1 << 3 | 0). A true flag writes the two
          // bytes 0x08 0x01, while false writes nothing.
          if (TakerWasBid != false) {
            output.WriteRawTag(8);
            output.WriteBool(TakerWasBid);
          }
          // Tag 16 is field 2 as a varint (2 << 3 | 0), and the enum is written as its numeric
          // value.
          if (Direction != global::Com.Vellanex.Welsalio.Proto.DealDirection.DONOTUSE0) {
            output.WriteRawTag(16);
            output.WriteEnum((int) Direction);
          }
          // Unknown fields are written after the known ones, so re-serialising a parsed message
          // keeps data for fields this class does not handle.
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          // Must agree with WriteTo byte for byte: each branch mirrors a write branch there,
          // adding one tag byte plus the encoded length of the value.
          int size = 0;
          if (TakerWasBid != false) {
            // One tag byte plus one byte for the bool, so a true flag adds 2.
            size += 1 + 1;
          }
          if (Direction != global::Com.Vellanex.Welsalio.Proto.DealDirection.DONOTUSE0) {
            // ComputeEnumSize gives the varint length of the numeric value, for example 1 byte for
            // a value below 128, so the field adds 2. A negative value encodes as 10 bytes.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Direction);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(PublicDealScreenInfo other) {
          // A null source is ignored rather than rejected.
          if (other == null) {
            return;
          }
          // Only non-default values overwrite, so merging cannot clear a field: a source whose
          // TakerWasBid is false leaves this message's true flag in place.
          if (other.TakerWasBid != false) {
            TakerWasBid = other.TakerWasBid;
          }
          if (other.Direction != global::Com.Vellanex.Welsalio.Proto.DealDirection.DONOTUSE0) {
            Direction = other.Direction;
          }
          // The source's unknown fields are added to this message's set instead of replacing it.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // ReadTag returns 0 at the end of input, which ends the loop. If a tag repeats, the
          // later value overwrites the earlier one.
          while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
              default:
                // Any tag not matched below is stored rather than dropped, including a known field
                // number arriving with a different wire type.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 8: {
                TakerWasBid = input.ReadBool();
                break;
              }
              case 16: {
                // The cast accepts any integer, so a number with no DealDirection member is kept
                // as that number rather than rejected.
                Direction = (global::Com.Vellanex.Welsalio.Proto.DealDirection) input.ReadEnum();
                break;
              }
            }
          }
        }

        /// <summary>
        /// Shared parser whose factory supplies a fresh empty instance for each parse, which
        /// MergeFrom then fills.
        /// </summary>
        private static readonly pb::MessageParser<PublicDealScreenInfo> _parser = new pb::MessageParser<PublicDealScreenInfo>(() => new PublicDealScreenInfo());
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class PublicDealOffExchangeInfo : pb::IMessage<PublicDealOffExchangeInfo> {
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<PublicDealOffExchangeInfo> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Position 11 in the same MarketDataPublicReflection file descriptor.
          get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[11]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealOffExchangeInfo() {
        }

        /// <summary>
        /// The copy can share the trade type string because strings are immutable; only the unknown
        /// fields go through Clone.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealOffExchangeInfo(PublicDealOffExchangeInfo other) : this() {
          tradeType_ = other.tradeType_;
          submittedTimestampMillis_ = other.submittedTimestampMillis_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PublicDealOffExchangeInfo Clone() {
          return new PublicDealOffExchangeInfo(this);
        }

        /// <summary>Field number for the "tradeType" field.</summary>
        public const int TradeTypeFieldNumber = 1;
        /// <summary>
        /// Starts as the empty string, which counts as unset. The setter rejects null through
        /// CheckNotNull, which throws ArgumentNullException, so the Length checks below have a
        /// string to test.
        /// </summary>
        private string tradeType_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TradeType {
          get { return tradeType_; }
          set {
            tradeType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "submittedTimestampMillis" field.</summary>
        public const int SubmittedTimestampMillisFieldNumber = 2;
        /// <summary>
        /// Signed 64-bit millisecond count. Zero counts as unset, so a timestamp of exactly 0 is
        /// not written and does not overwrite in a merge.
        /// </summary>
        private long submittedTimestampMillis_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long SubmittedTimestampMillis {
          get { return submittedTimestampMillis_; }
          set {
            submittedTimestampMillis_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          return Equals(other as PublicDealOffExchangeInfo);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(PublicDealOffExchangeInfo other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (TradeType != other.TradeType) return false;
          if (SubmittedTimestampMillis != other.SubmittedTimestampMillis) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          int hash = 1;
          if (TradeType.Length != 0) hash ^= TradeType.GetHashCode();
          if (SubmittedTimestampMillis != 0L) hash ^= SubmittedTimestampMillis.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          if (TradeType.Length != 0) {
            // Tag 10 is field 1 with the length-delimited wire type (1 << 3 | 2), followed by a
            // length prefix and the UTF-8 bytes.
            output.WriteRawTag(10);
            output.WriteString(TradeType);
          }
          if (SubmittedTimestampMillis != 0L) {
            // Tag 16 is field 2 as an int64 varint.
            output.WriteRawTag(16);
            output.WriteInt64(SubmittedTimestampMillis);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          int size = 0;
          if (TradeType.Length != 0) {
            // ComputeStringSize counts the length prefix plus the UTF-8 bytes. For "abc" that is 1
            // + 3, so the field adds 5 with its tag byte.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(TradeType);
          }
          if (SubmittedTimestampMillis != 0L) {
            // An int64 varint carries 7 bits per byte: 1000 needs 2 bytes because it is below
            // 16384, so the field adds 3. Any negative value takes 10 bytes.
            size += 1 + pb::CodedOutputStream.ComputeInt64Size(SubmittedTimestampMillis);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(PublicDealOffExchangeInfo other) {
          if (other == null) {
            return;
          }
          // An empty source trade type does not clear this one.
          if (other.TradeType.Length != 0) {
            TradeType = other.TradeType;
          }
          if (other.SubmittedTimestampMillis != 0L) {
            SubmittedTimestampMillis = other.SubmittedTimestampMillis;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                TradeType = input.ReadString();
                break;
              }
              case 16: {
                SubmittedTimestampMillis = input.ReadInt64();
                break;
              }
            }
          }
        }

        private static readonly pb::MessageParser<PublicDealOffExchangeInfo> _parser = new pb::MessageParser<PublicDealOffExchangeInfo>(() => new PublicDealOffExchangeInfo());
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class RollingStripInfo : pb::IMessage<RollingStripInfo> {
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<RollingStripInfo> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Position 12 in the MarketDataPublicReflection file descriptor.
          get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[12]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RollingStripInfo() {
        }

        /// <summary>
        /// Copy constructor behind Clone. The name string is shared, the two millisecond values are
        /// copied, and the unknown fields are cloned.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RollingStripInfo(RollingStripInfo other) : this() {
          stripName_ = other.stripName_;
          beginMillis_ = other.beginMillis_;
          endMillis_ = other.endMillis_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RollingStripInfo Clone() {
          return new RollingStripInfo(this);
        }

        /// <summary>Field number for the "stripName" field.</summary>
        public const int StripNameFieldNumber = 1;
        /// <summary>
        /// Starts empty and rejects null through CheckNotNull, like TradeType, so the Length checks
        /// below can rely on a string.
        /// </summary>
        private string stripName_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string StripName {
          get { return stripName_; }
          set {
            stripName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "beginMillis" field.</summary>
        public const int BeginMillisFieldNumber = 2;
        /// <summary>
        /// BeginMillis and EndMillis are independent int64 fields; nothing here checks that begin
        /// comes before end.
        /// </summary>
        private long beginMillis_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long BeginMillis {
          get { return beginMillis_; }
          set {
            beginMillis_ = value;
          }
        }

        /// <summary>Field number for the "endMillis" field.</summary>
        public const int EndMillisFieldNumber = 3;
        private long endMillis_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long EndMillis {
          get { return endMillis_; }
          set {
            endMillis_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          return Equals(other as RollingStripInfo);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(RollingStripInfo other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Fields are compared in declaration order, and the first difference returns false.
          if (StripName != other.StripName) return false;
          if (BeginMillis != other.BeginMillis) return false;
          if (EndMillis != other.EndMillis) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          int hash = 1;
          if (StripName.Length != 0) hash ^= StripName.GetHashCode();
          if (BeginMillis != 0L) hash ^= BeginMillis.GetHashCode();
          if (EndMillis != 0L) hash ^= EndMillis.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          if (StripName.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(StripName);
          }
          if (BeginMillis != 0L) {
            output.WriteRawTag(16);
            output.WriteInt64(BeginMillis);
          }
          if (EndMillis != 0L) {
            // Tag 24 is field 3 as a varint (3 << 3 | 0).
            output.WriteRawTag(24);
            output.WriteInt64(EndMillis);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          int size = 0;
          if (StripName.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(StripName);
          }
          if (BeginMillis != 0L) {
            size += 1 + pb::CodedOutputStream.ComputeInt64Size(BeginMillis);
          }
          if (EndMillis != 0L) {
            // Same sizing as BeginMillis; an end value of 1000 adds 3 bytes, matching the write
            // above.
            size += 1 + pb::CodedOutputStream.ComputeInt64Size(EndMillis);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(RollingStripInfo other) {
          if (other == null) {
            return;
          }
          if (other.StripName.Length != 0) {
            StripName = other.StripName;
          }
          if (other.BeginMillis != 0L) {
            BeginMillis = other.BeginMillis;
          }
          // Zero values are skipped, so a merge cannot move either bound back to 0.
          if (other.EndMillis != 0L) {
            EndMillis = other.EndMillis;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
              default:
                // Tags other than 10, 16 and 24 are preserved for WriteTo.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                StripName = input.ReadString();
                break;
              }
              case 16: {
                BeginMillis = input.ReadInt64();
                break;
              }
              case 24: {
                EndMillis = input.ReadInt64();
                break;
              }
            }
          }
        }

        /// <summary>
        /// Each parse starts from a new empty instance, so default values hold for any field absent
        /// from the input.
        /// </summary>
        private static readonly pb::MessageParser<RollingStripInfo> _parser = new pb::MessageParser<RollingStripInfo>(() => new RollingStripInfo());
    }
}
