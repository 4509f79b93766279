/*
 * Defines three message classes in the protobuf wire format: a settlement value with a timestamp
 * and flag, and sets of price and volume statistics, each built from DecimalValue sub-messages.
 * Each class follows the same cycle. The static parser builds an empty instance and fills it
 * through MergeFrom(CodedInputStream). WriteTo emits the set fields in field-number order, and
 * CalculateSize must count exactly the bytes WriteTo writes. Fields left at zero, false or null
 * are skipped on the wire, in hashing and in merging, so an unset value and a default value cannot
 * be told apart. Tags that match no case are kept in _unknownFields and written back unchanged.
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
  /// Market settlement value
  /// </summary>
  public sealed class MarketSettlement : pb::IMessage<MarketSettlement>
  {
    /// <summary>
    /// One parser instance is shared by all callers; its factory yields a blank message that
    /// parsing then fills through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<MarketSettlement> _parser = new pb::MessageParser<MarketSettlement>(() => new MarketSettlement());
    /// <summary>
    /// Holds wire data whose tags no case handles. It stays null until such a tag is read. WriteTo,
    /// CalculateSize, Equals and GetHashCode all include it, so a parse followed by a write keeps
    /// that data.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<MarketSettlement> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 in the schema file's message list ties this class to its descriptor, so the index
      // must follow the message's position in the schema.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketSettlement() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketSettlement(MarketSettlement other) : this() {
      // Scalars copy by value. The nested DecimalValue fields are cloned, so the copy can be
      // changed without touching the source.
      timestampMillis_ = other.timestampMillis_;
      official_ = other.official_;
      value_ = other.value_ != null ? other.value_.Clone() : null;
      previousValue_ = other.previousValue_ != null ? other.previousValue_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketSettlement Clone() {
      return new MarketSettlement(this);
    }

    /// <summary>Field number for the "timestampMillis" field.</summary>
    public const int TimestampMillisFieldNumber = 1;
    /// <summary>
    /// A scalar with no presence tracking: 0 counts as unset, is never written, and cannot be
    /// distinguished from a value that was never assigned.
    /// </summary>
    private long timestampMillis_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long TimestampMillis {
      get { return timestampMillis_; }
      set {
        timestampMillis_ = value;
      }
    }

    /// <summary>Field number for the "official" field.</summary>
    public const int OfficialFieldNumber = 2;
    private bool official_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Official {
      get { return official_; }
      set {
        official_ = value;
      }
    }

    /// <summary>Field number for the "value" field.</summary>
    public const int ValueFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue value_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Value {
      get { return value_; }
      set {
        // Assigning null removes the field, since WriteTo, CalculateSize and GetHashCode skip a
        // null value.
        value_ = value;
      }
    }

    /// <summary>Field number for the "previousValue" field.</summary>
    public const int PreviousValueFieldNumber = 4;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue previousValue_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue PreviousValue {
      get { return previousValue_; }
      set {
        previousValue_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as MarketSettlement);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(MarketSettlement other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Nested values are compared with object.Equals. Two nulls match, but a null never equals a
      // set value, even an empty DecimalValue.
      if (TimestampMillis != other.TimestampMillis) return false;
      if (Official != other.Official) return false;
      if (!object.Equals(Value, other.Value)) return false;
      if (!object.Equals(PreviousValue, other.PreviousValue)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-default field. Equal hashes cancel under XOR,
      // so equal Value and PreviousValue contents together leave the hash as if neither were set.
      int hash = 1;
      if (TimestampMillis != 0L) hash ^= TimestampMillis.GetHashCode();
      if (Official != false) hash ^= Official.GetHashCode();
      if (value_ != null) hash ^= Value.GetHashCode();
      if (previousValue_ != null) hash ^= PreviousValue.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON for logs and debugging; the output is not the binary form
      // written by WriteTo.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 8 is field 1 with the varint wire type (1 << 3 | 0), and tag 16 below is field 2 with
      // the same type. Writing fields in number order keeps the output canonical.
      if (TimestampMillis != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(TimestampMillis);
      }
      if (Official != false) {
        output.WriteRawTag(16);
        output.WriteBool(Official);
      }
      if (value_ != null) {
        // Tag 26 is field 3, length-delimited (3 << 3 | 2), and tag 34 below is field 4 of the
        // same type. WriteMessage writes the nested message's length before its bytes.
        output.WriteRawTag(26);
        output.WriteMessage(Value);
      }
      if (previousValue_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(PreviousValue);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (TimestampMillis != 0L) {
        // Each tag fits in one byte because the field numbers are below 16, hence the 1. For
        // example, a TimestampMillis of 1000 needs a two-byte varint, 3 bytes in all, while any
        // negative value takes the full 10 varint bytes plus the tag, 11 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(TimestampMillis);
      }
      if (Official != false) {
        // One tag byte plus one byte for the boolean varint; only true reaches this branch.
        size += 1 + 1;
      }
      if (value_ != null) {
        // ComputeMessageSize covers the nested length prefix and body. If WriteTo changes, this
        // sum must change with it, or the length prefixes written by enclosing messages will be
        // wrong.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Value);
      }
      if (previousValue_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PreviousValue);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(MarketSettlement other) {
      // A null source merges nothing and leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite. Merging a source whose TimestampMillis is 0
      // keeps the current timestamp, and a source Official of false never clears a true one here.
      if (other.TimestampMillis != 0L) {
        TimestampMillis = other.TimestampMillis;
      }
      if (other.Official != false) {
        Official = other.Official;
      }
      // Nested values are merged field by field into the existing object, which is created empty
      // first if absent, so this instance never holds a reference to the source's DecimalValue.
      if (other.value_ != null) {
        if (value_ == null) {
          Value = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Value.MergeFrom(other.Value);
      }
      if (other.previousValue_ != null) {
        if (previousValue_ == null) {
          PreviousValue = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        PreviousValue.MergeFrom(other.PreviousValue);
      }
      // Unknown fields from both sides are combined, so neither set is lost.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A field repeated on the
      // wire is read again, and the last scalar value wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case is stored rather than rejected. This includes a known field
            // number sent with another wire type, such as field 1 arriving as tag 10.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            TimestampMillis = input.ReadInt64();
            break;
          }
          case 16: {
            Official = input.ReadBool();
            break;
          }
          // A repeated occurrence of field 3 merges into the same DecimalValue instead of
          // replacing it, as the protobuf rules for embedded messages require.
          case 26: {
            if (value_ == null) {
              Value = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(Value);
            break;
          }
          case 34: {
            if (previousValue_ == null) {
              PreviousValue = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(PreviousValue);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Price statistics are calculated from the first and last trades occurring on the screen during a given period of time.
  /// </summary>
  public sealed class MarketPriceStatistics : pb::IMessage<MarketPriceStatistics>
  {
    /// <summary>
    /// Uses the same shared-parser and unknown-field pattern as MarketSettlement. This message has
    /// only DecimalValue fields, so null alone marks a field as absent.
    /// </summary>
    private static readonly pb::MessageParser<MarketPriceStatistics> _parser = new pb::MessageParser<MarketPriceStatistics>(() => new MarketPriceStatistics());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<MarketPriceStatistics> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 in the schema file's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketPriceStatistics() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketPriceStatistics(MarketPriceStatistics other) : this() {
      // Each of the three statistics is cloned deeply, so a clone and its source never share a
      // DecimalValue.
      high_ = other.high_ != null ? other.high_.Clone() : null;
      low_ = other.low_ != null ? other.low_.Clone() : null;
      wap_ = other.wap_ != null ? other.wap_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketPriceStatistics Clone() {
      return new MarketPriceStatistics(this);
    }

    /// <summary>Field number for the "high" field.</summary>
    public const int HighFieldNumber = 1;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue high_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue High {
      get { return high_; }
      set {
        high_ = value;
      }
    }

    /// <summary>Field number for the "low" field.</summary>
    public const int LowFieldNumber = 2;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue low_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Low {
      get { return low_; }
      set {
        low_ = value;
      }
    }

    /// <summary>Field number for the "wap" field.</summary>
    public const int WapFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue wap_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue Wap {
      get { return wap_; }
      set {
        wap_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as MarketPriceStatistics);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(MarketPriceStatistics other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The three statistics must match pairwise by value; a null High equals only another null
      // High.
      if (!object.Equals(High, other.High)) return false;
      if (!object.Equals(Low, other.Low)) return false;
      if (!object.Equals(Wap, other.Wap)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only non-null statistics enter the hash. If High and Low hold equal contents, their hashes
      // cancel under XOR.
      if (high_ != null) hash ^= High.GetHashCode();
      if (low_ != null) hash ^= Low.GetHashCode();
      if (wap_ != null) hash ^= Wap.GetHashCode();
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
      if (high_ != null) {
        // Tags 10, 18 and 26 are fields 1, 2 and 3 with the length-delimited wire type (n << 3 |
        // 2); each nested value is prefixed by its length.
        output.WriteRawTag(10);
        output.WriteMessage(High);
      }
      if (low_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Low);
      }
      if (wap_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Wap);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (high_ != null) {
        // Every field here is a nested message, so each present one costs a one-byte tag plus its
        // length prefix and body. An instance with all three null and no unknown fields has size 0
        // and writes nothing.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(High);
      }
      if (low_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Low);
      }
      if (wap_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Wap);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(MarketPriceStatistics other) {
      if (other == null) {
        return;
      }
      // Nested statistics merge into existing objects, so a null in the source never clears a
      // value already held here.
      if (other.high_ != null) {
        if (high_ == null) {
          High = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        High.MergeFrom(other.High);
      }
      if (other.low_ != null) {
        if (low_ == null) {
          Low = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Low.MergeFrom(other.Low);
      }
      if (other.wap_ != null) {
        if (wap_ == null) {
          Wap = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Wap.MergeFrom(other.Wap);
      }
      // Unknown fields from both sides are combined, so data with unhandled tags survives the
      // merge.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Parsing runs until the end of input. Fields may arrive in any order on the wire, and each
      // case fills its own target whatever the order.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Creating the DecimalValue on first sight lets ReadMessage fill it in place; a second
          // occurrence of the tag merges into the same instance.
          case 10: {
            if (high_ == null) {
              High = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(High);
            break;
          }
          case 18: {
            if (low_ == null) {
              Low = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(Low);
            break;
          }
          case 26: {
            if (wap_ == null) {
              Wap = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(Wap);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Volume statistics are calculated from volume-related data from the screen, OFF_EXCH and SYSPRICED markers.
  /// </summary>
  public sealed class MarketVolumeStatistics : pb::IMessage<MarketVolumeStatistics>
  {
    /// <summary>
    /// Has the same structure as MarketPriceStatistics, with three DecimalValue volume fields under
    /// tags 10, 18 and 26.
    /// </summary>
    private static readonly pb::MessageParser<MarketVolumeStatistics> _parser = new pb::MessageParser<MarketVolumeStatistics>(() => new MarketVolumeStatistics());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<MarketVolumeStatistics> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 in the schema file's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketVolumeStatistics() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketVolumeStatistics(MarketVolumeStatistics other) : this() {
      // Each volume is cloned deeply, so changing a copy's volumes does not affect the source.
      screenVolume_ = other.screenVolume_ != null ? other.screenVolume_.Clone() : null;
      offExchangeVolume_ = other.offExchangeVolume_ != null ? other.offExchangeVolume_.Clone() : null;
      systemPricedVolume_ = other.systemPricedVolume_ != null ? other.systemPricedVolume_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MarketVolumeStatistics Clone() {
      return new MarketVolumeStatistics(this);
    }

    /// <summary>Field number for the "screenVolume" field.</summary>
    public const int ScreenVolumeFieldNumber = 1;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue screenVolume_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue ScreenVolume {
      get { return screenVolume_; }
      set {
        screenVolume_ = value;
      }
    }

    /// <summary>Field number for the "offExchangeVolume" field.</summary>
    public const int OffExchangeVolumeFieldNumber = 2;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue offExchangeVolume_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue OffExchangeVolume {
      get { return offExchangeVolume_; }
      set {
        offExchangeVolume_ = value;
      }
    }

    /// <summary>Field number for the "systemPricedVolume" field.</summary>
    public const int SystemPricedVolumeFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.DecimalValue systemPricedVolume_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.DecimalValue SystemPricedVolume {
      get { return systemPricedVolume_; }
      set {
        // Assigning null removes the volume from the wire, the hash and equality checks.
        systemPricedVolume_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as MarketVolumeStatistics);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(MarketVolumeStatistics other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Null and an empty DecimalValue differ here, so a message that only allocated an empty
      // volume does not equal one that never set it, although both may carry no numeric content.
      if (!object.Equals(ScreenVolume, other.ScreenVolume)) return false;
      if (!object.Equals(OffExchangeVolume, other.OffExchangeVolume)) return false;
      if (!object.Equals(SystemPricedVolume, other.SystemPricedVolume)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only non-null volumes are XORed into the hash, starting from 1; an instance with no fields
      // set hashes to 1.
      if (screenVolume_ != null) hash ^= ScreenVolume.GetHashCode();
      if (offExchangeVolume_ != null) hash ^= OffExchangeVolume.GetHashCode();
      if (systemPricedVolume_ != null) hash ^= SystemPricedVolume.GetHashCode();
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
      // Each present volume is written as its tag, then its length, then its body, in field-number
      // order; unknown fields follow last.
      if (screenVolume_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(ScreenVolume);
      }
      if (offExchangeVolume_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(OffExchangeVolume);
      }
      if (systemPricedVolume_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(SystemPricedVolume);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // For example, a ScreenVolume whose body is 5 bytes adds 1 tag byte, 1 length byte and 5
      // body bytes, 7 in all.
      if (screenVolume_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ScreenVolume);
      }
      if (offExchangeVolume_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OffExchangeVolume);
      }
      if (systemPricedVolume_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SystemPricedVolume);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(MarketVolumeStatistics other) {
      if (other == null) {
        return;
      }
      // Merging combines volumes field by field into existing values, creating them empty when
      // absent; a null in the source leaves the current volume as it is.
      if (other.screenVolume_ != null) {
        if (screenVolume_ == null) {
          ScreenVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        ScreenVolume.MergeFrom(other.ScreenVolume);
      }
      if (other.offExchangeVolume_ != null) {
        if (offExchangeVolume_ == null) {
          OffExchangeVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        OffExchangeVolume.MergeFrom(other.OffExchangeVolume);
      }
      if (other.systemPricedVolume_ != null) {
        if (systemPricedVolume_ == null) {
          SystemPricedVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        SystemPricedVolume.MergeFrom(other.SystemPricedVolume);
      }
      // Unknown fields from both sides are combined, so neither set is dropped by the merge.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads tags until ReadTag returns 0 at the end of input; an unhandled tag goes to
      // _unknownFields through the default case.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // If ScreenVolume is already set, for example after an earlier MergeFrom, the wire data
          // merges into it instead of starting a fresh value.
          case 10: {
            if (screenVolume_ == null) {
              ScreenVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(ScreenVolume);
            break;
          }
          case 18: {
            if (offExchangeVolume_ == null) {
              OffExchangeVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(OffExchangeVolume);
            break;
          }
          // The same create-then-fill step as the other volume fields; a second tag 26 merges into
          // the existing SystemPricedVolume.
          case 26: {
            if (systemPricedVolume_ == null) {
              SystemPricedVolume = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
            }
            input.ReadMessage(SystemPricedVolume);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
