/*
 * Three protobuf message types with hand-readable wire serialization. MarketTypeAccessElement
 * pairs two int ids with a nested MarketTypeAccessFlags message of eight bool flags, and
 * OrderEntryConfigurationRequest carries a single nested MarketKey. Every type writes a field only
 * when it differs from its default (0, false or null), so default values never reach the wire and
 * a reader cannot tell an explicit default from a missing field. Parsing loops over tags, fills
 * known fields and keeps the rest in _unknownFields, which are written back after the known fields
 * so data from newer schemas survives a round trip. Merging copies only non-default values and
 * merges nested messages into the existing instance, creating it on demand.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

#region Messages
/// <summary>
/// Holds a company id (field 1), a market type id (field 2) and an optional flags message (field
/// 3). A null Flags means the field is absent: it is then not written, not counted in the size and
/// not mixed into the hash.
/// </summary>
public sealed class MarketTypeAccessElement : pb::IMessage<MarketTypeAccessElement>, pb::IBufferMessage {
  /// <summary>
  /// One shared parser for the type; its factory creates a fresh empty instance for every parse, so
  /// parsed messages never share state.
  /// </summary>
  private static readonly pb::MessageParser<MarketTypeAccessElement> _parser = new pb::MessageParser<MarketTypeAccessElement>(() => new MarketTypeAccessElement());
  /// <summary>
  /// Collects every field that InternalMergeFrom has no case for, so that re-serializing this
  /// message keeps them; it stays null until the first such field is read.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<MarketTypeAccessElement> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 23 is this message's position in the reflection descriptor's message list, so it must
    // stay in step with the schema's message order or reflection and JSON formatting would
    // describe the wrong type.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[23]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessElement() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessElement(MarketTypeAccessElement other) : this() {
    // The ints are copied by value, while the flags message and unknown field set are cloned, so
    // changing the copy's Flags afterwards does not touch the original.
    companyId_ = other.companyId_;
    marketTypeId_ = other.marketTypeId_;
    flags_ = other.flags_ != null ? other.flags_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessElement Clone() {
    // Returns a deep copy built by the copy constructor.
    return new MarketTypeAccessElement(this);
  }

  /// <summary>Field number for the "CompanyId" field.</summary>
  public const int CompanyIdFieldNumber = 1;
  /// <summary>
  /// Zero is the default; a zero CompanyId is never written, so after a round trip it reads back as
  /// zero whether or not it was ever set.
  /// </summary>
  private int companyId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CompanyId {
    get { return companyId_; }
    set {
      companyId_ = value;
    }
  }

  /// <summary>Field number for the "MarketTypeId" field.</summary>
  public const int MarketTypeIdFieldNumber = 2;
  private int marketTypeId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int MarketTypeId {
    get { return marketTypeId_; }
    set {
      marketTypeId_ = value;
    }
  }

  /// <summary>Field number for the "Flags" field.</summary>
  public const int FlagsFieldNumber = 3;
  /// <summary>
  /// Null means absent; the setter accepts null, which removes field 3 from the output.
  /// </summary>
  private global::EvdaTia.MarketTypeAccessFlags flags_;
  /// <summary>
  ///* This maps to an Ice.Contracts.MarketTypeAccess row (thus enabling us to
  /// map the MarketTypeAccess pair to an access flags).
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::EvdaTia.MarketTypeAccessFlags Flags {
    get { return flags_; }
    set {
      flags_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // The as-cast yields null for any other type, and the typed Equals returns false on null.
    return Equals(other as MarketTypeAccessElement);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(MarketTypeAccessElement other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares every known field and then the unknown fields, so two messages that differ only in
    // unrecognized data are unequal. object.Equals treats two null Flags as equal and one null as
    // unequal, and otherwise compares the flags by value.
    if (CompanyId != other.CompanyId) return false;
    if (MarketTypeId != other.MarketTypeId) return false;
    if (!object.Equals(Flags, other.Flags)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each field that is not at its default, skipping the same
    // fields that serialization skips, so messages that Equals calls equal get the same hash.
    int hash = 1;
    if (CompanyId != 0) hash ^= CompanyId.GetHashCode();
    if (MarketTypeId != 0) hash ^= MarketTypeId.GetHashCode();
    if (flags_ != null) hash ^= Flags.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage calls back into InternalWriteTo below through the IBufferMessage interface.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Each tag is the field number shifted left three bits, ORed with the wire type: 8 is field 1
    // as varint, 16 is field 2 as varint and 26 is field 3 as length-delimited (3 << 3 | 2). Known
    // fields go out in ascending number, and unknown fields go last.
    if (CompanyId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(CompanyId);
    }
    if (MarketTypeId != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(MarketTypeId);
    }
    if (flags_ != null) {
      output.WriteRawTag(26);
      // WriteMessage puts the nested message's byte length before its body, which is why
      // CalculateSize uses ComputeMessageSize for it.
      output.WriteMessage(Flags);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must add up exactly the bytes that InternalWriteTo emits, so any change to one must be
    // mirrored in the other. Each field costs one tag byte plus its payload; for example,
    // CompanyId 300 needs a two-byte varint and adds 3, and a negative int32 is sign-extended to a
    // ten-byte varint and adds 11.
    int size = 0;
    if (CompanyId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CompanyId);
    }
    if (MarketTypeId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MarketTypeId);
    }
    if (flags_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Flags);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(MarketTypeAccessElement other) {
    // Merging from null leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Only non-zero values overwrite, so a merge cannot reset a field to zero: merging CompanyId 0
    // into a message holding 7 leaves 7.
    if (other.CompanyId != 0) {
      CompanyId = other.CompanyId;
    }
    if (other.MarketTypeId != 0) {
      MarketTypeId = other.MarketTypeId;
    }
    // The flags are merged into the existing instance, which is created empty if absent, instead
    // of being replaced. Because MarketTypeAccessFlags.MergeFrom copies only true values, every
    // flag that is true on either side ends up true.
    if (other.flags_ != null) {
      if (flags_ == null) {
        Flags = new global::EvdaTia.MarketTypeAccessFlags();
      }
      Flags.MergeFrom(other.Flags);
    }
    // Appends the other message's unknown fields to this one's.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // Reads tags until ReadTag returns 0, which marks the end of this message's input. If a scalar
    // field appears more than once, the last value read wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag without a case, including a known field number sent with a different wire
          // type, is consumed whole and stored so that it is written back out later.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          CompanyId = input.ReadInt32();
          break;
        }
        case 16: {
          MarketTypeId = input.ReadInt32();
          break;
        }
        case 26: {
          // A repeated field 3 on the wire is merged into the same Flags instance rather than
          // replacing it, which matches MergeFrom(MarketTypeAccessElement).
          if (flags_ == null) {
            Flags = new global::EvdaTia.MarketTypeAccessFlags();
          }
          input.ReadMessage(Flags);
          break;
        }
      }
    }
  }
}

  /// <summary>
  ///* This maps to an Ice.Contracts.MarketTypeAccess row (thus enabling us to
  /// map the MarketTypeAccess pair to an access flags).
  /// </summary>
public sealed class MarketTypeAccessFlags : pb::IMessage<MarketTypeAccessFlags>, pb::IBufferMessage {
  /// <summary>
  /// Eight bool flags stored as fields 1 through 8, all defaulting to false; the parser builds a
  /// fresh instance per parse.
  /// </summary>
  private static readonly pb::MessageParser<MarketTypeAccessFlags> _parser = new pb::MessageParser<MarketTypeAccessFlags>(() => new MarketTypeAccessFlags());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<MarketTypeAccessFlags> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 24 must match this message's position in the reflection descriptor's message list.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[24]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessFlags() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessFlags(MarketTypeAccessFlags other) : this() {
    // All eight flags are plain bool copies; only the unknown field set needs a clone.
    canTrade_ = other.canTrade_;
    canView_ = other.canView_;
    allowObo_ = other.allowObo_;
    canSeeFuturesPublicData_ = other.canSeeFuturesPublicData_;
    canSeeNonFuturesPublicData_ = other.canSeeNonFuturesPublicData_;
    reserved1_ = other.reserved1_;
    allowSelfBlock_ = other.allowSelfBlock_;
    canTradeOffExchange_ = other.canTradeOffExchange_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MarketTypeAccessFlags Clone() {
    return new MarketTypeAccessFlags(this);
  }

  /// <summary>Field number for the "CanTrade" field.</summary>
  public const int CanTradeFieldNumber = 1;
  private bool canTrade_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool CanTrade {
    get { return canTrade_; }
    set {
      canTrade_ = value;
    }
  }

  /// <summary>Field number for the "CanView" field.</summary>
  public const int CanViewFieldNumber = 2;
  private bool canView_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool CanView {
    get { return canView_; }
    set {
      canView_ = value;
    }
  }

  /// <summary>Field number for the "AllowOBO" field.</summary>
  public const int AllowOboFieldNumber = 3;
  private bool allowObo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool AllowObo {
    get { return allowObo_; }
    set {
      allowObo_ = value;
    }
  }

  /// <summary>Field number for the "CanSeeFuturesPublicData" field.</summary>
  public const int CanSeeFuturesPublicDataFieldNumber = 4;
  private bool canSeeFuturesPublicData_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool CanSeeFuturesPublicData {
    get { return canSeeFuturesPublicData_; }
    set {
      canSeeFuturesPublicData_ = value;
    }
  }

  /// <summary>Field number for the "CanSeeNonFuturesPublicData" field.</summary>
  public const int CanSeeNonFuturesPublicDataFieldNumber = 5;
  private bool canSeeNonFuturesPublicData_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool CanSeeNonFuturesPublicData {
    get { return canSeeNonFuturesPublicData_; }
    set {
      canSeeNonFuturesPublicData_ = value;
    }
  }

  /// <summary>Field number for the "Reserved1" field.</summary>
  public const int Reserved1FieldNumber = 6;
  /// <summary>
  /// Reserved1 occupies field 6 and is serialized, compared, hashed and merged exactly like the
  /// other flags.
  /// </summary>
  private bool reserved1_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reserved1 {
    get { return reserved1_; }
    set {
      reserved1_ = value;
    }
  }

  /// <summary>Field number for the "AllowSelfBlock" field.</summary>
  public const int AllowSelfBlockFieldNumber = 7;
  private bool allowSelfBlock_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool AllowSelfBlock {
    get { return allowSelfBlock_; }
    set {
      allowSelfBlock_ = value;
    }
  }

  /// <summary>Field number for the "CanTradeOffExchange" field.</summary>
  public const int CanTradeOffExchangeFieldNumber = 8;
  private bool canTradeOffExchange_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool CanTradeOffExchange {
    get { return canTradeOffExchange_; }
    set {
      canTradeOffExchange_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MarketTypeAccessFlags);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(MarketTypeAccessFlags other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // All eight flags are compared one by one, followed by the unknown fields.
    if (CanTrade != other.CanTrade) return false;
    if (CanView != other.CanView) return false;
    if (AllowObo != other.AllowObo) return false;
    if (CanSeeFuturesPublicData != other.CanSeeFuturesPublicData) return false;
    if (CanSeeNonFuturesPublicData != other.CanSeeNonFuturesPublicData) return false;
    if (Reserved1 != other.Reserved1) return false;
    if (AllowSelfBlock != other.AllowSelfBlock) return false;
    if (CanTradeOffExchange != other.CanTradeOffExchange) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // The hash of true is 1, so each true flag toggles the low bit. With no unknown fields, the
    // result is 1 for an even number of true flags and 0 for an odd number; for example, CanTrade
    // and CanView both true gives 1 ^ 1 ^ 1 = 1. Equals still tells such messages apart.
    int hash = 1;
    if (CanTrade != false) hash ^= CanTrade.GetHashCode();
    if (CanView != false) hash ^= CanView.GetHashCode();
    if (AllowObo != false) hash ^= AllowObo.GetHashCode();
    if (CanSeeFuturesPublicData != false) hash ^= CanSeeFuturesPublicData.GetHashCode();
    if (CanSeeNonFuturesPublicData != false) hash ^= CanSeeNonFuturesPublicData.GetHashCode();
    if (Reserved1 != false) hash ^= Reserved1.GetHashCode();
    if (AllowSelfBlock != false) hash ^= AllowSelfBlock.GetHashCode();
    if (CanTradeOffExchange != false) hash ^= CanTradeOffExchange.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tags 8, 16 and so on up to 64 are fields 1 through 8 with the varint wire type. A true flag
    // is written as the single byte 1, and a false flag is not written at all.
    if (CanTrade != false) {
      output.WriteRawTag(8);
      output.WriteBool(CanTrade);
    }
    if (CanView != false) {
      output.WriteRawTag(16);
      output.WriteBool(CanView);
    }
    if (AllowObo != false) {
      output.WriteRawTag(24);
      output.WriteBool(AllowObo);
    }
    if (CanSeeFuturesPublicData != false) {
      output.WriteRawTag(32);
      output.WriteBool(CanSeeFuturesPublicData);
    }
    if (CanSeeNonFuturesPublicData != false) {
      output.WriteRawTag(40);
      output.WriteBool(CanSeeNonFuturesPublicData);
    }
    if (Reserved1 != false) {
      output.WriteRawTag(48);
      output.WriteBool(Reserved1);
    }
    if (AllowSelfBlock != false) {
      output.WriteRawTag(56);
      output.WriteBool(AllowSelfBlock);
    }
    if (CanTradeOffExchange != false) {
      output.WriteRawTag(64);
      output.WriteBool(CanTradeOffExchange);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Every true flag costs exactly two bytes, one tag byte (each tag here is below 128) and one
    // value byte. With all eight flags true the message is 16 bytes plus any unknown fields.
    int size = 0;
    if (CanTrade != false) {
      size += 1 + 1;
    }
    if (CanView != false) {
      size += 1 + 1;
    }
    if (AllowObo != false) {
      size += 1 + 1;
    }
    if (CanSeeFuturesPublicData != false) {
      size += 1 + 1;
    }
    if (CanSeeNonFuturesPublicData != false) {
      size += 1 + 1;
    }
    if (Reserved1 != false) {
      size += 1 + 1;
    }
    if (AllowSelfBlock != false) {
      size += 1 + 1;
    }
    if (CanTradeOffExchange != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(MarketTypeAccessFlags other) {
    if (other == null) {
      return;
    }
    // Only true values are copied, so the merge works as a per-flag OR: merging CanTrade false
    // into a message holding true keeps true, and no merge can clear a flag.
    if (other.CanTrade != false) {
      CanTrade = other.CanTrade;
    }
    if (other.CanView != false) {
      CanView = other.CanView;
    }
    if (other.AllowObo != false) {
      AllowObo = other.AllowObo;
    }
    if (other.CanSeeFuturesPublicData != false) {
      CanSeeFuturesPublicData = other.CanSeeFuturesPublicData;
    }
    if (other.CanSeeNonFuturesPublicData != false) {
      CanSeeNonFuturesPublicData = other.CanSeeNonFuturesPublicData;
    }
    if (other.Reserved1 != false) {
      Reserved1 = other.Reserved1;
    }
    if (other.AllowSelfBlock != false) {
      AllowSelfBlock = other.AllowSelfBlock;
    }
    if (other.CanTradeOffExchange != false) {
      CanTradeOffExchange = other.CanTradeOffExchange;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // Unlike MergeFrom(MarketTypeAccessFlags), parsing assigns whatever value is read. A flag sent
    // explicitly as false after an earlier true therefore ends up false, with the last occurrence
    // winning.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          CanTrade = input.ReadBool();
          break;
        }
        case 16: {
          CanView = input.ReadBool();
          break;
        }
        case 24: {
          AllowObo = input.ReadBool();
          break;
        }
        case 32: {
          CanSeeFuturesPublicData = input.ReadBool();
          break;
        }
        case 40: {
          CanSeeNonFuturesPublicData = input.ReadBool();
          break;
        }
        case 48: {
          Reserved1 = input.ReadBool();
          break;
        }
        case 56: {
          AllowSelfBlock = input.ReadBool();
          break;
        }
        case 64: {
          CanTradeOffExchange = input.ReadBool();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Carries one optional nested MarketKey as field 2. The type declares no field 1.
/// </summary>
public sealed class OrderEntryConfigurationRequest : pb::IMessage<OrderEntryConfigurationRequest>, pb::IBufferMessage {
  private static readonly pb::MessageParser<OrderEntryConfigurationRequest> _parser = new pb::MessageParser<OrderEntryConfigurationRequest>(() => new OrderEntryConfigurationRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<OrderEntryConfigurationRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 25 must match this message's position in the reflection descriptor's message list.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[25]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public OrderEntryConfigurationRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public OrderEntryConfigurationRequest(OrderEntryConfigurationRequest other) : this() {
    // The MarketKey is cloned so that the copy's key can be changed without affecting the
    // original.
    marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public OrderEntryConfigurationRequest Clone() {
    return new OrderEntryConfigurationRequest(this);
  }

  /// <summary>Field number for the "MarketKey" field.</summary>
  public const int MarketKeyFieldNumber = 2;
  /// <summary>
  /// Null means absent; the setter accepts null, which drops field 2 from the output, the size and
  /// the hash.
  /// </summary>
  private global::EvdaTia.MarketKey marketKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::EvdaTia.MarketKey MarketKey {
    get { return marketKey_; }
    set {
      marketKey_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as OrderEntryConfigurationRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(OrderEntryConfigurationRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(MarketKey, other.MarketKey)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (marketKey_ != null) {
      // Tag 18 is field 2 with the length-delimited wire type (2 << 3 | 2), followed by the key's
      // length and body.
      output.WriteRawTag(18);
      output.WriteMessage(MarketKey);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (marketKey_ != null) {
      // One tag byte plus the nested key's length prefix and body, matching what InternalWriteTo
      // writes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(OrderEntryConfigurationRequest other) {
    if (other == null) {
      return;
    }
    // The other key is merged into this message's key, which is created empty first if absent,
    // rather than replacing it.
    if (other.marketKey_ != null) {
      if (marketKey_ == null) {
        MarketKey = new global::EvdaTia.MarketKey();
      }
      MarketKey.MergeFrom(other.MarketKey);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Only tag 18 has a case here. A field 1 on the wire, of any type, falls to the default
        // branch and is kept as an unknown field, and a second field 2 merges into the same
        // MarketKey.
        case 18: {
          if (marketKey_ == null) {
            MarketKey = new global::EvdaTia.MarketKey();
          }
          input.ReadMessage(MarketKey);
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
