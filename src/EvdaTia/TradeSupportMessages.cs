/*
 * Defines three protobuf message classes for trading support data: a response whose "value" oneof
 * holds at most one of four payloads, a request with an optional SystemIds list, and a response
 * with a repeated list of clearing accounts. Each class writes through InternalWriteTo and reads
 * through InternalMergeFrom; WriteTo and MergeFrom(CodedInputStream) reach them through the
 * library's raw message calls. CalculateSize must count exactly the bytes InternalWriteTo emits,
 * because enclosing messages use it for their length prefix. Fields with unrecognized tags go to
 * _unknownFields, so they survive a parse-and-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
public sealed partial class TradingSupportDataResponse : pb::IMessage<TradingSupportDataResponse>, pb::IBufferMessage {
  /// <summary>
  /// Shared parser whose factory hands it a fresh empty instance, which parsing then fills through
  /// InternalMergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<TradingSupportDataResponse> _parser = new pb::MessageParser<TradingSupportDataResponse>(() => new TradingSupportDataResponse());
  /// <summary>
  /// Holds every field whose tag InternalMergeFrom did not recognize; stays null until one arrives,
  /// and is written back after the known fields.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<TradingSupportDataResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up this message by its position among the message types of the file's reflection
    // descriptor, so that position must match the descriptor's declaration order.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[16]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public TradingSupportDataResponse() {
    // Partial hook: if no partial declaration supplies a body, C# drops this call and construction
    // does nothing further.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public TradingSupportDataResponse(TradingSupportDataResponse other) : this() {
    // Only the active oneof member is cloned, so the copy has the same case; when the case is None
    // no branch runs and value_ stays null.
    switch (other.ValueCase) {
      case ValueOneofCase.ComplianceProfiles:
        ComplianceProfiles = other.ComplianceProfiles.Clone();
        break;
      case ValueOneofCase.StpfIdsList:
        StpfIdsList = other.StpfIdsList.Clone();
        break;
      case ValueOneofCase.ClearingAccounts:
        ClearingAccounts = other.ClearingAccounts.Clone();
        break;
      case ValueOneofCase.CompanyIds:
        CompanyIds = other.CompanyIds.Clone();
        break;
    }

    // Unknown fields are copied too, so the clone writes the same bytes as the source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public TradingSupportDataResponse Clone() {
    return new TradingSupportDataResponse(this);
  }

  /// <summary>Field number for the "ComplianceProfiles" field.</summary>
  public const int ComplianceProfilesFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::EvdaTia.ComplianceProfiles ComplianceProfiles {
    // Returns null whenever another member or none is active, so reading an inactive member is
    // harmless; the cast is valid because the setter below stores only this type under this case.
    get { return valueCase_ == ValueOneofCase.ComplianceProfiles ? (global::EvdaTia.ComplianceProfiles) value_ : null; }
    set {
      // value_ is the one slot shared by all four members, so this assignment discards whichever
      // member was set before.
      value_ = value;
      // A null value resets the case to None. For example, setting StpfIdsList and then
      // ComplianceProfiles leaves ValueCase as ComplianceProfiles, and StpfIdsList then reads as
      // null.
      valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ComplianceProfiles;
    }
  }

  /// <summary>Field number for the "StpfIdsList" field.</summary>
  public const int StpfIdsListFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::EvdaTia.StpfIdsList StpfIdsList {
    // Like ComplianceProfiles, this reads as null unless StpfIdsList is the active case.
    get { return valueCase_ == ValueOneofCase.StpfIdsList ? (global::EvdaTia.StpfIdsList) value_ : null; }
    set {
      // Overwrites the shared slot, so assigning this member clears any other member.
      value_ = value;
      valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.StpfIdsList;
    }
  }

  /// <summary>Field number for the "ClearingAccounts" field.</summary>
  public const int ClearingAccountsFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::EvdaTia.ClearingAccounts ClearingAccounts {
    // Null unless ClearingAccounts is the active case.
    get { return valueCase_ == ValueOneofCase.ClearingAccounts ? (global::EvdaTia.ClearingAccounts) value_ : null; }
    set {
      // Replaces whatever member was held; null clears the oneof.
      value_ = value;
      valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ClearingAccounts;
    }
  }

  /// <summary>Field number for the "CompanyIds" field.</summary>
  public const int CompanyIdsFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::EvdaTia.ListInt32 CompanyIds {
    // Null unless CompanyIds is the active case; the payload is stored as a ListInt32.
    get { return valueCase_ == ValueOneofCase.CompanyIds ? (global::EvdaTia.ListInt32) value_ : null; }
    set {
      // Same shared-slot rule: assigning here drops any other active member.
      value_ = value;
      valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.CompanyIds;
    }
  }

  /// <summary>
  /// Single storage for the oneof; valueCase_ says which type it currently holds.
  /// </summary>
  private object value_;
  /// <summary>Enum of possible cases for the "value" oneof.</summary>
  public enum ValueOneofCase {
    /// <summary>
    /// Each case value equals the field number of its member, so the case number and the wire field
    /// number match.
    /// </summary>
    None = 0,
    ComplianceProfiles = 2,
    StpfIdsList = 3,
    ClearingAccounts = 4,
    CompanyIds = 5,
  }
  /// <summary>
  /// Starts as None, so a new message has no payload and writes no oneof bytes.
  /// </summary>
  private ValueOneofCase valueCase_ = ValueOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ValueOneofCase ValueCase {
    get { return valueCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearValue() {
    // Resets both the case and the slot together, keeping the getters and InternalWriteTo
    // consistent.
    valueCase_ = ValueOneofCase.None;
    value_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as TradingSupportDataResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(TradingSupportDataResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Inactive members read as null on both sides, so these four checks together compare only the
    // active payload.
    if (!object.Equals(ComplianceProfiles, other.ComplianceProfiles)) return false;
    if (!object.Equals(StpfIdsList, other.StpfIdsList)) return false;
    if (!object.Equals(ClearingAccounts, other.ClearingAccounts)) return false;
    if (!object.Equals(CompanyIds, other.CompanyIds)) return false;
    if (ValueCase != other.ValueCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Exactly one of these four lines can contribute, because valueCase_ names one member at most.
    if (valueCase_ == ValueOneofCase.ComplianceProfiles) hash ^= ComplianceProfiles.GetHashCode();
    if (valueCase_ == ValueOneofCase.StpfIdsList) hash ^= StpfIdsList.GetHashCode();
    if (valueCase_ == ValueOneofCase.ClearingAccounts) hash ^= ClearingAccounts.GetHashCode();
    if (valueCase_ == ValueOneofCase.CompanyIds) hash ^= CompanyIds.GetHashCode();
    // Mixing in the case number keeps the hash tied to which member is set; for example, a
    // ComplianceProfiles payload also XORs in 2.
    hash ^= (int) valueCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Goes through the library's buffer writer, which ends up in InternalWriteTo below.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (valueCase_ == ValueOneofCase.ComplianceProfiles) {
      // Tag 18 is field 2 with wire type 2 (length-delimited): (2 << 3) | 2 = 18.
      output.WriteRawTag(18);
      output.WriteMessage(ComplianceProfiles);
    }
    if (valueCase_ == ValueOneofCase.StpfIdsList) {
      // Tag 26 = (3 << 3) | 2, field 3 length-delimited.
      output.WriteRawTag(26);
      output.WriteMessage(StpfIdsList);
    }
    if (valueCase_ == ValueOneofCase.ClearingAccounts) {
      // Tag 34 = (4 << 3) | 2, field 4 length-delimited.
      output.WriteRawTag(34);
      output.WriteMessage(ClearingAccounts);
    }
    if (valueCase_ == ValueOneofCase.CompanyIds) {
      // Tag 42 = (5 << 3) | 2, field 5 length-delimited.
      output.WriteRawTag(42);
      output.WriteMessage(CompanyIds);
    }
    if (_unknownFields != null) {
      // Unrecognized fields are written back after the known ones, unchanged.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (valueCase_ == ValueOneofCase.ComplianceProfiles) {
      // The 1 counts the single tag byte, since tags 18 to 42 are all below 128;
      // ComputeMessageSize adds the length prefix plus the nested message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplianceProfiles);
    }
    if (valueCase_ == ValueOneofCase.StpfIdsList) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(StpfIdsList);
    }
    if (valueCase_ == ValueOneofCase.ClearingAccounts) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingAccounts);
    }
    if (valueCase_ == ValueOneofCase.CompanyIds) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CompanyIds);
    }
    if (_unknownFields != null) {
      // Must stay in step with the unknown-field write in InternalWriteTo, or nested length
      // prefixes would be wrong.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(TradingSupportDataResponse other) {
    // A null source is ignored rather than throwing.
    if (other == null) {
      return;
    }
    // Only the source's active member is merged; when the source's case is None the oneof here is
    // left as it is.
    switch (other.ValueCase) {
      case ValueOneofCase.ComplianceProfiles:
        // If this message holds a different member, this getter reads null, so a fresh instance
        // replaces that member before the merge.
        if (ComplianceProfiles == null) {
          ComplianceProfiles = new global::EvdaTia.ComplianceProfiles();
        }
        ComplianceProfiles.MergeFrom(other.ComplianceProfiles);
        break;
      case ValueOneofCase.StpfIdsList:
        if (StpfIdsList == null) {
          StpfIdsList = new global::EvdaTia.StpfIdsList();
        }
        // Merging into the existing StpfIdsList combines content when both sides already hold this
        // member.
        StpfIdsList.MergeFrom(other.StpfIdsList);
        break;
      case ValueOneofCase.ClearingAccounts:
        if (ClearingAccounts == null) {
          ClearingAccounts = new global::EvdaTia.ClearingAccounts();
        }
        // Same rule: an existing ClearingAccounts is merged into, and any other member is
        // replaced.
        ClearingAccounts.MergeFrom(other.ClearingAccounts);
        break;
      case ValueOneofCase.CompanyIds:
        if (CompanyIds == null) {
          CompanyIds = new global::EvdaTia.ListInt32();
        }
        // CompanyIds is merged into when present, otherwise created first.
        CompanyIds.MergeFrom(other.CompanyIds);
        break;
    }

    // Unknown fields from the source are combined with those already held.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Goes through the library's buffer reader, which calls InternalMergeFrom below.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // An unrecognized tag is stored with its data rather than dropped, so it can be written
          // back later.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 18: {
          // A fresh builder is used so that assigning it below also switches the oneof case to
          // this member.
          global::EvdaTia.ComplianceProfiles subBuilder = new global::EvdaTia.ComplianceProfiles();
          if (valueCase_ == ValueOneofCase.ComplianceProfiles) {
            // If the same field already arrived, its content is folded in first, so repeated
            // occurrences of tag 18 merge rather than replace.
            subBuilder.MergeFrom(ComplianceProfiles);
          }
          input.ReadMessage(subBuilder);
          // Assigning through the property sets the case and discards any other member read
          // earlier.
          ComplianceProfiles = subBuilder;
          break;
        }
        case 26: {
          global::EvdaTia.StpfIdsList subBuilder = new global::EvdaTia.StpfIdsList();
          if (valueCase_ == ValueOneofCase.StpfIdsList) {
            // As with tag 18: a second StpfIdsList merges with the first, while a different member
            // is replaced.
            subBuilder.MergeFrom(StpfIdsList);
          }
          input.ReadMessage(subBuilder);
          StpfIdsList = subBuilder;
          break;
        }
        case 34: {
          global::EvdaTia.ClearingAccounts subBuilder = new global::EvdaTia.ClearingAccounts();
          if (valueCase_ == ValueOneofCase.ClearingAccounts) {
            // An earlier ClearingAccounts value is carried into the builder before the new bytes
            // are read.
            subBuilder.MergeFrom(ClearingAccounts);
          }
          input.ReadMessage(subBuilder);
          ClearingAccounts = subBuilder;
          break;
        }
        case 42: {
          global::EvdaTia.ListInt32 subBuilder = new global::EvdaTia.ListInt32();
          if (valueCase_ == ValueOneofCase.CompanyIds) {
            // An earlier CompanyIds value is carried over the same way, so the last member type
            // seen wins the oneof.
            subBuilder.MergeFrom(CompanyIds);
          }
          input.ReadMessage(subBuilder);
          CompanyIds = subBuilder;
          break;
        }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
public sealed partial class ClearingAccountOnDemandRequest : pb::IMessage<ClearingAccountOnDemandRequest>, pb::IBufferMessage {
  /// <summary>
  /// Shared parser that builds an empty request and fills it from the input.
  /// </summary>
  private static readonly pb::MessageParser<ClearingAccountOnDemandRequest> _parser = new pb::MessageParser<ClearingAccountOnDemandRequest>(() => new ClearingAccountOnDemandRequest());
  /// <summary>
  /// Holds fields with unrecognized tags so they are written back unchanged.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<ClearingAccountOnDemandRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Positional lookup in the same reflection descriptor as the other messages.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[17]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandRequest() {
    // Partial hook; a no-op unless a body is supplied.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandRequest(ClearingAccountOnDemandRequest other) : this() {
    // SystemIds is optional, so a null source field stays null instead of being cloned.
    systemIds_ = other.systemIds_ != null ? other.systemIds_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandRequest Clone() {
    return new ClearingAccountOnDemandRequest(this);
  }

  /// <summary>Field number for the "SystemIds" field.</summary>
  public const int SystemIdsFieldNumber = 2;
  /// <summary>
  /// Null means the field is absent; InternalWriteTo skips it then.
  /// </summary>
  private global::EvdaTia.ListInt32 systemIds_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::EvdaTia.ListInt32 SystemIds {
    get { return systemIds_; }
    set {
      // Stores the reference as given; null clears the field.
      systemIds_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as ClearingAccountOnDemandRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(ClearingAccountOnDemandRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Null on both sides counts as equal, so an absent field matches an absent field.
    if (!object.Equals(SystemIds, other.SystemIds)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // An absent field adds nothing to the hash.
    if (systemIds_ != null) hash ^= SystemIds.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Written whenever the reference is non-null, even if the list is empty: an empty ListInt32
    // still takes 2 bytes, tag 18 plus a zero length byte.
    if (systemIds_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(SystemIds);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (systemIds_ != null) {
      // One tag byte plus the nested size with its length prefix, matching the write above.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SystemIds);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(ClearingAccountOnDemandRequest other) {
    // A null source is ignored.
    if (other == null) {
      return;
    }
    // Only a present source field is merged; an absent one leaves this message's SystemIds
    // untouched.
    if (other.systemIds_ != null) {
      if (systemIds_ == null) {
        // Created first when missing, so the merge below has a target.
        SystemIds = new global::EvdaTia.ListInt32();
      }
      // Merges into the existing list rather than replacing it.
      SystemIds.MergeFrom(other.SystemIds);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // Reads until ReadTag returns 0 at the end of the input.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unknown tags are kept for round-tripping.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 18: {
          // Creates the field on first sight only, so a second tag 18 merges into the same
          // instance instead of replacing it.
          if (systemIds_ == null) {
            SystemIds = new global::EvdaTia.ListInt32();
          }
          // Reads one length-delimited ListInt32 directly into the held instance.
          input.ReadMessage(SystemIds);
          break;
        }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
public sealed partial class ClearingAccountOnDemandResponse : pb::IMessage<ClearingAccountOnDemandResponse>, pb::IBufferMessage {
  /// <summary>
  /// Shared parser that builds an empty response and fills it from the input.
  /// </summary>
  private static readonly pb::MessageParser<ClearingAccountOnDemandResponse> _parser = new pb::MessageParser<ClearingAccountOnDemandResponse>(() => new ClearingAccountOnDemandResponse());
  /// <summary>
  /// Holds fields with unrecognized tags for round-tripping.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<ClearingAccountOnDemandResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Positional lookup in the shared reflection descriptor.
    get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[18]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandResponse() {
    // Partial hook; does nothing unless a body is supplied.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandResponse(ClearingAccountOnDemandResponse other) : this() {
    // No null check is needed here because the list is readonly and created with every instance.
    clearingAccounts_ = other.clearingAccounts_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public ClearingAccountOnDemandResponse Clone() {
    return new ClearingAccountOnDemandResponse(this);
  }

  /// <summary>Field number for the "ClearingAccounts" field.</summary>
  public const int ClearingAccountsFieldNumber = 2;
  /// <summary>
  /// Codec for each list element, written and read under tag 18, which is field 2 length-delimited.
  /// </summary>
  private static readonly pb::FieldCodec<global::EvdaTia.ClearingAccount> _repeated_clearingAccounts_codec
      = pb::FieldCodec.ForMessage(18, global::EvdaTia.ClearingAccount.Parser);
  /// <summary>
  /// Never null and never reassigned; callers change the contents through the ClearingAccounts
  /// property.
  /// </summary>
  private readonly pbc::RepeatedField<global::EvdaTia.ClearingAccount> clearingAccounts_ = new pbc::RepeatedField<global::EvdaTia.ClearingAccount>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public pbc::RepeatedField<global::EvdaTia.ClearingAccount> ClearingAccounts {
    // Returns the live list, so adding to it changes this message directly.
    get { return clearingAccounts_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as ClearingAccountOnDemandResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(ClearingAccountOnDemandResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares element by element in order, so the same accounts in a different order are not
    // equal.
    if(!clearingAccounts_.Equals(other.clearingAccounts_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Always included, because the list always exists; an empty list still contributes its own
    // hash.
    hash ^= clearingAccounts_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Each element is written as its own tag 18, length and body; an empty list writes nothing.
    this.clearingAccounts_.WriteTo(ref output, _repeated_clearingAccounts_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    // Must equal the bytes written above; for an empty list this adds 0.
    size += this.clearingAccounts_.CalculateSize(_repeated_clearingAccounts_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(ClearingAccountOnDemandResponse other) {
    // A null source is ignored.
    if (other == null) {
      return;
    }
    // Appends the source elements after the existing ones, keeping duplicates; two accounts merged
    // with three gives five.
    this.clearingAccounts_.Add(other.clearingAccounts_);
    // Unknown fields from the source are combined with those already held.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // The loop ends when ReadTag returns 0.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognized tags are preserved rather than dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 18: {
          // Each occurrence of tag 18 adds one parsed account to the end of the list, keeping wire
          // order.
          this.clearingAccounts_.AddEntriesFrom(ref input, _repeated_clearingAccounts_codec);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
