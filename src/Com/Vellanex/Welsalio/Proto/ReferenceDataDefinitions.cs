/*
 * Defines three protobuf message classes for product reference data: per-product decimal-place
 * settings with a nested strike configuration, broader product metadata that nests units, flags
 * and trading hours, and a start/end trading-hours window. Each class keeps its fields in private
 * members and exposes them through properties. WriteTo and CalculateSize walk the same fields in
 * the same order and skip default values, so the size computed matches the bytes written.
 * MergeFrom(CodedInputStream) decodes by switching on wire tags, and MergeFrom(other) overlays
 * only non-default values. Tags that are not recognised are kept in _unknownFields, so they
 * survive a read, copy and rewrite.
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
/// Gets the following information about a product by product ID.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ProductOptionInfo : pb::IMessage<ProductOptionInfo> {
  /// <summary>
  /// One shared parser per class; its factory builds a fresh empty instance for each parse, so
  /// parsed messages never share state.
  /// </summary>
  private static readonly pb::MessageParser<ProductOptionInfo> _parser = new pb::MessageParser<ProductOptionInfo>(() => new ProductOptionInfo());
  /// <summary>
  /// Holds fields read from the wire whose tags no case recognises; stays null until the first such
  /// field arrives, and every null check below relies on that.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<ProductOptionInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 4 in the file descriptor's message list; reflection and JSON formatting resolve this
    // class's fields through it.
    get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor.MessageTypes[4]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductOptionInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductOptionInfo(ProductOptionInfo other) : this() {
    // Scalars are copied by value, and the nested StrikeConfig is cloned rather than shared, so
    // changing the copy's nested message leaves the source untouched.
    orderDecimals_ = other.orderDecimals_;
    dealDecimals_ = other.dealDecimals_;
    settlementDecimals_ = other.settlementDecimals_;
    strikeDecimals_ = other.strikeDecimals_;
    // A null StrikeConfig stays null, so an absent nested message is not turned into an empty one
    // by copying.
    strikeConfig_ = other.strikeConfig_ != null ? other.strikeConfig_.Clone() : null;
    quantityDecimals_ = other.quantityDecimals_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductOptionInfo Clone() {
    // Deep copy through the copy constructor, including unknown fields.
    return new ProductOptionInfo(this);
  }

  /// <summary>Field number for the "orderDecimals" field.</summary>
  public const int OrderDecimalsFieldNumber = 1;
  /// <summary>
  /// Zero is both the default and the "not set" state: WriteTo omits a zero, so after a round trip
  /// you cannot tell a stored 0 from a field that was never set.
  /// </summary>
  private int orderDecimals_;
  /// <summary>
  /// The number of allowable decimal places permitted on the display price.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int OrderDecimals {
    get { return orderDecimals_; }
    set {
      orderDecimals_ = value;
    }
  }

  /// <summary>Field number for the "dealDecimals" field.</summary>
  public const int DealDecimalsFieldNumber = 2;
  private int dealDecimals_;
  /// <summary>
  /// The number of allowable decimal places permitted on the deal price.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int DealDecimals {
    get { return dealDecimals_; }
    set {
      dealDecimals_ = value;
    }
  }

  /// <summary>Field number for the "settlementDecimals" field.</summary>
  public const int SettlementDecimalsFieldNumber = 3;
  private int settlementDecimals_;
  /// <summary>
  /// The number of allowable decimal places permitted on the settlement
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SettlementDecimals {
    get { return settlementDecimals_; }
    set {
      settlementDecimals_ = value;
    }
  }

  /// <summary>Field number for the "strikeDecimals" field.</summary>
  public const int StrikeDecimalsFieldNumber = 4;
  private int strikeDecimals_;
  /// <summary>
  /// The number of allowable strike price increment decimal places permitted on
  /// the strikes
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int StrikeDecimals {
    get { return strikeDecimals_; }
    set {
      strikeDecimals_ = value;
    }
  }

  /// <summary>Field number for the "strikeConfig" field.</summary>
  public const int StrikeConfigFieldNumber = 5;
  /// <summary>
  /// Null means absent; the nested message is created lazily by MergeFrom when data for field 5
  /// arrives.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.DecimalConfig strikeConfig_;
  /// <summary>
  /// The configuration of strike prices configured for this product. Allows you
  /// to determine the appropriate number of decimal places to display, and the
  /// min/max values per strike price increment specified. It also allows you to
  /// lookup the appropriate strike price increment to apply to a given strike
  /// price.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalConfig StrikeConfig {
    get { return strikeConfig_; }
    set {
      strikeConfig_ = value;
    }
  }

  /// <summary>Field number for the "quantityDecimals" field.</summary>
  public const int QuantityDecimalsFieldNumber = 6;
  private int quantityDecimals_;
  /// <summary>
  /// The number of allowable decimal places permitted on quantity
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int QuantityDecimals {
    get { return quantityDecimals_; }
    set {
      quantityDecimals_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The 'as' cast yields null for any other type, which the typed overload then treats as not
    // equal.
    return Equals(other as ProductOptionInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(ProductOptionInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // Same instance short-circuits before the per-field comparison.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares every field, including unknown fields, so two messages that differ only in
    // unrecognised wire data are not equal.
    if (OrderDecimals != other.OrderDecimals) return false;
    if (DealDecimals != other.DealDecimals) return false;
    if (SettlementDecimals != other.SettlementDecimals) return false;
    if (StrikeDecimals != other.StrikeDecimals) return false;
    // object.Equals returns true when both are null, false when only one is, and otherwise defers
    // to DecimalConfig's own Equals.
    if (!object.Equals(StrikeConfig, other.StrikeConfig)) return false;
    if (QuantityDecimals != other.QuantityDecimals) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts from 1 and XORs in each non-default field; skipping defaults keeps the hash
    // consistent with Equals, where an unset field and a zero field compare equal.
    int hash = 1;
    if (OrderDecimals != 0) hash ^= OrderDecimals.GetHashCode();
    if (DealDecimals != 0) hash ^= DealDecimals.GetHashCode();
    if (SettlementDecimals != 0) hash ^= SettlementDecimals.GetHashCode();
    if (StrikeDecimals != 0) hash ^= StrikeDecimals.GetHashCode();
    if (strikeConfig_ != null) hash ^= StrikeConfig.GetHashCode();
    if (QuantityDecimals != 0) hash ^= QuantityDecimals.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as diagnostic JSON; the DebuggerDisplay attribute shows this string in
    // the debugger.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Each tag is (field number << 3) | wire type; for OrderDecimals, field 1 with varint type 0
    // gives 8.
    if (OrderDecimals != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(OrderDecimals);
    }
    if (DealDecimals != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(DealDecimals);
    }
    if (SettlementDecimals != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(SettlementDecimals);
    }
    if (StrikeDecimals != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(StrikeDecimals);
    }
    if (strikeConfig_ != null) {
      // Tag 42 is field 5 with length-delimited type 2: (5 << 3) | 2; WriteMessage writes the
      // nested size first, then its bytes.
      output.WriteRawTag(42);
      output.WriteMessage(StrikeConfig);
    }
    if (QuantityDecimals != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(QuantityDecimals);
    }
    // Unknown fields are appended after the known ones, so they are re-emitted unchanged on
    // output.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must account for exactly what WriteTo emits; callers use it to size buffers and length
    // prefixes for nested messages.
    int size = 0;
    if (OrderDecimals != 0) {
      // One byte for the tag plus the varint value: OrderDecimals = 2 gives 1 + 1 = 2 bytes; a
      // negative int32 takes 10 value bytes because it is sign-extended to 64 bits.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(OrderDecimals);
    }
    if (DealDecimals != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(DealDecimals);
    }
    if (SettlementDecimals != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SettlementDecimals);
    }
    if (StrikeDecimals != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StrikeDecimals);
    }
    if (strikeConfig_ != null) {
      // ComputeMessageSize already includes the length prefix: a 5-byte StrikeConfig adds 1 tag +
      // 1 length + 5 = 7 bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(StrikeConfig);
    }
    if (QuantityDecimals != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(QuantityDecimals);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(ProductOptionInfo other) {
    // A null source is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // Only non-zero values overwrite, so MergeFrom can never reset a field back to zero; assign
    // the property directly for that.
    if (other.OrderDecimals != 0) {
      OrderDecimals = other.OrderDecimals;
    }
    if (other.DealDecimals != 0) {
      DealDecimals = other.DealDecimals;
    }
    if (other.SettlementDecimals != 0) {
      SettlementDecimals = other.SettlementDecimals;
    }
    if (other.StrikeDecimals != 0) {
      StrikeDecimals = other.StrikeDecimals;
    }
    // Nested messages are merged field by field into the existing instance instead of replaced,
    // creating an empty target first when this side has none.
    if (other.strikeConfig_ != null) {
      if (strikeConfig_ == null) {
        strikeConfig_ = new global::Com.Vellanex.Welsalio.Proto.DecimalConfig();
      }
      StrikeConfig.MergeFrom(other.StrikeConfig);
    }
    if (other.QuantityDecimals != 0) {
      QuantityDecimals = other.QuantityDecimals;
    }
    // Unknown fields from both sides are combined, not replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length-limited nested message,
    // which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any unrecognised tag, including a known field number with an unexpected wire type, is
          // stored instead of dropped or rejected.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // Each case tag matches the one WriteTo emits; a later occurrence of the same scalar
        // overwrites an earlier one.
        case 8: {
          OrderDecimals = input.ReadInt32();
          break;
        }
        case 16: {
          DealDecimals = input.ReadInt32();
          break;
        }
        case 24: {
          SettlementDecimals = input.ReadInt32();
          break;
        }
        case 32: {
          StrikeDecimals = input.ReadInt32();
          break;
        }
        // Reusing an existing strikeConfig_ means repeated occurrences of field 5 merge into one
        // nested message, following protobuf's rule for singular embedded messages.
        case 42: {
          if (strikeConfig_ == null) {
            strikeConfig_ = new global::Com.Vellanex.Welsalio.Proto.DecimalConfig();
          }
          input.ReadMessage(strikeConfig_);
          break;
        }
        case 48: {
          QuantityDecimals = input.ReadInt32();
          break;
        }
      }
    }
  }
}

/// <summary>
/// The product metadata, which gives a broad spectrum of information about the
/// product.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ProductMetadata : pb::IMessage<ProductMetadata> {
  /// <summary>
  /// Same per-class parser pattern as above, producing empty ProductMetadata instances.
  /// </summary>
  private static readonly pb::MessageParser<ProductMetadata> _parser = new pb::MessageParser<ProductMetadata>(() => new ProductMetadata());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<ProductMetadata> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor.MessageTypes[5]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductMetadata() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductMetadata(ProductMetadata other) : this() {
    productId_ = other.productId_;
    // The repeated field is cloned into a new list, so adding to the copy's TradeTypes does not
    // affect the source.
    tradeTypes_ = other.tradeTypes_.Clone();
    settlementType_ = other.settlementType_;
    optionStyle_ = other.optionStyle_;
    // Each of the three nested messages is deep-cloned when present and left null when absent.
    units_ = other.units_ != null ? other.units_.Clone() : null;
    flags_ = other.flags_ != null ? other.flags_.Clone() : null;
    hours_ = other.hours_ != null ? other.hours_.Clone() : null;
    productDescription_ = other.productDescription_;
    idsDesktopSymbol_ = other.idsDesktopSymbol_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ProductMetadata Clone() {
    return new ProductMetadata(this);
  }

  /// <summary>Field number for the "productId" field.</summary>
  public const int ProductIdFieldNumber = 1;
  private int productId_;
  /// <summary>
  /// product ID
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ProductId {
    get { return productId_; }
    set {
      productId_ = value;
    }
  }

  /// <summary>Field number for the "tradeTypes" field.</summary>
  public const int TradeTypesFieldNumber = 2;
  /// <summary>
  /// Codec for field 2 strings; 18 is (2 &lt;&lt; 3) | 2, the length-delimited tag written before
  /// every element.
  /// </summary>
  private static readonly pb::FieldCodec<string> _repeated_tradeTypes_codec
      = pb::FieldCodec.ForString(18);
  /// <summary>
  /// Readonly and never null: callers change contents through the returned list (Add, Clear) rather
  /// than replacing it, and an empty list means nothing is written.
  /// </summary>
  private readonly pbc::RepeatedField<string> tradeTypes_ = new pbc::RepeatedField<string>();
  /// <summary>
  /// trade types
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<string> TradeTypes {
    get { return tradeTypes_; }
  }

  /// <summary>Field number for the "settlementType" field.</summary>
  public const int SettlementTypeFieldNumber = 3;
  /// <summary>
  /// Unknown is the enum's default and plays the "not set" role that zero plays for integers:
  /// WriteTo, MergeFrom and GetHashCode all skip it.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.SettlementType settlementType_ = global::Com.Vellanex.Welsalio.Proto.SettlementType.Unknown;
  /// <summary>
  /// settlement type
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.SettlementType SettlementType {
    get { return settlementType_; }
    set {
      settlementType_ = value;
    }
  }

  /// <summary>Field number for the "optionStyle" field.</summary>
  public const int OptionStyleFieldNumber = 4;
  private global::Com.Vellanex.Welsalio.Proto.OptionStyle optionStyle_ = global::Com.Vellanex.Welsalio.Proto.OptionStyle.Unknown;
  /// <summary>
  /// option style
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.OptionStyle OptionStyle {
    get { return optionStyle_; }
    set {
      optionStyle_ = value;
    }
  }

  /// <summary>Field number for the "units" field.</summary>
  public const int UnitsFieldNumber = 5;
  private global::Com.Vellanex.Welsalio.Proto.ProductUnits units_;
  /// <summary>
  /// the product units
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.ProductUnits Units {
    get { return units_; }
    set {
      units_ = value;
    }
  }

  /// <summary>Field number for the "flags" field.</summary>
  public const int FlagsFieldNumber = 6;
  private global::Com.Vellanex.Welsalio.Proto.ProductFlags flags_;
  /// <summary>
  /// the product flags
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.ProductFlags Flags {
    get { return flags_; }
    set {
      flags_ = value;
    }
  }

  /// <summary>Field number for the "hours" field.</summary>
  public const int HoursFieldNumber = 7;
  private global::Com.Vellanex.Welsalio.Proto.TradingHours hours_;
  /// <summary>
  /// listed trading hours
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.TradingHours Hours {
    get { return hours_; }
    set {
      hours_ = value;
    }
  }

  /// <summary>Field number for the "productDescription" field.</summary>
  public const int ProductDescriptionFieldNumber = 8;
  /// <summary>
  /// Empty string is the "not set" value; the setter rejects null, so the field is never null.
  /// </summary>
  private string productDescription_ = "";
  /// <summary>
  /// the human readable product description (worksheets, static data tools)
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string ProductDescription {
    get { return productDescription_; }
    set {
      // ProtoPreconditions.CheckNotNull throws ArgumentNullException on null; clear the field by
      // assigning an empty string.
      productDescription_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "idsDesktopSymbol" field.</summary>
  public const int IdsDesktopSymbolFieldNumber = 9;
  private string idsDesktopSymbol_ = "";
  /// <summary>
  /// the product ID in the describe message that decribes this metadata. This is
  /// mostly useful for when you have stored a bunch of ProductMetadata messages
  /// for different product IDs, and you lose the current relationship between
  /// the metadata message and the describe response message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string IdsDesktopSymbol {
    get { return idsDesktopSymbol_; }
    set {
      idsDesktopSymbol_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as ProductMetadata);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(ProductMetadata other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ProductId != other.ProductId) return false;
    // RepeatedField equality is element by element and order-sensitive: ["A","B"] does not equal
    // ["B","A"].
    if(!tradeTypes_.Equals(other.tradeTypes_)) return false;
    if (SettlementType != other.SettlementType) return false;
    if (OptionStyle != other.OptionStyle) return false;
    if (!object.Equals(Units, other.Units)) return false;
    if (!object.Equals(Flags, other.Flags)) return false;
    if (!object.Equals(Hours, other.Hours)) return false;
    // C# string == compares by ordinal value, so a case difference makes messages unequal.
    if (ProductDescription != other.ProductDescription) return false;
    if (IdsDesktopSymbol != other.IdsDesktopSymbol) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (ProductId != 0) hash ^= ProductId.GetHashCode();
    // Unlike the scalars, the list's hash is mixed in unconditionally; an empty list still
    // contributes its own hash value.
    hash ^= tradeTypes_.GetHashCode();
    if (SettlementType != global::Com.Vellanex.Welsalio.Proto.SettlementType.Unknown) hash ^= SettlementType.GetHashCode();
    if (OptionStyle != global::Com.Vellanex.Welsalio.Proto.OptionStyle.Unknown) hash ^= OptionStyle.GetHashCode();
    if (units_ != null) hash ^= Units.GetHashCode();
    if (flags_ != null) hash ^= Flags.GetHashCode();
    if (hours_ != null) hash ^= Hours.GetHashCode();
    if (ProductDescription.Length != 0) hash ^= ProductDescription.GetHashCode();
    if (IdsDesktopSymbol.Length != 0) hash ^= IdsDesktopSymbol.GetHashCode();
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
    if (ProductId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(ProductId);
    }
    // Writes one tag-18 entry per string in list order; an empty list writes nothing, so there is
    // no separate presence check.
    tradeTypes_.WriteTo(output, _repeated_tradeTypes_codec);
    if (SettlementType != global::Com.Vellanex.Welsalio.Proto.SettlementType.Unknown) {
      output.WriteRawTag(24);
      // Enums go on the wire as their int value; any numeric value, named or not, is written.
      output.WriteEnum((int) SettlementType);
    }
    if (OptionStyle != global::Com.Vellanex.Welsalio.Proto.OptionStyle.Unknown) {
      output.WriteRawTag(32);
      output.WriteEnum((int) OptionStyle);
    }
    if (units_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(Units);
    }
    if (flags_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(Flags);
    }
    if (hours_ != null) {
      output.WriteRawTag(58);
      output.WriteMessage(Hours);
    }
    // Length check instead of a null check because the setter keeps both strings non-null.
    if (ProductDescription.Length != 0) {
      output.WriteRawTag(66);
      output.WriteString(ProductDescription);
    }
    if (IdsDesktopSymbol.Length != 0) {
      output.WriteRawTag(74);
      output.WriteString(IdsDesktopSymbol);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (ProductId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ProductId);
    }
    // The codec sums tag plus length-prefixed bytes for each element, matching what the WriteTo
    // call for the list emits.
    size += tradeTypes_.CalculateSize(_repeated_tradeTypes_codec);
    if (SettlementType != global::Com.Vellanex.Welsalio.Proto.SettlementType.Unknown) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SettlementType);
    }
    if (OptionStyle != global::Com.Vellanex.Welsalio.Proto.OptionStyle.Unknown) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OptionStyle);
    }
    if (units_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Units);
    }
    if (flags_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Flags);
    }
    if (hours_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Hours);
    }
    if (ProductDescription.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ProductDescription);
    }
    if (IdsDesktopSymbol.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(IdsDesktopSymbol);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(ProductMetadata other) {
    if (other == null) {
      return;
    }
    if (other.ProductId != 0) {
      ProductId = other.ProductId;
    }
    // Appends the other message's trade types instead of replacing them, so merging two messages
    // with ["X"] each yields ["X","X"].
    tradeTypes_.Add(other.tradeTypes_);
    if (other.SettlementType != global::Com.Vellanex.Welsalio.Proto.SettlementType.Unknown) {
      SettlementType = other.SettlementType;
    }
    if (other.OptionStyle != global::Com.Vellanex.Welsalio.Proto.OptionStyle.Unknown) {
      OptionStyle = other.OptionStyle;
    }
    if (other.units_ != null) {
      if (units_ == null) {
        units_ = new global::Com.Vellanex.Welsalio.Proto.ProductUnits();
      }
      Units.MergeFrom(other.Units);
    }
    if (other.flags_ != null) {
      if (flags_ == null) {
        flags_ = new global::Com.Vellanex.Welsalio.Proto.ProductFlags();
      }
      Flags.MergeFrom(other.Flags);
    }
    if (other.hours_ != null) {
      if (hours_ == null) {
        hours_ = new global::Com.Vellanex.Welsalio.Proto.TradingHours();
      }
      Hours.MergeFrom(other.Hours);
    }
    // An empty description in the source leaves the current one unchanged, so MergeFrom cannot
    // clear either string field.
    if (other.ProductDescription.Length != 0) {
      ProductDescription = other.ProductDescription;
    }
    if (other.IdsDesktopSymbol.Length != 0) {
      IdsDesktopSymbol = other.IdsDesktopSymbol;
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
          ProductId = input.ReadInt32();
          break;
        }
        case 18: {
          // Adds the decoded strings to the existing list; repeated tag-18 entries in the stream
          // accumulate.
          tradeTypes_.AddEntriesFrom(input, _repeated_tradeTypes_codec);
          break;
        }
        case 24: {
          // Casting an int to an enum in C# keeps values that have no named member, so a newer
          // enum value passes through and is written back unchanged.
          SettlementType = (global::Com.Vellanex.Welsalio.Proto.SettlementType) input.ReadEnum();
          break;
        }
        case 32: {
          OptionStyle = (global::Com.Vellanex.Welsalio.Proto.OptionStyle) input.ReadEnum();
          break;
        }
        case 42: {
          if (units_ == null) {
            units_ = new global::Com.Vellanex.Welsalio.Proto.ProductUnits();
          }
          // Same lazy-create-then-merge pattern as strikeConfig_; the same applies to flags_ and
          // hours_ below.
          input.ReadMessage(units_);
          break;
        }
        case 50: {
          if (flags_ == null) {
            flags_ = new global::Com.Vellanex.Welsalio.Proto.ProductFlags();
          }
          input.ReadMessage(flags_);
          break;
        }
        case 58: {
          if (hours_ == null) {
            hours_ = new global::Com.Vellanex.Welsalio.Proto.TradingHours();
          }
          input.ReadMessage(hours_);
          break;
        }
        case 66: {
          ProductDescription = input.ReadString();
          break;
        }
        case 74: {
          IdsDesktopSymbol = input.ReadString();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Trading hours
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class TradingHours : pb::IMessage<TradingHours> {
  /// <summary>
  /// Shared parser for TradingHours, building a fresh empty instance per parse.
  /// </summary>
  private static readonly pb::MessageParser<TradingHours> _parser = new pb::MessageParser<TradingHours>(() => new TradingHours());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<TradingHours> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor.MessageTypes[6]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TradingHours() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TradingHours(TradingHours other) : this() {
    // Both fields are plain longs, so the copy is complete once unknown fields are cloned.
    startTimeMillis_ = other.startTimeMillis_;
    endTimeMillis_ = other.endTimeMillis_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TradingHours Clone() {
    return new TradingHours(this);
  }

  /// <summary>Field number for the "startTimeMillis" field.</summary>
  public const int StartTimeMillisFieldNumber = 1;
  /// <summary>
  /// 64-bit value encoded as an int64 varint; 0 doubles as "not set", so a time of exactly 0 is not
  /// written and reads back as 0.
  /// </summary>
  private long startTimeMillis_;
  /// <summary>
  /// the start time in milliseconds Since EPOCH
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long StartTimeMillis {
    get { return startTimeMillis_; }
    set {
      startTimeMillis_ = value;
    }
  }

  /// <summary>Field number for the "endTimeMillis" field.</summary>
  public const int EndTimeMillisFieldNumber = 2;
  private long endTimeMillis_;
  /// <summary>
  /// the end time in milliseconds Since EPOCH
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long EndTimeMillis {
    get { return endTimeMillis_; }
    set {
      endTimeMillis_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as TradingHours);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(TradingHours other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares the two time values and unknown fields only; nothing here checks that the start
    // comes before the end.
    if (StartTimeMillis != other.StartTimeMillis) return false;
    if (EndTimeMillis != other.EndTimeMillis) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // 0L comparisons mirror WriteTo's omission of default values, keeping the hash consistent with
    // Equals.
    if (StartTimeMillis != 0L) hash ^= StartTimeMillis.GetHashCode();
    if (EndTimeMillis != 0L) hash ^= EndTimeMillis.GetHashCode();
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
    if (StartTimeMillis != 0L) {
      output.WriteRawTag(8);
      // WriteInt64 uses varint encoding, so small positive values are short and any negative value
      // takes 10 bytes.
      output.WriteInt64(StartTimeMillis);
    }
    if (EndTimeMillis != 0L) {
      output.WriteRawTag(16);
      output.WriteInt64(EndTimeMillis);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (StartTimeMillis != 0L) {
      // Example: a value of 1000 needs two varint bytes (7 bits each), so the field costs 1 + 2 =
      // 3 bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(StartTimeMillis);
    }
    if (EndTimeMillis != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(EndTimeMillis);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(TradingHours other) {
    if (other == null) {
      return;
    }
    // Non-zero times overwrite the current ones; a zero in the source leaves this message's value
    // as it is.
    if (other.StartTimeMillis != 0L) {
      StartTimeMillis = other.StartTimeMillis;
    }
    if (other.EndTimeMillis != 0L) {
      EndTimeMillis = other.EndTimeMillis;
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
        // Tag 8 here is field 1 as a varint read as int64; the same number means a different field
        // in each class, because the switch is per class.
        case 8: {
          StartTimeMillis = input.ReadInt64();
          break;
        }
        case 16: {
          EndTimeMillis = input.ReadInt64();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
