/*
 * Defines two Google.Protobuf messages. The first is a ticket state: an int company id, four
 * optional sub-messages, and an optional half-trade id held in a oneof. The second is a ticket
 * action whose content is at most one of a start, structure or leg action. Both classes share one
 * data path: Parser makes an empty instance, MergeFrom(CodedInputStream) fills it from tagged
 * input, and WriteTo and CalculateSize emit and measure the same fields in field-number order.
 * Tags a class doesn't recognise are kept in _unknownFields and written back, so they survive a
 * round trip. Each oneof keeps one object slot plus a case enum, so setting one member replaces
 * another.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// State of the block ticket.
  /// </summary>
  public sealed class IceBlockTicketState : pb::IMessage<IceBlockTicketState> {
    /// <summary>
    /// One parser is shared by all callers; its factory lambda gives every parse a fresh empty
    /// instance, which MergeFrom(CodedInputStream) then fills.
    /// </summary>
    private static readonly pb::MessageParser<IceBlockTicketState> _parser = new pb::MessageParser<IceBlockTicketState>(() => new IceBlockTicketState());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; Equals, GetHashCode, WriteTo and
    /// CalculateSize all check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<IceBlockTicketState> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 ties this class to the first message type in the reflection descriptor, so the
      // class and that list must stay in the same order.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketState() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketState(IceBlockTicketState other) : this() {
      // Deep copy: the int is copied by value and each non-null sub-message is cloned, so the copy
      // shares no mutable sub-message with the source; null stays null.
      userCompanyId_ = other.userCompanyId_;
      structure_ = other.structure_ != null ? other.structure_.Clone() : null;
      flags_ = other.flags_ != null ? other.flags_.Clone() : null;
      settings_ = other.settings_ != null ? other.settings_.Clone() : null;
      counterparties_ = other.counterparties_ != null ? other.counterparties_.Clone() : null;
      // Only a set oneof member is cloned, through the HalfTradeInfo setter, which also sets the
      // case; with None, both slot and case keep their defaults.
      switch (other.MaybeHalfTradeCase) {
        case MaybeHalfTradeOneofCase.HalfTradeInfo:
          HalfTradeInfo = other.HalfTradeInfo.Clone();
          break;
      }

      // Unknown fields are cloned too, so the copy serializes to the same bytes as the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketState Clone() {
      return new IceBlockTicketState(this);
    }

    /// <summary>Field number for the "userCompanyId" field.</summary>
    public const int UserCompanyIdFieldNumber = 1;
    /// <summary>
    /// A zero here counts as absent: WriteTo skips it, CalculateSize skips it and MergeFrom(other)
    /// never copies a zero over a set value.
    /// </summary>
    private int userCompanyId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UserCompanyId {
      get { return userCompanyId_; }
      set {
        userCompanyId_ = value;
      }
    }

    /// <summary>Field number for the "structure" field.</summary>
    public const int StructureFieldNumber = 2;
    /// <summary>
    /// Each sub-message field is null when absent, and that null test is the presence check used by
    /// Equals, GetHashCode, WriteTo, CalculateSize and both MergeFrom overloads.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.IceBlockStructure structure_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockStructure Structure {
      get { return structure_; }
      set {
        structure_ = value;
      }
    }

    /// <summary>Field number for the "flags" field.</summary>
    public const int FlagsFieldNumber = 3;
    private global::Com.Vellanex.Welsalio.Proto.IceBlockTicketFlags flags_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketFlags Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    /// <summary>Field number for the "settings" field.</summary>
    public const int SettingsFieldNumber = 4;
    private global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSettings settings_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSettings Settings {
      get { return settings_; }
      set {
        settings_ = value;
      }
    }

    /// <summary>Field number for the "counterparties" field.</summary>
    public const int CounterpartiesFieldNumber = 5;
    private global::Com.Vellanex.Welsalio.Proto.IceBlockCounterparties counterparties_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockCounterparties Counterparties {
      get { return counterparties_; }
      set {
        counterparties_ = value;
      }
    }

    /// <summary>Field number for the "halfTradeInfo" field.</summary>
    public const int HalfTradeInfoFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockHalfTradeId HalfTradeInfo {
      // The getter returns null unless the case is HalfTradeInfo, so a stale object in the slot is
      // never exposed; assigning null sets the case back to None.
      get { return maybeHalfTradeCase_ == MaybeHalfTradeOneofCase.HalfTradeInfo ? (global::Com.Vellanex.Welsalio.Proto.IceBlockHalfTradeId) maybeHalfTrade_ : null; }
      set {
        maybeHalfTrade_ = value;
        maybeHalfTradeCase_ = value == null ? MaybeHalfTradeOneofCase.None : MaybeHalfTradeOneofCase.HalfTradeInfo;
      }
    }

    /// <summary>
    /// Untyped slot for the oneof; maybeHalfTradeCase_ alone decides whether its content counts and
    /// which type it holds.
    /// </summary>
    private object maybeHalfTrade_;
    /// <summary>Enum of possible cases for the "maybeHalfTrade" oneof.</summary>
    public enum MaybeHalfTradeOneofCase {
      None = 0,
      /// <summary>
      /// The enum value equals the field number 15, the same value as HalfTradeInfoFieldNumber.
      /// </summary>
      HalfTradeInfo = 15,
    }
    private MaybeHalfTradeOneofCase maybeHalfTradeCase_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public MaybeHalfTradeOneofCase MaybeHalfTradeCase {
      get { return maybeHalfTradeCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearMaybeHalfTrade() {
      // Clears both the case and the slot together, keeping the rule that a None case always goes
      // with an empty slot.
      maybeHalfTradeCase_ = MaybeHalfTradeOneofCase.None;
      maybeHalfTrade_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, and the typed overload returns false on null.
      return Equals(other as IceBlockTicketState);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(IceBlockTicketState other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Sub-messages are compared with object.Equals, which treats two nulls as equal and
      // otherwise calls the sub-message's own Equals.
      if (UserCompanyId != other.UserCompanyId) return false;
      if (!object.Equals(Structure, other.Structure)) return false;
      if (!object.Equals(Flags, other.Flags)) return false;
      if (!object.Equals(Settings, other.Settings)) return false;
      if (!object.Equals(Counterparties, other.Counterparties)) return false;
      if (!object.Equals(HalfTradeInfo, other.HalfTradeInfo)) return false;
      // The case is compared as well as the getter value, so two messages differ if one has the
      // oneof set and the other does not.
      if (MaybeHalfTradeCase != other.MaybeHalfTradeCase) return false;
      // Two null unknown-field sets compare equal here.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // XORs the hashes of present fields into a seed of 1, skipping zero and null values.
      // Example: only UserCompanyId = 5 and no unknown fields gives 1 ^ 5 = 4, and the case adds ^
      // 0.
      int hash = 1;
      if (UserCompanyId != 0) hash ^= UserCompanyId.GetHashCode();
      if (structure_ != null) hash ^= Structure.GetHashCode();
      if (flags_ != null) hash ^= Flags.GetHashCode();
      if (settings_ != null) hash ^= Settings.GetHashCode();
      if (counterparties_ != null) hash ^= Counterparties.GetHashCode();
      if (maybeHalfTradeCase_ == MaybeHalfTradeOneofCase.HalfTradeInfo) hash ^= HalfTradeInfo.GetHashCode();
      // The case is always mixed in, so a set oneof changes the hash even beyond its content.
      hash ^= (int) maybeHalfTradeCase_;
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
      // Each tag is the field number shifted left by three, ORed with the wire type. 8 is field 1
      // as a varint; 18, 26, 34 and 42 are fields 2 to 5 length-delimited; 122 is field 15 (15 × 8
      // + 2).
      if (UserCompanyId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(UserCompanyId);
      }
      if (structure_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Structure);
      }
      if (flags_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Flags);
      }
      if (settings_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Settings);
      }
      if (counterparties_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(Counterparties);
      }
      if (maybeHalfTradeCase_ == MaybeHalfTradeOneofCase.HalfTradeInfo) {
        output.WriteRawTag(122);
        output.WriteMessage(HalfTradeInfo);
      }
      // Unknown fields go last, after all known fields, in the form in which they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly what WriteTo emits. Every tag here is below 128, so each costs one
      // byte, plus its payload; ComputeMessageSize includes the length prefix. Example:
      // UserCompanyId = 5 costs 1 + 1 = 2 bytes, while any negative int32 costs 1 + 10.
      int size = 0;
      if (UserCompanyId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UserCompanyId);
      }
      if (structure_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Structure);
      }
      if (flags_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Flags);
      }
      if (settings_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Settings);
      }
      if (counterparties_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Counterparties);
      }
      if (maybeHalfTradeCase_ == MaybeHalfTradeOneofCase.HalfTradeInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HalfTradeInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(IceBlockTicketState other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // Only a nonzero value from other overwrites, so a merge can never reset UserCompanyId to
      // zero.
      if (other.UserCompanyId != 0) {
        UserCompanyId = other.UserCompanyId;
      }
      if (other.structure_ != null) {
        // The sub-message is created only if missing and then merged into, so fields already set
        // here that other lacks are kept.
        if (structure_ == null) {
          Structure = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructure();
        }
        Structure.MergeFrom(other.Structure);
      }
      if (other.flags_ != null) {
        if (flags_ == null) {
          Flags = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketFlags();
        }
        Flags.MergeFrom(other.Flags);
      }
      if (other.settings_ != null) {
        if (settings_ == null) {
          Settings = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSettings();
        }
        Settings.MergeFrom(other.Settings);
      }
      if (other.counterparties_ != null) {
        if (counterparties_ == null) {
          Counterparties = new global::Com.Vellanex.Welsalio.Proto.IceBlockCounterparties();
        }
        Counterparties.MergeFrom(other.Counterparties);
      }
      // If other holds the half-trade id, it is merged into this one's, or into a new instance if
      // none is set; the setter sets the case.
      switch (other.MaybeHalfTradeCase) {
        case MaybeHalfTradeOneofCase.HalfTradeInfo:
          if (HalfTradeInfo == null) {
            HalfTradeInfo = new global::Com.Vellanex.Welsalio.Proto.IceBlockHalfTradeId();
          }
          HalfTradeInfo.MergeFrom(other.HalfTradeInfo);
          break;
      }

      // Combines both unknown-field sets, so fields neither class knows are carried over from
      // other too.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, or at the end of the current sub-message's length
      // when called inside ReadMessage, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // The switch matches whole tags, so a known field number that arrives with an
            // unexpected wire type also ends up here, not in its case.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If the field appears more than once, the last value read wins.
            UserCompanyId = input.ReadInt32();
            break;
          }
          case 18: {
            // A sub-message seen more than once is merged into the existing instance, not
            // replaced.
            if (structure_ == null) {
              Structure = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructure();
            }
            input.ReadMessage(Structure);
            break;
          }
          case 26: {
            if (flags_ == null) {
              Flags = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketFlags();
            }
            input.ReadMessage(Flags);
            break;
          }
          case 34: {
            if (settings_ == null) {
              Settings = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketSettings();
            }
            input.ReadMessage(Settings);
            break;
          }
          case 42: {
            if (counterparties_ == null) {
              Counterparties = new global::Com.Vellanex.Welsalio.Proto.IceBlockCounterparties();
            }
            input.ReadMessage(Counterparties);
            break;
          }
          case 122: {
            // A new instance is pre-filled from the current value only when this member is already
            // set, then read and assigned; the assignment sets the case.
            global::Com.Vellanex.Welsalio.Proto.IceBlockHalfTradeId subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockHalfTradeId();
            if (maybeHalfTradeCase_ == MaybeHalfTradeOneofCase.HalfTradeInfo) {
              subBuilder.MergeFrom(HalfTradeInfo);
            }
            input.ReadMessage(subBuilder);
            HalfTradeInfo = subBuilder;
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Action message carrying at most one of three action types in one oneof slot, with the same
  /// read, write, merge and copy paths as the state message.
  /// </summary>
  public sealed class IceBlockTicketAction : pb::IMessage<IceBlockTicketAction> {
    private static readonly pb::MessageParser<IceBlockTicketAction> _parser = new pb::MessageParser<IceBlockTicketAction>(() => new IceBlockTicketAction());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<IceBlockTicketAction> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 ties this class to the second message type in the reflection descriptor.
      get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketAction() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketAction(IceBlockTicketAction other) : this() {
      // Only the member named by the case is cloned; with None, the copy's content stays empty.
      switch (other.ContentCase) {
        case ContentOneofCase.Start:
          Start = other.Start.Clone();
          break;
        case ContentOneofCase.Structure:
          Structure = other.Structure.Clone();
          break;
        case ContentOneofCase.Leg:
          Leg = other.Leg.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public IceBlockTicketAction Clone() {
      return new IceBlockTicketAction(this);
    }

    /// <summary>Field number for the "start" field.</summary>
    public const int StartFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockTicketStartAction Start {
      // Each getter checks the case, so only the last assigned member is visible. Assigning null
      // to any member sets the case to None, which clears the whole oneof even if a different
      // member was set.
      get { return contentCase_ == ContentOneofCase.Start ? (global::Com.Vellanex.Welsalio.Proto.IceBlockTicketStartAction) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Start;
      }
    }

    /// <summary>Field number for the "structure" field.</summary>
    public const int StructureFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockStructureAction Structure {
      get { return contentCase_ == ContentOneofCase.Structure ? (global::Com.Vellanex.Welsalio.Proto.IceBlockStructureAction) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Structure;
      }
    }

    /// <summary>Field number for the "leg" field.</summary>
    public const int LegFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.IceBlockStructureLegAction Leg {
      get { return contentCase_ == ContentOneofCase.Leg ? (global::Com.Vellanex.Welsalio.Proto.IceBlockStructureLegAction) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Leg;
      }
    }

    /// <summary>
    /// Single slot shared by Start, Structure and Leg; contentCase_ says which type it holds.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Enum values equal the field numbers 1 to 3 of their members.
      /// </summary>
      None = 0,
      Start = 1,
      Structure = 2,
      Leg = 3,
    }
    private ContentOneofCase contentCase_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Resets case and slot together, leaving the action with no content.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as IceBlockTicketAction);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(IceBlockTicketAction other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Unset members read as null, so these three checks plus the case check amount to comparing
      // the one set member.
      if (!object.Equals(Start, other.Start)) return false;
      if (!object.Equals(Structure, other.Structure)) return false;
      if (!object.Equals(Leg, other.Leg)) return false;
      if (ContentCase != other.ContentCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // With no content and no unknown fields the hash is 1 ^ 0 = 1.
      int hash = 1;
      if (contentCase_ == ContentOneofCase.Start) hash ^= Start.GetHashCode();
      if (contentCase_ == ContentOneofCase.Structure) hash ^= Structure.GetHashCode();
      if (contentCase_ == ContentOneofCase.Leg) hash ^= Leg.GetHashCode();
      hash ^= (int) contentCase_;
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
      // Tags 10, 18 and 26 are fields 1 to 3, length-delimited. Since the case holds one value, at
      // most one of these blocks runs.
      if (contentCase_ == ContentOneofCase.Start) {
        output.WriteRawTag(10);
        output.WriteMessage(Start);
      }
      if (contentCase_ == ContentOneofCase.Structure) {
        output.WriteRawTag(18);
        output.WriteMessage(Structure);
      }
      if (contentCase_ == ContentOneofCase.Leg) {
        output.WriteRawTag(26);
        output.WriteMessage(Leg);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // At most one of these branches adds to size, matching WriteTo.
      int size = 0;
      if (contentCase_ == ContentOneofCase.Start) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Start);
      }
      if (contentCase_ == ContentOneofCase.Structure) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Structure);
      }
      if (contentCase_ == ContentOneofCase.Leg) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Leg);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(IceBlockTicketAction other) {
      // If this holds a different member than other, its getter returns null, so a new instance is
      // made; assigning it replaces the old member, which is dropped.
      if (other == null) {
        return;
      }
      switch (other.ContentCase) {
        case ContentOneofCase.Start:
          if (Start == null) {
            Start = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketStartAction();
          }
          Start.MergeFrom(other.Start);
          break;
        case ContentOneofCase.Structure:
          if (Structure == null) {
            Structure = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructureAction();
          }
          Structure.MergeFrom(other.Structure);
          break;
        case ContentOneofCase.Leg:
          if (Leg == null) {
            Leg = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructureLegAction();
          }
          Leg.MergeFrom(other.Leg);
          break;
      }

      // Unknown fields from other are combined with this one's.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads tags until ReadTag returns 0 at the end of input.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are stored, not dropped, so WriteTo can emit them again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Pre-filled only if Start is already set. After, say, a Structure is read, a later
          // Start tag starts fresh and replaces it, so the last member on the wire wins.
          case 10: {
            global::Com.Vellanex.Welsalio.Proto.IceBlockTicketStartAction subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockTicketStartAction();
            if (contentCase_ == ContentOneofCase.Start) {
              subBuilder.MergeFrom(Start);
            }
            input.ReadMessage(subBuilder);
            Start = subBuilder;
            break;
          }
          case 18: {
            // Same pattern: merge into an existing Structure, or start empty if another member or
            // none is set.
            global::Com.Vellanex.Welsalio.Proto.IceBlockStructureAction subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructureAction();
            if (contentCase_ == ContentOneofCase.Structure) {
              subBuilder.MergeFrom(Structure);
            }
            input.ReadMessage(subBuilder);
            Structure = subBuilder;
            break;
          }
          case 26: {
            // Same pattern for Leg; the assignment sets the case to Leg.
            global::Com.Vellanex.Welsalio.Proto.IceBlockStructureLegAction subBuilder = new global::Com.Vellanex.Welsalio.Proto.IceBlockStructureLegAction();
            if (contentCase_ == ContentOneofCase.Leg) {
              subBuilder.MergeFrom(Leg);
            }
            input.ReadMessage(subBuilder);
            Leg = subBuilder;
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
