#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// Batch containing reference data IDs
  /// </summary>
  public sealed class ReferenceDataIds : pb::IMessage<ReferenceDataIds>
  {
    private static readonly pb::MessageParser<ReferenceDataIds> _parser = new pb::MessageParser<ReferenceDataIds>(() => new ReferenceDataIds());
    public static pb::MessageParser<ReferenceDataIds> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[11]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataIds() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataIds(ReferenceDataIds other) : this() {
      marketTypeIds_ = other.marketTypeIds_.Clone();
      productIds_ = other.productIds_.Clone();
      hubIds_ = other.hubIds_.Clone();
      productHubPairIds_ = other.productHubPairIds_.Clone();
      productHubGroupIds_ = other.productHubGroupIds_.Clone();
      stripIds_ = other.stripIds_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataIds Clone() {
      return new ReferenceDataIds(this);
    }

    /// <summary>Field number for the "marketTypeIds" field.</summary>
    public const int MarketTypeIdsFieldNumber = 1;
    private static readonly pb::FieldCodec<int> _repeated_marketTypeIds_codec
        = pb::FieldCodec.ForInt32(10);
    private readonly pbc::RepeatedField<int> marketTypeIds_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> MarketTypeIds {
      get { return marketTypeIds_; }
    }

    /// <summary>Field number for the "productIds" field.</summary>
    public const int ProductIdsFieldNumber = 2;
    private static readonly pb::FieldCodec<int> _repeated_productIds_codec
        = pb::FieldCodec.ForInt32(18);
    private readonly pbc::RepeatedField<int> productIds_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> ProductIds {
      get { return productIds_; }
    }

    /// <summary>Field number for the "hubIds" field.</summary>
    public const int HubIdsFieldNumber = 3;
    private static readonly pb::FieldCodec<int> _repeated_hubIds_codec
        = pb::FieldCodec.ForInt32(26);
    private readonly pbc::RepeatedField<int> hubIds_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> HubIds {
      get { return hubIds_; }
    }

    /// <summary>Field number for the "productHubPairIds" field.</summary>
    public const int ProductHubPairIdsFieldNumber = 4;
    private static readonly pb::FieldCodec<long> _repeated_productHubPairIds_codec
        = pb::FieldCodec.ForInt64(34);
    private readonly pbc::RepeatedField<long> productHubPairIds_ = new pbc::RepeatedField<long>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<long> ProductHubPairIds {
      get { return productHubPairIds_; }
    }

    /// <summary>Field number for the "productHubGroupIds" field.</summary>
    public const int ProductHubGroupIdsFieldNumber = 5;
    private static readonly pb::FieldCodec<long> _repeated_productHubGroupIds_codec
        = pb::FieldCodec.ForInt64(42);
    private readonly pbc::RepeatedField<long> productHubGroupIds_ = new pbc::RepeatedField<long>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<long> ProductHubGroupIds {
      get { return productHubGroupIds_; }
    }

    /// <summary>Field number for the "stripIds" field.</summary>
    public const int StripIdsFieldNumber = 6;
    private static readonly pb::FieldCodec<int> _repeated_stripIds_codec
        = pb::FieldCodec.ForInt32(50);
    private readonly pbc::RepeatedField<int> stripIds_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> StripIds {
      get { return stripIds_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataIds);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataIds other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!marketTypeIds_.Equals(other.marketTypeIds_)) return false;
      if(!productIds_.Equals(other.productIds_)) return false;
      if(!hubIds_.Equals(other.hubIds_)) return false;
      if(!productHubPairIds_.Equals(other.productHubPairIds_)) return false;
      if(!productHubGroupIds_.Equals(other.productHubGroupIds_)) return false;
      if(!stripIds_.Equals(other.stripIds_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= marketTypeIds_.GetHashCode();
      hash ^= productIds_.GetHashCode();
      hash ^= hubIds_.GetHashCode();
      hash ^= productHubPairIds_.GetHashCode();
      hash ^= productHubGroupIds_.GetHashCode();
      hash ^= stripIds_.GetHashCode();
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
      marketTypeIds_.WriteTo(output, _repeated_marketTypeIds_codec);
      productIds_.WriteTo(output, _repeated_productIds_codec);
      hubIds_.WriteTo(output, _repeated_hubIds_codec);
      productHubPairIds_.WriteTo(output, _repeated_productHubPairIds_codec);
      productHubGroupIds_.WriteTo(output, _repeated_productHubGroupIds_codec);
      stripIds_.WriteTo(output, _repeated_stripIds_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += marketTypeIds_.CalculateSize(_repeated_marketTypeIds_codec);
      size += productIds_.CalculateSize(_repeated_productIds_codec);
      size += hubIds_.CalculateSize(_repeated_hubIds_codec);
      size += productHubPairIds_.CalculateSize(_repeated_productHubPairIds_codec);
      size += productHubGroupIds_.CalculateSize(_repeated_productHubGroupIds_codec);
      size += stripIds_.CalculateSize(_repeated_stripIds_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataIds other) {
      if (other == null) {
        return;
      }
      marketTypeIds_.Add(other.marketTypeIds_);
      productIds_.Add(other.productIds_);
      hubIds_.Add(other.hubIds_);
      productHubPairIds_.Add(other.productHubPairIds_);
      productHubGroupIds_.Add(other.productHubGroupIds_);
      stripIds_.Add(other.stripIds_);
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
          case 8:
          case 10:
            marketTypeIds_.AddEntriesFrom(input, _repeated_marketTypeIds_codec);
            break;
          case 16:
          case 18:
            productIds_.AddEntriesFrom(input, _repeated_productIds_codec);
            break;
          case 24:
          case 26:
            hubIds_.AddEntriesFrom(input, _repeated_hubIds_codec);
            break;
          case 32:
          case 34:
            productHubPairIds_.AddEntriesFrom(input, _repeated_productHubPairIds_codec);
            break;
          case 40:
          case 42:
            productHubGroupIds_.AddEntriesFrom(input, _repeated_productHubGroupIds_codec);
            break;
          case 48:
          case 50:
            stripIds_.AddEntriesFrom(input, _repeated_stripIds_codec);
            break;
        }
      }
    }

  }

  /// <summary>
  /// Batch message containing multiple definition messages
  /// </summary>
  public sealed class ReferenceDataDefinitions : pb::IMessage<ReferenceDataDefinitions>
  {
    private static readonly pb::MessageParser<ReferenceDataDefinitions> _parser = new pb::MessageParser<ReferenceDataDefinitions>(() => new ReferenceDataDefinitions());
    public static pb::MessageParser<ReferenceDataDefinitions> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[12]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataDefinitions() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataDefinitions(ReferenceDataDefinitions other) : this() {
      marketTypeDefs_ = other.marketTypeDefs_.Clone();
      productDefs_ = other.productDefs_.Clone();
      hubDefs_ = other.hubDefs_.Clone();
      productHubPairDefs_ = other.productHubPairDefs_.Clone();
      productHubGroupDefs_ = other.productHubGroupDefs_.Clone();
      stripDefs_ = other.stripDefs_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataDefinitions Clone() {
      return new ReferenceDataDefinitions(this);
    }

    /// <summary>Field number for the "marketTypeDefs" field.</summary>
    public const int MarketTypeDefsFieldNumber = 1;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition> _repeated_marketTypeDefs_codec
        = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition> marketTypeDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition> MarketTypeDefs {
      get { return marketTypeDefs_; }
    }

    /// <summary>Field number for the "productDefs" field.</summary>
    public const int ProductDefsFieldNumber = 2;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ProductDefinition> _repeated_productDefs_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.ProductDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductDefinition> productDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductDefinition> ProductDefs {
      get { return productDefs_; }
    }

    /// <summary>Field number for the "hubDefs" field.</summary>
    public const int HubDefsFieldNumber = 3;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.HubDefinition> _repeated_hubDefs_codec
        = pb::FieldCodec.ForMessage(26, global::Com.Vellanex.Welsalio.Proto.HubDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.HubDefinition> hubDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.HubDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.HubDefinition> HubDefs {
      get { return hubDefs_; }
    }

    /// <summary>Field number for the "productHubPairDefs" field.</summary>
    public const int ProductHubPairDefsFieldNumber = 4;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition> _repeated_productHubPairDefs_codec
        = pb::FieldCodec.ForMessage(34, global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition> productHubPairDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition> ProductHubPairDefs {
      get { return productHubPairDefs_; }
    }

    /// <summary>Field number for the "productHubGroupDefs" field.</summary>
    public const int ProductHubGroupDefsFieldNumber = 5;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition> _repeated_productHubGroupDefs_codec
        = pb::FieldCodec.ForMessage(42, global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition> productHubGroupDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition> ProductHubGroupDefs {
      get { return productHubGroupDefs_; }
    }

    /// <summary>Field number for the "stripDefs" field.</summary>
    public const int StripDefsFieldNumber = 6;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.StripDefinition> _repeated_stripDefs_codec
        = pb::FieldCodec.ForMessage(50, global::Com.Vellanex.Welsalio.Proto.StripDefinition.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StripDefinition> stripDefs_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StripDefinition>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.StripDefinition> StripDefs {
      get { return stripDefs_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataDefinitions);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataDefinitions other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!marketTypeDefs_.Equals(other.marketTypeDefs_)) return false;
      if(!productDefs_.Equals(other.productDefs_)) return false;
      if(!hubDefs_.Equals(other.hubDefs_)) return false;
      if(!productHubPairDefs_.Equals(other.productHubPairDefs_)) return false;
      if(!productHubGroupDefs_.Equals(other.productHubGroupDefs_)) return false;
      if(!stripDefs_.Equals(other.stripDefs_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= marketTypeDefs_.GetHashCode();
      hash ^= productDefs_.GetHashCode();
      hash ^= hubDefs_.GetHashCode();
      hash ^= productHubPairDefs_.GetHashCode();
      hash ^= productHubGroupDefs_.GetHashCode();
      hash ^= stripDefs_.GetHashCode();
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
      marketTypeDefs_.WriteTo(output, _repeated_marketTypeDefs_codec);
      productDefs_.WriteTo(output, _repeated_productDefs_codec);
      hubDefs_.WriteTo(output, _repeated_hubDefs_codec);
      productHubPairDefs_.WriteTo(output, _repeated_productHubPairDefs_codec);
      productHubGroupDefs_.WriteTo(output, _repeated_productHubGroupDefs_codec);
      stripDefs_.WriteTo(output, _repeated_stripDefs_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += marketTypeDefs_.CalculateSize(_repeated_marketTypeDefs_codec);
      size += productDefs_.CalculateSize(_repeated_productDefs_codec);
      size += hubDefs_.CalculateSize(_repeated_hubDefs_codec);
      size += productHubPairDefs_.CalculateSize(_repeated_productHubPairDefs_codec);
      size += productHubGroupDefs_.CalculateSize(_repeated_productHubGroupDefs_codec);
      size += stripDefs_.CalculateSize(_repeated_stripDefs_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataDefinitions other) {
      if (other == null) {
        return;
      }
      marketTypeDefs_.Add(other.marketTypeDefs_);
      productDefs_.Add(other.productDefs_);
      hubDefs_.Add(other.hubDefs_);
      productHubPairDefs_.Add(other.productHubPairDefs_);
      productHubGroupDefs_.Add(other.productHubGroupDefs_);
      stripDefs_.Add(other.stripDefs_);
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
            marketTypeDefs_.AddEntriesFrom(input, _repeated_marketTypeDefs_codec);
            break;
          }
          case 18: {
            productDefs_.AddEntriesFrom(input, _repeated_productDefs_codec);
            break;
          }
          case 26: {
            hubDefs_.AddEntriesFrom(input, _repeated_hubDefs_codec);
            break;
          }
          case 34: {
            productHubPairDefs_.AddEntriesFrom(input, _repeated_productHubPairDefs_codec);
            break;
          }
          case 42: {
            productHubGroupDefs_.AddEntriesFrom(input, _repeated_productHubGroupDefs_codec);
            break;
          }
          case 50: {
            stripDefs_.AddEntriesFrom(input, _repeated_stripDefs_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Batch message containing multiple metadata messages
  /// </summary>
  public sealed class ReferenceDataMetadatas : pb::IMessage<ReferenceDataMetadatas>
  {
    private static readonly pb::MessageParser<ReferenceDataMetadatas> _parser = new pb::MessageParser<ReferenceDataMetadatas>(() => new ReferenceDataMetadatas());
    public static pb::MessageParser<ReferenceDataMetadatas> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[13]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMetadatas() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMetadatas(ReferenceDataMetadatas other) : this() {
      productMetas_ = other.productMetas_.Clone();
      productHubGroupMetas_ = other.productHubGroupMetas_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMetadatas Clone() {
      return new ReferenceDataMetadatas(this);
    }

    /// <summary>Field number for the "productMetas" field.</summary>
    public const int ProductMetasFieldNumber = 1;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ProductMetadata> _repeated_productMetas_codec
        = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.ProductMetadata.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductMetadata> productMetas_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductMetadata>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductMetadata> ProductMetas {
      get { return productMetas_; }
    }

    /// <summary>Field number for the "productHubGroupMetas" field.</summary>
    public const int ProductHubGroupMetasFieldNumber = 2;
    private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata> _repeated_productHubGroupMetas_codec
        = pb::FieldCodec.ForMessage(18, global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata.Parser);
    private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata> productHubGroupMetas_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata> ProductHubGroupMetas {
      get { return productHubGroupMetas_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataMetadatas);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataMetadatas other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!productMetas_.Equals(other.productMetas_)) return false;
      if(!productHubGroupMetas_.Equals(other.productHubGroupMetas_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= productMetas_.GetHashCode();
      hash ^= productHubGroupMetas_.GetHashCode();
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
      productMetas_.WriteTo(output, _repeated_productMetas_codec);
      productHubGroupMetas_.WriteTo(output, _repeated_productHubGroupMetas_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += productMetas_.CalculateSize(_repeated_productMetas_codec);
      size += productHubGroupMetas_.CalculateSize(_repeated_productHubGroupMetas_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataMetadatas other) {
      if (other == null) {
        return;
      }
      productMetas_.Add(other.productMetas_);
      productHubGroupMetas_.Add(other.productHubGroupMetas_);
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
            productMetas_.AddEntriesFrom(input, _repeated_productMetas_codec);
            break;
          }
          case 18: {
            productHubGroupMetas_.AddEntriesFrom(input, _repeated_productHubGroupMetas_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion
