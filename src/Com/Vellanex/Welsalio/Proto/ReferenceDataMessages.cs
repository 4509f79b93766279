/*
 * Defines two protobuf message types for reference data. ReferenceDataEvent groups a list of
 * 64-bit client request ids with three optional sub-messages: ids, definitions and metadata.
 * ReferenceDataNotification carries a snapshot flag and a list of such events. Each class writes
 * itself through CalculateSize and WriteTo, and reads itself through MergeFrom(CodedInputStream),
 * which the static Parser calls on a fresh instance. Descriptors are looked up by position in the
 * reflection holder's message list. Tags the switch does not recognise are kept in _unknownFields
 * and written back out, so a parse-then-write round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// Aggregation of reference data events
  /// </summary>
  public sealed class ReferenceDataEvent : pb::IMessage<ReferenceDataEvent> {
    /// <summary>
    /// The factory lambda gives the parser an empty instance, which it then fills through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<ReferenceDataEvent> _parser = new pb::MessageParser<ReferenceDataEvent>(() => new ReferenceDataEvent());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ReferenceDataEvent> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 14 must equal this message's position in the file descriptor's message list;
      // reordering messages there without updating the index binds the wrong descriptor.
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[14]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataEvent() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataEvent(ReferenceDataEvent other) : this() {
      // The list and every non-null sub-message are cloned, so changes to the copy don't reach the
      // source; a null sub-message stays null rather than becoming an empty instance.
      clientRequestIds_ = other.clientRequestIds_.Clone();
      ids_ = other.ids_ != null ? other.ids_.Clone() : null;
      defs_ = other.defs_ != null ? other.defs_.Clone() : null;
      metas_ = other.metas_ != null ? other.metas_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataEvent Clone() {
      return new ReferenceDataEvent(this);
    }

    /// <summary>Field number for the "clientRequestIds" field.</summary>
    public const int ClientRequestIdsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, field 1 with length-delimited wire type, so the list is
    /// written packed as one length-prefixed run of varints.
    /// </summary>
    private static readonly pb::FieldCodec<long> _repeated_clientRequestIds_codec
        = pb::FieldCodec.ForInt64(10);
    private readonly pbc::RepeatedField<long> clientRequestIds_ = new pbc::RepeatedField<long>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<long> ClientRequestIds {
      get { return clientRequestIds_; }
    }

    /// <summary>Field number for the "ids" field.</summary>
    public const int IdsFieldNumber = 2;
    private global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds ids_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds Ids {
      get { return ids_; }
      set {
        ids_ = value;
      }
    }

    /// <summary>Field number for the "defs" field.</summary>
    public const int DefsFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions defs_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions Defs {
      get { return defs_; }
      set {
        defs_ = value;
      }
    }

    /// <summary>Field number for the "metas" field.</summary>
    public const int MetasFieldNumber = 4;
    private global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas metas_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas Metas {
      get { return metas_; }
      set {
        metas_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataEvent);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataEvent other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares element by element in order, so the same ids in a
      // different order make the messages unequal.
      if(!clientRequestIds_.Equals(other.clientRequestIds_)) return false;
      if (!object.Equals(Ids, other.Ids)) return false;
      if (!object.Equals(Defs, other.Defs)) return false;
      if (!object.Equals(Metas, other.Metas)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Hashing starts at 1 and XORs each part; null sub-messages are skipped, so an unset field
      // and a field set to null hash the same.
      int hash = 1;
      hash ^= clientRequestIds_.GetHashCode();
      if (ids_ != null) hash ^= Ids.GetHashCode();
      if (defs_ != null) hash ^= Defs.GetHashCode();
      if (metas_ != null) hash ^= Metas.GetHashCode();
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
      // An empty list writes nothing, including no tag.
      clientRequestIds_.WriteTo(output, _repeated_clientRequestIds_codec);
      if (ids_ != null) {
        // 18 is (2 << 3) | 2, field 2 length-delimited; likewise 26 is field 3 and 34 is field 4.
        output.WriteRawTag(18);
        output.WriteMessage(Ids);
      }
      if (defs_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Defs);
      }
      if (metas_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Metas);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += clientRequestIds_.CalculateSize(_repeated_clientRequestIds_codec);
      if (ids_ != null) {
        // The 1 counts the single tag byte, enough for field numbers below 16; ComputeMessageSize
        // adds the varint length prefix to the body size.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ids);
      }
      if (defs_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Defs);
      }
      if (metas_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Metas);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataEvent other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Ids are appended rather than replaced, so merging [1, 2] into [2] gives [2, 1, 2] with the
      // duplicate kept.
      clientRequestIds_.Add(other.clientRequestIds_);
      if (other.ids_ != null) {
        // A missing sub-message is created empty first, so the merge combines field by field
        // instead of sharing the other instance.
        if (ids_ == null) {
          Ids = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds();
        }
        Ids.MergeFrom(other.Ids);
      }
      if (other.defs_ != null) {
        if (defs_ == null) {
          Defs = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions();
        }
        Defs.MergeFrom(other.Defs);
      }
      if (other.metas_ != null) {
        if (metas_ == null) {
          Metas = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas();
        }
        Metas.MergeFrom(other.Metas);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are skipped over and stored, not rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10:
          // Tag 8 is field 1 as a single unpacked varint; accepting both 8 and 10 lets the list be
          // read in either encoding.
          case 8: {
            clientRequestIds_.AddEntriesFrom(input, _repeated_clientRequestIds_codec);
            break;
          }
          case 18: {
            // If the same field appears twice in the input, the second occurrence merges into the
            // instance made by the first.
            if (ids_ == null) {
              Ids = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds();
            }
            input.ReadMessage(Ids);
            break;
          }
          case 26: {
            if (defs_ == null) {
              Defs = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions();
            }
            input.ReadMessage(Defs);
            break;
          }
          case 34: {
            if (metas_ == null) {
              Metas = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas();
            }
            input.ReadMessage(Metas);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Reference Data Notification
  /// </summary>
  public sealed class ReferenceDataNotification : pb::IMessage<ReferenceDataNotification> {
    private static readonly pb::MessageParser<ReferenceDataNotification> _parser = new pb::MessageParser<ReferenceDataNotification>(() => new ReferenceDataNotification());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ReferenceDataNotification> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 15 must equal this message's position in the file descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[15]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataNotification() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataNotification(ReferenceDataNotification other) : this() {
      // The flag is a value copy; the event list is cloned so the copy's list is separate from the
      // source's.
      snapshot_ = other.snapshot_;
      events_ = other.events_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataNotification Clone() {
      return new ReferenceDataNotification(this);
    }

    /// <summary>Field number for the "snapshot" field.</summary>
    public const int SnapshotFieldNumber = 1;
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
    /// Tag 18 is field 2 length-delimited; each event is written as its own tagged, length-prefixed
    /// entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent> _repeated_events_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent> events_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent> Events {
      get { return events_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataNotification);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataNotification other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Snapshot != other.Snapshot) return false;
      if(!events_.Equals(other.events_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // A false flag adds nothing, matching WriteTo, which leaves a false flag out of the output.
      if (Snapshot != false) hash ^= Snapshot.GetHashCode();
      hash ^= events_.GetHashCode();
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
      // False is the default and is not written; a reader that sees no tag 8 gets false.
      if (Snapshot != false) {
        output.WriteRawTag(8);
        output.WriteBool(Snapshot);
      }
      events_.WriteTo(output, _repeated_events_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Snapshot != false) {
        // One tag byte plus one byte for the bool value.
        size += 1 + 1;
      }
      size += events_.CalculateSize(_repeated_events_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataNotification other) {
      if (other == null) {
        return;
      }
      // Only a true flag is copied, so merging can set Snapshot but never clear it.
      if (other.Snapshot != false) {
        Snapshot = other.Snapshot;
      }
      // Events are appended in order after any already present.
      events_.Add(other.events_);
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
          case 8: {
            // If tag 8 appears more than once, the last value read wins.
            Snapshot = input.ReadBool();
            break;
          }
          case 18: {
            events_.AddEntriesFrom(input, _repeated_events_codec);
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
