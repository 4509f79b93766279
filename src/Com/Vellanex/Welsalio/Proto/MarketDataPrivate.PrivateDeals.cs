/*
 * Defines two protobuf messages, PrivateDealKey and PrivateDealSummary. PrivateDealKey holds a
 * market key, a system id and a participant company id. PrivateDealSummary nests such a key
 * alongside a client order id, a bid flag and two optional UserInfo values, each held in its own
 * oneof. Each type writes itself with WriteTo, sized ahead by CalculateSize, and reads itself with
 * MergeFrom(CodedInputStream), which dispatches on wire tags. Fields at their default value (zero,
 * false or null) are neither written nor merged, so on the wire they cannot be told apart from
 * unset fields. Tags a type does not handle are kept in _unknownFields and written back out after
 * the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

#region Messages
/// <summary>
///  Key that uniquely identifies a private deal.
/// </summary>
public sealed class PrivateDealKey : pb::IMessage<PrivateDealKey>
{
  /// <summary>
  /// One parser is shared per type; its factory makes an empty instance, and parsing then fills
  /// that instance through MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<PrivateDealKey> _parser = new pb::MessageParser<PrivateDealKey>(() => new PrivateDealKey());
  /// <summary>
  /// Stays null until a tag this type does not handle is read; WriteTo appends its contents last,
  /// so those bytes survive a parse-then-write round trip.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PrivateDealKey> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Picks this message by its position in the file descriptor's message list; PrivateDealSummary
    // uses the next index, 28, so both indices depend on message order in that descriptor.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[27]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealKey() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealKey(PrivateDealKey other) : this() {
    // The nested key is copied with Clone, so the copy and the original never share one MarketKey
    // instance; the two scalars are plain value copies.
    marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
    systemId_ = other.systemId_;
    participantCompanyId_ = other.participantCompanyId_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealKey Clone() {
    return new PrivateDealKey(this);
  }

  /// <summary>Field number for the "market_key" field.</summary>
  public const int MarketKeyFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.MarketKey marketKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.MarketKey MarketKey {
    get { return marketKey_; }
    set {
      // Null is accepted and clears the field; WriteTo and CalculateSize then skip it.
      marketKey_ = value;
    }
  }

  /// <summary>Field number for the "system_id" field.</summary>
  public const int SystemIdFieldNumber = 2;
  private long systemId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long SystemId {
    get { return systemId_; }
    set {
      // Zero is the default and is never written, so a SystemId of 0 looks unset to a reader.
      systemId_ = value;
    }
  }

  /// <summary>Field number for the "participant_company_id" field.</summary>
  public const int ParticipantCompanyIdFieldNumber = 3;
  private int participantCompanyId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ParticipantCompanyId {
    get { return participantCompanyId_; }
    set {
      participantCompanyId_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as PrivateDealKey);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PrivateDealKey other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals handles null on either side, so two keys that both lack a MarketKey compare
    // equal on this field.
    if (!object.Equals(MarketKey, other.MarketKey)) return false;
    if (SystemId != other.SystemId) return false;
    if (ParticipantCompanyId != other.ParticipantCompanyId) return false;
    // Unknown fields count toward equality, so two keys with the same known values but different
    // unknown bytes are unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Hashes are combined with XOR starting from 1 and skip default fields; a key with every field
    // at its default and no unknown fields hashes to exactly 1.
    int hash = 1;
    if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
    if (SystemId != 0L) hash ^= SystemId.GetHashCode();
    if (ParticipantCompanyId != 0) hash ^= ParticipantCompanyId.GetHashCode();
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
    if (marketKey_ != null) {
      // Tag 10 is field 1 shifted left by three, OR wire type 2 (length-delimited): 1<<3|2 = 10.
      output.WriteRawTag(10);
      output.WriteMessage(MarketKey);
    }
    if (SystemId != 0L) {
      // Tag 16 is 2<<3|0, a varint; a negative SystemId still encodes, taking ten bytes.
      output.WriteRawTag(16);
      output.WriteInt64(SystemId);
    }
    if (ParticipantCompanyId != 0) {
      // Tag 24 is 3<<3|0; a negative int32 is sign-extended and so also takes ten bytes as a
      // varint.
      output.WriteRawTag(24);
      output.WriteInt32(ParticipantCompanyId);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (marketKey_ != null) {
      // The leading 1 counts the tag byte, since every tag in this file is below 128 and fits one
      // varint byte; ComputeMessageSize includes the nested length prefix.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
    }
    if (SystemId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(SystemId);
    }
    if (ParticipantCompanyId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParticipantCompanyId);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PrivateDealKey other) {
    if (other == null) {
      return;
    }
    // A nested key is merged field by field instead of replaced, and the target is created only
    // when the source has one.
    if (other.marketKey_ != null) {
      if (marketKey_ == null) {
        MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
      }
      MarketKey.MergeFrom(other.MarketKey);
    }
    // Only nonzero values overwrite, so merging can never reset SystemId or ParticipantCompanyId
    // back to zero.
    if (other.SystemId != 0L) {
      SystemId = other.SystemId;
    }
    if (other.ParticipantCompanyId != 0) {
      ParticipantCompanyId = other.ParticipantCompanyId;
    }
    // Unknown fields from both sides are combined, not replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, or at the end of the current nested message's
    // length, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag without a case, including a known field number sent with an unexpected wire
          // type (field 1 as varint is tag 8), is stored as unknown.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // If field 1 appears more than once, later occurrences merge into the existing MarketKey
          // instead of replacing it.
          if (marketKey_ == null) {
            MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
          }
          input.ReadMessage(MarketKey);
          break;
        }
        case 16: {
          // For scalars the last occurrence in the input wins.
          SystemId = input.ReadInt64();
          break;
        }
        case 24: {
          ParticipantCompanyId = input.ReadInt32();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Information about a single completed private deal.
/// </summary>
public sealed class PrivateDealSummary : pb::IMessage<PrivateDealSummary>
{
  private static readonly pb::MessageParser<PrivateDealSummary> _parser = new pb::MessageParser<PrivateDealSummary>(() => new PrivateDealSummary());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PrivateDealSummary> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[28]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSummary() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSummary(PrivateDealSummary other) : this() {
    // The key is deep-copied; each oneof below is copied only when set, otherwise the copy keeps
    // the None case from its field initializer.
    privateDealKey_ = other.privateDealKey_ != null ? other.privateDealKey_.Clone() : null;
    clientOrderId_ = other.clientOrderId_;
    bid_ = other.bid_;
    switch (other.MaybeBuyerParticipantInfoCase) {
      case MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo:
        BuyerParticipantInfo = other.BuyerParticipantInfo.Clone();
        break;
    }

    switch (other.MaybeSellerParticipantInfoCase) {
      case MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo:
        SellerParticipantInfo = other.SellerParticipantInfo.Clone();
        break;
    }

    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSummary Clone() {
    return new PrivateDealSummary(this);
  }

  /// <summary>Field number for the "private_deal_key" field.</summary>
  public const int PrivateDealKeyFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.PrivateDealKey privateDealKey_;
  /// <summary>
  /// Key that uniquely identifies this private deal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.PrivateDealKey PrivateDealKey {
    get { return privateDealKey_; }
    set {
      privateDealKey_ = value;
    }
  }

  /// <summary>Field number for the "client_order_id" field.</summary>
  public const int ClientOrderIdFieldNumber = 2;
  private long clientOrderId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long ClientOrderId {
    get { return clientOrderId_; }
    set {
      clientOrderId_ = value;
    }
  }

  /// <summary>Field number for the "bid" field.</summary>
  public const int BidFieldNumber = 4;
  private bool bid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Bid {
    get { return bid_; }
    set {
      bid_ = value;
    }
  }

  /// <summary>Field number for the "buyer_participant_info" field.</summary>
  public const int BuyerParticipantInfoFieldNumber = 5;
  /// <summary>
  /// Buyer participant information.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo BuyerParticipantInfo {
    // Returns null unless the case marks the field as set, so a value left behind after the case
    // changes is never exposed.
    get { return maybeBuyerParticipantInfoCase_ == MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo ? (global::Com.Vellanex.Welsalio.Proto.UserInfo) maybeBuyerParticipantInfo_ : null; }
    set {
      maybeBuyerParticipantInfo_ = value;
      // Storing the value and updating the case together keeps them in step; assigning null clears
      // the oneof, the same as ClearMaybeBuyerParticipantInfo.
      maybeBuyerParticipantInfoCase_ = value == null ? MaybeBuyerParticipantInfoOneofCase.None : MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo;
    }
  }

  /// <summary>Field number for the "seller_participant_info" field.</summary>
  public const int SellerParticipantInfoFieldNumber = 6;
  /// <summary>
  /// Seller participant information.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo SellerParticipantInfo {
    get { return maybeSellerParticipantInfoCase_ == MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo ? (global::Com.Vellanex.Welsalio.Proto.UserInfo) maybeSellerParticipantInfo_ : null; }
    set {
      maybeSellerParticipantInfo_ = value;
      maybeSellerParticipantInfoCase_ = value == null ? MaybeSellerParticipantInfoOneofCase.None : MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo;
    }
  }

  /// <summary>
  /// Backing storage for the buyer oneof, typed as object; it is read only through
  /// BuyerParticipantInfo, which checks the case first.
  /// </summary>
  private object maybeBuyerParticipantInfo_;
  /// <summary>Enum of possible cases for the "maybe_buyer_participant_info" oneof.</summary>
  public enum MaybeBuyerParticipantInfoOneofCase {
    None = 0,
    /// <summary>
    /// The set case equals the field number, 5, and its int value is also XORed into GetHashCode.
    /// </summary>
    BuyerParticipantInfo = 5,
  }
  private MaybeBuyerParticipantInfoOneofCase maybeBuyerParticipantInfoCase_ = MaybeBuyerParticipantInfoOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeBuyerParticipantInfoOneofCase MaybeBuyerParticipantInfoCase {
    get { return maybeBuyerParticipantInfoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeBuyerParticipantInfo() {
    // Resets the case and drops the stored reference, so the old UserInfo is no longer reachable
    // from this message.
    maybeBuyerParticipantInfoCase_ = MaybeBuyerParticipantInfoOneofCase.None;
    maybeBuyerParticipantInfo_ = null;
  }

  private object maybeSellerParticipantInfo_;
  /// <summary>Enum of possible cases for the "maybe_seller_participant_info" oneof.</summary>
  public enum MaybeSellerParticipantInfoOneofCase {
    None = 0,
    /// <summary>
    /// The set case equals the field number, 6.
    /// </summary>
    SellerParticipantInfo = 6,
  }
  private MaybeSellerParticipantInfoOneofCase maybeSellerParticipantInfoCase_ = MaybeSellerParticipantInfoOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeSellerParticipantInfoOneofCase MaybeSellerParticipantInfoCase {
    get { return maybeSellerParticipantInfoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeSellerParticipantInfo() {
    maybeSellerParticipantInfoCase_ = MaybeSellerParticipantInfoOneofCase.None;
    maybeSellerParticipantInfo_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as PrivateDealSummary);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PrivateDealSummary other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(PrivateDealKey, other.PrivateDealKey)) return false;
    if (ClientOrderId != other.ClientOrderId) return false;
    if (Bid != other.Bid) return false;
    // The getters return null when a oneof is unset, so two summaries that both lack buyer info
    // compare equal here.
    if (!object.Equals(BuyerParticipantInfo, other.BuyerParticipantInfo)) return false;
    if (!object.Equals(SellerParticipantInfo, other.SellerParticipantInfo)) return false;
    if (MaybeBuyerParticipantInfoCase != other.MaybeBuyerParticipantInfoCase) return false;
    if (MaybeSellerParticipantInfoCase != other.MaybeSellerParticipantInfoCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (privateDealKey_ != null) hash ^= PrivateDealKey.GetHashCode();
    if (ClientOrderId != 0L) hash ^= ClientOrderId.GetHashCode();
    if (Bid != false) hash ^= Bid.GetHashCode();
    if (maybeBuyerParticipantInfoCase_ == MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo) hash ^= BuyerParticipantInfo.GetHashCode();
    if (maybeSellerParticipantInfoCase_ == MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo) hash ^= SellerParticipantInfo.GetHashCode();
    // The case values themselves join the hash, so a summary with buyer info contributes 5 on top
    // of that value's own hash.
    hash ^= (int) maybeBuyerParticipantInfoCase_;
    hash ^= (int) maybeSellerParticipantInfoCase_;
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
    if (privateDealKey_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(PrivateDealKey);
    }
    if (ClientOrderId != 0L) {
      output.WriteRawTag(16);
      output.WriteInt64(ClientOrderId);
    }
    if (Bid != false) {
      // Tag 32 is 4<<3|0.
      output.WriteRawTag(32);
      output.WriteBool(Bid);
    }
    if (maybeBuyerParticipantInfoCase_ == MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo) {
      // Tag 42 is 5<<3|2, a length-delimited UserInfo.
      output.WriteRawTag(42);
      output.WriteMessage(BuyerParticipantInfo);
    }
    if (maybeSellerParticipantInfoCase_ == MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo) {
      // Tag 50 is 6<<3|2.
      output.WriteRawTag(50);
      output.WriteMessage(SellerParticipantInfo);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (privateDealKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateDealKey);
    }
    if (ClientOrderId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientOrderId);
    }
    if (Bid != false) {
      // A bool is one tag byte plus one value byte, so a set Bid always adds exactly 2.
      size += 1 + 1;
    }
    if (maybeBuyerParticipantInfoCase_ == MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BuyerParticipantInfo);
    }
    if (maybeSellerParticipantInfoCase_ == MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SellerParticipantInfo);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PrivateDealSummary other) {
    if (other == null) {
      return;
    }
    if (other.privateDealKey_ != null) {
      if (privateDealKey_ == null) {
        PrivateDealKey = new global::Com.Vellanex.Welsalio.Proto.PrivateDealKey();
      }
      PrivateDealKey.MergeFrom(other.PrivateDealKey);
    }
    if (other.ClientOrderId != 0L) {
      ClientOrderId = other.ClientOrderId;
    }
    if (other.Bid != false) {
      Bid = other.Bid;
    }
    // When the source has buyer info it is merged into this one, which is created first if absent;
    // when the source has none, the existing value is kept.
    switch (other.MaybeBuyerParticipantInfoCase) {
      case MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo:
        if (BuyerParticipantInfo == null) {
          BuyerParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
        }
        BuyerParticipantInfo.MergeFrom(other.BuyerParticipantInfo);
        break;
    }

    switch (other.MaybeSellerParticipantInfoCase) {
      case MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo:
        if (SellerParticipantInfo == null) {
          SellerParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
        }
        SellerParticipantInfo.MergeFrom(other.SellerParticipantInfo);
        break;
    }

    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    // Only tags 10, 16, 32, 42 and 50 have cases, so a field 3 arriving on the wire (tag 24) goes
    // to the unknown field set.
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          if (privateDealKey_ == null) {
            PrivateDealKey = new global::Com.Vellanex.Welsalio.Proto.PrivateDealKey();
          }
          input.ReadMessage(PrivateDealKey);
          break;
        }
        case 16: {
          ClientOrderId = input.ReadInt64();
          break;
        }
        case 32: {
          Bid = input.ReadBool();
          break;
        }
        case 42: {
          // Reading builds a fresh UserInfo, seeded from any existing value so that repeated
          // occurrences merge, then assigns it through the setter, which marks the case; callers
          // holding the old instance do not see the new data.
          global::Com.Vellanex.Welsalio.Proto.UserInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
          if (maybeBuyerParticipantInfoCase_ == MaybeBuyerParticipantInfoOneofCase.BuyerParticipantInfo) {
            subBuilder.MergeFrom(BuyerParticipantInfo);
          }
          input.ReadMessage(subBuilder);
          BuyerParticipantInfo = subBuilder;
          break;
        }
        case 50: {
          // Same merge-then-replace steps for the seller oneof under tag 50.
          global::Com.Vellanex.Welsalio.Proto.UserInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
          if (maybeSellerParticipantInfoCase_ == MaybeSellerParticipantInfoOneofCase.SellerParticipantInfo) {
            subBuilder.MergeFrom(SellerParticipantInfo);
          }
          input.ReadMessage(subBuilder);
          SellerParticipantInfo = subBuilder;
          break;
        }
      }
    }
  }

}
#endregion

}
#endregion Designer generated code
