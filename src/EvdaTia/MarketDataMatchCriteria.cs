/*
 * Defines a protobuf message that carries match criteria: a repeated list of contract-type enum
 * values, plus at most one selector from a set of six alternatives (a market key list, a product
 * curve, or one of four integer-id lists). The six alternatives share one object slot, `type_`,
 * and a case tag, `typeCase_`. Every getter, the equality and hash code, serialization, size
 * calculation and merging branch on that tag, so only the active alternative is ever read or
 * written. Parsing and `MergeFrom` keep contract types additive and make the last selector seen
 * win. Any fields with unrecognized tags are kept in `_unknownFields` and written back out.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  #region Messages
  /// <summary>
  /// Public API for the criteria message; instances are mutable, so call `Clone` before sharing one
  /// that may still be changed.
  /// </summary>
  public sealed class MarketDataMatchCriteria : pb::IMessage<MarketDataMatchCriteria>
    , pb::IBufferMessage
  {
    /// <summary>
    /// The static parser builds an empty instance with the lambda and then fills it from the input,
    /// so parsing follows the same path as `MergeFrom(CodedInputStream)`.
    /// </summary>
    private static readonly pb::MessageParser<MarketDataMatchCriteria> _parser = new pb::MessageParser<MarketDataMatchCriteria>(() => new MarketDataMatchCriteria());
    /// <summary>
    /// Holds fields read with tags that this type does not handle; it stays null until such a field
    /// arrives, and the methods below check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MarketDataMatchCriteria> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by its position among the message types of the
      // reflection descriptor, so it depends on the declaration order there.
      get { return global::EvdaTia.MarketDataMessagesReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataMatchCriteria() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataMatchCriteria(MarketDataMatchCriteria other) : this() {
      // Deep copy: the contract-type list is cloned rather than shared, so later edits to either
      // instance do not affect the other.
      contractTypes_ = other.contractTypes_.Clone();
      // Only the active alternative is cloned; when the source case is None nothing is assigned,
      // and the new instance keeps its default None case.
      switch (other.TypeCase) {
        case TypeOneofCase.Keys:
          Keys = other.Keys.Clone();
          break;
        case TypeOneofCase.Curve:
          Curve = other.Curve.Clone();
          break;
        case TypeOneofCase.ProductIds:
          ProductIds = other.ProductIds.Clone();
          break;
        case TypeOneofCase.ProductHubPairIds:
          ProductHubPairIds = other.ProductHubPairIds.Clone();
          break;
        case TypeOneofCase.ProductHubGroupIds:
          ProductHubGroupIds = other.ProductHubGroupIds.Clone();
          break;
        case TypeOneofCase.UnderlyingIds:
          UnderlyingIds = other.UnderlyingIds.Clone();
          break;
      }

      // Copies any preserved unknown fields so that a clone serializes to the same bytes as its
      // source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataMatchCriteria Clone() {
      return new MarketDataMatchCriteria(this);
    }

    /// <summary>Field number for the "contract_types" field.</summary>
    public const int ContractTypesFieldNumber = 1;
    /// <summary>
    /// Readonly and never null, so callers change the contents through `ContractTypes` but cannot
    /// replace the list itself.
    /// </summary>
    private readonly pbc::RepeatedField<global::EvdaTia.ContractType> contractTypes_ = new pbc::RepeatedField<global::EvdaTia.ContractType>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::EvdaTia.ContractType> ContractTypes {
      get { return contractTypes_; }
    }

    /// <summary>Field number for the "keys" field.</summary>
    public const int KeysFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.MarketKeyList Keys {
      // Returns null whenever another alternative is active, even though `type_` is not null;
      // callers should test `TypeCase` first, or check for null.
      get { return typeCase_ == TypeOneofCase.Keys ? (global::EvdaTia.MarketKeyList) type_ : null; }
      set {
        // Assigning null to any alternative sets the case to None, which also drops whatever
        // alternative was active, even if it was a different one; the other five setters behave
        // the same way.
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.Keys;
      }
    }

    /// <summary>Field number for the "curve" field.</summary>
    public const int CurveFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ProductCurve Curve {
      get { return typeCase_ == TypeOneofCase.Curve ? (global::EvdaTia.ProductCurve) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.Curve;
      }
    }

    /// <summary>Field number for the "product_ids" field.</summary>
    public const int ProductIdsFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ListInt32 ProductIds {
      get { return typeCase_ == TypeOneofCase.ProductIds ? (global::EvdaTia.ListInt32) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ProductIds;
      }
    }

    /// <summary>Field number for the "product_hub_pair_ids" field.</summary>
    public const int ProductHubPairIdsFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ListInt64 ProductHubPairIds {
      get { return typeCase_ == TypeOneofCase.ProductHubPairIds ? (global::EvdaTia.ListInt64) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ProductHubPairIds;
      }
    }

    /// <summary>Field number for the "product_hub_group_ids" field.</summary>
    public const int ProductHubGroupIdsFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ListInt64 ProductHubGroupIds {
      get { return typeCase_ == TypeOneofCase.ProductHubGroupIds ? (global::EvdaTia.ListInt64) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ProductHubGroupIds;
      }
    }

    /// <summary>Field number for the "underlying_ids" field.</summary>
    public const int UnderlyingIdsFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ListInt32 UnderlyingIds {
      get { return typeCase_ == TypeOneofCase.UnderlyingIds ? (global::EvdaTia.ListInt32) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.UnderlyingIds;
      }
    }

    /// <summary>
    /// Shared storage for the one active alternative; its run-time type always matches `typeCase_`,
    /// because only the setters and `ClearType` change either field.
    /// </summary>
    private object type_;
    /// <summary>Enum of possible cases for the "type" oneof.</summary>
    public enum TypeOneofCase {
      /// <summary>
      /// The enum values equal the proto field numbers of the alternatives (2 to 7), and None (0)
      /// means no alternative is set.
      /// </summary>
      None = 0,
      Keys = 2,
      Curve = 3,
      ProductIds = 4,
      ProductHubPairIds = 5,
      ProductHubGroupIds = 6,
      UnderlyingIds = 7,
    }
    private TypeOneofCase typeCase_ = TypeOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TypeOneofCase TypeCase {
      get { return typeCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearType() {
      // Resetting both fields together keeps the slot and its tag consistent; the contract-type
      // list is not touched.
      typeCase_ = TypeOneofCase.None;
      type_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // A non-null object of another type becomes null through `as`, so the typed overload returns
      // false for it.
      return Equals(other as MarketDataMatchCriteria);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MarketDataMatchCriteria other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the contract types as ordered sequences, so the same values in a different order,
      // or with different repeat counts, are unequal.
      if(!contractTypes_.Equals(other.contractTypes_)) return false;
      // Inactive alternatives read as null on both sides, so each of these checks passes unless
      // that alternative is active on at least one side.
      if (!object.Equals(Keys, other.Keys)) return false;
      if (!object.Equals(Curve, other.Curve)) return false;
      if (!object.Equals(ProductIds, other.ProductIds)) return false;
      if (!object.Equals(ProductHubPairIds, other.ProductHubPairIds)) return false;
      if (!object.Equals(ProductHubGroupIds, other.ProductHubGroupIds)) return false;
      if (!object.Equals(UnderlyingIds, other.UnderlyingIds)) return false;
      // Also compares the case tags, so two instances count as equal only when the same
      // alternative is active with an equal value, or neither has one.
      if (TypeCase != other.TypeCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // XOR combines the list hash, the hash of the active alternative only, and the case number,
      // which stays consistent with `Equals`.
      int hash = 1;
      hash ^= contractTypes_.GetHashCode();
      if (typeCase_ == TypeOneofCase.Keys) hash ^= Keys.GetHashCode();
      if (typeCase_ == TypeOneofCase.Curve) hash ^= Curve.GetHashCode();
      if (typeCase_ == TypeOneofCase.ProductIds) hash ^= ProductIds.GetHashCode();
      if (typeCase_ == TypeOneofCase.ProductHubPairIds) hash ^= ProductHubPairIds.GetHashCode();
      if (typeCase_ == TypeOneofCase.ProductHubGroupIds) hash ^= ProductHubGroupIds.GetHashCode();
      if (typeCase_ == TypeOneofCase.UnderlyingIds) hash ^= UnderlyingIds.GetHashCode();
      hash ^= (int) typeCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for debugging rather than the protobuf wire bytes.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the buffer-based `InternalWriteTo` below, so both write paths produce
      // the same output.
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Tag 10 is field 1 with wire type 2, so the contract types are written as one packed,
    /// length-prefixed block of enum numbers.
    /// </summary>
    private static readonly pb::FieldCodec<global::EvdaTia.ContractType> _repeated_contractTypes_codec
        = pb::FieldCodec.ForEnum(10, x => (int) x, x => (global::EvdaTia.ContractType) x);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes fields in field-number order: the contract types first, then at most one
      // alternative, then any unknown fields.
      contractTypes_.WriteTo(ref output, _repeated_contractTypes_codec);
      if (typeCase_ == TypeOneofCase.Keys) {
        // Each raw tag is (field number << 3) | 2 for a length-delimited message: for example,
        // Keys is (2 << 3) | 2 = 18, and UnderlyingIds is (7 << 3) | 2 = 58.
        output.WriteRawTag(18);
        output.WriteMessage(Keys);
      }
      if (typeCase_ == TypeOneofCase.Curve) {
        output.WriteRawTag(26);
        output.WriteMessage(Curve);
      }
      if (typeCase_ == TypeOneofCase.ProductIds) {
        output.WriteRawTag(34);
        output.WriteMessage(ProductIds);
      }
      if (typeCase_ == TypeOneofCase.ProductHubPairIds) {
        output.WriteRawTag(42);
        output.WriteMessage(ProductHubPairIds);
      }
      if (typeCase_ == TypeOneofCase.ProductHubGroupIds) {
        output.WriteRawTag(50);
        output.WriteMessage(ProductHubGroupIds);
      }
      if (typeCase_ == TypeOneofCase.UnderlyingIds) {
        output.WriteRawTag(58);
        output.WriteMessage(UnderlyingIds);
      }
      // Writes the preserved unknown fields back out so that data this type does not understand
      // survives a read-and-write cycle.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must mirror `InternalWriteTo` exactly, since the stream relies on this size for length
      // prefixes and buffer sizing.
      int size = 0;
      size += contractTypes_.CalculateSize(_repeated_contractTypes_codec);
      if (typeCase_ == TypeOneofCase.Keys) {
        // The extra 1 counts the tag byte; field numbers 2 to 7 give tags 18 to 58, and each of
        // these fits in a single varint byte.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Keys);
      }
      if (typeCase_ == TypeOneofCase.Curve) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Curve);
      }
      if (typeCase_ == TypeOneofCase.ProductIds) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductIds);
      }
      if (typeCase_ == TypeOneofCase.ProductHubPairIds) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductHubPairIds);
      }
      if (typeCase_ == TypeOneofCase.ProductHubGroupIds) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductHubGroupIds);
      }
      if (typeCase_ == TypeOneofCase.UnderlyingIds) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnderlyingIds);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MarketDataMatchCriteria other) {
      // Merging from null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Contract types are appended, not replaced, so merging [A] into [A, B] gives [A, A, B] with
      // duplicates kept.
      contractTypes_.Add(other.contractTypes_);
      // When the other instance has no alternative, this instance keeps its own; otherwise the
      // other instance's alternative is merged in.
      switch (other.TypeCase) {
        case TypeOneofCase.Keys:
          // If a different alternative is active here, this getter returns null, so a new empty
          // value is assigned (which switches the case) and the previous alternative is discarded.
          if (Keys == null) {
            Keys = new global::EvdaTia.MarketKeyList();
          }
          Keys.MergeFrom(other.Keys);
          break;
        case TypeOneofCase.Curve:
          if (Curve == null) {
            Curve = new global::EvdaTia.ProductCurve();
          }
          Curve.MergeFrom(other.Curve);
          break;
        case TypeOneofCase.ProductIds:
          if (ProductIds == null) {
            ProductIds = new global::EvdaTia.ListInt32();
          }
          ProductIds.MergeFrom(other.ProductIds);
          break;
        case TypeOneofCase.ProductHubPairIds:
          if (ProductHubPairIds == null) {
            ProductHubPairIds = new global::EvdaTia.ListInt64();
          }
          ProductHubPairIds.MergeFrom(other.ProductHubPairIds);
          break;
        case TypeOneofCase.ProductHubGroupIds:
          if (ProductHubGroupIds == null) {
            ProductHubGroupIds = new global::EvdaTia.ListInt64();
          }
          ProductHubGroupIds.MergeFrom(other.ProductHubGroupIds);
          break;
        case TypeOneofCase.UnderlyingIds:
          if (UnderlyingIds == null) {
            UnderlyingIds = new global::EvdaTia.ListInt32();
          }
          UnderlyingIds.MergeFrom(other.UnderlyingIds);
          break;
      }

      // Merges the unknown fields from both sides; the result may be null when neither side has
      // any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to `InternalMergeFrom`, so reading into an instance that already has data merges
      // into it rather than resetting it.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads tags until ReadTag returns 0, which marks the end of this message's input.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed below, including other wire types for known field numbers, is
            // kept as an unknown field instead of failing.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Accepts field 1 both packed (tag 10, wire type 2) and unpacked (tag 8, wire type 0,
          // from (1 << 3) | 0), as the protobuf spec requires for repeated scalar fields; both
          // forms append to the list.
          case 10:
          case 8: {
            contractTypes_.AddEntriesFrom(ref input, _repeated_contractTypes_codec);
            break;
          }
          case 18: {
            // Builds into a fresh object rather than into `Keys` directly; the other alternatives
            // below follow the same pattern.
            global::EvdaTia.MarketKeyList subBuilder = new global::EvdaTia.MarketKeyList();
            // When Keys is already active, its contents are copied in first, so a repeated field 2
            // in the stream merges with the earlier one instead of replacing it.
            if (typeCase_ == TypeOneofCase.Keys) {
              subBuilder.MergeFrom(Keys);
            }
            // Reads the length-prefixed submessage into the builder; a malformed or truncated
            // payload throws from here before the assignment below.
            input.ReadMessage(subBuilder);
            // The setter makes Keys the active case, so any alternative parsed earlier is dropped
            // and the last alternative in the stream wins.
            Keys = subBuilder;
            break;
          }
          case 26: {
            global::EvdaTia.ProductCurve subBuilder = new global::EvdaTia.ProductCurve();
            if (typeCase_ == TypeOneofCase.Curve) {
              subBuilder.MergeFrom(Curve);
            }
            input.ReadMessage(subBuilder);
            Curve = subBuilder;
            break;
          }
          case 34: {
            global::EvdaTia.ListInt32 subBuilder = new global::EvdaTia.ListInt32();
            if (typeCase_ == TypeOneofCase.ProductIds) {
              subBuilder.MergeFrom(ProductIds);
            }
            input.ReadMessage(subBuilder);
            ProductIds = subBuilder;
            break;
          }
          case 42: {
            global::EvdaTia.ListInt64 subBuilder = new global::EvdaTia.ListInt64();
            if (typeCase_ == TypeOneofCase.ProductHubPairIds) {
              subBuilder.MergeFrom(ProductHubPairIds);
            }
            input.ReadMessage(subBuilder);
            ProductHubPairIds = subBuilder;
            break;
          }
          case 50: {
            global::EvdaTia.ListInt64 subBuilder = new global::EvdaTia.ListInt64();
            if (typeCase_ == TypeOneofCase.ProductHubGroupIds) {
              subBuilder.MergeFrom(ProductHubGroupIds);
            }
            input.ReadMessage(subBuilder);
            ProductHubGroupIds = subBuilder;
            break;
          }
          case 58: {
            global::EvdaTia.ListInt32 subBuilder = new global::EvdaTia.ListInt32();
            if (typeCase_ == TypeOneofCase.UnderlyingIds) {
              subBuilder.MergeFrom(UnderlyingIds);
            }
            input.ReadMessage(subBuilder);
            UnderlyingIds = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
