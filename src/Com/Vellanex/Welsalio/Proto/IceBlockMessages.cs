/*
 * Serializes, parses, deep-copies, compares, hashes and merges three protobuf messages: a
 * permissions response whose content is a oneof of seven sub-message responses, a request with one
 * string field, and a response with one optional ListInt32 message field. Each class keeps its
 * data in private fields plus an UnknownFieldSet, so fields it does not recognize are kept when
 * parsing and written back after the known ones. WriteTo and CalculateSize apply the same presence
 * test to each field, so the computed size matches what is written. Both skip defaults: an empty
 * string, a null message or an unset oneof. Parsing goes through each class's static Parser, which
 * fills a new instance through MergeFrom(CodedInputStream), while MergeFrom(other) combines two
 * instances already in memory.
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
/// --------- Permission Service ---------
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed class IceBlockPermissionsResponse : pb::IMessage<IceBlockPermissionsResponse>
    , pb::IDeepCloneable<IceBlockPermissionsResponse> {
  /// <summary>
  /// Shared parser for this type; its factory lambda supplies the empty instance that parsing then
  /// fills through MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<IceBlockPermissionsResponse> _parser = new pb::MessageParser<IceBlockPermissionsResponse>(() => new IceBlockPermissionsResponse());
  /// <summary>
  /// Holds fields read from the wire whose tags this class does not handle; it stays null until
  /// such a field appears, and it is cloned, compared, hashed, merged and written back along with
  /// the known fields.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<IceBlockPermissionsResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // The index is a position in the message type list held by IceBlockMessagesReflection; the
    // explicit IMessage.Descriptor below returns this same object.
    get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[20]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockPermissionsResponse() {
  }

  /// <summary>
  /// Deep copy: only the active oneof member is cloned, so the new instance has the same
  /// ContentCase and none of the other six members; with ContentCase None only the unknown fields
  /// are copied.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockPermissionsResponse(IceBlockPermissionsResponse other) : this() {
    switch (other.ContentCase) {
      case ContentOneofCase.AllegeCompanies:
        AllegeCompanies = other.AllegeCompanies.Clone();
        break;
      case ContentOneofCase.OboCompanies:
        OboCompanies = other.OboCompanies.Clone();
        break;
      case ContentOneofCase.OboDetails:
        OboDetails = other.OboDetails.Clone();
        break;
      case ContentOneofCase.SelfDetails:
        SelfDetails = other.SelfDetails.Clone();
        break;
      case ContentOneofCase.TraderDetails:
        TraderDetails = other.TraderDetails.Clone();
        break;
      case ContentOneofCase.AccountDetails:
        AccountDetails = other.AccountDetails.Clone();
        break;
      case ContentOneofCase.ComplianceProfiles:
        ComplianceProfiles = other.ComplianceProfiles.Clone();
        break;
    }

    // Unknown fields are cloned as well, so fields this class does not recognize survive the copy.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockPermissionsResponse Clone() {
    return new IceBlockPermissionsResponse(this);
  }

  /// <summary>Field number for the "AllegeCompanies" field.</summary>
  public const int AllegeCompaniesFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockAllegeCompanyListResponse AllegeCompanies {
    // Oneof getter: returns the shared content_ cast to this member's type only while contentCase_
    // names this member, otherwise null, so reading an inactive member never hits a failed cast.
    get { return contentCase_ == ContentOneofCase.AllegeCompanies ? (global::Com.Vellanex.Welsalio.Proto.IceBlockAllegeCompanyListResponse) content_ : null; }
    set {
      content_ = value;
      // Assigning a value makes this member the active case and drops whichever member was set
      // before, since all seven share content_; assigning null clears the oneof entirely, even
      // when a different member was the active one.
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.AllegeCompanies;
    }
  }

  /// <summary>Field number for the "OboCompanies" field.</summary>
  public const int OboCompaniesFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyListResponse OboCompanies {
    get { return contentCase_ == ContentOneofCase.OboCompanies ? (global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyListResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OboCompanies;
    }
  }

  /// <summary>Field number for the "OboDetails" field.</summary>
  public const int OboDetailsFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyDetailsPermissionsResponse OboDetails {
    get { return contentCase_ == ContentOneofCase.OboDetails ? (global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyDetailsPermissionsResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OboDetails;
    }
  }

  /// <summary>Field number for the "SelfDetails" field.</summary>
  public const int SelfDetailsFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockSelfDetailsResponse SelfDetails {
    get { return contentCase_ == ContentOneofCase.SelfDetails ? (global::Com.Vellanex.Welsalio.Proto.IceBlockSelfDetailsResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.SelfDetails;
    }
  }

  /// <summary>Field number for the "TraderDetails" field.</summary>
  public const int TraderDetailsFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockOboTraderDetailsResponse TraderDetails {
    get { return contentCase_ == ContentOneofCase.TraderDetails ? (global::Com.Vellanex.Welsalio.Proto.IceBlockOboTraderDetailsResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderDetails;
    }
  }

  /// <summary>Field number for the "AccountDetails" field.</summary>
  public const int AccountDetailsFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockOboAccountDetailsResponse AccountDetails {
    get { return contentCase_ == ContentOneofCase.AccountDetails ? (global::Com.Vellanex.Welsalio.Proto.IceBlockOboAccountDetailsResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.AccountDetails;
    }
  }

  /// <summary>Field number for the "ComplianceProfiles" field.</summary>
  public const int ComplianceProfilesFieldNumber = 7;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.IceBlockOboComplianceProfileResponse ComplianceProfiles {
    get { return contentCase_ == ContentOneofCase.ComplianceProfiles ? (global::Com.Vellanex.Welsalio.Proto.IceBlockOboComplianceProfileResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplianceProfiles;
    }
  }

  /// <summary>
  /// Single storage slot for whichever oneof member is set; every member setter, ClearContent and
  /// both merge methods update it together with contentCase_.
  /// </summary>
  private object content_;
  /// <summary>Enum of possible cases for the "content" oneof.</summary>
  public enum ContentOneofCase {
    /// <summary>
    /// Each value equals the matching member's field number, e.g. OboDetails = 3 matches
    /// OboDetailsFieldNumber; None = 0 means no member is set.
    /// </summary>
    None = 0,
    AllegeCompanies = 1,
    OboCompanies = 2,
    OboDetails = 3,
    SelfDetails = 4,
    TraderDetails = 5,
    AccountDetails = 6,
    ComplianceProfiles = 7,
  }
  /// <summary>
  /// Starts at None, so a new or cleared message has no content and writes no oneof bytes.
  /// </summary>
  private ContentOneofCase contentCase_ = ContentOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ContentOneofCase ContentCase {
    get { return contentCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearContent() {
    // Resets both fields together so the member getters keep returning null for every member
    // afterwards.
    contentCase_ = ContentOneofCase.None;
    content_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as IceBlockPermissionsResponse);
  }

  /// <summary>
  /// Two messages are equal when they hold the same oneof case, equal content for it and equal
  /// unknown fields; the reference checks settle null and self comparisons first.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(IceBlockPermissionsResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Inactive members read as null on both sides, so object.Equals passes for them and only the
    // active member's own Equals decides.
    if (!object.Equals(AllegeCompanies, other.AllegeCompanies)) return false;
    if (!object.Equals(OboCompanies, other.OboCompanies)) return false;
    if (!object.Equals(OboDetails, other.OboDetails)) return false;
    if (!object.Equals(SelfDetails, other.SelfDetails)) return false;
    if (!object.Equals(TraderDetails, other.TraderDetails)) return false;
    if (!object.Equals(AccountDetails, other.AccountDetails)) return false;
    if (!object.Equals(ComplianceProfiles, other.ComplianceProfiles)) return false;
    if (ContentCase != other.ContentCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1, XORs in the active member's hash and then the case number. For example, with
    // SelfDetails active the hash is 1 ^ SelfDetails.GetHashCode() ^ 4; with no case set and no
    // unknown fields it is 1 ^ 0 = 1.
    int hash = 1;
    if (contentCase_ == ContentOneofCase.AllegeCompanies) hash ^= AllegeCompanies.GetHashCode();
    if (contentCase_ == ContentOneofCase.OboCompanies) hash ^= OboCompanies.GetHashCode();
    if (contentCase_ == ContentOneofCase.OboDetails) hash ^= OboDetails.GetHashCode();
    if (contentCase_ == ContentOneofCase.SelfDetails) hash ^= SelfDetails.GetHashCode();
    if (contentCase_ == ContentOneofCase.TraderDetails) hash ^= TraderDetails.GetHashCode();
    if (contentCase_ == ContentOneofCase.AccountDetails) hash ^= AccountDetails.GetHashCode();
    if (contentCase_ == ContentOneofCase.ComplianceProfiles) hash ^= ComplianceProfiles.GetHashCode();
    hash ^= (int) contentCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces JSON text for diagnostics through JsonFormatter.ToDiagnosticString; this is not the
    // binary wire format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes at most one oneof member as a length-delimited field, then the unknown fields; with
  /// ContentCase None and no unknown fields nothing at all is written.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (contentCase_ == ContentOneofCase.AllegeCompanies) {
      // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2. The later tags follow
      // the same rule, e.g. 58 = (7 << 3) | 2.
      output.WriteRawTag(10);
      output.WriteMessage(AllegeCompanies);
    }
    if (contentCase_ == ContentOneofCase.OboCompanies) {
      output.WriteRawTag(18);
      output.WriteMessage(OboCompanies);
    }
    if (contentCase_ == ContentOneofCase.OboDetails) {
      output.WriteRawTag(26);
      output.WriteMessage(OboDetails);
    }
    if (contentCase_ == ContentOneofCase.SelfDetails) {
      output.WriteRawTag(34);
      output.WriteMessage(SelfDetails);
    }
    if (contentCase_ == ContentOneofCase.TraderDetails) {
      output.WriteRawTag(42);
      output.WriteMessage(TraderDetails);
    }
    if (contentCase_ == ContentOneofCase.AccountDetails) {
      output.WriteRawTag(50);
      output.WriteMessage(AccountDetails);
    }
    if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
      output.WriteRawTag(58);
      output.WriteMessage(ComplianceProfiles);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Mirrors WriteTo branch for branch, so the result equals the number of bytes WriteTo emits for
  /// the same state.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (contentCase_ == ContentOneofCase.AllegeCompanies) {
      // The 1 is the tag byte: every tag here is below 128, so its varint takes one byte;
      // ComputeMessageSize adds the length prefix to the sub-message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(AllegeCompanies);
    }
    if (contentCase_ == ContentOneofCase.OboCompanies) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OboCompanies);
    }
    if (contentCase_ == ContentOneofCase.OboDetails) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OboDetails);
    }
    if (contentCase_ == ContentOneofCase.SelfDetails) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SelfDetails);
    }
    if (contentCase_ == ContentOneofCase.TraderDetails) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TraderDetails);
    }
    if (contentCase_ == ContentOneofCase.AccountDetails) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(AccountDetails);
    }
    if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplianceProfiles);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Merges another in-memory message into this one; when other has ContentCase None the oneof
  /// content here is left unchanged.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(IceBlockPermissionsResponse other) {
    if (other == null) {
      return;
    }
    switch (other.ContentCase) {
      case ContentOneofCase.AllegeCompanies:
        // Creates an empty member only when this message lacks one; since the getter returns null
        // whenever a different member is active, this also switches the case and discards the
        // previous member, while a matching case is merged into the existing instance in place.
        if (AllegeCompanies == null) {
          AllegeCompanies = new global::Com.Vellanex.Welsalio.Proto.IceBlockAllegeCompanyListResponse();
        }
        AllegeCompanies.MergeFrom(other.AllegeCompanies);
        break;
      case ContentOneofCase.OboCompanies:
        if (OboCompanies == null) {
          OboCompanies = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyListResponse();
        }
        OboCompanies.MergeFrom(other.OboCompanies);
        break;
      case ContentOneofCase.OboDetails:
        if (OboDetails == null) {
          OboDetails = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyDetailsPermissionsResponse();
        }
        OboDetails.MergeFrom(other.OboDetails);
        break;
      case ContentOneofCase.SelfDetails:
        if (SelfDetails == null) {
          SelfDetails = new global::Com.Vellanex.Welsalio.Proto.IceBlockSelfDetailsResponse();
        }
        SelfDetails.MergeFrom(other.SelfDetails);
        break;
      case ContentOneofCase.TraderDetails:
        if (TraderDetails == null) {
          TraderDetails = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboTraderDetailsResponse();
        }
        TraderDetails.MergeFrom(other.TraderDetails);
        break;
      case ContentOneofCase.AccountDetails:
        if (AccountDetails == null) {
          AccountDetails = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboAccountDetailsResponse();
        }
        AccountDetails.MergeFrom(other.AccountDetails);
        break;
      case ContentOneofCase.ComplianceProfiles:
        if (ComplianceProfiles == null) {
          ComplianceProfiles = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboComplianceProfileResponse();
        }
        ComplianceProfiles.MergeFrom(other.ComplianceProfiles);
        break;
    }
    // Unknown fields from other are added to this message's own set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 once the input, or the current length limit when this message is nested,
    // is used up, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any tag not listed below is stored in _unknownFields rather than dropped. This
          // includes a known field number sent with another wire type, e.g. tag 8 for field 1 as a
          // varint.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockAllegeCompanyListResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockAllegeCompanyListResponse();
          // When the same member was already read, its content is copied into the new builder
          // first, so repeated occurrences of a field on the wire merge rather than replace. A
          // different active member is discarded by the assignment below.
          if (contentCase_ == ContentOneofCase.AllegeCompanies) {
            subBuilder.MergeFrom(AllegeCompanies);
          }
          // ReadMessage reads the length prefix and limits the nested parse to that many bytes.
          input.ReadMessage(subBuilder);
          // Assigning through the setter both stores the builder and sets the case, so the last
          // oneof member read from the wire decides ContentCase.
          AllegeCompanies = subBuilder;
          break;
        }
        case 18: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyListResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyListResponse();
          if (contentCase_ == ContentOneofCase.OboCompanies) {
            subBuilder.MergeFrom(OboCompanies);
          }
          input.ReadMessage(subBuilder);
          OboCompanies = subBuilder;
          break;
        }
        case 26: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyDetailsPermissionsResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboCompanyDetailsPermissionsResponse();
          if (contentCase_ == ContentOneofCase.OboDetails) {
            subBuilder.MergeFrom(OboDetails);
          }
          input.ReadMessage(subBuilder);
          OboDetails = subBuilder;
          break;
        }
        case 34: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockSelfDetailsResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockSelfDetailsResponse();
          if (contentCase_ == ContentOneofCase.SelfDetails) {
            subBuilder.MergeFrom(SelfDetails);
          }
          input.ReadMessage(subBuilder);
          SelfDetails = subBuilder;
          break;
        }
        case 42: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockOboTraderDetailsResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboTraderDetailsResponse();
          if (contentCase_ == ContentOneofCase.TraderDetails) {
            subBuilder.MergeFrom(TraderDetails);
          }
          input.ReadMessage(subBuilder);
          TraderDetails = subBuilder;
          break;
        }
        case 50: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockOboAccountDetailsResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboAccountDetailsResponse();
          if (contentCase_ == ContentOneofCase.AccountDetails) {
            subBuilder.MergeFrom(AccountDetails);
          }
          input.ReadMessage(subBuilder);
          AccountDetails = subBuilder;
          break;
        }
        case 58: {
          global::Com.Vellanex.Welsalio.Proto.IceBlockOboComplianceProfileResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockOboComplianceProfileResponse();
          if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
            subBuilder.MergeFrom(ComplianceProfiles);
          }
          input.ReadMessage(subBuilder);
          ComplianceProfiles = subBuilder;
          break;
        }
      }
    }
  }

}

/// <summary>
/// List user blocks that allow a compan to allege trades with service
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed class IceBlockAllegeCompanyListRequest : pb::IMessage<IceBlockAllegeCompanyListRequest>
    , pb::IDeepCloneable<IceBlockAllegeCompanyListRequest> {
  private static readonly pb::MessageParser<IceBlockAllegeCompanyListRequest> _parser = new pb::MessageParser<IceBlockAllegeCompanyListRequest>(() => new IceBlockAllegeCompanyListRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<IceBlockAllegeCompanyListRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[21]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListRequest(IceBlockAllegeCompanyListRequest other) : this() {
    // Copies the string reference; strings are immutable, so the copy cannot be changed through
    // the source.
    tradeType_ = other.tradeType_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListRequest Clone() {
    return new IceBlockAllegeCompanyListRequest(this);
  }

  /// <summary>Field number for the "TradeType" field.</summary>
  public const int TradeTypeFieldNumber = 1;
  /// <summary>
  /// Defaults to the empty string, which stands for an unset field; it is never null because the
  /// setter rejects null.
  /// </summary>
  private string tradeType_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string TradeType {
    get { return tradeType_; }
    set {
      // CheckNotNull throws ArgumentNullException for null, so callers must assign "" to clear the
      // field.
      tradeType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as IceBlockAllegeCompanyListRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(IceBlockAllegeCompanyListRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // C# string inequality is ordinal, and an unset field compares equal to one set to "" because
    // both hold "".
    if (TradeType != other.TradeType) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // The empty default adds nothing to the hash, so a fresh request with no unknown fields hashes
    // to 1.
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
    // An empty string is skipped, so a request with TradeType "" and no unknown fields writes zero
    // bytes. With "ab" it writes tag 10, length byte 2 and two UTF-8 bytes, four bytes in all.
    if (TradeType.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(TradeType);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (TradeType.Length != 0) {
      // ComputeStringSize counts the length prefix plus the UTF-8 bytes; for "ab" that is 1 + 2 =
      // 3, and adding the tag gives 4, matching WriteTo.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TradeType);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(IceBlockAllegeCompanyListRequest other) {
    if (other == null) {
      return;
    }
    // Only a non-empty value overwrites, so merging in a request whose TradeType is "" keeps this
    // one's value: "A" merged with "" stays "A", while "A" merged with "B" becomes "B".
    if (other.TradeType.Length != 0) {
      TradeType = other.TradeType;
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
          // A repeated field 1 on the wire replaces the earlier value, so the last one read wins.
          TradeType = input.ReadString();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Specifies if the actor can block allegences by this company
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed class IceBlockAllegeCompanyListResponse : pb::IMessage<IceBlockAllegeCompanyListResponse>
    , pb::IDeepCloneable<IceBlockAllegeCompanyListResponse> {
  private static readonly pb::MessageParser<IceBlockAllegeCompanyListResponse> _parser = new pb::MessageParser<IceBlockAllegeCompanyListResponse>(() => new IceBlockAllegeCompanyListResponse());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<IceBlockAllegeCompanyListResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[22]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListResponse(IceBlockAllegeCompanyListResponse other) : this() {
    // Clones the ListInt32 so the copy does not share a mutable list with the source; a null list
    // stays null.
    companyIds_ = other.companyIds_ != null ? other.companyIds_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceBlockAllegeCompanyListResponse Clone() {
    return new IceBlockAllegeCompanyListResponse(this);
  }

  /// <summary>Field number for the "CompanyIds" field.</summary>
  public const int CompanyIdsFieldNumber = 1;
  /// <summary>
  /// Null means the field is absent; unlike the string field, null is an accepted value and the
  /// setter does not check it.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.ListInt32 companyIds_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.ListInt32 CompanyIds {
    get { return companyIds_; }
    set {
      companyIds_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as IceBlockAllegeCompanyListResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(IceBlockAllegeCompanyListResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two nulls as equal and null against non-null as unequal, and otherwise
    // defers to ListInt32's own Equals.
    if (!object.Equals(CompanyIds, other.CompanyIds)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Only a present list contributes, so a response with no list and no unknown fields hashes to
    // 1.
    if (companyIds_ != null) hash ^= CompanyIds.GetHashCode();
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
    // Presence, not content, decides whether the field is written: any non-null ListInt32 is
    // emitted, so absent and present-but-empty stay distinguishable on the wire.
    if (companyIds_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(CompanyIds);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (companyIds_ != null) {
      // The 1 is the single byte of tag 10; ComputeMessageSize adds the length prefix to the list
      // message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CompanyIds);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(IceBlockAllegeCompanyListResponse other) {
    if (other == null) {
      return;
    }
    // A missing list in other changes nothing here; otherwise this side gets a new ListInt32 if it
    // has none, and other's list is merged into it.
    if (other.companyIds_ != null) {
      if (companyIds_ == null) {
        CompanyIds = new global::Com.Vellanex.Welsalio.Proto.ListInt32();
      }
      CompanyIds.MergeFrom(other.CompanyIds);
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
          // Unlike the oneof fields, the list is filled in place: a second field 1 on the wire
          // merges into the same ListInt32 instance instead of building a new one.
          if (companyIds_ == null) {
            CompanyIds = new global::Com.Vellanex.Welsalio.Proto.ListInt32();
          }
          // ReadMessage reads the length prefix and restricts the nested parse to that many bytes
          // before ListInt32 consumes them.
          input.ReadMessage(CompanyIds);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
