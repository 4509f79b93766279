/*
 * Defines three Google.Protobuf message classes: a response envelope that carries a long request
 * id plus at most one of nine payload messages in a oneof, a request with no declared fields, and
 * a response holding a repeated list of StrategyType entries. Each class parses bytes through its
 * MergeFrom(CodedInputStream) loop, encodes with WriteTo and predicts the encoded length with
 * CalculateSize, so these three methods must agree on tags and on which default values are
 * skipped. The envelope's oneof state lives in two fields, content_ and contentCase_, which every
 * payload setter and ClearContent update together. Tags that match no case are kept in
 * _unknownFields and written back out, so they survive a parse-and-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using System;
using System.Diagnostics;
namespace Com.Vellanex.Welsalio.Proto {
  /// <summary>
  ///confirm, timer, bust
  /// IceBlockResponse is used both for interactive (i.e. clientRequestId is set) and "streaming" responses coming back
  /// over an Order Execution Block response stream.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class IceBlockResponse : pb::IMessage<IceBlockResponse>, pb::IDeepCloneable<IceBlockResponse> {
    /// <summary>
    /// Shared parser whose factory creates an empty message that MergeFrom(CodedInputStream) then
    /// fills.
    /// </summary>
    private static readonly pb::MessageParser<IceBlockResponse> _parser = new pb::MessageParser<IceBlockResponse>(() => new IceBlockResponse());
    /// <summary>
    /// Holds wire fields whose tags match no case in MergeFrom; it stays null until one appears,
    /// which is why every use checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<IceBlockResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Picks this class's descriptor by position 1 in IceBlockMessagesReflection's message list,
      // so the index depends on the declaration order there; reflection and ToString rely on it.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockResponse(IceBlockResponse other) : this() {
      // The scalar id is copied directly, while only the payload named by ContentCase is
      // deep-cloned; with ContentCase None nothing is assigned and the copy stays None. Assigning
      // through the property setters also sets contentCase_ on the new instance.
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
        case ContentOneofCase.StartTimer:
          StartTimer = other.StartTimer.Clone();
          break;
        case ContentOneofCase.Confirm:
          Confirm = other.Confirm.Clone();
          break;
      }

      // Gives the copy its own unknown-field set, so later merges into one message do not show up
      // in the other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockResponse Clone() {
      // Delegates to the copy constructor, so the clone is deep for the active payload and unknown
      // fields.
      return new IceBlockResponse(this);
    }

    /// <summary>Field number for the "clientRequestId" field.</summary>
    public const int ClientRequestIdFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default: WriteTo and CalculateSize skip it and
    /// MergeFrom(IceBlockResponse) ignores it, so an id of zero cannot be told apart from an absent
    /// one.
    /// </summary>
    private long clientRequestId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long ClientRequestId {
      get { return clientRequestId_; }
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the "ticket" field.</summary>
    public const int TicketFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketResponse Ticket {
      // Returns null unless Ticket is the active case, so reading a payload other than the one set
      // yields null instead of a cast failure; the other payload getters behave the same way.
      get { return contentCase_ == ContentOneofCase.Ticket ? (IceBlockTicketResponse) content_ : null; }
      set {
        // Setting any payload replaces whatever content_ held. Setting null clears the oneof to
        // None even when another payload is active; for example, with Bust set, assigning Ticket =
        // null makes ContentCase None and Bust then reads null.
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Ticket;
      }
    }

    /// <summary>Field number for the "permissions" field.</summary>
    public const int PermissionsFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockPermissionsResponse Permissions {
      get { return contentCase_ == ContentOneofCase.Permissions ? (IceBlockPermissionsResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Permissions;
      }
    }

    /// <summary>Field number for the "productConfig" field.</summary>
    public const int ProductConfigFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ProductGroupConfigResponse ProductConfig {
      get { return contentCase_ == ContentOneofCase.ProductConfig ? (ProductGroupConfigResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ProductConfig;
      }
    }

    /// <summary>Field number for the "submission" field.</summary>
    public const int SubmissionFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketSubmissionResponse Submission {
      get { return contentCase_ == ContentOneofCase.Submission ? (IceBlockTicketSubmissionResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Submission;
      }
    }

    /// <summary>Field number for the "strategyDefinitions" field.</summary>
    public const int StrategyDefinitionsFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesResponse StrategyDefinitions {
      get { return contentCase_ == ContentOneofCase.StrategyDefinitions ? (StrategyTypesResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.StrategyDefinitions;
      }
    }

    /// <summary>Field number for the "bulkUpload" field.</summary>
    public const int BulkUploadFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockBulkUploadParseResponse BulkUpload {
      get { return contentCase_ == ContentOneofCase.BulkUpload ? (IceBlockBulkUploadParseResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.BulkUpload;
      }
    }

    /// <summary>Field number for the "bust" field.</summary>
    public const int BustFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTradeBustResponse Bust {
      get { return contentCase_ == ContentOneofCase.Bust ? (IceBlockTradeBustResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Bust;
      }
    }

    /// <summary>Field number for the "startTimer" field.</summary>
    public const int StartTimerFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StartTicketTimerNotification StartTimer {
      get { return contentCase_ == ContentOneofCase.StartTimer ? (StartTicketTimerNotification) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.StartTimer;
      }
    }

    /// <summary>Field number for the "confirm" field.</summary>
    public const int ConfirmFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTradeConfirmResponse Confirm {
      get { return contentCase_ == ContentOneofCase.Confirm ? (IceBlockTradeConfirmResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Confirm;
      }
    }

    /// <summary>
    /// Single slot shared by all nine payloads; its runtime type matches contentCase_ because only
    /// the setters and ClearContent write either field.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Each case value equals its payload's field number (2 to 10), and None is 0;
      /// clientRequestId, field 1, sits outside the oneof, so 1 has no case.
      /// </summary>
      None = 0,
      Ticket = 2,
      Permissions = 3,
      ProductConfig = 4,
      Submission = 5,
      StrategyDefinitions = 6,
      BulkUpload = 7,
      Bust = 8,
      StartTimer = 9,
      Confirm = 10,
    }
    /// <summary>
    /// A new message starts with no payload, so every payload getter reads null.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Resets both halves of the oneof together, keeping contentCase_ and content_ consistent.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The `as` cast yields null for any other type, and the typed overload returns false for
      // null.
      return Equals(other as IceBlockResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(IceBlockResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // A zero id equals a zero id, which matches GetHashCode skipping zero.
      if (ClientRequestId != other.ClientRequestId) return false;
      // Inactive payload getters read null on both sides, so these checks pass only when both
      // messages hold equal payloads in the same case; a Ticket against a Permissions fails at the
      // Ticket comparison.
      if (!object.Equals(Ticket, other.Ticket)) return false;
      if (!object.Equals(Permissions, other.Permissions)) return false;
      if (!object.Equals(ProductConfig, other.ProductConfig)) return false;
      if (!object.Equals(Submission, other.Submission)) return false;
      if (!object.Equals(StrategyDefinitions, other.StrategyDefinitions)) return false;
      if (!object.Equals(BulkUpload, other.BulkUpload)) return false;
      if (!object.Equals(Bust, other.Bust)) return false;
      if (!object.Equals(StartTimer, other.StartTimer)) return false;
      if (!object.Equals(Confirm, other.Confirm)) return false;
      if (ContentCase != other.ContentCase) return false;
      // The static object.Equals treats two null unknown-field sets as equal and null against a
      // non-empty set as unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each present part; for example, a message with only a Ticket
      // hashes as 1 ^ Ticket.GetHashCode() ^ 2, the 2 coming from the case value.
      int hash = 1;
      // Skipped at zero so that equal messages, which compare zero to zero, still hash alike.
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      if (contentCase_ == ContentOneofCase.Ticket) hash ^= Ticket.GetHashCode();
      if (contentCase_ == ContentOneofCase.Permissions) hash ^= Permissions.GetHashCode();
      if (contentCase_ == ContentOneofCase.ProductConfig) hash ^= ProductConfig.GetHashCode();
      if (contentCase_ == ContentOneofCase.Submission) hash ^= Submission.GetHashCode();
      if (contentCase_ == ContentOneofCase.StrategyDefinitions) hash ^= StrategyDefinitions.GetHashCode();
      if (contentCase_ == ContentOneofCase.BulkUpload) hash ^= BulkUpload.GetHashCode();
      if (contentCase_ == ContentOneofCase.Bust) hash ^= Bust.GetHashCode();
      if (contentCase_ == ContentOneofCase.StartTimer) hash ^= StartTimer.GetHashCode();
      if (contentCase_ == ContentOneofCase.Confirm) hash ^= Confirm.GetHashCode();
      // Mixing in the case number separates otherwise equal hashes of payloads held under
      // different cases.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON text meant for logs and debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Written only when nonzero; tag 8 is (1 << 3) | 0, field 1 with the varint wire type.
      if (ClientRequestId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(ClientRequestId);
      }
      // Only the active case passes its check, so at most one payload is written.
      if (contentCase_ == ContentOneofCase.Ticket) {
        // Tag 18 is (2 << 3) | 2, field 2 with the length-delimited wire type; the other payload
        // tags follow the same formula, up to 82 for field 10 ((10 << 3) | 2).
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
      if (contentCase_ == ContentOneofCase.StartTimer) {
        output.WriteRawTag(74);
        output.WriteMessage(StartTimer);
      }
      if (contentCase_ == ContentOneofCase.Confirm) {
        output.WriteRawTag(82);
        output.WriteMessage(Confirm);
      }
      // Unknown fields are written after all known ones, so if they were interleaved with known
      // fields on input, their position relative to those fields changes on output.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must include and skip exactly the same fields as WriteTo, because this total becomes the
      // length prefix when the message is nested inside another.
      int size = 0;
      if (ClientRequestId != 0L) {
        // One byte for the tag, since every tag here is below 128 and fits in one varint byte,
        // plus the value's varint length; an id of 300 needs 2 bytes, giving 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Ticket) {
        // ComputeMessageSize counts the nested message's length prefix as well as its body.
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
      if (contentCase_ == ContentOneofCase.StartTimer) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartTimer);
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
    public void MergeFrom(IceBlockResponse other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // A zero id in the source does not overwrite a nonzero id here, since zero reads as unset.
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      // If the source has no payload, no case matches and this message keeps its own payload.
      switch (other.ContentCase) {
        case ContentOneofCase.Ticket:
          // When the source's case differs from this one, this getter reads null, so a fresh
          // payload is created and the setter switches the case, discarding the old payload; when
          // the cases match, the two payloads merge field by field.
          if (Ticket == null) {
            Ticket = new IceBlockTicketResponse();
          }
          Ticket.MergeFrom(other.Ticket);
          break;
        case ContentOneofCase.Permissions:
          if (Permissions == null) {
            Permissions = new IceBlockPermissionsResponse();
          }
          Permissions.MergeFrom(other.Permissions);
          break;
        case ContentOneofCase.ProductConfig:
          if (ProductConfig == null) {
            ProductConfig = new ProductGroupConfigResponse();
          }
          ProductConfig.MergeFrom(other.ProductConfig);
          break;
        case ContentOneofCase.Submission:
          if (Submission == null) {
            Submission = new IceBlockTicketSubmissionResponse();
          }
          Submission.MergeFrom(other.Submission);
          break;
        case ContentOneofCase.StrategyDefinitions:
          if (StrategyDefinitions == null) {
            StrategyDefinitions = new StrategyTypesResponse();
          }
          StrategyDefinitions.MergeFrom(other.StrategyDefinitions);
          break;
        case ContentOneofCase.BulkUpload:
          if (BulkUpload == null) {
            BulkUpload = new IceBlockBulkUploadParseResponse();
          }
          BulkUpload.MergeFrom(other.BulkUpload);
          break;
        case ContentOneofCase.Bust:
          if (Bust == null) {
            Bust = new IceBlockTradeBustResponse();
          }
          Bust.MergeFrom(other.Bust);
          break;
        case ContentOneofCase.StartTimer:
          if (StartTimer == null) {
            StartTimer = new StartTicketTimerNotification();
          }
          StartTimer.MergeFrom(other.StartTimer);
          break;
        case ContentOneofCase.Confirm:
          if (Confirm == null) {
            Confirm = new IceBlockTradeConfirmResponse();
          }
          Confirm.MergeFrom(other.Confirm);
          break;
      }

      // Combines both unknown-field sets, creating one here if only the source had any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 once the input, or the current nested-message length limit, is used up,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched exactly lands here, including a known field number sent with a
            // different wire type; for example, tag 9 (field 1 as fixed64) is kept as unknown
            // instead of setting ClientRequestId.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If tag 8 appears more than once, the last value read wins.
            ClientRequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // A fresh instance is always built and assigned, so any reference a caller held to the
            // old payload object does not see the new data.
            IceBlockTicketResponse subBuilder = new IceBlockTicketResponse();
            // If the same payload was already active, its contents are copied in first so a
            // repeated occurrence on the wire merges onto it; otherwise the bytes start from an
            // empty message and replace whatever case was active.
            if (contentCase_ == ContentOneofCase.Ticket) {
              subBuilder.MergeFrom(Ticket);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter switches contentCase_ to Ticket; every payload case
            // below follows this same sequence.
            Ticket = subBuilder;
            break;
          }
          case 26: {
            IceBlockPermissionsResponse subBuilder = new IceBlockPermissionsResponse();
            if (contentCase_ == ContentOneofCase.Permissions) {
              subBuilder.MergeFrom(Permissions);
            }
            input.ReadMessage(subBuilder);
            Permissions = subBuilder;
            break;
          }
          case 34: {
            ProductGroupConfigResponse subBuilder = new ProductGroupConfigResponse();
            if (contentCase_ == ContentOneofCase.ProductConfig) {
              subBuilder.MergeFrom(ProductConfig);
            }
            input.ReadMessage(subBuilder);
            ProductConfig = subBuilder;
            break;
          }
          case 42: {
            IceBlockTicketSubmissionResponse subBuilder = new IceBlockTicketSubmissionResponse();
            if (contentCase_ == ContentOneofCase.Submission) {
              subBuilder.MergeFrom(Submission);
            }
            input.ReadMessage(subBuilder);
            Submission = subBuilder;
            break;
          }
          case 50: {
            StrategyTypesResponse subBuilder = new StrategyTypesResponse();
            if (contentCase_ == ContentOneofCase.StrategyDefinitions) {
              subBuilder.MergeFrom(StrategyDefinitions);
            }
            input.ReadMessage(subBuilder);
            StrategyDefinitions = subBuilder;
            break;
          }
          case 58: {
            IceBlockBulkUploadParseResponse subBuilder = new IceBlockBulkUploadParseResponse();
            if (contentCase_ == ContentOneofCase.BulkUpload) {
              subBuilder.MergeFrom(BulkUpload);
            }
            input.ReadMessage(subBuilder);
            BulkUpload = subBuilder;
            break;
          }
          case 66: {
            IceBlockTradeBustResponse subBuilder = new IceBlockTradeBustResponse();
            if (contentCase_ == ContentOneofCase.Bust) {
              subBuilder.MergeFrom(Bust);
            }
            input.ReadMessage(subBuilder);
            Bust = subBuilder;
            break;
          }
          case 74: {
            StartTicketTimerNotification subBuilder = new StartTicketTimerNotification();
            if (contentCase_ == ContentOneofCase.StartTimer) {
              subBuilder.MergeFrom(StartTimer);
            }
            input.ReadMessage(subBuilder);
            StartTimer = subBuilder;
            break;
          }
          case 82: {
            IceBlockTradeConfirmResponse subBuilder = new IceBlockTradeConfirmResponse();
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

  /// <summary>
  /// Request a list of strategy types supported by the Order Execution Block
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class StrategyTypesRequest : pb::IMessage<StrategyTypesRequest>, pb::IDeepCloneable<StrategyTypesRequest> {
    /// <summary>
    /// Shared parser for a message that declares no fields.
    /// </summary>
    private static readonly pb::MessageParser<StrategyTypesRequest> _parser = new pb::MessageParser<StrategyTypesRequest>(() => new StrategyTypesRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<StrategyTypesRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 2 in IceBlockMessagesReflection's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesRequest(StrategyTypesRequest other) : this() {
      // With no declared fields, copying consists only of duplicating the unknown fields.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesRequest Clone() {
      return new StrategyTypesRequest(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as StrategyTypesRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(StrategyTypesRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Two instances are equal exactly when their unknown fields are equal, so two empty
      // instances compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // An instance with no unknown fields hashes to 1.
      int hash = 1;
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
      // With no unknown fields nothing is written, so the encoded message is zero bytes long.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Matches WriteTo: 0 for an instance with no unknown fields.
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(StrategyTypesRequest other) {
      // A null source is ignored.
      if (other == null) {
        return;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Every tag falls to the default branch, so all incoming fields are kept as unknown and
      // written back out by WriteTo.
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
        }
      }
    }

  }

  /// <summary>
  /// Submessage with information about a strategy type
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class StrategyTypesResponse : pb::IMessage<StrategyTypesResponse>, pb::IDeepCloneable<StrategyTypesResponse> {
    private static readonly pb::MessageParser<StrategyTypesResponse> _parser = new pb::MessageParser<StrategyTypesResponse>(() => new StrategyTypesResponse());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<StrategyTypesResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 3 in IceBlockMessagesReflection's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesResponse(StrategyTypesResponse other) : this() {
      // RepeatedField.Clone clones each StrategyType element, so the copy's list and entries are
      // independent of the source.
      type_ = other.type_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public StrategyTypesResponse Clone() {
      return new StrategyTypesResponse(this);
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2: each StrategyType is written as its own length-delimited entry
    /// under field 1 and read back with StrategyType.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.StrategyType> _repeated_type_codec
        = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.StrategyType.Parser);
    /// <summary>
    /// Readonly and never null; Type has no setter, so callers change the list's contents rather
    /// than replace it.
    /// </summary>
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StrategyType> type_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StrategyType>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StrategyType> Type {
      get { return type_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as StrategyTypesResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(StrategyTypesResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares element by element in order, so the same entries in a
      // different order are unequal.
      if(!type_.Equals(other.type_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // The list's hash is mixed in even when empty, so an empty response hashes from 1 and the
      // list's empty hash.
      hash ^= type_.GetHashCode();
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
      // Writes each element under tag 10; an empty list writes nothing.
      type_.WriteTo(output, _repeated_type_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // Each element costs one tag byte, its length prefix and its body; two elements of 5 bytes
      // each add 2 × (1 + 1 + 5) = 14.
      size += type_.CalculateSize(_repeated_type_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(StrategyTypesResponse other) {
      // A null source is ignored.
      if (other == null) {
        return;
      }
      // Add appends rather than replaces, so merging [a, b] with [c] yields [a, b, c], and
      // duplicates are kept.
      type_.Add(other.type_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Loops until ReadTag returns 0 at the end of the input or the nested length limit.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Appends the entry at this tag; repeated tag-10 entries build up the list in wire
            // order.
            type_.AddEntriesFrom(input, _repeated_type_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
