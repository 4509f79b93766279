/*
 * Defines four protobuf message classes for the ice block ticket schema. The first is a start
 * action wrapping one ticket state. The second is a container of four repeated validation lists.
 * The last two are ticket- and structure-level validation entries, each holding a text message, a
 * blocker flag and an enum naming the field concerned. Each class writes itself through WriteTo,
 * whose byte count CalculateSize must match exactly. It reads through MergeFrom(CodedInputStream),
 * which dispatches on wire tags and keeps unrecognized tags in an UnknownFieldSet that WriteTo
 * later emits again. Descriptor properties index into the shared IceBlockTicketReflection
 * descriptor, so their indices depend on the message order held there.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// Message with a single optional sub-message field, State, holding an IceBlockTicketState.
  /// </summary>
  public sealed class IceBlockTicketStartFromStateAction : pb::IMessage<IceBlockTicketStartFromStateAction> {
    /// <summary>
    /// Shared parser whose factory builds an empty instance, which the parser then fills through
    /// MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<IceBlockTicketStartFromStateAction> _parser = new pb::MessageParser<IceBlockTicketStartFromStateAction>(() => new IceBlockTicketStartFromStateAction());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in, which is why every method checks
    /// it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Field number 1 with the length-delimited wire type gives the tag byte 10, computed as (1
    /// &lt;&lt; 3) | 2, which WriteTo and MergeFrom use.
    /// </summary>
    public const int StateFieldNumber = 1;

    /// <summary>
    /// Null means the field is absent: nothing is written, hashed or merged for it.
    /// </summary>
    private IceBlockTicketState state_;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<IceBlockTicketStartFromStateAction> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Zero-based position 6 in the file descriptor's message list; it must stay in step with the
      // order in which the schema declares its messages.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketStartFromStateAction() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketStartFromStateAction(IceBlockTicketStartFromStateAction other) : this() {
      // The nested state is cloned rather than shared, so later edits to the copy's state do not
      // reach the source.
      state_ = other.state_ != null ? other.state_.Clone() : null;
      // UnknownFieldSet.Clone is given the source set, which may be null, and its result replaces
      // this instance's unknown fields.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketStartFromStateAction Clone() {
      return new IceBlockTicketStartFromStateAction(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketState State {
      get { return state_; }
      // Stores the given reference as is, without copying; assigning null clears the field so it
      // is no longer serialized.
      set {
        state_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      // The as cast turns any non-matching type into null, which the typed overload then treats as
      // unequal.
      return Equals(other as IceBlockTicketStartFromStateAction);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(IceBlockTicketStartFromStateAction other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two null states as equal and delegates to the message's own Equals
      // otherwise.
      if (!object.Equals(State, other.State)) return false;
      // Unknown fields take part in equality, so two messages with the same State but different
      // unrecognized data compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      // Starts from 1 and XORs in only the present parts, so an empty message hashes to 1.
      int hash = 1;
      if (state_ != null) hash ^= State.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      if (state_ != null) {
        // Writes tag 10 before the length-prefixed body of State.
        output.WriteRawTag(10);
        output.WriteMessage(State);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (state_ != null) {
        // One byte for tag 10, plus what ComputeMessageSize returns for State: its length prefix
        // and body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(State);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(IceBlockTicketStartFromStateAction other) {
      if (other == null) {
        return;
      }
      if (other.state_ != null) {
        // A missing target state is created first so the incoming state is merged field by field
        // instead of replacing the reference.
        if (state_ == null) {
          State = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketState();
        }
        State.MergeFrom(other.State);
      }
      // Unknown fields from the other message are combined into this one's set rather than
      // discarded.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Every tag other than 10 is kept as unknown data, so fields from a newer schema survive a
        // read and a later write.
        if(tag != 10) {
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          continue;
        }
          // When tag 10 appears more than once, each occurrence is merged into the same State
          // instance instead of replacing it.
          if (state_ == null) {
            State = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketState();
          }
          input.ReadMessage(State);
      }
    }

  }

  /// <summary>
  /// Container message holding four independent repeated lists of validation entries, one per field
  /// number from 1 to 4.
  /// </summary>
  public sealed class IceBlockValidations : pb::IMessage<IceBlockValidations> {
    private static readonly pb::MessageParser<IceBlockValidations> _parser = new pb::MessageParser<IceBlockValidations>(() => new IceBlockValidations());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<IceBlockValidations> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public const int TicketFieldNumber = 1;
    /// <summary>
    /// Codec for field 1; tag 10 is (1 &lt;&lt; 3) | 2, the length-delimited form used for each
    /// message entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.IceBlockTicketValidation> _repeated_ticket_codec
        = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.IceBlockTicketValidation.Parser);
    /// <summary>
    /// Read-only reference that is never null; the Ticket getter exposes this live list, so callers
    /// add and remove entries on it directly.
    /// </summary>
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockTicketValidation> ticket_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockTicketValidation>();

    public const int StructureFieldNumber = 2;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.IceBlockStructureValidation> _repeated_structure_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.IceBlockStructureValidation.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockStructureValidation> structure_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockStructureValidation>();

    public const int LegFieldNumber = 3;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.IceBlockLegValidation> _repeated_leg_codec
        = pb::FieldCodec.ForMessage(26, global::Com.Vellanex.Welsalio.Proto.IceBlockLegValidation.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLegValidation> leg_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLegValidation>();

    public const int CounterpartyFieldNumber = 4;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.IceBlockCounterpartyValidation> _repeated_counterparty_codec
        = pb::FieldCodec.ForMessage(34, global::Com.Vellanex.Welsalio.Proto.IceBlockCounterpartyValidation.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockCounterpartyValidation> counterparty_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockCounterpartyValidation>();

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockValidations() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockValidations(IceBlockValidations other) : this() {
      // Each list is replaced by its own clone, so adding to or removing from the copy's lists
      // leaves the source's lists unchanged.
      ticket_ = other.ticket_.Clone();
      structure_ = other.structure_.Clone();
      leg_ = other.leg_.Clone();
      counterparty_ = other.counterparty_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockValidations Clone() {
      return new IceBlockValidations(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockTicketValidation> Ticket {
      get { return ticket_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockStructureValidation> Structure {
      get { return structure_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockLegValidation> Leg {
      get { return leg_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.IceBlockCounterpartyValidation> Counterparty {
      get { return counterparty_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as IceBlockValidations);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(IceBlockValidations other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares counts and then elements in order, so the same entries in
      // a different order make the messages unequal.
      if(!ticket_.Equals(other.ticket_)) return false;
      if(!structure_.Equals(other.structure_)) return false;
      if(!leg_.Equals(other.leg_)) return false;
      if(!counterparty_.Equals(other.counterparty_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      // Lists are hashed whether or not they are empty, unlike the optional fields of the other
      // messages.
      hash ^= ticket_.GetHashCode();
      hash ^= structure_.GetHashCode();
      hash ^= leg_.GetHashCode();
      hash ^= counterparty_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      // Lists are written in field-number order; an empty list writes nothing, so an empty
      // container serializes to zero bytes apart from any unknown fields.
      ticket_.WriteTo(output, _repeated_ticket_codec);
      structure_.WriteTo(output, _repeated_structure_codec);
      leg_.WriteTo(output, _repeated_leg_codec);
      counterparty_.WriteTo(output, _repeated_counterparty_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      // Each list's size covers one tag plus a length-prefixed body per entry, matching what
      // WriteTo emits with the same codec.
      size += ticket_.CalculateSize(_repeated_ticket_codec);
      size += structure_.CalculateSize(_repeated_structure_codec);
      size += leg_.CalculateSize(_repeated_leg_codec);
      size += counterparty_.CalculateSize(_repeated_counterparty_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(IceBlockValidations other) {
      if (other == null) {
        return;
      }
      // Merging appends rather than replaces: a target with 2 ticket entries merged with a source
      // holding 3 ends with 5, and merging the same source twice duplicates them.
      ticket_.Add(other.ticket_);
      structure_.Add(other.structure_);
      leg_.Add(other.leg_);
      counterparty_.Add(other.counterparty_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Each matching tag adds entries to its list, so entries of one list may be spread across
      // the input and still accumulate in the order read.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            ticket_.AddEntriesFrom(input, _repeated_ticket_codec);
            break;
          }
          case 18: {
            structure_.AddEntriesFrom(input, _repeated_structure_codec);
            break;
          }
          case 26: {
            leg_.AddEntriesFrom(input, _repeated_leg_codec);
            break;
          }
          case 34: {
            counterparty_.AddEntriesFrom(input, _repeated_counterparty_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Validation entry for a ticket field: an optional text message, a blocker flag, and an
  /// IceBlockTicketField value naming the field.
  /// </summary>
  public sealed class IceBlockTicketValidation : pb::IMessage<IceBlockTicketValidation> {
    private static readonly pb::MessageParser<IceBlockTicketValidation> _parser = new pb::MessageParser<IceBlockTicketValidation>(() => new IceBlockTicketValidation());
    private pb::UnknownFieldSet _unknownFields;

    public const int TextFieldNumber = 1;

    /// <summary>
    /// Null means no text; the other two fields are plain values that are never null.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.TextMessage text_;

    public const int BlockerFieldNumber = 2;

    /// <summary>
    /// False is the default and is treated as unset: it is neither written, hashed nor merged.
    /// </summary>
    private bool blocker_;

    public const int FieldFieldNumber = 3;

    /// <summary>
    /// TicketStartDate is the starting value and is handled as the unset default, so an entry
    /// pointing at TicketStartDate is not written to the wire at all.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField field_ = global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField.TicketStartDate;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<IceBlockTicketValidation> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Zero-based position 8 in the same file descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[8]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketValidation() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketValidation(IceBlockTicketValidation other) : this() {
      // The text message is cloned, while the flag and enum are value copies.
      text_ = other.text_ != null ? other.text_.Clone() : null;
      blocker_ = other.blocker_;
      field_ = other.field_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockTicketValidation Clone() {
      return new IceBlockTicketValidation(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::Com.Vellanex.Welsalio.Proto.TextMessage Text {
      get { return text_; }
      // Stores the reference as given; null removes the text from serialization.
      set {
        text_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Blocker {
      get { return blocker_; }
      set {
        blocker_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField Field {
      get { return field_; }
      set {
        field_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as IceBlockTicketValidation);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(IceBlockTicketValidation other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the text by value through its Equals, then the flag and enum directly.
      if (!object.Equals(Text, other.Text)) return false;
      if (Blocker != other.Blocker) return false;
      if (Field != other.Field) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      if (text_ != null) hash ^= Text.GetHashCode();
      // Default values are skipped so the hash matches what is actually serialized; an entry with
      // only Blocker set to false and Field at TicketStartDate hashes to 1.
      if (Blocker != false) hash ^= Blocker.GetHashCode();
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField.TicketStartDate) hash ^= Field.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      if (text_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Text);
      }
      if (Blocker != false) {
        // Tag 16 is (2 << 3) | 0, the varint wire type, followed by the bool as a single byte.
        output.WriteRawTag(16);
        output.WriteBool(Blocker);
      }
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField.TicketStartDate) {
        // Tag 24 is (3 << 3) | 0; the enum is written as its integer value in varint form.
        output.WriteRawTag(24);
        output.WriteEnum((int) Field);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (text_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Text);
      }
      if (Blocker != false) {
        // One tag byte plus one byte for the bool value.
        size += 1 + 1;
      }
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField.TicketStartDate) {
        // The enum costs one tag byte plus its varint length, which grows with the integer value.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Field);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(IceBlockTicketValidation other) {
      if (other == null) {
        return;
      }
      // Text is merged into an existing instance, created first if missing, so fields already set
      // on this entry's text are kept unless the source overrides them.
      if (other.text_ != null) {
        if (text_ == null) {
          Text = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
        }
        Text.MergeFrom(other.Text);
      }
      // Only non-default source values overwrite: a source with Blocker false cannot clear a true
      // flag here, and a source whose Field is TicketStartDate leaves this entry's Field as it
      // was.
      if (other.Blocker != false) {
        Blocker = other.Blocker;
      }
      if (other.Field != global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField.TicketStartDate) {
        Field = other.Field;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Repeated occurrences of tag 10 merge into one text instance.
            if (text_ == null) {
              Text = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
            }
            input.ReadMessage(Text);
            break;
          }
          case 16: {
            // A later tag 16 overwrites an earlier one, so the last value read wins.
            Blocker = input.ReadBool();
            break;
          }
          case 24: {
            // The integer read is cast directly, so a value with no named member in the enum is
            // still stored and written back out unchanged.
            Field = (global::Com.Vellanex.Welsalio.Proto.IceBlockTicketField) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Validation entry for a structure field, shaped like the ticket entry but using
  /// IceBlockStructureField for its field value.
  /// </summary>
  public sealed class IceBlockStructureValidation : pb::IMessage<IceBlockStructureValidation> {
    private static readonly pb::MessageParser<IceBlockStructureValidation> _parser = new pb::MessageParser<IceBlockStructureValidation>(() => new IceBlockStructureValidation());
    private pb::UnknownFieldSet _unknownFields;

    public const int TextFieldNumber = 1;

    /// <summary>
    /// Null means no text is attached.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.TextMessage text_;

    public const int BlockerFieldNumber = 2;

    /// <summary>
    /// False counts as unset and is never written.
    /// </summary>
    private bool blocker_;

    public const int FieldFieldNumber = 3;

    /// <summary>
    /// ModedVol is the starting value and is treated as unset, so an entry naming ModedVol
    /// serializes without field 3.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField field_ = global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField.ModedVol;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<IceBlockStructureValidation> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Zero-based position 9 in the file descriptor's message list, right after the ticket entry.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockStructureValidation() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockStructureValidation(IceBlockStructureValidation other) : this() {
      // Deep-copies the text while the flag and enum are copied by value.
      text_ = other.text_ != null ? other.text_.Clone() : null;
      blocker_ = other.blocker_;
      field_ = other.field_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public IceBlockStructureValidation Clone() {
      return new IceBlockStructureValidation(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::Com.Vellanex.Welsalio.Proto.TextMessage Text {
      get { return text_; }
      // Stores the reference as given; null removes the text.
      set {
        text_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Blocker {
      get { return blocker_; }
      set {
        blocker_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField Field {
      get { return field_; }
      set {
        field_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as IceBlockStructureValidation);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(IceBlockStructureValidation other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Text is compared by value; the flag and enum are compared directly.
      if (!object.Equals(Text, other.Text)) return false;
      if (Blocker != other.Blocker) return false;
      if (Field != other.Field) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      if (text_ != null) hash ^= Text.GetHashCode();
      if (Blocker != false) hash ^= Blocker.GetHashCode();
      // Skips ModedVol, mirroring WriteTo, so equal messages hash alike.
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField.ModedVol) hash ^= Field.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      if (text_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Text);
      }
      if (Blocker != false) {
        // Tag 16 ((2 << 3) | 0) precedes the one-byte bool.
        output.WriteRawTag(16);
        output.WriteBool(Blocker);
      }
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField.ModedVol) {
        // Tag 24 ((3 << 3) | 0) precedes the enum's integer value.
        output.WriteRawTag(24);
        output.WriteEnum((int) Field);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (text_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Text);
      }
      if (Blocker != false) {
        // One tag byte plus one value byte.
        size += 1 + 1;
      }
      if (Field != global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField.ModedVol) {
        // One tag byte plus the enum's varint length.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Field);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(IceBlockStructureValidation other) {
      if (other == null) {
        return;
      }
      // Text is merged into an existing or newly created instance rather than replacing the
      // reference.
      if (other.text_ != null) {
        if (text_ == null) {
          Text = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
        }
        Text.MergeFrom(other.Text);
      }
      // As in the ticket entry, a false flag or a ModedVol field in the source never overwrites
      // this entry's values.
      if (other.Blocker != false) {
        Blocker = other.Blocker;
      }
      if (other.Field != global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField.ModedVol) {
        Field = other.Field;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Multiple tag 10 occurrences merge into the same text instance.
            if (text_ == null) {
              Text = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
            }
            input.ReadMessage(Text);
            break;
          }
          case 16: {
            // The last Blocker value read wins.
            Blocker = input.ReadBool();
            break;
          }
          case 24: {
            // Unnamed enum values are kept as their integer and survive a round trip.
            Field = (global::Com.Vellanex.Welsalio.Proto.IceBlockStructureField) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

}
