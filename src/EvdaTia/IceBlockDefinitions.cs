// source: IceBlockDefinitions.proto
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  #region Messages
  /// <summary>
  /// Protobuf message with six ordinary fields plus a oneof holding one field. Every member below
  /// reads, writes, copies, compares or merges the same private fields. The wire tags used
  /// throughout are the field number times 8 plus the wire type, so field 1 as a varint gives 8 and
  /// field 2 as a length-delimited message gives 18.
  /// </summary>
  public sealed class ProductGroupConfig : pb::IMessage<ProductGroupConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory builds a fresh empty instance for each parse, so parsed messages
    /// do not share state through it.
    /// </summary>
    private static readonly pb::MessageParser<ProductGroupConfig> _parser = new pb::MessageParser<ProductGroupConfig>(() => new ProductGroupConfig());
    /// <summary>
    /// Holds fields read from the wire whose tags no case below handles. It stays null until one
    /// appears and is written after the known fields, so unrecognised data survives a
    /// parse-and-write round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Codec for the field 3 strings: 26 is 3*8+2, the length-delimited wire type, and the codec
    /// emits that tag before each element.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_tradeTypesFutures_codec
        = pb::FieldCodec.ForString(26);
    /// <summary>
    /// Same scheme for field 5: 5*8+2 gives 42.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_tradeTypesOptions_codec
        = pb::FieldCodec.ForString(42);
    /// <summary>
    /// Repeated fields are created at construction and exposed without setters, so callers change
    /// the list in place and it is not null.
    /// </summary>
    private readonly pbc::RepeatedField<string> tradeTypesFutures_ = new pbc::RepeatedField<string>();
    private readonly pbc::RepeatedField<string> tradeTypesOptions_ = new pbc::RepeatedField<string>();
    /// <summary>
    /// Storage for the flex_configs oneof. It is typed as object and means something only while
    /// maybeFlexConfigsCase_ is FlexConfigs, in which case the getter casts it back.
    /// </summary>
    private object maybeFlexConfigs_;
    /// <summary>
    /// Field number for the "product_hub_group_id" field.
    /// </summary>
    public const int ProductHubGroupIdFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default, so a zero value is neither written nor hashed, and a zero in a
    /// merge source does not overwrite.
    /// </summary>
    private long productHubGroupId_;

    /// <summary>
    /// Field number for the "strategy_type_ids" field.
    /// </summary>
    public const int StrategyTypeIdsFieldNumber = 2;
    /// <summary>
    /// Null means the sub-message is absent, while a present but default ListInt32 is still written
    /// with tag 18.
    /// </summary>
    private global::EvdaTia.ListInt32 strategyTypeIds_;

    /// <summary>
    /// Field number for the "trade_types_futures" field.
    /// </summary>
    public const int TradeTypesFuturesFieldNumber = 3;

    /// <summary>
    /// Field number for the "flags" field.
    /// </summary>
    public const int FlagsFieldNumber = 4;
    /// <summary>
    /// Same presence rule: a null value skips tag 34 on write, and merging or parsing creates an
    /// instance before merging into it.
    /// </summary>
    private global::EvdaTia.ProductGroupFlags flags_;

    /// <summary>
    /// Field number for the "trade_types_options" field.
    /// </summary>
    public const int TradeTypesOptionsFieldNumber = 5;

    /// <summary>
    /// Field number for the "flex_configs" field.
    /// </summary>
    public const int FlexConfigsFieldNumber = 6;

    /// <summary>
    /// Field number for the "hedge_product_id" field.
    /// </summary>
    public const int HedgeProductIdFieldNumber = 7;
    /// <summary>
    /// Written as a varint with tag 56 (7*8+0). A negative value costs 10 bytes on the wire because
    /// int32 is sign-extended to 64 bits.
    /// </summary>
    private int hedgeProductId_;

    /// <summary>
    /// Discriminator for the oneof; its values match the field numbers, so FlexConfigs is 6, and it
    /// is also mixed into the hash.
    /// </summary>
    private MaybeFlexConfigsOneofCase maybeFlexConfigsCase_ = MaybeFlexConfigsOneofCase.None;

    public static pb::MessageParser<ProductGroupConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position 4 in the message list of the file descriptor from IceBlockDefinitionsReflection,
      // which protobuf orders as the messages are declared in the .proto file.
      get { return global::EvdaTia.IceBlockDefinitionsReflection.Descriptor.MessageTypes[4]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ProductGroupConfig() {
    }

    /// <summary>
    /// Scalars are copied by value, sub-messages and lists through their own Clone, and a null
    /// sub-message stays null rather than becoming an empty instance.
    /// </summary>
    public ProductGroupConfig(ProductGroupConfig other) : this() {
      productHubGroupId_ = other.productHubGroupId_;
      strategyTypeIds_ = other.strategyTypeIds_ != null ? other.strategyTypeIds_.Clone() : null;
      tradeTypesFutures_ = other.tradeTypesFutures_.Clone();
      flags_ = other.flags_ != null ? other.flags_.Clone() : null;
      tradeTypesOptions_ = other.tradeTypesOptions_.Clone();
      hedgeProductId_ = other.hedgeProductId_;
      // Only the FlexConfigs case needs copying, since for None the oneof keeps its defaults;
      // assigning through the property also sets the case.
      switch (other.MaybeFlexConfigsCase) {
        case MaybeFlexConfigsOneofCase.FlexConfigs:
          FlexConfigs = other.FlexConfigs.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a separate copy built by the copy constructor above.
    /// </summary>
    public ProductGroupConfig Clone() {
      return new ProductGroupConfig(this);
    }

    public long ProductHubGroupId {
      get { return productHubGroupId_; }
      set {
        productHubGroupId_ = value;
      }
    }

    public global::EvdaTia.ListInt32 StrategyTypeIds {
      get { return strategyTypeIds_; }
      set {
        strategyTypeIds_ = value;
      }
    }

    /// <summary>
    /// No setter: to replace the contents, call Clear and Add on the returned list.
    /// </summary>
    public pbc::RepeatedField<string> TradeTypesFutures {
      get { return tradeTypesFutures_; }
    }

    public global::EvdaTia.ProductGroupFlags Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    public pbc::RepeatedField<string> TradeTypesOptions {
      get { return tradeTypesOptions_; }
    }

    /// <summary>
    /// Reading returns null whenever the oneof holds nothing. Assigning null clears the oneof
    /// instead of storing a null message, so the case and the stored object stay in agreement.
    /// </summary>
    public global::EvdaTia.ProductFlexSettings FlexConfigs {
      get { return maybeFlexConfigsCase_ == MaybeFlexConfigsOneofCase.FlexConfigs ? (global::EvdaTia.ProductFlexSettings) maybeFlexConfigs_ : null; }
      set {
        maybeFlexConfigs_ = value;
        maybeFlexConfigsCase_ = value == null ? MaybeFlexConfigsOneofCase.None : MaybeFlexConfigsOneofCase.FlexConfigs;
      }
    }

    public int HedgeProductId {
      get { return hedgeProductId_; }
      set {
        hedgeProductId_ = value;
      }
    }

    public MaybeFlexConfigsOneofCase MaybeFlexConfigsCase {
      get { return maybeFlexConfigsCase_; }
    }

    /// <summary>
    /// Resets both the case and the stored object; afterwards FlexConfigs reads null and the oneof
    /// is left out of the output.
    /// </summary>
    public void ClearMaybeFlexConfigs() {
      maybeFlexConfigsCase_ = MaybeFlexConfigsOneofCase.None;
      maybeFlexConfigs_ = null;
    }

    public override bool Equals(object other) {
      return Equals(other as ProductGroupConfig);
    }

    /// <summary>
    /// Sub-messages go through object.Equals, so two nulls match and a null does not match an
    /// instance. Repeated fields compare element by element in order.
    /// </summary>
    public bool Equals(ProductGroupConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Scalars compare directly, so an explicit zero equals an unset field, because proto3 keeps
      // no separate presence for these scalars.
      if (ProductHubGroupId != other.ProductHubGroupId) return false;
      if (!object.Equals(StrategyTypeIds, other.StrategyTypeIds)) return false;
      if(!tradeTypesFutures_.Equals(other.tradeTypesFutures_)) return false;
      if (!object.Equals(Flags, other.Flags)) return false;
      if(!tradeTypesOptions_.Equals(other.tradeTypesOptions_)) return false;
      if (!object.Equals(FlexConfigs, other.FlexConfigs)) return false;
      if (HedgeProductId != other.HedgeProductId) return false;
      if (MaybeFlexConfigsCase != other.MaybeFlexConfigsCase) return false;
      // Unknown fields take part too, so two messages that differ only in unrecognised wire data
      // are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts from 1 and XORs in only non-default fields, the same way Equals compares them, so
    /// equal messages yield equal hashes.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (ProductHubGroupId != 0L) hash ^= ProductHubGroupId.GetHashCode();
      if (strategyTypeIds_ != null) hash ^= StrategyTypeIds.GetHashCode();
      hash ^= tradeTypesFutures_.GetHashCode();
      if (flags_ != null) hash ^= Flags.GetHashCode();
      hash ^= tradeTypesOptions_.GetHashCode();
      if (maybeFlexConfigsCase_ == MaybeFlexConfigsOneofCase.FlexConfigs) hash ^= FlexConfigs.GetHashCode();
      if (HedgeProductId != 0) hash ^= HedgeProductId.GetHashCode();
      // The case value itself is XORed in, so with FlexConfigs set the hash also includes 6.
      hash ^= (int) maybeFlexConfigsCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// WriteRawMessage routes to InternalWriteTo below.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Emits fields in field-number order with unknown fields last, skipping each default.
    /// CalculateSize must apply the same skips so that a length prefix written for this message
    /// matches these bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ProductHubGroupId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(ProductHubGroupId);
      }
      if (strategyTypeIds_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(StrategyTypeIds);
      }
      // Writes a tag 26 and a length-prefixed string for each element; an empty list writes
      // nothing.
      tradeTypesFutures_.WriteTo(ref output, _repeated_tradeTypesFutures_codec);
      if (flags_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Flags);
      }
      tradeTypesOptions_.WriteTo(ref output, _repeated_tradeTypesOptions_codec);
      // Testing the case is equivalent to testing for null, because the setter never leaves the
      // case set with a null value.
      if (maybeFlexConfigsCase_ == MaybeFlexConfigsOneofCase.FlexConfigs) {
        output.WriteRawTag(50);
        output.WriteMessage(FlexConfigs);
      }
      if (HedgeProductId != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(HedgeProductId);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Matches InternalWriteTo field for field. Every known tag fits in one byte because all field
    /// numbers are below 16, hence the 1 added per field. For example, ProductHubGroupId = 300
    /// costs 1 tag byte plus 2 varint bytes, so 3 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ProductHubGroupId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ProductHubGroupId);
      }
      if (strategyTypeIds_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StrategyTypeIds);
      }
      // Counts tag, length and bytes for each element, so {"A"} gives 1 + 1 + 1 = 3.
      size += tradeTypesFutures_.CalculateSize(_repeated_tradeTypesFutures_codec);
      if (flags_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Flags);
      }
      size += tradeTypesOptions_.CalculateSize(_repeated_tradeTypesOptions_codec);
      if (maybeFlexConfigsCase_ == MaybeFlexConfigsOneofCase.FlexConfigs) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FlexConfigs);
      }
      if (HedgeProductId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(HedgeProductId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Non-zero scalars overwrite, sub-messages merge into existing or new instances, and repeated
    /// fields append. A null source is ignored.
    /// </summary>
    public void MergeFrom(ProductGroupConfig other) {
      if (other == null) {
        return;
      }
      // A zero in the source counts as unset, so merging cannot reset this value to zero.
      if (other.ProductHubGroupId != 0L) {
        ProductHubGroupId = other.ProductHubGroupId;
      }
      // The target is created only when the source has one, so merging a message without strategy
      // ids leaves a null here untouched.
      if (other.strategyTypeIds_ != null) {
        if (strategyTypeIds_ == null) {
          StrategyTypeIds = new global::EvdaTia.ListInt32();
        }
        StrategyTypeIds.MergeFrom(other.StrategyTypeIds);
      }
      // Appends rather than replaces: merging ["A"] into ["B"] gives ["B","A"].
      tradeTypesFutures_.Add(other.tradeTypesFutures_);
      if (other.flags_ != null) {
        if (flags_ == null) {
          Flags = new global::EvdaTia.ProductGroupFlags();
        }
        Flags.MergeFrom(other.Flags);
      }
      tradeTypesOptions_.Add(other.tradeTypesOptions_);
      if (other.HedgeProductId != 0) {
        HedgeProductId = other.HedgeProductId;
      }
      // A source holding FlexConfigs is merged into the existing value or a new instance, while a
      // source with None leaves this oneof as it is.
      switch (other.MaybeFlexConfigsCase) {
        case MaybeFlexConfigsOneofCase.FlexConfigs:
          if (FlexConfigs == null) {
            FlexConfigs = new global::EvdaTia.ProductFlexSettings();
          }
          FlexConfigs.MergeFrom(other.FlexConfigs);
          break;
      }

      // Unknown fields from both sides are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Parsing into a non-empty message combines values the way MergeFrom does.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the message. For scalars a repeated tag
    /// makes the last value win, while sub-message tags merge into what is already there.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags, including a known field number arriving with a different wire
            // type, are kept in _unknownFields rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            ProductHubGroupId = input.ReadInt64();
            break;
          }
          case 18: {
            if (strategyTypeIds_ == null) {
              StrategyTypeIds = new global::EvdaTia.ListInt32();
            }
            input.ReadMessage(StrategyTypeIds);
            break;
          }
          case 26: {
            // Appends the string carried by each tag 26.
            tradeTypesFutures_.AddEntriesFrom(ref input, _repeated_tradeTypesFutures_codec);
            break;
          }
          case 34: {
            if (flags_ == null) {
              Flags = new global::EvdaTia.ProductGroupFlags();
            }
            input.ReadMessage(Flags);
            break;
          }
          case 42: {
            tradeTypesOptions_.AddEntriesFrom(ref input, _repeated_tradeTypesOptions_codec);
            break;
          }
          case 50: {
            // Builds a fresh instance, seeds it with the current oneof value when there is one,
            // then reads into it, so two tag-50 entries merge instead of the second replacing the
            // first.
            global::EvdaTia.ProductFlexSettings subBuilder = new global::EvdaTia.ProductFlexSettings();
            if (maybeFlexConfigsCase_ == MaybeFlexConfigsOneofCase.FlexConfigs) {
              subBuilder.MergeFrom(FlexConfigs);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter also switches the case to FlexConfigs.
            FlexConfigs = subBuilder;
            break;
          }
          case 56: {
            HedgeProductId = input.ReadInt32();
            break;
          }
        }
      }
    }

    #region Nested types
    public enum MaybeFlexConfigsOneofCase {
      None = 0,
      FlexConfigs = 6,
    }

    #endregion

  }

  /// <summary>
  /// Protobuf message with two int32 day counts and an optional ListInt32 of codes, using tags 8,
  /// 16 and 26 for fields 1 to 3. It keeps the same presence, merge and wire rules as
  /// ProductGroupConfig.
  /// </summary>
  public sealed class ProductFlexSettings : pb::IMessage<ProductFlexSettings>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ProductFlexSettings> _parser = new pb::MessageParser<ProductFlexSettings>(() => new ProductFlexSettings());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Field number for the "min_flex_days" field.
    /// </summary>
    public const int MinFlexDaysFieldNumber = 1;
    /// <summary>
    /// Tag 8 (1*8+0). Zero is not written, so an explicit zero and an absent field parse the same
    /// way.
    /// </summary>
    private int minFlexDays_;

    /// <summary>
    /// Field number for the "max_flex_days" field.
    /// </summary>
    public const int MaxFlexDaysFieldNumber = 2;
    /// <summary>
    /// Tag 16 (2*8+0); nothing here compares it with MinFlexDays.
    /// </summary>
    private int maxFlexDays_;

    /// <summary>
    /// Field number for the "flex_custom_codes" field.
    /// </summary>
    public const int FlexCustomCodesFieldNumber = 3;
    /// <summary>
    /// Null means absent; parsing tag 26 creates it on first sight and merges later occurrences
    /// into it.
    /// </summary>
    private global::EvdaTia.ListInt32 flexCustomCodes_;

    public static pb::MessageParser<ProductFlexSettings> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position 5 in the same descriptor list.
      get { return global::EvdaTia.IceBlockDefinitionsReflection.Descriptor.MessageTypes[5]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ProductFlexSettings() {
    }

    public ProductFlexSettings(ProductFlexSettings other) : this() {
      minFlexDays_ = other.minFlexDays_;
      maxFlexDays_ = other.maxFlexDays_;
      flexCustomCodes_ = other.flexCustomCodes_ != null ? other.flexCustomCodes_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ProductFlexSettings Clone() {
      return new ProductFlexSettings(this);
    }

    public int MinFlexDays {
      get { return minFlexDays_; }
      set {
        minFlexDays_ = value;
      }
    }

    public int MaxFlexDays {
      get { return maxFlexDays_; }
      set {
        maxFlexDays_ = value;
      }
    }

    public global::EvdaTia.ListInt32 FlexCustomCodes {
      get { return flexCustomCodes_; }
      set {
        flexCustomCodes_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as ProductFlexSettings);
    }

    /// <summary>
    /// Reference checks come first, then each field, then unknown fields.
    /// </summary>
    public bool Equals(ProductFlexSettings other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MinFlexDays != other.MinFlexDays) return false;
      if (MaxFlexDays != other.MaxFlexDays) return false;
      if (!object.Equals(FlexCustomCodes, other.FlexCustomCodes)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// With every field at its default and no unknown fields, the hash is 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (MinFlexDays != 0) hash ^= MinFlexDays.GetHashCode();
      if (MaxFlexDays != 0) hash ^= MaxFlexDays.GetHashCode();
      if (flexCustomCodes_ != null) hash ^= FlexCustomCodes.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// With MinFlexDays = 7 and nothing else set, the output is the two bytes 8 and 7.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (MinFlexDays != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(MinFlexDays);
      }
      if (MaxFlexDays != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(MaxFlexDays);
      }
      if (flexCustomCodes_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(FlexCustomCodes);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// For example, MinFlexDays 7 and MaxFlexDays 200 give (1+1) + (1+2) = 5 bytes, since 200 needs
    /// two varint bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (MinFlexDays != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MinFlexDays);
      }
      if (MaxFlexDays != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxFlexDays);
      }
      if (flexCustomCodes_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FlexCustomCodes);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Zeros in the source leave current counts alone, and the code list merges into an existing or
    /// new instance.
    /// </summary>
    public void MergeFrom(ProductFlexSettings other) {
      if (other == null) {
        return;
      }
      if (other.MinFlexDays != 0) {
        MinFlexDays = other.MinFlexDays;
      }
      if (other.MaxFlexDays != 0) {
        MaxFlexDays = other.MaxFlexDays;
      }
      if (other.flexCustomCodes_ != null) {
        if (flexCustomCodes_ == null) {
          FlexCustomCodes = new global::EvdaTia.ListInt32();
        }
        FlexCustomCodes.MergeFrom(other.FlexCustomCodes);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Duplicate int tags keep the last value, and unknown tags go to _unknownFields.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            MinFlexDays = input.ReadInt32();
            break;
          }
          case 16: {
            MaxFlexDays = input.ReadInt32();
            break;
          }
          case 26: {
            if (flexCustomCodes_ == null) {
              FlexCustomCodes = new global::EvdaTia.ListInt32();
            }
            input.ReadMessage(FlexCustomCodes);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
