#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = Google.Protobuf;
using pbc = Google.Protobuf.Collections;
using pbr = Google.Protobuf.Reflection;
using scg = System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from trade_support_messages.proto</summary>
  public static class TradeSupportMessagesReflection {
    #region Descriptor
    /// <summary>File descriptor for trade_support_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, which the runtime runs once before any static
    /// member is first used, so Descriptor never returns an unbuilt value.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static TradeSupportMessagesReflection() {
      // The Base64 pieces are joined and decoded into a serialized file descriptor; nothing in
      // this class reads those bytes itself, they are only handed to
      // FileDescriptor.FromGeneratedCode.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chx0cmFkZV9zdXBwb3J0X21lc3NhZ2VzLnByb3RvEhVjb20udGhlaWNlLml0",
            "ZHMucHJvdG8aEGFwaV9jb21tb24ucHJvdG8aDGNvbW1vbi5wcm90bxodbWFy",
            "a2V0X2RhdGFfZGVmaW5pdGlvbnMucHJvdG8aGW1hcmtldF9kYXRhX3ByaXZh",
            "dGUucHJvdG8aH3RyYWRlX3N1cHBvcnRfZGVmaW5pdGlvbnMucHJvdG8i9gIK",
            "E1RyYWRlU3VwcG9ydFJlcXVlc3QSFwoPY2xpZW50UmVxdWVzdElkGA8gASgD",
            "EkAKBGRhdGEYASABKAsyMC5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGlu",
            "Z1N1cHBvcnREYXRhUmVxdWVzdEgAElgKF2NsZWFyaW5nQWNjb3VudE9uRGVt",
            "YW5kGAIgASgLMjUuY29tLnRoZWljZS5pdGRzLnByb3RvLkNsZWFyaW5nQWNj",
            "b3VudE9uRGVtYW5kUmVxdWVzdEgAElQKFXRyYWRlckNvbXBhbnlPbkRlbWFu",
            "ZBgDIAEoCzIzLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkZXJDb21wYW55",
            "T25EZW1hbmRSZXF1ZXN0SAASSQoIb2VDb25maWcYBCABKAsyNS5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uT3JkZXJFbnRyeUNvbmZpZ3VyYXRpb25SZXF1ZXN0",
            "SABCCQoHY29udGVudCL7AgoUVHJhZGVTdXBwb3J0UmVzcG9uc2USFwoPY2xp",
            "ZW50UmVxdWVzdElkGA8gASgDEkEKBGRhdGEYASABKAsyMS5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uVHJhZGluZ1N1cHBvcnREYXRhUmVzcG9uc2VIABJZChdj",
            "bGVhcmluZ0FjY291bnRPbkRlbWFuZBgCIAEoCzI2LmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5DbGVhcmluZ0FjY291bnRPbkRlbWFuZFJlc3BvbnNlSAASVQoV",
            "dHJhZGVyQ29tcGFueU9uRGVtYW5kGAMgASgLMjQuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLlRyYWRlckNvbXBhbnlPbkRlbWFuZFJlc3BvbnNlSAASSgoIb2VD",
            "b25maWcYBCABKAsyNi5jb20udGhlaWNlLml0ZHMucHJvdG8uT3JkZXJFbnRy",
            "eUNvbmZpZ3VyYXRpb25SZXNwb25zZUgAQgkKB2NvbnRlbnQizwEKGVRyYWRp",
            "bmdTdXBwb3J0RGF0YVJlcXVlc3QSRAoFdHlwZXMYAiADKA4yNS5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uVHJhZGluZ1N1cHBvcnREYXRhUmVxdWVzdC5UeXBl",
            "ImYKBFR5cGUSDwoLVU5TUEVDSUZJRUQQABIXChNDT01QTElBTkNFX1BST0ZJ",
            "TEVTEAESDAoIU1RQRl9JRFMQAhIVChFDTEVBUklOR19BQ0NPVU5UUxADEg8K",
            "C0NPTVBBTllfSURTEARKBAgBEAIirAIKGlRyYWRpbmdTdXBwb3J0RGF0YVJl",
            "c3BvbnNlEkcKEmNvbXBsaWFuY2VQcm9maWxlcxgCIAEoCzIpLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5Db21wbGlhbmNlUHJvZmlsZXNIABI5CgtzdHBmSWRz",
            "TGlzdBgDIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5TdHBmSWRzTGlz",
            "dEgAEkMKEGNsZWFyaW5nQWNjb3VudHMYBCABKAsyJy5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uQ2xlYXJpbmdBY2NvdW50c0gAEjYKCmNvbXBhbnlJZHMYBSAB",
            "KAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uTGlzdEludDMySABCBwoFdmFs",
            "dWVKBAgBEAIiWwoeQ2xlYXJpbmdBY2NvdW50T25EZW1hbmRSZXF1ZXN0EjMK",
            "CXN5c3RlbUlkcxgCIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5MaXN0",
            "SW50MzJKBAgBEAIiaQofQ2xlYXJpbmdBY2NvdW50T25EZW1hbmRSZXNwb25z",
            "ZRJAChBjbGVhcmluZ0FjY291bnRzGAIgAygLMiYuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLkNsZWFyaW5nQWNjb3VudEoECAEQAiJbCh5PcmRlckVudHJ5Q29u",
            "ZmlndXJhdGlvblJlcXVlc3QSMwoJbWFya2V0S2V5GAIgASgLMiAuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLk1hcmtldEtleUoECAEQAiKBAwofT3JkZXJFbnRy",
            "eUNvbmZpZ3VyYXRpb25SZXNwb25zZRJDCgxjbGVhcmluZ01vZGUYAiABKA4y",
            "LS5jb20udGhlaWNlLml0ZHMucHJvdG8uT3JkZXJFbnRyeUNsZWFyaW5nTW9k",
            "ZRI+Cgt0aW1lSW5Gb3JjZRgDIAEoCzIpLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5UaW1lSW5Gb3JjZVN1cHBvcnQSQgoYY2xlYXJpbmdBY2NvdW50U3lzdGVt",
            "SWRzGAQgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMhJZ",
            "CgxtbmVtb25pY1R5cGUYBSABKA4yQy5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "T3JkZXJFbnRyeUNvbmZpZ3VyYXRpb25SZXNwb25zZS5NbmVtb25pY1R5cGUi",
            "NAoMTW5lbW9uaWNUeXBlEg8KC1VOU1VQUE9SVEVEEAASCQoFU0hPUlQQARII",
            "CgRMT05HEAJKBAgBEAIiWgocVHJhZGVyQ29tcGFueU9uRGVtYW5kUmVxdWVz",
            "dBI0Cgpjb21wYW55SWRzGAIgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lkxpc3RJbnQzMkoECAEQAiJoCh1UcmFkZXJDb21wYW55T25EZW1hbmRSZXNw",
            "b25zZRJBCg90cmFkZXJDb21wYW5pZXMYAiADKAsyKC5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uQ29tcGFueURlZmluaXRpb25KBAgBEAJCHQoZY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLmFwaVABYgZwcm90bzM="));
      // The dependency array reads each imported file's Descriptor, which runs that class's own
      // static constructor first, so imported types resolve. The type-info list has one entry per
      // message, in descriptor order, naming the CLR type, its parser, property names in field
      // order, oneof names ("Content", "Value") and nested enums. Reordering entries would break
      // the position-based lookup such as MessageTypes[0] below.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.TradeSupportDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest), global::Com.Vellanex.Welsalio.Proto.TradeSupportRequest.Parser, new[]{ "ClientRequestId", "Data", "ClearingAccountOnDemand", "TraderCompanyOnDemand", "OeConfig" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradeSupportResponse), global::Com.Vellanex.Welsalio.Proto.TradeSupportResponse.Parser, new[]{ "ClientRequestId", "Data", "ClearingAccountOnDemand", "TraderCompanyOnDemand", "OeConfig" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest), global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Parser, new[]{ "Types_" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse), global::Com.Vellanex.Welsalio.Proto.TradingSupportDataResponse.Parser, new[]{ "ComplianceProfiles", "StpfIdsList", "ClearingAccounts", "CompanyIds" }, new[]{ "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest), global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest.Parser, new[]{ "SystemIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse), global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandResponse.Parser, new[]{ "ClearingAccounts" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest), global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest.Parser, new[]{ "MarketKey" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse), global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse.Parser, new[]{ "ClearingMode", "TimeInForce", "ClearingAccountSystemIds", "MnemonicType" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse.Types.MnemonicType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest), global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest.Parser, new[]{ "CompanyIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse), global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandResponse.Parser, new[]{ "TraderCompanies" }, null, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  public sealed class TradeSupportRequest : pb::IMessage<TradeSupportRequest> {
    /// <summary>
    /// One parser is shared by every caller; its factory lambda supplies a fresh empty message for
    /// each parse to fill.
    /// </summary>
    private static readonly pb::MessageParser<TradeSupportRequest> _parser = new pb::MessageParser<TradeSupportRequest>(() => new TradeSupportRequest());
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in; every use below checks for null
    /// or passes it to an UnknownFieldSet helper.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<TradeSupportRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 0 matches TradeSupportRequest being the first entry in the type-info list of the
      // static constructor.
      get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Explicit interface member so code holding only an IMessage still reaches the same static
    /// descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TradeSupportRequest() {
    }

    /// <summary>
    /// Deep copy: the request id is a value copy, and only the active body is cloned through its
    /// own Clone, so the copy shares no mutable sub-message. When ContentCase is None the switch
    /// copies nothing and the copy also stays None.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TradeSupportRequest(TradeSupportRequest other) : this() {
      clientRequestId_ = other.clientRequestId_;
      switch (other.ContentCase) {
        case ContentOneofCase.Data:
          // Assigning through the property also sets contentCase_, so the copy reports the same
          // case as the source.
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
      
      // Unrecognized fields go with the copy so that serializing the clone writes the same extra
      // bytes as the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TradeSupportRequest Clone() {
      return new TradeSupportRequest(this);
    }

    /// <summary>Field number for the "clientRequestId" field.</summary>
    public const int ClientRequestIdFieldNumber = 15;
    /// <summary>
    /// Field number 15; the proto3 default is 0, which WriteTo and CalculateSize treat as absent.
    /// </summary>
    private long clientRequestId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long ClientRequestId {
      get { return clientRequestId_; }
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the "data" field.</summary>
    public const int DataFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest Data {
      // Returns null unless this case is active, so reading Data while OeConfig is held yields
      // null rather than a failed cast.
      get { return contentCase_ == ContentOneofCase.Data ? (global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest) content_ : null; }
      set {
        // All four body properties write the same slot, so setting one replaces whichever body was
        // held before. Setting any of them to null clears the whole oneof: with OeConfig held,
        // Data = null leaves ContentCase None and OeConfig null.
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Data;
      }
    }

    /// <summary>Field number for the "clearingAccountOnDemand" field.</summary>
    public const int ClearingAccountOnDemandFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest ClearingAccountOnDemand {
      get { return contentCase_ == ContentOneofCase.ClearingAccountOnDemand ? (global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ClearingAccountOnDemand;
      }
    }

    /// <summary>Field number for the "traderCompanyOnDemand" field.</summary>
    public const int TraderCompanyOnDemandFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest TraderCompanyOnDemand {
      get { return contentCase_ == ContentOneofCase.TraderCompanyOnDemand ? (global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderCompanyOnDemand;
      }
    }

    /// <summary>Field number for the "oeConfig" field.</summary>
    public const int OeConfigFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest OeConfig {
      get { return contentCase_ == ContentOneofCase.OeConfig ? (global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OeConfig;
      }
    }

    /// <summary>
    /// Single storage for the oneof body; its runtime type is meaningful only together with
    /// contentCase_.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Case values equal the wire field numbers 1 to 4 of the bodies, with 0 meaning no body is
      /// set.
      /// </summary>
      None = 0,
      Data = 1,
      ClearingAccountOnDemand = 2,
      TraderCompanyOnDemand = 3,
      OeConfig = 4,
    }
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Resets both the tag and the slot so that no stale body remains reachable through content_.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Any non-TradeSupportRequest argument becomes null through the as cast and so compares
      // unequal.
      return Equals(other as TradeSupportRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(TradeSupportRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ClientRequestId != other.ClientRequestId) return false;
      // Inactive cases read as null on both sides and pass; the active body is compared with its
      // own Equals, and the ContentCase check below still separates messages whose cases differ.
      if (!object.Equals(Data, other.Data)) return false;
      if (!object.Equals(ClearingAccountOnDemand, other.ClearingAccountOnDemand)) return false;
      if (!object.Equals(TraderCompanyOnDemand, other.TraderCompanyOnDemand)) return false;
      if (!object.Equals(OeConfig, other.OeConfig)) return false;
      if (ContentCase != other.ContentCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Combines with XOR starting from 1. The request id counts only when nonzero, matching its
      // treatment as absent on the wire, and the case number is mixed in as well.
      int hash = 1;
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      if (contentCase_ == ContentOneofCase.Data) hash ^= Data.GetHashCode();
      if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) hash ^= ClearingAccountOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) hash ^= TraderCompanyOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.OeConfig) hash ^= OeConfig.GetHashCode();
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // JSON text for logs and debugging, built by the library's JsonFormatter.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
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
      // Zero is skipped, so a request with id 0 and no body serializes to no bytes at all unless
      // unknown fields are present.
      if (ClientRequestId != 0L) {
        output.WriteRawTag(120);
        output.WriteInt64(ClientRequestId);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (ClientRequestId != 0L) {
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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(TradeSupportRequest other) {
      if (other == null) {
        return;
      }
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      switch (other.ContentCase) {
        case ContentOneofCase.Data:
          // The getter returns null when another case is active, so a new body replaces it.
          // Example: this holds OeConfig, the source holds Data, so an empty Data is created, the
          // case switches to Data, the OeConfig body is dropped, then the source Data merges in.
          if (Data == null) {
            Data = new global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest();
          }
          Data.MergeFrom(other.Data);
          break;
        case ContentOneofCase.ClearingAccountOnDemand:
          if (ClearingAccountOnDemand == null) {
            ClearingAccountOnDemand = new global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest();
          }
          ClearingAccountOnDemand.MergeFrom(other.ClearingAccountOnDemand);
          break;
        case ContentOneofCase.TraderCompanyOnDemand:
          if (TraderCompanyOnDemand == null) {
            TraderCompanyOnDemand = new global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest();
          }
          TraderCompanyOnDemand.MergeFrom(other.TraderCompanyOnDemand);
          break;
        case ContentOneofCase.OeConfig:
          if (OeConfig == null) {
            OeConfig = new global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest();
          }
          OeConfig.MergeFrom(other.OeConfig);
          break;
      }
      
      // Unrecognized fields from the source are combined into this message's set rather than
      // replacing it.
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
            // If the same body is already active, its content is merged into the new builder
            // first, so repeated occurrences of field 1 accumulate; if another case was active,
            // assigning the builder replaces that body.
            global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.TradingSupportDataRequest();
            if (contentCase_ == ContentOneofCase.Data) {
              subBuilder.MergeFrom(Data);
            }
            input.ReadMessage(subBuilder);
            Data = subBuilder;
            break;
          }
          case 18: {
            global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ClearingAccountOnDemandRequest();
            if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
              subBuilder.MergeFrom(ClearingAccountOnDemand);
            }
            input.ReadMessage(subBuilder);
            ClearingAccountOnDemand = subBuilder;
            break;
          }
          case 26: {
            global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.TraderCompanyOnDemandRequest();
            if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
              subBuilder.MergeFrom(TraderCompanyOnDemand);
            }
            input.ReadMessage(subBuilder);
            TraderCompanyOnDemand = subBuilder;
            break;
          }
          case 34: {
            global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationRequest();
            if (contentCase_ == ContentOneofCase.OeConfig) {
              subBuilder.MergeFrom(OeConfig);
            }
            input.ReadMessage(subBuilder);
            OeConfig = subBuilder;
            break;
          }
          // Plain varint field; when it appears more than once, the last value read wins.
          case 120: {
            ClientRequestId = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
}

#endregion


#endregion Designer generated code
