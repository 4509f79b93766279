/*
 * A protobuf request message that carries a 64-bit client request id plus at most one of eight
 * sub-request payloads held in the "Content" oneof. All eight payload properties share the single
 * slot content_ and the case tag contentCase_, so setting one replaces whichever payload was there
 * before. WriteTo and CalculateSize must agree byte for byte, because nested messages are
 * length-prefixed using the computed size. MergeFrom(CodedInputStream) reads the same tags back,
 * and any tag it does not recognise is kept in _unknownFields and written out again on
 * serialization, so unknown data survives a parse and write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

/// <summary>
/// Sealed message type whose content is one request id and one oneof; equality, hashing, copying
/// and merging all treat the oneof as a single (case, payload) pair.
/// </summary>
public sealed class IceBlockRequest : pb::IMessage<IceBlockRequest>
{
    /// <summary>
    /// Shared parser whose factory builds an empty instance for each parse, so parsed messages
    /// never share state with one another.
    /// </summary>
    private static readonly pb::MessageParser<IceBlockRequest> _parser = new pb::MessageParser<IceBlockRequest>(() => new IceBlockRequest());
    /// <summary>
    /// Stays null until an unknown tag is parsed or merged in, which is why every use of it below
    /// is null-checked.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<IceBlockRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 ties this class to the first message type in IceBlockMessagesReflection's file
      // descriptor, so the index must change if that order changes.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockRequest(IceBlockRequest other) : this() {
      // The id is a value type and is copied directly, while the active payload is deep-copied
      // with Clone so the new message shares no mutable sub-message with the source; when the
      // source case is None, the switch matches nothing and the copy's content stays empty.
      clientRequestId_ = other.clientRequestId_;
      switch (other.ContentCase) {
        case ContentOneofCase.Ticket:
          Ticket = other.Ticket.Clone();
          break;
        case ContentOneofCase.Permissions:
          Permissions = other.Permissions.Clone();
          break;
        case ContentOneofCase.ProductConfig:
          ProductConfig = other.ProductConfig.Clone();
          break;
        case ContentOneofCase.Submission:
          Submission = other.Submission.Clone();
          break;
        case ContentOneofCase.StrategyDefinitions:
          StrategyDefinitions = other.StrategyDefinitions.Clone();
          break;
        case ContentOneofCase.BulkUpload:
          BulkUpload = other.BulkUpload.Clone();
          break;
        case ContentOneofCase.Bust:
          Bust = other.Bust.Clone();
          break;
        case ContentOneofCase.Confirm:
          Confirm = other.Confirm.Clone();
          break;
      }
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockRequest Clone() {
      // Goes through the copy constructor, so the result is a deep copy that includes unknown
      // fields.
      return new IceBlockRequest(this);
    }

    /// <summary>Field number for the "ClientRequestId" field.</summary>
    public const int ClientRequestIdFieldNumber = 1;
    /// <summary>
    /// Proto3 scalar: 0 counts as "not set", so WriteTo skips it, CalculateSize adds nothing for it
    /// and MergeFrom(IceBlockRequest) never copies a 0 over an existing value.
    /// </summary>
    private long clientRequestId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long ClientRequestId {
      get { return clientRequestId_; }
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the "Ticket" field.</summary>
    public const int TicketFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketRequest Ticket {
      // Returns the payload only when this case is active; while another case is set it returns
      // null, even though content_ is not null.
      get { return contentCase_ == ContentOneofCase.Ticket ? (global::Com.Vellanex.Welsalio.Proto.IceBlockTicketRequest) content_ : null; }
      set {
        content_ = value;
        // Assigning null clears the whole oneof, not just this case: setting Ticket = null while
        // Permissions is active sets content_ to null and the case to None, so the Permissions
        // payload is lost as well.
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Ticket;
      }
    }

    /// <summary>Field number for the "Permissions" field.</summary>
    public const int PermissionsFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockPermissionsRequest Permissions {
      get { return contentCase_ == ContentOneofCase.Permissions ? (global::Com.Vellanex.Welsalio.Proto.IceBlockPermissionsRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Permissions;
      }
    }

    /// <summary>Field number for the "ProductConfig" field.</summary>
    public const int ProductConfigFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ProductGroupConfigRequest ProductConfig {
      get { return contentCase_ == ContentOneofCase.ProductConfig ? (global::Com.Vellanex.Welsalio.Proto.ProductGroupConfigRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ProductConfig;
      }
    }

    /// <summary>Field number for the "Submission" field.</summary>
    public const int SubmissionFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSubmissionRequest Submission {
      get { return contentCase_ == ContentOneofCase.Submission ? (global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSubmissionRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Submission;
      }
    }

    /// <summary>Field number for the "StrategyDefinitions" field.</summary>
    public const int StrategyDefinitionsFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.StrategyTypesRequest StrategyDefinitions {
      get { return contentCase_ == ContentOneofCase.StrategyDefinitions ? (global::Com.Vellanex.Welsalio.Proto.StrategyTypesRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.StrategyDefinitions;
      }
    }

    /// <summary>Field number for the "BulkUpload" field.</summary>
    public const int BulkUploadFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockBulkUploadParseRequest BulkUpload {
      get { return contentCase_ == ContentOneofCase.BulkUpload ? (global::Com.Vellanex.Welsalio.Proto.IceBlockBulkUploadParseRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.BulkUpload;
      }
    }

    /// <summary>Field number for the "Bust" field.</summary>
    public const int BustFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTradeBustRequest Bust {
      get { return contentCase_ == ContentOneofCase.Bust ? (global::Com.Vellanex.Welsalio.Proto.IceBlockTradeBustRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Bust;
      }
    }

    /// <summary>Field number for the "Confirm" field.</summary>
    public const int ConfirmFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTradeConfirmRequest Confirm {
      get { return contentCase_ == ContentOneofCase.Confirm ? (global::Com.Vellanex.Welsalio.Proto.IceBlockTradeConfirmRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Confirm;
      }
    }

    /// <summary>
    /// The one storage slot shared by all eight payload properties; its runtime type matches
    /// contentCase_ because only the setters above write to it.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "Content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Every case value equals its field number (Ticket = 2 ... Confirm = 9), and None = 0 marks
      /// an empty oneof; GetHashCode also mixes in (int)contentCase_.
      /// </summary>
      None = 0,
      Ticket = 2,
      Permissions = 3,
      ProductConfig = 4,
      Submission = 5,
      StrategyDefinitions = 6,
      BulkUpload = 7,
      Bust = 8,
      Confirm = 9,
    }
    /// <summary>
    /// Starts as None, so a new message reports no content and every payload getter returns null.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Resets both the tag and the slot together, which keeps the rule that content_ is null
      // exactly when the case is None.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // A non-IceBlockRequest argument becomes null through the as cast, and the typed overload
      // then returns false.
      return Equals(other as IceBlockRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(IceBlockRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ClientRequestId != other.ClientRequestId) return false;
      // At most one payload getter is non-null on each side, so these checks come down to
      // comparing the active payloads by value, while the inactive cases compare null with null.
      if (!object.Equals(Ticket, other.Ticket)) return false;
      if (!object.Equals(Permissions, other.Permissions)) return false;
      if (!object.Equals(ProductConfig, other.ProductConfig)) return false;
      if (!object.Equals(Submission, other.Submission)) return false;
      if (!object.Equals(StrategyDefinitions, other.StrategyDefinitions)) return false;
      if (!object.Equals(BulkUpload, other.BulkUpload)) return false;
      if (!object.Equals(Bust, other.Bust)) return false;
      if (!object.Equals(Confirm, other.Confirm)) return false;
      if (ContentCase != other.ContentCase) return false;
      // The static object.Equals treats two null unknown-field sets as equal and a null set and a
      // non-null set as unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Example: with id 5, long.GetHashCode is 5 and hash becomes 1 ^ 5 = 4; when the id is 0 it
      // is skipped, just as it is on the wire.
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      if (contentCase_ == ContentOneofCase.Ticket) hash ^= Ticket.GetHashCode();
      if (contentCase_ == ContentOneofCase.Permissions) hash ^= Permissions.GetHashCode();
      if (contentCase_ == ContentOneofCase.ProductConfig) hash ^= ProductConfig.GetHashCode();
      if (contentCase_ == ContentOneofCase.Submission) hash ^= Submission.GetHashCode();
      if (contentCase_ == ContentOneofCase.StrategyDefinitions) hash ^= StrategyDefinitions.GetHashCode();
      if (contentCase_ == ContentOneofCase.BulkUpload) hash ^= BulkUpload.GetHashCode();
      if (contentCase_ == ContentOneofCase.Bust) hash ^= Bust.GetHashCode();
      if (contentCase_ == ContentOneofCase.Confirm) hash ^= Confirm.GetHashCode();
      // Mixing in the case number separates messages whose only difference is which oneof case is
      // active.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as diagnostic JSON, for logging and debugging rather than for wire
      // exchange.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (ClientRequestId != 0L) {
        // Tag 8 is (field 1 << 3) | wire type 0, the varint encoding used for int64.
        output.WriteRawTag(8);
        output.WriteInt64(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Ticket) {
        // Tag 18 is (field 2 << 3) | wire type 2, a length-delimited field; the other payload tags
        // follow the same pattern up to 74 for field 9.
        output.WriteRawTag(18);
        output.WriteMessage(Ticket);
      }
      if (contentCase_ == ContentOneofCase.Permissions) {
        output.WriteRawTag(26);
        output.WriteMessage(Permissions);
      }
      if (contentCase_ == ContentOneofCase.ProductConfig) {
        output.WriteRawTag(34);
        output.WriteMessage(ProductConfig);
      }
      if (contentCase_ == ContentOneofCase.Submission) {
        output.WriteRawTag(42);
        output.WriteMessage(Submission);
      }
      if (contentCase_ == ContentOneofCase.StrategyDefinitions) {
        output.WriteRawTag(50);
        output.WriteMessage(StrategyDefinitions);
      }
      if (contentCase_ == ContentOneofCase.BulkUpload) {
        output.WriteRawTag(58);
        output.WriteMessage(BulkUpload);
      }
      if (contentCase_ == ContentOneofCase.Bust) {
        output.WriteRawTag(66);
        output.WriteMessage(Bust);
      }
      if (contentCase_ == ContentOneofCase.Confirm) {
        output.WriteRawTag(74);
        output.WriteMessage(Confirm);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after the known ones, so re-serializing a parsed message
        // keeps them, although they may appear in a different position than in the input.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (ClientRequestId != 0L) {
        // The leading 1 is the tag byte: every field number here is 15 or less, so each tag fits
        // in one varint byte; a negative id still takes the full ten-byte varint.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Ticket) {
        // ComputeMessageSize counts the nested message's length prefix as well as its body, which
        // matches what WriteMessage emits.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ticket);
      }
      if (contentCase_ == ContentOneofCase.Permissions) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Permissions);
      }
      if (contentCase_ == ContentOneofCase.ProductConfig) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductConfig);
      }
      if (contentCase_ == ContentOneofCase.Submission) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Submission);
      }
      if (contentCase_ == ContentOneofCase.StrategyDefinitions) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StrategyDefinitions);
      }
      if (contentCase_ == ContentOneofCase.BulkUpload) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BulkUpload);
      }
      if (contentCase_ == ContentOneofCase.Bust) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Bust);
      }
      if (contentCase_ == ContentOneofCase.Confirm) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Confirm);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(IceBlockRequest other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // A 0 in other is treated as absent, so merging cannot reset a non-zero id back to 0.
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      // If this message holds a different case, the getter returns null, so a fresh payload is
      // created and assigned, which drops the old case; if the cases match, the two payloads are
      // merged field by field instead of one replacing the other.
      switch (other.ContentCase) {
        case ContentOneofCase.Ticket:
          if (Ticket == null) {
            Ticket = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketRequest();
          }
          Ticket.MergeFrom(other.Ticket);
          break;
        case ContentOneofCase.Permissions:
          if (Permissions == null) {
            Permissions = new global::Com.Vellanex.Welsalio.Proto.IceBlockPermissionsRequest();
          }
          Permissions.MergeFrom(other.Permissions);
          break;
        case ContentOneofCase.ProductConfig:
          if (ProductConfig == null) {
            ProductConfig = new global::Com.Vellanex.Welsalio.Proto.ProductGroupConfigRequest();
          }
          ProductConfig.MergeFrom(other.ProductConfig);
          break;
        case ContentOneofCase.Submission:
          if (Submission == null) {
            Submission = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSubmissionRequest();
          }
          Submission.MergeFrom(other.Submission);
          break;
        case ContentOneofCase.StrategyDefinitions:
          if (StrategyDefinitions == null) {
            StrategyDefinitions = new global::Com.Vellanex.Welsalio.Proto.StrategyTypesRequest();
          }
          StrategyDefinitions.MergeFrom(other.StrategyDefinitions);
          break;
        case ContentOneofCase.BulkUpload:
          if (BulkUpload == null) {
            BulkUpload = new global::Com.Vellanex.Welsalio.Proto.IceBlockBulkUploadParseRequest();
          }
          BulkUpload.MergeFrom(other.BulkUpload);
          break;
        case ContentOneofCase.Bust:
          if (Bust == null) {
            Bust = new global::Com.Vellanex.Welsalio.Proto.IceBlockTradeBustRequest();
          }
          Bust.MergeFrom(other.Bust);
          break;
        case ContentOneofCase.Confirm:
          if (Confirm == null) {
            Confirm = new global::Com.Vellanex.Welsalio.Proto.IceBlockTradeConfirmRequest();
          }
          Confirm.MergeFrom(other.Confirm);
          break;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; each tag is handled
      // independently, so fields may arrive in any order or more than once.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // An unrecognised tag is read into _unknownFields instead of being skipped, which is
            // what lets WriteTo emit it again later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If field 1 appears more than once, the last value read wins.
            ClientRequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // A new builder is filled first and then assigned, so the object already held in
            // content_ is never mutated in place.
            global::Com.Vellanex.Welsalio.Proto.IceBlockTicketRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketRequest();
            // When the same case is already active, its current value is merged into the builder
            // first, so a payload split over several occurrences on the wire is combined; if a
            // different case was active, the assignment below replaces it.
            if (contentCase_ == ContentOneofCase.Ticket) {
              subBuilder.MergeFrom(Ticket);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the property also sets contentCase_ to Ticket, so the last oneof
            // field read from the input decides the final case.
            Ticket = subBuilder;
            break;
          }
          case 26: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockPermissionsRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockPermissionsRequest();
            if (contentCase_ == ContentOneofCase.Permissions) {
              subBuilder.MergeFrom(Permissions);
            }
            input.ReadMessage(subBuilder);
            Permissions = subBuilder;
            break;
          }
          case 34: {
            global::Com.Vellanex.Welsalio.Proto.ProductGroupConfigRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ProductGroupConfigRequest();
            if (contentCase_ == ContentOneofCase.ProductConfig) {
              subBuilder.MergeFrom(ProductConfig);
            }
            input.ReadMessage(subBuilder);
            ProductConfig = subBuilder;
            break;
          }
          case 42: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSubmissionRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSubmissionRequest();
            if (contentCase_ == ContentOneofCase.Submission) {
              subBuilder.MergeFrom(Submission);
            }
            input.ReadMessage(subBuilder);
            Submission = subBuilder;
            break;
          }
          case 50: {
            global::Com.Vellanex.Welsalio.Proto.StrategyTypesRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.StrategyTypesRequest();
            if (contentCase_ == ContentOneofCase.StrategyDefinitions) {
              subBuilder.MergeFrom(StrategyDefinitions);
            }
            input.ReadMessage(subBuilder);
            StrategyDefinitions = subBuilder;
            break;
          }
          case 58: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockBulkUploadParseRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockBulkUploadParseRequest();
            if (contentCase_ == ContentOneofCase.BulkUpload) {
              subBuilder.MergeFrom(BulkUpload);
            }
            input.ReadMessage(subBuilder);
            BulkUpload = subBuilder;
            break;
          }
          case 66: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockTradeBustRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockTradeBustRequest();
            if (contentCase_ == ContentOneofCase.Bust) {
              subBuilder.MergeFrom(Bust);
            }
            input.ReadMessage(subBuilder);
            Bust = subBuilder;
            break;
          }
          case 74: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockTradeConfirmRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockTradeConfirmRequest();
            // Same pattern for field 9: existing Confirm data is merged first, then the bytes read
            // from the input are layered over it.
            if (contentCase_ == ContentOneofCase.Confirm) {
              subBuilder.MergeFrom(Confirm);
            }
            input.ReadMessage(subBuilder);
            Confirm = subBuilder;
            break;
          }
        }
      }
    }
}

}

#endregion
