/*
 * Defines three protocol buffer messages that describe which reference data a message producer
 * wishes to receive. The criteria message has a "type" oneof that holds at most one interest kind:
 * market type, product, hub, product-hub pair, product-hub group or strip. The market type and
 * product interest messages are built only from boolean flags. Each type parses from a
 * CodedInputStream, writes to a CodedOutputStream, and merges, clones and compares by value.
 * CalculateSize and WriteTo visit the same fields under the same conditions, so the size computed
 * in advance matches what is written. Fields not recognised during parsing are kept in an
 * unknown-field set and written out again, so they survive a parse-and-write cycle.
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
/// Reference data interest criteria.
///
/// Range of reference data that message producer wishes to receive.
/// </summary>
public sealed class ReferenceDataInterestCriteria : pb::IMessage<ReferenceDataInterestCriteria>
{
    /// <summary>
    /// Shared parser whose factory lambda supplies a new empty message for each parse; it is
    /// exposed through Parser.
    /// </summary>
    private static readonly pb::MessageParser<ReferenceDataInterestCriteria> _parser = new pb::MessageParser<ReferenceDataInterestCriteria>(() => new ReferenceDataInterestCriteria());
    /// <summary>
    /// Holds fields read from the wire that this class does not handle; it stays null unless
    /// unknown data is parsed, merged or cloned in, and WriteTo and CalculateSize both include it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ReferenceDataInterestCriteria> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Finds this type's descriptor by position, as the fifth entry in the message list of
      // ReferenceDataMessagesReflection, so the index has to match the order of messages in that
      // file descriptor.
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit IMessage member forwards to the static descriptor, so instance-level and
      // type-level reflection see the same descriptor.
      get { return Descriptor; }
    }

    /// <summary>
    /// A new message has no oneof case set and no unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataInterestCriteria() {
    }

    /// <summary>
    /// Deep copy: only the active oneof case is copied, by cloning its sub-message, so later
    /// changes to the copy's nested message leave the source untouched; when other.TypeCase is None
    /// the switch matches nothing and the copy stays empty.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataInterestCriteria(ReferenceDataInterestCriteria other) : this() {
      switch (other.TypeCase) {
        case TypeOneofCase.MarketType:
          MarketType = other.MarketType.Clone();
          break;
        case TypeOneofCase.Product:
          Product = other.Product.Clone();
          break;
        case TypeOneofCase.Hub:
          Hub = other.Hub.Clone();
          break;
        case TypeOneofCase.ProductHubPair:
          ProductHubPair = other.ProductHubPair.Clone();
          break;
        case TypeOneofCase.ProductHubGroup:
          ProductHubGroup = other.ProductHubGroup.Clone();
          break;
        case TypeOneofCase.Strip:
          Strip = other.Strip.Clone();
          break;
      }

      // Unknown fields are cloned too, so the copy keeps the source's unrecognised data.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataInterestCriteria Clone() {
      // Clone relies on the copy constructor, so both follow the same deep-copy rules.
      return new ReferenceDataInterestCriteria(this);
    }

    /// <summary>Field number for the "market_type" field.</summary>
    public const int MarketTypeFieldNumber = 1;
    /// <summary>
    /// Market type interest. Must be set if 'product', 'hub', 'product_hub_pair'
    /// or 'product_hub_group' are set.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest MarketType {
      // Returns the stored object only while the case is MarketType; otherwise it returns null,
      // even though type_ may hold another case's message.
      get { return typeCase_ == TypeOneofCase.MarketType ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest) type_ : null; }
      set {
        // Setting a value replaces whatever case was active, because all six cases share the
        // single type_ slot.
        type_ = value;
        // A null value clears the whole oneof; for example, assigning MarketType = null while Hub
        // is active also drops the Hub message and leaves TypeCase at None.
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.MarketType;
      }
    }

    /// <summary>Field number for the "product" field.</summary>
    public const int ProductFieldNumber = 2;
    /// <summary>
    /// Product interest.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest Product {
      // Non-null only while TypeCase is Product, following the same pattern as MarketType.
      get { return typeCase_ == TypeOneofCase.Product ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest) type_ : null; }
      set {
        type_ = value;
        // As with every case setter here, null resets TypeCase to None no matter which case was
        // active before.
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.Product;
      }
    }

    /// <summary>Field number for the "hub" field.</summary>
    public const int HubFieldNumber = 3;
    /// <summary>
    /// Hub interest.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest Hub {
      // Non-null only while TypeCase is Hub.
      get { return typeCase_ == TypeOneofCase.Hub ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.Hub;
      }
    }

    /// <summary>Field number for the "product_hub_pair" field.</summary>
    public const int ProductHubPairFieldNumber = 4;
    /// <summary>
    /// Product Hub Pair interest.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest ProductHubPair {
      // Non-null only while TypeCase is ProductHubPair.
      get { return typeCase_ == TypeOneofCase.ProductHubPair ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ProductHubPair;
      }
    }

    /// <summary>Field number for the "product_hub_group" field.</summary>
    public const int ProductHubGroupFieldNumber = 5;
    /// <summary>
    /// Product Hub Group interest.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest ProductHubGroup {
      // Non-null only while TypeCase is ProductHubGroup.
      get { return typeCase_ == TypeOneofCase.ProductHubGroup ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ProductHubGroup;
      }
    }

    /// <summary>Field number for the "strip" field.</summary>
    public const int StripFieldNumber = 6;
    /// <summary>
    /// Strip interest.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest Strip {
      // Non-null only while TypeCase is Strip.
      get { return typeCase_ == TypeOneofCase.Strip ? (global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest) type_ : null; }
      set {
        type_ = value;
        typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.Strip;
      }
    }

    /// <summary>
    /// A single slot shared by all six oneof cases; the getters cast it according to typeCase_, so
    /// the setters and ClearType always update both fields together.
    /// </summary>
    private object type_;
    /// <summary>Enum of possible cases for the "type" oneof.</summary>
    public enum TypeOneofCase {
      /// <summary>
      /// None (0) means no interest kind is set; each other value equals the field number of its
      /// case, from 1 to 6.
      /// </summary>
      None = 0,
      MarketType = 1,
      Product = 2,
      Hub = 3,
      ProductHubPair = 4,
      ProductHubGroup = 5,
      Strip = 6,
    }
    /// <summary>
    /// Starts at None, so a fresh message reports no case and all six getters return null.
    /// </summary>
    private TypeOneofCase typeCase_ = TypeOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TypeOneofCase TypeCase {
      get { return typeCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearType() {
      // Resets both the case and the stored object, which gives the same state as a newly
      // constructed message.
      typeCase_ = TypeOneofCase.None;
      type_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Objects of any other type become null through the as-cast and therefore compare unequal.
      return Equals(other as ReferenceDataInterestCriteria);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataInterestCriteria other) {
      // Null is never equal to an existing message.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each getter returns null for inactive cases, so these six checks compare the active
      // sub-message by value and pass trivially for cases that neither message holds.
      if (!object.Equals(MarketType, other.MarketType)) return false;
      if (!object.Equals(Product, other.Product)) return false;
      if (!object.Equals(Hub, other.Hub)) return false;
      if (!object.Equals(ProductHubPair, other.ProductHubPair)) return false;
      if (!object.Equals(ProductHubGroup, other.ProductHubGroup)) return false;
      if (!object.Equals(Strip, other.Strip)) return false;
      if (TypeCase != other.TypeCase) return false;
      // Unknown fields take part in equality, so two messages with the same known content but
      // different unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the active sub-message's hash and the case number, so equal
      // messages give equal hashes; for example, an empty message with no unknown fields hashes to
      // 1 ^ 0 = 1.
      int hash = 1;
      if (typeCase_ == TypeOneofCase.MarketType) hash ^= MarketType.GetHashCode();
      if (typeCase_ == TypeOneofCase.Product) hash ^= Product.GetHashCode();
      if (typeCase_ == TypeOneofCase.Hub) hash ^= Hub.GetHashCode();
      if (typeCase_ == TypeOneofCase.ProductHubPair) hash ^= ProductHubPair.GetHashCode();
      if (typeCase_ == TypeOneofCase.ProductHubGroup) hash ^= ProductHubGroup.GetHashCode();
      if (typeCase_ == TypeOneofCase.Strip) hash ^= Strip.GetHashCode();
      // Mixing in the case number makes the hash depend on which case is active, not only on the
      // sub-message's content.
      hash ^= (int) typeCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces diagnostic JSON text from the protobuf library, suited to logging and debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Only the active case is written. Tag 10 is field 1 with wire type 2 (length-delimited),
      // computed as (1 << 3) | 2. The later cases use 18, 26, 34, 42 and 50 for fields 2 to 6 in
      // the same way.
      if (typeCase_ == TypeOneofCase.MarketType) {
        output.WriteRawTag(10);
        // WriteMessage writes the sub-message's length prefix before its body.
        output.WriteMessage(MarketType);
      }
      if (typeCase_ == TypeOneofCase.Product) {
        output.WriteRawTag(18);
        output.WriteMessage(Product);
      }
      if (typeCase_ == TypeOneofCase.Hub) {
        output.WriteRawTag(26);
        output.WriteMessage(Hub);
      }
      if (typeCase_ == TypeOneofCase.ProductHubPair) {
        output.WriteRawTag(34);
        output.WriteMessage(ProductHubPair);
      }
      if (typeCase_ == TypeOneofCase.ProductHubGroup) {
        output.WriteRawTag(42);
        output.WriteMessage(ProductHubGroup);
      }
      if (typeCase_ == TypeOneofCase.Strip) {
        output.WriteRawTag(50);
        output.WriteMessage(Strip);
      }
      // Unknown fields are written after all known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must stay in step with WriteTo. Each case adds one byte for its tag, because tags for
      // fields 1 to 15 fit in one varint byte. It also adds ComputeMessageSize, which covers the
      // length prefix and the body.
      int size = 0;
      if (typeCase_ == TypeOneofCase.MarketType) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketType);
      }
      if (typeCase_ == TypeOneofCase.Product) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Product);
      }
      if (typeCase_ == TypeOneofCase.Hub) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Hub);
      }
      if (typeCase_ == TypeOneofCase.ProductHubPair) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductHubPair);
      }
      if (typeCase_ == TypeOneofCase.ProductHubGroup) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductHubGroup);
      }
      if (typeCase_ == TypeOneofCase.Strip) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Strip);
      }
      // Unknown fields add their own encoded size.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataInterestCriteria other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // If other has the same case as this message, its sub-message merges into the existing one.
      // If the case differs, the getter here returns null, so a new empty instance is assigned;
      // that switches the case and discards the old value. Example: this holds Hub and other holds
      // Product, so the result holds only Product, with other's content.
      switch (other.TypeCase) {
        case TypeOneofCase.MarketType:
          if (MarketType == null) {
            MarketType = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest();
          }
          MarketType.MergeFrom(other.MarketType);
          break;
        case TypeOneofCase.Product:
          if (Product == null) {
            Product = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest();
          }
          Product.MergeFrom(other.Product);
          break;
        case TypeOneofCase.Hub:
          if (Hub == null) {
            Hub = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest();
          }
          Hub.MergeFrom(other.Hub);
          break;
        case TypeOneofCase.ProductHubPair:
          if (ProductHubPair == null) {
            ProductHubPair = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest();
          }
          ProductHubPair.MergeFrom(other.ProductHubPair);
          break;
        case TypeOneofCase.ProductHubGroup:
          if (ProductHubGroup == null) {
            ProductHubGroup = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest();
          }
          ProductHubGroup.MergeFrom(other.ProductHubGroup);
          break;
        case TypeOneofCase.Strip:
          if (Strip == null) {
            Strip = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest();
          }
          Strip.MergeFrom(other.Strip);
          break;
      }

      // Unknown fields from both messages are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed below is stored as an unknown field rather than rejected,
            // including a known field number that arrives with a different wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // A new builder is seeded with the current value only when MarketType is already the
            // active case. Repeated occurrences of field 1 on the wire therefore combine, while a
            // field from another case replaces the oneof outright.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest();
            if (typeCase_ == TypeOneofCase.MarketType) {
              subBuilder.MergeFrom(MarketType);
            }
            // ReadMessage reads the length prefix and parses that many bytes into subBuilder.
            input.ReadMessage(subBuilder);
            // Assigning through the setter makes MarketType the active case and drops any other
            // case.
            MarketType = subBuilder;
            break;
          }
          case 18: {
            // Same seeding rule for field 2: existing Product content is kept only if Product is
            // already active.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest();
            if (typeCase_ == TypeOneofCase.Product) {
              subBuilder.MergeFrom(Product);
            }
            input.ReadMessage(subBuilder);
            Product = subBuilder;
            break;
          }
          case 26: {
            // Same seeding rule for field 3 and Hub.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest();
            if (typeCase_ == TypeOneofCase.Hub) {
              subBuilder.MergeFrom(Hub);
            }
            input.ReadMessage(subBuilder);
            Hub = subBuilder;
            break;
          }
          case 34: {
            // Same seeding rule for field 4 and ProductHubPair.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest();
            if (typeCase_ == TypeOneofCase.ProductHubPair) {
              subBuilder.MergeFrom(ProductHubPair);
            }
            input.ReadMessage(subBuilder);
            ProductHubPair = subBuilder;
            break;
          }
          case 42: {
            // Same seeding rule for field 5 and ProductHubGroup.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest();
            if (typeCase_ == TypeOneofCase.ProductHubGroup) {
              subBuilder.MergeFrom(ProductHubGroup);
            }
            input.ReadMessage(subBuilder);
            ProductHubGroup = subBuilder;
            break;
          }
          case 50: {
            // Same seeding rule for field 6 and Strip.
            global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest subBuilder = new global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest();
            if (typeCase_ == TypeOneofCase.Strip) {
              subBuilder.MergeFrom(Strip);
            }
            input.ReadMessage(subBuilder);
            Strip = subBuilder;
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Reference market type data interest.
  /// </summary>
  public sealed class ReferenceDataMarketTypeInterest : pb::IMessage<ReferenceDataMarketTypeInterest>
  {
    /// <summary>
    /// Shared parser that creates an empty ReferenceDataMarketTypeInterest for each parse.
    /// </summary>
    private static readonly pb::MessageParser<ReferenceDataMarketTypeInterest> _parser = new pb::MessageParser<ReferenceDataMarketTypeInterest>(() => new ReferenceDataMarketTypeInterest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ReferenceDataMarketTypeInterest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Sixth entry in the reflection message list, one position after
      // ReferenceDataInterestCriteria.
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMarketTypeInterest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMarketTypeInterest(ReferenceDataMarketTypeInterest other) : this() {
      // Both flags are plain bools, so copying them by value completes the copy; only the
      // unknown-field set needs cloning.
      definition_ = other.definition_;
      idOnly_ = other.idOnly_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataMarketTypeInterest Clone() {
      return new ReferenceDataMarketTypeInterest(this);
    }

    /// <summary>Field number for the "definition" field.</summary>
    public const int DefinitionFieldNumber = 1;
    /// <summary>
    /// Proto3 scalar: false is the default and is not written to the wire.
    /// </summary>
    private bool definition_;
    /// <summary>
    /// Definition flag.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Definition {
      get { return definition_; }
      set {
        definition_ = value;
      }
    }

    /// <summary>Field number for the "id_only" field.</summary>
    public const int IdOnlyFieldNumber = 2;
    /// <summary>
    /// Also defaults to false and is only serialised when true.
    /// </summary>
    private bool idOnly_;
    /// <summary>
    /// Tag interest flag. If set, it means that it is only interested in market type tag id.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IdOnly {
      get { return idOnly_; }
      set {
        idOnly_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataMarketTypeInterest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataMarketTypeInterest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Flags are compared directly, so false on one side and true on the other makes the messages
      // unequal.
      if (Definition != other.Definition) return false;
      if (IdOnly != other.IdOnly) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // False flags are skipped, in line with default values not being serialised; with only
      // IdOnly true, the hash is 1 ^ true.GetHashCode(), which is 1 ^ 1 = 0.
      if (Definition != false) hash ^= Definition.GetHashCode();
      if (IdOnly != false) hash ^= IdOnly.GetHashCode();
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
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0. Only a true value is written.
      if (Definition != false) {
        output.WriteRawTag(8);
        output.WriteBool(Definition);
      }
      if (IdOnly != false) {
        // Tag 16 is field 2 as a varint: (2 << 3) | 0.
        output.WriteRawTag(16);
        output.WriteBool(IdOnly);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Definition != false) {
        // One byte for the tag and one for the bool varint; with both flags true the size is 4
        // bytes before unknown fields.
        size += 1 + 1;
      }
      if (IdOnly != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataMarketTypeInterest other) {
      if (other == null) {
        return;
      }
      // Only true values are copied, so a merge can set a flag but never clear it; merging a
      // message with Definition false into one with Definition true leaves it true.
      if (other.Definition != false) {
        Definition = other.Definition;
      }
      if (other.IdOnly != false) {
        IdOnly = other.IdOnly;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads tags until ReadTag returns 0 at the end of the input.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unlisted tags, including field numbers 1 and 2 with an unexpected wire type, are
            // kept as unknown fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If the field appears more than once, each later value overwrites the earlier one.
            Definition = input.ReadBool();
            break;
          }
          case 16: {
            IdOnly = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Reference product data interest.
  /// </summary>
  public sealed class ReferenceDataProductInterest : pb::IMessage<ReferenceDataProductInterest>
  {
    /// <summary>
    /// Shared parser that creates an empty ReferenceDataProductInterest for each parse.
    /// </summary>
    private static readonly pb::MessageParser<ReferenceDataProductInterest> _parser = new pb::MessageParser<ReferenceDataProductInterest>(() => new ReferenceDataProductInterest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ReferenceDataProductInterest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Seventh entry in the reflection message list, just after ReferenceDataMarketTypeInterest.
      get { return global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataProductInterest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataProductInterest(ReferenceDataProductInterest other) : this() {
      // All three flags are bools copied by value; only the unknown-field set is cloned.
      definition_ = other.definition_;
      idOnly_ = other.idOnly_;
      metadata_ = other.metadata_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ReferenceDataProductInterest Clone() {
      return new ReferenceDataProductInterest(this);
    }

    /// <summary>Field number for the "definition" field.</summary>
    public const int DefinitionFieldNumber = 1;
    private bool definition_;
    /// <summary>
    /// Definition flag.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Definition {
      get { return definition_; }
      set {
        definition_ = value;
      }
    }

    /// <summary>Field number for the "id_only" field.</summary>
    public const int IdOnlyFieldNumber = 2;
    private bool idOnly_;
    /// <summary>
    /// Id interest flag. If set, it means that it is only interested in product id.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IdOnly {
      get { return idOnly_; }
      set {
        idOnly_ = value;
      }
    }

    /// <summary>Field number for the "metadata" field.</summary>
    public const int MetadataFieldNumber = 3;
    /// <summary>
    /// A third flag beyond those of the market type message; like the others, it defaults to false
    /// and is only serialised when true.
    /// </summary>
    private bool metadata_;
    /// <summary>
    /// Metadata interest flag. If set, it means that it is interested in metadata messages for the product.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Metadata {
      get { return metadata_; }
      set {
        metadata_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ReferenceDataProductInterest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ReferenceDataProductInterest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // All three flags must match, and then the unknown fields must match too.
      if (Definition != other.Definition) return false;
      if (IdOnly != other.IdOnly) return false;
      if (Metadata != other.Metadata) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only true flags contribute; with all three true the hash is 1 ^ 1 ^ 1 ^ 1 = 0, ignoring
      // unknown fields.
      if (Definition != false) hash ^= Definition.GetHashCode();
      if (IdOnly != false) hash ^= IdOnly.GetHashCode();
      if (Metadata != false) hash ^= Metadata.GetHashCode();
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
      if (Definition != false) {
        output.WriteRawTag(8);
        output.WriteBool(Definition);
      }
      if (IdOnly != false) {
        output.WriteRawTag(16);
        output.WriteBool(IdOnly);
      }
      if (Metadata != false) {
        // Tag 24 is field 3 as a varint: (3 << 3) | 0.
        output.WriteRawTag(24);
        output.WriteBool(Metadata);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // Each true flag costs two bytes, one for the tag and one for the value, so the largest
      // known-field size is 6 bytes.
      if (Definition != false) {
        size += 1 + 1;
      }
      if (IdOnly != false) {
        size += 1 + 1;
      }
      if (Metadata != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ReferenceDataProductInterest other) {
      if (other == null) {
        return;
      }
      // As in the market type message, merging copies only true flags and never clears a flag that
      // is already set.
      if (other.Definition != false) {
        Definition = other.Definition;
      }
      if (other.IdOnly != false) {
        IdOnly = other.IdOnly;
      }
      if (other.Metadata != false) {
        Metadata = other.Metadata;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which stops parsing.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Tags other than 8, 16 and 24 are kept as unknown fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            Definition = input.ReadBool();
            break;
          }
          case 16: {
            IdOnly = input.ReadBool();
            break;
          }
          case 24: {
            // Tag 24 carries the Metadata flag; if it repeats, the last value read wins.
            Metadata = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
