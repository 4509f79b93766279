/*
 * Builds the protobuf file descriptor for the auction message schema from an embedded serialized
 * descriptor, binds its message types to CLR classes, and defines two of those classes. The first
 * is a request holding a repeated list of elements; the second is an element carrying an integer
 * id and a nested AuctionDetails message. Each class looks up its descriptor by index in the
 * shared static descriptor, so the static constructor below must have run before any descriptor is
 * read. Parsing goes through the static Parser into MergeFrom(CodedInputStream), and writing goes
 * through CalculateSize and WriteTo. Unrecognized tags are kept during parsing and written back
 * out.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

/// <summary>Holder for reflection information generated from auction_messages.proto</summary>
public static class AuctionMessagesReflection {
  #region Descriptor
  /// <summary>File descriptor for auction_messages.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Reading this property runs the static constructor on first access (a C# guarantee), so the
    // returned descriptor is already built.
    get { return descriptor; }
  }
  #endregion
  #region Static variables
  /// <summary>
  /// Assigned once in the static constructor; the Descriptor properties of the message classes
  /// below index into its MessageTypes list.
  /// </summary>
  private static pbr::FileDescriptor descriptor;
  #endregion
  #region Static constructor
  static AuctionMessagesReflection() {
    // The chunks are joined into one string before decoding into a single byte array. That array
    // must stay byte-exact, because it is the schema that every field number and type below relies
    // on.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChZhdWN0aW9uX21lc3NhZ2VzLnByb3RvEhVjb20udGhlaWNlLml0ZHMucHJv",
          "dG8aEGFwaV9jb21tb24ucHJvdG8aHW1hcmtldF9kYXRhX2RlZmluaXRpb25z",
          "LnByb3RvIloKE0xlYXZlQXVjdGlvblJlcXVlc3QSQwoIZWxlbWVudHMYASAD",
          "KAsyMS5jb20udGhlaWNlLml0ZHMucHJvdG8uTGVhdmVBdWN0aW9uUmVxdWVz",
          "dEVsZW1lbnQibgoaTGVhdmVBdWN0aW9uUmVxdWVzdEVsZW1lbnQSEQoJZWxl",
          "bWVudElkGAEgASgFEj0KDmF1Y3Rpb25Ub0xlYXZlGAIgASgLMiUuY29tLnRo",
          "ZWljZS5pdGRzLnByb3RvLkF1Y3Rpb25EZXRhaWxzIlwKFExlYXZlQXVjdGlv",
          "blJlc3BvbnNlEkQKCGVsZW1lbnRzGAEgAygLMjIuY29tLnRoZWljZS5pdGRz",
          "LnByb3RvLkxlYXZlQXVjdGlvblJlc3BvbnNlRWxlbWVudCKFAQobTGVhdmVB",
          "dWN0aW9uUmVzcG9uc2VFbGVtZW50EhEKCWVsZW1lbnRJZBgBIAEoBRIPCgdz",
          "dWNjZXNzGAIgASgIEjMKBWVycm9yGAMgASgLMiIuY29tLnRoZWljZS5pdGRz",
          "LnByb3RvLlRleHRNZXNzYWdlSABCDQoLbWF5YmVfZXJyb3IiTQoSQXVjdGlv",
          "bkRldGFpbHNMaXN0EjcKCGF1Y3Rpb25zGAEgAygLMiUuY29tLnRoZWljZS5p",
          "dGRzLnByb3RvLkF1Y3Rpb25EZXRhaWxzIoYBCg5BdWN0aW9uRGV0YWlscxIQ",
          "CghzeXN0ZW1JZBgBIAEoAxIRCgljb21wYW55SWQYAiABKAUSMwoJbWFya2V0",
          "S2V5GAQgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldEtleRIa",
          "ChJicm9rZXJUcmFkZUF1Y3Rpb24YBSABKAhCHQoZY29tLnRoZWljZS5pdGRz",
          "LnByb3RvLmFwaVABYgZwcm90bzM="));
    // Reading the two dependency Descriptor properties runs their static constructors first, so
    // imported types can be resolved. CLR type entries are matched to schema messages by position,
    // so their order must equal the message order in the serialized data; that position is also
    // the MessageTypes index each class uses. Each entry lists the C# property names of its
    // fields, and the fourth entry also names a oneof group.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest), global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest.Parser, new[]{ "Elements" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement), global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement.Parser, new[]{ "ElementId", "AuctionToLeave" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse), global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse.Parser, new[]{ "Elements" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponseElement), global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponseElement.Parser, new[]{ "ElementId", "Success", "Error" }, new[]{ "MaybeError" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.AuctionDetailsList), global::Com.Vellanex.Welsalio.Proto.AuctionDetailsList.Parser, new[]{ "Auctions" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.AuctionDetails), global::Com.Vellanex.Welsalio.Proto.AuctionDetails.Parser, new[]{ "SystemId", "CompanyId", "MarketKey", "BrokerTradeAuction" }, null, null, null, null)
        }));
  }
  #endregion
}
#region Messages
/// <summary>
/// Message holding a list of LeaveAuctionRequestElement entries under field 1; an empty list
/// encodes to zero bytes.
/// </summary>
public sealed class LeaveAuctionRequest : pb::IMessage<LeaveAuctionRequest> {
  /// <summary>
  /// The factory creates an empty instance, which the parser then fills through MergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<LeaveAuctionRequest> _parser = new pb::MessageParser<LeaveAuctionRequest>(() => new LeaveAuctionRequest());
  /// <summary>
  /// Stays null until an unrecognized tag is parsed or merged in; every use below checks for null
  /// first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<LeaveAuctionRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 must match this type's position in the serialized descriptor and in the CLR type
    // list above.
    get { return global::Com.Vellanex.Welsalio.Proto.AuctionMessagesReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequest(LeaveAuctionRequest other) : this() {
    // The list is cloned, so adding or removing entries on the copy leaves the source list
    // unchanged.
    elements_ = other.elements_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequest Clone() {
    return new LeaveAuctionRequest(this);
  }

  /// <summary>Field number for the "elements" field.</summary>
  public const int ElementsFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 shifted left three bits with wire type 2 (length-delimited): (1 &lt;&lt; 3)
  /// | 2 = 10.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement> _repeated_elements_codec
      = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement.Parser);
  /// <summary>
  /// Readonly and never null; callers change the contents through Elements instead of replacing the
  /// list.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement> elements_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequestElement> Elements {
    get { return elements_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as LeaveAuctionRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(LeaveAuctionRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // List equality compares the entries pairwise in order, so the same elements in a different
    // order are not equal.
    if(!elements_.Equals(other.elements_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the parts, so equal messages produce equal hashes.
    int hash = 1;
    hash ^= elements_.GetHashCode();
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
    // Each element is written as tag 10, a length prefix and its bytes; unknown fields follow the
    // known fields.
    elements_.WriteTo(output, _repeated_elements_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    // Must equal the byte count WriteTo produces, because an enclosing message writes this value
    // as the length prefix.
    size += elements_.CalculateSize(_repeated_elements_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(LeaveAuctionRequest other) {
    if (other == null) {
      return;
    }
    // Appends rather than replaces: merging a message with [a] into one with [b] gives [b, a].
    elements_.Add(other.elements_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or the current length limit, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // A tag not listed here is stored with its value, so re-serializing keeps data from
          // fields this class does not know.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Each occurrence of tag 10 parses one element and appends it.
          elements_.AddEntriesFrom(input, _repeated_elements_codec);
          break;
        }
      }
    }
  }

}

/// <summary>
/// Element of a leave request: an integer id under field 1 and the AuctionDetails to leave under
/// field 2, where null means the field is absent.
/// </summary>
public sealed class LeaveAuctionRequestElement : pb::IMessage<LeaveAuctionRequestElement> {
  private static readonly pb::MessageParser<LeaveAuctionRequestElement> _parser = new pb::MessageParser<LeaveAuctionRequestElement>(() => new LeaveAuctionRequestElement());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<LeaveAuctionRequestElement> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.AuctionMessagesReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequestElement() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequestElement(LeaveAuctionRequestElement other) : this() {
    elementId_ = other.elementId_;
    // The nested message is cloned, so the copy does not share its AuctionDetails instance; null
    // stays null.
    auctionToLeave_ = other.auctionToLeave_ != null ? other.auctionToLeave_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public LeaveAuctionRequestElement Clone() {
    return new LeaveAuctionRequestElement(this);
  }

  /// <summary>Field number for the "elementId" field.</summary>
  public const int ElementIdFieldNumber = 1;
  /// <summary>
  /// Zero is the default, is indistinguishable from "not set", and is never written.
  /// </summary>
  private int elementId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int ElementId {
    get { return elementId_; }
    set {
      elementId_ = value;
    }
  }

  /// <summary>Field number for the "auctionToLeave" field.</summary>
  public const int AuctionToLeaveFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.AuctionDetails auctionToLeave_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.AuctionDetails AuctionToLeave {
    get { return auctionToLeave_; }
    set {
      auctionToLeave_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as LeaveAuctionRequestElement);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(LeaveAuctionRequestElement other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals handles a null AuctionToLeave on either side; two nulls count as equal.
    if (ElementId != other.ElementId) return false;
    if (!object.Equals(AuctionToLeave, other.AuctionToLeave)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // Zero and null values are skipped, so an element with nothing set hashes to 1.
    if (ElementId != 0) hash ^= ElementId.GetHashCode();
    if (auctionToLeave_ != null) hash ^= AuctionToLeave.GetHashCode();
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
    // Tag 8 is (1 << 3) | 0, field 1 as a varint; a zero id is omitted.
    if (ElementId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(ElementId);
    }
    if (auctionToLeave_ != null) {
      // Tag 18 is (2 << 3) | 2; WriteMessage writes the nested size before the nested bytes.
      output.WriteRawTag(18);
      output.WriteMessage(AuctionToLeave);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (ElementId != 0) {
      // One byte for the tag plus the varint size. ElementId 5 gives 1 + 1 = 2 and 300 gives 1 + 2
      // = 3; a negative id is sign-extended to 10 bytes, giving 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ElementId);
    }
    if (auctionToLeave_ != null) {
      // ComputeMessageSize includes the nested message's length prefix as well as its body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(AuctionToLeave);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(LeaveAuctionRequestElement other) {
    if (other == null) {
      return;
    }
    // A zero id in other leaves the current id unchanged.
    if (other.ElementId != 0) {
      ElementId = other.ElementId;
    }
    if (other.auctionToLeave_ != null) {
      // An empty target is created only when missing, then merged field by field, so nested fields
      // that other does not set are kept.
      if (auctionToLeave_ == null) {
        AuctionToLeave = new global::Com.Vellanex.Welsalio.Proto.AuctionDetails();
      }
      AuctionToLeave.MergeFrom(other.AuctionToLeave);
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
        case 8: {
          ElementId = input.ReadInt32();
          break;
        }
        case 18: {
          // A repeated occurrence of field 2 merges into the existing AuctionDetails instead of
          // replacing it.
          if (auctionToLeave_ == null) {
            AuctionToLeave = new global::Com.Vellanex.Welsalio.Proto.AuctionDetails();
          }
          input.ReadMessage(AuctionToLeave);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
