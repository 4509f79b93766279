/*
 * Protocol Buffers message classes for three market-data records: a book entry with a timestamp,
 * system id, price and quantity; a deal that pairs a market key with deal details; and those deal
 * details, which include a oneof choosing between screen and off-exchange info. Each class follows
 * the same cycle. Parser creates an empty instance, and MergeFrom(CodedInputStream) fills it tag
 * by tag. WriteTo emits only non-default fields, and CalculateSize counts the same bytes.
 * Sub-messages belong to one instance, so Clone deep-copies them and MergeFrom(other) combines two
 * instances field by field. Tags that no case recognizes are kept as unknown fields and written
 * back out.
 */
namespace Com.Vellanex.Welsalio.Proto {
/// <summary>
/// Holds two int64 scalars and two DecimalValue sub-messages. A scalar of 0 or a null sub-message
/// counts as absent and is never put on the wire.
/// </summary>
public sealed class PublicBookSide : Google.Protobuf.IMessage<PublicBookSide> {

    /// <summary>
    /// Shared parser whose factory returns a fresh empty instance for each parse, so every parsed
    /// message starts with all fields at their defaults before the input is merged in.
    /// </summary>
    private static readonly Google.Protobuf.MessageParser<PublicBookSide> _parser = new Google.Protobuf.MessageParser<PublicBookSide>(() => new PublicBookSide());
    /// <summary>
    /// Collects wire fields whose tags match no case in MergeFrom(CodedInputStream). It stays null
    /// until such a field arrives. WriteTo re-emits these fields after the known ones, so they
    /// survive a parse-and-write round trip.
    /// </summary>
    private Google.Protobuf.UnknownFieldSet _unknownFields;

    /// <summary>
    /// DebuggerNonUserCode makes the debugger step over these members rather than into them.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.MessageParser<PublicBookSide> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 7 picks this type's descriptor from the MessageTypes list of the reflection class.
      // ToString and any reflection-based code read field names and types through it, so the index
      // has to match this type's position in that list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicBookSide() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicBookSide(PublicBookSide other) : this() {
      // Scalars copy by value. Sub-messages below are cloned so that the copy and the source never
      // share a mutable DecimalValue.
      timestampMillis_ = other.timestampMillis_;
      systemId_ = other.systemId_;
      // A null source stays null, so an unset price stays unset in the copy rather than becoming
      // an empty DecimalValue, which WriteTo would emit as a zero-length sub-message.
      price_ = other.price_ != null ? other.price_.Clone() : null;
      quantity_ = other.quantity_ != null ? other.quantity_.Clone() : null;
      _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicBookSide Clone() {
      return new PublicBookSide(this);
    }

    /// <summary>Field number for the "timestampMillis" field.</summary>
    public const int TimestampMillisFieldNumber = 1;
    private long timestampMillis_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long TimestampMillis {
      get { return timestampMillis_; }
      // No range check: any long, negative included, is stored. A value of 0 is treated as unset
      // and omitted by WriteTo and by MergeFrom(other).
      set {
        timestampMillis_ = value;
      }
    }

    /// <summary>Field number for the "systemId" field.</summary>
    public const int SystemIdFieldNumber = 2;
    private long systemId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long SystemId {
      get { return systemId_; }
      set {
        systemId_ = value;
      }
    }

    /// <summary>Field number for the "price" field.</summary>
    public const int PriceFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue price_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Price {
      get { return price_; }
      // Stores the reference as given, so later changes to the assigned DecimalValue are visible
      // through this message. Assigning null clears the field.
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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for null or any other type, and the typed overload returns false
      // for null.
      return Equals(other as PublicBookSide);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(PublicBookSide other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Scalars compare by value and sub-messages by object.Equals, so two nulls are equal and
      // otherwise DecimalValue's own Equals decides. Unknown fields take part too, so two messages
      // that differ only in unrecognized data are not equal.
      if (TimestampMillis != other.TimestampMillis) return false;
      if (SystemId != other.SystemId) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (!object.Equals(Quantity, other.Quantity)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each scalar that is not 0 and each non-null sub-message. For
      // example, a message with only TimestampMillis = 5 hashes to 1 ^ 5 = 4, since a long this
      // small hashes to itself.
      int hash = 1;
      if (TimestampMillis != 0L) hash ^= TimestampMillis.GetHashCode();
      if (SystemId != 0L) hash ^= SystemId.GetHashCode();
      if (price_ != null) hash ^= Price.GetHashCode();
      if (quantity_ != null) hash ^= Quantity.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces a JSON diagnostic rendering driven by the descriptor, for logs and debugging
      // output.
      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
      // Tag 8 is field 1 with the varint wire type (1 << 3 | 0), and tag 16 below is field 2.
      // Fields go out in field-number order and are skipped while 0.
      if (TimestampMillis != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(TimestampMillis);
      }
      if (SystemId != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(SystemId);
      }
      if (price_ != null) {
        // Tag 26 is field 3 with the length-delimited wire type (3 << 3 | 2), and tag 34 is field
        // 4. WriteMessage writes the sub-message's length before its bytes.
        output.WriteRawTag(26);
        output.WriteMessage(Price);
      }
      if (quantity_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Quantity);
      }
      if (_unknownFields != null) {
        // Unknown fields go last, after every known field.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Each present field adds 1 byte for its tag, because every tag here is below 128 and fits
      // in one varint byte, plus its encoded value. Example: TimestampMillis = 1000 needs a 2-byte
      // varint and adds 3 in total; any negative long takes 10 bytes and adds 11.
      int size = 0;
      if (TimestampMillis != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(TimestampMillis);
      }
      if (SystemId != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(SystemId);
      }
      if (price_ != null) {
        // ComputeMessageSize counts the sub-message's length prefix as well as its body, matching
        // what WriteMessage emits.
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Price);
      }
      if (quantity_ != null) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Quantity);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(PublicBookSide other) {
      // Merging a null source changes nothing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite. A source with TimestampMillis = 0 leaves the current
      // value in place, so a merge can never reset a scalar to 0.
      if (other.TimestampMillis != 0L) {
        TimestampMillis = other.TimestampMillis;
      }
      if (other.SystemId != 0L) {
        SystemId = other.SystemId;
      }
      if (other.price_ != null) {
        // Sub-messages merge recursively instead of being replaced. An existing Price keeps the
        // fields the source leaves unset, and a missing Price is first created empty so the
        // source's data is copied rather than shared.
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
      // Unknown fields from the source are added to this instance's set.
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or at the end of the current length-limited
      // sub-message, which ends the loop. A repeated tag overwrites a scalar or merges again into
      // a sub-message.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed here, including a known field number arriving with an unexpected
            // wire type, is stored as an unknown field rather than rejected.
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            TimestampMillis = input.ReadInt64();
            break;
          }
          case 16: {
            SystemId = input.ReadInt64();
            break;
          }
          case 26: {
            // Reuses an existing Price, so a second occurrence of field 3 merges into the first
            // instead of discarding it.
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
        }
      }
    }
  }
}

namespace Com.Vellanex.Welsalio.Proto {
/// <summary>
/// Pairs a MarketKey with a PublicDealInfo. Both are sub-messages that stay null until they are
/// set, merged or read.
/// </summary>
public sealed class PublicDeal : Google.Protobuf.IMessage<PublicDeal> {

    private static readonly Google.Protobuf.MessageParser<PublicDeal> _parser = new Google.Protobuf.MessageParser<PublicDeal>(() => new PublicDeal());
    private Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.MessageParser<PublicDeal> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 8 picks this type's descriptor from the reflection class's MessageTypes list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[8]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDeal() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDeal(PublicDeal other) : this() {
      // Each sub-message is cloned when present, so the copy owns its own MarketKey and deal info.
      // A null member stays null.
      marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
      dealInfo_ = other.dealInfo_ != null ? other.dealInfo_.Clone() : null;
      _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDeal Clone() {
      return new PublicDeal(this);
    }

    /// <summary>Field number for the "marketKey" field.</summary>
    public const int MarketKeyFieldNumber = 1;
    private global::Com.Vellanex.Welsalio.Proto.MarketKey marketKey_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MarketKey MarketKey {
      get { return marketKey_; }
      set {
        // Stores the reference as given, with no copy. Assigning null clears the field, and it is
        // then omitted on the wire.
        marketKey_ = value;
      }
    }

    /// <summary>Field number for the "dealInfo" field.</summary>
    public const int DealInfoFieldNumber = 2;
    private global::Com.Vellanex.Welsalio.Proto.PublicDealInfo dealInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.PublicDealInfo DealInfo {
      get { return dealInfo_; }
      set {
        dealInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as PublicDeal);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(PublicDeal other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Delegates to each sub-message's Equals through object.Equals, so a null member equals only
      // another null member.
      if (!object.Equals(MarketKey, other.MarketKey)) return false;
      if (!object.Equals(DealInfo, other.DealInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // XORs in each non-null member's hash on top of 1. A message with neither member set and no
      // unknown fields hashes to 1.
      if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
      if (dealInfo_ != null) hash ^= DealInfo.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
      if (marketKey_ != null) {
        // Tag 10 is field 1 with the length-delimited wire type (1 << 3 | 2), and tag 18 is field
        // 2 (2 << 3 | 2). Neither is written while null.
        output.WriteRawTag(10);
        output.WriteMessage(MarketKey);
      }
      if (dealInfo_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(DealInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (marketKey_ != null) {
        // Each present member adds 1 tag byte plus the length-prefixed size of its body.
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(MarketKey);
      }
      if (dealInfo_ != null) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(DealInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(PublicDeal other) {
      if (other == null) {
        return;
      }
      // A missing member is created empty and then merged, so this instance never holds the
      // source's objects. A present member keeps the fields the source does not set.
      if (other.marketKey_ != null) {
        if (marketKey_ == null) {
          MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
        }
        MarketKey.MergeFrom(other.MarketKey);
      }
      if (other.dealInfo_ != null) {
        if (dealInfo_ == null) {
          DealInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealInfo();
        }
        DealInfo.MergeFrom(other.DealInfo);
      }
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized tags are kept rather than dropped, so WriteTo can reproduce them.
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // An existing MarketKey is merged into, so several occurrences of field 1 in one input
            // combine.
            if (marketKey_ == null) {
              MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
            }
            input.ReadMessage(MarketKey);
            break;
          }
          case 18: {
            if (dealInfo_ == null) {
              DealInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealInfo();
            }
            input.ReadMessage(DealInfo);
            break;
          }
        }
      }
    }
  }
}

namespace Com.Vellanex.Welsalio.Proto {
/// <summary>
/// Deal details: two int64 scalars, two DecimalValue sub-messages, two enums, a rolling-strip
/// sub-message and the typeInfo oneof. The oneof is stored in one object slot plus a case marker.
/// </summary>
public sealed class PublicDealInfo : Google.Protobuf.IMessage<PublicDealInfo> {

    private static readonly Google.Protobuf.MessageParser<PublicDealInfo> _parser = new Google.Protobuf.MessageParser<PublicDealInfo>(() => new PublicDealInfo());
    private Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.MessageParser<PublicDealInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 9 picks this type's descriptor from the reflection class's MessageTypes list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDealInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDealInfo(PublicDealInfo other) : this() {
      systemId_ = other.systemId_;
      executionTimestampMillis_ = other.executionTimestampMillis_;
      price_ = other.price_ != null ? other.price_.Clone() : null;
      quantity_ = other.quantity_ != null ? other.quantity_.Clone() : null;
      systemPriced_ = other.systemPriced_;
      status_ = other.status_;
      rollingInfo_ = other.rollingInfo_ != null ? other.rollingInfo_.Clone() : null;
      // Only the active oneof member is cloned. Assigning through its property also sets the case,
      // so the copy ends with the same TypeInfoCase. With case None neither branch runs, and the
      // copy keeps None from its field initializer.
      switch (other.TypeInfoCase) {
        case TypeInfoOneofCase.ScreenInfo:
          ScreenInfo = other.ScreenInfo.Clone();
          break;
        case TypeInfoOneofCase.OffExchangeInfo:
          OffExchangeInfo = other.OffExchangeInfo.Clone();
          break;
      }

      _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PublicDealInfo Clone() {
      return new PublicDealInfo(this);
    }

    /// <summary>Field number for the "systemId" field.</summary>
    public const int SystemIdFieldNumber = 1;
    private long systemId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long SystemId {
      get { return systemId_; }
      set {
        systemId_ = value;
      }
    }

    /// <summary>Field number for the "executionTimestampMillis" field.</summary>
    public const int ExecutionTimestampMillisFieldNumber = 2;
    private long executionTimestampMillis_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long ExecutionTimestampMillis {
      get { return executionTimestampMillis_; }
      set {
        executionTimestampMillis_ = value;
      }
    }

    /// <summary>Field number for the "price" field.</summary>
    public const int PriceFieldNumber = 3;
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

    /// <summary>Field number for the "systemPriced" field.</summary>
    public const int SystemPricedFieldNumber = 5;
    /// <summary>
    /// Enum fields start at their Unspecified member, which plays the part of the default. WriteTo,
    /// CalculateSize and MergeFrom(other) all skip a field holding that member.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.SystemPricedType systemPriced_ = global::Com.Vellanex.Welsalio.Proto.SystemPricedType.SystemPricedTypeUnspecified;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.SystemPricedType SystemPriced {
      get { return systemPriced_; }
      set {
        systemPriced_ = value;
      }
    }

    /// <summary>Field number for the "status" field.</summary>
    public const int StatusFieldNumber = 6;
    private global::Com.Vellanex.Welsalio.Proto.DealStatus status_ = global::Com.Vellanex.Welsalio.Proto.DealStatus.DealStatusUnspecified;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DealStatus Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    /// <summary>Field number for the "rollingInfo" field.</summary>
    public const int RollingInfoFieldNumber = 7;
    private global::Com.Vellanex.Welsalio.Proto.RollingStripInfo rollingInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.RollingStripInfo RollingInfo {
      get { return rollingInfo_; }
      set {
        rollingInfo_ = value;
      }
    }

    /// <summary>Field number for the "screenInfo" field.</summary>
    public const int ScreenInfoFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.PublicDealScreenInfo ScreenInfo {
      // Returns null unless the oneof currently holds this case, so reading ScreenInfo while
      // OffExchangeInfo is active yields null instead of a failed cast.
      get { return typeInfoCase_ == TypeInfoOneofCase.ScreenInfo ? (global::Com.Vellanex.Welsalio.Proto.PublicDealScreenInfo) typeInfo_ : null; }
      set {
        // Replaces whatever the oneof held, including an OffExchangeInfo. Assigning null sets the
        // case to None, even if the other member was the active one.
        typeInfo_ = value;
        typeInfoCase_ = value == null ? TypeInfoOneofCase.None : TypeInfoOneofCase.ScreenInfo;
      }
    }

    /// <summary>Field number for the "offExchangeInfo" field.</summary>
    public const int OffExchangeInfoFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.PublicDealOffExchangeInfo OffExchangeInfo {
      get { return typeInfoCase_ == TypeInfoOneofCase.OffExchangeInfo ? (global::Com.Vellanex.Welsalio.Proto.PublicDealOffExchangeInfo) typeInfo_ : null; }
      set {
        // Same pattern as ScreenInfo: a non-null value switches the case to OffExchangeInfo, and
        // null clears the oneof.
        typeInfo_ = value;
        typeInfoCase_ = value == null ? TypeInfoOneofCase.None : TypeInfoOneofCase.OffExchangeInfo;
      }
    }

    /// <summary>
    /// The one storage slot shared by both oneof members. Its runtime type has to agree with
    /// typeInfoCase_, which is why the code writes it only through the two setters and
    /// ClearTypeInfo.
    /// </summary>
    private object typeInfo_;
    /// <summary>Enum of possible cases for the "typeInfo" oneof.</summary>
    public enum TypeInfoOneofCase {
      /// <summary>
      /// Case values equal the field numbers 14 and 15. None is 0 and means that neither member is
      /// set.
      /// </summary>
      None = 0,
      ScreenInfo = 14,
      OffExchangeInfo = 15,
    }
    /// <summary>
    /// Starts at None, so a new or freshly parsed instance has no oneof member until field 14 or 15
    /// is seen.
    /// </summary>
    private TypeInfoOneofCase typeInfoCase_ = TypeInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TypeInfoOneofCase TypeInfoCase {
      get { return typeInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearTypeInfo() {
      // Resets both the case and the slot, so neither getter returns the old member afterwards.
      typeInfoCase_ = TypeInfoOneofCase.None;
      typeInfo_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as PublicDealInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(PublicDealInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (SystemId != other.SystemId) return false;
      if (ExecutionTimestampMillis != other.ExecutionTimestampMillis) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (!object.Equals(Quantity, other.Quantity)) return false;
      if (SystemPriced != other.SystemPriced) return false;
      if (Status != other.Status) return false;
      if (!object.Equals(RollingInfo, other.RollingInfo)) return false;
      // The oneof members are compared through their getters, which yield null for an inactive
      // case, and the case is then compared as well.
      if (!object.Equals(ScreenInfo, other.ScreenInfo)) return false;
      if (!object.Equals(OffExchangeInfo, other.OffExchangeInfo)) return false;
      if (TypeInfoCase != other.TypeInfoCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (SystemId != 0L) hash ^= SystemId.GetHashCode();
      if (ExecutionTimestampMillis != 0L) hash ^= ExecutionTimestampMillis.GetHashCode();
      if (price_ != null) hash ^= Price.GetHashCode();
      if (quantity_ != null) hash ^= Quantity.GetHashCode();
      // Enums contribute only when they differ from Unspecified, in line with WriteTo skipping
      // them.
      if (SystemPriced != global::Com.Vellanex.Welsalio.Proto.SystemPricedType.SystemPricedTypeUnspecified) hash ^= SystemPriced.GetHashCode();
      if (Status != global::Com.Vellanex.Welsalio.Proto.DealStatus.DealStatusUnspecified) hash ^= Status.GetHashCode();
      if (rollingInfo_ != null) hash ^= RollingInfo.GetHashCode();
      if (typeInfoCase_ == TypeInfoOneofCase.ScreenInfo) hash ^= ScreenInfo.GetHashCode();
      if (typeInfoCase_ == TypeInfoOneofCase.OffExchangeInfo) hash ^= OffExchangeInfo.GetHashCode();
      // The case value (0, 14 or 15) is always XORed in, even when neither member is set.
      hash ^= (int) typeInfoCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
      if (SystemId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(SystemId);
      }
      if (ExecutionTimestampMillis != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(ExecutionTimestampMillis);
      }
      if (price_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Price);
      }
      if (quantity_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Quantity);
      }
      if (SystemPriced != global::Com.Vellanex.Welsalio.Proto.SystemPricedType.SystemPricedTypeUnspecified) {
        // Tag 40 is field 5 with the varint wire type (5 << 3 | 0), and tag 48 below is field 6.
        // Enums are written as their int values.
        output.WriteRawTag(40);
        output.WriteEnum((int) SystemPriced);
      }
      if (Status != global::Com.Vellanex.Welsalio.Proto.DealStatus.DealStatusUnspecified) {
        output.WriteRawTag(48);
        output.WriteEnum((int) Status);
      }
      if (rollingInfo_ != null) {
        // Tag 58 is field 7 with the length-delimited wire type (7 << 3 | 2).
        output.WriteRawTag(58);
        output.WriteMessage(RollingInfo);
      }
      // At most one of these two branches runs, chosen by the case. Tag 114 is field 14 (14 << 3 |
      // 2), and tag 122 is field 15 (15 << 3 | 2).
      if (typeInfoCase_ == TypeInfoOneofCase.ScreenInfo) {
        output.WriteRawTag(114);
        output.WriteMessage(ScreenInfo);
      }
      if (typeInfoCase_ == TypeInfoOneofCase.OffExchangeInfo) {
        output.WriteRawTag(122);
        output.WriteMessage(OffExchangeInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (SystemId != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(SystemId);
      }
      if (ExecutionTimestampMillis != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(ExecutionTimestampMillis);
      }
      if (price_ != null) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Price);
      }
      if (quantity_ != null) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Quantity);
      }
      if (SystemPriced != global::Com.Vellanex.Welsalio.Proto.SystemPricedType.SystemPricedTypeUnspecified) {
        // ComputeEnumSize sizes the int as a varint. A value from 0 to 127 takes one byte, or 2
        // bytes including its tag.
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeEnumSize((int) SystemPriced);
      }
      if (Status != global::Com.Vellanex.Welsalio.Proto.DealStatus.DealStatusUnspecified) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (rollingInfo_ != null) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(RollingInfo);
      }
      // Sizing follows the same case test as WriteTo, so only the active oneof member is counted.
      if (typeInfoCase_ == TypeInfoOneofCase.ScreenInfo) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(ScreenInfo);
      }
      if (typeInfoCase_ == TypeInfoOneofCase.OffExchangeInfo) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(OffExchangeInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(PublicDealInfo other) {
      if (other == null) {
        return;
      }
      if (other.SystemId != 0L) {
        SystemId = other.SystemId;
      }
      if (other.ExecutionTimestampMillis != 0L) {
        ExecutionTimestampMillis = other.ExecutionTimestampMillis;
      }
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
      // Enum values from the source are copied only when they are not Unspecified, so merging
      // cannot reset an enum to Unspecified.
      if (other.SystemPriced != global::Com.Vellanex.Welsalio.Proto.SystemPricedType.SystemPricedTypeUnspecified) {
        SystemPriced = other.SystemPriced;
      }
      if (other.Status != global::Com.Vellanex.Welsalio.Proto.DealStatus.DealStatusUnspecified) {
        Status = other.Status;
      }
      if (other.rollingInfo_ != null) {
        if (rollingInfo_ == null) {
          RollingInfo = new global::Com.Vellanex.Welsalio.Proto.RollingStripInfo();
        }
        RollingInfo.MergeFrom(other.RollingInfo);
      }
      // If the cases match, the members merge field by field. If the source's case differs, our
      // getter returns null, so a new empty member is assigned; this switches our case and drops
      // the old member before merging. A source with case None leaves our oneof unchanged.
      switch (other.TypeInfoCase) {
        case TypeInfoOneofCase.ScreenInfo:
          if (ScreenInfo == null) {
            ScreenInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealScreenInfo();
          }
          ScreenInfo.MergeFrom(other.ScreenInfo);
          break;
        case TypeInfoOneofCase.OffExchangeInfo:
          if (OffExchangeInfo == null) {
            OffExchangeInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealOffExchangeInfo();
          }
          OffExchangeInfo.MergeFrom(other.OffExchangeInfo);
          break;
      }

      // Unknown fields from the source are added to this instance's set.
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            SystemId = input.ReadInt64();
            break;
          }
          case 16: {
            ExecutionTimestampMillis = input.ReadInt64();
            break;
          }
          case 26: {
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
          case 40: {
            // The int read from the wire is cast without a range check, so a number with no named
            // member is kept as that raw value rather than rejected.
            SystemPriced = (global::Com.Vellanex.Welsalio.Proto.SystemPricedType) input.ReadEnum();
            break;
          }
          case 48: {
            Status = (global::Com.Vellanex.Welsalio.Proto.DealStatus) input.ReadEnum();
            break;
          }
          case 58: {
            if (rollingInfo_ == null) {
              RollingInfo = new global::Com.Vellanex.Welsalio.Proto.RollingStripInfo();
            }
            // An existing RollingInfo is merged into, so repeated occurrences of field 7 combine.
            input.ReadMessage(RollingInfo);
            break;
          }
          case 114: {
            // Builds a fresh instance and seeds it with the current contents only if ScreenInfo is
            // already active. Repeated field-14 entries therefore merge, while a field 14 arriving
            // after a field 15 replaces the off-exchange data, because the setter switches the
            // case.
            global::Com.Vellanex.Welsalio.Proto.PublicDealScreenInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.PublicDealScreenInfo();
            if (typeInfoCase_ == TypeInfoOneofCase.ScreenInfo) {
              subBuilder.MergeFrom(ScreenInfo);
            }
            input.ReadMessage(subBuilder);
            ScreenInfo = subBuilder;
            break;
          }
          case 122: {
            // Mirror of the field-14 case: previous OffExchangeInfo contents carry over only while
            // that case is active. Otherwise any ScreenInfo is dropped when the setter switches
            // the case.
            global::Com.Vellanex.Welsalio.Proto.PublicDealOffExchangeInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.PublicDealOffExchangeInfo();
            if (typeInfoCase_ == TypeInfoOneofCase.OffExchangeInfo) {
              subBuilder.MergeFrom(OffExchangeInfo);
            }
            input.ReadMessage(subBuilder);
            OffExchangeInfo = subBuilder;
            break;
          }
        }
      }
    }
  }
}
