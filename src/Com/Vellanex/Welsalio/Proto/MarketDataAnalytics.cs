/*
 * Defines two protocol buffer message types, PricingData and ValuationEngineData. Each keeps its
 * fields in private backing fields behind properties, and stores its oneof group as one object
 * slot plus a case enum. Data enters through Parser, MergeFrom(CodedInputStream), MergeFrom(other)
 * or the copy constructor, and leaves through WriteTo. CalculateSize predicts WriteTo's byte count
 * by walking the same fields under the same conditions. PricingData can carry a
 * ValuationEngineData as one of its two source alternatives, so reading, writing, merging or
 * comparing it recurses into the second class, and tags neither class handles are kept in
 * _unknownFields and written back after the known fields.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Com.Vellanex.Welsalio.Proto {

#region Messages
/// <summary>
/// Pricing snapshot for a MarketKey: a timestamp, a status, a numeric status code, and at most one
/// source payload, selected by SourceCase.
/// </summary>
public sealed class PricingData : pb::IMessage<PricingData>, pb::IMessage, global::System.IEquatable<PricingData>, pb::IDeepCloneable<PricingData> {
  /// <summary>
  /// Shared parser whose factory returns an empty PricingData for each parse.
  /// </summary>
  private static readonly pb::MessageParser<PricingData> _parser = new pb::MessageParser<PricingData>(() => new PricingData());
  /// <summary>
  /// Holds fields read with tags this class does not handle. It stays null until such a field is
  /// seen, and WriteTo, CalculateSize, Equals and GetHashCode all take it into account.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>Field number for the "market_key" field.</summary>
  public const int MarketKeyFieldNumber = 1;
  /// <summary>
  /// Null means absent: WriteTo and CalculateSize skip it, and MergeFrom only touches it when the
  /// other message's key is non-null.
  /// </summary>
  private MarketKey marketKey_;

  /// <summary>Field number for the "timestamp_millis" field.</summary>
  public const int TimestampMillisFieldNumber = 2;
  private long timestampMillis_;

  /// <summary>Field number for the "status" field.</summary>
  public const int StatusFieldNumber = 3;
  /// <summary>
  /// Zero is the default enum value, so a zero status is neither written nor hashed, and it cannot
  /// overwrite a non-zero status in MergeFrom.
  /// </summary>
  private PricingStatus status_ = 0;

  /// <summary>Field number for the "status_code" field.</summary>
  public const int StatusCodeFieldNumber = 4;
  private int statusCode_;

  /// <summary>Field number for the "valuation_engine" field.</summary>
  public const int ValuationEngineFieldNumber = 14;

  /// <summary>Field number for the "ice_evaluated_prices" field.</summary>
  public const int IceEvaluatedPricesFieldNumber = 15;

  /// <summary>
  /// Single slot shared by both source alternatives. Its runtime type must match sourceCase_, so
  /// the two are always changed together through the property setters or ClearSource.
  /// </summary>
  private object source_;
  /// <summary>Enum of possible cases for the "source" oneof.</summary>
  public enum SourceOneofCase {
    None = 0,
    /// <summary>
    /// The case values equal the field numbers 14 and 15, so casting sourceCase_ to int in
    /// GetHashCode mixes in the active field number.
    /// </summary>
    ValuationEngine = 14,
    IceEvaluatedPrices = 15,
  }

  private SourceOneofCase sourceCase_ = SourceOneofCase.None;

  /// <summary>
  /// DebuggerNonUserCode makes the debugger step over these members as non-user code.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PricingData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 ties this class to the first message type in the file descriptor's declared order;
    // ValuationEngineData uses index 1.
    get { return MarketDataAnalyticsReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PricingData() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PricingData(PricingData other) : this() {
    // Message-typed fields are cloned, so the copy shares no mutable sub-message with the
    // original; scalars are copied by value.
    marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
    timestampMillis_ = other.timestampMillis_;
    status_ = other.status_;
    statusCode_ = other.statusCode_;
    // Assigning through the property also sets sourceCase_. With case None neither branch runs,
    // and the copy has no source.
    switch (other.SourceCase) {
      case SourceOneofCase.ValuationEngine:
        ValuationEngine = other.ValuationEngine.Clone();
        break;
      case SourceOneofCase.IceEvaluatedPrices:
        IceEvaluatedPrices = other.IceEvaluatedPrices.Clone();
        break;
    }

    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PricingData Clone() {
    return new PricingData(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MarketKey MarketKey {
    get { return marketKey_; }
    set {
      marketKey_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long TimestampMillis {
    get { return timestampMillis_; }
    set {
      timestampMillis_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PricingStatus Status {
    get { return status_; }
    set {
      status_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int StatusCode {
    get { return statusCode_; }
    set {
      statusCode_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineData ValuationEngine {
    // Reading through the case means a stale object in source_ is never returned: after
    // IceEvaluatedPrices is set, this getter yields null.
    get { return sourceCase_ == SourceOneofCase.ValuationEngine ? (ValuationEngineData) source_ : null; }
    set {
      source_ = value;
      // Assigning null clears the whole oneof, even if the other alternative was set, because
      // source_ is overwritten and the case becomes None.
      sourceCase_ = value == null ? SourceOneofCase.None : SourceOneofCase.ValuationEngine;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public IceEvaluatedPricesData IceEvaluatedPrices {
    get { return sourceCase_ == SourceOneofCase.IceEvaluatedPrices ? (IceEvaluatedPricesData) source_ : null; }
    set {
      source_ = value;
      sourceCase_ = value == null ? SourceOneofCase.None : SourceOneofCase.IceEvaluatedPrices;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public SourceOneofCase SourceCase {
    get { return sourceCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearSource() {
    sourceCase_ = SourceOneofCase.None;
    source_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // Any object that is not a PricingData, including null, becomes null here and so compares
    // unequal.
    return Equals(other as PricingData);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PricingData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two null keys as equal and otherwise defers to MarketKey's own Equals.
    if (!object.Equals(MarketKey, other.MarketKey)) return false;
    if (TimestampMillis != other.TimestampMillis) return false;
    if (Status != other.Status) return false;
    if (StatusCode != other.StatusCode) return false;
    // The oneof getters return null for the inactive alternative. These two checks plus the case
    // check therefore compare only the active payload.
    if (!object.Equals(ValuationEngine, other.ValuationEngine)) return false;
    if (!object.Equals(IceEvaluatedPrices, other.IceEvaluatedPrices)) return false;
    if (SourceCase != other.SourceCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Default-valued fields contribute nothing, matching WriteTo, which omits them too.
    int hash = 1;
    if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
    if (TimestampMillis != 0L) hash ^= TimestampMillis.GetHashCode();
    if (Status != 0) hash ^= Status.GetHashCode();
    if (StatusCode != 0) hash ^= StatusCode.GetHashCode();
    if (sourceCase_ == SourceOneofCase.ValuationEngine) hash ^= ValuationEngine.GetHashCode();
    if (sourceCase_ == SourceOneofCase.IceEvaluatedPrices) hash ^= IceEvaluatedPrices.GetHashCode();
    hash ^= (int) sourceCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Returns the message as JSON text through JsonFormatter, for logging and debugging.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Each raw tag is (field number << 3) | wire type. Tag 10 is field 1 length-delimited; 16, 24
    // and 32 are fields 2 to 4 as varints; 114 and 122 are fields 14 and 15 length-delimited.
    if (marketKey_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(MarketKey);
    }
    // Zero timestamps, statuses and codes are omitted, so a reader sees them as defaults.
    if (TimestampMillis != 0L) {
      output.WriteRawTag(16);
      output.WriteInt64(TimestampMillis);
    }
    if (Status != 0) {
      output.WriteRawTag(24);
      output.WriteEnum((int) Status);
    }
    if (StatusCode != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(StatusCode);
    }
    if (sourceCase_ == SourceOneofCase.ValuationEngine) {
      output.WriteRawTag(114);
      output.WriteMessage(ValuationEngine);
    }
    if (sourceCase_ == SourceOneofCase.IceEvaluatedPrices) {
      output.WriteRawTag(122);
      output.WriteMessage(IceEvaluatedPrices);
    }
    // Unknown fields are appended after the known ones, so bytes this class could not interpret
    // survive a read and write back unchanged.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (marketKey_ != null) {
      // The leading 1 is the tag byte, since every tag here is below 128 and encodes as a single
      // varint byte. ComputeMessageSize adds the length prefix to the nested message's size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
    }
    if (TimestampMillis != 0L) {
      // Example: TimestampMillis = 1000 needs two varint bytes, so this field adds 1 + 2 = 3.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(TimestampMillis);
    }
    if (Status != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
    }
    if (StatusCode != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StatusCode);
    }
    if (sourceCase_ == SourceOneofCase.ValuationEngine) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ValuationEngine);
    }
    if (sourceCase_ == SourceOneofCase.IceEvaluatedPrices) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(IceEvaluatedPrices);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PricingData other) {
    // A null argument leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Sub-messages are merged field by field into the existing instance, which is created first if
    // this side has none, rather than being replaced.
    if (other.marketKey_ != null) {
      if (marketKey_ == null) {
        MarketKey = new MarketKey();
      }
      MarketKey.MergeFrom(other.MarketKey);
    }
    // Scalars are copied only when non-zero, so merging cannot reset a field to zero. For example,
    // merging a message with StatusCode 0 keeps this message's StatusCode of 7.
    if (other.TimestampMillis != 0L) {
      TimestampMillis = other.TimestampMillis;
    }
    if (other.Status != 0) {
      Status = other.Status;
    }
    if (other.StatusCode != 0) {
      StatusCode = other.StatusCode;
    }
    // Suppose this holds IceEvaluatedPrices and other holds ValuationEngine. The ValuationEngine
    // getter returns null, a new instance is assigned, and the Ice payload is dropped. Only when
    // both sides hold the same alternative is the payload merged in place.
    switch (other.SourceCase) {
      case SourceOneofCase.ValuationEngine:
        if (ValuationEngine == null) {
          ValuationEngine = new ValuationEngineData();
        }
        ValuationEngine.MergeFrom(other.ValuationEngine);
        break;
      case SourceOneofCase.IceEvaluatedPrices:
        if (IceEvaluatedPrices == null) {
          IceEvaluatedPrices = new IceEvaluatedPricesData();
        }
        IceEvaluatedPrices.MergeFrom(other.IceEvaluatedPrices);
        break;
    }

    // UnknownFieldSet.MergeFrom returns the combined set, which must be stored back.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length-limited sub-message,
    // which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any tag not listed below, including a known field number arriving with a different
          // wire type, is kept as an unknown field rather than rejected.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          if (marketKey_ == null) {
            MarketKey = new MarketKey();
          }
          // ReadMessage merges into the existing MarketKey, so a field 1 that appears more than
          // once in the input accumulates rather than replaces.
          input.ReadMessage(MarketKey);
          break;
        }
        case 16: {
          TimestampMillis = input.ReadInt64();
          break;
        }
        case 24: {
          // The int is cast without a range check, so an unrecognised number is kept as an unnamed
          // PricingStatus value.
          Status = (PricingStatus) input.ReadEnum();
          break;
        }
        case 32: {
          StatusCode = input.ReadInt32();
          break;
        }
        case 114: {
          // Parses into a fresh object, seeded with the current payload only when the same
          // alternative is active. Two field 14 entries therefore merge, while an earlier field 15
          // is discarded when the assignment switches the case.
          ValuationEngineData subBuilder = new ValuationEngineData();
          if (sourceCase_ == SourceOneofCase.ValuationEngine) {
            subBuilder.MergeFrom(ValuationEngine);
          }
          input.ReadMessage(subBuilder);
          ValuationEngine = subBuilder;
          break;
        }
        case 122: {
          IceEvaluatedPricesData subBuilder = new IceEvaluatedPricesData();
          if (sourceCase_ == SourceOneofCase.IceEvaluatedPrices) {
            subBuilder.MergeFrom(IceEvaluatedPrices);
          }
          input.ReadMessage(subBuilder);
          IceEvaluatedPrices = subBuilder;
          break;
        }
      }
    }
  }
}

/// <summary>
/// Valuation-engine result holding an optional theoretical value, an underlying price and a Greeks
/// sub-message.
/// </summary>
public sealed class ValuationEngineData : pb::IMessage<ValuationEngineData>, pb::IMessage, global::System.IEquatable<ValuationEngineData>, pb::IDeepCloneable<ValuationEngineData> {
  private static readonly pb::MessageParser<ValuationEngineData> _parser = new pb::MessageParser<ValuationEngineData>(() => new ValuationEngineData());
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>Field number for the "theo" field.</summary>
  public const int TheoFieldNumber = 1;

  /// <summary>Field number for the "underlying_price" field.</summary>
  public const int UnderlyingPriceFieldNumber = 2;
  private DecimalValue underlyingPrice_;

  /// <summary>Field number for the "greeks" field.</summary>
  public const int GreeksFieldNumber = 3;
  private ValuationEngineGreeks greeks_;

  /// <summary>
  /// This oneof has a single member, so its case records whether Theo was set at all, even to an
  /// empty DecimalValue.
  /// </summary>
  private object maybeTheo_;
  /// <summary>Enum of possible cases for the "maybe_theo" oneof.</summary>
  public enum MaybeTheoOneofCase {
    None = 0,
    Theo = 1,
  }

  private MaybeTheoOneofCase maybeTheoCase_ = MaybeTheoOneofCase.None;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<ValuationEngineData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Second message type in the file descriptor's declared order.
    get { return MarketDataAnalyticsReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineData() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineData(ValuationEngineData other) : this() {
    // Deep copy, as in PricingData: each present sub-message is cloned.
    underlyingPrice_ = other.underlyingPrice_ != null ? other.underlyingPrice_.Clone() : null;
    greeks_ = other.greeks_ != null ? other.greeks_.Clone() : null;
    switch (other.MaybeTheoCase) {
      case MaybeTheoOneofCase.Theo:
        Theo = other.Theo.Clone();
        break;
    }

    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineData Clone() {
    return new ValuationEngineData(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DecimalValue Theo {
    get { return maybeTheoCase_ == MaybeTheoOneofCase.Theo ? (DecimalValue) maybeTheo_ : null; }
    set {
      maybeTheo_ = value;
      // Setting null clears the case, keeping MaybeTheoCase in step with whether Theo is present.
      maybeTheoCase_ = value == null ? MaybeTheoOneofCase.None : MaybeTheoOneofCase.Theo;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DecimalValue UnderlyingPrice {
    get { return underlyingPrice_; }
    set {
      underlyingPrice_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineGreeks Greeks {
    get { return greeks_; }
    set {
      greeks_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeTheoOneofCase MaybeTheoCase {
    get { return maybeTheoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeTheo() {
    maybeTheoCase_ = MaybeTheoOneofCase.None;
    maybeTheo_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as ValuationEngineData);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(ValuationEngineData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(Theo, other.Theo)) return false;
    if (!object.Equals(UnderlyingPrice, other.UnderlyingPrice)) return false;
    if (!object.Equals(Greeks, other.Greeks)) return false;
    if (MaybeTheoCase != other.MaybeTheoCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (maybeTheoCase_ == MaybeTheoOneofCase.Theo) hash ^= Theo.GetHashCode();
    if (underlyingPrice_ != null) hash ^= UnderlyingPrice.GetHashCode();
    if (greeks_ != null) hash ^= Greeks.GetHashCode();
    hash ^= (int) maybeTheoCase_;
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
    // Fields are written in field-number order: Theo with tag 10 (field 1), then tags 18 and 26
    // for fields 2 and 3, all length-delimited.
    if (maybeTheoCase_ == MaybeTheoOneofCase.Theo) {
      output.WriteRawTag(10);
      output.WriteMessage(Theo);
    }
    if (underlyingPrice_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(UnderlyingPrice);
    }
    if (greeks_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(Greeks);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    // Presence depends on the case, not the content, so an empty Theo still costs 1 tag byte plus
    // a 1-byte zero length, 2 bytes in all.
    if (maybeTheoCase_ == MaybeTheoOneofCase.Theo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Theo);
    }
    if (underlyingPrice_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnderlyingPrice);
    }
    if (greeks_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Greeks);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(ValuationEngineData other) {
    if (other == null) {
      return;
    }
    if (other.underlyingPrice_ != null) {
      if (underlyingPrice_ == null) {
        UnderlyingPrice = new DecimalValue();
      }
      UnderlyingPrice.MergeFrom(other.UnderlyingPrice);
    }
    if (other.greeks_ != null) {
      if (greeks_ == null) {
        Greeks = new ValuationEngineGreeks();
      }
      Greeks.MergeFrom(other.Greeks);
    }
    // With a single member there is no other alternative to drop. An unset Theo on this side is
    // created and then filled from the other's.
    switch (other.MaybeTheoCase) {
      case MaybeTheoOneofCase.Theo:
        if (Theo == null) {
          Theo = new DecimalValue();
        }
        Theo.MergeFrom(other.Theo);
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
          // Same fresh-object pattern as PricingData: an existing Theo is copied in first, so
          // repeated field 1 entries merge.
          DecimalValue subBuilder = new DecimalValue();
          if (maybeTheoCase_ == MaybeTheoOneofCase.Theo) {
            subBuilder.MergeFrom(Theo);
          }
          input.ReadMessage(subBuilder);
          Theo = subBuilder;
          break;
        }
        case 18: {
          // UnderlyingPrice and Greeks are read into existing instances, so repeated occurrences
          // merge rather than replace.
          if (underlyingPrice_ == null) {
            UnderlyingPrice = new DecimalValue();
          }
          input.ReadMessage(UnderlyingPrice);
          break;
        }
        case 26: {
          if (greeks_ == null) {
            Greeks = new ValuationEngineGreeks();
          }
          input.ReadMessage(Greeks);
          break;
        }
      }
    }
  }
}

#endregion

}
