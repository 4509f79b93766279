/*
 * Defines a Protocol Buffers request message that carries an optional int64 client request id
 * (field 15) and at most one of nine sub-request messages (fields 1 to 9), held together as the
 * "content" oneof. One object field and one case enum represent the oneof together: each typed
 * property reads or replaces that shared slot, so setting one case silently drops whichever case
 * was active before. Serialization, size calculation, equality, hashing, cloning and merging all
 * branch on the active case, and they treat a zero client request id as absent. Parsing and
 * writing go through the Google.Protobuf stream helpers, which call back into the explicit
 * IBufferMessage methods at the end of the class.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>TradeSupportRequest encapsulate all request used by TradeSupport service, it contains the generic header (ClientRequestId), custom data block (content) specified by RequestContent</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed class TradeSupportRequest : pb::IMessage<TradeSupportRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory yields a fresh empty instance for each parse, so parsed messages
    /// start with no client id, no content case and no unknown fields.
    /// </summary>
    private static readonly pb::MessageParser<TradeSupportRequest> _parser = new pb::MessageParser<TradeSupportRequest>(() => new TradeSupportRequest());
    /// <summary>
    /// Stays null until parsing meets a tag this class does not handle; such fields are kept here
    /// so they survive a clone, a merge or re-serialization.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<TradeSupportRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The index 0 ties this class to the first message type in the reflection descriptor, so the
      // message order in that descriptor must not change without regenerating this code.
      get { return global::EvdaTia.TradeSupportMessagesReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TradeSupportRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TradeSupportRequest(TradeSupportRequest other) : this() {
      // A long is a value type, so copying the backing field directly is enough; this dereference
      // also means the source must be non-null.
      clientRequestId_ = other.clientRequestId_;
      // Only the active case is deep-cloned, so the copy never shares a sub-message instance with
      // the source; a source with case None leaves the copy's content empty.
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
        case ContentOneofCase.LoadPortfolioIdentifiers:
          LoadPortfolioIdentifiers = other.LoadPortfolioIdentifiers.Clone();
          break;
        case ContentOneofCase.LoadPortfolios:
          LoadPortfolios = other.LoadPortfolios.Clone();
          break;
        case ContentOneofCase.SavePortfolios:
          SavePortfolios = other.SavePortfolios.Clone();
          break;
        case ContentOneofCase.ComplianceProfileOnDemand:
          ComplianceProfileOnDemand = other.ComplianceProfileOnDemand.Clone();
          break;
        case ContentOneofCase.MarketTypeAccessRequest:
          MarketTypeAccessRequest = other.MarketTypeAccessRequest.Clone();
          break;
      }

      // Unknown fields are cloned too, so bytes the schema does not describe travel with the copy.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TradeSupportRequest Clone() {
      // Deep copy through the copy constructor; later edits to the clone or its sub-message do not
      // reach this instance.
      return new TradeSupportRequest(this);
    }

    /// <summary>Field number for the "clientRequestId" field.</summary>
    public const int ClientRequestIdFieldNumber = 15;
    /// <summary>
    /// Zero doubles as "not set": a zero id is skipped when writing, sizing and hashing, and a zero
    /// in a merge source never overwrites a value already here.
    /// </summary>
    private long clientRequestId_;
    /// <summary>optional unique identifier which can be used to associate request with its response, if provided will be reflected back in TradeSupportResponse</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ClientRequestId {
      get { return clientRequestId_; }
      set {
        clientRequestId_ = value;
      }
    }

    /// <summary>Field number for the "Data" field.</summary>
    public const int DataFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.TradingSupportDataRequest Data {
      // Returns the shared content only while this case is active and null otherwise, so the cast
      // cannot fail as long as the setters are the only writers of content_.
      get { return contentCase_ == ContentOneofCase.Data ? (global::EvdaTia.TradingSupportDataRequest) content_ : null; }
      set {
        content_ = value;
        // Assigning null through any case setter clears the whole oneof to None, even when a
        // different case was active; a non-null value replaces whatever case was held before.
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Data;
      }
    }

    /// <summary>Field number for the "ClearingAccountOnDemand" field.</summary>
    public const int ClearingAccountOnDemandFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ClearingAccountOnDemandRequest ClearingAccountOnDemand {
      // Field 2 is a length-delimited message, so its wire tag is 2 << 3 | 2 = 18.
      get { return contentCase_ == ContentOneofCase.ClearingAccountOnDemand ? (global::EvdaTia.ClearingAccountOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ClearingAccountOnDemand;
      }
    }

    /// <summary>Field number for the "TraderCompanyOnDemand" field.</summary>
    public const int TraderCompanyOnDemandFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.TraderCompanyOnDemandRequest TraderCompanyOnDemand {
      // Field 3, written and read with tag 3 << 3 | 2 = 26.
      get { return contentCase_ == ContentOneofCase.TraderCompanyOnDemand ? (global::EvdaTia.TraderCompanyOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderCompanyOnDemand;
      }
    }

    /// <summary>Field number for the "oeConfig" field.</summary>
    public const int OeConfigFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OrderEntryConfigurationRequest OeConfig {
      // Field 4, written and read with tag 4 << 3 | 2 = 34.
      get { return contentCase_ == ContentOneofCase.OeConfig ? (global::EvdaTia.OrderEntryConfigurationRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OeConfig;
      }
    }

    /// <summary>Field number for the "LoadPortfolioIdentifiers" field.</summary>
    public const int LoadPortfolioIdentifiersFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.LoadPortfolioIdentifiersRequest LoadPortfolioIdentifiers {
      // Field 5, written and read with tag 5 << 3 | 2 = 42.
      get { return contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers ? (global::EvdaTia.LoadPortfolioIdentifiersRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LoadPortfolioIdentifiers;
      }
    }

    /// <summary>Field number for the "LoadPortfolios" field.</summary>
    public const int LoadPortfoliosFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.LoadPortfoliosRequest LoadPortfolios {
      // Field 6, written and read with tag 6 << 3 | 2 = 50.
      get { return contentCase_ == ContentOneofCase.LoadPortfolios ? (global::EvdaTia.LoadPortfoliosRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LoadPortfolios;
      }
    }

    /// <summary>Field number for the "SavePortfolios" field.</summary>
    public const int SavePortfoliosFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.SavePortfoliosRequest SavePortfolios {
      // Field 7, written and read with tag 7 << 3 | 2 = 58.
      get { return contentCase_ == ContentOneofCase.SavePortfolios ? (global::EvdaTia.SavePortfoliosRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.SavePortfolios;
      }
    }

    /// <summary>Field number for the "ComplianceProfileOnDemand" field.</summary>
    public const int ComplianceProfileOnDemandFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ComplianceProfileOnDemandRequest ComplianceProfileOnDemand {
      // Field 8, written and read with tag 8 << 3 | 2 = 66.
      get { return contentCase_ == ContentOneofCase.ComplianceProfileOnDemand ? (global::EvdaTia.ComplianceProfileOnDemandRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplianceProfileOnDemand;
      }
    }

    /// <summary>Field number for the "MarketTypeAccessRequest" field.</summary>
    public const int MarketTypeAccessRequestFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.MarketTypeAccessRequest MarketTypeAccessRequest {
      // Field 9, written and read with tag 9 << 3 | 2 = 74.
      get { return contentCase_ == ContentOneofCase.MarketTypeAccessRequest ? (global::EvdaTia.MarketTypeAccessRequest) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketTypeAccessRequest;
      }
    }

    /// <summary>
    /// Single slot shared by all nine cases; its runtime type matches contentCase_ only because
    /// every setter updates both together.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Each non-None value equals the field number of its case, and None is 0 so a new or cleared
      /// message reports no content.
      /// </summary>
      None = 0,
      Data = 1,
      ClearingAccountOnDemand = 2,
      TraderCompanyOnDemand = 3,
      OeConfig = 4,
      LoadPortfolioIdentifiers = 5,
      LoadPortfolios = 6,
      SavePortfolios = 7,
      ComplianceProfileOnDemand = 8,
      MarketTypeAccessRequest = 9,
    }
    /// <summary>
    /// Starts at None, so every typed accessor returns null until one of them is assigned or
    /// parsing fills a case.
    /// </summary>
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ContentOneofCase ContentCase {
      // Read-only, so the case moves only through the typed setters, ClearContent or parsing.
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearContent() {
      // Resets the case and drops the held sub-message together, leaving every typed accessor
      // returning null.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast turns any other runtime type into null, which the typed overload answers with
      // false.
      return Equals(other as TradeSupportRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(TradeSupportRequest other) {
      // A null argument is never equal, even though this instance may have no fields set.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the id first, then each case through its accessor; inactive cases read as null on
      // both sides, and object.Equals treats two nulls as equal and defers to the sub-message's
      // own Equals otherwise.
      if (ClientRequestId != other.ClientRequestId) return false;
      if (!object.Equals(Data, other.Data)) return false;
      if (!object.Equals(ClearingAccountOnDemand, other.ClearingAccountOnDemand)) return false;
      if (!object.Equals(TraderCompanyOnDemand, other.TraderCompanyOnDemand)) return false;
      if (!object.Equals(OeConfig, other.OeConfig)) return false;
      if (!object.Equals(LoadPortfolioIdentifiers, other.LoadPortfolioIdentifiers)) return false;
      if (!object.Equals(LoadPortfolios, other.LoadPortfolios)) return false;
      if (!object.Equals(SavePortfolios, other.SavePortfolios)) return false;
      if (!object.Equals(ComplianceProfileOnDemand, other.ComplianceProfileOnDemand)) return false;
      if (!object.Equals(MarketTypeAccessRequest, other.MarketTypeAccessRequest)) return false;
      // The case itself must also match, covering two messages whose content comparisons all
      // passed.
      if (ContentCase != other.ContentCase) return false;
      // Unknown fields take part in equality, so two messages with identical known fields but
      // different unrecognised bytes compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts from 1 and XORs in only the parts that are set, so a default instance hashes to 1
      // and equal messages hash alike.
      int hash = 1;
      // Skipping zero keeps the hash in line with serialization, which also omits a zero id.
      if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
      // Only the active case contributes, so the hash never calls into a null sub-message.
      if (contentCase_ == ContentOneofCase.Data) hash ^= Data.GetHashCode();
      if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) hash ^= ClearingAccountOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) hash ^= TraderCompanyOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.OeConfig) hash ^= OeConfig.GetHashCode();
      if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) hash ^= LoadPortfolioIdentifiers.GetHashCode();
      if (contentCase_ == ContentOneofCase.LoadPortfolios) hash ^= LoadPortfolios.GetHashCode();
      if (contentCase_ == ContentOneofCase.SavePortfolios) hash ^= SavePortfolios.GetHashCode();
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) hash ^= ComplianceProfileOnDemand.GetHashCode();
      if (contentCase_ == ContentOneofCase.MarketTypeAccessRequest) hash ^= MarketTypeAccessRequest.GetHashCode();
      // The case number is mixed in as well; for example Data adds 1 and OeConfig adds 4 on top of
      // the sub-message hash.
      hash ^= (int) contentCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON for diagnostics.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The stream helper calls back into InternalWriteTo below, which does the actual
      // field-by-field encoding.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in ascending field number, the oneof cases 1 to 9 and then the id at 15, and
      // only the active case writes anything.
      if (contentCase_ == ContentOneofCase.Data) {
        // Tag 10 is field 1 with wire type 2 (1 << 3 | 2), meaning a length prefix followed by the
        // sub-message bytes; an empty but active sub-message is still written as a zero length.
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
      if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) {
        output.WriteRawTag(42);
        output.WriteMessage(LoadPortfolioIdentifiers);
      }
      if (contentCase_ == ContentOneofCase.LoadPortfolios) {
        output.WriteRawTag(50);
        output.WriteMessage(LoadPortfolios);
      }
      if (contentCase_ == ContentOneofCase.SavePortfolios) {
        output.WriteRawTag(58);
        output.WriteMessage(SavePortfolios);
      }
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
        output.WriteRawTag(66);
        output.WriteMessage(ComplianceProfileOnDemand);
      }
      if (contentCase_ == ContentOneofCase.MarketTypeAccessRequest) {
        output.WriteRawTag(74);
        output.WriteMessage(MarketTypeAccessRequest);
      }
      if (ClientRequestId != 0L) {
        // Tag 120 is field 15 with wire type 0 (15 << 3 | 0), a plain varint; it is below 128, so
        // it takes one byte on the wire.
        output.WriteRawTag(120);
        output.WriteInt64(ClientRequestId);
      }
      if (_unknownFields != null) {
        // Unrecognised fields kept from parsing are written back after the known ones.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must agree byte for byte with InternalWriteTo, since the length prefixes written for
      // nested messages rely on these sizes.
      int size = 0;
      if (ClientRequestId != 0L) {
        // One byte for tag 120 plus the varint of the id; an id of 5 costs 1 + 1 = 2 bytes, while
        // any negative id takes the full ten-byte varint, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
      }
      if (contentCase_ == ContentOneofCase.Data) {
        // The leading 1 is the one-byte tag, and the message size counts the length prefix plus
        // the body; an empty active Data therefore adds 1 + 1 = 2 bytes.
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
      if (contentCase_ == ContentOneofCase.SavePortfolios) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SavePortfolios);
      }
      if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplianceProfileOnDemand);
      }
      if (contentCase_ == ContentOneofCase.MarketTypeAccessRequest) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketTypeAccessRequest);
      }
      if (_unknownFields != null) {
        // Unknown fields add their own encoded size because they are written back unchanged.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(TradeSupportRequest other) {
      // A null source is ignored and leaves this message unchanged.
      if (other == null) {
        return;
      }
      // A zero id in the source counts as unset, so it cannot wipe an id already present here.
      if (other.ClientRequestId != 0L) {
        ClientRequestId = other.ClientRequestId;
      }
      // When the source has the same case as this message, the sub-messages are merged field by
      // field; when the cases differ, the getter here returns null, so a new empty instance
      // replaces the old case before merging.
      switch (other.ContentCase) {
        case ContentOneofCase.Data:
          // Example: this holds OeConfig and the source holds Data; Data reads null here, a fresh
          // request is created and assigned, and OeConfig is dropped.
          if (Data == null) {
            Data = new global::EvdaTia.TradingSupportDataRequest();
          }
          Data.MergeFrom(other.Data);
          break;
        case ContentOneofCase.ClearingAccountOnDemand:
          if (ClearingAccountOnDemand == null) {
            ClearingAccountOnDemand = new global::EvdaTia.ClearingAccountOnDemandRequest();
          }
          ClearingAccountOnDemand.MergeFrom(other.ClearingAccountOnDemand);
          break;
        case ContentOneofCase.TraderCompanyOnDemand:
          if (TraderCompanyOnDemand == null) {
            TraderCompanyOnDemand = new global::EvdaTia.TraderCompanyOnDemandRequest();
          }
          TraderCompanyOnDemand.MergeFrom(other.TraderCompanyOnDemand);
          break;
        case ContentOneofCase.OeConfig:
          if (OeConfig == null) {
            OeConfig = new global::EvdaTia.OrderEntryConfigurationRequest();
          }
          OeConfig.MergeFrom(other.OeConfig);
          break;
        case ContentOneofCase.LoadPortfolioIdentifiers:
          if (LoadPortfolioIdentifiers == null) {
            LoadPortfolioIdentifiers = new global::EvdaTia.LoadPortfolioIdentifiersRequest();
          }
          LoadPortfolioIdentifiers.MergeFrom(other.LoadPortfolioIdentifiers);
          break;
        case ContentOneofCase.LoadPortfolios:
          if (LoadPortfolios == null) {
            LoadPortfolios = new global::EvdaTia.LoadPortfoliosRequest();
          }
          LoadPortfolios.MergeFrom(other.LoadPortfolios);
          break;
        case ContentOneofCase.SavePortfolios:
          if (SavePortfolios == null) {
            SavePortfolios = new global::EvdaTia.SavePortfoliosRequest();
          }
          SavePortfolios.MergeFrom(other.SavePortfolios);
          break;
        case ContentOneofCase.ComplianceProfileOnDemand:
          if (ComplianceProfileOnDemand == null) {
            ComplianceProfileOnDemand = new global::EvdaTia.ComplianceProfileOnDemandRequest();
          }
          ComplianceProfileOnDemand.MergeFrom(other.ComplianceProfileOnDemand);
          break;
        case ContentOneofCase.MarketTypeAccessRequest:
          if (MarketTypeAccessRequest == null) {
            MarketTypeAccessRequest = new global::EvdaTia.MarketTypeAccessRequest();
          }
          MarketTypeAccessRequest.MergeFrom(other.MarketTypeAccessRequest);
          break;
      }

      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The stream helper calls back into InternalMergeFrom below; parsing into an existing
      // instance merges into it rather than resetting it.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 once the input is exhausted, which ends the loop; tags may arrive in any
      // order and may repeat.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched below is kept as an unknown field rather than rejected, so newer
            // senders can add fields without breaking this reader.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            global::EvdaTia.TradingSupportDataRequest subBuilder = new global::EvdaTia.TradingSupportDataRequest();
            // Seeding the new builder with the current sub-message makes repeated occurrences of
            // the same field on the wire merge; a different active case is simply replaced when
            // the builder is assigned.
            if (contentCase_ == ContentOneofCase.Data) {
              subBuilder.MergeFrom(Data);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter switches the oneof to this case and discards any other
            // case read earlier in the same stream.
            Data = subBuilder;
            break;
          }
          case 18: {
            global::EvdaTia.ClearingAccountOnDemandRequest subBuilder = new global::EvdaTia.ClearingAccountOnDemandRequest();
            if (contentCase_ == ContentOneofCase.ClearingAccountOnDemand) {
              // Same merge-on-repeat rule as for Data: only content already held under this exact
              // case is carried into the builder.
              subBuilder.MergeFrom(ClearingAccountOnDemand);
            }
            input.ReadMessage(subBuilder);
            ClearingAccountOnDemand = subBuilder;
            break;
          }
          case 26: {
            global::EvdaTia.TraderCompanyOnDemandRequest subBuilder = new global::EvdaTia.TraderCompanyOnDemandRequest();
            if (contentCase_ == ContentOneofCase.TraderCompanyOnDemand) {
              // Content held under a different case is not copied; it is dropped when the builder
              // is assigned.
              subBuilder.MergeFrom(TraderCompanyOnDemand);
            }
            input.ReadMessage(subBuilder);
            TraderCompanyOnDemand = subBuilder;
            break;
          }
          case 34: {
            global::EvdaTia.OrderEntryConfigurationRequest subBuilder = new global::EvdaTia.OrderEntryConfigurationRequest();
            if (contentCase_ == ContentOneofCase.OeConfig) {
              // The existing order-entry configuration, if active, is folded in before the new
              // bytes are read on top of it.
              subBuilder.MergeFrom(OeConfig);
            }
            input.ReadMessage(subBuilder);
            OeConfig = subBuilder;
            break;
          }
          case 42: {
            global::EvdaTia.LoadPortfolioIdentifiersRequest subBuilder = new global::EvdaTia.LoadPortfolioIdentifiersRequest();
            if (contentCase_ == ContentOneofCase.LoadPortfolioIdentifiers) {
              // Repeated field 5 occurrences accumulate into one sub-message rather than keeping
              // only the last one.
              subBuilder.MergeFrom(LoadPortfolioIdentifiers);
            }
            input.ReadMessage(subBuilder);
            LoadPortfolioIdentifiers = subBuilder;
            break;
          }
          case 50: {
            global::EvdaTia.LoadPortfoliosRequest subBuilder = new global::EvdaTia.LoadPortfoliosRequest();
            if (contentCase_ == ContentOneofCase.LoadPortfolios) {
              // As with the other cases, this is merged into the builder only when LoadPortfolios
              // is already the active case.
              subBuilder.MergeFrom(LoadPortfolios);
            }
            input.ReadMessage(subBuilder);
            LoadPortfolios = subBuilder;
            break;
          }
          case 58: {
            global::EvdaTia.SavePortfoliosRequest subBuilder = new global::EvdaTia.SavePortfoliosRequest();
            if (contentCase_ == ContentOneofCase.SavePortfolios) {
              // The builder starts from any SavePortfolios already held, so repeated occurrences
              // merge field by field.
              subBuilder.MergeFrom(SavePortfolios);
            }
            input.ReadMessage(subBuilder);
            SavePortfolios = subBuilder;
            break;
          }
          case 66: {
            global::EvdaTia.ComplianceProfileOnDemandRequest subBuilder = new global::EvdaTia.ComplianceProfileOnDemandRequest();
            if (contentCase_ == ContentOneofCase.ComplianceProfileOnDemand) {
              // Earlier content for this case is kept and merged; for any other case it is
              // discarded on assignment.
              subBuilder.MergeFrom(ComplianceProfileOnDemand);
            }
            input.ReadMessage(subBuilder);
            ComplianceProfileOnDemand = subBuilder;
            break;
          }
          case 74: {
            global::EvdaTia.MarketTypeAccessRequest subBuilder = new global::EvdaTia.MarketTypeAccessRequest();
            if (contentCase_ == ContentOneofCase.MarketTypeAccessRequest) {
              // The sub-message class and the property share a name, so the type is written with
              // its full namespace to keep the two apart.
              subBuilder.MergeFrom(MarketTypeAccessRequest);
            }
            input.ReadMessage(subBuilder);
            MarketTypeAccessRequest = subBuilder;
            break;
          }
          case 120: {
            // A scalar is not merged: if field 15 appears more than once, the last value read
            // wins, and a zero on the wire overwrites an id read earlier.
            ClientRequestId = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
