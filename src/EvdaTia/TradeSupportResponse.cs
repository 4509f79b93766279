/*
 * Holds one response to a trade support request as a protocol buffer message: an int64 client
 * request id (field 15) plus a oneof named content that carries at most one of eight nested
 * response messages (fields 1 to 6, 8 and 9). Every case property reads and writes the shared pair
 * content_ and contentCase_, so setting one case replaces whatever case was held before. Writing
 * goes WriteTo, then the buffer writer, then InternalWriteTo. Parsing goes from Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom. CalculateSize has to agree with
 * InternalWriteTo field for field, and fields the parser does not recognise are kept in
 * _unknownFields and written back out, so a parse-then-write round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace EvdaTia {
  #region Messages

  /// <summary>
  /// Sealed message type; besides IMessage it implements IBufferMessage, which lets the library
  /// drive the ref-struct based InternalWriteTo and InternalMergeFrom paths below.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed class TradeSupportResponse : pb::IMessage<TradeSupportResponse>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory yields an empty instance that parsing then fills through
    /// InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<TradeSupportResponse> _parser = new pb::MessageParser<TradeSupportResponse>(() => new TradeSupportResponse());
    /// <summary>
    /// Stays null until parsing meets a tag no case below matches; Equals, GetHashCode,
    /// CalculateSize and InternalWriteTo each check for or tolerate the null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<TradeSupportResponse> Parser { get { return _parser; } }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type in the file descriptor held by
      // TradeSupportMessagesReflection, so the result depends on message order in that descriptor.
      get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit interface member forwarding to the static descriptor, so code holding only an
      // IMessage gets the same value.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field at its default: request id 0, content case None, no unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TradeSupportResponse() {
    }

    /// <summary>
    /// Deep copy: the scalar id is copied by value, the active oneof case is cloned so the copy
    /// shares no nested message with the source, and the unknown fields are cloned as well.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TradeSupportResponse(TradeSupportResponse other) : this() {
      clientRequestId_ = other.clientRequestId_;
      // Only the active case is copied; when other holds None no branch runs and the copy stays at
      // None.
      switch (other.ContentCase) {
        case ContentOneofCase.Data:
          // Assigning through the property sets contentCase_ together with content_, keeping the
          // pair consistent.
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
        case ContentOneofCase.LoadPortfolioIdentifiers:
          LoadPortfolioIdentifiers = other.LoadPortfolioIdentifiers.Clone();
          break;
        case ContentOneofCase.LoadPortfolios:
          LoadPortfolios = other.LoadPortfolios.Clone();
          break;
        case ContentOneofCase.ComplianceProfileOnDemand:
          ComplianceProfileOnDemand = other.ComplianceProfileOnDemand.Clone();
          break;
        case ContentOneofCase.MarketTypeAccessResponse:
          MarketTypeAccessResponse = other.MarketTypeAccessResponse.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TradeSupportResponse Clone() {
      // Goes through the copy constructor, so the same deep-copy rules apply.
      return new TradeSupportResponse(this);
    }

    /// <summary>Field number for the "client_request_id" field.</summary>
    public const int ClientRequestIdFieldNumber = 15;
    /// <summary>
    /// Backing field for the id; 0 is the proto3 default and is treated as absent when writing,
    /// sizing, merging and hashing.
    /// </summary>
    private long clientRequestId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long ClientRequestId {
      get { return clientRequestId_; }
      // Any long is accepted, negatives included; a negative id still costs ten bytes on the wire
      // as a varint.
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the "data" field.</summary>
    public const int DataFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.TradingSupportDataResponse Data {
      // Returns null rather than throwing when another case, or none, is active, so a null read
      // does not say which case is set; check ContentCase for that.
      get { return contentCase_ == ContentOneofCase.Data ? (global::EvdaTia.TradingSupportDataResponse) content_ : null; }
      set {
        // Assigning null clears the whole oneof even if a different case was active. For example,
        // with OeConfig set, writing Data = null leaves ContentCase at None and OeConfig reading
        // null.
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Data;
      }
    }

    /// <summary>Field number for the "clearing_account_on_demand" field.</summary>
    public const int ClearingAccountOnDemandFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.ClearingAccountOnDemandResponse ClearingAccountOnDemand {
      // Same pattern as Data: null unless this is the active case, and any assignment, null
      // included, discards the previous case.
      get { return contentCase_ == ContentOneofCase.ClearingAccountOnDemand ? (global::EvdaTia.ClearingAccountOnDemandResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ClearingAccountOnDemand;
      }
    }

    /// <summary>Field number for the "trader_company_on_demand" field.</summary>
    public const int TraderCompanyOnDemandFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.TraderCompanyOnDemandResponse TraderCompanyOnDemand {
      // Same read and replace rules as the other case properties.
      get { return contentCase_ == ContentOneofCase.TraderCompanyOnDemand ? (global::EvdaTia.TraderCompanyOnDemandResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderCompanyOnDemand;
      }
    }

    /// <summary>Field number for the "oe_config" field.</summary>
    public const int OeConfigFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.OrderEntryConfigurationResponse OeConfig {
      get { return contentCase_ == ContentOneofCase.OeConfig ? (global::EvdaTia.OrderEntryConfigurationResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OeConfig;
      }
    }

    /// <summary>Field number for the "load_portfolio_identifiers" field.</summary>
    public const int LoadPortfolioIdentifiersFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.LoadPortfolioIdentifiersResponse LoadPortfolioIdentifiers {
      get { return contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers ? (global::EvdaTia.LoadPortfolioIdentifiersResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LoadPortfolioIdentifiers;
      }
    }

    /// <summary>Field number for the "load_portfolios" field.</summary>
    public const int LoadPortfoliosFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.LoadPortfolioResponse LoadPortfolios {
      get { return contentCase_ == ContentOneofCase.LoadPortfolios ? (global::EvdaTia.LoadPortfolioResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LoadPortfolios;
      }
    }

    /// <summary>Field number for the "compliance_profile_on_demand" field.</summary>
    public const int ComplianceProfileOnDemandFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.ComplianceProfileOnDemandResponse ComplianceProfileOnDemand {
      get { return contentCase_ == ContentOneofCase.ComplianceProfileOnDemand ? (global::EvdaTia.ComplianceProfileOnDemandResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplianceProfileOnDemand;
      }
    }

    /// <summary>Field number for the "market_type_access_response" field.</summary>
    public const int MarketTypeAccessResponseFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.MarketTypeAccessResponse MarketTypeAccessResponse {
      get { return contentCase_ == ContentOneofCase.MarketTypeAccessResponse ? (global::EvdaTia.MarketTypeAccessResponse) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketTypeAccessResponse;
      }
    }

    /// <summary>
    /// Holds whichever nested message the active case names, typed as object; getters cast it back
    /// based on contentCase_, so the two fields must always change together.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// None means no case is set, and content_ is then null.
      /// </summary>
      None = 0,
      /// <summary>
      /// Each member's value equals its field number, which is why the list jumps from 6 to 8.
      /// </summary>
      Data = 1,
      ClearingAccountOnDemand = 2,
      TraderCompanyOnDemand = 3,
      OeConfig = 4,
      LoadPortfolioIdentifiers = 5,
      LoadPortfolios = 6,
      ComplianceProfileOnDemand = 8,
      MarketTypeAccessResponse = 9,
    }
    /// <summary>
    /// Starts at None, so a fresh message carries no content.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public ContentOneofCase ContentCase {
      // Read-only; it changes only through the case setters and ClearContent.
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearContent() {
      // Resets both halves of the oneof; ClientRequestId and unknown fields are left as they are.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // An argument of another type becomes null through the as-cast, so the typed overload
      // returns false.
      return Equals(other as TradeSupportResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(TradeSupportResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares in declaration order and stops at the first mismatch.
      if (ClientRequestId != other.ClientRequestId) return false;
      // object.Equals accepts the null an inactive getter returns, so two messages with no case
      // set pass all eight case checks.
      if (!object.Equals(Data, other.Data)) return false;
      if (!object.Equals(ClearingAccountOnDemand, other.ClearingAccountOnDemand)) return false;
      if (!object.Equals(TraderCompanyOnDemand, other.TraderCompanyOnDemand)) return false;
      if (!object.Equals(OeConfig, other.OeConfig)) return false;
      if (!object.Equals(LoadPortfolioIdentifiers, other.LoadPortfolioIdentifiers)) return false;
      if (!object.Equals(LoadPortfolios, other.LoadPortfolios)) return false;
      if (!object.Equals(ComplianceProfileOnDemand, other.ComplianceProfileOnDemand)) return false;
      if (!object.Equals(MarketTypeAccessResponse, other.MarketTypeAccessResponse)) return false;
      if (ContentCase != other.ContentCase) return false;
      // Unknown fields count too, so two messages that differ only in fields this type does not
      // know compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each present part; a default message with no id, no case and no
      // unknown fields hashes to 1 xor 0 = 1.
      int hash = 1;
      // Skipping 0 lets a message with an unset id hash like a default one.
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      // Testing the case first avoids calling GetHashCode on the null an inactive getter returns.
      if (contentCase_ == ContentOneofCase.Data) hash ^= Data.GetHashCode();
      if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) hash ^= ClearingAccountOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) hash ^= TraderCompanyOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.OeConfig) hash ^= OeConfig.GetHashCode();
      if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) hash ^= LoadPortfolioIdentifiers.GetHashCode();
      if (contentCase_ == ContentOneofCase.LoadPortfolios) hash ^= LoadPortfolios.GetHashCode();
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) hash ^= ComplianceProfileOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.MarketTypeAccessResponse) hash ^= MarketTypeAccessResponse.GetHashCode();
      // Mixing in the case number separates, say, an empty Data (case 1) from an empty OeConfig
      // (case 4) even when their nested hashes happen to be equal.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // JSON rendering meant for logs and debugging, not a wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Enters the library's buffer-based writer, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in ascending field number, oneof cases 1 to 9 first and the id (15) last; at
      // most one of the eight case blocks runs.
      if (contentCase_ == ContentOneofCase.Data) {
        // Tag 10 is field 1 shifted left three bits with wire type 2 (length-delimited): 1*8+2 =
        // 10. The other case tags follow the same rule, e.g. field 9 gives 9*8+2 = 74.
        output.WriteRawTag(10);
        // WriteMessage emits the nested message's length prefix, then its bytes.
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
      if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) {
        output.WriteRawTag(42);
        output.WriteMessage(LoadPortfolioIdentifiers);
      }
      if (contentCase_ == ContentOneofCase.LoadPortfolios) {
        output.WriteRawTag(50);
        output.WriteMessage(LoadPortfolios);
      }
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
        output.WriteRawTag(66);
        output.WriteMessage(ComplianceProfileOnDemand);
      }
      if (contentCase_ == ContentOneofCase.MarketTypeAccessResponse) {
        output.WriteRawTag(74);
        output.WriteMessage(MarketTypeAccessResponse);
      }
      // A zero id is not written at all, so a reader sees it as unset and gets 0 back.
      if (ClientRequestId != 0L) {
        // Tag 120 is field 15 with wire type 0 (varint): 15*8+0 = 120, which still fits in one
        // byte.
        output.WriteRawTag(120);
        // Varint encoding: 300 takes two bytes, for example, and any negative value takes ten.
        output.WriteInt64(ClientRequestId);
      }
      if (_unknownFields != null) {
        // Re-emits unrecognised fields after the known ones so a round trip keeps them.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Mirrors InternalWriteTo condition by condition; if the two disagreed, the length prefix an
      // enclosing message writes for this one would not match the bytes actually written.
      int size = 0;
      if (ClientRequestId != 0L) {
        // The 1 is the tag byte, since every field number here is below 16 and its tag fits in one
        // varint byte; e.g. id 5 gives 1 + 1 = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Data) {
        // ComputeMessageSize counts the length prefix plus the nested size, matching what
        // WriteMessage emits.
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
      if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadPortfolioIdentifiers);
      }
      if (contentCase_ == ContentOneofCase.LoadPortfolios) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadPortfolios);
      }
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplianceProfileOnDemand);
      }
      if (contentCase_ == ContentOneofCase.MarketTypeAccessResponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketTypeAccessResponse);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      // A message with no id, no case and no unknown fields sizes to 0, and InternalWriteTo then
      // writes nothing.
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(TradeSupportResponse other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      // Only a nonzero id overwrites; merging a message whose id is 0 keeps the current id, so a
      // merge cannot reset it to 0.
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      // If other has no case set, no branch runs and this message keeps its current content.
      switch (other.ContentCase) {
        case ContentOneofCase.Data:
          // The getter is null both when nothing is set and when a different case is active. In
          // the latter case, the new instance assigned here replaces that case: if this holds
          // OeConfig and other holds Data, OeConfig is dropped and Data becomes other.Data merged
          // into an empty message.
          if (Data == null) {
            Data = new global::EvdaTia.TradingSupportDataResponse();
          }
          // When both hold Data, the nested messages merge field by field instead of one replacing
          // the other.
          Data.MergeFrom(other.Data);
          break;
        case ContentOneofCase.ClearingAccountOnDemand:
          if (ClearingAccountOnDemand == null) {
            ClearingAccountOnDemand = new global::EvdaTia.ClearingAccountOnDemandResponse();
          }
          ClearingAccountOnDemand.MergeFrom(other.ClearingAccountOnDemand);
          break;
        case ContentOneofCase.TraderCompanyOnDemand:
          if (TraderCompanyOnDemand == null) {
            TraderCompanyOnDemand = new global::EvdaTia.TraderCompanyOnDemandResponse();
          }
          TraderCompanyOnDemand.MergeFrom(other.TraderCompanyOnDemand);
          break;
        case ContentOneofCase.OeConfig:
          if (OeConfig == null) {
            OeConfig = new global::EvdaTia.OrderEntryConfigurationResponse();
          }
          OeConfig.MergeFrom(other.OeConfig);
          break;
        case ContentOneofCase.LoadPortfolioIdentifiers:
          if (LoadPortfolioIdentifiers == null) {
            LoadPortfolioIdentifiers = new global::EvdaTia.LoadPortfolioIdentifiersResponse();
          }
          LoadPortfolioIdentifiers.MergeFrom(other.LoadPortfolioIdentifiers);
          break;
        case ContentOneofCase.LoadPortfolios:
          if (LoadPortfolios == null) {
            LoadPortfolios = new global::EvdaTia.LoadPortfolioResponse();
          }
          LoadPortfolios.MergeFrom(other.LoadPortfolios);
          break;
        case ContentOneofCase.ComplianceProfileOnDemand:
          if (ComplianceProfileOnDemand == null) {
            ComplianceProfileOnDemand = new global::EvdaTia.ComplianceProfileOnDemandResponse();
          }
          ComplianceProfileOnDemand.MergeFrom(other.ComplianceProfileOnDemand);
          break;
        case ContentOneofCase.MarketTypeAccessResponse:
          if (MarketTypeAccessResponse == null) {
            MarketTypeAccessResponse = new global::EvdaTia.MarketTypeAccessResponse();
          }
          MarketTypeAccessResponse.MergeFrom(other.MarketTypeAccessResponse);
          break;
      }

      // Unknown fields from other are combined with this message's own, and the returned set is
      // stored back because _unknownFields may have been null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Enters the library's buffer-based reader, which calls InternalMergeFrom below; input is
      // merged into the current state, not parsed into a cleared one.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; each tag read is handled
      // once per occurrence.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed, including a known field number with an unexpected wire type
            // (field 15 sent length-delimited gives 15*8+2 = 122, not 120), is kept in unknown
            // fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A fresh sub-message is filled and then assigned, so the setter updates the case as
            // well.
            global::EvdaTia.TradingSupportDataResponse subBuilder = new global::EvdaTia.TradingSupportDataResponse();
            // If Data already holds content, for instance from an earlier field 1 in the same
            // input, it is merged in first so repeated occurrences combine; if another case was
            // active, it is dropped when Data is assigned.
            if (contentCase_ == ContentOneofCase.Data) {
              subBuilder.MergeFrom(Data);
            }
            // ReadMessage reads the length prefix and parses that many bytes into subBuilder.
            input.ReadMessage(subBuilder);
            Data = subBuilder;
            break;
          }
          case 18: {
            // Same merge-then-assign pattern as field 1, here for tag 18 (field 2).
            global::EvdaTia.ClearingAccountOnDemandResponse subBuilder = new global::EvdaTia.ClearingAccountOnDemandResponse();
            if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
              subBuilder.MergeFrom(ClearingAccountOnDemand);
            }
            input.ReadMessage(subBuilder);
            ClearingAccountOnDemand = subBuilder;
            break;
          }
          case 26: {
            global::EvdaTia.TraderCompanyOnDemandResponse subBuilder = new global::EvdaTia.TraderCompanyOnDemandResponse();
            if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
              subBuilder.MergeFrom(TraderCompanyOnDemand);
            }
            input.ReadMessage(subBuilder);
            TraderCompanyOnDemand = subBuilder;
            break;
          }
          case 34: {
            // Tag 34 is field 4; a prior OeConfig is merged in, any other active case is replaced.
            global::EvdaTia.OrderEntryConfigurationResponse subBuilder = new global::EvdaTia.OrderEntryConfigurationResponse();
            if (contentCase_ == ContentOneofCase.OeConfig) {
              subBuilder.MergeFrom(OeConfig);
            }
            input.ReadMessage(subBuilder);
            OeConfig = subBuilder;
            break;
          }
          case 42: {
            global::EvdaTia.LoadPortfolioIdentifiersResponse subBuilder = new global::EvdaTia.LoadPortfolioIdentifiersResponse();
            if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) {
              subBuilder.MergeFrom(LoadPortfolioIdentifiers);
            }
            input.ReadMessage(subBuilder);
            LoadPortfolioIdentifiers = subBuilder;
            break;
          }
          case 50: {
            global::EvdaTia.LoadPortfolioResponse subBuilder = new global::EvdaTia.LoadPortfolioResponse();
            if (contentCase_ == ContentOneofCase.LoadPortfolios) {
              subBuilder.MergeFrom(LoadPortfolios);
            }
            input.ReadMessage(subBuilder);
            LoadPortfolios = subBuilder;
            break;
          }
          // Tag 66 is field 8; no case reads field 7, so a field 7 on the wire falls to the
          // default branch and lands in unknown fields.
          case 66: {
            global::EvdaTia.ComplianceProfileOnDemandResponse subBuilder = new global::EvdaTia.ComplianceProfileOnDemandResponse();
            if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
              subBuilder.MergeFrom(ComplianceProfileOnDemand);
            }
            input.ReadMessage(subBuilder);
            ComplianceProfileOnDemand = subBuilder;
            break;
          }
          case 74: {
            // Tag 74 is field 9, the last oneof case; the type name matches the property name,
            // hence the fully qualified type.
            global::EvdaTia.MarketTypeAccessResponse subBuilder = new global::EvdaTia.MarketTypeAccessResponse();
            if (contentCase_ == ContentOneofCase.MarketTypeAccessResponse) {
              subBuilder.MergeFrom(MarketTypeAccessResponse);
            }
            input.ReadMessage(subBuilder);
            MarketTypeAccessResponse = subBuilder;
            break;
          }
          case 120: {
            // A repeated id simply overwrites, so the last value in the input wins; a zero read
            // from the wire is stored like any other value.
            ClientRequestId = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
