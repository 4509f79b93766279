/*
 * Defines two protobuf message types and the wire encoding for each. MarketDataNotification
 * carries a snapshot flag and a list of MarketDataEvent messages. MarketDataOnDemandRequest
 * carries a client request id plus at most one of six request messages, held in a single oneof
 * slot. In each type, CalculateSize and WriteTo must agree byte for byte, and input is read by
 * MergeFrom(CodedInputStream), which loops over tags until ReadTag returns 0. Fields left at their
 * default are skipped on write, and unrecognized tags are kept in _unknownFields so they survive a
 * read followed by a rewrite.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

using System;
using System.Runtime.CompilerServices;

namespace Com.Vellanex.Welsalio.Proto
{
    /// <summary>
    /// Message with a snapshot flag (field 1) and a repeated list of MarketDataEvent messages
    /// (field 2); all state is mutable and is changed in place by the setters and both MergeFrom
    /// overloads.
    /// </summary>
    public sealed class MarketDataNotification : pb::IMessage<MarketDataNotification>
    {
      /// <summary>
      /// Shared parser whose factory creates an empty instance that parsing then fills through
      /// MergeFrom.
      /// </summary>
      private static readonly pb::MessageParser<MarketDataNotification> _parser = new pb::MessageParser<MarketDataNotification>(() => new MarketDataNotification());
      /// <summary>
      /// Holds fields whose tags this type does not recognize; it stays null until the first such
      /// field is read or merged, which is why every method below null-checks it.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<MarketDataNotification> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // Finds this type by its position in the file descriptor's list of message types, so the
        // index has to follow the declaration order in the schema.
        get { return global::Com.Vellanex.Welsalio.Proto.MarketDataMessagesReflection.Descriptor.MessageTypes[18]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataNotification() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataNotification(MarketDataNotification other) : this() {
        // The bool copies by value; the event list and unknown fields are cloned, so adding or
        // removing events on the copy does not change other's list.
        snapshot_ = other.snapshot_;
        events_ = other.events_.Clone();
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataNotification Clone() {
        // Deep copy through the copy constructor above.
        return new MarketDataNotification(this);
      }

      /// <summary>Field number for the "snapshot" field.</summary>
      public const int SnapshotFieldNumber = 1;
      /// <summary>
      /// Defaults to false; false is never written to the wire, so a false value and an absent
      /// field decode the same.
      /// </summary>
      private bool snapshot_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Snapshot {
        get { return snapshot_; }
        set {
          snapshot_ = value;
        }
      }

      /// <summary>Field number for the "events" field.</summary>
      public const int EventsFieldNumber = 2;
      /// <summary>
      /// Codec for the elements of events: tag 18 is field 2 &lt;&lt; 3 | wire type 2
      /// (length-delimited), and MarketDataEvent.Parser decodes each element.
      /// </summary>
      private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.MarketDataEvent> _repeated_events_codec
          = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.MarketDataEvent.Parser);
      /// <summary>
      /// The reference is readonly, so callers change the list's contents through Events but can
      /// never replace the list or make it null.
      /// </summary>
      private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketDataEvent> events_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketDataEvent>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketDataEvent> Events {
        get { return events_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        // A null argument, or one that is not a MarketDataNotification, becomes null through 'as',
        // and the typed overload then returns false.
        return Equals(other as MarketDataNotification);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(MarketDataNotification other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (Snapshot != other.Snapshot) return false;
        // Events compare element by element in order, so the same events in a different order are
        // unequal.
        if(!events_.Equals(other.events_)) return false;
        // Static object.Equals treats two null unknown-field sets as equal.
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // A false Snapshot adds nothing to the hash; equal messages still hash alike because every
        // part hashed here is also compared in Equals.
        if (Snapshot != false) hash ^= Snapshot.GetHashCode();
        hash ^= events_.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        // Produces diagnostic JSON text, not the binary wire encoding.
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        // Tag 8 is field 1 with wire type 0 (varint).
        if (Snapshot != false) {
          output.WriteRawTag(8);
          output.WriteBool(Snapshot);
        }
        // Writes each event with its own tag 18 and length prefix; an empty list writes nothing.
        events_.WriteTo(output, _repeated_events_codec);
        if (_unknownFields != null) {
          // Unknown fields go out after the known ones, so bytes this type could not interpret are
          // passed on.
          _unknownFields.WriteTo(output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (Snapshot != false) {
          // One byte for tag 8 and one for the bool varint; for example, Snapshot true with no
          // events and no unknown fields gives a size of 2.
          size += 1 + 1;
        }
        // Includes the tag and length prefix of every event, matching what events_.WriteTo emits
        // with the same codec.
        size += events_.CalculateSize(_repeated_events_codec);
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(MarketDataNotification other) {
        if (other == null) {
          return;
        }
        // Only a true value is copied, so merging a message whose Snapshot is false never resets
        // this one's true.
        if (other.Snapshot != false) {
          Snapshot = other.Snapshot;
        }
        // Events are appended, not replaced: 2 existing events merged with 3 from other leaves 5.
        events_.Add(other.events_);
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop; each known tag reads its
        // value, and any other tag goes to _unknownFields.
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
              break;
            case 8: {
              // If field 1 repeats in the input, the last value read wins.
              Snapshot = input.ReadBool();
              break;
            }
            case 18: {
              // Each occurrence of tag 18 appends to events_, so events spread over several runs
              // of the field accumulate.
              events_.AddEntriesFrom(input, _repeated_events_codec);
              break;
            }
          }
        }
      }

    }

    /// <summary>
    /// Request with a client request id (field 1) and a "content" oneof in which at most one of six
    /// request messages, fields 2 to 7, is set at a time; content_ holds the active member and
    /// contentCase_ records which one it is.
    /// </summary>
    public sealed class MarketDataOnDemandRequest : pb::IMessage<MarketDataOnDemandRequest>
    {
      private static readonly pb::MessageParser<MarketDataOnDemandRequest> _parser = new pb::MessageParser<MarketDataOnDemandRequest>(() => new MarketDataOnDemandRequest());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<MarketDataOnDemandRequest> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // Same descriptor lookup as MarketDataNotification uses, one position later in the list.
        get { return global::Com.Vellanex.Welsalio.Proto.MarketDataMessagesReflection.Descriptor.MessageTypes[19]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataOnDemandRequest() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataOnDemandRequest(MarketDataOnDemandRequest other) : this() {
        // The id copies by value; only the active oneof member is cloned, through its own setter
        // so contentCase_ is set as well, and with case None nothing is copied.
        clientRequestId_ = other.clientRequestId_;
        switch (other.ContentCase) {
          case ContentOneofCase.Descriptions:
            Descriptions = other.Descriptions.Clone();
            break;
          case ContentOneofCase.InstrumentRegistrations:
            InstrumentRegistrations = other.InstrumentRegistrations.Clone();
            break;
          case ContentOneofCase.PnlValuation:
            PnlValuation = other.PnlValuation.Clone();
            break;
          case ContentOneofCase.CostBasis:
            CostBasis = other.CostBasis.Clone();
            break;
          case ContentOneofCase.MarketSymbols:
            MarketSymbols = other.MarketSymbols.Clone();
            break;
          case ContentOneofCase.FullPrivateOrderAndDeal:
            FullPrivateOrderAndDeal = other.FullPrivateOrderAndDeal.Clone();
            break;
        }

        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public MarketDataOnDemandRequest Clone() {
        return new MarketDataOnDemandRequest(this);
      }

      /// <summary>Field number for the "client_request_id" field.</summary>
      public const int ClientRequestIdFieldNumber = 1;
      /// <summary>
      /// Zero is the default and is omitted on write.
      /// </summary>
      private long clientRequestId_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public long ClientRequestId {
        get { return clientRequestId_; }
        set {
          clientRequestId_ = value;
        }
      }

      /// <summary>Field number for the "descriptions" field.</summary>
      public const int DescriptionsFieldNumber = 2;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest Descriptions {
        // Returns null unless Descriptions is the active case, even when content_ holds another
        // member.
        get { return contentCase_ == ContentOneofCase.Descriptions ? (global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest) content_ : null; }
        set {
          // Assigning a value replaces whatever member was active; assigning null clears the whole
          // oneof, even if a different member was active, so Descriptions = null while CostBasis
          // is set leaves ContentCase at None.
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Descriptions;
        }
      }

      /// <summary>Field number for the "instrument_registrations" field.</summary>
      public const int InstrumentRegistrationsFieldNumber = 3;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest InstrumentRegistrations {
        get { return contentCase_ == ContentOneofCase.InstrumentRegistrations ? (global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest) content_ : null; }
        set {
          // Same replace-or-clear rule as the Descriptions setter.
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.InstrumentRegistrations;
        }
      }

      /// <summary>Field number for the "pnl_valuation" field.</summary>
      public const int PnlValuationFieldNumber = 4;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest PnlValuation {
        get { return contentCase_ == ContentOneofCase.PnlValuation ? (global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest) content_ : null; }
        set {
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.PnlValuation;
        }
      }

      /// <summary>Field number for the "cost_basis" field.</summary>
      public const int CostBasisFieldNumber = 5;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.CostBasisRequest CostBasis {
        get { return contentCase_ == ContentOneofCase.CostBasis ? (global::Com.Vellanex.Welsalio.Proto.CostBasisRequest) content_ : null; }
        set {
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.CostBasis;
        }
      }

      /// <summary>Field number for the "market_symbols" field.</summary>
      public const int MarketSymbolsFieldNumber = 6;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest MarketSymbols {
        get { return contentCase_ == ContentOneofCase.MarketSymbols ? (global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest) content_ : null; }
        set {
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketSymbols;
        }
      }

      /// <summary>Field number for the "full_private_order_and_deal" field.</summary>
      public const int FullPrivateOrderAndDealFieldNumber = 7;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest FullPrivateOrderAndDeal {
        get { return contentCase_ == ContentOneofCase.FullPrivateOrderAndDeal ? (global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest) content_ : null; }
        set {
          content_ = value;
          contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FullPrivateOrderAndDeal;
        }
      }

      /// <summary>
      /// Untyped storage for the active oneof member; each getter casts it only after checking
      /// contentCase_, so the cast matches what was stored.
      /// </summary>
      private object content_;
      /// <summary>Enum of possible cases for the "content" oneof.</summary>
      public enum ContentOneofCase {
        /// <summary>
        /// Each case value equals the field number of its member, and None (0) means no member is
        /// set.
        /// </summary>
        None = 0,
        Descriptions = 2,
        InstrumentRegistrations = 3,
        PnlValuation = 4,
        CostBasis = 5,
        MarketSymbols = 6,
        FullPrivateOrderAndDeal = 7,
      }
      /// <summary>
      /// The setters and ClearContent change contentCase_ and content_ together, so the case
      /// matches what content_ holds.
      /// </summary>
      private ContentOneofCase contentCase_ = ContentOneofCase.None;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ContentOneofCase ContentCase {
        get { return contentCase_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void ClearContent() {
        // Resets both parts of the oneof; ClientRequestId and unknown fields are left as they are.
        contentCase_ = ContentOneofCase.None;
        content_ = null;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as MarketDataOnDemandRequest);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(MarketDataOnDemandRequest other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (ClientRequestId != other.ClientRequestId) return false;
        // Each accessor yields null when its member is not active, so object.Equals(null, null)
        // passes for the inactive ones and only the active member is really compared, using its
        // own Equals.
        if (!object.Equals(Descriptions, other.Descriptions)) return false;
        if (!object.Equals(InstrumentRegistrations, other.InstrumentRegistrations)) return false;
        if (!object.Equals(PnlValuation, other.PnlValuation)) return false;
        if (!object.Equals(CostBasis, other.CostBasis)) return false;
        if (!object.Equals(MarketSymbols, other.MarketSymbols)) return false;
        if (!object.Equals(FullPrivateOrderAndDeal, other.FullPrivateOrderAndDeal)) return false;
        if (ContentCase != other.ContentCase) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // A zero id is skipped, as on the wire; only the active member's hash is mixed in,
        // followed by the case number itself, so an unset oneof XORs in 0.
        if (ClientRequestId != 0L) hash ^= ClientRequestId.GetHashCode();
        if (contentCase_ == ContentOneofCase.Descriptions) hash ^= Descriptions.GetHashCode();
        if (contentCase_ == ContentOneofCase.InstrumentRegistrations) hash ^= InstrumentRegistrations.GetHashCode();
        if (contentCase_ == ContentOneofCase.PnlValuation) hash ^= PnlValuation.GetHashCode();
        if (contentCase_ == ContentOneofCase.CostBasis) hash ^= CostBasis.GetHashCode();
        if (contentCase_ == ContentOneofCase.MarketSymbols) hash ^= MarketSymbols.GetHashCode();
        if (contentCase_ == ContentOneofCase.FullPrivateOrderAndDeal) hash ^= FullPrivateOrderAndDeal.GetHashCode();
        hash ^= (int) contentCase_;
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
        // Tag 8 is field 1 with varint wire type.
        if (ClientRequestId != 0L) {
          output.WriteRawTag(8);
          output.WriteInt64(ClientRequestId);
        }
        // Oneof tags are field << 3 | 2, giving 18, 26, 34, 42, 50 and 58 for fields 2 to 7 (field
        // 4 gives 4 * 8 + 2 = 34); a member is written whenever its case is active, even if it is
        // an empty message, so the choice itself survives a round trip.
        if (contentCase_ == ContentOneofCase.Descriptions) {
          output.WriteRawTag(18);
          output.WriteMessage(Descriptions);
        }
        if (contentCase_ == ContentOneofCase.InstrumentRegistrations) {
          output.WriteRawTag(26);
          output.WriteMessage(InstrumentRegistrations);
        }
        if (contentCase_ == ContentOneofCase.PnlValuation) {
          output.WriteRawTag(34);
          output.WriteMessage(PnlValuation);
        }
        if (contentCase_ == ContentOneofCase.CostBasis) {
          output.WriteRawTag(42);
          output.WriteMessage(CostBasis);
        }
        if (contentCase_ == ContentOneofCase.MarketSymbols) {
          output.WriteRawTag(50);
          output.WriteMessage(MarketSymbols);
        }
        if (contentCase_ == ContentOneofCase.FullPrivateOrderAndDeal) {
          output.WriteRawTag(58);
          output.WriteMessage(FullPrivateOrderAndDeal);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ClientRequestId != 0L) {
          // One tag byte plus the varint size of the id; a negative id takes ten bytes.
          size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientRequestId);
        }
        if (contentCase_ == ContentOneofCase.Descriptions) {
          // Every tag here fits in one byte because the field numbers stay below 16;
          // ComputeMessageSize counts the length prefix plus the member's own size, so an empty
          // member costs 1 + 1 = 2 bytes.
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Descriptions);
        }
        if (contentCase_ == ContentOneofCase.InstrumentRegistrations) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(InstrumentRegistrations);
        }
        if (contentCase_ == ContentOneofCase.PnlValuation) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(PnlValuation);
        }
        if (contentCase_ == ContentOneofCase.CostBasis) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(CostBasis);
        }
        if (contentCase_ == ContentOneofCase.MarketSymbols) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketSymbols);
        }
        if (contentCase_ == ContentOneofCase.FullPrivateOrderAndDeal) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(FullPrivateOrderAndDeal);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(MarketDataOnDemandRequest other) {
        if (other == null) {
          return;
        }
        // A zero id in other never overwrites this one's id.
        if (other.ClientRequestId != 0L) {
          ClientRequestId = other.ClientRequestId;
        }
        // When other's case matches the case already active here, the member is merged field by
        // field; when a different case is active, the getter returns null, so a new empty member
        // is created and its setter switches the case, dropping the previous member.
        switch (other.ContentCase) {
          case ContentOneofCase.Descriptions:
            if (Descriptions == null) {
              Descriptions = new global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest();
            }
            // Merges into the existing member object in place, so any reference obtained earlier
            // from the Descriptions getter sees the change.
            Descriptions.MergeFrom(other.Descriptions);
            break;
          case ContentOneofCase.InstrumentRegistrations:
            if (InstrumentRegistrations == null) {
              InstrumentRegistrations = new global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest();
            }
            InstrumentRegistrations.MergeFrom(other.InstrumentRegistrations);
            break;
          case ContentOneofCase.PnlValuation:
            if (PnlValuation == null) {
              PnlValuation = new global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest();
            }
            PnlValuation.MergeFrom(other.PnlValuation);
            break;
          case ContentOneofCase.CostBasis:
            if (CostBasis == null) {
              CostBasis = new global::Com.Vellanex.Welsalio.Proto.CostBasisRequest();
            }
            CostBasis.MergeFrom(other.CostBasis);
            break;
          case ContentOneofCase.MarketSymbols:
            if (MarketSymbols == null) {
              MarketSymbols = new global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest();
            }
            MarketSymbols.MergeFrom(other.MarketSymbols);
            break;
          case ContentOneofCase.FullPrivateOrderAndDeal:
            if (FullPrivateOrderAndDeal == null) {
              FullPrivateOrderAndDeal = new global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest();
            }
            FullPrivateOrderAndDeal.MergeFrom(other.FullPrivateOrderAndDeal);
            break;
        }

        // Unknown fields from both messages are combined.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        // Same tag loop as MarketDataNotification; each length-delimited oneof tag below is
        // handled the same way.
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
              break;
            case 8: {
              ClientRequestId = input.ReadInt64();
              break;
            }
            case 18: {
              // Reads into a fresh object; if Descriptions is already active, its current contents
              // are copied in first, so repeated occurrences of the field merge instead of
              // replacing each other.
              global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest();
              if (contentCase_ == ContentOneofCase.Descriptions) {
                subBuilder.MergeFrom(Descriptions);
              }
              input.ReadMessage(subBuilder);
              // The assignment sets contentCase_, so the last oneof tag in the input decides the
              // active member and drops any other one.
              Descriptions = subBuilder;
              break;
            }
            case 26: {
              global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest();
              if (contentCase_ == ContentOneofCase.InstrumentRegistrations) {
                subBuilder.MergeFrom(InstrumentRegistrations);
              }
              input.ReadMessage(subBuilder);
              InstrumentRegistrations = subBuilder;
              break;
            }
            case 34: {
              // Tag 34, field 4: the same merge-then-replace steps as tag 18.
              global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest();
              if (contentCase_ == ContentOneofCase.PnlValuation) {
                subBuilder.MergeFrom(PnlValuation);
              }
              input.ReadMessage(subBuilder);
              PnlValuation = subBuilder;
              break;
            }
            case 42: {
              // Tag 42, field 5: the same steps; a CostBasis read after, say, a PnlValuation
              // replaces it entirely.
              global::Com.Vellanex.Welsalio.Proto.CostBasisRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.CostBasisRequest();
              if (contentCase_ == ContentOneofCase.CostBasis) {
                subBuilder.MergeFrom(CostBasis);
              }
              input.ReadMessage(subBuilder);
              CostBasis = subBuilder;
              break;
            }
            case 50: {
              // Tag 50, field 6: the same merge-then-replace steps as tag 18.
              global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest();
              if (contentCase_ == ContentOneofCase.MarketSymbols) {
                subBuilder.MergeFrom(MarketSymbols);
              }
              input.ReadMessage(subBuilder);
              MarketSymbols = subBuilder;
              break;
            }
            case 58: {
              // Tag 58, field 7: the existing member is only read here, never changed, so an
              // object taken earlier from the FullPrivateOrderAndDeal getter keeps its old
              // contents, unlike in MergeFrom(MarketDataOnDemandRequest).
              global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest subBuilder = new global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest();
              if (contentCase_ == ContentOneofCase.FullPrivateOrderAndDeal) {
                subBuilder.MergeFrom(FullPrivateOrderAndDeal);
              }
              input.ReadMessage(subBuilder);
              FullPrivateOrderAndDeal = subBuilder;
              break;
            }
          }
        }
      }

    }

}

#endregion Designer generated code
