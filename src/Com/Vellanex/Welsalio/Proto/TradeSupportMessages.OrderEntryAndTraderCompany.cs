/*
 * Defines three protobuf message classes for trade-support traffic: an order-entry configuration
 * with a clearing mode, time-in-force support, clearing-account ids and a mnemonic type; a request
 * naming company ids; and a response holding a list of company definitions. Each class runs the
 * same cycle. MergeFrom(CodedInputStream) reads tags until the stream yields 0, sends known tags
 * to fields and everything else into _unknownFields. WriteTo emits non-default fields plus the
 * stored unknown fields, and CalculateSize mirrors WriteTo field for field. Descriptors come from
 * TradeSupportMessagesReflection by index, and Clone, Equals and GetHashCode cover the same field
 * set, unknown fields included.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using sys = global::System;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

    #region Designer generated code

    #region Messages
    /// <summary>
    ///  Unsolicited message published on the /topic/tradeSupport/orderEntryConfiguration after trader's login, containing trader's specific supported order entry feature, which can also be requested via OrderEntryConfigurationRequest
    /// </summary>
    public sealed class OrderEntryConfigurationResponse : pb::IMessage<OrderEntryConfigurationResponse> {
      /// <summary>
      /// The factory lambda returns a new empty instance, which the parser then fills through
      /// MergeFrom(CodedInputStream).
      /// </summary>
      private static readonly pb::MessageParser<OrderEntryConfigurationResponse> _parser = new pb::MessageParser<OrderEntryConfigurationResponse>(() => new OrderEntryConfigurationResponse());
      /// <summary>
      /// Holds fields read from the wire whose tags this class does not recognise. It stays null
      /// until the first such field arrives, and WriteTo writes it back out, so unrecognised data
      /// survives a parse-and-serialise round trip.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<OrderEntryConfigurationResponse> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // Index 7 is this message's position in the file descriptor's message list, so it must
        // stay in step with the order of messages in that descriptor for reflection and JSON
        // formatting to describe this type.
        get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[7]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        // Explicit interface implementation, so code holding a plain IMessage reaches the same
        // static descriptor.
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public OrderEntryConfigurationResponse() {
      }

      /// <summary>
      /// Deep copy: enum fields are copied by value, while the two sub-messages and the
      /// unknown-field set are cloned, so later changes to the copy do not touch other. A null
      /// sub-message stays null rather than becoming an empty one, which keeps absent distinct from
      /// present-but-empty in Equals and WriteTo.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public OrderEntryConfigurationResponse(OrderEntryConfigurationResponse other) : this() {
        clearingMode_ = other.clearingMode_;
        timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
        clearingAccountSystemIds_ = other.clearingAccountSystemIds_ != null ? other.clearingAccountSystemIds_.Clone() : null;
        mnemonicType_ = other.mnemonicType_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public OrderEntryConfigurationResponse Clone() {
        return new OrderEntryConfigurationResponse(this);
      }

      /// <summary>Field number for the "clearing_mode" field.</summary>
      public const int ClearingModeFieldNumber = 2;
      /// <summary>
      /// Zero is the default enum value. When ClearingMode is 0 it is neither written nor counted
      /// in the size, so a receiver cannot tell an explicit 0 from an unset field.
      /// </summary>
      private global::Com.Vellanex.Welsalio.Proto.OrderEntryClearingMode clearingMode_ = 0;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.OrderEntryClearingMode ClearingMode {
        get { return clearingMode_; }
        // No validation: any integer cast to the enum is accepted, including values read from the
        // wire that the enum does not name.
        set {
          clearingMode_ = value;
        }
      }

      /// <summary>Field number for the "time_in_force" field.</summary>
      public const int TimeInForceFieldNumber = 3;
      /// <summary>
      /// Null means the field is absent. WriteTo, CalculateSize, GetHashCode and MergeFrom test
      /// this backing field, not the property, for presence.
      /// </summary>
      private global::Com.Vellanex.Welsalio.Proto.TimeInForceSupport timeInForce_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.TimeInForceSupport TimeInForce {
        get { return timeInForce_; }
        // Assigning null clears the field. A non-null value is stored by reference, so the caller
        // and this message share the same TimeInForceSupport instance.
        set {
          timeInForce_ = value;
        }
      }

      /// <summary>Field number for the "clearing_account_system_ids" field.</summary>
      public const int ClearingAccountSystemIdsFieldNumber = 4;
      /// <summary>
      /// Same presence rule as timeInForce_: null means absent, and a non-null ListInt32 is written
      /// with its tag even when it holds nothing.
      /// </summary>
      private global::Com.Vellanex.Welsalio.Proto.ListInt32 clearingAccountSystemIds_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.ListInt32 ClearingAccountSystemIds {
        get { return clearingAccountSystemIds_; }
        set {
          clearingAccountSystemIds_ = value;
        }
      }

      /// <summary>Field number for the "mnemonic_type" field.</summary>
      public const int MnemonicTypeFieldNumber = 5;
      /// <summary>
      /// Field 5; the default Unsupported (0) is not put on the wire.
      /// </summary>
      private global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse.Types.MnemonicType mnemonicType_ = 0;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse.Types.MnemonicType MnemonicType {
        get { return mnemonicType_; }
        set {
          mnemonicType_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        // The as cast turns null, or an object of any other type, into null, which the typed
        // overload rejects.
        return Equals(other as OrderEntryConfigurationResponse);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(OrderEntryConfigurationResponse other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        // Comparing a message with itself returns true without walking the fields.
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (ClearingMode != other.ClearingMode) return false;
        // object.Equals handles either side being null. Two absent sub-messages compare equal,
        // absent versus present compares unequal, and two non-null values fall through to the
        // sub-message's own Equals.
        if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
        if (!object.Equals(ClearingAccountSystemIds, other.ClearingAccountSystemIds)) return false;
        if (MnemonicType != other.MnemonicType) return false;
        // Unknown fields take part in equality, so two messages with identical known fields differ
        // if one carried extra unrecognised data.
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        // Starts at 1 and XORs in the hash of each non-default field, skipping defaults just as
        // WriteTo does.
        int hash = 1;
        if (ClearingMode != 0) hash ^= ClearingMode.GetHashCode();
        if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
        if (clearingAccountSystemIds_ != null) hash ^= ClearingAccountSystemIds.GetHashCode();
        if (MnemonicType != 0) hash ^= MnemonicType.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        // Renders the message as JSON through JsonFormatter's diagnostic mode, for logs and
        // debugging.
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ClearingMode != 0) {
          // Tag 16 is field 2 with wire type 0 (varint): (2 << 3) | 0. Every tag in this class is
          // below 128, so each takes one byte, which is why CalculateSize adds 1 per present
          // field.
          output.WriteRawTag(16);
          output.WriteEnum((int) ClearingMode);
        }
        if (timeInForce_ != null) {
          // Tag 26 is (3 << 3) | 2, field 3 as a length-delimited sub-message; WriteMessage
          // prefixes the sub-message with its length.
          output.WriteRawTag(26);
          output.WriteMessage(TimeInForce);
        }
        if (clearingAccountSystemIds_ != null) {
          // Tag 34 is (4 << 3) | 2, field 4 as a length-delimited sub-message.
          output.WriteRawTag(34);
          output.WriteMessage(ClearingAccountSystemIds);
        }
        if (MnemonicType != 0) {
          // Tag 40 is (5 << 3) | 0, field 5 as a varint enum.
          output.WriteRawTag(40);
          output.WriteEnum((int) MnemonicType);
        }
        // Unrecognised fields captured during parsing are appended after the known ones.
        if (_unknownFields != null) {
          _unknownFields.WriteTo(output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        // Must match WriteTo exactly, because ComputeMessageSize relies on it when this message is
        // nested with a length prefix. Each present field costs one tag byte plus its encoded
        // value; for example, ClearingMode 1 costs 1 + 1 = 2 bytes.
        int size = 0;
        if (ClearingMode != 0) {
          size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ClearingMode);
        }
        if (timeInForce_ != null) {
          // ComputeMessageSize counts the length prefix as well as the sub-message's own bytes.
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
        }
        if (clearingAccountSystemIds_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingAccountSystemIds);
        }
        if (MnemonicType != 0) {
          size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) MnemonicType);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      /// <summary>
      /// Merge rules: a scalar from other overwrites only when it is non-default, and a sub-message
      /// merges field by field into any existing instance instead of replacing it. Unknown fields
      /// are combined.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(OrderEntryConfigurationResponse other) {
        // Merging from null does nothing rather than throwing.
        if (other == null) {
          return;
        }
        // A 0 in other means unset, so it cannot clear a non-zero value already held here.
        if (other.ClearingMode != 0) {
          ClearingMode = other.ClearingMode;
        }
        if (other.timeInForce_ != null) {
          // An empty target is created first so the merge has something to fill. An existing
          // TimeInForce object is changed in place, which any caller holding that reference will
          // also see.
          if (timeInForce_ == null) {
            TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForceSupport();
          }
          TimeInForce.MergeFrom(other.TimeInForce);
        }
        if (other.clearingAccountSystemIds_ != null) {
          if (clearingAccountSystemIds_ == null) {
            ClearingAccountSystemIds = new global::Com.Vellanex.Welsalio.Proto.ListInt32();
          }
          ClearingAccountSystemIds.MergeFrom(other.ClearingAccountSystemIds);
        }
        if (other.MnemonicType != 0) {
          MnemonicType = other.MnemonicType;
        }
        // UnknownFieldSet.MergeFrom returns the combined set, which is a new object when
        // _unknownFields was null, so the result must be assigned back.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// Reads fields until ReadTag returns 0, which marks the end of the input or of the current
      /// length-limited sub-message. Fields may arrive in any order or repeat: a repeated enum
      /// takes the last value, and a repeated sub-message merges into the one already read.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              // Any tag not listed below, including a known field number sent with an unexpected
              // wire type, goes into _unknownFields rather than being rejected.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
              break;
            case 16: {
              // The cast keeps integers the enum does not name, so such a value is stored and
              // written back unchanged.
              ClearingMode = (global::Com.Vellanex.Welsalio.Proto.OrderEntryClearingMode) input.ReadEnum();
              break;
            }
            case 26: {
              // Reusing an existing instance makes a second occurrence of tag 26 merge into the
              // first rather than replace it.
              if (timeInForce_ == null) {
                TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForceSupport();
              }
              input.ReadMessage(TimeInForce);
              break;
            }
            case 34: {
              if (clearingAccountSystemIds_ == null) {
                ClearingAccountSystemIds = new global::Com.Vellanex.Welsalio.Proto.ListInt32();
              }
              input.ReadMessage(ClearingAccountSystemIds);
              break;
            }
            case 40: {
              MnemonicType = (global::Com.Vellanex.Welsalio.Proto.OrderEntryConfigurationResponse.Types.MnemonicType) input.ReadEnum();
              break;
            }
          }
        }
      }

      #region Nested types
      /// <summary>Container for nested types declared in the OrderEntryConfigurationResponse message type.</summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static class Types {
        /// <summary>
        /// Values of field 5. Unsupported, being 0, doubles as the unset default and is not
        /// serialised.
        /// </summary>
        public enum MnemonicType {
          [pbr::OriginalName("UNSUPPORTED")] Unsupported = 0,
          [pbr::OriginalName("SHORT")] Short = 1,
          [pbr::OriginalName("LONG")] Long = 2,
        }

      }
      #endregion

    }

    /// <summary>
    ///  The trader-company definition will be received in a separate message, and will also be published to /topic/tradeSupport/traderCompany
    /// </summary>
    public sealed class TraderCompanyOnDemandRequest : pb::IMessage<TraderCompanyOnDemandRequest> {
      private static readonly pb::MessageParser<TraderCompanyOnDemandRequest> _parser = new pb::MessageParser<TraderCompanyOnDemandRequest>(() => new TraderCompanyOnDemandRequest());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<TraderCompanyOnDemandRequest> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // Index 8, the entry after OrderEntryConfigurationResponse in the same descriptor list.
        get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[8]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandRequest() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandRequest(TraderCompanyOnDemandRequest other) : this() {
        // The id list is cloned when present; null stays null.
        companyIds_ = other.companyIds_ != null ? other.companyIds_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandRequest Clone() {
        return new TraderCompanyOnDemandRequest(this);
      }

      /// <summary>Field number for the "company_ids" field.</summary>
      public const int CompanyIdsFieldNumber = 2;
      /// <summary>
      /// Field 2 carries the requested ids as one ListInt32 sub-message rather than a repeated
      /// field, so no list (null) and an empty list are distinct on the wire.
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
        return Equals(other as TraderCompanyOnDemandRequest);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(TraderCompanyOnDemandRequest other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (!object.Equals(CompanyIds, other.CompanyIds)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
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
        if (companyIds_ != null) {
          // Tag 18 is (2 << 3) | 2, field 2 as a length-delimited sub-message.
          output.WriteRawTag(18);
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
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(CompanyIds);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(TraderCompanyOnDemandRequest other) {
        if (other == null) {
          return;
        }
        if (other.companyIds_ != null) {
          // An existing list is merged into rather than replaced. Whether ids are appended or
          // overwritten depends on ListInt32.MergeFrom.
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
            // A second occurrence of tag 18 merges into the list already read.
            case 18: {
              if (companyIds_ == null) {
                CompanyIds = new global::Com.Vellanex.Welsalio.Proto.ListInt32();
              }
              input.ReadMessage(CompanyIds);
              break;
            }
          }
        }
      }

    }

    /// <summary>
    ///   Sent in response to a http request with 200OK
    ///   Also sent on topic - /topic/tradeSupport/traderCompany
    /// </summary>
    public sealed class TraderCompanyOnDemandResponse : pb::IMessage<TraderCompanyOnDemandResponse> {
      private static readonly pb::MessageParser<TraderCompanyOnDemandResponse> _parser = new pb::MessageParser<TraderCompanyOnDemandResponse>(() => new TraderCompanyOnDemandResponse());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<TraderCompanyOnDemandResponse> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // Index 9, the entry after TraderCompanyOnDemandRequest in the descriptor list.
        get { return global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor.MessageTypes[9]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandResponse() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandResponse(TraderCompanyOnDemandResponse other) : this() {
        // No null check is needed here: traderCompanies_ is readonly and set at construction.
        // RepeatedField.Clone also clones each CompanyDefinition.
        traderCompanies_ = other.traderCompanies_.Clone();
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public TraderCompanyOnDemandResponse Clone() {
        return new TraderCompanyOnDemandResponse(this);
      }

      /// <summary>Field number for the "trader_companies" field.</summary>
      public const int TraderCompaniesFieldNumber = 2;
      /// <summary>
      /// Codec bound to tag 18, which is field 2, length-delimited. WriteTo, CalculateSize and the
      /// parse loop all use it, so they agree on how each CompanyDefinition is encoded.
      /// </summary>
      private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.CompanyDefinition> _repeated_traderCompanies_codec
          = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.CompanyDefinition.Parser);
      /// <summary>
      /// Readonly and exposed without a setter, so callers add to or clear this list rather than
      /// replacing it. An empty list writes nothing.
      /// </summary>
      private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.CompanyDefinition> traderCompanies_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.CompanyDefinition>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.CompanyDefinition> TraderCompanies {
        get { return traderCompanies_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as TraderCompanyOnDemandResponse);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(TraderCompanyOnDemandResponse other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // RepeatedField equality compares element by element in order, so the same companies in a
        // different order are unequal.
        if(!traderCompanies_.Equals(other.traderCompanies_)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // Hashed without a presence check because the list is never null; an empty list still
        // contributes its own hash.
        hash ^= traderCompanies_.GetHashCode();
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
        // Writes one tagged, length-prefixed record per CompanyDefinition; with no entries,
        // nothing is written.
        traderCompanies_.WriteTo(output, _repeated_traderCompanies_codec);
        if (_unknownFields != null) {
          _unknownFields.WriteTo(output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        size += traderCompanies_.CalculateSize(_repeated_traderCompanies_codec);
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(TraderCompanyOnDemandResponse other) {
        if (other == null) {
          return;
        }
        // Appends other's entries after the existing ones with no de-duplication, so merging the
        // same response twice doubles the list.
        traderCompanies_.Add(other.traderCompanies_);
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
            case 18: {
              // Each tag-18 record parses one CompanyDefinition and appends it, so entries keep
              // wire order: three records yield a list of three in the same order.
              traderCompanies_.AddEntriesFrom(input, _repeated_traderCompanies_codec);
              break;
            }
          }
        }
      }

    }

    #endregion

    #endregion Designer generated code

}
