/*
 * Defines three protobuf message types with their wire-format reading, writing, sizing, merging,
 * equality and copying. PnlValuationMatrix holds a millisecond timestamp, repeated
 * PnlValuationMatrixCell entries, one optional PnlFutureValuatedValues for the instrument, a
 * repeated list of PnlFutureValuatedValues for underlyings, and optional TerminalPayoffParameters.
 * PnlFutureValuatedValues holds an int32 market id plus optional price and volatility DecimalValue
 * submessages, and PnlValuationMatrixHeader holds two repeated DecimalValue lists. In each class,
 * MergeFrom(CodedInputStream) dispatches on raw tags, WriteTo emits fields in field-number order,
 * and CalculateSize must add up exactly what WriteTo writes. Unrecognised tags are kept in
 * _unknownFields and written back out, so data from a newer schema survives a parse-and-write
 * round trip.
 */
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Com.Vellanex.Welsalio.Proto {
  #region Messages
  /// <summary>
  /// Instances are mutable and have no internal locking, so sharing one across threads while it is
  /// being merged or modified needs outside synchronisation.
  /// </summary>
  public sealed class PnlValuationMatrix : pb::IMessage<PnlValuationMatrix> {
    /// <summary>
    /// The factory returns an empty instance, and the parser then fills it through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<PnlValuationMatrix> _parser = new pb::MessageParser<PnlValuationMatrix>(() => new PnlValuationMatrix());
    /// <summary>
    /// Stays null until an unknown tag is read or merged in, which is why every method that uses it
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<PnlValuationMatrix> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position 12 in the reflection descriptor's message list, so it depends on the order in
      // which messages are declared in the schema.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataAnalyticsReflection.Descriptor.MessageTypes[12]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PnlValuationMatrix() {
    }

    /// <summary>
    /// Takes a deep copy: repeated fields and submessages are cloned, so changing the copy never
    /// touches the original, while a null submessage stays null.
    /// </summary>
    public PnlValuationMatrix(PnlValuationMatrix other) : this() {
      valuationDateInEpochMillis_ = other.valuationDateInEpochMillis_;
      cells_ = other.cells_.Clone();
      instrumentValues_ = other.instrumentValues_ != null ? other.instrumentValues_.Clone() : null;
      underlyingValues_ = other.underlyingValues_.Clone();
      terminalPayoffParameters_ = other.terminalPayoffParameters_ != null ? other.terminalPayoffParameters_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PnlValuationMatrix Clone() {
      return new PnlValuationMatrix(this);
    }

    /// <summary>Field number for the "valuationDateInEpochMillis" field.</summary>
    public const int ValuationDateInEpochMillisFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default and counts as unset, so a value of 0 is never written and reads
    /// back as 0 anyway.
    /// </summary>
    private long valuationDateInEpochMillis_;

    public long ValuationDateInEpochMillis {
      get { return valuationDateInEpochMillis_; }
      set {
        valuationDateInEpochMillis_ = value;
      }
    }

    /// <summary>Field number for the "cells" field.</summary>
    public const int CellsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2, field 2 with the length-delimited wire type, so each cell is
    /// written as its own length-prefixed record.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell> _repeated_cells_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell.Parser);
    /// <summary>
    /// Read-only and never null. An empty list writes nothing, and callers change it through the
    /// collection returned by Cells.
    /// </summary>
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell> cells_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell>();

    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell> Cells {
      get { return cells_; }
    }

    /// <summary>Field number for the "instrumentValues" field.</summary>
    public const int InstrumentValuesFieldNumber = 3;
    /// <summary>
    /// Null means the field is absent. The parser or MergeFrom creates it the first time field 3
    /// arrives.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues instrumentValues_;

    public global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues InstrumentValues {
      get { return instrumentValues_; }
      set {
        instrumentValues_ = value;
      }
    }

    /// <summary>Field number for the "underlyingValues" field.</summary>
    public const int UnderlyingValuesFieldNumber = 4;
    /// <summary>
    /// Tag 34 is (4 &lt;&lt; 3) | 2, field 4 as a length-delimited message.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues> _repeated_underlyingValues_codec
        = pb::FieldCodec.ForMessage(34, global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues> underlyingValues_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues>();

    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues> UnderlyingValues {
      get { return underlyingValues_; }
    }

    /// <summary>Field number for the "terminalPayoffParameters" field.</summary>
    public const int TerminalPayoffParametersFieldNumber = 5;
    /// <summary>
    /// Null means absent; it is written under tag 42, which is (5 &lt;&lt; 3) | 2.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters terminalPayoffParameters_;

    public global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters TerminalPayoffParameters {
      get { return terminalPayoffParameters_; }
      set {
        terminalPayoffParameters_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PnlValuationMatrix);
    }

    /// <summary>
    /// Compares field by field, and repeated fields compare element by element in order. A null
    /// submessage is not equal to an empty one, because object.Equals treats null and a non-null
    /// instance as different.
    /// </summary>
    public bool Equals(PnlValuationMatrix other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ValuationDateInEpochMillis != other.ValuationDateInEpochMillis) return false;
      if(!cells_.Equals(other.cells_)) return false;
      if (!object.Equals(InstrumentValues, other.InstrumentValues)) return false;
      if(!underlyingValues_.Equals(other.underlyingValues_)) return false;
      if (!object.Equals(TerminalPayoffParameters, other.TerminalPayoffParameters)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs the field hashes. Zero and null fields are skipped, so this stays consistent with
    /// Equals, but because XOR is commutative, swapped values in different fields can collide.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (ValuationDateInEpochMillis != 0L) hash ^= ValuationDateInEpochMillis.GetHashCode();
      hash ^= cells_.GetHashCode();
      if (instrumentValues_ != null) hash ^= InstrumentValues.GetHashCode();
      hash ^= underlyingValues_.GetHashCode();
      if (terminalPayoffParameters_ != null) hash ^= TerminalPayoffParameters.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      // Gives JSON diagnostic text for logging only, not a serialised form to parse back.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order and appends unknown fields last. Tag 8 is (1
    /// &lt;&lt; 3) | 0, field 1 as a varint.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (ValuationDateInEpochMillis != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(ValuationDateInEpochMillis);
      }
      // Writes one tag-plus-length record per cell and nothing when the list is empty.
      cells_.WriteTo(output, _repeated_cells_codec);
      if (instrumentValues_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(InstrumentValues);
      }
      underlyingValues_.WriteTo(output, _repeated_underlyingValues_codec);
      if (terminalPayoffParameters_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(TerminalPayoffParameters);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Must match WriteTo byte for byte, because the length prefix of an enclosing message comes
    /// from this value. Each tag costs one byte since every field number here is below 16; for
    /// example, a timestamp of 1 adds 1 + 1 = 2 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ValuationDateInEpochMillis != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ValuationDateInEpochMillis);
      }
      size += cells_.CalculateSize(_repeated_cells_codec);
      if (instrumentValues_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(InstrumentValues);
      }
      size += underlyingValues_.CalculateSize(_repeated_underlyingValues_codec);
      if (terminalPayoffParameters_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TerminalPayoffParameters);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Non-zero scalars overwrite, repeated lists append, and submessages merge recursively. For
    /// example, merging 3 cells into a matrix holding 2 leaves 5 cells, and a zero timestamp in
    /// other keeps this one's value.
    /// </summary>
    public void MergeFrom(PnlValuationMatrix other) {
      if (other == null) {
        return;
      }
      if (other.ValuationDateInEpochMillis != 0L) {
        ValuationDateInEpochMillis = other.ValuationDateInEpochMillis;
      }
      cells_.Add(other.cells_);
      if (other.instrumentValues_ != null) {
        // Creates a fresh submessage and merges into it rather than assigning other's instance, so
        // the two messages never share a mutable object.
        if (instrumentValues_ == null) {
          InstrumentValues = new global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues();
        }
        InstrumentValues.MergeFrom(other.InstrumentValues);
      }
      underlyingValues_.Add(other.underlyingValues_);
      if (other.terminalPayoffParameters_ != null) {
        if (terminalPayoffParameters_ == null) {
          TerminalPayoffParameters = new global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters();
        }
        TerminalPayoffParameters.MergeFrom(other.TerminalPayoffParameters);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads until ReadTag returns 0 at the end of input. Known tags must match the exact wire
    /// type, and any other tag, including a known field sent with a different wire type, goes to
    /// _unknownFields.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // If field 1 appears more than once, the last value wins.
          case 8: {
            ValuationDateInEpochMillis = input.ReadInt64();
            break;
          }
          case 18: {
            // Appends one element for each occurrence of tag 18, so cells keep the order they
            // arrived in on the wire.
            cells_.AddEntriesFrom(input, _repeated_cells_codec);
            break;
          }
          case 26: {
            // An existing submessage is merged into rather than replaced, so two occurrences of
            // field 3 combine their contents.
            if (instrumentValues_ == null) {
              InstrumentValues = new global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues();
            }
            input.ReadMessage(InstrumentValues);
            break;
          }
          case 34: {
            // Appends to any underlying values already present, so parsing into a non-empty
            // instance adds to the list instead of replacing it.
            underlyingValues_.AddEntriesFrom(input, _repeated_underlyingValues_codec);
            break;
          }
          case 42: {
            // As with field 3, repeated occurrences of field 5 merge into a single
            // TerminalPayoffParameters.
            if (terminalPayoffParameters_ == null) {
              TerminalPayoffParameters = new global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters();
            }
            input.ReadMessage(TerminalPayoffParameters);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Pairs an int32 market id with optional price and volatility values, and it is used both singly
  /// and in a list by PnlValuationMatrix.
  /// </summary>
  public sealed class PnlFutureValuatedValues : pb::IMessage<PnlFutureValuatedValues> {
    private static readonly pb::MessageParser<PnlFutureValuatedValues> _parser = new pb::MessageParser<PnlFutureValuatedValues>(() => new PnlFutureValuatedValues());
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<PnlFutureValuatedValues> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position 13 in the same descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataAnalyticsReflection.Descriptor.MessageTypes[13]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PnlFutureValuatedValues() {
    }

    /// <summary>
    /// Price and Volatility are cloned rather than shared, so the copy can be changed on its own.
    /// </summary>
    public PnlFutureValuatedValues(PnlFutureValuatedValues other) : this() {
      futureMarketId_ = other.futureMarketId_;
      price_ = other.price_ != null ? other.price_.Clone() : null;
      volatility_ = other.volatility_ != null ? other.volatility_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PnlFutureValuatedValues Clone() {
      return new PnlFutureValuatedValues(this);
    }

    /// <summary>Field number for the "futureMarketId" field.</summary>
    public const int FutureMarketIdFieldNumber = 1;
    /// <summary>
    /// A negative id is valid but is written as a ten-byte varint, because int32 values are
    /// sign-extended to 64 bits on the wire.
    /// </summary>
    private int futureMarketId_;

    public int FutureMarketId {
      get { return futureMarketId_; }
      set {
        futureMarketId_ = value;
      }
    }

    /// <summary>Field number for the "price" field.</summary>
    public const int PriceFieldNumber = 2;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue price_;

    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Price {
      get { return price_; }
      set {
        price_ = value;
      }
    }

    /// <summary>Field number for the "volatility" field.</summary>
    public const int VolatilityFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue volatility_;

    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Volatility {
      get { return volatility_; }
      set {
        volatility_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PnlFutureValuatedValues);
    }

    /// <summary>
    /// A null Price is not equal to an empty DecimalValue, so a parsed message that carried an
    /// empty price differs from one that omitted it.
    /// </summary>
    public bool Equals(PnlFutureValuatedValues other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (FutureMarketId != other.FutureMarketId) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (!object.Equals(Volatility, other.Volatility)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Only non-default fields feed the XOR, which keeps equal messages hashing equally.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (FutureMarketId != 0) hash ^= FutureMarketId.GetHashCode();
      if (price_ != null) hash ^= Price.GetHashCode();
      if (volatility_ != null) hash ^= Volatility.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Price uses tag 18 and Volatility tag 26, so both are length-delimited submessages.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (FutureMarketId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(FutureMarketId);
      }
      if (price_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Price);
      }
      if (volatility_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Volatility);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Mirrors WriteTo: each present field costs one tag byte plus its encoded size, and a message
    /// field adds a length prefix inside ComputeMessageSize.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (FutureMarketId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(FutureMarketId);
      }
      if (price_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Price);
      }
      if (volatility_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Volatility);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A zero id in other never clears this one's id, and present Price and Volatility values are
    /// merged field by field into this instance's own copies.
    /// </summary>
    public void MergeFrom(PnlFutureValuatedValues other) {
      if (other == null) {
        return;
      }
      if (other.FutureMarketId != 0) {
        FutureMarketId = other.FutureMarketId;
      }
      if (other.price_ != null) {
        if (price_ == null) {
          Price = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Price.MergeFrom(other.Price);
      }
      if (other.volatility_ != null) {
        if (volatility_ == null) {
          Volatility = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Volatility.MergeFrom(other.Volatility);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Follows the same tag-dispatch loop as PnlValuationMatrix, with tags 8, 18 and 26 for the
    /// three fields.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            FutureMarketId = input.ReadInt32();
            break;
          }
          case 18: {
            // Merges repeated price records into one DecimalValue instead of keeping only the last
            // one.
            if (price_ == null) {
              Price = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(Price);
            break;
          }
          case 26: {
            if (volatility_ == null) {
              Volatility = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(Volatility);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds two separate repeated DecimalValue lists and no scalars, so an empty header serialises
  /// to zero bytes.
  /// </summary>
  public sealed class PnlValuationMatrixHeader : pb::IMessage<PnlValuationMatrixHeader> {
    private static readonly pb::MessageParser<PnlValuationMatrixHeader> _parser = new pb::MessageParser<PnlValuationMatrixHeader>(() => new PnlValuationMatrixHeader());
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<PnlValuationMatrixHeader> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position 14 in the descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataAnalyticsReflection.Descriptor.MessageTypes[14]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PnlValuationMatrixHeader() {
    }

    /// <summary>
    /// Both lists are cloned, so the copy and the original can be changed independently.
    /// </summary>
    public PnlValuationMatrixHeader(PnlValuationMatrixHeader other) : this() {
      futurePriceHeaders_ = other.futurePriceHeaders_.Clone();
      paramVolHeaders_ = other.paramVolHeaders_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PnlValuationMatrixHeader Clone() {
      return new PnlValuationMatrixHeader(this);
    }

    /// <summary>Field number for the "futurePriceHeaders" field.</summary>
    public const int FuturePriceHeadersFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, field 1 as a length-delimited message, and each DecimalValue
    /// becomes its own record.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.DecimalValue> _repeated_futurePriceHeaders_codec
        = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.DecimalValue.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue> futurePriceHeaders_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue>();

    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue> FuturePriceHeaders {
      get { return futurePriceHeaders_; }
    }

    /// <summary>Field number for the "paramVolHeaders" field.</summary>
    public const int ParamVolHeadersFieldNumber = 2;
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2 for the second list.
    /// </summary>
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.DecimalValue> _repeated_paramVolHeaders_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.DecimalValue.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue> paramVolHeaders_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue>();

    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.DecimalValue> ParamVolHeaders {
      get { return paramVolHeaders_; }
    }

    public override bool Equals(object other) {
      return Equals(other as PnlValuationMatrixHeader);
    }

    /// <summary>
    /// Lists must match in both length and order, so the same values in a different order compare
    /// unequal.
    /// </summary>
    public bool Equals(PnlValuationMatrixHeader other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!futurePriceHeaders_.Equals(other.futurePriceHeaders_)) return false;
      if(!paramVolHeaders_.Equals(other.paramVolHeaders_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Repeated fields always contribute to the hash, even when empty, because an empty list has
      // a fixed hash.
      hash ^= futurePriceHeaders_.GetHashCode();
      hash ^= paramVolHeaders_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes all of the first list, then all of the second, and then unknown fields, so the
    /// entries of the two lists are never interleaved on the wire.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      futurePriceHeaders_.WriteTo(output, _repeated_futurePriceHeaders_codec);
      paramVolHeaders_.WriteTo(output, _repeated_paramVolHeaders_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += futurePriceHeaders_.CalculateSize(_repeated_futurePriceHeaders_codec);
      size += paramVolHeaders_.CalculateSize(_repeated_paramVolHeaders_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Appends other's entries after the existing ones in each list, so merging the same header
    /// twice duplicates every entry.
    /// </summary>
    public void MergeFrom(PnlValuationMatrixHeader other) {
      if (other == null) {
        return;
      }
      futurePriceHeaders_.Add(other.futurePriceHeaders_);
      paramVolHeaders_.Add(other.paramVolHeaders_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Each occurrence of tag 10 or 18 appends one entry to its list, so entries interleaved on the
    /// wire still sort into the right list in their arrival order.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            futurePriceHeaders_.AddEntriesFrom(input, _repeated_futurePriceHeaders_codec);
            break;
          }
          case 18: {
            paramVolHeaders_.AddEntriesFrom(input, _repeated_paramVolHeaders_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
