/*
 * Defines the envelope a client sends: a numeric message id plus at most one of ten payload kinds,
 * held in one shared object slot and tagged by a case enum. Every payload property reads and
 * writes that same slot, so assigning one payload replaces whichever was set before. WriteTo and
 * CalculateSize turn an instance into protobuf wire bytes and must agree on the byte count.
 * MergeFrom(CodedInputStream) reads those bytes back tag by tag and keeps unrecognised fields so
 * they are written out again. Equality, hashing, cloning and message-to-message merging all branch
 * on the active case rather than inspecting every payload.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// Enveloped client message
  /// </summary>
  public sealed class ClientMessage : pb::IMessage<ClientMessage> {
    /// <summary>
    /// Shared parser whose factory builds a fresh empty ClientMessage for each parse, which is then
    /// filled by MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<ClientMessage> _parser = new pb::MessageParser<ClientMessage>(() => new ClientMessage());
    /// <summary>
    /// Collects fields whose tags this class does not recognise while reading; it stays null until
    /// such a field appears, which is why every use below checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "message_id" field.</summary>
    public const int MessageIdFieldNumber = 1;
    /// <summary>
    /// Defaults to 0, and 0 is never written to the wire, so a message id of 0 and an absent id
    /// look the same after a round trip.
    /// </summary>
    private long messageId_;

    /// <summary>Field number for the "heartbeat" field.</summary>
    public const int HeartbeatFieldNumber = 2;

    /// <summary>Field number for the "reference_data" field.</summary>
    public const int ReferenceDataFieldNumber = 16;

    /// <summary>Field number for the "market_data" field.</summary>
    public const int MarketDataFieldNumber = 17;

    /// <summary>Field number for the "login" field.</summary>
    public const int LoginFieldNumber = 18;

    /// <summary>Field number for the "logout" field.</summary>
    public const int LogoutFieldNumber = 19;

    /// <summary>Field number for the "market_data_on_demand" field.</summary>
    public const int MarketDataOnDemandFieldNumber = 20;

    /// <summary>Field number for the "trade_support" field.</summary>
    public const int TradeSupportFieldNumber = 21;

    /// <summary>Field number for the "ice_block" field.</summary>
    public const int IceBlockFieldNumber = 22;

    /// <summary>Field number for the "trade_execution" field.</summary>
    public const int TradeExecutionFieldNumber = 23;

    /// <summary>Field number for the "mobile_device_visibility_change" field.</summary>
    public const int MobileDeviceVisibilityChangeFieldNumber = 27;

    /// <summary>
    /// Single storage slot for whichever payload is active; its runtime type must match
    /// contentCase_, because each getter casts it only after checking the case.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Each value equals the field number of its payload, so the case can be matched against the
      /// field-number constants above and cast to int when hashing.
      /// </summary>
      None = 0,
      Heartbeat = 2,
      ReferenceData = 16,
      MarketData = 17,
      Login = 18,
      Logout = 19,
      MarketDataOnDemand = 20,
      TradeSupport = 21,
      IceBlock = 22,
      TradeExecution = 23,
      MobileDeviceVisibilityChange = 27,
    }
    /// <summary>
    /// Starts as None, so a new message has no payload and every payload getter returns null.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;

    /// <summary>
    /// Entry point for turning bytes into a new ClientMessage; the parser creates an empty instance
    /// and merges the input into it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ClientMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up the first message type registered in ApiReflection's file descriptor, which
      // reflection and JSON formatting use to find field names and numbers.
      get { return global::Com.Vellanex.Welsalio.Proto.ApiReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ClientMessage() {
    }

    /// <summary>
    /// Deep copy: the id is copied by value and only the active payload is cloned, through the
    /// matching property setter so contentCase_ is set alongside content_.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ClientMessage(ClientMessage other) : this() {
      messageId_ = other.messageId_;
      // With case None no branch matches, so the copy is left with no payload, matching the
      // source.
      switch (other.ContentCase) {
        case ContentOneofCase.Heartbeat:
          Heartbeat = other.Heartbeat.Clone();
          break;
        case ContentOneofCase.ReferenceData:
          ReferenceData = other.ReferenceData.Clone();
          break;
        case ContentOneofCase.MarketData:
          MarketData = other.MarketData.Clone();
          break;
        case ContentOneofCase.Login:
          Login = other.Login.Clone();
          break;
        case ContentOneofCase.Logout:
          Logout = other.Logout.Clone();
          break;
        case ContentOneofCase.MarketDataOnDemand:
          MarketDataOnDemand = other.MarketDataOnDemand.Clone();
          break;
        case ContentOneofCase.TradeSupport:
          TradeSupport = other.TradeSupport.Clone();
          break;
        case ContentOneofCase.IceBlock:
          IceBlock = other.IceBlock.Clone();
          break;
        case ContentOneofCase.TradeExecution:
          TradeExecution = other.TradeExecution.Clone();
          break;
        case ContentOneofCase.MobileDeviceVisibilityChange:
          MobileDeviceVisibilityChange = other.MobileDeviceVisibilityChange.Clone();
          break;
      }

      // Unrecognised fields are cloned as well, so the copy carries the same extra data as the
      // source when written out.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ClientMessage Clone() {
      // Delegates to the copy constructor, so changes to the clone's payload do not reach this
      // instance.
      return new ClientMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long MessageId {
      get { return messageId_; }
      set {
        messageId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.Heartbeat Heartbeat {
      // Returns null unless Heartbeat is the active case, so reading a payload that is not set
      // never throws or yields another payload's object.
      get { return contentCase_ == ContentOneofCase.Heartbeat ? (global::Com.Vellanex.Welsalio.Proto.Heartbeat) content_ : null; }
      set {
        content_ = value;
        // Assigning null clears the content entirely, even when a different payload such as Login
        // was the active one, because content_ is overwritten and the case set to None.
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Heartbeat;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest ReferenceData {
      // Same pattern as Heartbeat: the cast is reached only when the case says content_ holds a
      // ReferenceDataInterestRequest.
      get { return contentCase_ == ContentOneofCase.ReferenceData ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest) content_ : null; }
      set {
        content_ = value;
        // A non-null value makes ReferenceData the active case and drops any previous payload held
        // in content_.
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ReferenceData;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest MarketData {
      get { return contentCase_ == ContentOneofCase.MarketData ? (global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketData;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.LoginRequest Login {
      get { return contentCase_ == ContentOneofCase.Login ? (global::Com.Vellanex.Welsalio.Proto.LoginRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Login;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.LogoutRequest Logout {
      get { return contentCase_ == ContentOneofCase.Logout ? (global::Com.Vellanex.Welsalio.Proto.LogoutRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Logout;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest MarketDataOnDemand {
      get { return contentCase_ == ContentOneofCase.MarketDataOnDemand ? (global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketDataOnDemand;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest TradeSupport {
      get { return contentCase_ == ContentOneofCase.TradeSupport ? (global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TradeSupport;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockRequest IceBlock {
      get { return contentCase_ == ContentOneofCase.IceBlock ? (global::Com.Vellanex.Welsalio.Proto.IceBlockRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.IceBlock;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest TradeExecution {
      get { return contentCase_ == ContentOneofCase.TradeExecution ? (global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TradeExecution;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest MobileDeviceVisibilityChange {
      // Last of the ten payload properties; like the others it shares content_ and contentCase_,
      // so at most one payload is held at a time.
      get { return contentCase_ == ContentOneofCase.MobileDeviceVisibilityChange ? (global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MobileDeviceVisibilityChange;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      // Read-only view of the tag; it changes only through the payload setters, ClearContent or
      // merging.
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Resets both the case and the slot so the getters return null and nothing is written for
      // the payload.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, which the typed overload then rejects as
      // unequal.
      return Equals(other as ClientMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ClientMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same instance short-circuits before any field comparisons.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MessageId != other.MessageId) return false;
      // Inactive payloads read as null on both sides, so object.Equals treats them as equal; only
      // the active payload is compared by value.
      if (!object.Equals(Heartbeat, other.Heartbeat)) return false;
      if (!object.Equals(ReferenceData, other.ReferenceData)) return false;
      if (!object.Equals(MarketData, other.MarketData)) return false;
      if (!object.Equals(Login, other.Login)) return false;
      if (!object.Equals(Logout, other.Logout)) return false;
      if (!object.Equals(MarketDataOnDemand, other.MarketDataOnDemand)) return false;
      if (!object.Equals(TradeSupport, other.TradeSupport)) return false;
      if (!object.Equals(IceBlock, other.IceBlock)) return false;
      if (!object.Equals(TradeExecution, other.TradeExecution)) return false;
      if (!object.Equals(MobileDeviceVisibilityChange, other.MobileDeviceVisibilityChange)) return false;
      // The case is compared too, after every payload has already matched.
      if (ContentCase != other.ContentCase) return false;
      // The static object.Equals accepts null on either side, so two messages with no unknown
      // fields compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Hash starts at 1 and XORs in only fields that would be written, so messages that Equals
      // treats as equal produce the same hash.
      int hash = 1;
      // A zero id is skipped, matching WriteTo, which also omits it.
      if (MessageId != 0L) hash ^= MessageId.GetHashCode();
      // Only the active payload's hash is mixed in; the getter for any other case would return
      // null here.
      if (contentCase_ == ContentOneofCase.Heartbeat) hash ^= Heartbeat.GetHashCode();
      if (contentCase_ == ContentOneofCase.ReferenceData) hash ^= ReferenceData.GetHashCode();
      if (contentCase_ == ContentOneofCase.MarketData) hash ^= MarketData.GetHashCode();
      if (contentCase_ == ContentOneofCase.Login) hash ^= Login.GetHashCode();
      if (contentCase_ == ContentOneofCase.Logout) hash ^= Logout.GetHashCode();
      if (contentCase_ == ContentOneofCase.MarketDataOnDemand) hash ^= MarketDataOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.TradeSupport) hash ^= TradeSupport.GetHashCode();
      if (contentCase_ == ContentOneofCase.IceBlock) hash ^= IceBlock.GetHashCode();
      if (contentCase_ == ContentOneofCase.TradeExecution) hash ^= TradeExecution.GetHashCode();
      if (contentCase_ == ContentOneofCase.MobileDeviceVisibilityChange) hash ^= MobileDeviceVisibilityChange.GetHashCode();
      // Mixing in the case number separates messages whose payloads hash alike but sit in
      // different cases.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON text for logs and debugging rather than as wire bytes.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order; each tag byte is the field number shifted
    /// left by three, OR'd with the wire type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Zero is not written; tag 8 is field 1 shifted left three, with wire type 0 for a varint.
      if (MessageId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(MessageId);
      }
      // Tag 18 is field 2 shifted left three (16) plus wire type 2 for a length-prefixed embedded
      // message.
      if (contentCase_ == ContentOneofCase.Heartbeat) {
        output.WriteRawTag(18);
        output.WriteMessage(Heartbeat);
      }
      if (contentCase_ == ContentOneofCase.ReferenceData) {
        // Field 16 gives tag 16 * 8 + 2 = 130; since that exceeds 127 it is written as a two-byte
        // varint, 130 then 1, meaning 2 + 1 * 128.
        output.WriteRawTag(130, 1);
        output.WriteMessage(ReferenceData);
      }
      if (contentCase_ == ContentOneofCase.MarketData) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(MarketData);
      }
      if (contentCase_ == ContentOneofCase.Login) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(Login);
      }
      if (contentCase_ == ContentOneofCase.Logout) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(Logout);
      }
      if (contentCase_ == ContentOneofCase.MarketDataOnDemand) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(MarketDataOnDemand);
      }
      if (contentCase_ == ContentOneofCase.TradeSupport) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(TradeSupport);
      }
      if (contentCase_ == ContentOneofCase.IceBlock) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(IceBlock);
      }
      if (contentCase_ == ContentOneofCase.TradeExecution) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(TradeExecution);
      }
      if (contentCase_ == ContentOneofCase.MobileDeviceVisibilityChange) {
        // Field 27 gives tag 27 * 8 + 2 = 218, written as the varint bytes 218 and 1, meaning 90 +
        // 1 * 128.
        output.WriteRawTag(218, 1);
        output.WriteMessage(MobileDeviceVisibilityChange);
      }
      if (_unknownFields != null) {
        // Unrecognised fields go last, so data read from a newer sender is passed on unchanged.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the bytes WriteTo emits, including skipping a zero id and every
      // inactive payload, or length prefixes computed from it would be wrong.
      int size = 0;
      if (MessageId != 0L) {
        // One byte for tag 8 plus the varint length of the id; for example an id of 300 takes two
        // varint bytes, giving 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(MessageId);
      }
      if (contentCase_ == ContentOneofCase.Heartbeat) {
        // One tag byte for field 2; ComputeMessageSize adds the payload's own size and its length
        // prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Heartbeat);
      }
      if (contentCase_ == ContentOneofCase.ReferenceData) {
        // Fields 16 and above need two tag bytes, because their tag values (130 and up) do not fit
        // in one seven-bit varint byte.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ReferenceData);
      }
      if (contentCase_ == ContentOneofCase.MarketData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MarketData);
      }
      if (contentCase_ == ContentOneofCase.Login) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Login);
      }
      if (contentCase_ == ContentOneofCase.Logout) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Logout);
      }
      if (contentCase_ == ContentOneofCase.MarketDataOnDemand) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MarketDataOnDemand);
      }
      if (contentCase_ == ContentOneofCase.TradeSupport) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TradeSupport);
      }
      if (contentCase_ == ContentOneofCase.IceBlock) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IceBlock);
      }
      if (contentCase_ == ContentOneofCase.TradeExecution) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TradeExecution);
      }
      if (contentCase_ == ContentOneofCase.MobileDeviceVisibilityChange) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MobileDeviceVisibilityChange);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ClientMessage other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // A zero id in the source is treated as unset, so merging never resets a non-zero id back to
      // zero.
      if (other.MessageId != 0L) {
        MessageId = other.MessageId;
      }
      // When the cases differ, the target getter returns null, so a fresh payload is created and
      // replaces the old one; for example a target holding Login merged with a source holding
      // Heartbeat ends up holding only Heartbeat.
      switch (other.ContentCase) {
        case ContentOneofCase.Heartbeat:
          if (Heartbeat == null) {
            Heartbeat = new global::Com.Vellanex.Welsalio.Proto.Heartbeat();
          }
          // When both sides hold the same payload kind, the source's fields are merged into the
          // existing payload instead of replacing it.
          Heartbeat.MergeFrom(other.Heartbeat);
          break;
        case ContentOneofCase.ReferenceData:
          if (ReferenceData == null) {
            ReferenceData = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest();
          }
          ReferenceData.MergeFrom(other.ReferenceData);
          break;
        case ContentOneofCase.MarketData:
          if (MarketData == null) {
            MarketData = new global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest();
          }
          MarketData.MergeFrom(other.MarketData);
          break;
        case ContentOneofCase.Login:
          if (Login == null) {
            Login = new global::Com.Vellanex.Welsalio.Proto.LoginRequest();
          }
          Login.MergeFrom(other.Login);
          break;
        case ContentOneofCase.Logout:
          if (Logout == null) {
            Logout = new global::Com.Vellanex.Welsalio.Proto.LogoutRequest();
          }
          Logout.MergeFrom(other.Logout);
          break;
        case ContentOneofCase.MarketDataOnDemand:
          if (MarketDataOnDemand == null) {
            MarketDataOnDemand = new global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest();
          }
          MarketDataOnDemand.MergeFrom(other.MarketDataOnDemand);
          break;
        case ContentOneofCase.TradeSupport:
          if (TradeSupport == null) {
            TradeSupport = new global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest();
          }
          TradeSupport.MergeFrom(other.TradeSupport);
          break;
        case ContentOneofCase.IceBlock:
          if (IceBlock == null) {
            IceBlock = new global::Com.Vellanex.Welsalio.Proto.IceBlockRequest();
          }
          IceBlock.MergeFrom(other.IceBlock);
          break;
        case ContentOneofCase.TradeExecution:
          if (TradeExecution == null) {
            TradeExecution = new global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest();
          }
          TradeExecution.MergeFrom(other.TradeExecution);
          break;
        case ContentOneofCase.MobileDeviceVisibilityChange:
          if (MobileDeviceVisibilityChange == null) {
            MobileDeviceVisibilityChange = new global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest();
          }
          MobileDeviceVisibilityChange.MergeFrom(other.MobileDeviceVisibilityChange);
          break;
      }

      // Unknown fields from both messages are combined so none are lost.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 once the input is exhausted, which ends the loop; tags here are the
      // decoded numbers, not raw bytes.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed below, whether a new field or a mismatched wire type, is stored
            // rather than rejected, and is written out again by WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // A repeated field 1 simply overwrites, so the last id in the input wins.
            MessageId = input.ReadInt64();
            break;
          }
          case 18: {
            // A new payload is built and filled from the existing one only when Heartbeat is
            // already active, so repeated field-2 occurrences merge together.
            global::Com.Vellanex.Welsalio.Proto.Heartbeat subBuilder = new global::Com.Vellanex.Welsalio.Proto.Heartbeat();
            if (contentCase_ == ContentOneofCase.Heartbeat) {
              subBuilder.MergeFrom(Heartbeat);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter makes Heartbeat the active case, discarding any
            // different payload read earlier in the same input.
            Heartbeat = subBuilder;
            break;
          }
          // 130 is the decoded tag for field 16 with wire type 2, matching the two bytes written
          // by WriteTo.
          case 130: {
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest();
            if (contentCase_ == ContentOneofCase.ReferenceData) {
              subBuilder.MergeFrom(ReferenceData);
            }
            input.ReadMessage(subBuilder);
            ReferenceData = subBuilder;
            break;
          }
          // 138 is field 17 times 8 plus 2; every payload case follows the same merge-then-assign
          // steps as Heartbeat.
          case 138: {
            global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest();
            if (contentCase_ == ContentOneofCase.MarketData) {
              subBuilder.MergeFrom(MarketData);
            }
            input.ReadMessage(subBuilder);
            MarketData = subBuilder;
            break;
          }
          case 146: {
            global::Com.Vellanex.Welsalio.Proto.LoginRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.LoginRequest();
            if (contentCase_ == ContentOneofCase.Login) {
              subBuilder.MergeFrom(Login);
            }
            input.ReadMessage(subBuilder);
            Login = subBuilder;
            break;
          }
          case 154: {
            global::Com.Vellanex.Welsalio.Proto.LogoutRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.LogoutRequest();
            if (contentCase_ == ContentOneofCase.Logout) {
              subBuilder.MergeFrom(Logout);
            }
            input.ReadMessage(subBuilder);
            Logout = subBuilder;
            break;
          }
          case 162: {
            global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest();
            if (contentCase_ == ContentOneofCase.MarketDataOnDemand) {
              subBuilder.MergeFrom(MarketDataOnDemand);
            }
            input.ReadMessage(subBuilder);
            MarketDataOnDemand = subBuilder;
            break;
          }
          case 170: {
            global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest();
            if (contentCase_ == ContentOneofCase.TradeSupport) {
              subBuilder.MergeFrom(TradeSupport);
            }
            input.ReadMessage(subBuilder);
            TradeSupport = subBuilder;
            break;
          }
          case 178: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockRequest();
            if (contentCase_ == ContentOneofCase.IceBlock) {
              subBuilder.MergeFrom(IceBlock);
            }
            input.ReadMessage(subBuilder);
            IceBlock = subBuilder;
            break;
          }
          case 186: {
            global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest();
            if (contentCase_ == ContentOneofCase.TradeExecution) {
              subBuilder.MergeFrom(TradeExecution);
            }
            input.ReadMessage(subBuilder);
            TradeExecution = subBuilder;
            break;
          }
          // 218 is field 27 times 8 plus 2, the highest tag this message recognises; anything
          // beyond it falls to the default branch.
          case 218: {
            global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest();
            if (contentCase_ == ContentOneofCase.MobileDeviceVisibilityChange) {
              subBuilder.MergeFrom(MobileDeviceVisibilityChange);
            }
            input.ReadMessage(subBuilder);
            MobileDeviceVisibilityChange = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
