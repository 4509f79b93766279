/*
 * Holds one order-change entry as a protobuf message whose single oneof "Item" carries exactly one
 * of eleven values, or none: a long, a string, a bool, four DecimalValue messages and four other
 * message types. All values share the untyped slot item_, and itemCase_ records which property
 * owns it, so every accessor, Equals, GetHashCode, CalculateSize, InternalWriteTo and both
 * MergeFrom paths branch on itemCase_. Writing goes from WriteTo to WriteRawMessage to
 * InternalWriteTo. Reading goes through MergeFrom(CodedInputStream) or Parser to
 * InternalMergeFrom, which reads tags until the input ends. Fields the reader does not recognize
 * are kept in _unknownFields and carried through copy, merge, size, write, equality and hash.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {
  /// <summary>
  /// Implements IBufferMessage, so the span-based reader and writer call InternalMergeFrom and
  /// InternalWriteTo directly.
  /// </summary>
  public sealed class PrivateOrderChangeItem : pb::IMessage<PrivateOrderChangeItem>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory builds an empty instance for each parse; Parser exposes it.
    /// </summary>
    private static readonly pb::MessageParser<PrivateOrderChangeItem> _parser = new pb::MessageParser<PrivateOrderChangeItem>(() => new PrivateOrderChangeItem());
    /// <summary>
    /// Wire fields whose tags this type does not handle. It stays null until one is read or merged
    /// in, so every use either checks for null or goes through UnknownFieldSet helpers that accept
    /// null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PrivateOrderChangeItem> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is taken by position from the reflection class's message list rather than
      // by name, so it depends on that list's order.
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[20]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The interface form returns the same static descriptor, so reflection through IMessage and
      // direct access agree.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderChangeItem() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderChangeItem(PrivateOrderChangeItem other) : this() {
      // Only the active case is copied; with ItemCase None nothing is assigned, and the copy stays
      // empty apart from unknown fields.
      switch (other.ItemCase) {
        case ItemOneofCase.ComplianceKey:
          // Long, string and bool values are assigned directly; a string instance ends up shared,
          // and it cannot be changed through either message because strings are immutable.
          ComplianceKey = other.ComplianceKey;
          break;
        case ItemOneofCase.QuantityDelta:
          // Message values are deep-copied with Clone, so edits to the copy's sub-message do not
          // reach the source.
          QuantityDelta = other.QuantityDelta.Clone();
          break;
        case ItemOneofCase.MaxShowQuantity:
          MaxShowQuantity = other.MaxShowQuantity.Clone();
          break;
        case ItemOneofCase.StopPrice:
          StopPrice = other.StopPrice.Clone();
          break;
        case ItemOneofCase.Price:
          Price = other.Price.Clone();
          break;
        case ItemOneofCase.Memo:
          Memo = other.Memo;
          break;
        case ItemOneofCase.ClearingInfo:
          ClearingInfo = other.ClearingInfo.Clone();
          break;
        case ItemOneofCase.ActivateOrder:
          ActivateOrder = other.ActivateOrder.Clone();
          break;
        case ItemOneofCase.HoldOrder:
          HoldOrder = other.HoldOrder.Clone();
          break;
        case ItemOneofCase.TimeInForce:
          TimeInForce = other.TimeInForce.Clone();
          break;
        case ItemOneofCase.Gal:
          Gal = other.Gal;
          break;
      }

      // Unknown fields are cloned too, so data kept from parsing survives a copy and is written
      // again by InternalWriteTo.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderChangeItem Clone() {
      // Clone runs the copy constructor, so the active message value is deep-copied.
      return new PrivateOrderChangeItem(this);
    }

    /// <summary>Field number for the "ComplianceKey" field.</summary>
    public const int ComplianceKeyFieldNumber = 1;
    /// <summary>Field number for the "QuantityDelta" field.</summary>
    public const int QuantityDeltaFieldNumber = 2;
    /// <summary>Field number for the "MaxShowQuantity" field.</summary>
    public const int MaxShowQuantityFieldNumber = 3;
    /// <summary>Field number for the "StopPrice" field.</summary>
    public const int StopPriceFieldNumber = 4;
    /// <summary>Field number for the "Price" field.</summary>
    public const int PriceFieldNumber = 5;
    /// <summary>Field number for the "Memo" field.</summary>
    public const int MemoFieldNumber = 6;
    /// <summary>Field number for the "ClearingInfo" field.</summary>
    public const int ClearingInfoFieldNumber = 8;
    /// <summary>Field number for the "ActivateOrder" field.</summary>
    public const int ActivateOrderFieldNumber = 9;
    /// <summary>Field number for the "HoldOrder" field.</summary>
    public const int HoldOrderFieldNumber = 10;
    /// <summary>Field number for the "TimeInForce" field.</summary>
    public const int TimeInForceFieldNumber = 11;
    /// <summary>Field number for the "Gal" field.</summary>
    public const int GalFieldNumber = 12;

    /// <summary>
    /// Single storage slot shared by all eleven oneof members. It holds a boxed long or bool, a
    /// string, or a message reference, and it is only meaningful as the type named by itemCase_.
    /// Casting it to another type would throw InvalidCastException, so all access goes through the
    /// typed properties, which check the case first.
    /// </summary>
    private object item_;
    /// <summary>Enum of possible cases for the "Item" oneof.</summary>
    public enum ItemOneofCase {
      /// <summary>
      /// Enum values equal the wire field numbers, so (int)itemCase_ in GetHashCode is the active
      /// field's number; there is no member 7 because the message has no field 7.
      /// </summary>
      None = 0,
      ComplianceKey = 1,
      QuantityDelta = 2,
      MaxShowQuantity = 3,
      StopPrice = 4,
      Price = 5,
      Memo = 6,
      ClearingInfo = 8,
      ActivateOrder = 9,
      HoldOrder = 10,
      TimeInForce = 11,
      Gal = 12,
    }
    /// <summary>
    /// Starts at None, so a new message has no active member and every getter returns its default.
    /// </summary>
    private ItemOneofCase itemCase_ = ItemOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ItemOneofCase ItemCase {
      get { return itemCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearItem() {
      // Both fields are reset together to keep them consistent; item_ is nulled so a dropped
      // sub-message is no longer referenced from here.
      itemCase_ = ItemOneofCase.None;
      item_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ComplianceKey {
      // Returns 0 when another member or none is active, so a zero result does not show whether
      // ComplianceKey is set; check ItemCase for that. Setting it to 0 still selects this case and
      // puts it on the wire.
      get { return itemCase_ == ItemOneofCase.ComplianceKey ? (long) item_ : 0L; }
      set {
        item_ = value;
        itemCase_ = ItemOneofCase.ComplianceKey;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue QuantityDelta {
      // The getter yields null unless this case is active. The setter treats null as clearing the
      // whole oneof, so assigning null to QuantityDelta also discards any other active member, not
      // only QuantityDelta.
      get { return itemCase_ == ItemOneofCase.QuantityDelta ? (global::Ice.Common.DecimalValue) item_ : null; }
      set {
        item_ = value;
        // A non-null value replaces whatever member was active before; the previous value is
        // dropped without being merged.
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.QuantityDelta;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue MaxShowQuantity {
      get { return itemCase_ == ItemOneofCase.MaxShowQuantity ? (global::Ice.Common.DecimalValue) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.MaxShowQuantity;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue StopPrice {
      get { return itemCase_ == ItemOneofCase.StopPrice ? (global::Ice.Common.DecimalValue) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.StopPrice;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue Price {
      get { return itemCase_ == ItemOneofCase.Price ? (global::Ice.Common.DecimalValue) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.Price;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Memo {
      // Returns an empty string rather than null when another case is active.
      get { return itemCase_ == ItemOneofCase.Memo ? (string) item_ : ""; }
      set {
        // Null is rejected with an exception before any state changes, so a null Memo never clears
        // the oneof the way null clears the message-typed members.
        item_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        itemCase_ = ItemOneofCase.Memo;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ClearingInfo ClearingInfo {
      // The same rule as the DecimalValue members applies here and to ActivateOrder, HoldOrder and
      // TimeInForce: null clears the oneof, and a non-null value selects this case.
      get { return itemCase_ == ItemOneofCase.ClearingInfo ? (global::EvdaTia.ClearingInfo) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.ClearingInfo;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ActivateOrder ActivateOrder {
      get { return itemCase_ == ItemOneofCase.ActivateOrder ? (global::EvdaTia.ActivateOrder) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.ActivateOrder;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.HoldOrder HoldOrder {
      get { return itemCase_ == ItemOneofCase.HoldOrder ? (global::EvdaTia.HoldOrder) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.HoldOrder;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.TimeInForce TimeInForce {
      get { return itemCase_ == ItemOneofCase.TimeInForce ? (global::EvdaTia.TimeInForce) item_ : null; }
      set {
        item_ = value;
        itemCase_ = value == null ? ItemOneofCase.None : ItemOneofCase.TimeInForce;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Gal {
      // As with ComplianceKey, false is both the default and a settable value; setting Gal to
      // false still makes Gal the active case and writes tag 96 with a 0 byte.
      get { return itemCase_ == ItemOneofCase.Gal ? (bool) item_ : false; }
      set {
        item_ = value;
        itemCase_ = ItemOneofCase.Gal;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Any object that is not a PrivateOrderChangeItem, including null, becomes null through the
      // as cast and so compares unequal.
      return Equals(other as PrivateOrderChangeItem);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PrivateOrderChangeItem other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each accessor returns a default for inactive members, so these comparisons alone cannot
      // tell a message with ComplianceKey = 0 from an empty one. The ItemCase check below settles
      // that case: ComplianceKey against None is unequal.
      if (ComplianceKey != other.ComplianceKey) return false;
      // object.Equals handles both-null and otherwise calls the sub-message's own Equals, so
      // DecimalValue and the other messages compare by content.
      if (!object.Equals(QuantityDelta, other.QuantityDelta)) return false;
      if (!object.Equals(MaxShowQuantity, other.MaxShowQuantity)) return false;
      if (!object.Equals(StopPrice, other.StopPrice)) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (Memo != other.Memo) return false;
      if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
      if (!object.Equals(ActivateOrder, other.ActivateOrder)) return false;
      if (!object.Equals(HoldOrder, other.HoldOrder)) return false;
      if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
      if (Gal != other.Gal) return false;
      if (ItemCase != other.ItemCase) return false;
      // Unknown fields take part too, so two messages with the same Item but different
      // unrecognized wire data are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in only the active member's hash, then the case number,
      // which keeps it consistent with Equals, since Equals also depends on ItemCase. Example:
      // with Gal = true the result is 1 ^ true.GetHashCode() ^ 12.
      int hash = 1;
      if (itemCase_ == ItemOneofCase.ComplianceKey) hash ^= ComplianceKey.GetHashCode();
      if (itemCase_ == ItemOneofCase.QuantityDelta) hash ^= QuantityDelta.GetHashCode();
      if (itemCase_ == ItemOneofCase.MaxShowQuantity) hash ^= MaxShowQuantity.GetHashCode();
      if (itemCase_ == ItemOneofCase.StopPrice) hash ^= StopPrice.GetHashCode();
      if (itemCase_ == ItemOneofCase.Price) hash ^= Price.GetHashCode();
      if (itemCase_ == ItemOneofCase.Memo) hash ^= Memo.GetHashCode();
      if (itemCase_ == ItemOneofCase.ClearingInfo) hash ^= ClearingInfo.GetHashCode();
      if (itemCase_ == ItemOneofCase.ActivateOrder) hash ^= ActivateOrder.GetHashCode();
      if (itemCase_ == ItemOneofCase.HoldOrder) hash ^= HoldOrder.GetHashCode();
      if (itemCase_ == ItemOneofCase.TimeInForce) hash ^= TimeInForce.GetHashCode();
      if (itemCase_ == ItemOneofCase.Gal) hash ^= Gal.GetHashCode();
      hash ^= (int) itemCase_;
      if (_unknownFields != null) {
        // Included only when present; an instance without unknown fields skips this, matching
        // Equals, where two null sets are equal.
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text meant for diagnostics rather than for the binary wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Routes through the buffer-based writer, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag is (field number << 3) | wire type: 8 is field 1 as a varint, 18 is field 2
      // length-delimited, and 96 is field 12 as a varint. Because itemCase_ holds one value, at
      // most one of these blocks runs, so at most one Item field is written.
      if (itemCase_ == ItemOneofCase.ComplianceKey) {
        output.WriteRawTag(8);
        // WriteInt64 uses a plain varint, so a negative key takes ten bytes; CalculateSize
        // accounts for this through ComputeInt64Size.
        output.WriteInt64(ComplianceKey);
      }
      if (itemCase_ == ItemOneofCase.QuantityDelta) {
        output.WriteRawTag(18);
        // WriteMessage writes the sub-message's length as a prefix and then its body.
        output.WriteMessage(QuantityDelta);
      }
      if (itemCase_ == ItemOneofCase.MaxShowQuantity) {
        output.WriteRawTag(26);
        output.WriteMessage(MaxShowQuantity);
      }
      if (itemCase_ == ItemOneofCase.StopPrice) {
        output.WriteRawTag(34);
        output.WriteMessage(StopPrice);
      }
      if (itemCase_ == ItemOneofCase.Price) {
        output.WriteRawTag(42);
        output.WriteMessage(Price);
      }
      if (itemCase_ == ItemOneofCase.Memo) {
        output.WriteRawTag(50);
        // Memo is written as a length-prefixed UTF-8 string.
        output.WriteString(Memo);
      }
      if (itemCase_ == ItemOneofCase.ClearingInfo) {
        // Tag 66 is field 8 with wire type 2; field numbers jump from 6 to 8 here, as in the
        // constants.
        output.WriteRawTag(66);
        output.WriteMessage(ClearingInfo);
      }
      if (itemCase_ == ItemOneofCase.ActivateOrder) {
        output.WriteRawTag(74);
        output.WriteMessage(ActivateOrder);
      }
      if (itemCase_ == ItemOneofCase.HoldOrder) {
        output.WriteRawTag(82);
        output.WriteMessage(HoldOrder);
      }
      if (itemCase_ == ItemOneofCase.TimeInForce) {
        output.WriteRawTag(90);
        output.WriteMessage(TimeInForce);
      }
      if (itemCase_ == ItemOneofCase.Gal) {
        output.WriteRawTag(96);
        output.WriteBool(Gal);
      }
      if (_unknownFields != null) {
        // Unrecognized fields are written after the known field, in the form they were read, so a
        // parse-then-write round trip keeps them.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // This must add up exactly what InternalWriteTo emits, since buffers are sized from it. All
      // field numbers here are below 16, so every tag fits in one byte, which is the leading 1 in
      // each term.
      int size = 0;
      if (itemCase_ == ItemOneofCase.ComplianceKey) {
        // For example, ComplianceKey = 300 is a two-byte varint, so this adds 1 + 2 = 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ComplianceKey);
      }
      if (itemCase_ == ItemOneofCase.QuantityDelta) {
        // ComputeMessageSize covers the length prefix plus the sub-message's body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(QuantityDelta);
      }
      if (itemCase_ == ItemOneofCase.MaxShowQuantity) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MaxShowQuantity);
      }
      if (itemCase_ == ItemOneofCase.StopPrice) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StopPrice);
      }
      if (itemCase_ == ItemOneofCase.Price) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Price);
      }
      if (itemCase_ == ItemOneofCase.Memo) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Memo);
      }
      if (itemCase_ == ItemOneofCase.ClearingInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
      }
      if (itemCase_ == ItemOneofCase.ActivateOrder) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ActivateOrder);
      }
      if (itemCase_ == ItemOneofCase.HoldOrder) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HoldOrder);
      }
      if (itemCase_ == ItemOneofCase.TimeInForce) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
      }
      if (itemCase_ == ItemOneofCase.Gal) {
        // One tag byte plus one byte for the bool varint, whether the value is true or false.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PrivateOrderChangeItem other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      // Only the source's active member is merged; if the source has ItemCase None, this switch
      // does nothing and only unknown fields are merged. A scalar or string from the source
      // replaces whatever member was active here.
      switch (other.ItemCase) {
        case ItemOneofCase.ComplianceKey:
          ComplianceKey = other.ComplianceKey;
          break;
        case ItemOneofCase.QuantityDelta:
          // The getter returns null when this message holds a different case, so a fresh instance
          // is created, which also switches the oneof to QuantityDelta and drops the old member.
          // When this message already holds a QuantityDelta, the source is merged into that
          // existing instance field by field, so any other holder of that instance sees the
          // change.
          if (QuantityDelta == null) {
            QuantityDelta = new global::Ice.Common.DecimalValue();
          }
          QuantityDelta.MergeFrom(other.QuantityDelta);
          break;
        case ItemOneofCase.MaxShowQuantity:
          if (MaxShowQuantity == null) {
            MaxShowQuantity = new global::Ice.Common.DecimalValue();
          }
          MaxShowQuantity.MergeFrom(other.MaxShowQuantity);
          break;
        case ItemOneofCase.StopPrice:
          if (StopPrice == null) {
            StopPrice = new global::Ice.Common.DecimalValue();
          }
          StopPrice.MergeFrom(other.StopPrice);
          break;
        case ItemOneofCase.Price:
          if (Price == null) {
            Price = new global::Ice.Common.DecimalValue();
          }
          Price.MergeFrom(other.Price);
          break;
        case ItemOneofCase.Memo:
          Memo = other.Memo;
          break;
        case ItemOneofCase.ClearingInfo:
          if (ClearingInfo == null) {
            ClearingInfo = new global::EvdaTia.ClearingInfo();
          }
          ClearingInfo.MergeFrom(other.ClearingInfo);
          break;
        case ItemOneofCase.ActivateOrder:
          if (ActivateOrder == null) {
            ActivateOrder = new global::EvdaTia.ActivateOrder();
          }
          ActivateOrder.MergeFrom(other.ActivateOrder);
          break;
        case ItemOneofCase.HoldOrder:
          if (HoldOrder == null) {
            HoldOrder = new global::EvdaTia.HoldOrder();
          }
          HoldOrder.MergeFrom(other.HoldOrder);
          break;
        case ItemOneofCase.TimeInForce:
          if (TimeInForce == null) {
            TimeInForce = new global::EvdaTia.TimeInForce();
          }
          TimeInForce.MergeFrom(other.TimeInForce);
          break;
        case ItemOneofCase.Gal:
          Gal = other.Gal;
          break;
      }

      // Unknown fields from both sides are combined; UnknownFieldSet.MergeFrom accepts null on
      // either side.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to the buffer-based reader, which ends up in InternalMergeFrom.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; reading into a message
      // that already has content merges into it rather than resetting it first.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case here is kept in _unknownFields instead of being dropped. This
            // includes a field-7 tag and a known field number sent with another wire type, such as
            // 16.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A later Item field on the wire replaces an earlier one: reading tag 8 and then tag
            // 96 leaves only Gal set.
            ComplianceKey = input.ReadInt64();
            break;
          }
          case 18: {
            // A new builder is filled and then assigned, so the instance previously held is not
            // modified. When the same field repeats on the wire, the earlier value is merged into
            // the builder first, so repeated occurrences combine instead of the last one replacing
            // the rest.
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (itemCase_ == ItemOneofCase.QuantityDelta) {
              subBuilder.MergeFrom(QuantityDelta);
            }
            input.ReadMessage(subBuilder);
            QuantityDelta = subBuilder;
            break;
          }
          case 26: {
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (itemCase_ == ItemOneofCase.MaxShowQuantity) {
              subBuilder.MergeFrom(MaxShowQuantity);
            }
            input.ReadMessage(subBuilder);
            MaxShowQuantity = subBuilder;
            break;
          }
          case 34: {
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (itemCase_ == ItemOneofCase.StopPrice) {
              subBuilder.MergeFrom(StopPrice);
            }
            input.ReadMessage(subBuilder);
            StopPrice = subBuilder;
            break;
          }
          case 42: {
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (itemCase_ == ItemOneofCase.Price) {
              subBuilder.MergeFrom(Price);
            }
            input.ReadMessage(subBuilder);
            Price = subBuilder;
            break;
          }
          case 50: {
            // ReadString decodes UTF-8; when Memo repeats on the wire, the last value is kept.
            Memo = input.ReadString();
            break;
          }
          case 66: {
            global::EvdaTia.ClearingInfo subBuilder = new global::EvdaTia.ClearingInfo();
            if (itemCase_ == ItemOneofCase.ClearingInfo) {
              subBuilder.MergeFrom(ClearingInfo);
            }
            input.ReadMessage(subBuilder);
            ClearingInfo = subBuilder;
            break;
          }
          case 74: {
            global::EvdaTia.ActivateOrder subBuilder = new global::EvdaTia.ActivateOrder();
            if (itemCase_ == ItemOneofCase.ActivateOrder) {
              subBuilder.MergeFrom(ActivateOrder);
            }
            input.ReadMessage(subBuilder);
            ActivateOrder = subBuilder;
            break;
          }
          case 82: {
            global::EvdaTia.HoldOrder subBuilder = new global::EvdaTia.HoldOrder();
            if (itemCase_ == ItemOneofCase.HoldOrder) {
              subBuilder.MergeFrom(HoldOrder);
            }
            input.ReadMessage(subBuilder);
            HoldOrder = subBuilder;
            break;
          }
          case 90: {
            global::EvdaTia.TimeInForce subBuilder = new global::EvdaTia.TimeInForce();
            if (itemCase_ == ItemOneofCase.TimeInForce) {
              subBuilder.MergeFrom(TimeInForce);
            }
            input.ReadMessage(subBuilder);
            TimeInForce = subBuilder;
            break;
          }
          case 96: {
            // ReadBool treats any nonzero varint as true.
            Gal = input.ReadBool();
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
