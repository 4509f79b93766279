/*
 * Defines two protobuf messages: PrivateOrder, which pairs an optional summary sub-message with an
 * optional info sub-message, and ContingencyOrderDetails, which carries a market key, a decimal
 * price, two flags and a oneof choosing between a hold action and a kill action. Each message
 * reads and writes the protobuf binary wire format through Google.Protobuf: WriteTo and
 * MergeFrom(CodedInputStream) hand off to the buffer-based InternalWriteTo and InternalMergeFrom,
 * and CalculateSize predicts the byte count those writers produce. Message-typed fields are null
 * when absent and are created on demand while merging, whereas bool fields treat false as absent
 * and are left off the wire. Tags the parser does not recognize are kept in _unknownFields and
 * written back after the known fields, so re-serializing a parsed message keeps them.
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
  /// Summary and Info are independent, so either, both or neither may be set, and equality,
  /// hashing, sizing and writing each consider only the ones that are non-null.
  /// </summary>
  public sealed class PrivateOrder : pb::IMessage<PrivateOrder>, pb::IBufferMessage {
    /// <summary>
    /// The factory lambda gives each parse a fresh empty instance, so Parser results never share
    /// state with earlier parses.
    /// </summary>
    private static readonly pb::MessageParser<PrivateOrder> _parser = new pb::MessageParser<PrivateOrder>(() => new PrivateOrder());
    /// <summary>
    /// Stays null until a field with an unrecognized tag is read or merged in, which is why every
    /// method below checks it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PrivateOrder> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 11 in the reflection descriptor's message list; reordering the messages in that
      // descriptor would make this return a different type.
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrder() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrder(PrivateOrder other) : this() {
      // Deep copy: each present sub-message is cloned so later edits to the copy do not reach the
      // source, and an absent field stays null.
      summary_ = other.summary_ != null ? other.summary_.Clone() : null;
      info_ = other.info_ != null ? other.info_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrder Clone() {
      return new PrivateOrder(this);
    }

    /// <summary>Field number for the "summary" field.</summary>
    public const int SummaryFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent; assigning null through the setter removes it from the
    /// encoded output.
    /// </summary>
    private global::EvdaTia.PrivateOrderSummary summary_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.PrivateOrderSummary Summary {
      get { return summary_; }
      set {
        summary_ = value;
      }
    }

    /// <summary>Field number for the "info" field.</summary>
    public const int InfoFieldNumber = 2;
    private global::EvdaTia.PrivateOrderInfo info_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.PrivateOrderInfo Info {
      get { return info_; }
      set {
        info_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as PrivateOrder);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PrivateOrder other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals tolerates null on either side, so two absent summaries compare equal, while
      // one absent and one present compare unequal; otherwise the sub-message's own Equals
      // decides.
      if (!object.Equals(Summary, other.Summary)) return false;
      if (!object.Equals(Info, other.Info)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each present part, so absent fields contribute nothing
      // and a message with no fields set hashes to 1.
      int hash = 1;
      if (summary_ != null) hash ^= Summary.GetHashCode();
      if (info_ != null) hash ^= Info.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for logging and debugging, not the binary wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes back into InternalWriteTo below through the IBufferMessage
      // interface.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (summary_ != null) {
        // Tag 10 is field 1 shifted left by 3 with wire type 2 (length-delimited); WriteMessage
        // then writes the length prefix and the body.
        output.WriteRawTag(10);
        output.WriteMessage(Summary);
      }
      if (info_ != null) {
        // Tag 18 is field 2 with wire type 2, written after field 1 so fields go out in ascending
        // number order.
        output.WriteRawTag(18);
        output.WriteMessage(Info);
      }
      if (_unknownFields != null) {
        // Unknown fields go out last, after all known fields.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (summary_ != null) {
        // One byte for the tag, since 10 fits in a single varint byte, plus ComputeMessageSize,
        // which includes the length prefix; this must stay in step with InternalWriteTo or the
        // predicted size will not match the bytes written.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Summary);
      }
      if (info_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Info);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PrivateOrder other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      if (other.summary_ != null) {
        // An absent local field is first replaced by an empty one, so merging into it yields a
        // copy; a present one has the source's set fields layered onto it instead of being
        // replaced.
        if (summary_ == null) {
          Summary = new global::EvdaTia.PrivateOrderSummary();
        }
        Summary.MergeFrom(other.Summary);
      }
      if (other.info_ != null) {
        if (info_ == null) {
          Info = new global::EvdaTia.PrivateOrderInfo();
        }
        Info.MergeFrom(other.Info);
      }
      // Unknown fields from both messages are combined rather than the source's replacing the
      // local ones.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom; reading into an already populated message merges
      // into it instead of resetting it.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the enclosing length-limited message,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any other tag, including field 1 or 2 arriving with an unexpected wire type, is
            // stored as an unknown field rather than rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reusing the existing instance means a second tag 10 in the stream merges into the
            // first Summary instead of replacing it.
            if (summary_ == null) {
              Summary = new global::EvdaTia.PrivateOrderSummary();
            }
            input.ReadMessage(Summary);
            break;
          }
          case 18: {
            if (info_ == null) {
              Info = new global::EvdaTia.PrivateOrderInfo();
            }
            input.ReadMessage(Info);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  ///ContingencyOrderAction
  /// </summary>
  public sealed class ContingencyOrderDetails : pb::IMessage<ContingencyOrderDetails>, pb::IBufferMessage {
    /// <summary>
    /// ContingencyOrderDetails keeps at most one of HoldOrder and KillOrder at a time in the
    /// orderAction oneof, tracked by orderActionCase_, alongside MarketKey, Price and the two
    /// flags.
    /// </summary>
    private static readonly pb::MessageParser<ContingencyOrderDetails> _parser = new pb::MessageParser<ContingencyOrderDetails>(() => new ContingencyOrderDetails());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ContingencyOrderDetails> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 12 in the same reflection descriptor's message list, directly after PrivateOrder.
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[12]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ContingencyOrderDetails() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ContingencyOrderDetails(ContingencyOrderDetails other) : this() {
      // Message fields are cloned deeply and the two bools are copied by value.
      marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
      price_ = other.price_ != null ? other.price_.Clone() : null;
      floatInactive_ = other.floatInactive_;
      isTradedPriceUp_ = other.isTradedPriceUp_;
      // Only the active oneof branch is cloned; when the source case is None, the copy is left
      // with no action.
      switch (other.OrderActionCase) {
        case OrderActionOneofCase.HoldOrder:
          HoldOrder = other.HoldOrder.Clone();
          break;
        case OrderActionOneofCase.KillOrder:
          KillOrder = other.KillOrder.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ContingencyOrderDetails Clone() {
      return new ContingencyOrderDetails(this);
    }

    /// <summary>Field number for the "marketKey" field.</summary>
    public const int MarketKeyFieldNumber = 1;
    /// <summary>
    /// Null means absent, and the parse and merge paths create it on demand.
    /// </summary>
    private global::EvdaTia.MarketKey marketKey_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.MarketKey MarketKey {
      get { return marketKey_; }
      set {
        marketKey_ = value;
      }
    }

    /// <summary>Field number for the "price" field.</summary>
    public const int PriceFieldNumber = 2;
    /// <summary>
    /// A sub-message, so an absent price (null) is distinct from a present DecimalValue.
    /// </summary>
    private global::Ice.Common.DecimalValue price_;
    /// <summary>
    ///0.0 if price floats on traded price.  
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue Price {
      get { return price_; }
      set {
        price_ = value;
      }
    }

    /// <summary>Field number for the "floatInactive" field.</summary>
    public const int FloatInactiveFieldNumber = 3;
    /// <summary>
    /// False is the default and is neither written nor merged, so a false flag cannot be told apart
    /// from an unset one.
    /// </summary>
    private bool floatInactive_;
    /// <summary>
    ///Float price of inactive order at most aggressive limit. false for
    ///market order.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool FloatInactive {
      get { return floatInactive_; }
      set {
        floatInactive_ = value;
      }
    }

    /// <summary>Field number for the "isTradedPriceUp" field.</summary>
    public const int IsTradedPriceUpFieldNumber = 4;
    private bool isTradedPriceUp_;
    /// <summary>
    ///Only applicable if price floats on traded price.
    ///If basedOnLastTradedPrice()==true, isTradedPriceUp()==true then B+ S-
    ///If basedOnLastTradedPrice()==true, isTradedPriceUp()==false then B- S+
    ///If basedOnLastTradedPrice()==false, isTradedPriceUp()==true then B- S+
    ///If basedOnLastTradedPrice()==false, isTradedPriceUp()==false then B+ S-
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsTradedPriceUp {
      get { return isTradedPriceUp_; }
      set {
        isTradedPriceUp_ = value;
      }
    }

    /// <summary>Field number for the "holdOrder" field.</summary>
    public const int HoldOrderFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.HoldOrder HoldOrder {
      // Returns null unless HoldOrder is the active case, so reading it while KillOrder is set
      // gives null instead of a failed cast.
      get { return orderActionCase_ == OrderActionOneofCase.HoldOrder ? (global::EvdaTia.HoldOrder) orderAction_ : null; }
      set {
        // Assigning replaces whichever branch was active; assigning null clears the oneof, so with
        // KillOrder set, HoldOrder = null leaves the case None and KillOrder reading null.
        orderAction_ = value;
        orderActionCase_ = value == null ? OrderActionOneofCase.None : OrderActionOneofCase.HoldOrder;
      }
    }

    /// <summary>Field number for the "killOrder" field.</summary>
    public const int KillOrderFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.KillOrder KillOrder {
      // Mirrors HoldOrder: null unless KillOrder is the active case.
      get { return orderActionCase_ == OrderActionOneofCase.KillOrder ? (global::EvdaTia.KillOrder) orderAction_ : null; }
      set {
        // Assigning a KillOrder discards any active HoldOrder, and assigning null clears the oneof
        // whichever branch was set.
        orderAction_ = value;
        orderActionCase_ = value == null ? OrderActionOneofCase.None : OrderActionOneofCase.KillOrder;
      }
    }

    /// <summary>
    /// Shared storage for both oneof branches; its runtime type matches orderActionCase_ only
    /// because the two setters and ClearOrderAction update the pair together.
    /// </summary>
    private object orderAction_;
    /// <summary>Enum of possible cases for the "orderAction" oneof.</summary>
    public enum OrderActionOneofCase {
      /// <summary>
      /// Case values equal the field numbers 5 and 6, and None (0) means no action is set.
      /// </summary>
      None = 0,
      HoldOrder = 5,
      KillOrder = 6,
    }
    private OrderActionOneofCase orderActionCase_ = OrderActionOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OrderActionOneofCase OrderActionCase {
      get { return orderActionCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearOrderAction() {
      // Resets the case and the stored object together so the getters and the serializer agree
      // that nothing is set.
      orderActionCase_ = OrderActionOneofCase.None;
      orderAction_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as ContingencyOrderDetails);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ContingencyOrderDetails other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(MarketKey, other.MarketKey)) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (FloatInactive != other.FloatInactive) return false;
      if (IsTradedPriceUp != other.IsTradedPriceUp) return false;
      // Inactive branches read as null, so a HoldOrder in one message and a KillOrder in the other
      // fail at the first of these comparisons.
      if (!object.Equals(HoldOrder, other.HoldOrder)) return false;
      if (!object.Equals(KillOrder, other.KillOrder)) return false;
      if (OrderActionCase != other.OrderActionCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
      if (price_ != null) hash ^= Price.GetHashCode();
      // Each flag is hashed only when true, matching how false is treated as absent elsewhere.
      if (FloatInactive != false) hash ^= FloatInactive.GetHashCode();
      if (IsTradedPriceUp != false) hash ^= IsTradedPriceUp.GetHashCode();
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) hash ^= HoldOrder.GetHashCode();
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) hash ^= KillOrder.GetHashCode();
      // The case number is mixed in as well: None XORs 0, HoldOrder XORs 5, KillOrder XORs 6.
      hash ^= (int) orderActionCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (marketKey_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(MarketKey);
      }
      if (price_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Price);
      }
      if (FloatInactive != false) {
        // Tag 24 is field 3 with wire type 0 (varint), and WriteBool emits a single byte.
        output.WriteRawTag(24);
        output.WriteBool(FloatInactive);
      }
      if (IsTradedPriceUp != false) {
        // Tag 32 is field 4 with wire type 0.
        output.WriteRawTag(32);
        output.WriteBool(IsTradedPriceUp);
      }
      // Only the active branch is written; tag 42 is field 5 with wire type 2.
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
        output.WriteRawTag(42);
        output.WriteMessage(HoldOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
        // Tag 50 is field 6 with wire type 2.
        output.WriteRawTag(50);
        output.WriteMessage(KillOrder);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (marketKey_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
      }
      if (price_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Price);
      }
      if (FloatInactive != false) {
        // One tag byte plus one value byte, so each true flag adds 2 bytes; both true add 4.
        size += 1 + 1;
      }
      if (IsTradedPriceUp != false) {
        size += 1 + 1;
      }
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
        // Sized only for the active branch, matching the writer's case checks.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HoldOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(KillOrder);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ContingencyOrderDetails other) {
      if (other == null) {
        return;
      }
      if (other.marketKey_ != null) {
        if (marketKey_ == null) {
          MarketKey = new global::EvdaTia.MarketKey();
        }
        MarketKey.MergeFrom(other.MarketKey);
      }
      if (other.price_ != null) {
        if (price_ == null) {
          Price = new global::Ice.Common.DecimalValue();
        }
        Price.MergeFrom(other.Price);
      }
      // Only a true value is copied, so a false in the source cannot clear a true here.
      if (other.FloatInactive != false) {
        FloatInactive = other.FloatInactive;
      }
      if (other.IsTradedPriceUp != false) {
        IsTradedPriceUp = other.IsTradedPriceUp;
      }
      // Switches on the source's case: if the source holds HoldOrder while this holds KillOrder,
      // the HoldOrder getter reads null, so a new HoldOrder replaces the KillOrder before merging;
      // matching branches merge in place.
      switch (other.OrderActionCase) {
        case OrderActionOneofCase.HoldOrder:
          if (HoldOrder == null) {
            HoldOrder = new global::EvdaTia.HoldOrder();
          }
          HoldOrder.MergeFrom(other.HoldOrder);
          break;
        case OrderActionOneofCase.KillOrder:
          if (KillOrder == null) {
            KillOrder = new global::EvdaTia.KillOrder();
          }
          KillOrder.MergeFrom(other.KillOrder);
          break;
      }

      // Unknown fields from both messages are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reusing the existing instance makes a repeated tag 10 merge into the same MarketKey.
            if (marketKey_ == null) {
              MarketKey = new global::EvdaTia.MarketKey();
            }
            input.ReadMessage(MarketKey);
            break;
          }
          case 18: {
            // As with MarketKey, repeated price entries merge into one DecimalValue.
            if (price_ == null) {
              Price = new global::Ice.Common.DecimalValue();
            }
            input.ReadMessage(Price);
            break;
          }
          case 24: {
            // A repeated flag tag overwrites, so the last value in the stream wins.
            FloatInactive = input.ReadBool();
            break;
          }
          case 32: {
            IsTradedPriceUp = input.ReadBool();
            break;
          }
          case 42: {
            // A fresh HoldOrder is seeded from the current one only when HoldOrder is already
            // active, then read and assigned; a repeated tag 42 therefore merges, while a tag 42
            // after tag 50 discards the KillOrder.
            global::EvdaTia.HoldOrder subBuilder = new global::EvdaTia.HoldOrder();
            if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
              subBuilder.MergeFrom(HoldOrder);
            }
            input.ReadMessage(subBuilder);
            HoldOrder = subBuilder;
            break;
          }
          case 50: {
            // Same pattern for KillOrder: a tag 50 merges into an active KillOrder but replaces an
            // active HoldOrder.
            global::EvdaTia.KillOrder subBuilder = new global::EvdaTia.KillOrder();
            if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
              subBuilder.MergeFrom(KillOrder);
            }
            input.ReadMessage(subBuilder);
            KillOrder = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
