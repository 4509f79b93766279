/*
 * Declares the reflection descriptor for a trade execution file and seven Google.Protobuf message
 * classes bound to it. A request carries either a PrivateOrderRequest or a LeaveAuctionRequest in
 * the Content oneof. PrivateOrderRequest batches repeated float, change and delete entries, each
 * carrying a RequestId. A response adds ClientRequestId to the matching response types, and
 * PrivateOrderResponse reports an operation type, a resting flag and either the order key or an
 * error text. Each message's Descriptor indexes the file descriptor by position, and every class
 * pairs WriteTo with a CalculateSize that must give the same byte count.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

/// <summary>
/// Builds the file descriptor once, in the static constructor, on first access to this class; each
/// message class below reaches it through its own static Descriptor property.
/// </summary>
public static class TradeExecutionMessagesReflection {

  #region Descriptor
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only by the static constructor and read through Descriptor.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  static TradeExecutionMessagesReflection() {
    // Base64 text of the serialized file descriptor, concatenated and decoded to bytes before
    // parsing; the field numbers and types it declares have to agree with the tags hard-coded in
    // the message classes below.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Ch50cmFkZV9leGVjdXRpb25fbWVzc2FnZXMucHJvdG8SFWNvbS50aGVpY2Uu",
          "aXRkcy5wcm90bxoQYXBpX2NvbW1vbi5wcm90bxoWYXVjdGlvbl9tZXNzYWdl",
          "cy5wcm90bxoMY29tbW9uLnByb3RvGh1tYXJrZXRfZGF0YV9kZWZpbml0aW9u",
          "cy5wcm90bxoZbWFya2V0X2RhdGFfcHJpdmF0ZS5wcm90bxofdHJhZGVfc3Vw",
          "cG9ydF9kZWZpbml0aW9ucy5wcm90byKqAQoVVHJhZGVFeGVjdXRpb25SZXF1",
          "ZXN0EkIKDHByaXZhdGVPcmRlchgCIAEoCzIqLmNvbS50aGVpY2UuaXRkcy5w",
          "cm90by5Qcml2YXRlT3JkZXJSZXF1ZXN0SAASQgoMbGVhdmVBdWN0aW9uGAMg",
          "ASgLMiouY29tLnRoZWljZS5pdGRzLnByb3RvLkxlYXZlQXVjdGlvblJlcXVl",
          "c3RIAEIJCgdjb250ZW50IsYBChZUcmFkZUV4ZWN1dGlvblJlc3BvbnNlEhcK",
          "D2NsaWVudFJlcXVlc3RJZBgBIAEoAxJDCgxwcml2YXRlT3JkZXIYAiABKAsy",
          "Ky5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyUmVzcG9uc2VI",
          "ABJDCgxsZWF2ZUF1Y3Rpb24YAyABKAsyKy5jb20udGhlaWNlLml0ZHMucHJv",
          "dG8uTGVhdmVBdWN0aW9uUmVzcG9uc2VIAEIJCgdjb250ZW50IusBChNQcml2",
          "YXRlT3JkZXJSZXF1ZXN0EkQKEmZsb2F0T3JkZXJzUmVxdWVzdBgBIAMoCzIo",
          "LmNvbS50aGVpY2UuaXRkcy5wcm90by5GbG9hdE9yZGVyUmVxdWVzdBJGChNj",
          "aGFuZ2VPcmRlcnNSZXF1ZXN0GAIgAygLMikuY29tLnRoZWljZS5pdGRzLnBy",
          "b3RvLkNoYW5nZU9yZGVyUmVxdWVzdBJGChNkZWxldGVPcmRlcnNSZXF1ZXN0",
          "GAMgAygLMikuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlbGV0ZU9yZGVyUmVx",
          "dWVzdCLSAgoUUHJpdmF0ZU9yZGVyUmVzcG9uc2USFwoPY2xpZW50UmVxdWVz",
          "dElkGAEgASgDElAKDW9wZXJhdGlvblR5cGUYAiABKA4yOS5jb20udGhlaWNl",
          "Lml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyUmVzcG9uc2UuT3BlcmF0aW9uVHlw",
          "ZRI1CgNrZXkYAyABKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0",
          "ZU9yZGVyS2V5SAASOgoMZXJyb3JNZXNzYWdlGAQgASgLMiIuY29tLnRoZWlj",
          "ZS5pdGRzLnByb3RvLlRleHRNZXNzYWdlSAASEQoJaGFzUmVzdGVkGAUgASgI",
          "Ij8KDU9wZXJhdGlvblR5cGUSCwoHVU5LTk9XThAAEgkKBUZMT0FUEAESCgoG",
          "Q0hBTkdFEAISCgoGREVMRVRFEANCCAoGcmVzdWx0ImsKEkRlbGV0ZU9yZGVy",
          "UmVxdWVzdBIRCglyZXF1ZXN0SWQYASABKAMSQgoScHJpdmF0ZU9yZGVyRGVs",
          "ZXRlGAIgASgLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLlByaXZhdGVPcmRl",
          "cktleSKrAQoSQ2hhbmdlT3JkZXJSZXF1ZXN0EhEKCXJlcXVlc3RJZBgBIAEo",
          "AxI/Cg9wcml2YXRlT3JkZXJLZXkYAiABKAsyJi5jb20udGhlaWNlLml0ZHMu",
          "cHJvdG8uUHJpdmF0ZU9yZGVyS2V5EkEKCmNoYW5nZUl0ZW0YAyADKAsyLS5j",
          "b20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyQ2hhbmdlSXRlbSJn",
          "ChFGbG9hdE9yZGVyUmVxdWVzdBIRCglyZXF1ZXN0SWQYASABKAMSPwoPbmV3",
          "T3JkZXJSZXF1ZXN0GAIgASgLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLk5l",
          "d09yZGVyUmVxdWVzdEInCiNjb20udGhlaWNlLml0ZHMucHJvdG8udHJhZGUu",
          "c3VwcG9ydFABYgZwcm90bzM="));
    // Parses the bytes against six dependency descriptors, each built first by reading its
    // Descriptor property, and binds every message to its CLR type, parser and property names. The
    // order of the type-info entries fixes the MessageTypes indices 0 to 6 used below. The fourth
    // argument lists oneof names, Content and Result, and PrivateOrderResponse also registers its
    // nested OperationType enum.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.AuctionMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.TradeSupportDefinitionsReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest), global::Com.Vellanex.Welsalio.Proto.TradeExecutionRequest.Parser, new[]{ "PrivateOrder", "LeaveAuction" }, new[]{ "Content" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradeExecutionResponse), global::Com.Vellanex.Welsalio.Proto.TradeExecutionResponse.Parser, new[]{ "ClientRequestId", "PrivateOrder", "LeaveAuction" }, new[]{ "Content" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest), global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest.Parser, new[]{ "FloatOrdersRequest", "ChangeOrdersRequest", "DeleteOrdersRequest" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse), global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse.Parser, new[]{ "ClientRequestId", "OperationType", "Key", "ErrorMessage", "HasRested" }, new[]{ "Result" }, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse.Types.OperationType) }, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest), global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest.Parser, new[]{ "RequestId", "PrivateOrderDelete" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest), global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest.Parser, new[]{ "RequestId", "PrivateOrderKey", "ChangeItem" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest), global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest.Parser, new[]{ "RequestId", "NewOrderRequest" }, null, null, null, null)
        }));
  }
  #endregion

}

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class TradeExecutionRequest : pb::IMessage<TradeExecutionRequest> {
  /// <summary>
  /// TradeExecutionRequest holds at most one of two sub-requests in the Content oneof; this shared
  /// parser creates empty instances for MergeFrom(CodedInputStream) to fill.
  /// </summary>
  private static readonly pb::MessageParser<TradeExecutionRequest> _parser = new pb::MessageParser<TradeExecutionRequest>(() => new TradeExecutionRequest());
  /// <summary>
  /// Null until an unrecognised tag is read or merged; written back after the Content member.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradeExecutionRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0, the first entry in the type-info list of the file descriptor.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionRequest(TradeExecutionRequest other) : this() {
    // Copies only the active oneof member, deep-cloned; when ContentCase is None the copy has no
    // content either.
    switch (other.ContentCase) {
      case ContentOneofCase.PrivateOrder:
        PrivateOrder = other.PrivateOrder.Clone();
        break;
      case ContentOneofCase.LeaveAuction:
        LeaveAuction = other.LeaveAuction.Clone();
        break;
    }
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionRequest Clone() {
    return new TradeExecutionRequest(this);
  }

  public const int PrivateOrderFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest PrivateOrder {
    // Reads the shared slot only when the case is PrivateOrder, so after LeaveAuction is set this
    // getter returns null.
    get { return contentCase_ == ContentOneofCase.PrivateOrder ? (global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest) content_ : null; }
    set {
      // Both members share content_, so setting one replaces the other. Assigning null clears the
      // oneof entirely, even when LeaveAuction was the active member.
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.PrivateOrder;
    }
  }

  public const int LeaveAuctionFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest LeaveAuction {
    get { return contentCase_ == ContentOneofCase.LeaveAuction ? (global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LeaveAuction;
    }
  }

  /// <summary>
  /// Single slot for whichever member is active; its type is given by contentCase_.
  /// </summary>
  private object content_;
  /// <summary>
  /// Case values equal the members' field numbers, 2 and 3, which also form tags 18 and 26 as
  /// (number &lt;&lt; 3) | 2.
  /// </summary>
  public enum ContentOneofCase {
    None = 0,
    PrivateOrder = 2,
    LeaveAuction = 3,
  }
  private ContentOneofCase contentCase_ = ContentOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ContentOneofCase ContentCase {
    get { return contentCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearContent() {
    // Resets case and slot together so the getters, WriteTo and CalculateSize all see no content.
    contentCase_ = ContentOneofCase.None;
    content_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TradeExecutionRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradeExecutionRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Inactive members read as null, so these comparisons match the active member's contents; the
    // case values are compared after them.
    if (!object.Equals(PrivateOrder, other.PrivateOrder)) return false;
    if (!object.Equals(LeaveAuction, other.LeaveAuction)) return false;
    if (ContentCase != other.ContentCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (contentCase_ == ContentOneofCase.PrivateOrder) hash ^= PrivateOrder.GetHashCode();
    if (contentCase_ == ContentOneofCase.LeaveAuction) hash ^= LeaveAuction.GetHashCode();
    // XORs in the case number, 0, 2 or 3, besides the active member's hash.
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
    // Tag 18 is field 2 length-delimited and 26 is field 3; at most one of these branches runs,
    // because only one case can be active.
    if (contentCase_ == ContentOneofCase.PrivateOrder) {
      output.WriteRawTag(18);
      output.WriteMessage(PrivateOrder);
    }
    if (contentCase_ == ContentOneofCase.LeaveAuction) {
      output.WriteRawTag(26);
      output.WriteMessage(LeaveAuction);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (contentCase_ == ContentOneofCase.PrivateOrder) {
      // One tag byte plus the member's length prefix and body, as computed by ComputeMessageSize.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateOrder);
    }
    if (contentCase_ == ContentOneofCase.LeaveAuction) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LeaveAuction);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradeExecutionRequest other) {
    if (other == null) {
      return;
    }
    // If other holds a different member than the one active here, the getter returns null, so a
    // new empty member is set, switching the case and dropping the old member, and then filled
    // from other; if both hold the same member, contents are merged.
    if (other.ContentCase == ContentOneofCase.PrivateOrder) {
      if (PrivateOrder == null) {
        PrivateOrder = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest();
      }
      PrivateOrder.MergeFrom(other.PrivateOrder);
    }
    if (other.ContentCase == ContentOneofCase.LeaveAuction) {
      if (LeaveAuction == null) {
        LeaveAuction = new global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest();
      }
      LeaveAuction.MergeFrom(other.LeaveAuction);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads until ReadTag returns 0 at the end of input or of this message's length limit when
    // nested.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept in _unknownFields rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 18: {
            // The builder starts from the current PrivateOrder only when that member is active, so
            // a repeated field 2 merges into it, while field 2 read after field 3 discards the
            // LeaveAuction member. Assigning through the setter updates the case.
            global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderRequest();
            if (contentCase_ == ContentOneofCase.PrivateOrder) {
              subBuilder.MergeFrom(PrivateOrder);
            }
            input.ReadMessage(subBuilder);
            PrivateOrder = subBuilder;
            break;
          }
          case 26: {
            // Same pattern for field 3: merges into an active LeaveAuction, otherwise replaces
            // whatever member was set.
            global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.LeaveAuctionRequest();
            if (contentCase_ == ContentOneofCase.LeaveAuction) {
              subBuilder.MergeFrom(LeaveAuction);
            }
            input.ReadMessage(subBuilder);
            LeaveAuction = subBuilder;
            break;
          }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class TradeExecutionResponse : pb::IMessage<TradeExecutionResponse> {
  /// <summary>
  /// TradeExecutionResponse adds ClientRequestId (field 1) next to a Content oneof of the same
  /// shape, holding response types instead of request types; this parser creates empty instances
  /// for reading.
  /// </summary>
  private static readonly pb::MessageParser<TradeExecutionResponse> _parser = new pb::MessageParser<TradeExecutionResponse>(() => new TradeExecutionResponse());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradeExecutionResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionResponse(TradeExecutionResponse other) : this() {
    // The id is a value copy; only the active oneof member is cloned, as in the request.
    clientRequestId_ = other.clientRequestId_;
    switch (other.ContentCase) {
      case ContentOneofCase.PrivateOrder:
        PrivateOrder = other.PrivateOrder.Clone();
        break;
      case ContentOneofCase.LeaveAuction:
        LeaveAuction = other.LeaveAuction.Clone();
        break;
    }
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradeExecutionResponse Clone() {
    return new TradeExecutionResponse(this);
  }

  public const int ClientRequestIdFieldNumber = 1;
  /// <summary>
  /// int64 field; 0 is the default and is not written, so a response with id 0 carries no id on the
  /// wire.
  /// </summary>
  private long clientRequestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long ClientRequestId {
    get { return clientRequestId_; }
    set {
      clientRequestId_ = value;
    }
  }

  public const int PrivateOrderFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse PrivateOrder {
    // Returns null unless the case is PrivateOrder.
    get { return contentCase_ == ContentOneofCase.PrivateOrder ? (global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse) content_ : null; }
    set {
      // Setting a member overwrites the shared slot and case; null clears the oneof whichever
      // member was active.
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.PrivateOrder;
    }
  }

  public const int LeaveAuctionFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse LeaveAuction {
    get { return contentCase_ == ContentOneofCase.LeaveAuction ? (global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LeaveAuction;
    }
  }

  private object content_;
  /// <summary>
  /// Case values 2 and 3 match the member field numbers.
  /// </summary>
  public enum ContentOneofCase {
    None = 0,
    PrivateOrder = 2,
    LeaveAuction = 3,
  }
  private ContentOneofCase contentCase_ = ContentOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ContentOneofCase ContentCase {
    get { return contentCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearContent() {
    // Clears case and slot together.
    contentCase_ = ContentOneofCase.None;
    content_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TradeExecutionResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradeExecutionResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The id is compared first, then the members and the case, then unknown fields.
    if (ClientRequestId != other.ClientRequestId) return false;
    if (!object.Equals(PrivateOrder, other.PrivateOrder)) return false;
    if (!object.Equals(LeaveAuction, other.LeaveAuction)) return false;
    if (ContentCase != other.ContentCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // A zero id is skipped so an unset id leaves the hash unchanged; long.GetHashCode folds the
    // two 32-bit halves together.
    if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
    if (contentCase_ == ContentOneofCase.PrivateOrder) hash ^= PrivateOrder.GetHashCode();
    if (contentCase_ == ContentOneofCase.LeaveAuction) hash ^= LeaveAuction.GetHashCode();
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
    if (ClientRequestId != 0L) {
      output.WriteRawTag(8);
      // Varint int64: a negative id takes 10 bytes.
      output.WriteInt64(ClientRequestId);
    }
    if (contentCase_ == ContentOneofCase.PrivateOrder) {
      output.WriteRawTag(18);
      output.WriteMessage(PrivateOrder);
    }
    if (contentCase_ == ContentOneofCase.LeaveAuction) {
      output.WriteRawTag(26);
      output.WriteMessage(LeaveAuction);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (ClientRequestId != 0L) {
      // Example: ClientRequestId = 300 encodes as the varint AC 02, so this adds 1 + 2 = 3 bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
    }
    if (contentCase_ == ContentOneofCase.PrivateOrder) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateOrder);
    }
    if (contentCase_ == ContentOneofCase.LeaveAuction) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LeaveAuction);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradeExecutionResponse other) {
    if (other == null) {
      return;
    }
    // A zero id in other leaves this id unchanged.
    if (other.ClientRequestId != 0L) {
      ClientRequestId = other.ClientRequestId;
    }
    // A member in other replaces a different member active here; the same member is merged.
    if (other.ContentCase == ContentOneofCase.PrivateOrder) {
      if (PrivateOrder == null) {
        PrivateOrder = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse();
      }
      PrivateOrder.MergeFrom(other.PrivateOrder);
    }
    if (other.ContentCase == ContentOneofCase.LeaveAuction) {
      if (LeaveAuction == null) {
        LeaveAuction = new global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse();
      }
      LeaveAuction.MergeFrom(other.LeaveAuction);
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
            // A later id in the input overrides an earlier one.
            ClientRequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // Merges into an active PrivateOrder member, otherwise replaces the current member via
            // the setter.
            global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse();
            if (contentCase_ == ContentOneofCase.PrivateOrder) {
              subBuilder.MergeFrom(PrivateOrder);
            }
            input.ReadMessage(subBuilder);
            PrivateOrder = subBuilder;
            break;
          }
          case 26: {
            // Same merge-or-replace rule for field 3.
            global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse subBuilder = new global::Com.Vellanex.Welsalio.Proto.LeaveAuctionResponse();
            if (contentCase_ == ContentOneofCase.LeaveAuction) {
              subBuilder.MergeFrom(LeaveAuction);
            }
            input.ReadMessage(subBuilder);
            LeaveAuction = subBuilder;
            break;
          }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class PrivateOrderRequest : pb::IMessage<PrivateOrderRequest> {
  /// <summary>
  /// PrivateOrderRequest carries three independent lists of float, change and delete entries; any
  /// of them may be empty, and unlike the oneof messages all three can be filled at once.
  /// </summary>
  private static readonly pb::MessageParser<PrivateOrderRequest> _parser = new pb::MessageParser<PrivateOrderRequest>(() => new PrivateOrderRequest());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<PrivateOrderRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 2 in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderRequest(PrivateOrderRequest other) : this() {
    // RepeatedField.Clone also clones message elements, so the copy's entries are independent of
    // the source's.
    floatOrdersRequest_ = other.floatOrdersRequest_.Clone();
    changeOrdersRequest_ = other.changeOrdersRequest_.Clone();
    deleteOrdersRequest_ = other.deleteOrdersRequest_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderRequest Clone() {
    return new PrivateOrderRequest(this);
  }

  public const int FloatOrdersRequestFieldNumber = 1;
  /// <summary>
  /// Codec for one list element: 10 is the per-element tag, field 1 length-delimited, and the
  /// parser builds each element on read.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest> _repeated_floatOrdersRequest_codec
      = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest.Parser);
  /// <summary>
  /// Readonly and never null: callers add or remove entries through the property instead of
  /// replacing the list.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest> floatOrdersRequest_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.FloatOrderRequest> FloatOrdersRequest {
    get { return floatOrdersRequest_; }
  }

  public const int ChangeOrdersRequestFieldNumber = 2;
  /// <summary>
  /// Per-element tag 18, field 2 length-delimited.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest> _repeated_changeOrdersRequest_codec
      = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest.Parser);
  /// <summary>
  /// Same readonly list rule as the float entries.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest> changeOrdersRequest_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ChangeOrderRequest> ChangeOrdersRequest {
    get { return changeOrdersRequest_; }
  }

  public const int DeleteOrdersRequestFieldNumber = 3;
  /// <summary>
  /// Per-element tag 26, field 3 length-delimited.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest> _repeated_deleteOrdersRequest_codec
      = pb::FieldCodec.ForMessage(26, global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest.Parser);
  /// <summary>
  /// Same readonly list rule as the other two lists.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest> deleteOrdersRequest_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DeleteOrderRequest> DeleteOrdersRequest {
    get { return deleteOrdersRequest_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as PrivateOrderRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(PrivateOrderRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // RepeatedField equality compares counts and then elements in order, so the same entries in
    // another order are unequal.
    if(!floatOrdersRequest_.Equals(other.floatOrdersRequest_)) return false;
    if(!changeOrdersRequest_.Equals(other.changeOrdersRequest_)) return false;
    if(!deleteOrdersRequest_.Equals(other.deleteOrdersRequest_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // The lists are mixed in without any default check, unlike the scalar fields of the other
    // messages.
    hash ^= floatOrdersRequest_.GetHashCode();
    hash ^= changeOrdersRequest_.GetHashCode();
    hash ^= deleteOrdersRequest_.GetHashCode();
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
    // Each entry is written as its own tag, length and body, in list order; an empty list writes
    // nothing. The three lists are written in field order, not interleaved as they may have
    // arrived.
    floatOrdersRequest_.WriteTo(output, _repeated_floatOrdersRequest_codec);
    changeOrdersRequest_.WriteTo(output, _repeated_changeOrdersRequest_codec);
    deleteOrdersRequest_.WriteTo(output, _repeated_deleteOrdersRequest_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    // Counts a tag byte, length prefix and body for each entry: two float entries with 5-byte
    // bodies add 2 × (1 + 1 + 5) = 14.
    size += floatOrdersRequest_.CalculateSize(_repeated_floatOrdersRequest_codec);
    size += changeOrdersRequest_.CalculateSize(_repeated_changeOrdersRequest_codec);
    size += deleteOrdersRequest_.CalculateSize(_repeated_deleteOrdersRequest_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(PrivateOrderRequest other) {
    if (other == null) {
      return;
    }
    // Entries from other are appended, not substituted: merging 2 float entries into a list of 3
    // leaves 5.
    floatOrdersRequest_.Add(other.floatOrdersRequest_);
    changeOrdersRequest_.Add(other.changeOrdersRequest_);
    deleteOrdersRequest_.Add(other.deleteOrdersRequest_);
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
          case 10: {
            // Each occurrence of tag 10 appends one entry, so entries of one list may be spread
            // across the input and still end up in arrival order.
            floatOrdersRequest_.AddEntriesFrom(input, _repeated_floatOrdersRequest_codec);
            break;
          }
          case 18: {
            // Tag 18 appends one change entry.
            changeOrdersRequest_.AddEntriesFrom(input, _repeated_changeOrdersRequest_codec);
            break;
          }
          case 26: {
            // Tag 26 appends one delete entry.
            deleteOrdersRequest_.AddEntriesFrom(input, _repeated_deleteOrdersRequest_codec);
            break;
          }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class PrivateOrderResponse : pb::IMessage<PrivateOrderResponse> {
  /// <summary>
  /// PrivateOrderResponse carries the request id, the operation answered, a HasRested flag and, in
  /// the Result oneof, either the order key or an error text, or neither.
  /// </summary>
  private static readonly pb::MessageParser<PrivateOrderResponse> _parser = new pb::MessageParser<PrivateOrderResponse>(() => new PrivateOrderResponse());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<PrivateOrderResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderResponse(PrivateOrderResponse other) : this() {
    // Scalar fields are value copies; only the active Result member is cloned.
    clientRequestId_ = other.clientRequestId_;
    operationType_ = other.operationType_;
    hasRested_ = other.hasRested_;
    switch (other.ResultCase) {
      case ResultOneofCase.Key:
        Key = other.Key.Clone();
        break;
      case ResultOneofCase.ErrorMessage:
        ErrorMessage = other.ErrorMessage.Clone();
        break;
    }
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public PrivateOrderResponse Clone() {
    return new PrivateOrderResponse(this);
  }

  public const int ClientRequestIdFieldNumber = 1;
  private long clientRequestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long ClientRequestId {
    get { return clientRequestId_; }
    set {
      clientRequestId_ = value;
    }
  }

  public const int OperationTypeFieldNumber = 2;
  /// <summary>
  /// Nested enum declared under Types; Unknown, value 0, is the default and is not written.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse.Types.OperationType operationType_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse.Types.OperationType OperationType {
    get { return operationType_; }
    set {
      operationType_ = value;
    }
  }

  public const int KeyFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey Key {
    // Field 3 of the Result oneof; returns null when an error or nothing is set.
    get { return resultCase_ == ResultOneofCase.Key ? (global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey) result_ : null; }
    set {
      // Setting a key discards a stored error message, because both share result_; null clears the
      // oneof.
      result_ = value;
      resultCase_ = value == null ? ResultOneofCase.None : ResultOneofCase.Key;
    }
  }

  public const int ErrorMessageFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TextMessage ErrorMessage {
    // Field 4 of the oneof; returns null when a key or nothing is set.
    get { return resultCase_ == ResultOneofCase.ErrorMessage ? (global::Com.Vellanex.Welsalio.Proto.TextMessage) result_ : null; }
    set {
      // Setting an error discards a stored key; null clears the oneof.
      result_ = value;
      resultCase_ = value == null ? ResultOneofCase.None : ResultOneofCase.ErrorMessage;
    }
  }

  public const int HasRestedFieldNumber = 5;
  /// <summary>
  /// Field 5 sits outside the oneof, so it is kept whichever Result member is set.
  /// </summary>
  private bool hasRested_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool HasRested {
    get { return hasRested_; }
    set {
      hasRested_ = value;
    }
  }

  private object result_;
  /// <summary>
  /// Case values 3 and 4 match the member field numbers.
  /// </summary>
  public enum ResultOneofCase {
    None = 0,
    Key = 3,
    ErrorMessage = 4,
  }
  private ResultOneofCase resultCase_ = ResultOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ResultOneofCase ResultCase {
    get { return resultCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearResult() {
    // Clears case and slot together; ClientRequestId, OperationType and HasRested are not
    // affected.
    resultCase_ = ResultOneofCase.None;
    result_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as PrivateOrderResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(PrivateOrderResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares in field-number order, stopping at the first difference, then the case and unknown
    // fields.
    if (ClientRequestId != other.ClientRequestId) return false;
    if (OperationType != other.OperationType) return false;
    if (!object.Equals(Key, other.Key)) return false;
    if (!object.Equals(ErrorMessage, other.ErrorMessage)) return false;
    if (HasRested != other.HasRested) return false;
    if (ResultCase != other.ResultCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
    if (OperationType != 0) hash ^= OperationType.GetHashCode();
    if (resultCase_ == ResultOneofCase.Key) hash ^= Key.GetHashCode();
    if (resultCase_ == ResultOneofCase.ErrorMessage) hash ^= ErrorMessage.GetHashCode();
    if (HasRested != false) hash ^= HasRested.GetHashCode();
    // XORs in the case number, 0, 3 or 4.
    hash ^= (int) resultCase_;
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
    // Written in number order: 8 (field 1 varint), 16 (field 2 varint), 26 or 34 (field 3 or 4
    // length-delimited, at most one), 40 (field 5 varint).
    if (ClientRequestId != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(ClientRequestId);
    }
    if (OperationType != 0) {
      output.WriteRawTag(16);
      output.WriteEnum((int) OperationType);
    }
    if (resultCase_ == ResultOneofCase.Key) {
      output.WriteRawTag(26);
      output.WriteMessage(Key);
    }
    if (resultCase_ == ResultOneofCase.ErrorMessage) {
      output.WriteRawTag(34);
      output.WriteMessage(ErrorMessage);
    }
    if (HasRested != false) {
      output.WriteRawTag(40);
      output.WriteBool(HasRested);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Example: ClientRequestId = 300, OperationType = Change (2), a Key with a 4-byte body and
    // HasRested = true give 3 + 2 + (1 + 1 + 4) + 2 = 13 bytes.
    int size = 0;
    if (ClientRequestId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
    }
    if (OperationType != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OperationType);
    }
    if (resultCase_ == ResultOneofCase.Key) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Key);
    }
    if (resultCase_ == ResultOneofCase.ErrorMessage) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ErrorMessage);
    }
    if (HasRested != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(PrivateOrderResponse other) {
    if (other == null) {
      return;
    }
    if (other.ClientRequestId != 0L) {
      ClientRequestId = other.ClientRequestId;
    }
    if (other.OperationType != 0) {
      OperationType = other.OperationType;
    }
    // Uses other's case directly: a key in other replaces an error here, because the Key getter
    // returns null and a new key is set, and an error replaces a key the same way; two keys are
    // merged.
    if (other.resultCase_ == ResultOneofCase.Key) {
      if (Key == null) {
        Key = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
      }
      Key.MergeFrom(other.Key);
    }
    if (other.resultCase_ == ResultOneofCase.ErrorMessage) {
      if (ErrorMessage == null) {
        ErrorMessage = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
      }
      ErrorMessage.MergeFrom(other.ErrorMessage);
    }
    // false in other leaves this flag untouched, so a merge can set HasRested but never clear it.
    if (other.HasRested != false) {
      HasRested = other.HasRested;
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
            ClientRequestId = input.ReadInt64();
            break;
          }
          case 16: {
            // The cast keeps numeric values that OperationType does not name.
            OperationType = (global::Com.Vellanex.Welsalio.Proto.PrivateOrderResponse.Types.OperationType) input.ReadEnum();
            break;
          }
          case 26: {
            // The builder is seeded with the current key only when that member is active; a key
            // read after an error replaces the error.
            global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey subBuilder = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
            if (resultCase_ == ResultOneofCase.Key) {
              subBuilder.MergeFrom(Key);
            }
            input.ReadMessage(subBuilder);
            Key = subBuilder;
            break;
          }
          case 34: {
            // Same rule for field 4: an error read after a key replaces the key.
            global::Com.Vellanex.Welsalio.Proto.TextMessage subBuilder = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
            if (resultCase_ == ResultOneofCase.ErrorMessage) {
              subBuilder.MergeFrom(ErrorMessage);
            }
            input.ReadMessage(subBuilder);
            ErrorMessage = subBuilder;
            break;
          }
          case 40: {
            // A later occurrence overwrites an earlier one.
            HasRested = input.ReadBool();
            break;
          }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the PrivateOrderResponse message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static partial class Types {
    /// <summary>
    /// Values are numbered as on the wire; OriginalName gives the declared upper-case names that
    /// JSON formatting and parsing use.
    /// </summary>
    public enum OperationType {
      [pbr::OriginalName("UNKNOWN")] Unknown = 0,
      [pbr::OriginalName("FLOAT")] Float = 1,
      [pbr::OriginalName("CHANGE")] Change = 2,
      [pbr::OriginalName("DELETE")] Delete = 3,
    }

  }
  #endregion

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class DeleteOrderRequest : pb::IMessage<DeleteOrderRequest> {
  /// <summary>
  /// DeleteOrderRequest pairs a RequestId with the key of the order to delete; the key is an
  /// optional message field, null when absent rather than an empty key.
  /// </summary>
  private static readonly pb::MessageParser<DeleteOrderRequest> _parser = new pb::MessageParser<DeleteOrderRequest>(() => new DeleteOrderRequest());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<DeleteOrderRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 4 in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[4]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DeleteOrderRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DeleteOrderRequest(DeleteOrderRequest other) : this() {
    requestId_ = other.requestId_;
    // The key is cloned, or stays null when absent.
    privateOrderDelete_ = other.privateOrderDelete_ != null ? other.privateOrderDelete_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public DeleteOrderRequest Clone() {
    return new DeleteOrderRequest(this);
  }

  public const int RequestIdFieldNumber = 1;
  private long requestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long RequestId {
    get { return requestId_; }
    set {
      requestId_ = value;
    }
  }

  public const int PrivateOrderDeleteFieldNumber = 2;
  /// <summary>
  /// Null means absent; WriteTo, CalculateSize and GetHashCode skip it when null.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey privateOrderDelete_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey PrivateOrderDelete {
    get { return privateOrderDelete_; }
    set {
      privateOrderDelete_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DeleteOrderRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DeleteOrderRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (RequestId != other.RequestId) return false;
    if (!object.Equals(PrivateOrderDelete, other.PrivateOrderDelete)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (RequestId != 0L) hash ^= RequestId.GetHashCode();
    // The key's hash is mixed in only when it is set.
    if (privateOrderDelete_ != null) hash ^= PrivateOrderDelete.GetHashCode();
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
    if (RequestId != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(RequestId);
    }
    if (privateOrderDelete_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(PrivateOrderDelete);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (RequestId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(RequestId);
    }
    if (privateOrderDelete_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateOrderDelete);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DeleteOrderRequest other) {
    if (other == null) {
      return;
    }
    if (other.RequestId != 0L) {
      RequestId = other.RequestId;
    }
    // Merges into the existing key instead of replacing it, creating an empty one first if none is
    // set.
    if (other.privateOrderDelete_ != null) {
      if (privateOrderDelete_ == null) {
        PrivateOrderDelete = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
      }
      PrivateOrderDelete.MergeFrom(other.PrivateOrderDelete);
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
            RequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // A repeated field 2 in the input merges into the key read earlier.
            if (privateOrderDelete_ == null) {
              PrivateOrderDelete = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
            }
            input.ReadMessage(PrivateOrderDelete);
            break;
          }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class ChangeOrderRequest : pb::IMessage<ChangeOrderRequest> {
  /// <summary>
  /// ChangeOrderRequest names the order through PrivateOrderKey and lists the changes as repeated
  /// PrivateOrderChangeItem entries; this parser creates empty instances for reading.
  /// </summary>
  private static readonly pb::MessageParser<ChangeOrderRequest> _parser = new pb::MessageParser<ChangeOrderRequest>(() => new ChangeOrderRequest());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<ChangeOrderRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 5 in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[5]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ChangeOrderRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ChangeOrderRequest(ChangeOrderRequest other) : this() {
    requestId_ = other.requestId_;
    // The key is cloned or stays null; the item list is cloned together with its elements.
    privateOrderKey_ = other.privateOrderKey_ != null ? other.privateOrderKey_.Clone() : null;
    changeItem_ = other.changeItem_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ChangeOrderRequest Clone() {
    return new ChangeOrderRequest(this);
  }

  public const int RequestIdFieldNumber = 1;
  private long requestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long RequestId {
    get { return requestId_; }
    set {
      requestId_ = value;
    }
  }

  public const int PrivateOrderKeyFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey privateOrderKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey PrivateOrderKey {
    get { return privateOrderKey_; }
    set {
      privateOrderKey_ = value;
    }
  }

  public const int ChangeItemFieldNumber = 3;
  /// <summary>
  /// Per-element tag 26, field 3 length-delimited.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem> _repeated_changeItem_codec
      = pb::FieldCodec.ForMessage(26, global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem.Parser);
  /// <summary>
  /// Readonly and never null; items are edited through the ChangeItem property.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem> changeItem_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem> ChangeItem {
    get { return changeItem_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as ChangeOrderRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(ChangeOrderRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (RequestId != other.RequestId) return false;
    if (!object.Equals(PrivateOrderKey, other.PrivateOrderKey)) return false;
    // Item lists are compared in order, so the same items in another order make the requests
    // unequal.
    if(!changeItem_.Equals(other.changeItem_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (RequestId != 0L) hash ^= RequestId.GetHashCode();
    if (privateOrderKey_ != null) hash ^= PrivateOrderKey.GetHashCode();
    hash ^= changeItem_.GetHashCode();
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
    if (RequestId != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(RequestId);
    }
    if (privateOrderKey_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(PrivateOrderKey);
    }
    // Items follow the key; an empty list writes nothing, so a request with no items serializes
    // only the id and key.
    changeItem_.WriteTo(output, _repeated_changeItem_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (RequestId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(RequestId);
    }
    if (privateOrderKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrivateOrderKey);
    }
    // Adds a tag byte, length prefix and body for each item.
    size += changeItem_.CalculateSize(_repeated_changeItem_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(ChangeOrderRequest other) {
    if (other == null) {
      return;
    }
    if (other.RequestId != 0L) {
      RequestId = other.RequestId;
    }
    if (other.privateOrderKey_ != null) {
      if (privateOrderKey_ == null) {
        PrivateOrderKey = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
      }
      PrivateOrderKey.MergeFrom(other.PrivateOrderKey);
    }
    // Items from other are appended to the existing ones, so merging two requests concatenates
    // their item lists.
    changeItem_.Add(other.changeItem_);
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
            RequestId = input.ReadInt64();
            break;
          }
          case 18: {
            if (privateOrderKey_ == null) {
              PrivateOrderKey = new global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey();
            }
            input.ReadMessage(PrivateOrderKey);
            break;
          }
          case 26: {
            // Each tag 26 appends one item in arrival order.
            changeItem_.AddEntriesFrom(input, _repeated_changeItem_codec);
            break;
          }
      }
    }
  }

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class FloatOrderRequest : pb::IMessage<FloatOrderRequest> {
  /// <summary>
  /// FloatOrderRequest pairs a RequestId with a NewOrderRequest; the nested message is optional and
  /// null when absent.
  /// </summary>
  private static readonly pb::MessageParser<FloatOrderRequest> _parser = new pb::MessageParser<FloatOrderRequest>(() => new FloatOrderRequest());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<FloatOrderRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 6, the last entry in the file descriptor's type-info list.
    get { return global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor.MessageTypes[6]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FloatOrderRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FloatOrderRequest(FloatOrderRequest other) : this() {
    requestId_ = other.requestId_;
    // The nested request is cloned, or stays null when absent.
    newOrderRequest_ = other.newOrderRequest_ != null ? other.newOrderRequest_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FloatOrderRequest Clone() {
    return new FloatOrderRequest(this);
  }

  public const int RequestIdFieldNumber = 1;
  private long requestId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long RequestId {
    get { return requestId_; }
    set {
      requestId_ = value;
    }
  }

  public const int NewOrderRequestFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.NewOrderRequest newOrderRequest_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.NewOrderRequest NewOrderRequest {
    get { return newOrderRequest_; }
    set {
      newOrderRequest_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as FloatOrderRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(FloatOrderRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (RequestId != other.RequestId) return false;
    if (!object.Equals(NewOrderRequest, other.NewOrderRequest)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (RequestId != 0L) hash ^= RequestId.GetHashCode();
    // The nested request's hash is mixed in only when it is set.
    if (newOrderRequest_ != null) hash ^= NewOrderRequest.GetHashCode();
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
    if (RequestId != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(RequestId);
    }
    if (newOrderRequest_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(NewOrderRequest);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (RequestId != 0L) {
      // Example: RequestId = 1 with no NewOrderRequest gives 1 + 1 = 2 bytes, written as 08 01.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(RequestId);
    }
    if (newOrderRequest_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(NewOrderRequest);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(FloatOrderRequest other) {
    if (other == null) {
      return;
    }
    if (other.RequestId != 0L) {
      RequestId = other.RequestId;
    }
    // Merges into the existing nested request, creating an empty one first if none is set.
    if (other.newOrderRequest_ != null) {
      if (newOrderRequest_ == null) {
        NewOrderRequest = new global::Com.Vellanex.Welsalio.Proto.NewOrderRequest();
      }
      NewOrderRequest.MergeFrom(other.NewOrderRequest);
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
            RequestId = input.ReadInt64();
            break;
          }
          case 18: {
            // A repeated field 2 merges into the instance read earlier instead of replacing it.
            if (newOrderRequest_ == null) {
              NewOrderRequest = new global::Com.Vellanex.Welsalio.Proto.NewOrderRequest();
            }
            input.ReadMessage(NewOrderRequest);
            break;
          }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
