/*
 * Defines two protobuf message types that describe how long an order may stay in the order book.
 * TimeInForceFillAndKill declares no fields and carries only the unknown fields it reads.
 * TimeToLiveMinutes holds a minutes count and a oneof of three action sub-messages, kept in one
 * object slot with a case enum that says which member is live. For both types, WriteTo and
 * MergeFrom(CodedInputStream) hand off to the IBufferMessage methods InternalWriteTo and
 * InternalMergeFrom. CalculateSize follows the same field checks as the writer, so the computed
 * size and the written bytes stay in step.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

#region Designer generated code
namespace EvdaTia {

  #region Messages
  /// <summary>
  ///Time in force parameter that doesn't allow to rest in the order book
  ///force fill and kill will fill if the order right away and kill if not
  ///contains no data
  /// </summary>
  public sealed class TimeInForceFillAndKill : pb::IMessage<TimeInForceFillAndKill>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser per type. Its factory makes an empty instance, and each parse fills a
    /// fresh instance through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<TimeInForceFillAndKill> _parser = new pb::MessageParser<TimeInForceFillAndKill>(() => new TimeInForceFillAndKill());
    /// <summary>
    /// Holds any wire fields this type does not declare, so a read-then-write round trip keeps
    /// them. It stays null until one is read or merged in. Clone, merge, equality, hashing and
    /// writing all pass it along.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<TimeInForceFillAndKill> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by position (21) in the MessageTypes list of the
      // reflection descriptor. The index has to match this message's place in the definitions, or
      // reflection and JSON formatting will describe a different message.
      get { return global::EvdaTia.TradeSupportDefinitionsReflection.Descriptor.MessageTypes[21]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit interface member returns the same static descriptor, so a call through
      // IMessage and a call on the class give the same result.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeInForceFillAndKill() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeInForceFillAndKill(TimeInForceFillAndKill other) : this() {
      // The copy gets its own clone of the unknown-field set. Later merges into one instance then
      // do not change the other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeInForceFillAndKill Clone() {
      return new TimeInForceFillAndKill(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The `as` cast turns an object of any other type into null, and the typed overload returns
      // false for null.
      return Equals(other as TimeInForceFillAndKill);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(TimeInForceFillAndKill other) {
      // A null argument is never equal, even to an empty instance.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // With no declared fields, equality depends only on the unknown-field sets. Two freshly
      // built instances both hold null there, so they compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // The hash starts at 1. It changes only when unknown fields are present, so every empty
      // instance hashes to 1, which matches Equals.
      int hash = 1;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage sends the write into InternalWriteTo through the IBufferMessage interface.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Only unknown fields are ever written. An instance that never read any serializes to zero
      // bytes.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // The size is 0 unless unknown fields are present, which matches the zero-byte output of the
      // writer.
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(TimeInForceFillAndKill other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // Adds the other instance's unknown fields to this one's and stores the combined set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage reads the bytes through InternalMergeFrom, so both read paths share one
      // loop.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input. No fields are declared, so every tag and its
      // value goes whole into the unknown-field set.
      while ((tag = input.ReadTag()) != 0) {
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
      }
    }

  }

  /// <summary>
  ///Time in force paremeter that allows an order to rest in the order book for various amounts of time. 
  /// </summary>
  public sealed class TimeToLiveMinutes : pb::IMessage<TimeToLiveMinutes>
      , pb::IBufferMessage
  {
    /// <summary>
    /// A shared parser that builds empty TimeToLiveMinutes instances for parsing.
    /// </summary>
    private static readonly pb::MessageParser<TimeToLiveMinutes> _parser = new pb::MessageParser<TimeToLiveMinutes>(() => new TimeToLiveMinutes());
    /// <summary>
    /// Holds fields read from the wire that this type does not declare, such as tags other than 8,
    /// 18, 26 and 34.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<TimeToLiveMinutes> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 22 in the same MessageTypes list, directly after TimeInForceFillAndKill.
      get { return global::EvdaTia.TradeSupportDefinitionsReflection.Descriptor.MessageTypes[22]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeToLiveMinutes() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeToLiveMinutes(TimeToLiveMinutes other) : this() {
      // The copy takes the minutes value and deep-clones only the oneof member that is set. With
      // case None no switch branch matches, so the copy's oneof stays empty.
      minutes_ = other.minutes_;
      switch (other.OrderActionCase) {
        case OrderActionOneofCase.HoldOrder:
          HoldOrder = other.HoldOrder.Clone();
          break;
        case OrderActionOneofCase.KillOrder:
          KillOrder = other.KillOrder.Clone();
          break;
        case OrderActionOneofCase.IgnoreOrderAction:
          IgnoreOrderAction = other.IgnoreOrderAction.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TimeToLiveMinutes Clone() {
      return new TimeToLiveMinutes(this);
    }

    /// <summary>Field number for the "minutes" field.</summary>
    public const int MinutesFieldNumber = 1;
    /// <summary>
    /// Zero is both the default and the unset state. It is never written to the wire, so a message
    /// sent with 0 minutes reads back the same as one with no minutes set.
    /// </summary>
    private int minutes_;
    /// <summary>
    /// The number of minutes to let the order live in the order book without being traded
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Minutes {
      get { return minutes_; }
      set {
        // No range check is made. A negative value is accepted and, as an int32 varint, takes 10
        // bytes on the wire.
        minutes_ = value;
      }
    }

    /// <summary>Field number for the "HoldOrder" field.</summary>
    public const int HoldOrderFieldNumber = 2;
    /// <summary>
    /// An action to perform at the end of the time in force where we save the order in the database.
    /// The consumer of orders can query for any saved orders and handle them as necessary.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.HoldOrder HoldOrder {
      // Returns null unless the live case is HoldOrder, even when the shared slot holds another
      // action type.
      get { return orderActionCase_ == OrderActionOneofCase.HoldOrder ? (global::EvdaTia.HoldOrder) orderAction_ : null; }
      set {
        // Assigning any oneof member replaces whatever member was set before. Assigning null
        // clears the whole oneof. For example, with KillOrder set, `HoldOrder = null` sets the
        // case to None, and KillOrder then reads as null.
        orderAction_ = value;
        orderActionCase_ = value == null ? OrderActionOneofCase.None : OrderActionOneofCase.HoldOrder;
      }
    }

    /// <summary>Field number for the "KillOrder" field.</summary>
    public const int KillOrderFieldNumber = 3;
    /// <summary>
    /// Kill the order in the time in force expires
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.KillOrder KillOrder {
      // Returns null unless the live case is KillOrder.
      get { return orderActionCase_ == OrderActionOneofCase.KillOrder ? (global::EvdaTia.KillOrder) orderAction_ : null; }
      set {
        orderAction_ = value;
        orderActionCase_ = value == null ? OrderActionOneofCase.None : OrderActionOneofCase.KillOrder;
      }
    }

    /// <summary>Field number for the "IgnoreOrderAction" field.</summary>
    public const int IgnoreOrderActionFieldNumber = 4;
    /// <summary>
    /// Ignore the order and do no action at all when the time in force expires, will only be used if in config, tif can't have an action associated with it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::EvdaTia.IgnoreOrderAction IgnoreOrderAction {
      // Returns null unless the live case is IgnoreOrderAction.
      get { return orderActionCase_ == OrderActionOneofCase.IgnoreOrderAction ? (global::EvdaTia.IgnoreOrderAction) orderAction_ : null; }
      set {
        orderAction_ = value;
        orderActionCase_ = value == null ? OrderActionOneofCase.None : OrderActionOneofCase.IgnoreOrderAction;
      }
    }

    /// <summary>
    /// The single storage slot for all three oneof members. Its runtime type matches
    /// orderActionCase_, and the setters and ClearOrderAction keep the two in step.
    /// </summary>
    private object orderAction_;
    /// <summary>Enum of possible cases for the "OrderAction" oneof.</summary>
    public enum OrderActionOneofCase {
      /// <summary>
      /// Each case value equals the member's field number, so casting a case to int gives its field
      /// number; HoldOrder is 2.
      /// </summary>
      None = 0,
      HoldOrder = 2,
      KillOrder = 3,
      IgnoreOrderAction = 4,
    }
    private OrderActionOneofCase orderActionCase_ = OrderActionOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OrderActionOneofCase OrderActionCase {
      get { return orderActionCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearOrderAction() {
      // Resets both the case and the slot, which leaves the minutes value and the unknown fields
      // as they were.
      orderActionCase_ = OrderActionOneofCase.None;
      orderAction_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as TimeToLiveMinutes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(TimeToLiveMinutes other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared by value. The member getters return null for members that are not set,
      // and object.Equals(null, null) is true, so only the live member is really compared.
      if (Minutes != other.Minutes) return false;
      if (!object.Equals(HoldOrder, other.HoldOrder)) return false;
      if (!object.Equals(KillOrder, other.KillOrder)) return false;
      if (!object.Equals(IgnoreOrderAction, other.IgnoreOrderAction)) return false;
      // The case check catches two instances whose oneof cases differ even when every member
      // getter compares equal.
      if (OrderActionCase != other.OrderActionCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Minutes is mixed in only when nonzero. The case number is always XORed in, so with
      // KillOrder set the hash also takes `^ 3`.
      if (Minutes != 0) hash ^= Minutes.GetHashCode();
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) hash ^= HoldOrder.GetHashCode();
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) hash ^= KillOrder.GetHashCode();
      if (orderActionCase_ == OrderActionOneofCase.IgnoreOrderAction) hash ^= IgnoreOrderAction.GetHashCode();
      hash ^= (int) orderActionCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each raw tag is (field number << 3) | wire type. Here 8 = 1<<3|0 is a varint, and 18, 26
      // and 34 are fields 2, 3 and 4 with wire type 2, which is length-delimited.
      if (Minutes != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(Minutes);
      }
      // At most one of the three oneof branches is true, so no more than one action sub-message is
      // written.
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
        output.WriteRawTag(18);
        output.WriteMessage(HoldOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
        output.WriteRawTag(26);
        output.WriteMessage(KillOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.IgnoreOrderAction) {
        output.WriteRawTag(34);
        output.WriteMessage(IgnoreOrderAction);
      }
      // Unknown fields are written after the known ones, in the order they were kept.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Minutes != 0) {
        // One byte for the tag plus the varint length. For example, Minutes = 30 gives 1 + 1 = 2
        // bytes, and Minutes = 300 gives 1 + 2 = 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Minutes);
      }
      if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
        // ComputeMessageSize counts the length prefix plus the nested message body, and the
        // leading 1 is the one-byte tag.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HoldOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(KillOrder);
      }
      if (orderActionCase_ == OrderActionOneofCase.IgnoreOrderAction) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(IgnoreOrderAction);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(TimeToLiveMinutes other) {
      if (other == null) {
        return;
      }
      // Only a nonzero minutes value overwrites, so merging a source with 0 minutes keeps this
      // instance's value.
      if (other.Minutes != 0) {
        Minutes = other.Minutes;
      }
      // If the source has an action set and this instance holds the same kind, the two are merged
      // field by field. If this instance holds a different kind, the getter returns null and a new
      // instance replaces the old member. If the source's case is None, this oneof is left alone.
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
        case OrderActionOneofCase.IgnoreOrderAction:
          if (IgnoreOrderAction == null) {
            IgnoreOrderAction = new global::EvdaTia.IgnoreOrderAction();
          }
          IgnoreOrderAction.MergeFrom(other.IgnoreOrderAction);
          break;
      }

      // Unknown fields are merged after the known fields, whatever case the switch took.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // The default label is matched by value, not by where it sits, so only tags not listed
        // below go to the unknown-field set.
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If tag 8 appears more than once in the input, the last value read wins.
            Minutes = input.ReadInt32();
            break;
          }
          case 18: {
            // A repeat of the same action field in one input is merged onto a copy of the member
            // already read, following protobuf's merge rule for message fields. If another action
            // was read before, it is replaced.
            global::EvdaTia.HoldOrder subBuilder = new global::EvdaTia.HoldOrder();
            if (orderActionCase_ == OrderActionOneofCase.HoldOrder) {
              subBuilder.MergeFrom(HoldOrder);
            }
            input.ReadMessage(subBuilder);
            HoldOrder = subBuilder;
            break;
          }
          case 26: {
            global::EvdaTia.KillOrder subBuilder = new global::EvdaTia.KillOrder();
            if (orderActionCase_ == OrderActionOneofCase.KillOrder) {
              subBuilder.MergeFrom(KillOrder);
            }
            // ReadMessage reads the length prefix and fills subBuilder from only that many bytes.
            input.ReadMessage(subBuilder);
            KillOrder = subBuilder;
            break;
          }
          case 34: {
            global::EvdaTia.IgnoreOrderAction subBuilder = new global::EvdaTia.IgnoreOrderAction();
            if (orderActionCase_ == OrderActionOneofCase.IgnoreOrderAction) {
              subBuilder.MergeFrom(IgnoreOrderAction);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter also sets the case, so a later 18 or 26 tag replaces
            // this member.
            IgnoreOrderAction = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
