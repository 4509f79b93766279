/*
 * Defines two protobuf message classes that carry order data in binary wire form.
 * PrivateOrderChangeMessageItem pairs an enum kind with an optional SmaClearingInfo payload, and
 * TimeInForce holds one of nine time-in-force variants or none. Each class keeps its oneof in one
 * object field plus a case enum, and the typed properties, Equals, GetHashCode, WriteTo,
 * CalculateSize and both MergeFrom overloads all branch on that case. Reading goes through the
 * static Parser into MergeFrom(CodedInputStream). Fields with tags the classes do not recognise
 * are kept in an UnknownFieldSet and carried through cloning, merging, equality and
 * re-serialization.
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
  /// Message with a plain enum field (tag 1) and a one-member oneof named value (tag 2), so
  /// SmaClearingInfo is either present or absent and presence is tracked by valueCase_ rather than
  /// by a null check alone.
  /// </summary>
  public sealed class PrivateOrderChangeMessageItem : pb::IMessage<PrivateOrderChangeMessageItem>
  {
    /// <summary>
    /// Shared parser whose factory yields a fresh empty instance for each parse, so parsed messages
    /// never share state.
    /// </summary>
    private static readonly pb::MessageParser<PrivateOrderChangeMessageItem> _parser = new pb::MessageParser<PrivateOrderChangeMessageItem>(() => new PrivateOrderChangeMessageItem());
    /// <summary>
    /// Holds any fields read from the wire whose tags are not handled below; stays null until such
    /// a field is seen, and every consumer checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<PrivateOrderChangeMessageItem> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 15 is this message's position in the file descriptor's message list, and it must
      // stay in step with that list for reflection and JSON output to describe the right type.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[15]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PrivateOrderChangeMessageItem() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PrivateOrderChangeMessageItem(PrivateOrderChangeMessageItem other) : this() {
      // The enum is a value type, so a direct copy is enough; only the oneof payload needs a deep
      // Clone so the copy and the source never share a nested message.
      type_ = other.type_;
      switch (other.ValueCase) {
        case ValueOneofCase.SmaClearingInfo:
          SmaClearingInfo = other.SmaClearingInfo.Clone();
          break;
      }

      // Unknown fields are cloned as well, so bytes this class cannot interpret survive a round
      // trip through Clone.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PrivateOrderChangeMessageItem Clone() {
      return new PrivateOrderChangeMessageItem(this);
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 1;
    /// <summary>
    /// Default 0 is the None member; a zero value is treated as unset and is left out of the
    /// encoding, hashing and merging.
    /// </summary>
    private Types.Type type_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Types.Type Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "sma_clearing_info" field.</summary>
    public const int SmaClearingInfoFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo SmaClearingInfo {
      // Returns null whenever the oneof holds nothing, so callers can test presence either with
      // ValueCase or with a null check.
      get { return valueCase_ == ValueOneofCase.SmaClearingInfo ? (global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo) value_ : null; }
      set {
        // Assigning null stores null and resets the case to None, which is how a caller clears the
        // field through the property instead of ClearValue.
        value_ = value;
        valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.SmaClearingInfo;
      }
    }

    /// <summary>
    /// Single slot shared by every member of the value oneof; its runtime type is only meaningful
    /// together with valueCase_.
    /// </summary>
    private object value_;
    /// <summary>Enum of possible cases for the "value" oneof.</summary>
    public enum ValueOneofCase {
      None = 0,
      SmaClearingInfo = 2,
    }
    /// <summary>
    /// Case numbers equal the field numbers in the schema (SmaClearingInfo = 2), which lets
    /// GetHashCode fold the case in as an int.
    /// </summary>
    private ValueOneofCase valueCase_ = ValueOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ValueOneofCase ValueCase {
      get { return valueCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearValue() {
      // Both fields are reset together so a stale object can never be read back under a None case.
      valueCase_ = ValueOneofCase.None;
      value_ = null;
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as PrivateOrderChangeMessageItem);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(PrivateOrderChangeMessageItem other) {
      // A null argument is unequal rather than an error, which also covers the object overload
      // when the cast fails.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Type != other.Type) return false;
      // object.Equals handles the null-on-both-sides case, so two messages with no payload pass
      // this line and are separated only by the case check that follows.
      if (!object.Equals(SmaClearingInfo, other.SmaClearingInfo)) return false;
      if (ValueCase != other.ValueCase) return false;
      // Unknown fields take part in equality, so two messages that differ only in fields this
      // class cannot read are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Skipping the zero Type keeps an unset and an explicitly None item hashing alike, matching
      // Equals, which sees them as the same value.
      if (Type != 0) hash ^= Type.GetHashCode();
      if (valueCase_ == ValueOneofCase.SmaClearingInfo) hash ^= SmaClearingInfo.GetHashCode();
      // Mixing in the case number separates hashes by which oneof member is set, even when payload
      // hashes collide.
      hash ^= (int) valueCase_;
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
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8; a zero Type writes nothing,
      // so readers see it as the default.
      if (Type != 0) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (valueCase_ == ValueOneofCase.SmaClearingInfo) {
        // Tag 18 is field 2 with wire type 2 (length-delimited): (2 << 3) | 2 = 18; WriteMessage
        // emits the payload length and then its bytes.
        output.WriteRawTag(18);
        output.WriteMessage(SmaClearingInfo);
      }
      if (_unknownFields != null) {
        // Unknown fields go out after the known ones, so a message read and written again keeps
        // them, though possibly in a different position.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Type != 0) {
        // The leading 1 is the tag byte; every tag in this file is below 128 and fits in a single
        // varint byte.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (valueCase_ == ValueOneofCase.SmaClearingInfo) {
        // ComputeMessageSize covers both the length prefix and the nested body, so this must stay
        // in step with the WriteMessage call in WriteTo.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SmaClearingInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(PrivateOrderChangeMessageItem other) {
      if (other == null) {
        return;
      }
      // A zero Type in the source never overwrites this item's Type, so merging cannot reset the
      // kind back to None.
      if (other.Type != 0) {
        Type = other.Type;
      }
      switch (other.ValueCase) {
        case ValueOneofCase.SmaClearingInfo:
          // The nested message is merged field by field rather than replaced; a fresh instance is
          // created first only when this item has none.
          if (SmaClearingInfo == null) {
            SmaClearingInfo = new global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo();
          }
          SmaClearingInfo.MergeFrom(other.SmaClearingInfo);
          break;
      }

      // Unknown fields from both sides are combined instead of the source's replacing this item's.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which is what
      // ends the loop for both top-level and nested reads.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag other than 8 or 18, including a known field number sent with an unexpected
            // wire type, is stored here instead of failing the parse.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // The raw int is cast without a range check, so a number outside the declared enum
            // members is kept as is in Type.
            Type = (global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeMessageItem.Types.Type) input.ReadEnum();
            break;
          }
          case 18: {
            // A fresh builder is filled first with any payload already held and then with the wire
            // bytes, so a field repeated in the stream merges into the earlier one instead of
            // replacing it.
            global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo();
            if (valueCase_ == ValueOneofCase.SmaClearingInfo) {
              subBuilder.MergeFrom(SmaClearingInfo);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the property sets valueCase_ as well, which a direct write to
            // value_ would not.
            SmaClearingInfo = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the PrivateOrderChangeMessageItem message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Kind of change carried by the item; None (0) is the wire default and is never written out.
      /// </summary>
      public enum Type {
        /// <summary>
        /// OriginalName keeps the schema spelling of each member, which reflection and the JSON
        /// formatter use in place of the C# name.
        /// </summary>
        [pbr::OriginalName("NONE")] None = 0,
        [pbr::OriginalName("SMA_CLEARING_ACCOUNT")] SmaClearingAccount = 1,
      }

    }
    #endregion

  }

  /// <summary>
  /// Message whose oneof named content holds at most one of nine nested messages, tags 1 through 9;
  /// setting any member replaces whichever one was held before.
  /// </summary>
  public sealed class TimeInForce : pb::IMessage<TimeInForce>
  {
    private static readonly pb::MessageParser<TimeInForce> _parser = new pb::MessageParser<TimeInForce>(() => new TimeInForce());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<TimeInForce> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 16 places this message right after PrivateOrderChangeMessageItem in the file
      // descriptor's message list.
      get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TimeInForce() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TimeInForce(TimeInForce other) : this() {
      // Only the member named by ContentCase is cloned; with case None nothing is copied and the
      // new instance stays empty apart from unknown fields.
      switch (other.ContentCase) {
        case ContentOneofCase.Day:
          Day = other.Day.Clone();
          break;
        case ContentOneofCase.GtCancelled:
          GtCancelled = other.GtCancelled.Clone();
          break;
        case ContentOneofCase.GtDate:
          GtDate = other.GtDate.Clone();
          break;
        case ContentOneofCase.GtDateTime:
          GtDateTime = other.GtDateTime.Clone();
          break;
        case ContentOneofCase.Market:
          Market = other.Market.Clone();
          break;
        case ContentOneofCase.FillAndKill:
          FillAndKill = other.FillAndKill.Clone();
          break;
        case ContentOneofCase.FillOrKill:
          FillOrKill = other.FillOrKill.Clone();
          break;
        case ContentOneofCase.TtlMinutes:
          TtlMinutes = other.TtlMinutes.Clone();
          break;
        case ContentOneofCase.TtlSeconds:
          TtlSeconds = other.TtlSeconds.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TimeInForce Clone() {
      return new TimeInForce(this);
    }

    /// <summary>Field number for the "day" field.</summary>
    public const int DayFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.GoodTillDay Day {
      // Each getter returns the stored object only when the case matches, so at most one of the
      // nine properties is non-null at any time.
      get { return contentCase_ == ContentOneofCase.Day ? (global::Com.Vellanex.Welsalio.Proto.GoodTillDay) content_ : null; }
      set {
        // Every setter writes the shared content_ slot, so setting Day after GtDate discards the
        // GtDate value; null clears the oneof to None.
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Day;
      }
    }

    /// <summary>Field number for the "gt_cancelled" field.</summary>
    public const int GtCancelledFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled GtCancelled {
      get { return contentCase_ == ContentOneofCase.GtCancelled ? (global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtCancelled;
      }
    }

    /// <summary>Field number for the "gt_date" field.</summary>
    public const int GtDateFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.GoodTillDate GtDate {
      get { return contentCase_ == ContentOneofCase.GtDate ? (global::Com.Vellanex.Welsalio.Proto.GoodTillDate) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtDate;
      }
    }

    /// <summary>Field number for the "gt_date_time" field.</summary>
    public const int GtDateTimeFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime GtDateTime {
      get { return contentCase_ == ContentOneofCase.GtDateTime ? (global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtDateTime;
      }
    }

    /// <summary>Field number for the "market" field.</summary>
    public const int MarketFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket Market {
      get { return contentCase_ == ContentOneofCase.Market ? (global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Market;
      }
    }

    /// <summary>Field number for the "fill_and_kill" field.</summary>
    public const int FillAndKillFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill FillAndKill {
      get { return contentCase_ == ContentOneofCase.FillAndKill ? (global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FillAndKill;
      }
    }

    /// <summary>Field number for the "fill_or_kill" field.</summary>
    public const int FillOrKillFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill FillOrKill {
      get { return contentCase_ == ContentOneofCase.FillOrKill ? (global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FillOrKill;
      }
    }

    /// <summary>Field number for the "ttl_minutes" field.</summary>
    public const int TtlMinutesFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes TtlMinutes {
      get { return contentCase_ == ContentOneofCase.TtlMinutes ? (global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TtlMinutes;
      }
    }

    /// <summary>Field number for the "ttl_seconds" field.</summary>
    public const int TtlSecondsFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds TtlSeconds {
      get { return contentCase_ == ContentOneofCase.TtlSeconds ? (global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds) content_ : null; }
      set {
        content_ = value;
        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TtlSeconds;
      }
    }

    /// <summary>
    /// One slot for all nine members; its value is only read through a getter that has first
    /// checked contentCase_.
    /// </summary>
    private object content_;
    /// <summary>Enum of possible cases for the "content" oneof.</summary>
    public enum ContentOneofCase {
      /// <summary>
      /// Case values equal the schema field numbers, from Day = 1 to TtlSeconds = 9.
      /// </summary>
      None = 0,
      Day = 1,
      GtCancelled = 2,
      GtDate = 3,
      GtDateTime = 4,
      Market = 5,
      FillAndKill = 6,
      FillOrKill = 7,
      TtlMinutes = 8,
      TtlSeconds = 9,
    }
    private ContentOneofCase contentCase_ = ContentOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ContentOneofCase ContentCase {
      get { return contentCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearContent() {
      // Clears both fields together, leaving every typed property returning null.
      contentCase_ = ContentOneofCase.None;
      content_ = null;
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as TimeInForce);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(TimeInForce other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Eight of these nine comparisons see null on both sides, since at most one member is set;
      // the case check after them catches messages that differ only in which case they name.
      if (!object.Equals(Day, other.Day)) return false;
      if (!object.Equals(GtCancelled, other.GtCancelled)) return false;
      if (!object.Equals(GtDate, other.GtDate)) return false;
      if (!object.Equals(GtDateTime, other.GtDateTime)) return false;
      if (!object.Equals(Market, other.Market)) return false;
      if (!object.Equals(FillAndKill, other.FillAndKill)) return false;
      if (!object.Equals(FillOrKill, other.FillOrKill)) return false;
      if (!object.Equals(TtlMinutes, other.TtlMinutes)) return false;
      if (!object.Equals(TtlSeconds, other.TtlSeconds)) return false;
      if (ContentCase != other.ContentCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // At most one of these branches runs, the one matching the current case, so the hash covers
      // a single payload.
      if (contentCase_ == ContentOneofCase.Day) hash ^= Day.GetHashCode();
      if (contentCase_ == ContentOneofCase.GtCancelled) hash ^= GtCancelled.GetHashCode();
      if (contentCase_ == ContentOneofCase.GtDate) hash ^= GtDate.GetHashCode();
      if (contentCase_ == ContentOneofCase.GtDateTime) hash ^= GtDateTime.GetHashCode();
      if (contentCase_ == ContentOneofCase.Market) hash ^= Market.GetHashCode();
      if (contentCase_ == ContentOneofCase.FillAndKill) hash ^= FillAndKill.GetHashCode();
      if (contentCase_ == ContentOneofCase.FillOrKill) hash ^= FillOrKill.GetHashCode();
      if (contentCase_ == ContentOneofCase.TtlMinutes) hash ^= TtlMinutes.GetHashCode();
      if (contentCase_ == ContentOneofCase.TtlSeconds) hash ^= TtlSeconds.GetHashCode();
      // For an empty oneof the hash is 1 XOR 0 = 1 before unknown fields, so all empty TimeInForce
      // messages hash the same.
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
      // Tags here are (field << 3) | 2 for a nested message: Day is 10, GtCancelled 18, and so on
      // up to TtlSeconds at (9 << 3) | 2 = 74.
      if (contentCase_ == ContentOneofCase.Day) {
        output.WriteRawTag(10);
        output.WriteMessage(Day);
      }
      if (contentCase_ == ContentOneofCase.GtCancelled) {
        output.WriteRawTag(18);
        output.WriteMessage(GtCancelled);
      }
      if (contentCase_ == ContentOneofCase.GtDate) {
        output.WriteRawTag(26);
        output.WriteMessage(GtDate);
      }
      if (contentCase_ == ContentOneofCase.GtDateTime) {
        output.WriteRawTag(34);
        output.WriteMessage(GtDateTime);
      }
      if (contentCase_ == ContentOneofCase.Market) {
        output.WriteRawTag(42);
        output.WriteMessage(Market);
      }
      if (contentCase_ == ContentOneofCase.FillAndKill) {
        output.WriteRawTag(50);
        output.WriteMessage(FillAndKill);
      }
      if (contentCase_ == ContentOneofCase.FillOrKill) {
        output.WriteRawTag(58);
        output.WriteMessage(FillOrKill);
      }
      if (contentCase_ == ContentOneofCase.TtlMinutes) {
        output.WriteRawTag(66);
        output.WriteMessage(TtlMinutes);
      }
      if (contentCase_ == ContentOneofCase.TtlSeconds) {
        output.WriteRawTag(74);
        output.WriteMessage(TtlSeconds);
      }
      // Written last, as in the first class, so bytes this class does not understand are passed
      // through on output.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // Each branch counts one tag byte plus the length-prefixed nested size; only the branch for
      // the current case adds anything.
      if (contentCase_ == ContentOneofCase.Day) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Day);
      }
      if (contentCase_ == ContentOneofCase.GtCancelled) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtCancelled);
      }
      if (contentCase_ == ContentOneofCase.GtDate) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtDate);
      }
      if (contentCase_ == ContentOneofCase.GtDateTime) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtDateTime);
      }
      if (contentCase_ == ContentOneofCase.Market) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Market);
      }
      if (contentCase_ == ContentOneofCase.FillAndKill) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillAndKill);
      }
      if (contentCase_ == ContentOneofCase.FillOrKill) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillOrKill);
      }
      if (contentCase_ == ContentOneofCase.TtlMinutes) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TtlMinutes);
      }
      if (contentCase_ == ContentOneofCase.TtlSeconds) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TtlSeconds);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(TimeInForce other) {
      if (other == null) {
        return;
      }
      // Only the source's current member is applied; an empty source changes nothing apart from
      // merging unknown fields.
      switch (other.ContentCase) {
        case ContentOneofCase.Day:
          // When this message holds a different member, this getter returns null, so a new
          // instance is assigned and replaces the old member before the merge.
          if (Day == null) {
            Day = new global::Com.Vellanex.Welsalio.Proto.GoodTillDay();
          }
          Day.MergeFrom(other.Day);
          break;
        case ContentOneofCase.GtCancelled:
          if (GtCancelled == null) {
            GtCancelled = new global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled();
          }
          GtCancelled.MergeFrom(other.GtCancelled);
          break;
        case ContentOneofCase.GtDate:
          if (GtDate == null) {
            GtDate = new global::Com.Vellanex.Welsalio.Proto.GoodTillDate();
          }
          GtDate.MergeFrom(other.GtDate);
          break;
        case ContentOneofCase.GtDateTime:
          if (GtDateTime == null) {
            GtDateTime = new global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime();
          }
          GtDateTime.MergeFrom(other.GtDateTime);
          break;
        case ContentOneofCase.Market:
          if (Market == null) {
            Market = new global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket();
          }
          Market.MergeFrom(other.Market);
          break;
        case ContentOneofCase.FillAndKill:
          if (FillAndKill == null) {
            FillAndKill = new global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill();
          }
          FillAndKill.MergeFrom(other.FillAndKill);
          break;
        case ContentOneofCase.FillOrKill:
          if (FillOrKill == null) {
            FillOrKill = new global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill();
          }
          FillOrKill.MergeFrom(other.FillOrKill);
          break;
        case ContentOneofCase.TtlMinutes:
          if (TtlMinutes == null) {
            TtlMinutes = new global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes();
          }
          TtlMinutes.MergeFrom(other.TtlMinutes);
          break;
        case ContentOneofCase.TtlSeconds:
          if (TtlSeconds == null) {
            TtlSeconds = new global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds();
          }
          TtlSeconds.MergeFrom(other.TtlSeconds);
          break;
      }

      // Unknown fields accumulate from both messages, as in the first class.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Each pass reads one tag and handles one field until the stream or its limit runs out.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept rather than rejected, so parsing a newer encoding with
            // extra fields still succeeds.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            global::Com.Vellanex.Welsalio.Proto.GoodTillDay subBuilder = new global::Com.Vellanex.Welsalio.Proto.GoodTillDay();
            // Existing content is merged into the builder only when the same member is already
            // set; a different member is dropped when the builder is assigned below.
            if (contentCase_ == ContentOneofCase.Day) {
              subBuilder.MergeFrom(Day);
            }
            // ReadMessage reads the length prefix and limits reading to that many bytes, so the
            // nested parse cannot run into the following fields.
            input.ReadMessage(subBuilder);
            // The property setter switches contentCase_ to Day and overwrites whatever content_
            // held before.
            Day = subBuilder;
            break;
          }
          case 18: {
            global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled subBuilder = new global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled();
            if (contentCase_ == ContentOneofCase.GtCancelled) {
              subBuilder.MergeFrom(GtCancelled);
            }
            input.ReadMessage(subBuilder);
            GtCancelled = subBuilder;
            break;
          }
          case 26: {
            global::Com.Vellanex.Welsalio.Proto.GoodTillDate subBuilder = new global::Com.Vellanex.Welsalio.Proto.GoodTillDate();
            if (contentCase_ == ContentOneofCase.GtDate) {
              subBuilder.MergeFrom(GtDate);
            }
            input.ReadMessage(subBuilder);
            GtDate = subBuilder;
            break;
          }
          case 34: {
            global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime subBuilder = new global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime();
            if (contentCase_ == ContentOneofCase.GtDateTime) {
              subBuilder.MergeFrom(GtDateTime);
            }
            input.ReadMessage(subBuilder);
            GtDateTime = subBuilder;
            break;
          }
          case 42: {
            global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket subBuilder = new global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket();
            if (contentCase_ == ContentOneofCase.Market) {
              subBuilder.MergeFrom(Market);
            }
            input.ReadMessage(subBuilder);
            Market = subBuilder;
            break;
          }
          case 50: {
            global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill subBuilder = new global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill();
            if (contentCase_ == ContentOneofCase.FillAndKill) {
              subBuilder.MergeFrom(FillAndKill);
            }
            input.ReadMessage(subBuilder);
            FillAndKill = subBuilder;
            break;
          }
          case 58: {
            global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill subBuilder = new global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill();
            if (contentCase_ == ContentOneofCase.FillOrKill) {
              subBuilder.MergeFrom(FillOrKill);
            }
            input.ReadMessage(subBuilder);
            FillOrKill = subBuilder;
            break;
          }
          case 66: {
            global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes subBuilder = new global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes();
            if (contentCase_ == ContentOneofCase.TtlMinutes) {
              subBuilder.MergeFrom(TtlMinutes);
            }
            input.ReadMessage(subBuilder);
            TtlMinutes = subBuilder;
            break;
          }
          // Tag 74 is field 9 with wire type 2: (9 << 3) | 2 = 74.
          case 74: {
            global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds subBuilder = new global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds();
            if (contentCase_ == ContentOneofCase.TtlSeconds) {
              subBuilder.MergeFrom(TtlSeconds);
            }
            input.ReadMessage(subBuilder);
            // As with each case above, the last member read from the stream decides the final
            // oneof case when several appear.
            TtlSeconds = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
