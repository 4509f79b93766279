/*
 * Defines three protobuf message types for market data. CustomMarketData holds optional
 * CustomDates and OptionInfo submessages plus a boolean flag. CustomDates holds two signed 64-bit
 * values. InstrumentKey holds at most one of six key submessages at a time, in a single object
 * slot tagged by a case enum. Each type is parsed through its static Parser or
 * MergeFrom(CodedInputStream), read or changed through properties, and serialized with
 * CalculateSize and WriteTo, leaving fields at their default value off the wire. Tags the parser
 * does not handle are kept in _unknownFields and written back after the known fields, so such data
 * survives a read-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Com.Vellanex.Welsalio.Proto {
  /// <summary>
  /// Custom market data messages
  /// </summary>
  public sealed class CustomMarketData : pb::IMessage<CustomMarketData>
  {
    /// <summary>
    /// Shared parser whose factory lambda gives each parse a fresh empty instance, which
    /// MergeFrom(CodedInputStream) then fills from the input.
    /// </summary>
    private static readonly pb::MessageParser<CustomMarketData> _parser = new pb::MessageParser<CustomMarketData>(() => new CustomMarketData());
    /// <summary>
    /// Holds fields read from the wire whose tags this class does not handle; it stays null until
    /// one is seen, and every method here checks for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CustomMarketData> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 15 must match this message's position in the file's message list in the reflection
      // descriptor; reordering the messages there would make this return another message's
      // descriptor.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[15]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit interface implementation, so a caller holding only an IMessage still gets this
      // type's descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomMarketData() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomMarketData(CustomMarketData other) : this() {
      // Submessages are deep-copied through Clone, so changing the copy's dates or option leaves
      // the source unchanged; null stays null.
      dates_ = other.dates_ != null ? other.dates_.Clone() : null;
      option_ = other.option_ != null ? other.option_.Clone() : null;
      fake_ = other.fake_;
      // Unknown fields are copied as well, so a clone serializes to the same bytes as its source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomMarketData Clone() {
      // Deep copy built through the copy constructor above.
      return new CustomMarketData(this);
    }

    /// <summary>Field number for the "dates" field.</summary>
    public const int DatesFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent; WriteTo, CalculateSize and GetHashCode all skip it then.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.CustomDates dates_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.CustomDates Dates {
      get { return dates_; }
      set {
        // No null check: assigning null clears the field.
        dates_ = value;
      }
    }

    /// <summary>Field number for the "option" field.</summary>
    public const int OptionFieldNumber = 2;
    /// <summary>
    /// Null means unset, with the same handling as dates_.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.OptionInfo option_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.OptionInfo Option {
      get { return option_; }
      set {
        option_ = value;
      }
    }

    /// <summary>Field number for the "fake" field.</summary>
    public const int FakeFieldNumber = 3;
    /// <summary>
    /// False is the default and counts as unset: it is neither written nor hashed, and
    /// MergeFrom(other) cannot use it to overwrite a true.
    /// </summary>
    private bool fake_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Fake {
      get { return fake_; }
      set {
        fake_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, which the typed overload reports as not equal.
      return Equals(other as CustomMarketData);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CustomMarketData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals handles a null on either side, so an unset submessage equals only another
      // unset one; otherwise the submessage's own Equals decides.
      if (!object.Equals(Dates, other.Dates)) return false;
      if (!object.Equals(Option, other.Option)) return false;
      if (Fake != other.Fake) return false;
      // Unknown fields take part in equality, so two messages with identical known fields but
      // different unrecognized data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in only fields that differ from their default, so a message
      // with no fields set and no unknown fields hashes to 1.
      int hash = 1;
      if (dates_ != null) hash ^= Dates.GetHashCode();
      if (option_ != null) hash ^= Option.GetHashCode();
      if (Fake != false) hash ^= Fake.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JSON text through the library's diagnostic formatter, useful for logs and
      // debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (dates_ != null) {
        // Tag 10 is the field number shifted left three bits plus wire type 2 (length-delimited):
        // (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        // WriteMessage writes the submessage's length as a varint and then its bytes.
        output.WriteMessage(Dates);
      }
      if (option_ != null) {
        // 18 = (2 << 3) | 2: field 2, length-delimited.
        output.WriteRawTag(18);
        output.WriteMessage(Option);
      }
      if (Fake != false) {
        // 24 = (3 << 3) | 0: field 3, written as a varint.
        output.WriteRawTag(24);
        output.WriteBool(Fake);
      }
      if (_unknownFields != null) {
        // Unknown fields go last, after all known fields, in the form they were read.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (dates_ != null) {
        // One byte for the tag plus the length prefix and body counted by ComputeMessageSize; each
        // tag here fits in one byte because field numbers below 16 encode into a single varint
        // byte.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Dates);
      }
      if (option_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Option);
      }
      if (Fake != false) {
        // One tag byte plus one byte for the bool varint, so a set Fake adds exactly 2 bytes.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CustomMarketData other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      if (other.dates_ != null) {
        // An existing submessage is merged into rather than replaced, so fields set only on this
        // side survive; for example, a BeginMillis already set here stays when other.Dates sets
        // only EndMillis.
        if (dates_ == null) {
          Dates = new global::Com.Vellanex.Welsalio.Proto.CustomDates();
        }
        Dates.MergeFrom(other.Dates);
      }
      if (other.option_ != null) {
        if (option_ == null) {
          Option = new global::Com.Vellanex.Welsalio.Proto.OptionInfo();
        }
        Option.MergeFrom(other.Option);
      }
      // Only true is copied, since false cannot be told apart from unset.
      if (other.Fake != false) {
        Fake = other.Fake;
      }
      // Unknown fields from other are added to this message's set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited submessage,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized tags, including a known field number arriving with a different wire
            // type, are stored rather than dropped, so they are written back out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // If field 1 appears more than once on the wire, later occurrences merge into the same
            // instance instead of replacing it.
            if (dates_ == null) {
              Dates = new global::Com.Vellanex.Welsalio.Proto.CustomDates();
            }
            input.ReadMessage(Dates);
            break;
          }
          case 18: {
            if (option_ == null) {
              Option = new global::Com.Vellanex.Welsalio.Proto.OptionInfo();
            }
            // Same merge-into-existing rule as field 1.
            input.ReadMessage(Option);
            break;
          }
          case 24: {
            // A later occurrence of field 3 overwrites an earlier one, so the last value read
            // wins.
            Fake = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Message with two signed 64-bit fields; any long fits, including negatives, and zero means
  /// unset.
  /// </summary>
  public sealed class CustomDates : pb::IMessage<CustomDates>
  {
    private static readonly pb::MessageParser<CustomDates> _parser = new pb::MessageParser<CustomDates>(() => new CustomDates());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CustomDates> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 16 must match this message's position in the reflection descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomDates() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomDates(CustomDates other) : this() {
      // Plain value copies, since this message has no submessages to clone.
      beginMillis_ = other.beginMillis_;
      endMillis_ = other.endMillis_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CustomDates Clone() {
      return new CustomDates(this);
    }

    /// <summary>Field number for the "beginMillis" field.</summary>
    public const int BeginMillisFieldNumber = 1;
    /// <summary>
    /// Zero is the default and counts as unset: it is not written, not hashed, and not copied by
    /// MergeFrom(other).
    /// </summary>
    private long beginMillis_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long BeginMillis {
      get { return beginMillis_; }
      set {
        beginMillis_ = value;
      }
    }

    /// <summary>Field number for the "endMillis" field.</summary>
    public const int EndMillisFieldNumber = 2;
    private long endMillis_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long EndMillis {
      get { return endMillis_; }
      set {
        endMillis_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as CustomDates);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CustomDates other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (BeginMillis != other.BeginMillis) return false;
      if (EndMillis != other.EndMillis) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only non-zero values are hashed, so a zero field and an absent field hash alike, matching
      // how both serialize to nothing.
      if (BeginMillis != 0L) hash ^= BeginMillis.GetHashCode();
      if (EndMillis != 0L) hash ^= EndMillis.GetHashCode();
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
      if (BeginMillis != 0L) {
        // 8 = (1 << 3) | 0: field 1, varint.
        output.WriteRawTag(8);
        // WriteInt64 writes the value as a varint; a negative value takes the full ten bytes.
        output.WriteInt64(BeginMillis);
      }
      if (EndMillis != 0L) {
        // 16 = (2 << 3) | 0: field 2, varint.
        output.WriteRawTag(16);
        output.WriteInt64(EndMillis);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (BeginMillis != 0L) {
        // Tag byte plus the varint length of the value; for example, BeginMillis = 1000 needs ten
        // bits, so two varint bytes at seven bits each, and this adds 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(BeginMillis);
      }
      if (EndMillis != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(EndMillis);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CustomDates other) {
      if (other == null) {
        return;
      }
      // A zero in other is skipped, so merging cannot reset a non-zero value back to zero.
      if (other.BeginMillis != 0L) {
        BeginMillis = other.BeginMillis;
      }
      if (other.EndMillis != 0L) {
        EndMillis = other.EndMillis;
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
          case 8: {
            // A repeated field 1 on the wire overwrites the earlier value; the last one wins.
            BeginMillis = input.ReadInt64();
            break;
          }
          case 16: {
            EndMillis = input.ReadInt64();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Holds at most one of six key types, a protobuf oneof named "value": all six properties share
  /// value_, and valueCase_ records which member value_ currently holds.
  /// </summary>
  public sealed class InstrumentKey : pb::IMessage<InstrumentKey>
  {
    private static readonly pb::MessageParser<InstrumentKey> _parser = new pb::MessageParser<InstrumentKey>(() => new InstrumentKey());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<InstrumentKey> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 17 must match this message's position in the reflection descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[17]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentKey() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentKey(InstrumentKey other) : this() {
      // Only the active member is copied; when other is None nothing is copied and the new key
      // stays empty.
      switch (other.ValueCase) {
        case ValueOneofCase.MarketKey:
          // Clone gives the copy its own instance of the active member.
          MarketKey = other.MarketKey.Clone();
          break;
        case ValueOneofCase.FlexStrike:
          FlexStrike = other.FlexStrike.Clone();
          break;
        case ValueOneofCase.MarketStructure:
          MarketStructure = other.MarketStructure.Clone();
          break;
        case ValueOneofCase.InstrumentStructure:
          InstrumentStructure = other.InstrumentStructure.Clone();
          break;
        case ValueOneofCase.DateRange:
          DateRange = other.DateRange.Clone();
          break;
        case ValueOneofCase.MonthRange:
          MonthRange = other.MonthRange.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentKey Clone() {
      return new InstrumentKey(this);
    }

    /// <summary>Field number for the "marketKey" field.</summary>
    public const int MarketKeyFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MarketKey MarketKey {
      // The getter returns null for an inactive member instead of casting value_, so callers can
      // test any member for null.
      get { return valueCase_ == ValueOneofCase.MarketKey ? (global::Com.Vellanex.Welsalio.Proto.MarketKey) value_ : null; }
      set {
        // Setting any member replaces whichever member was active; assigning null clears the oneof
        // to None, even when another member had been active.
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.MarketKey;
      }
    }

    /// <summary>Field number for the "flexStrike" field.</summary>
    public const int FlexStrikeFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.FlexStrikeKey FlexStrike {
      get { return valueCase_ == ValueOneofCase.FlexStrike ? (global::Com.Vellanex.Welsalio.Proto.FlexStrikeKey) value_ : null; }
      set {
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.FlexStrike;
      }
    }

    /// <summary>Field number for the "marketStructure" field.</summary>
    public const int MarketStructureFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MarketStructure MarketStructure {
      get { return valueCase_ == ValueOneofCase.MarketStructure ? (global::Com.Vellanex.Welsalio.Proto.MarketStructure) value_ : null; }
      set {
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.MarketStructure;
      }
    }

    /// <summary>Field number for the "instrumentStructure" field.</summary>
    public const int InstrumentStructureFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.InstrumentStructure InstrumentStructure {
      get { return valueCase_ == ValueOneofCase.InstrumentStructure ? (global::Com.Vellanex.Welsalio.Proto.InstrumentStructure) value_ : null; }
      set {
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.InstrumentStructure;
      }
    }

    /// <summary>Field number for the "dateRange" field.</summary>
    public const int DateRangeFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DateRangeInGroupKey DateRange {
      get { return valueCase_ == ValueOneofCase.DateRange ? (global::Com.Vellanex.Welsalio.Proto.DateRangeInGroupKey) value_ : null; }
      set {
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.DateRange;
      }
    }

    /// <summary>Field number for the "monthRange" field.</summary>
    public const int MonthRangeFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.MonthRangeInGroupKey MonthRange {
      get { return valueCase_ == ValueOneofCase.MonthRange ? (global::Com.Vellanex.Welsalio.Proto.MonthRangeInGroupKey) value_ : null; }
      set {
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.MonthRange;
      }
    }

    /// <summary>
    /// Written only together with valueCase_, by the member setters and ClearValue, so its runtime
    /// type matches the recorded case.
    /// </summary>
    private object value_;
    /// <summary>Enum of possible cases for the "value" oneof.</summary>
    public enum ValueOneofCase {
      /// <summary>
      /// None means no member is set; values 1 to 6 equal the field numbers of the six members.
      /// </summary>
      None = 0,
      MarketKey = 1,
      FlexStrike = 2,
      MarketStructure = 3,
      InstrumentStructure = 4,
      DateRange = 5,
      MonthRange = 6,
    }
    /// <summary>
    /// Starts at None, so a new key holds no member and, without unknown fields, serializes to zero
    /// bytes.
    /// </summary>
    private ValueOneofCase valueCase_ = ValueOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ValueOneofCase ValueCase {
      get { return valueCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearValue() {
      // Clears the slot and the case together, with the same effect as assigning null to the
      // active member.
      valueCase_ = ValueOneofCase.None;
      value_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as InstrumentKey);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(InstrumentKey other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Inactive members read as null on both sides, so these checks in effect compare the active
      // members.
      if (!object.Equals(MarketKey, other.MarketKey)) return false;
      if (!object.Equals(FlexStrike, other.FlexStrike)) return false;
      if (!object.Equals(MarketStructure, other.MarketStructure)) return false;
      if (!object.Equals(InstrumentStructure, other.InstrumentStructure)) return false;
      if (!object.Equals(DateRange, other.DateRange)) return false;
      if (!object.Equals(MonthRange, other.MonthRange)) return false;
      if (ValueCase != other.ValueCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (valueCase_ == ValueOneofCase.MarketKey) hash ^= MarketKey.GetHashCode();
      if (valueCase_ == ValueOneofCase.FlexStrike) hash ^= FlexStrike.GetHashCode();
      if (valueCase_ == ValueOneofCase.MarketStructure) hash ^= MarketStructure.GetHashCode();
      if (valueCase_ == ValueOneofCase.InstrumentStructure) hash ^= InstrumentStructure.GetHashCode();
      if (valueCase_ == ValueOneofCase.DateRange) hash ^= DateRange.GetHashCode();
      if (valueCase_ == ValueOneofCase.MonthRange) hash ^= MonthRange.GetHashCode();
      // The case number is XORed in as well; an empty key with no unknown fields hashes to 1 ^ 0 =
      // 1.
      hash ^= (int) valueCase_;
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
      // At most one of these six branches runs, since valueCase_ names a single member.
      if (valueCase_ == ValueOneofCase.MarketKey) {
        output.WriteRawTag(10);
        output.WriteMessage(MarketKey);
      }
      if (valueCase_ == ValueOneofCase.FlexStrike) {
        output.WriteRawTag(18);
        output.WriteMessage(FlexStrike);
      }
      if (valueCase_ == ValueOneofCase.MarketStructure) {
        // 26 = (3 << 3) | 2; likewise 34, 42 and 50 are fields 4, 5 and 6 with wire type 2.
        output.WriteRawTag(26);
        output.WriteMessage(MarketStructure);
      }
      if (valueCase_ == ValueOneofCase.InstrumentStructure) {
        output.WriteRawTag(34);
        output.WriteMessage(InstrumentStructure);
      }
      if (valueCase_ == ValueOneofCase.DateRange) {
        output.WriteRawTag(42);
        output.WriteMessage(DateRange);
      }
      if (valueCase_ == ValueOneofCase.MonthRange) {
        output.WriteRawTag(50);
        output.WriteMessage(MonthRange);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // Same rule as in CustomMarketData, one tag byte plus the message size, and only the active
      // member adds to the total.
      if (valueCase_ == ValueOneofCase.MarketKey) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
      }
      if (valueCase_ == ValueOneofCase.FlexStrike) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FlexStrike);
      }
      if (valueCase_ == ValueOneofCase.MarketStructure) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketStructure);
      }
      if (valueCase_ == ValueOneofCase.InstrumentStructure) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(InstrumentStructure);
      }
      if (valueCase_ == ValueOneofCase.DateRange) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DateRange);
      }
      if (valueCase_ == ValueOneofCase.MonthRange) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MonthRange);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(InstrumentKey other) {
      if (other == null) {
        return;
      }
      // If this key holds a different member, its getter returns null here, so a fresh instance is
      // created and the setter switches the case, discarding the previous member; if the same
      // member is active, the two are merged field by field; if other is None, nothing changes but
      // unknown fields.
      switch (other.ValueCase) {
        case ValueOneofCase.MarketKey:
          if (MarketKey == null) {
            MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
          }
          MarketKey.MergeFrom(other.MarketKey);
          break;
        case ValueOneofCase.FlexStrike:
          if (FlexStrike == null) {
            FlexStrike = new global::Com.Vellanex.Welsalio.Proto.FlexStrikeKey();
          }
          FlexStrike.MergeFrom(other.FlexStrike);
          break;
        case ValueOneofCase.MarketStructure:
          if (MarketStructure == null) {
            MarketStructure = new global::Com.Vellanex.Welsalio.Proto.MarketStructure();
          }
          MarketStructure.MergeFrom(other.MarketStructure);
          break;
        case ValueOneofCase.InstrumentStructure:
          if (InstrumentStructure == null) {
            InstrumentStructure = new global::Com.Vellanex.Welsalio.Proto.InstrumentStructure();
          }
          InstrumentStructure.MergeFrom(other.InstrumentStructure);
          break;
        case ValueOneofCase.DateRange:
          if (DateRange == null) {
            DateRange = new global::Com.Vellanex.Welsalio.Proto.DateRangeInGroupKey();
          }
          DateRange.MergeFrom(other.DateRange);
          break;
        case ValueOneofCase.MonthRange:
          if (MonthRange == null) {
            MonthRange = new global::Com.Vellanex.Welsalio.Proto.MonthRangeInGroupKey();
          }
          MonthRange.MergeFrom(other.MonthRange);
          break;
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
          case 10: {
            // A new instance is built, pre-filled from the current member only when that member is
            // already active, then filled from the stream and assigned; so repeated occurrences of
            // the same field merge, while a different field replaces the previous member.
            global::Com.Vellanex.Welsalio.Proto.MarketKey subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
            if (valueCase_ == ValueOneofCase.MarketKey) {
              subBuilder.MergeFrom(MarketKey);
            }
            // ReadMessage reads the length prefix and parses that many bytes into subBuilder.
            input.ReadMessage(subBuilder);
            MarketKey = subBuilder;
            break;
          }
          case 18: {
            global::Com.Vellanex.Welsalio.Proto.FlexStrikeKey subBuilder = new global::Com.Vellanex.Welsalio.Proto.FlexStrikeKey();
            if (valueCase_ == ValueOneofCase.FlexStrike) {
              subBuilder.MergeFrom(FlexStrike);
            }
            input.ReadMessage(subBuilder);
            FlexStrike = subBuilder;
            break;
          }
          case 26: {
            global::Com.Vellanex.Welsalio.Proto.MarketStructure subBuilder = new global::Com.Vellanex.Welsalio.Proto.MarketStructure();
            if (valueCase_ == ValueOneofCase.MarketStructure) {
              subBuilder.MergeFrom(MarketStructure);
            }
            input.ReadMessage(subBuilder);
            MarketStructure = subBuilder;
            break;
          }
          case 34: {
            global::Com.Vellanex.Welsalio.Proto.InstrumentStructure subBuilder = new global::Com.Vellanex.Welsalio.Proto.InstrumentStructure();
            if (valueCase_ == ValueOneofCase.InstrumentStructure) {
              subBuilder.MergeFrom(InstrumentStructure);
            }
            input.ReadMessage(subBuilder);
            InstrumentStructure = subBuilder;
            break;
          }
          case 42: {
            global::Com.Vellanex.Welsalio.Proto.DateRangeInGroupKey subBuilder = new global::Com.Vellanex.Welsalio.Proto.DateRangeInGroupKey();
            if (valueCase_ == ValueOneofCase.DateRange) {
              subBuilder.MergeFrom(DateRange);
            }
            input.ReadMessage(subBuilder);
            DateRange = subBuilder;
            break;
          }
          case 50: {
            global::Com.Vellanex.Welsalio.Proto.MonthRangeInGroupKey subBuilder = new global::Com.Vellanex.Welsalio.Proto.MonthRangeInGroupKey();
            if (valueCase_ == ValueOneofCase.MonthRange) {
              subBuilder.MergeFrom(MonthRange);
            }
            input.ReadMessage(subBuilder);
            MonthRange = subBuilder;
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
