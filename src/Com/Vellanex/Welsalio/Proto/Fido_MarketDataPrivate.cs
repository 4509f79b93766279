/*
 * Defines three protobuf message classes for private deal data. PrivateDeal holds a summary,
 * public info, buyer and seller sides, and an optional off-exchange block kept in a oneof.
 * PrivateDealSide holds participant, broker and clearing info, and OffExchangeDealInfo holds a
 * grouping plus two strings. Each class writes itself with WriteTo, and CalculateSize must predict
 * that exact byte count. Each reads itself with MergeFrom(CodedInputStream), dispatching on the
 * wire tag, and merges another instance field by field with MergeFrom(other). Unrecognized fields
 * are kept in _unknownFields so they survive a parse and re-serialize round trip.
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
/// Object containing all data about a Private Deal.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class PrivateDeal : pb::IMessage<PrivateDeal>
{
  /// <summary>
  /// Shared parser whose factory creates a fresh PrivateDeal for every parse, so parsed messages
  /// never share state.
  /// </summary>
  private static readonly pb::MessageParser<PrivateDeal> _parser = new pb::MessageParser<PrivateDeal>(() => new PrivateDeal());
  /// <summary>
  /// Holds fields read from the wire whose tags this class does not know; it stays null until the
  /// first such field arrives.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PrivateDeal> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up the descriptor by position in the file's message list, so the index must track the
    // order of messages in the schema.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[29]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDeal() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDeal(PrivateDeal other) : this() {
    // Deep copy: each sub-message is cloned rather than shared, and a null source field stays
    // null, so the copy can be mutated independently.
    privateDealSummary_ = other.privateDealSummary_ != null ? other.privateDealSummary_.Clone() : null;
    publicInfo_ = other.publicInfo_ != null ? other.publicInfo_.Clone() : null;
    buyerSide_ = other.buyerSide_ != null ? other.buyerSide_.Clone() : null;
    sellerSide_ = other.sellerSide_ != null ? other.sellerSide_.Clone() : null;
    // Goes through the OffExchange setter so the oneof case is set along with the value; an unset
    // oneof leaves the new instance at None.
    switch (other.MaybeOffExchangeCase) {
      case MaybeOffExchangeOneofCase.OffExchange:
        OffExchange = other.OffExchange.Clone();
        break;
    }

    // Unknown fields are copied too, so the clone serializes to the same bytes as the source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDeal Clone() {
    return new PrivateDeal(this);
  }

  /// <summary>Field number for the "private_deal_summary" field.</summary>
  public const int PrivateDealSummaryFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary privateDealSummary_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary PrivateDealSummary {
    get { return privateDealSummary_; }
    // Accepts null, which marks the field absent; WriteTo then omits it and Equals treats it as
    // unset.
    set {
      privateDealSummary_ = value;
    }
  }

  /// <summary>Field number for the "public_info" field.</summary>
  public const int PublicInfoFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.PublicDealInfo publicInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.PublicDealInfo PublicInfo {
    get { return publicInfo_; }
    set {
      publicInfo_ = value;
    }
  }

  /// <summary>Field number for the "buyer_side" field.</summary>
  public const int BuyerSideFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.PrivateDealSide buyerSide_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.PrivateDealSide BuyerSide {
    get { return buyerSide_; }
    set {
      buyerSide_ = value;
    }
  }

  /// <summary>Field number for the "seller_side" field.</summary>
  public const int SellerSideFieldNumber = 4;
  private global::Com.Vellanex.Welsalio.Proto.PrivateDealSide sellerSide_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.PrivateDealSide SellerSide {
    get { return sellerSide_; }
    set {
      sellerSide_ = value;
    }
  }

  /// <summary>Field number for the "off_exchange" field.</summary>
  public const int OffExchangeFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo OffExchange {
    // Returns null whenever the case is not OffExchange, so code must check MaybeOffExchangeCase
    // or test for null rather than assume a value.
    get { return maybeOffExchangeCase_ == MaybeOffExchangeOneofCase.OffExchange ? (global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo) maybeOffExchange_ : null; }
    set {
      maybeOffExchange_ = value;
      // Assigning null clears the oneof, which returns the case to None; any non-null value
      // selects OffExchange.
      maybeOffExchangeCase_ = value == null ? MaybeOffExchangeOneofCase.None : MaybeOffExchangeOneofCase.OffExchange;
    }
  }

  /// <summary>
  /// Storage for whichever oneof member is set; maybeOffExchangeCase_ says how to interpret it, and
  /// the two must always be updated together.
  /// </summary>
  private object maybeOffExchange_;
  /// <summary>Enum of possible cases for the "maybe_off_exchange" oneof.</summary>
  public enum MaybeOffExchangeOneofCase {
    None = 0,
    /// <summary>
    /// Each case value equals its member's field number, so OffExchange = 5 matches
    /// OffExchangeFieldNumber.
    /// </summary>
    OffExchange = 5,
  }
  private MaybeOffExchangeOneofCase maybeOffExchangeCase_ = MaybeOffExchangeOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeOffExchangeOneofCase MaybeOffExchangeCase {
    get { return maybeOffExchangeCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeOffExchange() {
    // Resets both the case and the stored object, leaving no stale reference behind.
    maybeOffExchangeCase_ = MaybeOffExchangeOneofCase.None;
    maybeOffExchange_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as-cast yields null for any non-PrivateDeal argument, which the typed overload turns
    // into false.
    return Equals(other as PrivateDeal);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PrivateDeal other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals returns true when both sides are null and otherwise defers to the
    // sub-message's value-based Equals, so equality is structural, not by reference.
    if (!object.Equals(PrivateDealSummary, other.PrivateDealSummary)) return false;
    if (!object.Equals(PublicInfo, other.PublicInfo)) return false;
    if (!object.Equals(BuyerSide, other.BuyerSide)) return false;
    if (!object.Equals(SellerSide, other.SellerSide)) return false;
    if (!object.Equals(OffExchange, other.OffExchange)) return false;
    // Compares the oneof state itself in addition to the member value read through the getter.
    if (MaybeOffExchangeCase != other.MaybeOffExchangeCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // XORs the hashes of the set fields onto a seed of 1. For an empty message, 1 ^ 0 (case None)
    // gives 1, with unset fields contributing nothing, consistent with Equals.
    int hash = 1;
    if (privateDealSummary_ != null) hash ^= PrivateDealSummary.GetHashCode();
    if (publicInfo_ != null) hash ^= PublicInfo.GetHashCode();
    if (buyerSide_ != null) hash ^= BuyerSide.GetHashCode();
    if (sellerSide_ != null) hash ^= SellerSide.GetHashCode();
    if (maybeOffExchangeCase_ == MaybeOffExchangeOneofCase.OffExchange) hash ^= OffExchange.GetHashCode();
    // Mixes in the case number, so a set oneof contributes 5 on top of the member's own hash.
    hash ^= (int) maybeOffExchangeCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces JSON-style text meant for logs and debugging, not as a wire format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (privateDealSummary_ != null) {
      // Tag 10 is (field 1 << 3) | wire type 2, marking a length-delimited embedded message; the
      // same rule gives 18, 26 and 34 for fields 2 to 4.
      output.WriteRawTag(10);
      output.WriteMessage(PrivateDealSummary);
    }
    if (publicInfo_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(PublicInfo);
    }
    if (buyerSide_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(BuyerSide);
    }
    if (sellerSide_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(SellerSide);
    }
    if (maybeOffExchangeCase_ == MaybeOffExchangeOneofCase.OffExchange) {
      // Tag 42 is (5 << 3) | 2; the member is written only while the case is OffExchange.
      output.WriteRawTag(42);
      output.WriteMessage(OffExchange);
    }
    if (_unknownFields != null) {
      // Re-emits preserved unknown fields after the known ones, so data from newer schemas is
      // passed through.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (privateDealSummary_ != null) {
      // The 1 is the tag byte: fields 1 to 15 encode their tag in one varint byte.
      // ComputeMessageSize adds the length prefix to the sub-message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateDealSummary);
    }
    if (publicInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PublicInfo);
    }
    if (buyerSide_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BuyerSide);
    }
    if (sellerSide_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SellerSide);
    }
    if (maybeOffExchangeCase_ == MaybeOffExchangeOneofCase.OffExchange) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OffExchange);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PrivateDeal other) {
    if (other == null) {
      return;
    }
    if (other.privateDealSummary_ != null) {
      if (privateDealSummary_ == null) {
        // Creates an empty target only when none exists, so existing sub-fields not present in
        // other are kept.
        PrivateDealSummary = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary();
      }
      PrivateDealSummary.MergeFrom(other.PrivateDealSummary);
    }
    if (other.publicInfo_ != null) {
      if (publicInfo_ == null) {
        PublicInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealInfo();
      }
      PublicInfo.MergeFrom(other.PublicInfo);
    }
    if (other.buyerSide_ != null) {
      if (buyerSide_ == null) {
        BuyerSide = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSide();
      }
      BuyerSide.MergeFrom(other.BuyerSide);
    }
    if (other.sellerSide_ != null) {
      if (sellerSide_ == null) {
        SellerSide = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSide();
      }
      SellerSide.MergeFrom(other.SellerSide);
    }
    // Touches the oneof only when other has OffExchange set; otherwise this instance's oneof state
    // is left unchanged.
    switch (other.MaybeOffExchangeCase) {
      case MaybeOffExchangeOneofCase.OffExchange:
        if (OffExchange == null) {
          OffExchange = new global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo();
        }
        OffExchange.MergeFrom(other.OffExchange);
        break;
    }

    // Combines unknown fields from both messages instead of keeping only one set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any unrecognized tag is stored whole rather than skipped, keeping it for WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            if (privateDealSummary_ == null) {
              PrivateDealSummary = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary();
            }
            // ReadMessage reads the length-prefixed bytes and merges them into the existing
            // instance, so a repeated field 1 accumulates instead of replacing.
            input.ReadMessage(PrivateDealSummary);
            break;
          }
          case 18: {
            if (publicInfo_ == null) {
              PublicInfo = new global::Com.Vellanex.Welsalio.Proto.PublicDealInfo();
            }
            input.ReadMessage(PublicInfo);
            break;
          }
          case 26: {
            if (buyerSide_ == null) {
              BuyerSide = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSide();
            }
            input.ReadMessage(BuyerSide);
            break;
          }
          case 34: {
            if (sellerSide_ == null) {
              SellerSide = new global::Com.Vellanex.Welsalio.Proto.PrivateDealSide();
            }
            input.ReadMessage(SellerSide);
            break;
          }
          case 42: {
            // Builds a new instance, seeds it with the current oneof value if one is set, then
            // reads into it. A repeated field 5 therefore merges while the previously held object
            // itself is left unmodified.
            global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo();
            if (maybeOffExchangeCase_ == MaybeOffExchangeOneofCase.OffExchange) {
              subBuilder.MergeFrom(OffExchange);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter also switches the case to OffExchange.
            OffExchange = subBuilder;
            break;
          }
        }
    }
  }

}

/// <summary>
/// Object containing all data about the buyer or seller side of a private deal;
/// including the firm, broker, and clearing information.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class PrivateDealSide : pb::IMessage<PrivateDealSide>
{
  /// <summary>
  /// Parser factory that creates a new PrivateDealSide for each parse.
  /// </summary>
  private static readonly pb::MessageParser<PrivateDealSide> _parser = new pb::MessageParser<PrivateDealSide>(() => new PrivateDealSide());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PrivateDealSide> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Descriptor lookup by position 30 in the same file's message list; it must follow schema
    // order.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[30]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSide() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSide(PrivateDealSide other) : this() {
    // Each of the three sub-messages is cloned when present and left null when absent, so the copy
    // shares no mutable state with the source.
    participantInfo_ = other.participantInfo_ != null ? other.participantInfo_.Clone() : null;
    brokerInfo_ = other.brokerInfo_ != null ? other.brokerInfo_.Clone() : null;
    clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateDealSide Clone() {
    return new PrivateDealSide(this);
  }

  /// <summary>Field number for the "participant_info" field.</summary>
  public const int ParticipantInfoFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.UserInfo participantInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo ParticipantInfo {
    get { return participantInfo_; }
    set {
      participantInfo_ = value;
    }
  }

  /// <summary>Field number for the "broker_info" field.</summary>
  public const int BrokerInfoFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.UserInfo brokerInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo BrokerInfo {
    get { return brokerInfo_; }
    set {
      brokerInfo_ = value;
    }
  }

  /// <summary>Field number for the "clearing_info" field.</summary>
  public const int ClearingInfoFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.ClearingInfo clearingInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.ClearingInfo ClearingInfo {
    get { return clearingInfo_; }
    set {
      clearingInfo_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as PrivateDealSide);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PrivateDealSide other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Value comparison of each sub-message, with null on both sides counting as equal.
    if (!object.Equals(ParticipantInfo, other.ParticipantInfo)) return false;
    if (!object.Equals(BrokerInfo, other.BrokerInfo)) return false;
    if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // XORs the hashes of the present sub-messages onto a seed of 1; an empty side hashes to 1.
    int hash = 1;
    if (participantInfo_ != null) hash ^= ParticipantInfo.GetHashCode();
    if (brokerInfo_ != null) hash ^= BrokerInfo.GetHashCode();
    if (clearingInfo_ != null) hash ^= ClearingInfo.GetHashCode();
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
    if (participantInfo_ != null) {
      // Tags 10, 18 and 26 are fields 1 to 3 with wire type 2 (length-delimited message), written
      // only when the field is non-null.
      output.WriteRawTag(10);
      output.WriteMessage(ParticipantInfo);
    }
    if (brokerInfo_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(BrokerInfo);
    }
    if (clearingInfo_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(ClearingInfo);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (participantInfo_ != null) {
      // One tag byte plus the length-prefixed message size, mirroring what WriteTo emits.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ParticipantInfo);
    }
    if (brokerInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BrokerInfo);
    }
    if (clearingInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PrivateDealSide other) {
    if (other == null) {
      return;
    }
    if (other.participantInfo_ != null) {
      if (participantInfo_ == null) {
        ParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
      }
      ParticipantInfo.MergeFrom(other.ParticipantInfo);
    }
    if (other.brokerInfo_ != null) {
      if (brokerInfo_ == null) {
        BrokerInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
      }
      BrokerInfo.MergeFrom(other.BrokerInfo);
    }
    if (other.clearingInfo_ != null) {
      if (clearingInfo_ == null) {
        ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
      }
      ClearingInfo.MergeFrom(other.ClearingInfo);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Parse loop; end of input gives tag 0 and stops it.
    while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Preserves unknown tags for re-serialization.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            if (participantInfo_ == null) {
              ParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
            }
            // Merges into the existing ParticipantInfo, so repeated occurrences combine rather
            // than replace.
            input.ReadMessage(ParticipantInfo);
            break;
          }
          case 18: {
            if (brokerInfo_ == null) {
              BrokerInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
            }
            input.ReadMessage(BrokerInfo);
            break;
          }
          case 26: {
            if (clearingInfo_ == null) {
              ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
            }
            input.ReadMessage(ClearingInfo);
            break;
          }
        }
    }
  }

}

/// <summary>
/// Object containing parameters for an off exchange deal.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class OffExchangeDealInfo : pb::IMessage<OffExchangeDealInfo>
{
  private static readonly pb::MessageParser<OffExchangeDealInfo> _parser = new pb::MessageParser<OffExchangeDealInfo>(() => new OffExchangeDealInfo());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<OffExchangeDealInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Descriptor lookup by position 31 in the file's message list.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[31]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public OffExchangeDealInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public OffExchangeDealInfo(OffExchangeDealInfo other) : this() {
    grouping_ = other.grouping_ != null ? other.grouping_.Clone() : null;
    // Strings are immutable in .NET, so sharing the reference still yields an independent copy.
    contact_ = other.contact_;
    transactionDetails_ = other.transactionDetails_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public OffExchangeDealInfo Clone() {
    return new OffExchangeDealInfo(this);
  }

  /// <summary>Field number for the "grouping" field.</summary>
  public const int GroupingFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping grouping_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping Grouping {
    get { return grouping_; }
    set {
      grouping_ = value;
    }
  }

  /// <summary>Field number for the "contact" field.</summary>
  public const int ContactFieldNumber = 2;
  /// <summary>
  /// Defaults to the empty string and cannot become null, because the setter rejects null.
  /// </summary>
  private string contact_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Contact {
    get { return contact_; }
    set {
      // CheckNotNull throws ArgumentNullException for null. To clear the field, assign "" instead.
      contact_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "transaction_details" field.</summary>
  public const int TransactionDetailsFieldNumber = 3;
  private string transactionDetails_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string TransactionDetails {
    get { return transactionDetails_; }
    set {
      transactionDetails_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as OffExchangeDealInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(OffExchangeDealInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(Grouping, other.Grouping)) return false;
    // The != operator on strings is an ordinal value comparison, so casing differences make
    // messages unequal.
    if (Contact != other.Contact) return false;
    if (TransactionDetails != other.TransactionDetails) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (grouping_ != null) hash ^= Grouping.GetHashCode();
    // Empty strings are skipped, matching WriteTo, which treats "" as unset.
    if (Contact.Length != 0) hash ^= Contact.GetHashCode();
    if (TransactionDetails.Length != 0) hash ^= TransactionDetails.GetHashCode();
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
    if (grouping_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(Grouping);
    }
    // An empty string is not written, so after a round trip "" and never-set are
    // indistinguishable.
    if (Contact.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Contact);
    }
    if (TransactionDetails.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(TransactionDetails);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (grouping_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Grouping);
    }
    if (Contact.Length != 0) {
      // ComputeStringSize covers the length prefix plus the UTF-8 byte count. For "ab" that is 1 +
      // 2 = 3, giving 4 with the tag byte.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Contact);
    }
    if (TransactionDetails.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TransactionDetails);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(OffExchangeDealInfo other) {
    if (other == null) {
      return;
    }
    if (other.grouping_ != null) {
      if (grouping_ == null) {
        Grouping = new global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping();
      }
      Grouping.MergeFrom(other.Grouping);
    }
    // Only non-empty strings overwrite. If this Contact is "a" and other's is "", the result stays
    // "a", so merge cannot clear a string.
    if (other.Contact.Length != 0) {
      Contact = other.Contact;
    }
    if (other.TransactionDetails.Length != 0) {
      TransactionDetails = other.TransactionDetails;
    }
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
          case 10: {
            if (grouping_ == null) {
              Grouping = new global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping();
            }
            input.ReadMessage(Grouping);
            break;
          }
          case 18: {
            // Each occurrence replaces the previous value, so the last field 2 in the input wins,
            // unlike message fields, which merge.
            Contact = input.ReadString();
            break;
          }
          case 26: {
            // Same last-one-wins rule for field 3; the setter's null check holds because
            // ReadString returns a string rather than null.
            TransactionDetails = input.ReadString();
            break;
          }
        }
    }
  }

}

#endregion

}

#endregion Designer generated code
