/*
 * Holds one response envelope that pairs a 64-bit client request id with at most one of ten
 * payload messages, and converts it to and from the protocol buffer wire format. The payload is
 * kept in a single object field, content_, tagged by contentCase_, so setting any payload property
 * replaces whatever payload was held before. Writing goes through WriteTo into InternalWriteTo,
 * which emits fields in ascending field number; CalculateSize must add up the same bytes. Reading
 * goes through MergeFrom(CodedInputStream) into InternalMergeFrom, which loops over tags until the
 * input ends and keeps unrecognised fields so that they are written back out unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  #region Messages
  public sealed partial class IceBlockResponse : pb::IMessage<IceBlockResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory lambda gives each parse a fresh empty instance, so parsed
    /// messages never share state.
    /// </summary>
    private static readonly pb::MessageParser<IceBlockResponse> _parser = new pb::MessageParser<IceBlockResponse>(() => new IceBlockResponse());
    /// <summary>
    /// Fields read with tags this type does not know; stays null until one is met, and is then
    /// cloned, compared, hashed, sized and re-emitted with the known fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<IceBlockResponse> Parser { get { return _parser; } }

    /// <summary>
    /// Looks the message up by position in the descriptor of its containing file, so the index must
    /// follow the order in which messages are declared there.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::EvdaTia.IceBlockMessagesReflection.Descriptor.MessageTypes[1]; }
    }

    /// <summary>
    /// Explicit interface member that forwards to the static descriptor, so code holding only an
    /// IMessage gets the same descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Starts with the request id at 0 and no payload (ContentCase None), then runs the
    /// OnConstruction hook.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public IceBlockResponse() {
      OnConstruction();
    }

    /// <summary>
    /// Partial hook with no body here; if no other part of the class supplies one, the call in the
    /// constructor compiles to nothing.
    /// </summary>
    partial void OnConstruction();

    /// <summary>
    /// Deep copy: the id is a value, the active payload is cloned through its own Clone, and
    /// unknown fields are cloned, so changing the copy leaves the source alone. Only the case named
    /// by other.ContentCase is read, so the other nine properties stay null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public IceBlockResponse(IceBlockResponse other) : this() {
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
        case ContentOneofCase.TypeDefinitions:
          TypeDefinitions = other.TypeDefinitions.Clone();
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
        case ContentOneofCase.ValidFutureEntries:
          ValidFutureEntries = other.ValidFutureEntries.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a deep copy made by the copy constructor above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public IceBlockResponse Clone() {
      return new IceBlockResponse(this);
    }

    /// <summary>Field number for the ClientRequestId field.</summary>
    public const int ClientRequestIdFieldNumber = 1;
    /// <summary>
    /// Written to the wire only when non-zero, so 0 and "never set" look the same to a reader and
    /// to MergeFrom.
    /// </summary>
    private long clientRequestId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ClientRequestId {
      get { return clientRequestId_; }
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the Ticket field.</summary>
    public const int TicketFieldNumber = 2;
    /// <summary>
    /// Reading gives null unless Ticket is the active case; the cast cannot fail because only this
    /// setter stores a value under that case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockTicketResponse Ticket {
      get { return contentCase_ == ContentOneofCase.Ticket ? (global::EvdaTia.IceBlockTicketResponse) content_ : null; }
      // Setting null sets the case to None whatever case was active, so assigning null to any
      // payload property clears the whole payload, not just this one.
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Ticket;
      }
    }

    /// <summary>Field number for the Permissions field.</summary>
    public const int PermissionsFieldNumber = 3;
    /// <summary>
    /// Same pattern as Ticket: non-null only while Permissions is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockPermissionsResponse Permissions {
      get { return contentCase_ == ContentOneofCase.Permissions ? (global::EvdaTia.IceBlockPermissionsResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Permissions;
      }
    }

    /// <summary>Field number for the ProductConfig field.</summary>
    public const int ProductConfigFieldNumber = 4;
    /// <summary>
    /// Same pattern: non-null only while ProductConfig is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ProductGroupConfigResponse ProductConfig {
      get { return contentCase_ == ContentOneofCase.ProductConfig ? (global::EvdaTia.ProductGroupConfigResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ProductConfig;
      }
    }

    /// <summary>Field number for the Submission field.</summary>
    public const int SubmissionFieldNumber = 5;
    /// <summary>
    /// Same pattern: non-null only while Submission is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockTicketSubmissionResponse Submission {
      get { return contentCase_ == ContentOneofCase.Submission ? (global::EvdaTia.IceBlockTicketSubmissionResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Submission;
      }
    }

    /// <summary>Field number for the TypeDefinitions field.</summary>
    public const int TypeDefinitionsFieldNumber = 6;
    /// <summary>
    /// Same pattern: non-null only while TypeDefinitions is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OffExchangeTypeDefinitionsResponse TypeDefinitions {
      get { return contentCase_ == ContentOneofCase.TypeDefinitions ? (global::EvdaTia.OffExchangeTypeDefinitionsResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TypeDefinitions;
      }
    }

    /// <summary>Field number for the BulkUpload field.</summary>
    public const int BulkUploadFieldNumber = 7;
    /// <summary>
    /// Same pattern: non-null only while BulkUpload is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockBulkUploadParseResponse BulkUpload {
      get { return contentCase_ == ContentOneofCase.BulkUpload ? (global::EvdaTia.IceBlockBulkUploadParseResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.BulkUpload;
      }
    }

    /// <summary>Field number for the Bust field.</summary>
    public const int BustFieldNumber = 8;
    /// <summary>
    /// Same pattern: non-null only while Bust is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockTradeBustResponse Bust {
      get { return contentCase_ == ContentOneofCase.Bust ? (global::EvdaTia.IceBlockTradeBustResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Bust;
      }
    }

    /// <summary>Field number for the StartTimer field.</summary>
    public const int StartTimerFieldNumber = 9;
    /// <summary>
    /// Same pattern: non-null only while StartTimer is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StartTicketTimerNotification StartTimer {
      get { return contentCase_ == ContentOneofCase.StartTimer ? (global::EvdaTia.StartTicketTimerNotification) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.StartTimer;
      }
    }

    /// <summary>Field number for the Confirm field.</summary>
    public const int ConfirmFieldNumber = 10;
    /// <summary>
    /// Same pattern: non-null only while Confirm is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.IceBlockTradeConfirmResponse Confirm {
      get { return contentCase_ == ContentOneofCase.Confirm ? (global::EvdaTia.IceBlockTradeConfirmResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Confirm;
      }
    }

    /// <summary>Field number for the ValidFutureEntries field.</summary>
    public const int ValidFutureEntriesFieldNumber = 11;
    /// <summary>
    /// Same pattern: non-null only while ValidFutureEntries is the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ValidFuturesEntriesResponse ValidFutureEntries {
      get { return contentCase_ == ContentOneofCase.ValidFutureEntries ? (global::EvdaTia.ValidFuturesEntriesResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ValidFutureEntries;
      }
    }

    /// <summary>
    /// Single storage slot for whichever payload is active; its runtime type must match
    /// contentCase_ for the getters' casts to hold.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Each member's value equals its field number, and field 1 is not a member because the
      /// request id lives outside the payload choice.
      /// </summary>
      None = 0,
      Ticket = 2,
      Permissions = 3,
      ProductConfig = 4,
      Submission = 5,
      TypeDefinitions = 6,
      BulkUpload = 7,
      Bust = 8,
      StartTimer = 9,
      Confirm = 10,
      ValidFutureEntries = 11,
    }
    /// <summary>
    /// Tells which property owns content_; GetHashCode also mixes in its integer value.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    /// <summary>
    /// Drops the payload and resets the case together, leaving the request id and unknown fields as
    /// they were.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearContent() {
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    /// <summary>
    /// A null argument or an object of another type becomes null through the "as" cast and so
    /// compares unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as IceBlockResponse);
    }

    /// <summary>
    /// Equal when the ids, the active payload, the case and the unknown fields all match, with
    /// payloads compared through their own Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(IceBlockResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same instance: skips the field-by-field checks.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ClientRequestId != other.ClientRequestId) return false;
      // Each inactive property returns null on both sides, and object.Equals treats two nulls as
      // equal, so only the active payload decides.
      if (!object.Equals(Ticket, other.Ticket)) return false;
      if (!object.Equals(Permissions, other.Permissions)) return false;
      if (!object.Equals(ProductConfig, other.ProductConfig)) return false;
      if (!object.Equals(Submission, other.Submission)) return false;
      if (!object.Equals(TypeDefinitions, other.TypeDefinitions)) return false;
      if (!object.Equals(BulkUpload, other.BulkUpload)) return false;
      if (!object.Equals(Bust, other.Bust)) return false;
      if (!object.Equals(StartTimer, other.StartTimer)) return false;
      if (!object.Equals(Confirm, other.Confirm)) return false;
      if (!object.Equals(ValidFutureEntries, other.ValidFutureEntries)) return false;
      // Case is compared too, so two empty messages with matching ids are equal only if both are
      // None.
      if (ContentCase != other.ContentCase) return false;
      // Resolves to the static object.Equals, which treats two null unknown-field sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Mixes fields with XOR from a seed of 1; an id of 0 adds nothing, so an empty message hashes
    /// to 1 ^ 0 = 1, as None is 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      // Only the active case's property is read, so the GetHashCode call never lands on a null.
      if (contentCase_ == ContentOneofCase.Ticket) hash ^= Ticket.GetHashCode();
      if (contentCase_ == ContentOneofCase.Permissions) hash ^= Permissions.GetHashCode();
      if (contentCase_ == ContentOneofCase.ProductConfig) hash ^= ProductConfig.GetHashCode();
      if (contentCase_ == ContentOneofCase.Submission) hash ^= Submission.GetHashCode();
      if (contentCase_ == ContentOneofCase.TypeDefinitions) hash ^= TypeDefinitions.GetHashCode();
      if (contentCase_ == ContentOneofCase.BulkUpload) hash ^= BulkUpload.GetHashCode();
      if (contentCase_ == ContentOneofCase.Bust) hash ^= Bust.GetHashCode();
      if (contentCase_ == ContentOneofCase.StartTimer) hash ^= StartTimer.GetHashCode();
      if (contentCase_ == ContentOneofCase.Confirm) hash ^= Confirm.GetHashCode();
      if (contentCase_ == ContentOneofCase.ValidFutureEntries) hash ^= ValidFutureEntries.GetHashCode();
      // Adds the case number so that equal payload hashes under different cases still tend to
      // differ.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON text for logs and debugging through the library's diagnostic
    /// formatter.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Hands this message to the stream, which calls back into InternalWriteTo below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes fields in ascending field number, each preceded by a one-byte tag worked out as
    /// (field number &lt;&lt; 3) | wire type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Zero is skipped, matching the reader's default, so a message with no id set adds no bytes
      // for it.
      if (ClientRequestId != 0L) {
        // 8 = (1 << 3) | 0: field 1, varint wire type.
        output.WriteRawTag(8);
        output.WriteInt64(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Ticket) {
        // 18 = (2 << 3) | 2: field 2, length-delimited, as every payload below is; the following
        // tags step by 8 for fields 3 to 11.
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
      if (contentCase_ == ContentOneofCase.TypeDefinitions) {
        output.WriteRawTag(50);
        output.WriteMessage(TypeDefinitions);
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
      if (contentCase_ == ContentOneofCase.ValidFutureEntries) {
        output.WriteRawTag(90);
        output.WriteMessage(ValidFutureEntries);
      }
      // Unknown fields go last, after all known ones, so they survive a read-then-write unchanged.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must count exactly the bytes InternalWriteTo writes; each field costs one tag byte, since
    /// every field number here fits in one tag byte, plus its encoded body.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ClientRequestId != 0L) {
        // Worked number: an id of 300 needs a 2-byte varint, giving 1 + 2 = 3 bytes; a negative id
        // always takes 10 varint bytes, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Ticket) {
        // Message size includes the length prefix ahead of the payload's own bytes.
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
      if (contentCase_ == ContentOneofCase.TypeDefinitions) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TypeDefinitions);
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
      if (contentCase_ == ContentOneofCase.ValidFutureEntries) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ValidFutureEntries);
      }
      // Unknown fields are counted with their original tags, which is why no extra tag byte is
      // added here.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges field by field: a null argument changes nothing, a non-zero id overwrites, and the
    /// payload merges into what is held.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(IceBlockResponse other) {
      if (other == null) {
        return;
      }
      // A zero id in the source is taken as unset, so merging can never reset the id to 0.
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      // Only the source's active case is merged; a source with case None leaves this payload as it
      // is.
      switch (other.ContentCase) {
        case ContentOneofCase.Ticket:
          // If another case is active here, this getter returns null, so a fresh payload is made
          // and assigned, which replaces the old one instead of mixing two cases.
          if (Ticket == null) {
            Ticket = new global::EvdaTia.IceBlockTicketResponse();
          }
          // The source property cannot be null here because its case was just matched.
          Ticket.MergeFrom(other.Ticket);
          break;
        case ContentOneofCase.Permissions:
          if (Permissions == null) {
            Permissions = new global::EvdaTia.IceBlockPermissionsResponse();
          }
          Permissions.MergeFrom(other.Permissions);
          break;
        case ContentOneofCase.ProductConfig:
          if (ProductConfig == null) {
            ProductConfig = new global::EvdaTia.ProductGroupConfigResponse();
          }
          ProductConfig.MergeFrom(other.ProductConfig);
          break;
        case ContentOneofCase.Submission:
          if (Submission == null) {
            Submission = new global::EvdaTia.IceBlockTicketSubmissionResponse();
          }
          Submission.MergeFrom(other.Submission);
          break;
        case ContentOneofCase.TypeDefinitions:
          if (TypeDefinitions == null) {
            TypeDefinitions = new global::EvdaTia.OffExchangeTypeDefinitionsResponse();
          }
          TypeDefinitions.MergeFrom(other.TypeDefinitions);
          break;
        case ContentOneofCase.BulkUpload:
          if (BulkUpload == null) {
            BulkUpload = new global::EvdaTia.IceBlockBulkUploadParseResponse();
          }
          BulkUpload.MergeFrom(other.BulkUpload);
          break;
        case ContentOneofCase.Bust:
          if (Bust == null) {
            Bust = new global::EvdaTia.IceBlockTradeBustResponse();
          }
          Bust.MergeFrom(other.Bust);
          break;
        case ContentOneofCase.StartTimer:
          if (StartTimer == null) {
            StartTimer = new global::EvdaTia.StartTicketTimerNotification();
          }
          StartTimer.MergeFrom(other.StartTimer);
          break;
        case ContentOneofCase.Confirm:
          if (Confirm == null) {
            Confirm = new global::EvdaTia.IceBlockTradeConfirmResponse();
          }
          Confirm.MergeFrom(other.Confirm);
          break;
        case ContentOneofCase.ValidFutureEntries:
          if (ValidFutureEntries == null) {
            ValidFutureEntries = new global::EvdaTia.ValidFuturesEntriesResponse();
          }
          ValidFutureEntries.MergeFrom(other.ValidFutureEntries);
          break;
      }

      // Adds the source's unknown fields to ours; the helper returns the set to keep, which may be
      // newly made when ours was null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads from the stream by way of InternalMergeFrom; fields already set remain unless the
    /// input overwrites them.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Parses tag by tag until ReadTag returns 0 at the end of the input; a field that comes twice
    /// overwrites a scalar and merges a message.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Any tag not handled below, including a known field number with an unexpected wire
          // type, is stored in the unknown-field set instead of being dropped.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Tag 8 is field 1 as a varint; a later occurrence overwrites an earlier one.
          case 8: {
            ClientRequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // Builds a fresh instance and, when Ticket is already active, first copies the held
            // value in, so repeated occurrences of field 2 merge instead of replacing.
            global::EvdaTia.IceBlockTicketResponse subBuilder = new global::EvdaTia.IceBlockTicketResponse();
            if (contentCase_ == ContentOneofCase.Ticket) {
              subBuilder.MergeFrom(Ticket);
            }
            // Reads the length-prefixed bytes into the builder.
            input.ReadMessage(subBuilder);
            // Assigning through the property sets the case to Ticket, replacing any other payload
            // read earlier; the last payload field in the stream sets the case.
            Ticket = subBuilder;
            break;
          }
          case 26: {
            // Same read-and-merge pattern as field 2, for field 3.
            global::EvdaTia.IceBlockPermissionsResponse subBuilder = new global::EvdaTia.IceBlockPermissionsResponse();
            if (contentCase_ == ContentOneofCase.Permissions) {
              subBuilder.MergeFrom(Permissions);
            }
            input.ReadMessage(subBuilder);
            Permissions = subBuilder;
            break;
          }
          case 34: {
            // Same pattern for field 4.
            global::EvdaTia.ProductGroupConfigResponse subBuilder = new global::EvdaTia.ProductGroupConfigResponse();
            if (contentCase_ == ContentOneofCase.ProductConfig) {
              subBuilder.MergeFrom(ProductConfig);
            }
            input.ReadMessage(subBuilder);
            ProductConfig = subBuilder;
            break;
          }
          case 42: {
            // Same pattern for field 5.
            global::EvdaTia.IceBlockTicketSubmissionResponse subBuilder = new global::EvdaTia.IceBlockTicketSubmissionResponse();
            if (contentCase_ == ContentOneofCase.Submission) {
              subBuilder.MergeFrom(Submission);
            }
            input.ReadMessage(subBuilder);
            Submission = subBuilder;
            break;
          }
          case 50: {
            // Same pattern for field 6.
            global::EvdaTia.OffExchangeTypeDefinitionsResponse subBuilder = new global::EvdaTia.OffExchangeTypeDefinitionsResponse();
            if (contentCase_ == ContentOneofCase.TypeDefinitions) {
              subBuilder.MergeFrom(TypeDefinitions);
            }
            input.ReadMessage(subBuilder);
            TypeDefinitions = subBuilder;
            break;
          }
          case 58: {
            // Same pattern for field 7.
            global::EvdaTia.IceBlockBulkUploadParseResponse subBuilder = new global::EvdaTia.IceBlockBulkUploadParseResponse();
            if (contentCase_ == ContentOneofCase.BulkUpload) {
              subBuilder.MergeFrom(BulkUpload);
            }
            input.ReadMessage(subBuilder);
            BulkUpload = subBuilder;
            break;
          }
          case 66: {
            // Same pattern for field 8.
            global::EvdaTia.IceBlockTradeBustResponse subBuilder = new global::EvdaTia.IceBlockTradeBustResponse();
            if (contentCase_ == ContentOneofCase.Bust) {
              subBuilder.MergeFrom(Bust);
            }
            input.ReadMessage(subBuilder);
            Bust = subBuilder;
            break;
          }
          case 74: {
            // Same pattern for field 9.
            global::EvdaTia.StartTicketTimerNotification subBuilder = new global::EvdaTia.StartTicketTimerNotification();
            if (contentCase_ == ContentOneofCase.StartTimer) {
              subBuilder.MergeFrom(StartTimer);
            }
            input.ReadMessage(subBuilder);
            StartTimer = subBuilder;
            break;
          }
          case 82: {
            // Same pattern for field 10.
            global::EvdaTia.IceBlockTradeConfirmResponse subBuilder = new global::EvdaTia.IceBlockTradeConfirmResponse();
            if (contentCase_ == ContentOneofCase.Confirm) {
              subBuilder.MergeFrom(Confirm);
            }
            input.ReadMessage(subBuilder);
            Confirm = subBuilder;
            break;
          }
          // Tag 90 = (11 << 3) | 2, the highest field number this message reads.
          case 90: {
            global::EvdaTia.ValidFuturesEntriesResponse subBuilder = new global::EvdaTia.ValidFuturesEntriesResponse();
            if (contentCase_ == ContentOneofCase.ValidFutureEntries) {
              subBuilder.MergeFrom(ValidFutureEntries);
            }
            input.ReadMessage(subBuilder);
            // As with the other payloads, the assignment makes ValidFutureEntries the active case
            // and discards any other payload.
            ValidFutureEntries = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
