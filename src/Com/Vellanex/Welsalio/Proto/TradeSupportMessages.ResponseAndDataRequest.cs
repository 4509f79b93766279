/*
 * Defines two protobuf messages. TradeSupportResponse carries a client request id plus at most one
 * of four sub-responses, kept in one shared object slot with a case tag. TradingSupportDataRequest
 * carries a list of enum values saying which kinds of data are wanted. Each class writes itself
 * with WriteTo, sized in advance by CalculateSize, and reads from a stream through
 * MergeFrom(CodedInputStream), which its static Parser drives. Any field number the class does not
 * know is kept in an UnknownFieldSet and written back out, so such data survives a read-and-write
 * round trip.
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
/// Response message whose Data, ClearingAccountOnDemand, TraderCompanyOnDemand and OeConfig
/// properties are mutually exclusive: they all read and write the single content_ slot, and
/// contentCase_ says which one is live.
/// </summary>
public sealed class TradeSupportResponse : pb::IMessage<TradeSupportResponse> {
  /// <summary>
  /// The parser builds an empty instance with this factory and then fills it through
  /// MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<TradeSupportResponse> _parser = new pb::MessageParser<TradeSupportResponse>(() => new TradeSupportResponse());
  /// <summary>
  /// Stays null until a field with an unrecognised tag is read or merged in, which is why every use
  /// below checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Each value equals the field number of its property, so Data = 1 matches DataFieldNumber = 1,
  /// and None = 0 means no content is set.
  /// </summary>
  public enum ContentOneofCase {
    None = 0,
    Data = 1,
    ClearingAccountOnDemand = 2,
    TraderCompanyOnDemand = 3,
    OeConfig = 4,
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradeSupportResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // The index must match this message's position in the file descriptor's message list; a wrong
    // index would hand reflection and JSON formatting another message's layout.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeSupportResponse() {
  }

  /// <summary>
  /// Deep copy: only the live content case is cloned, so the copy never shares a sub-message with
  /// the source, and the unknown fields are cloned as well.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeSupportResponse(TradeSupportResponse other) : this() {
    clientRequestId_ = other.clientRequestId_;
    switch (other.ContentCase) {
      case ContentOneofCase.Data:
        Data = other.Data.Clone();
        break;
      case ContentOneofCase.ClearingAccountOnDemand:
        ClearingAccountOnDemand = other.ClearingAccountOnDemand.Clone();
        break;
      case ContentOneofCase.TraderCompanyOnDemand:
        TraderCompanyOnDemand = other.TraderCompanyOnDemand.Clone();
        break;
      case ContentOneofCase.OeConfig:
        OeConfig = other.OeConfig.Clone();
        break;
    }

    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeSupportResponse Clone() {
    return new TradeSupportResponse(this);
  }

  /// <summary>Field number for the "client_request_id" field.</summary>
  public const int ClientRequestIdFieldNumber = 15;
  /// <summary>
  /// Proto3 scalar: zero counts as absent, so a value of 0 is never written and never overrides
  /// another value during a merge.
  /// </summary>
  private long clientRequestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long ClientRequestId {
    get { return clientRequestId_; }
    set {
      clientRequestId_ = value;
    }
  }

  /// <summary>Field number for the "data" field.</summary>
  public const int DataFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse Data {
    get { return contentCase_ == ContentOneofCase.Data ? (global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse) content_ : null; }
    set {
      // Assigning any of the four content properties overwrites the shared slot, which silently
      // drops whichever case was set before; assigning null resets the case to None rather than
      // leaving a stale case.
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Data;
    }
  }

  /// <summary>Field number for the "clearing_account_on_demand" field.</summary>
  public const int ClearingAccountOnDemandFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse ClearingAccountOnDemand {
    get { return contentCase_ == ContentOneofCase.ClearingAccountOnDemand ? (global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ClearingAccountOnDemand;
    }
  }

  /// <summary>Field number for the "trader_company_on_demand" field.</summary>
  public const int TraderCompanyOnDemandFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse TraderCompanyOnDemand {
    get { return contentCase_ == ContentOneofCase.TraderCompanyOnDemand ? (global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderCompanyOnDemand;
    }
  }

  /// <summary>Field number for the "oe_config" field.</summary>
  public const int OeConfigFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse OeConfig {
    get { return contentCase_ == ContentOneofCase.OeConfig ? (global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OeConfig;
    }
  }

  /// <summary>
  /// Holds the one live sub-message, typed as object; each getter casts it only after checking
  /// contentCase_, so a getter for an inactive case returns null instead of failing the cast.
  /// </summary>
  private object content_;
  private ContentOneofCase contentCase_ = ContentOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ContentOneofCase ContentCase {
    get { return contentCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearContent() {
    // Both the tag and the slot are reset, so the previous sub-message is no longer referenced and
    // every content getter then returns null.
    contentCase_ = ContentOneofCase.None;
    content_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TradeSupportResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradeSupportResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Inactive content getters return null, so for any case other than the live one these
    // comparisons are null against null and pass; only the live case is actually compared by
    // value.
    if (ClientRequestId != other.ClientRequestId) return false;
    if (!object.Equals(Data, other.Data)) return false;
    if (!object.Equals(ClearingAccountOnDemand, other.ClearingAccountOnDemand)) return false;
    if (!object.Equals(TraderCompanyOnDemand, other.TraderCompanyOnDemand)) return false;
    if (!object.Equals(OeConfig, other.OeConfig)) return false;
    // Still needed after the per-case checks: two messages with no content but different case tags
    // cannot happen through the setters, yet this keeps equality tied to the tag as well.
    if (ContentCase != other.ContentCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // The hash mixes only fields that would be written out, keeping it consistent with Equals: a
    // zero id and the inactive cases add nothing.
    if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
    if (contentCase_ == ContentOneofCase.Data) hash ^= Data.GetHashCode();
    if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) hash ^= ClearingAccountOnDemand.GetHashCode();
    if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) hash ^= TraderCompanyOnDemand.GetHashCode();
    if (contentCase_ == ContentOneofCase.OeConfig) hash ^= OeConfig.GetHashCode();
    // Mixing in the case number keeps otherwise equal hashes apart when the live case differs.
    hash ^= (int) contentCase_;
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
    // Each raw tag is the field number shifted left three bits, ORed with wire type 2 for a
    // length-delimited message: field 1 gives 10, field 2 gives 18, field 3 gives 26 and field 4
    // gives 34.
    if (contentCase_ == ContentOneofCase.Data) {
      output.WriteRawTag(10);
      output.WriteMessage(Data);
    }
    if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
      output.WriteRawTag(18);
      output.WriteMessage(ClearingAccountOnDemand);
    }
    if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
      output.WriteRawTag(26);
      output.WriteMessage(TraderCompanyOnDemand);
    }
    if (contentCase_ == ContentOneofCase.OeConfig) {
      output.WriteRawTag(34);
      output.WriteMessage(OeConfig);
    }
    // Tag 120 is field 15 with wire type 0 (varint): 15 × 8 + 0 = 120. It is written after the
    // content, in ascending field-number order.
    if (ClientRequestId != 0L) {
      output.WriteRawTag(120);
      output.WriteInt64(ClientRequestId);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (ClientRequestId != 0L) {
      // The leading 1 is the tag's byte count: every tag here, 120 included, is below 128 and so
      // fits in a single varint byte. The sum must match exactly what WriteTo emits, or
      // length-prefixed nesting would break.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
    }
    if (contentCase_ == ContentOneofCase.Data) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Data);
    }
    if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingAccountOnDemand);
    }
    if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TraderCompanyOnDemand);
    }
    if (contentCase_ == ContentOneofCase.OeConfig) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OeConfig);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradeSupportResponse other) {
    if (other == null) {
      return;
    }
    // Because zero means absent, a source with id 0 leaves the current id in place; for example
    // merging id 0 into id 42 keeps 42.
    if (other.ClientRequestId != 0L) {
      ClientRequestId = other.ClientRequestId;
    }
    switch (other.ContentCase) {
      case ContentOneofCase.Data:
        // If this message holds a different case, the getter returns null and a fresh instance
        // replaces the old content; only when both sides share the same case are the two
        // sub-messages merged field by field.
        if (Data == null) {
          Data = new global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse();
        }
        Data.MergeFrom(other.Data);
        break;
      case ContentOneofCase.ClearingAccountOnDemand:
        if (ClearingAccountOnDemand == null) {
          ClearingAccountOnDemand = new global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse();
        }
        ClearingAccountOnDemand.MergeFrom(other.ClearingAccountOnDemand);
        break;
      case ContentOneofCase.TraderCompanyOnDemand:
        if (TraderCompanyOnDemand == null) {
          TraderCompanyOnDemand = new global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse();
        }
        TraderCompanyOnDemand.MergeFrom(other.TraderCompanyOnDemand);
        break;
      case ContentOneofCase.OeConfig:
        if (OeConfig == null) {
          OeConfig = new global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse();
        }
        OeConfig.MergeFrom(other.OeConfig);
        break;
    }

    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length-delimited limit, which
    // ends the loop; each case then consumes exactly that field's bytes.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse();
          // When the same case is already live, its current value is copied into the new builder
          // first, so a field repeated on the wire merges into the earlier value as protobuf
          // requires; a different live case is simply replaced.
          if (contentCase_ == ContentOneofCase.Data) {
            subBuilder.MergeFrom(Data);
          }
          input.ReadMessage(subBuilder);
          Data = subBuilder;
          break;
        }
        case 18: {
          global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse();
          if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
            subBuilder.MergeFrom(ClearingAccountOnDemand);
          }
          input.ReadMessage(subBuilder);
          ClearingAccountOnDemand = subBuilder;
          break;
        }
        case 26: {
          global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse();
          if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
            subBuilder.MergeFrom(TraderCompanyOnDemand);
          }
          input.ReadMessage(subBuilder);
          TraderCompanyOnDemand = subBuilder;
          break;
        }
        case 34: {
          global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse();
          if (contentCase_ == ContentOneofCase.OeConfig) {
            subBuilder.MergeFrom(OeConfig);
          }
          input.ReadMessage(subBuilder);
          OeConfig = subBuilder;
          break;
        }
        // A later occurrence of tag 120 overwrites an earlier one, so the last value on the wire
        // wins.
        case 120: {
          ClientRequestId = input.ReadInt64();
          break;
        }
      }
    }
  }

}

public sealed class TradingSupportDataRequest : pb::IMessage<TradingSupportDataRequest> {
  private static readonly pb::MessageParser<TradingSupportDataRequest> _parser = new pb::MessageParser<TradingSupportDataRequest>(() => new TradingSupportDataRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradingSupportDataRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSupportDataRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSupportDataRequest(TradingSupportDataRequest other) : this() {
    // The repeated list is cloned rather than shared, so adding to the copy does not change the
    // source.
    types_ = other.types_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSupportDataRequest Clone() {
    return new TradingSupportDataRequest(this);
  }

  /// <summary>Field number for the "types" field.</summary>
  public const int Types_FieldNumber = 2;
  /// <summary>
  /// Tag 18 is field 2 with wire type 2, the packed form, so writing emits every enum value inside
  /// one length-prefixed block; the two lambdas convert between the enum and its int wire value by
  /// a plain cast.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type> _repeated_types_codec
      = pb::FieldCodec.ForEnum(18, x => (int) x, x => (global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type) x);
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type> types_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type> Types_ {
    get { return types_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TradingSupportDataRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradingSupportDataRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Lists are compared element by element in order, so the same values in a different order make
    // the messages unequal.
    if(!types_.Equals(other.types_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= types_.GetHashCode();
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
    // An empty list writes nothing; otherwise the values go out as one packed field 2 using the
    // codec above.
    types_.WriteTo(output, _repeated_types_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    size += types_.CalculateSize(_repeated_types_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradingSupportDataRequest other) {
    if (other == null) {
      return;
    }
    // Entries are appended, not deduplicated: merging [ClearingAccounts, CompanyIds] into
    // [ClearingAccounts] gives three entries with ClearingAccounts twice.
    types_.Add(other.types_);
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
        // Both encodings of field 2 are read: 18 is the packed, length-delimited form and 16 (2 ×
        // 8 + 0) is one unpacked varint per entry, so data from either style of writer parses into
        // the same list.
        case 18:
        case 16: {
          types_.AddEntriesFrom(input, _repeated_types_codec);
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the TradingSupportDataRequest message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Types {
    /// <summary>
    /// Values sent in the Types_ list; Unspecified = 0 is the proto3 default for this enum.
    /// </summary>
    public enum Type {
      /// <summary>
      /// OriginalName keeps the protobuf spelling, which the JSON formatter uses in ToString output
      /// in place of the C# member name.
      /// </summary>
      [pbr::OriginalName("UNSPECIFIED")] Unspecified = 0,
      [pbr::OriginalName("COMPLIANCE_PROFILES")] ComplianceProfiles = 1,
      [pbr::OriginalName("STPF_IDS")] StpfIds = 2,
      [pbr::OriginalName("CLEARING_ACCOUNTS")] ClearingAccounts = 3,
      [pbr::OriginalName("COMPANY_IDS")] CompanyIds = 4,
    }

  }
  #endregion

}

#endregion

}

#endregion Designer generated code
