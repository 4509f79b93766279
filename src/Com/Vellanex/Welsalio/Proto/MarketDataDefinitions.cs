/*
 * Defines four protobuf message classes for market data: TradingDates holds five optional
 * TradingDate sub-messages, TradingDate carries a long and two int counters, MarketStructure holds
 * repeated legs and hedges plus an int, and MarketStructureLeg pairs a MarketKey with a buy flag
 * and a Ratio. Each class works the same way. CalculateSize predicts the exact byte count that
 * WriteTo will emit. WriteTo writes the fields in field-number order and then any preserved
 * unknown fields. MergeFrom(CodedInputStream) loops over tags, sending known tags to fields and
 * everything else into _unknownFields. Zero, false and null fields are never written.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

#region Messages
/// <summary>
/// Five TradingDate slots, each null until it is assigned or read from input; a null slot is absent
/// on the wire and is skipped by hashing and merging.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class TradingDates : pb::IMessage<TradingDates> {
  /// <summary>
  /// Collects fields whose tags this class does not recognise. It stays null until one arrives and
  /// is written back after the known fields, so data this code does not model survives a
  /// read-then-write round trip.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<TradingDates> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // The index must match this message's position among the descriptor's message types;
    // TradingDate uses 1, MarketStructure 2 and MarketStructureLeg 3.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[0]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public TradingDates() {
  }

  /// <summary>
  /// Deep copy: each non-null sub-message is cloned rather than shared, so editing a date on the
  /// copy never changes the source.
  /// </summary>
  public TradingDates(TradingDates other) : this() {
    expirationDate_ = other.expirationDate_ != null ? other.expirationDate_.Clone() : null;
    firstTradeDate_ = other.firstTradeDate_ != null ? other.firstTradeDate_.Clone() : null;
    firstNoticeDate_ = other.firstNoticeDate_ != null ? other.firstNoticeDate_.Clone() : null;
    firstDeliveryDate_ = other.firstDeliveryDate_ != null ? other.firstDeliveryDate_.Clone() : null;
    lastDeliveryDate_ = other.lastDeliveryDate_ != null ? other.lastDeliveryDate_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public TradingDates Clone() {
    return new TradingDates(this);
  }

  /// <summary>Field number for the "ExpirationDate" field.</summary>
  public const int ExpirationDateFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.TradingDate expirationDate_;
  /// <summary>
  /// The setter stores the reference as given, without copying or null checks; assigning null
  /// clears the field, and assigning an instance held elsewhere means both owners see later edits.
  /// </summary>
  public global::Com.Vellanex.Welsalio.Proto.TradingDate ExpirationDate {
    get { return expirationDate_; }
    set {
      expirationDate_ = value;
    }
  }

  /// <summary>Field number for the "FirstTradeDate" field.</summary>
  public const int FirstTradeDateFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.TradingDate firstTradeDate_;
  public global::Com.Vellanex.Welsalio.Proto.TradingDate FirstTradeDate {
    get { return firstTradeDate_; }
    set {
      firstTradeDate_ = value;
    }
  }

  /// <summary>Field number for the "FirstNoticeDate" field.</summary>
  public const int FirstNoticeDateFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.TradingDate firstNoticeDate_;
  public global::Com.Vellanex.Welsalio.Proto.TradingDate FirstNoticeDate {
    get { return firstNoticeDate_; }
    set {
      firstNoticeDate_ = value;
    }
  }

  /// <summary>Field number for the "FirstDeliveryDate" field.</summary>
  public const int FirstDeliveryDateFieldNumber = 4;
  private global::Com.Vellanex.Welsalio.Proto.TradingDate firstDeliveryDate_;
  public global::Com.Vellanex.Welsalio.Proto.TradingDate FirstDeliveryDate {
    get { return firstDeliveryDate_; }
    set {
      firstDeliveryDate_ = value;
    }
  }

  /// <summary>Field number for the "LastDeliveryDate" field.</summary>
  public const int LastDeliveryDateFieldNumber = 5;
  private global::Com.Vellanex.Welsalio.Proto.TradingDate lastDeliveryDate_;
  public global::Com.Vellanex.Welsalio.Proto.TradingDate LastDeliveryDate {
    get { return lastDeliveryDate_; }
    set {
      lastDeliveryDate_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as TradingDates);
  }

  /// <summary>
  /// Structural equality. A null field equals only null, non-null dates are compared through
  /// TradingDate.Equals via object.Equals, and the unknown fields must match as well.
  /// </summary>
  public bool Equals(TradingDates other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(ExpirationDate, other.ExpirationDate)) return false;
    if (!object.Equals(FirstTradeDate, other.FirstTradeDate)) return false;
    if (!object.Equals(FirstNoticeDate, other.FirstNoticeDate)) return false;
    if (!object.Equals(FirstDeliveryDate, other.FirstDeliveryDate)) return false;
    if (!object.Equals(LastDeliveryDate, other.LastDeliveryDate)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// XORs the hashes of the present fields onto a seed of 1, so a message with every field null and
  /// no unknown fields hashes to 1.
  /// </summary>
  public override int GetHashCode() {
    int hash = 1;
    if (expirationDate_ != null) hash ^= ExpirationDate.GetHashCode();
    if (firstTradeDate_ != null) hash ^= FirstTradeDate.GetHashCode();
    if (firstNoticeDate_ != null) hash ^= FirstNoticeDate.GetHashCode();
    if (firstDeliveryDate_ != null) hash ^= FirstDeliveryDate.GetHashCode();
    if (lastDeliveryDate_ != null) hash ^= LastDeliveryDate.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Each present field is written as a one-byte tag, (field number &lt;&lt; 3) | 2 for
  /// length-delimited, followed by a length-prefixed body; for example, field 1 gives 10 and field
  /// 5 gives 42.
  /// </summary>
  public void WriteTo(pb::CodedOutputStream output) {
    if (expirationDate_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(ExpirationDate);
    }
    if (firstTradeDate_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(FirstTradeDate);
    }
    if (firstNoticeDate_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(FirstNoticeDate);
    }
    if (firstDeliveryDate_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(FirstDeliveryDate);
    }
    if (lastDeliveryDate_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(LastDeliveryDate);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Must agree byte for byte with WriteTo. The leading 1 is the tag byte, and ComputeMessageSize
  /// covers the length prefix plus the body; an empty ExpirationDate therefore costs 1 + 1 = 2
  /// bytes.
  /// </summary>
  public int CalculateSize() {
    int size = 0;
    if (expirationDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpirationDate);
    }
    if (firstTradeDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FirstTradeDate);
    }
    if (firstNoticeDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FirstNoticeDate);
    }
    if (firstDeliveryDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FirstDeliveryDate);
    }
    if (lastDeliveryDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LastDeliveryDate);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Merges recursively. A date present on both sides is merged field by field instead of being
  /// replaced, a null date in other leaves this side unchanged, and a null other is a no-op.
  /// </summary>
  public void MergeFrom(TradingDates other) {
    if (other == null) {
      return;
    }
    if (other.expirationDate_ != null) {
      // A fresh instance is created before merging, so other's sub-message is copied into this
      // message rather than shared with it.
      if (expirationDate_ == null) {
        ExpirationDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
      }
      ExpirationDate.MergeFrom(other.ExpirationDate);
    }
    if (other.firstTradeDate_ != null) {
      if (firstTradeDate_ == null) {
        FirstTradeDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
      }
      FirstTradeDate.MergeFrom(other.FirstTradeDate);
    }
    if (other.firstNoticeDate_ != null) {
      if (firstNoticeDate_ == null) {
        FirstNoticeDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
      }
      FirstNoticeDate.MergeFrom(other.FirstNoticeDate);
    }
    if (other.firstDeliveryDate_ != null) {
      if (firstDeliveryDate_ == null) {
        FirstDeliveryDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
      }
      FirstDeliveryDate.MergeFrom(other.FirstDeliveryDate);
    }
    if (other.lastDeliveryDate_ != null) {
      if (lastDeliveryDate_ == null) {
        LastDeliveryDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
      }
      LastDeliveryDate.MergeFrom(other.LastDeliveryDate);
    }
    // Combines other's unknown fields with this message's own, so neither side's unrecognised data
    // is lost.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Reads until ReadTag returns 0 at the end of input. The switch matches the full tag, including
  /// the wire type, so a known field number that arrives with an unexpected wire type falls to
  /// default and is kept as an unknown field.
  /// </summary>
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // If tag 10 appears twice, the second payload is read into the existing ExpirationDate
          // and merges with it, instead of replacing it.
          if (expirationDate_ == null) {
            ExpirationDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
          }
          input.ReadMessage(ExpirationDate);
          break;
        }
        case 18: {
          if (firstTradeDate_ == null) {
            FirstTradeDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
          }
          input.ReadMessage(FirstTradeDate);
          break;
        }
        case 26: {
          if (firstNoticeDate_ == null) {
            FirstNoticeDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
          }
          input.ReadMessage(FirstNoticeDate);
          break;
        }
        case 34: {
          if (firstDeliveryDate_ == null) {
            FirstDeliveryDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
          }
          input.ReadMessage(FirstDeliveryDate);
          break;
        }
        case 42: {
          if (lastDeliveryDate_ == null) {
            LastDeliveryDate = new global::Com.Vellanex.Welsalio.Proto.TradingDate();
          }
          input.ReadMessage(LastDeliveryDate);
          break;
        }
      }
    }
  }

  /// <summary>
  /// The parser uses this factory to create an empty instance and then fills it through MergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<TradingDates> _parser = new pb::MessageParser<TradingDates>(() => new TradingDates());
}

/// <summary>
/// Three scalar fields that default to zero; a zero value is never written, so it cannot be told
/// apart from an unset field.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class TradingDate : pb::IMessage<TradingDate> {
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<TradingDate> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[1]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public TradingDate() {
  }

  public TradingDate(TradingDate other) : this() {
    // The fields are value types, so plain assignment copies them; only the unknown-field set
    // needs cloning.
    epochTimeMillis_ = other.epochTimeMillis_;
    calendarDaysFromNow_ = other.calendarDaysFromNow_;
    tradingDaysFromNow_ = other.tradingDaysFromNow_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public TradingDate Clone() {
    return new TradingDate(this);
  }

  /// <summary>Field number for the "EpochTimeMillis" field.</summary>
  public const int EpochTimeMillisFieldNumber = 1;
  private long epochTimeMillis_;
  public long EpochTimeMillis {
    get { return epochTimeMillis_; }
    set {
      epochTimeMillis_ = value;
    }
  }

  /// <summary>Field number for the "CalendarDaysFromNow" field.</summary>
  public const int CalendarDaysFromNowFieldNumber = 14;
  /// <summary>
  /// Field numbers 14 and 15 still give one-byte tags (14 &lt;&lt; 3 = 112, 15 &lt;&lt; 3 = 120,
  /// both below 128), which the constant 1 added in CalculateSize relies on; numbers above 15 need
  /// two tag bytes.
  /// </summary>
  private int calendarDaysFromNow_;
  public int CalendarDaysFromNow {
    get { return calendarDaysFromNow_; }
    set {
      calendarDaysFromNow_ = value;
    }
  }

  /// <summary>Field number for the "TradingDaysFromNow" field.</summary>
  public const int TradingDaysFromNowFieldNumber = 15;
  private int tradingDaysFromNow_;
  public int TradingDaysFromNow {
    get { return tradingDaysFromNow_; }
    set {
      tradingDaysFromNow_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as TradingDate);
  }

  public bool Equals(TradingDate other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (EpochTimeMillis != other.EpochTimeMillis) return false;
    if (CalendarDaysFromNow != other.CalendarDaysFromNow) return false;
    if (TradingDaysFromNow != other.TradingDaysFromNow) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    // Zero values are skipped, so a field left at its default adds nothing to the hash, just as it
    // adds nothing to the wire.
    if (EpochTimeMillis != 0L) hash ^= EpochTimeMillis.GetHashCode();
    if (CalendarDaysFromNow != 0) hash ^= CalendarDaysFromNow.GetHashCode();
    if (TradingDaysFromNow != 0) hash ^= TradingDaysFromNow.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// The tags use wire type 0 (varint): 8 for field 1, 112 for field 14 and 120 for field 15.
  /// </summary>
  public void WriteTo(pb::CodedOutputStream output) {
    if (EpochTimeMillis != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(EpochTimeMillis);
    }
    if (CalendarDaysFromNow != 0) {
      output.WriteRawTag(112);
      output.WriteInt32(CalendarDaysFromNow);
    }
    if (TradingDaysFromNow != 0) {
      output.WriteRawTag(120);
      output.WriteInt32(TradingDaysFromNow);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// WriteInt32 sign-extends negative values, so CalendarDaysFromNow = -1 costs 1 + 10 = 11 bytes,
  /// while 3 costs 1 + 1 = 2.
  /// </summary>
  public int CalculateSize() {
    int size = 0;
    if (EpochTimeMillis != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(EpochTimeMillis);
    }
    if (CalendarDaysFromNow != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CalendarDaysFromNow);
    }
    if (TradingDaysFromNow != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TradingDaysFromNow);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Only non-zero values in other overwrite this message. For example, if this has
  /// TradingDaysFromNow = 5 and other has 0, the result stays 5, so a merge can never reset a field
  /// to zero.
  /// </summary>
  public void MergeFrom(TradingDate other) {
    if (other == null) {
      return;
    }
    if (other.EpochTimeMillis != 0L) {
      EpochTimeMillis = other.EpochTimeMillis;
    }
    if (other.CalendarDaysFromNow != 0) {
      CalendarDaysFromNow = other.CalendarDaysFromNow;
    }
    if (other.TradingDaysFromNow != 0) {
      TradingDaysFromNow = other.TradingDaysFromNow;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// For each scalar tag the last occurrence in the input wins; repeated tags overwrite instead of
  /// accumulating.
  /// </summary>
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          EpochTimeMillis = input.ReadInt64();
          break;
        }
        case 112: {
          CalendarDaysFromNow = input.ReadInt32();
          break;
        }
        case 120: {
          TradingDaysFromNow = input.ReadInt32();
          break;
        }
      }
    }
  }

  private static readonly pb::MessageParser<TradingDate> _parser = new pb::MessageParser<TradingDate>(() => new TradingDate());
}

/// <summary>
/// A strategy built from an ordered list of legs, a list of hedges and an int identifier. The lists
/// are always present, may be empty, and are changed in place rather than replaced.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class MarketStructure : pb::IMessage<MarketStructure> {
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<MarketStructure> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[2]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public MarketStructure() {
  }

  public MarketStructure(MarketStructure other) : this() {
    // The constructor gives the copy its own RepeatedField instances, so adding or removing
    // entries on the copy leaves the source lists unchanged.
    legs_ = other.legs_.Clone();
    hedges_ = other.hedges_.Clone();
    strategyTypeId_ = other.strategyTypeId_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public MarketStructure Clone() {
    return new MarketStructure(this);
  }

  /// <summary>Field number for the "Legs" field.</summary>
  public const int LegsFieldNumber = 1;
  /// <summary>
  /// One codec per list, built with tag 10 (field 1, length-delimited) and the element parser, is
  /// shared by WriteTo, CalculateSize and MergeFrom, so all three use the same tag.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.MarketStructureLeg> _repeated_legs_codec
      = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.MarketStructureLeg.Parser);
  /// <summary>
  /// The list is readonly and never null, and the property has no setter; callers add or clear
  /// entries on the returned list, and an empty list writes nothing.
  /// </summary>
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureLeg> legs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureLeg>();
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureLeg> Legs {
    get { return legs_; }
  }

  /// <summary>Field number for the "Hedges" field.</summary>
  public const int HedgesFieldNumber = 2;
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.MarketStructureHedge> _repeated_hedges_codec
      = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.MarketStructureHedge.Parser);
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureHedge> hedges_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureHedge>();
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketStructureHedge> Hedges {
    get { return hedges_; }
  }

  /// <summary>Field number for the "StrategyTypeId" field.</summary>
  public const int StrategyTypeIdFieldNumber = 3;
  private int strategyTypeId_;
  public int StrategyTypeId {
    get { return strategyTypeId_; }
    set {
      strategyTypeId_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as MarketStructure);
  }

  public bool Equals(MarketStructure other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The lists are compared element by element in order, so the same legs in a different order
    // make two structures unequal.
    if(!legs_.Equals(other.legs_)) return false;
    if(!hedges_.Equals(other.hedges_)) return false;
    if (StrategyTypeId != other.StrategyTypeId) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    // The lists are hashed even when empty, unlike the scalar below, which is skipped at zero.
    hash ^= legs_.GetHashCode();
    hash ^= hedges_.GetHashCode();
    if (StrategyTypeId != 0) hash ^= StrategyTypeId.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    // Writes every leg, each with its own tag, then every hedge, then the identifier when it is
    // non-zero.
    legs_.WriteTo(output, _repeated_legs_codec);
    hedges_.WriteTo(output, _repeated_hedges_codec);
    if (StrategyTypeId != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(StrategyTypeId);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    size += legs_.CalculateSize(_repeated_legs_codec);
    size += hedges_.CalculateSize(_repeated_hedges_codec);
    if (StrategyTypeId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StrategyTypeId);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(MarketStructure other) {
    if (other == null) {
      return;
    }
    // Repeated fields are appended, not replaced: merging a structure with 2 legs into one with 3
    // leaves 5 legs.
    legs_.Add(other.legs_);
    hedges_.Add(other.hedges_);
    if (other.StrategyTypeId != 0) {
      StrategyTypeId = other.StrategyTypeId;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Appends entries from the input, so legs spread across several occurrences of tag 10
          // accumulate in stream order.
          legs_.AddEntriesFrom(input, _repeated_legs_codec);
          break;
        }
        case 18: {
          hedges_.AddEntriesFrom(input, _repeated_hedges_codec);
          break;
        }
        case 24: {
          // The last value read wins; a value of 0 is never written, so it reads back the same as
          // an absent field.
          StrategyTypeId = input.ReadInt32();
          break;
        }
      }
    }
  }

  private static readonly pb::MessageParser<MarketStructure> _parser = new pb::MessageParser<MarketStructure>(() => new MarketStructure());
}

/// <summary>
/// One leg of a structure: an optional MarketKey and Ratio, each null when absent, and a direction
/// flag that is written only when true.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class MarketStructureLeg : pb::IMessage<MarketStructureLeg> {
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<MarketStructureLeg> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor.MessageTypes[3]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public MarketStructureLeg() {
  }

  public MarketStructureLeg(MarketStructureLeg other) : this() {
    // The two sub-messages are cloned when present, while the bool is copied by value.
    marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
    buy_ = other.buy_;
    ratio_ = other.ratio_ != null ? other.ratio_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public MarketStructureLeg Clone() {
    return new MarketStructureLeg(this);
  }

  /// <summary>Field number for the "MarketKey" field.</summary>
  public const int MarketKeyFieldNumber = 1;
  private global::Com.Vellanex.Welsalio.Proto.MarketKey marketKey_;
  public global::Com.Vellanex.Welsalio.Proto.MarketKey MarketKey {
    get { return marketKey_; }
    set {
      marketKey_ = value;
    }
  }

  /// <summary>Field number for the "Buy" field.</summary>
  public const int BuyFieldNumber = 2;
  /// <summary>
  /// False is the default and is never written, so only a leg with Buy set to true carries this
  /// field on the wire.
  /// </summary>
  private bool buy_;
  public bool Buy {
    get { return buy_; }
    set {
      buy_ = value;
    }
  }

  /// <summary>Field number for the "Ratio" field.</summary>
  public const int RatioFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.Ratio ratio_;
  public global::Com.Vellanex.Welsalio.Proto.Ratio Ratio {
    get { return ratio_; }
    set {
      ratio_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as MarketStructureLeg);
  }

  public bool Equals(MarketStructureLeg other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(MarketKey, other.MarketKey)) return false;
    if (Buy != other.Buy) return false;
    if (!object.Equals(Ratio, other.Ratio)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
    if (Buy != false) hash ^= Buy.GetHashCode();
    if (ratio_ != null) hash ^= Ratio.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    if (marketKey_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(MarketKey);
    }
    // Tag 16 is field 2 with the varint wire type.
    if (Buy != false) {
      output.WriteRawTag(16);
      output.WriteBool(Buy);
    }
    if (ratio_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(Ratio);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (marketKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
    }
    if (Buy != false) {
      // One tag byte plus one varint byte, because a true value always encodes as the single byte
      // 1.
      size += 1 + 1;
    }
    if (ratio_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ratio);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(MarketStructureLeg other) {
    if (other == null) {
      return;
    }
    if (other.marketKey_ != null) {
      if (marketKey_ == null) {
        MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
      }
      MarketKey.MergeFrom(other.MarketKey);
    }
    // A merge can turn Buy on but never off, because a false value in other is indistinguishable
    // from an unset one.
    if (other.Buy != false) {
      Buy = other.Buy;
    }
    if (other.ratio_ != null) {
      if (ratio_ == null) {
        Ratio = new global::Com.Vellanex.Welsalio.Proto.Ratio();
      }
      Ratio.MergeFrom(other.Ratio);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // A repeated tag 10 merges into the existing MarketKey instead of replacing it; the
          // Ratio at tag 26 behaves the same way.
          if (marketKey_ == null) {
            MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
          }
          input.ReadMessage(MarketKey);
          break;
        }
        case 16: {
          // Unlike the sub-messages, the bool is overwritten by each occurrence, so the last value
          // read wins.
          Buy = input.ReadBool();
          break;
        }
        case 26: {
          if (ratio_ == null) {
            Ratio = new global::Com.Vellanex.Welsalio.Proto.Ratio();
          }
          input.ReadMessage(Ratio);
          break;
        }
      }
    }
  }

  private static readonly pb::MessageParser<MarketStructureLeg> _parser = new pb::MessageParser<MarketStructureLeg>(() => new MarketStructureLeg());
}

#endregion

}

#endregion Designer generated code
